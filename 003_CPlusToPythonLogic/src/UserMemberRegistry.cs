/// <summary>
/// Keeps the tables of user-declared methods, constructors, fields, enum members and global
/// variables, each keyed by the owning type's full name, and uses them to rewrite source lines in
/// place. The Add methods fill the tables during declaration processing. The Convert methods take a
/// line by ref and hand it to each matching registered item, so later items see earlier rewrites.
/// Members declared outside a class are filed under an owner built from the current namespace, or
/// under "Globals" when there is none, and a type for that owner is registered on first use. Both
/// the Add and Convert methods read CurrentScope.Instance, so that scope must point at the
/// declaring or current class and namespace when they are called. The single shared instance is
/// exposed through Instance.
/// </summary>
internal sealed class UserMemberRegistry : CodeModelRegistry
{
	/// <summary>
	/// The constructor is private, so Instance is the only object, and every caller reads and
	/// writes the same member tables.
	/// </summary>
	private UserMemberRegistry()
	{
	}
	public void PruneFromLine(int lineIndex)
	{
		// Passes the global variable list to MemberListPruner, which decides which entries to drop
		// for the given line index.
		MemberListPruner.PruneFromLine(lineIndex, GlobalVariables);
	}
	public System.Collections.Generic.IReadOnlyList<MemberDescriptor> GetTypeMembers(string typeName, int lineIndex)
	{
		// Returns null rather than an empty list when no type is found, so callers must check for
		// null before reading members.
		UserTypeInfo type = FindType(typeName, lineIndex);
		if (type != null)
		{
			return type.Members;
		}
		return null;
	}
	public void AddMethod(string name, string className, bool isStatic, bool isVirtual, bool isGlobal, int startLine, int endLine, System.Collections.Generic.IReadOnlyList<MethodParameter> parameters, bool isConst, string returnType, string accessModifier, string comment, bool isInline, bool keepOriginalName, bool isOverride, bool isTemplate, TypeKind ownerKind, string aliasName, bool hasBody, bool isDeleted)
	{
		// The conflict stays None unless the owning class already has a type registered as
		// ClassName.Name.
		MemberNameConflict conflict = MemberNameConflict.None;
		string convertedName;
		// Operator methods and methods flagged keepOriginalName get an empty converted name, and
		// that value is what ResolveMethodName receives.
		if (keepOriginalName || CodeSearch.MatchesAt(name, 0, Keywords.OperatorKeyword, false, true))
		{
			convertedName = "";
		}
		else
		{
			convertedName = PythonNaming.ConvertMethodName(name, isStatic);
		}
		string ownerName, ownerFullName, finalName;
		UserMethod method;
		// A free function is owned by the current namespace with "::" turned into dots, so "a::b"
		// becomes "a.b". Outside any namespace the owner is "Globals". The owner type is added the
		// first time it is needed, so later lookups by full name succeed.
		if (className.Length == 0)
		{
			if (CurrentScope.Instance.Namespace.Length == 0)
			{
				ownerFullName = "Globals";
				ownerName = "Globals";
			}
			else
			{
				ownerFullName = CurrentScope.Instance.Namespace.Replace("::", ".");
				ownerName = IdentifierReader.LastSegment(ownerFullName, -1);
			}
			if (!TypeExists(ownerFullName, 0))
			{
				AddType(ownerName, ownerFullName, 0, TypeKind.ClassicUserDefinedType, (System.Collections.Generic.List<BaseTypeReference>)null);
			}
			// Every method without a class is marked global, whatever isGlobal was passed in.
			isGlobal = true;
		}
		else
		{
			ownerName = className;
			// The full name comes from the current scope and not from className, so this must run
			// while the scope points at the declaring class.
			ownerFullName = CurrentScope.Instance.ClassFullName;
			// Checks whether a nested type has the same name as the new member, which makes the
			// renamer treat the name as a conflict.
			if (TypeExists(className + "." + name))
			{
				string nestedTypeName = name;
				if (name.TrimStart('@') == nestedTypeName.TrimStart('@'))
				{
					conflict = MemberNameConflict.MemberNamedSameAsNestedType;
				}
			}
		}
		finalName = Options.Renamer.ResolveMethodName(name, convertedName, isStatic, conflict != MemberNameConflict.None);
		method = new UserMethod(name, ownerName, ownerFullName, isStatic, isVirtual, isGlobal, startLine, endLine, parameters, isConst, returnType, accessModifier, comment, isInline, keepOriginalName, isOverride, isTemplate, ownerKind, conflict, finalName, hasBody, isDeleted);
		// The overload tracker sees the table before the new method is appended to its owner's
		// list.
		OverloadTracker.RegisterMethod(method, MethodsByClass, "");
		// TryAdd creates the owner's list only when it is absent, so the indexer on the next line
		// always finds a list.
		MethodsByClass.TryAdd(ownerFullName, new System.Collections.Generic.List<UserMethod>());
		MethodsByClass[ownerFullName].Add(method);
		// An alias entry is added only for methods that are neither static nor virtual and that
		// have a non-empty alias. It copies every attribute, including finalName, but is listed
		// under the alias name. It is not passed to the overload tracker.
		if (!isStatic && !isVirtual && aliasName.Length > 0)
		{
			UserMethod aliasMethod = new UserMethod(aliasName, ownerName, ownerFullName, isStatic, isVirtual, isGlobal, startLine, endLine, parameters, isConst, returnType, accessModifier, comment, isInline, keepOriginalName, isOverride, isTemplate, ownerKind, conflict, finalName, hasBody, isDeleted);
			MethodsByClass[ownerFullName].Add(aliasMethod);
		}
	}
	public void AddConstructor(string className, bool isPrivate, bool isExplicit, int startLine, int endLine, System.Collections.Generic.IReadOnlyList<MethodParameter> parameters)
	{
		// A constructor without a class name is dropped without being recorded.
		if (className.Length == 0)
		{
			return;
		}
		string classFullName = CurrentScope.Instance.ClassFullName;
		UserConstructor constructor = new UserConstructor(className, classFullName, isPrivate, startLine, endLine, parameters);
		// The constructor is registered with the overload tracker before it joins its class list,
		// as methods are.
		OverloadTracker.RegisterConstructor(constructor, ConstructorsByClass);
		System.Collections.Generic.List<UserConstructor> constructors;
		// Appends to the class's existing list, or else starts a one-element list.
		if (ConstructorsByClass.TryGetValue(classFullName, out constructors))
		{
			constructors.Add(constructor);
			return;
		}
		ConstructorsByClass.TryAdd(classFullName, new System.Collections.Generic.List<UserConstructor> { constructor });
	}
	public void ConvertMethodCalls(ref string line, string qualifier, bool qualifierIsFullName, System.Text.StringBuilder output, System.Collections.Generic.List<string> extraLines, ref int lineIndex, bool inStaticMethod, bool inConstructor, ConversionContext context)
	{
		// An empty method table means there is nothing to rewrite, so the line is left untouched.
		if (MethodsByClass.Count == 0)
		{
			return;
		}
		string ownerFullName, ownerName;
		// Unqualified calls use the same owner rule as AddMethod for free functions: the dotted
		// namespace, or "Globals". This keeps the lookup key equal to the key the method was
		// stored under.
		if (qualifier.Length == 0)
		{
			if (CurrentScope.Instance.Namespace.Length > 0)
			{
				ownerFullName = CurrentScope.Instance.Namespace.Replace("::", ".");
				ownerName = IdentifierReader.LastSegment(ownerFullName, -1);
			}
			else
			{
				ownerName = "Globals";
				ownerFullName = "Globals";
			}
		}
		else
		{
			// With a short qualifier, the lookup key is the current class's full name, and the
			// qualifier is only passed on as the owner name.
			if (qualifierIsFullName)
			{
				ownerFullName = qualifier;
			}
			else
			{
				ownerFullName = CurrentScope.Instance.ClassFullName;
			}
			ownerName = qualifier;
		}
		System.Collections.Generic.List<UserMethod> methods;
		if (MethodsByClass.TryGetValue(ownerFullName, out methods))
		{
			// Every method of the owner may rewrite the line in turn. Because the line is passed
			// by ref, each method sees the text left by the ones before it.
			foreach (UserMethod method in methods)
			{
				method.ConvertMethodCalls(ref line, ownerName, output, extraLines, ref lineIndex, inStaticMethod, inConstructor, context);
			}
		}
	}
	public void ConvertOuterClassMethodCalls(ref string line, string qualifier, System.Text.StringBuilder output, System.Collections.Generic.List<string> extraLines, ref int lineIndex, bool inStaticMethod, bool inConstructor, ConversionContext context)
	{
		if (MethodsByClass.Count == 0)
		{
			return;
		}
		if (qualifier.Length == 0)
		{
			return;
		}
		string classFullName = CurrentScope.Instance.ClassFullName;
		// Runs only inside a nested class, where both the class name and the full name contain a
		// dot. The outer class is the full name without its last segment, so "ns.Outer.Inner"
		// gives "ns.Outer".
		if (classFullName.IndexOf('.') > -1 && CurrentScope.Instance.ClassName.IndexOf('.') > -1)
		{
			int lastDot = classFullName.LastIndexOf('.');
			string outerClassName = classFullName.Substring(0, lastDot);
			System.Collections.Generic.List<UserMethod> methods;
			if (MethodsByClass.TryGetValue(outerClassName, out methods))
			{
				foreach (UserMethod method in methods)
				{
					method.ConvertOuterClassMethodCalls(ref line, outerClassName, qualifier, output, extraLines, ref lineIndex, inStaticMethod, inConstructor, context);
				}
			}
		}
	}
	public void ConvertConstructorCalls(ref string line, System.Collections.Generic.IReadOnlyList<BaseTypeReference> baseTypes, System.Text.StringBuilder output, System.Collections.Generic.List<string> extraLines, ref int lineIndex, bool inStaticMethod, ConversionContext context)
	{
		int position;
		if (ConstructorsByClass.Count > 0)
		{
			// A "this(" delegation is matched against the current class's constructors, and the
			// first constructor that reports a conversion ends the search.
			int thisIndex = CodeSearch.IndexOfToken(line, "this(", 0, true);
			System.Collections.Generic.List<UserConstructor> constructors;
			if (thisIndex > -1 && ConstructorsByClass.TryGetValue(CurrentScope.Instance.ClassFullName, out constructors))
			{
				foreach (UserConstructor constructor in constructors)
				{
					if (constructor.ConvertThisCall(ref line, thisIndex, output, extraLines, ref lineIndex, inStaticMethod, context))
					{
						break;
					}
				}
			}
		}
		// Every listed base type with registered constructors is tried for "base(". The break only
		// leaves that base's constructor list, so the next base type is still checked.
		if (line.IndexOf('(') > -1 && baseTypes != null)
		{
			int baseIndex = CodeSearch.IndexOfToken(line, "base(", 0, true);
			if (baseIndex > -1)
			{
				foreach (BaseTypeReference baseType in baseTypes)
				{
					System.Collections.Generic.List<UserConstructor> baseConstructors;
					if (ConstructorsByClass.TryGetValue(baseType.FullName, out baseConstructors))
					{
						foreach (UserConstructor baseConstructor in baseConstructors)
						{
							if (baseConstructor.ConvertBaseCall(ref line, baseIndex, baseType.FullName, output, extraLines, ref lineIndex, inStaticMethod, context))
							{
								break;
							}
						}
					}
				}
			}
		}
		// Scans for each "new" token. The search restarts one character past the previous match,
		// on the line as it stands after any rewrite.
		position = -1;
		while ((position = CodeSearch.IndexOfToken(line, Keywords.NewKeyword, position + 1, true)) > -1)
		{
			// Cancellation is checked once per match, and returning here leaves any rewrites
			// already made in the line.
			if (AppCore.CancelRequested)
			{
				return;
			}
			int typeNameStart = position + Keywords.NewKeyword.Length;
			string typeName = IdentifierReader.ReadTypeNameAt(line, typeNameStart);
			if (typeName.Length > 0)
			{
				string bareTypeName = null;
				// Each registered class whose key matches the written type name is tried until one
				// of its constructors converts the expression.
				foreach (string classKey in ConstructorsByClass.Keys)
				{
					if (TypeNameMatcher.MatchesTypeName(classKey, typeName))
					{
						bool? accessible = null;
						bool converted = false;
						foreach (UserConstructor constructor in ConstructorsByClass[classKey])
						{
							// A private constructor is considered only when the class being
							// scanned is the current class. Public constructors are always
							// considered.
							if (!constructor.IsPrivate || !(classKey != CurrentScope.Instance.ClassFullName))
							{
								if (bareTypeName == null)
								{
									// Template arguments are stripped once per new-expression, and
									// only when needed. The bare name is then compared with each
									// constructor's declared name.
									bareTypeName = ExpressionParser.StripTemplateArguments(typeName);
								}
								if (bareTypeName == constructor.Declaration.Name)
								{
									// Accessibility is worked out once per class key and kept in
									// the nullable. If the class is not accessible, its remaining
									// constructors are skipped, but other matching class keys are
									// still tried.
									if (!accessible.HasValue)
									{
										accessible = ScopeResolver.IsAccessible(typeName, classKey);
									}
									if (!accessible.Value)
									{
										break;
									}
									if (constructor.ConvertNewExpression(ref line, bareTypeName, typeNameStart, output, extraLines, ref lineIndex, inStaticMethod, context))
									{
										converted = true;
										break;
									}
								}
							}
						}
						// After a successful conversion no other class key is tried for this
						// "new".
						if (converted)
						{
							break;
						}
					}
				}
			}
		}
	}
	public void ConvertQualifiedMethodCalls(ref string line, string qualifier, System.Text.StringBuilder output, System.Collections.Generic.List<string> extraLines, ref int lineIndex, bool inStaticMethod, bool inConstructor, ConversionContext context)
	{
		string ownerName;
		// Only a short owner name is needed here, because the target type is resolved from the
		// expression in front of each dot.
		if (qualifier.Length == 0)
		{
			if (CurrentScope.Instance.Namespace.Length == 0)
			{
				ownerName = "Globals";
			}
			else
			{
				ownerName = IdentifierReader.LastSegment(CurrentScope.Instance.GetDottedNamespace(), -1);
			}
		}
		else
		{
			ownerName = qualifier;
		}
		int dotIndex = -1;
		// Visits every dot outside string and character literals, treating the text after it as a
		// possible member name.
		while ((dotIndex = CodeSearch.IndexOfCharOutsideLiterals(line, '.', dotIndex + 1)) > -1)
		{
			if (AppCore.CancelRequested)
			{
				return;
			}
			int memberStart = dotIndex + 1;
			string memberName = IdentifierReader.ReadIdentifierAt(line, memberStart);
			if (memberName.Length != 0)
			{
				// The expression before the dot is resolved to a type. isTypeName is set when that
				// expression names a type itself, and then only static methods can match, as in
				// Type.method.
				string targetExpression = ExpressionParser.GetExpressionBefore(line, dotIndex, ExpressionOptions.None);
				if (targetExpression.Length != 0)
				{
					ResolvedType targetType;
					bool isTypeName;
					targetType = ExpressionTypeResolver.Resolve(targetExpression, out isTypeName);
					System.Collections.Generic.List<UserMethod> methods;
					// Targets whose type is the current class are skipped, as are types with no
					// registered methods.
					if (targetType != null && !(targetType.FullName == CurrentScope.Instance.ClassFullName) && MethodsByClass.TryGetValue(targetType.FullName, out methods))
					{
						foreach (UserMethod method in methods)
						{
							if (!isTypeName || method.Declaration.IsStatic)
							{
								if (method.Declaration.Name == memberName && method.ConvertQualifiedCall(ref line, ref memberStart, ownerName, output, extraLines, ref lineIndex, inStaticMethod, inConstructor, context))
								{
									// The converter moves memberStart by ref, so the scan resumes
									// past the rewritten call and does not scan it again.
									dotIndex = memberStart;
									break;
								}
							}
						}
					}
				}
			}
		}
	}
	public UserField AddGlobalVariable(string name, string typeName, int line, bool isArray, bool isPointer, TypeKind typeKind, bool hasInitializer, string initializer, string comment, bool isConstant)
	{
		// The converted name depends on whether the variable is a constant, and the renamer then
		// makes the final choice.
		string convertedName = PythonNaming.ConvertGlobalVariableName(name, isConstant);
		MemberNameConflict conflict = MemberNameConflict.None;
		string finalName = Options.Renamer.ResolveGlobalVariableName(name, convertedName, conflict != MemberNameConflict.None);
		if (conflict != MemberNameConflict.None)
		{
			ReportNameConflict(name, conflict);
		}
		// Unlike class fields, a global keeps its declaration line, and its array size is fixed at
		// -1.
		UserField variable = new UserField(name, false, "", "", false, false, typeName, false, isArray, isPointer, typeKind, line, hasInitializer, initializer, comment, -1, isConstant, conflict, finalName);
		// A global with the same name replaces the earlier one: the old entry is removed, and the
		// new one is appended at the end of the list.
		if (GlobalVariableExists(name))
		{
			GlobalVariableList.RemoveByName(name, GlobalVariables);
		}
		GlobalVariables.Add(variable);
		return variable;
	}
	public UserField AddField(string name, bool isStatic, bool isReadOnly, string className, string typeName, bool isGlobal, bool isArray, bool isPointer, TypeKind typeKind, bool hasInitializer, string initializer, string comment, int arraySize, bool isConstant)
	{
		string convertedName = PythonNaming.ConvertFieldName(name, isConstant, isStatic);
		MemberNameConflict conflict = MemberNameConflict.None;
		string ownerName, ownerFullName, finalName;
		UserField field;
		System.Collections.Generic.List<UserField> fields;
		// Uses the same owner rule as AddMethod. A field outside a class is filed under the
		// namespace or "Globals", that owner type is created when missing, and the field is marked
		// global.
		if (className.Length == 0)
		{
			if (CurrentScope.Instance.Namespace.Length == 0)
			{
				ownerFullName = "Globals";
				ownerName = "Globals";
			}
			else
			{
				ownerFullName = CurrentScope.Instance.Namespace.Replace("::", ".");
				ownerName = IdentifierReader.LastSegment(ownerFullName, -1);
			}
			if (!TypeExists(ownerFullName, 0))
			{
				AddType(ownerName, ownerFullName, 0, TypeKind.ClassicUserDefinedType, (System.Collections.Generic.List<BaseTypeReference>)null);
			}
			isGlobal = true;
		}
		else
		{
			ownerName = className;
			ownerFullName = CurrentScope.Instance.ClassFullName;
			if (TypeExists(className + "." + name))
			{
				string nestedTypeName = name;
				if (name.TrimStart('@') == nestedTypeName.TrimStart('@'))
				{
					conflict = MemberNameConflict.MemberNamedSameAsNestedType;
				}
			}
		}
		finalName = Options.Renamer.ResolveFieldName(name, convertedName, isStatic, conflict != MemberNameConflict.None);
		field = new UserField(name, true, ownerName, ownerFullName, isStatic, isReadOnly, typeName, isGlobal, isArray, isPointer, typeKind, 0, hasInitializer, initializer, comment, arraySize, isConstant, conflict, finalName);
		if (FieldsByClass.TryGetValue(ownerFullName, out fields))
		{
			fields.Add(field);
		}
		else
		{
			// Starts the owner's list with this field when the owner has no fields yet.
			FieldsByClass.TryAdd(ownerFullName, new System.Collections.Generic.List<UserField> { field });
		}
		return field;
	}
	public void AddEnumMember(string name, string enumName, string enumFullName)
	{
		// An empty member name is ignored.
		if (name.Length == 0)
		{
			return;
		}
		string convertedName;
		// The converted enum member name is used directly as the final name, with no pass through
		// the renamer.
		PythonNaming.ConvertEnumMemberName(name, out convertedName);
		// If the enum type is registered, it also gets the name as a member, so GetTypeMembers
		// lists it. The field entry below is recorded either way.
		UserTypeInfo enumType = FindTypeByFullName(enumFullName, 0);
		if (enumType != null)
		{
			enumType.AddMember(name, false, DeclarationSource.UserCode, false);
		}
		// The member is stored as a global constant whose type is the enum's own full name.
		UserField member = new UserField(name, true, enumName, enumFullName, false, false, enumFullName, true, false, false, TypeKind.EnumType, 0, false, "", "", -1, true, MemberNameConflict.None, convertedName);
		FieldsByClass.TryAdd(enumFullName, new System.Collections.Generic.List<UserField>());
		FieldsByClass[enumFullName].Add(member);
	}
	public void ConvertEnumMemberReferences(ref string line, string enumName, ConversionContext context)
	{
		if (FieldsByClass.Count == 0)
		{
			return;
		}
		// When enum member casing is None the names stay as written, so there is nothing to
		// rewrite.
		if (PythonNaming.EnumMemberCasing == NameCasing.None)
		{
			return;
		}
		string enumFullName;
		string classFullName = CurrentScope.Instance.ClassFullName;
		// Outside a class the enum key is its bare name. Inside a class it is nested, so class
		// "ns.Shape" with enum "Kind" gives "ns.Shape.Kind".
		if (classFullName.Length == 0)
		{
			enumFullName = enumName;
		}
		else
		{
			enumFullName = classFullName + "." + enumName;
		}
		System.Collections.Generic.List<UserField> members;
		if (FieldsByClass.TryGetValue(enumFullName, out members))
		{
			foreach (UserField member in members)
			{
				// Each member gets a fresh line index of -1 and null output and extra-line
				// buffers, so it can only rewrite text inside this line.
				int lineIndex = -1;
				member.ConvertFieldReferences(ref line, "", null, ref lineIndex, null, false, false, context);
			}
		}
	}
	public void ConvertFieldReferences(ref string line, string qualifier, bool qualifierIsFullName, System.Collections.Generic.List<string> extraLines, ref int lineIndex, System.Text.StringBuilder output, bool inStaticMethod, bool inConstructor, ConversionContext context)
	{
		if (FieldsByClass.Count == 0)
		{
			return;
		}
		string ownerFullName, ownerName;
		if (qualifier.Length == 0)
		{
			// Uses the same owner rule as ConvertMethodCalls, so unqualified references find
			// fields stored by AddField under the namespace or "Globals".
			if (CurrentScope.Instance.Namespace.Length > 0)
			{
				ownerFullName = CurrentScope.Instance.Namespace.Replace("::", ".");
				ownerName = IdentifierReader.LastSegment(ownerFullName, -1);
			}
			else
			{
				ownerName = "Globals";
				ownerFullName = "Globals";
			}
		}
		else
		{
			if (qualifierIsFullName)
			{
				ownerFullName = qualifier;
			}
			else
			{
				ownerFullName = CurrentScope.Instance.ClassFullName;
			}
			ownerName = qualifier;
		}
		System.Collections.Generic.List<UserField> fields;
		if (FieldsByClass.TryGetValue(ownerFullName, out fields))
		{
			foreach (UserField field in fields)
			{
				// Each field of the owner rewrites the same line in turn, in the order the fields
				// were added.
				field.ConvertFieldReferences(ref line, ownerName, extraLines, ref lineIndex, output, inStaticMethod, inConstructor, context);
			}
		}
	}
	public void ConvertOuterClassFieldReferences(ref string line, string qualifier, System.Collections.Generic.List<string> extraLines, ref int lineIndex, System.Text.StringBuilder output, bool inStaticMethod, bool inConstructor, ConversionContext context)
	{
		if (FieldsByClass.Count == 0)
		{
			return;
		}
		if (qualifier.Length == 0)
		{
			return;
		}
		string classFullName = CurrentScope.Instance.ClassFullName;
		if (classFullName.IndexOf('.') > -1 && CurrentScope.Instance.ClassName.IndexOf('.') > -1)
		{
			int lastDot = classFullName.LastIndexOf('.');
			// Cuts the last segment from the current class's full name to find the enclosing class
			// whose fields can be named from the nested class.
			string outerClassName = classFullName.Substring(0, lastDot);
			System.Collections.Generic.List<UserField> fields;
			if (FieldsByClass.TryGetValue(outerClassName, out fields))
			{
				foreach (UserField field in fields)
				{
					field.ConvertOuterClassFieldReferences(ref line, outerClassName, qualifier, extraLines, ref lineIndex, output, inStaticMethod, inConstructor, context);
				}
			}
		}
	}
	public void ConvertGlobalVariableReferences(ref string line, System.Collections.Generic.List<string> extraLines, ref int lineIndex, System.Text.StringBuilder output, bool inStaticMethod, bool inConstructor, ConversionContext context)
	{
		// Every global variable is tried on every line, with no early exit and no check of the
		// owner.
		foreach (UserField variable in GlobalVariables)
		{
			variable.ConvertGlobalVariableReferences(ref line, extraLines, ref lineIndex, output, inStaticMethod, inConstructor, context);
		}
	}
	public void ConvertQualifiedFieldReferences(ref string line, string qualifier, System.Collections.Generic.List<string> extraLines, ref int lineIndex, System.Text.StringBuilder output, bool inStaticMethod, bool inConstructor, ConversionContext context)
	{
		string ownerName;
		if (qualifier.Length == 0)
		{
			if (CurrentScope.Instance.Namespace.Length == 0)
			{
				ownerName = "Globals";
			}
			else
			{
				ownerName = IdentifierReader.LastSegment(CurrentScope.Instance.GetDottedNamespace(), -1);
			}
		}
		else
		{
			ownerName = qualifier;
		}
		int dotIndex = -1;
		while ((dotIndex = CodeSearch.IndexOfCharOutsideLiterals(line, '.', dotIndex + 1)) > -1)
		{
			if (AppCore.CancelRequested)
			{
				return;
			}
			int memberStart = dotIndex + 1;
			string memberName = IdentifierReader.ReadIdentifierAt(line, memberStart);
			if (memberName.Length != 0)
			{
				string targetExpression = ExpressionParser.GetExpressionBefore(line, dotIndex, ExpressionOptions.None);
				if (targetExpression.Length != 0)
				{
					ResolvedType targetType;
					bool isTypeName;
					targetType = ExpressionTypeResolver.Resolve(targetExpression, out isTypeName);
					System.Collections.Generic.List<UserField> fields;
					if (targetType != null && !(targetType.FullName == CurrentScope.Instance.ClassFullName) && FieldsByClass.TryGetValue(targetType.FullName, out fields))
					{
						foreach (UserField field in fields)
						{
							// A type-name target admits only static fields. An instance expression
							// may match any field of the resolved type.
							if (!isTypeName || field.IsStatic)
							{
								if (field.Name == memberName && field.ConvertQualifiedReference(ref line, ref memberStart, ownerName, extraLines, ref lineIndex, output, inStaticMethod, inConstructor, context))
								{
									// Resumes the dot scan from where the converter left
									// memberStart, skipping the text it just rewrote.
									dotIndex = memberStart;
									break;
								}
							}
						}
					}
				}
			}
		}
	}
	public void SplitQualifiedName(string qualifiedName, out string namespaceName, out string className, out string memberName)
	{
		// Passes straight through to ParseQualifiedName, and all three parts come back through the
		// out parameters.
		ParseQualifiedName(qualifiedName, out namespaceName, out className, out memberName);
	}
	public void ReportNameConflict(string name, MemberNameConflict conflict)
	{
		// Only the nested-type name conflict adds a warning. Any other value adds nothing.
		if (conflict == MemberNameConflict.MemberNamedSameAsNestedType)
		{
			ConversionWarnings.Add(MessageID.MemberNamedSameAsNestedType);
		}
	}
	/// <summary>
	/// The single instance is created when the type is first initialized and is never replaced.
	/// </summary>
	public static UserMemberRegistry Instance
	{
		get;
	} = new UserMemberRegistry();
}
