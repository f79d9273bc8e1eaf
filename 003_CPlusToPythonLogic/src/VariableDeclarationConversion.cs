/*
 * Converts one C++ variable declaration, either a local or a class member, into a Python-style
 * assignment line and records the variable in DeclarationRegistry.CurrentInstance.
 * ConvertVariableDeclaration and ConvertMemberDeclaration each parse the name and type, then call
 * ConvertDeclaration, which rewrites the line into a normalized "type name = initializer" form and
 * reports pointer, reference, array and string flags. Each public method then takes the text after
 * the first '=', picks a default when there is none, and rebuilds the line as indentation plus
 * "name = initializer". It then registers the variable and turns braced array initializers into
 * list or tuple form. Class members inside a class body are also recorded on the registry's
 * current member class: static members are marked as static, and the rest become constructor
 * assignments. The type hint is returned separately, not written into the line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

internal static class VariableDeclarationConversion
{
	/// <summary>
	/// Converts a local declaration in place. variableName comes back empty when no declared type
	/// is found. initializeDefault decides whether a missing initializer is replaced by a default,
	/// and typeHint is filled only when type hints are enabled.
	/// </summary>
	public static void ConvertVariableDeclaration(ref string line, List<string> lines, int lineIndex, ref int position, bool initializeDefault, FunctionBodyState context, out string variableName, out string typeHint)
	{
		// Set first so that the early return below leaves an empty hint.
		typeHint = "";

		bool isMutable, isConstant, isVolatile;
		// Leading modifiers are removed before type detection, so GetDeclaredType sees the type at
		// the start of the line. The const and volatile flags are carried into ConvertDeclaration.
		DeclarationParts.StripLeadingModifiers(ref line, out isMutable, out isConstant, out isVolatile);

		string declaredType = DeclarationTypes.GetDeclaredType(line, out bool typeIsResolved);
		// An empty type means the line is not treated as a declaration, and the caller sees an
		// empty variableName.
		if (declaredType.Length == 0)
		{
			variableName = "";
			return;
		}

		// A lock guard only adds a converter comment; the declaration is still converted.
		if (Common.IsLockGuard(line))
			ConversionProgress.AddConverterComment(ConversionIssueKind.LockGuardBlock);

		string declaredName = Common.GetParameterNameAfterType(line, declaredType, out _);
		variableName = declaredName;
		string typeName;
		// An unresolved type still has modifiers attached, so they are stripped before the type is
		// used for lookups and output.
		if (typeIsResolved)
			typeName = declaredType;
		else
			typeName = DeclarationTypes.RemoveTypeModifiers(declaredType);

		// The kind is looked up before ConvertDeclaration because GetDeclarator inside it needs
		// the kind.
		TypeKind typeCategory = DeclarationRegistry.CurrentInstance.GetDeclaredTypeKind(typeName);
		// Locals pass isStatic and isClassMember as false. On return the line has the "type name =
		// initializer" form and the flags describe the declarator.
		ConvertDeclaration(ref line, variableName, typeName, lines, lineIndex, ref position, out bool isPointer, out bool isHandle, out bool isReference, out bool isArray, out bool isMultiDimensional, out bool isString, out bool isCharPointerString, out bool isStringArray, typeCategory, out string typeSuffix, isConstant, false, isVolatile, out string arrayBrackets, out int arraySize, false, out bool typeWasInferred, out string inferredTypeName, out string inferredTypeSuffix, out string inferredArrayBrackets);

		if (variableName.Length > 0 && typeName.Length > 0)
		{
			// For auto declarations with an inferred type, the kind of the inferred type drives
			// the default-value choice below.
			if (typeWasInferred)
				typeCategory = DeclarationRegistry.CurrentInstance.GetDeclaredTypeKind(inferredTypeName);

			// The initializer is everything after the first '=', with the trailing ';' and spaces
			// trimmed, e.g. "    int n = 5;" gives "5".
			int equalsIndex = line.IndexOf('=');
			string initializer;
			if (equalsIndex > -1)
				initializer = line.Substring(equalsIndex + 1).TrimStart().TrimEnd([';', ' ']);
			else
				initializer = "";

			// Reference is checked first, so a declarator flagged both ways is handled only as a
			// reference.
			if (isReference)
				PointerReferenceMarks.RemoveReferenceMark(ref line, variableName, typeName, initializer);
			else if (isPointer)
				PointerReferenceMarks.RemovePointerMark(ref line, variableName, typeName, isString || isCharPointerString, isStringArray, isArray, arrayBrackets, lines, lineIndex, false);

			// If there's no initialization, then initialize with the appropriate keyword.
			if (initializer.Length == 0)
			{
				if (initializeDefault)
				{
					// Defaults are chosen in this order: arrays get None, function pointer types
					// get a constructor call, basic types get the value from
					// TryGetBasicDefaultValue, non-template types get DefaultValueForType, and
					// anything with a template suffix gets None.
					if (isArray)
						initializer = "None";
					else if (typeCategory == TypeKind.FunctionPointerType)
						initializer = "new " + typeName + "()";
					else if (DeclarationTypes.TryGetBasicDefaultValue(typeName, typeSuffix, isArray, isReference, isPointer, false, out string defaultValue))
						initializer = defaultValue;
					else if (typeSuffix.Length == 0)
						initializer = PythonTypeHints.DefaultValueForType(typeName);
					else
						initializer = "None";
				}
			}

			// The line is rebuilt from its indentation and the name, so the type text written by
			// ConvertDeclaration is dropped and only the captured initializer survives.
			line = CodeTextScanning.IndentationWithCommentSlashes(line) + variableName;
			// The hint is returned to the caller rather than inserted between the name and the
			// '='.
			if (Options.TypeHintSettings.WriteTypeHints)
				typeHint = ": " + PythonTypeHints.TypeHintForType(typeName, typeSuffix, arrayBrackets, context, false);
			else
				typeHint = "";
			line = line + " = " + initializer;

			// Auto declarations register under the inferred name, suffix and brackets. The open-if
			// depth from the context is stored with every local.
			if (typeWasInferred)
			{
				typeCategory = DeclarationRegistry.CurrentInstance.GetDeclaredTypeKind(inferredTypeName);
				DeclarationRegistry.CurrentInstance.RegisterLocalVariable(variableName, inferredTypeName, context.OpenIfBlocks.Count, isPointer, isReference, typeCategory, isString || isCharPointerString, inferredTypeSuffix, inferredArrayBrackets, isConstant);
			}
			else
				DeclarationRegistry.CurrentInstance.RegisterLocalVariable(variableName, typeName, context.OpenIfBlocks.Count, isPointer, isReference, typeCategory, isString || isCharPointerString, typeSuffix, arrayBrackets, isConstant);

			// Array brace initializers are converted on the rebuilt line. The '=' index is
			// searched again because the line text changed.
			if (arrayBrackets.Length > 0 || inferredArrayBrackets.Length > 0)
			{
				if (equalsIndex > -1)
				{
					equalsIndex = line.IndexOf('=');
					if (CodeTextScanning.NextNonSpaceCharacter(line, equalsIndex + 1) == '{')
					{
						int openBraceIndex = line.IndexOf('{', equalsIndex + 1);
						// A brace with no match returns -1, and the initializer is then left as
						// written.
						int closeBraceIndex = BracketMatching.ClosingBracketIndex(line, openBraceIndex);
						if (closeBraceIndex > -1)
						{
							// The dimension count is one more than the number of "][" joints, e.g.
							// "[3][4]" gives 2.
							int dimensionCount = 1 + CodeTextScanning.CountSubstring(arrayBrackets, "][");
							DeclarationCleanup.BraceInitializerToList(ref line, typeName, InitializerKind.ArrayType, dimensionCount, isPointer || isHandle, openBraceIndex, ref closeBraceIndex);
							ArgumentListConversion.BracedListToTuple(ref line, openBraceIndex);
						}
					}
				}
			}
		}

		// Volatile has no counterpart, so a converter comment is added after the conversion.
		if (isVolatile)
			ConversionProgress.AddConverterComment(ConversionIssueKind.NoEquivalentToVolatileVariables);
	}

	/// <summary>
	/// Converts a member declaration, inside or outside a class body. skipped reports that
	/// ParseMemberDeclaration rejected the line. isStaticMember is true for static or const
	/// members, and the method then returns without adding a constructor line.
	/// </summary>
	public static void ConvertMemberDeclaration(ref string line, List<string> lines, int lineIndex, ref int position, string className, string classQualifier, out string variableName, string accessKeyword, bool isInsideClassBody, FunctionBodyState context, out string declarationRemainder, out bool isStaticMember, out bool skipped, out string typeHint)
	{
		isStaticMember = false;
		typeHint = "";

		DeclarationParts.ParseMemberDeclaration(ref line, className, classQualifier, lines, lineIndex, out variableName, out string typeName, out declarationRemainder, out bool isStatic, out bool isMutable, out bool isConstant, out bool isConstExpr, out skipped, out bool isVolatile);
		if (skipped)
			return;

		// Const members are treated as static, in the same way as static members.
		isStaticMember = isStatic || isConstant;

		TypeKind typeCategory = DeclarationRegistry.CurrentInstance.GetDeclaredTypeKind(typeName);
		// Constexpr counts as const here, and isClassMember is true so GetDeclarator parses member
		// syntax.
		ConvertDeclaration(ref line, variableName, typeName, lines, lineIndex, ref position, out bool isPointer, out bool isHandle, out bool isReference, out bool isArray, out bool isMultiDimensional, out bool isString, out bool isCharPointerString, out bool isStringArray, typeCategory, out string typeSuffix, isConstant || isConstExpr, isStatic, isVolatile, out string arrayBrackets, out int arraySize, true, out bool typeWasInferred, out string inferredTypeName, out string inferredTypeSuffix, out string inferredArrayBrackets);

		if (isVolatile)
			ConversionProgress.AddConverterComment(ConversionIssueKind.NoEquivalentToVolatileVariables);

		if (isString && (OrdinalStringExtensions.IndexOfExact(line, "= \"") > -1 || OrdinalStringExtensions.IndexOfExact(line, "=\"") > -1))
			isConstExpr = false;

		if (variableName.Length > 0 && typeName.Length > 0)
		{
			int equalsIndex = line.IndexOf('=');
			string initializer;
			if (equalsIndex > -1)
				initializer = line.Substring(equalsIndex + 1).TrimStart().TrimEnd([';', ' ']);
			else
				initializer = "";

			// Unlike the local path, the reference mark is removed without passing the
			// initializer.
			if (isReference)
				PointerReferenceMarks.RemoveReferenceMark(ref line, variableName, typeName, "");
			else if (isPointer)
				PointerReferenceMarks.RemovePointerMark(ref line, variableName, typeName, isString || isCharPointerString, isStringArray, isArray, arrayBrackets, lines, lineIndex, true);

			// If there's no initialization, then initialize with the appropriate keyword.
			if (initializer.Length == 0)
			{
				// Members always receive a default when there is no initializer. Unlike locals, a
				// non-basic type with a template suffix still uses DefaultValueForType rather than
				// None.
				if (isArray)
					initializer = "None";
				else if (typeCategory == TypeKind.FunctionPointerType)
					initializer = "new " + typeName + "()";
				else if (DeclarationTypes.TryGetBasicDefaultValue(typeName, typeSuffix, isArray, isReference, isPointer, false, out string defaultValue))
					initializer = defaultValue;
				else
					initializer = PythonTypeHints.DefaultValueForType(typeName);
			}

			line = CodeTextScanning.IndentationWithCommentSlashes(line) + variableName;
			line = line + " = " + initializer;

			// Static members get their hint wrapped as ClassVar[...], e.g. ": ClassVar[" plus the
			// inner hint plus "]".
			if (Options.TypeHintSettings.WriteTypeHints)
			{
				if (isStatic)
					typeHint = ": ClassVar[" + PythonTypeHints.TypeHintForType(typeName, typeSuffix, arrayBrackets, context, false) + "]";
				else
					typeHint = ": " + PythonTypeHints.TypeHintForType(typeName, typeSuffix, arrayBrackets, context, false);
			}
			else
				typeHint = "";

			// Access is matched against CppKeywordNames._g1039 and ProtectedWord. Any other
			// keyword leaves both flags false.
			if (isInsideClassBody)
			{
				bool isPrimaryAccess = accessKeyword == CppKeywordNames._g1039;
				bool isSecondaryAccess = accessKeyword == CppKeywordNames.ProtectedWord;

				// String members are registered with array size 0, whatever size the declarator
				// gave.
				DeclarationRegistry.CurrentInstance.RegisterMemberVariable(variableName, isPrimaryAccess, isSecondaryAccess, className, typeName, isStatic, isPointer, isReference, typeCategory, isString || isCharPointerString, typeSuffix, arrayBrackets, isString ? 0 : arraySize, isConstant);

				// When no current member class is set, only the registry entry above is recorded.
				RegisteredTypeInfo constructorBody = DeclarationRegistry.CurrentInstance.CurrentMemberClass;
				if (constructorBody != null)
				{
					// Static and const members are recorded on the class and the method returns.
					// They produce no constructor assignment and no brace conversion.
					if (isStaticMember)
					{
						constructorBody.RecordStaticMember(variableName, false, DeclarationSource.UserCode, isPrimaryAccess);
						return;
					}
					// This applies only when the initializer is a single braced group closing at
					// its last character, e.g. "{1, 2, 3}". In that case the initializer string
					// itself is converted, starting from index 0.
					if (arrayBrackets.Length > 0 && initializer.StartsWith('{') && BracketMatching.ClosingBracketIndex(initializer, 0) == initializer.Length - 1)
					{
						int dimensionCount = 1 + CodeTextScanning.CountSubstring(arrayBrackets, "][");
						int closeBraceIndex = initializer.Length - 1;
						DeclarationCleanup.BraceInitializerToList(ref initializer, typeName, InitializerKind.ArrayType, dimensionCount, isPointer || isHandle, 0, ref closeBraceIndex);
						ArgumentListConversion.BracedListToTuple(ref initializer, 0);
					}

					// Instance members become "this.name = initializer;" constructor lines. Any
					// type hint is carried after a trailing marker comment on the same line.
					if (typeHint.Length > 0)
						constructorBody.AddConstructorLine("this." + variableName + " = " + initializer + "; //Corvane type hint: " + typeHint);
					else
						constructorBody.AddConstructorLine("this." + variableName + " = " + initializer + ";");
				}
			}
			else
			{
				// Outside a class body, a member already recorded with a kind other than Backing
				// has that kind set again in the registry.
				if (DeclarationRegistry.CurrentInstance.TryGetMemberKind(variableName, out _, out ClassMemberKind memberKind) && memberKind != ClassMemberKind.Backing)
					DeclarationRegistry.CurrentInstance.SetMemberKind(variableName, memberKind);

				// This is the same array brace conversion as the local path, applied to the
				// rebuilt line when the original had an '='.
				if (arrayBrackets.Length > 0 && equalsIndex > -1)
				{
					equalsIndex = line.IndexOf('=');
					if (CodeTextScanning.NextNonSpaceCharacter(line, equalsIndex + 1) == '{')
					{
						int openBraceIndex = line.IndexOf('{', equalsIndex + 1);
						int closeBraceIndex = BracketMatching.ClosingBracketIndex(line, openBraceIndex);
						if (closeBraceIndex > -1)
						{
							int dimensionCount = 1 + CodeTextScanning.CountSubstring(arrayBrackets, "][");
							DeclarationCleanup.BraceInitializerToList(ref line, typeName, InitializerKind.ArrayType, dimensionCount, isPointer || isHandle, openBraceIndex, ref closeBraceIndex);
							ArgumentListConversion.BracedListToTuple(ref line, openBraceIndex);
						}
					}
				}
			}
		}
	}


	/// <summary>
	/// Normalizes the line to "indentation type[suffix] separator declarator". The separator is
	/// brackets, a pointer prefix, "&amp;" or a space. It also sets the pointer, reference, array
	/// and string flags, the bracket text, and a single-dimension array size. If AppCore.CancelFlag
	/// is raised during char-list scanning, it returns with a partly built line and the array and
	/// string flags still false.
	/// </summary>
	private static void ConvertDeclaration(ref string line, string variableName, string typeName, List<string> lines, int lineIndex, ref int position, out bool isPointer, out bool isHandle, out bool isReference, out bool isArray, out bool isMultiDimensional, out bool isString, out bool isCharPointerString, out bool isStringArray, TypeKind typeCategory, out string typeSuffix, bool isConstant, bool isStatic, bool isVolatile, out string arrayBrackets, out int arraySize, bool isClassMember, out bool typeWasInferred, out string inferredTypeName, out string inferredTypeSuffix, out string inferredArrayBrackets)
	{
		isArray = false;
		isMultiDimensional = false;
		isString = false;
		isCharPointerString = false;
		isStringArray = false;
		typeWasInferred = false;
		inferredTypeName = "";
		inferredTypeSuffix = "";
		inferredArrayBrackets = "";

		arrayBrackets = "";
		arraySize = 0;
		// The line is rebuilt from pieces below, so a trailing semicolon is remembered here and
		// restored at the end.
		bool endsWithSemicolon = line.EndsWith(';');
		string indentation = CodeTextScanning.IndentationWithCommentSlashes(line);
		// The template argument text after the type is moved into typeSuffix, so typeName stays
		// bare for lookups.
		DeclarationParts.ExtractTemplateSuffix(ref line, typeName, out typeSuffix);
		// The modifier removal can consult the following lines and move position.
		DeclarationParts.RemoveModifiersBeforeType(ref line, typeName, typeSuffix, isStatic, isConstant, isVolatile, lines, ref position);

		// declarator is the text after the type, holding the name and any initializer.
		// declaratorPrefix holds the pointer or reference marks, and equalsIndex is the position
		// of '=' within declarator, or -1.
		string declarator = DeclarationParts.GetDeclarator(line, variableName, typeName, isClassMember, lines, lineIndex, typeCategory, typeSuffix, out string declaratorPrefix, isConstant, isStatic, isVolatile, out isPointer, out isHandle, out isReference, out int equalsIndex);

		bool isAuto = false;
		// For auto, the type is inferred from "auto x = expr" or "auto x(expr)". Leading '*' and
		// '&' are trimmed so the name can be read.
		if (typeName == CppKeywordNames.AutoWord)
		{
			isAuto = true;

			string trimmedDeclarator = declarator.TrimStart([' ', '*', '&']);

			string firstWord = IdentifierScanner.ReadQualifiedIdentifier(trimmedDeclarator, 0);
			int afterWordIndex = OrdinalStringExtensions.IndexOfExact(trimmedDeclarator, firstWord) + firstWord.Length;
			char nextChar = CodeTextScanning.NextNonSpaceCharacter(trimmedDeclarator, afterWordIndex);

			if (nextChar == '=' || nextChar == '(')
			{
				string initializerText;
				if (nextChar == '=')
					initializerText = declarator.Substring(equalsIndex + 1).Trim();
				else
				{
					int parenIndex = declarator.IndexOf('(', afterWordIndex);
					initializerText = BracketMatching.TextInsideBrackets(declarator, parenIndex);
				}

				// When inference yields no name, the line keeps the literal "auto" and
				// typeWasInferred stays false.
				DeclarationTypes.GetInitializerType(initializerText, out inferredTypeName, out inferredTypeSuffix, out inferredArrayBrackets);
				if (inferredTypeName.Length > 0)
				{
					typeWasInferred = true;
					typeName = inferredTypeName;
					typeSuffix = inferredTypeSuffix;
					// The inferred bracket text is appended to the type, e.g. an inferred array
					// type keeps its brackets on the line.
					line = indentation + typeName + typeSuffix + inferredArrayBrackets;
				}
			}

			if (!typeWasInferred)
				line = indentation + "auto";
		}
		else
		{
			line = indentation + typeName + typeSuffix;
		}

		// This detects copy-initialization from the type itself, e.g. "Foo f = Foo(1, 2)", which
		// is then handled like the direct form "Foo f(1, 2)".
		bool initializedWithSameType = (equalsIndex > -1 && IdentifierScanner.ReadQualifiedIdentifier(declarator.Substring(equalsIndex + 1), 0).Trim() == typeName);

		// An initializer such as "v = Vec<int>" with type "Vec" gets "()" appended, so it reaches
		// the constructor-call branch as "Vec<int>()".
		if (initializedWithSameType && declarator.EndsWith('>'))
		{
			int openAngleIndex = BracketMatching.OpeningBracketIndex(declarator, declarator.Length - 1);
			if (openAngleIndex > -1 && declarator.Substring(equalsIndex + 1, openAngleIndex - equalsIndex - 1).Trim() == typeName)
				declarator += "()";
		}

		string dimensions;
		string brackets;

		if (declarator.EndsWith(')'))
		{
			int openParenIndex = declarator.IndexOf('(');
			// This is the constructor-call branch: the first '(' must match the final ')', and
			// there must be no '=' or a same-type initializer.
			if (openParenIndex > -1 && BracketMatching.ClosingBracketIndex(declarator, openParenIndex) == declarator.Length - 1 && (equalsIndex == -1 | initializedWithSameType))
			{
				ArrayDeclarators.SplitArrayDimensions(ref declarator, out dimensions, out brackets);
				openParenIndex = declarator.IndexOf('(');
				if (openParenIndex > -1)
				{
					string argumentText = BracketMatching.TextInsideBrackets(declarator, openParenIndex);

					// The separator between the type and the name follows the same precedence
					// everywhere: brackets, then the pointer prefix, then "&", then a plain space.
					if (brackets.Length > 0)
						line += declaratorPrefix + brackets + " ";
					else if (isPointer)
					{
						if (declaratorPrefix.IndexOf(' ') > -1)
							line += declaratorPrefix;
						else
							line += declaratorPrefix + " ";
					}
					else if (isReference)
						line += " &";
					else
						line += " ";

					List<string> arguments;
					// Splitting happens at top-level commas only, so "a, g(b, c)" yields two
					// arguments. Empty parentheses give null rather than an empty list.
					if (argumentText.Length > 0)
						arguments = CodeTextScanning.SplitAtTopLevel(argumentText, ',', false);
					else
						arguments = null;

					bool isConverted = false;
					// A fundamental or enum type with zero or one argument becomes a plain
					// assignment: "int n(5)" gives "n = 5", and "int n()" gives "n = 0".
					if (dimensions.Length == 0 && (BasicTypeRules.IsFundamentalType(typeName) || DeclarationRegistry.CurrentInstance.IsRegisteredEnum(typeName)))
					{
						if (arguments == null || arguments.Count == 1)
						{
							isConverted = true;
							if (argumentText.Length == 0)
								line += variableName + " = 0";
							else
								line += variableName + " = " + argumentText;
						}
					}

					if (!isConverted && arguments != null)
					{
						// For a three-argument String constructor whose first argument is a
						// string, character or untyped literal, that argument gets
						// ".toCharArray()" and the result is a new String call.
						if (typeName == "String" && arguments.Count == 3)
						{
							string firstArgumentType = BasicTypeRules.GetLiteralTypeName(arguments[0].Trim(), false);
							if (firstArgumentType.Length == 0 || firstArgumentType == "String" || firstArgumentType == DeclarationTypes.StringCharTypeName)
							{
								isConverted = true;
								string stringArguments = arguments[0].Trim() + ".toCharArray(), " + arguments[1].Trim() + ", " + arguments[2].Trim();
								line += variableName + " = " + CppKeywordNames.NewWord + " " + typeName + dimensions + "(" + stringArguments + ")";
							}
						}
						else if (isAuto && arguments.Count == 1)
						{
							isConverted = true;
							line += variableName + " = " + argumentText;
						}
					}

					if (!isConverted)
					{
						// A single argument that repeats the type around a brace list, e.g. "Foo
						// f(Foo({1, 2}))", is unwrapped to "{1, 2}", giving "f = new Foo({1, 2})".
						if (OrdinalStringExtensions.StartsWithExact(OrdinalStringExtensions.WithoutWhitespace(argumentText), OrdinalStringExtensions.WithoutWhitespace(typeName + typeSuffix + dimensions) + "("))
						{
							int innerParenIndex = argumentText.IndexOf('(', typeName.Length + typeSuffix.Length + dimensions.Length);
							if (CodeTextScanning.NextNonSpaceCharacter(argumentText, innerParenIndex + 1) == '{')
							{
								int closeParenIndex = BracketMatching.ClosingBracketIndex(argumentText, innerParenIndex);
								if (closeParenIndex > -1 && closeParenIndex == argumentText.Length - 1)
									argumentText = BracketMatching.TextInsideBrackets(argumentText, innerParenIndex, closeParenIndex);
							}
						}

						line += variableName + " = " + CppKeywordNames.NewWord + " " + typeName + typeSuffix + dimensions + "(" + argumentText + ")";
					}
				}
				else if (brackets.Length > 0)
					line += declaratorPrefix + brackets + " " + declarator.Trim();
				else if (isPointer)
				{
					if (declaratorPrefix.IndexOf(' ') > -1)
						line += declaratorPrefix + declarator.Trim();
					else
						line += declaratorPrefix + " " + declarator.Trim();
				}
				else if (isReference)
					line += " &" + declarator.Trim();
				else
					line += " " + declarator.Trim();
			}
			else
			{
				// This handles declarators that end in ')' but are not a constructor form, such as
				// "x = f(y)", which are appended unchanged.
				ArrayDeclarators.SplitArrayDimensions(ref declarator, out dimensions, out brackets);
				if (brackets.Length > 0)
					line += declaratorPrefix + brackets + " " + declarator.Trim();
				else if (isPointer)
				{
					if (declaratorPrefix.IndexOf(' ') > -1)
						line += declaratorPrefix + declarator.Trim();
					else
						line += declaratorPrefix + " " + declarator.Trim();
				}
				else if (isReference)
					line += " &" + declarator.Trim();
				else
					line += " " + declarator.Trim();
			}
		}
		else
		{
			ArrayDeclarators.SplitArrayDimensions(ref declarator, out dimensions, out brackets);
			// A size is parsed only for one dimension, e.g. "[10]". "[3][4]" leaves arraySize at
			// 0.
			if (dimensions.Length > 0 && !dimensions.Contains("]["))
				arraySize = NumericLiterals.ParseArraySize(BracketMatching.TextInsideBrackets(dimensions, 0, dimensions.Length - 1));

			// For a pointer array with unsized brackets, the prefix is cleared and spaced "Type
			// *[" forms are normalized. "new Type*[" then becomes "new Type[".
			if (isPointer && dimensions.Length == 0 && brackets.Length > 0)
			{
				declaratorPrefix = "";
				if (equalsIndex > -1)
				{
					declarator = CodeTextScanning.ReplaceOutsideLiterals(declarator, typeName + " *[", typeName + "*[", false, true);
					declarator = CodeTextScanning.ReplaceOutsideLiterals(declarator, typeName + " * [", typeName + "*[", false, true);
					declarator = CodeTextScanning.ReplaceOutsideLiterals(declarator, typeName + "* [", typeName + "*[", false, true);
					declarator = CodeTextScanning.ReplaceOutsideLiterals(declarator, CppKeywordNames.NewWord + " " + typeName + "*[", CppKeywordNames.NewWord + " " + typeName + "[", false, true);
				}
			}

			bool hasInitializer = equalsIndex > -1;
			string stringArraySuffix = "";
			string charArrayDimensions = "";

			if (brackets.Length == 0)
			{
				if (DeclarationTypes.IsStringCharPointerType(typeName))
				{
					if (isPointer)
						isCharPointerString = true;
				}
			}
			else if (isPointer && DeclarationTypes.IsStringCharPointerType(typeName) || !isPointer && DeclarationTypes.IsStringCharArrayType(typeName))
			{
				// A pointer or sized array brace-initialized with string literals becomes a
				// one-level string array.
				if ((isPointer || brackets != "[]") && OrdinalStringExtensions.IndexOfExact(OrdinalStringExtensions.WithoutWhitespace(declarator), "={\"") > -1)
				{
					isStringArray = true;
					stringArraySuffix = "[]";
				}
				else if (OrdinalStringExtensions.IndexOfExact(OrdinalStringExtensions.WithoutWhitespace(declarator), "={'") > -1)
				{
					equalsIndex = CodeTextScanning.IndexOfInCode(declarator, '=', 0);
					int braceIndex = declarator.IndexOf('{', equalsIndex);
					int closeBraceIndex = BracketMatching.ClosingBracketIndex(declarator, braceIndex);
					if (closeBraceIndex > -1)
					{
						string charListText = BracketMatching.TrimmedTextInsideBrackets(declarator, braceIndex, closeBraceIndex);
						if (OrdinalStringExtensions.EndsWithExact(charListText.TrimEnd(), "'\\0'"))
						{
							// For each "','" sequence, quotes in the text since the previous one
							// are added to a running count, and an odd count inserts a space after
							// that separator's comma. Trace: "'a',',','\0'" becomes "'a', ',',
							// '\0'".
							int separatorIndex = -1;
							int quoteCount = 0;
							int lastSeparatorIndex = 0;
							while ((separatorIndex = OrdinalStringExtensions.IndexOfExact(charListText, "','", separatorIndex + 1)) > -1)
							{
								if (AppCore.CancelFlag)
									return;

								quoteCount += CodeTextScanning.CountCharacter(charListText.Substring(lastSeparatorIndex, separatorIndex - lastSeparatorIndex), '\'');
								if (quoteCount % 2 != 0)
									charListText = charListText.Insert(separatorIndex + 2, " ");
								lastSeparatorIndex = separatorIndex;
							}

							List<string> chars = CodeTextScanning.SplitAtTopLevel(charListText, ',', false);
							string stringLiteral = "\"";
							for (int charIndex = 0; charIndex < chars.Count; charIndex++)
							{
								if (chars[charIndex].Trim() == "'\\0'" || chars[charIndex].Trim() == "0")
									break;
								if (int.TryParse(chars[charIndex].Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out int charCode))
									stringLiteral += "\\u" + charCode.ToString("x4");
								else
									stringLiteral += chars[charIndex].Trim().Substring(1, chars[charIndex].Trim().Length - 2);
							}
							stringLiteral += "\"";

							// The whole braced list, including both braces, is replaced by the
							// built literal.
							declarator = OrdinalStringExtensions.ReplaceCharactersAt(declarator, braceIndex, 1 + closeBraceIndex - braceIndex, stringLiteral);
							isString = true;
						}
					}
				}
				else if (OrdinalStringExtensions.IndexOfExact(OrdinalStringExtensions.WithoutWhitespace(declarator), "=\"") > -1)
				{
					isString = true;
				}
				else if (OrdinalStringExtensions.IndexOfExact(OrdinalStringExtensions.WithoutWhitespace(declarator), "={") > -1)
				{
					int openBraceIndex = declarator.IndexOf('{', 0);
					int closingBraceIndex = BracketMatching.ClosingBracketIndex(declarator, openBraceIndex);
					if (closingBraceIndex > -1 && closingBraceIndex == declarator.Length - 1)
					{
						string braceContents = BracketMatching.TextInsideBrackets(declarator, openBraceIndex, closingBraceIndex);
						if (braceContents.Length == 0)
						{
							isString = true;
							declarator = CodeTextScanning.ReplaceOutsideLiterals(declarator, "{}", "\"\"", false, true);
						}
						else if (CodeTextScanning.IsStringLiteralSequence(braceContents))
						{
							isString = true;
							declarator = declarator.Substring(0, openBraceIndex) + braceContents;
						}
						else
						{
							string compactContents = OrdinalStringExtensions.WithoutWhitespace(braceContents);
							if (OrdinalStringExtensions.StartsWithExact(compactContents, "{\""))
							{
								isStringArray = true;
								stringArraySuffix = "[][]";
							}
							else if (OrdinalStringExtensions.StartsWithExact(compactContents, "{{\""))
							{
								isStringArray = true;
								stringArraySuffix = "[][][]";
							}
						}
					}
				}
				else if (isPointer)
				{
					isStringArray = true;
					int dimensionCount = 1 + CodeTextScanning.CountSubstring(brackets, "][");
					if (dimensionCount == 1)
						stringArraySuffix = "[]";
					else
						stringArraySuffix = "[" + CodeTextScanning.RepeatText(dimensionCount - 1, "][") + "]";
				}
				else if (1 + CodeTextScanning.CountSubstring(brackets, "][") <= 1)
				{
					bool isNullTerminated = true;
					if (declarator.EndsWith('}'))
					{
						int matchingBraceIndex = BracketMatching.OpeningBracketIndex(declarator, declarator.Length - 1);
						if (matchingBraceIndex > -1 && !OrdinalStringExtensions.EndsWithExact(BracketMatching.TextInsideBrackets(declarator, matchingBraceIndex, declarator.Length - 1).TrimEnd(), "'\\0'"))
							isNullTerminated = false;
					}

					if (isNullTerminated)
					{
						isString = true;
						if (declarator.IndexOf('=') == -1 && dimensions.Length > 0)
							charArrayDimensions = dimensions;
					}
				}

				// Strings drop their brackets and dimensions, so the array branches and defaults
				// below do not apply to them.
				if (isString)
				{
					brackets = "";
					dimensions = "";
				}
			}

			if (isString || isCharPointerString)
			{
				// The character type token in the line is replaced by "String", and the declarator
				// is simplified to string form.
				line = CodeTextScanning.ReplaceToken(line, DeclarationTypes.StringCharTypeName, "String", false, true);
				DeclarationParts.SimplifyStringDeclarator(ref declarator);
				line += " " + declarator.Trim();
			}
			else if (isStringArray)
			{
				line = CodeTextScanning.ReplaceToken(line, DeclarationTypes.StringCharTypeName, "String" + stringArraySuffix, false, true);
				line += " " + declarator.Trim();
			}
			else if (brackets.Length > 0)
			{
				// "= {}" becomes an allocation of the declared dimensions, e.g. "x = {}" with
				// "[5]" becomes "x = new int[5]". Other brace lists go to ConvertArrayInitializer.
				if (OrdinalStringExtensions.IndexOfExact(OrdinalStringExtensions.WithoutWhitespace(declarator), "={") > -1)
				{
					if (OrdinalStringExtensions.EndsWithExact(OrdinalStringExtensions.WithoutWhitespace(declarator), "={}"))
					{
						int equalsPosition = declarator.LastIndexOf('=');
						declarator = declarator.Substring(0, equalsPosition).TrimEnd() + " = new " + typeName + dimensions;
					}
					else
					{
						DeclarationParts.ConvertArrayInitializer(ref declarator, dimensions, typeName, typeSuffix, isPointer);
					}
				}
				else if (isPointer && declarator.IndexOf('=') == -1 && CodeTextScanning.CountSubstring(brackets, "][") == 0)
				{
					// A single-dimension pointer array with no initializer gets a placeholder "{
					// None }" list. It is then marked as initialized, so no allocation is appended
					// below.
					declarator += " = { None }";
					hasInitializer = true;
					DeclarationParts.ConvertArrayInitializer(ref declarator, dimensions, typeName, typeSuffix, isPointer);
				}

				line += brackets + " " + declarator.Trim();
			}
			else if (isPointer)
			{
				if (declaratorPrefix.IndexOf(' ') > -1)
					line += declaratorPrefix + declarator.Trim();
				else
					line += declaratorPrefix + " " + declarator.Trim();
			}
			else if (isReference)
				line += " &" + declarator.Trim();
			else
				line += " " + declarator.Trim();



			// Declarations without an initializer are given an allocation: char buffers become
			// "new String(new char[N])", and other arrays become new String or new element type
			// with the dimensions.
			if (!hasInitializer)
			{
				if (charArrayDimensions.Length > 0)
					line += " = new String(new char" + charArrayDimensions + ")";
				else if (dimensions.Length > 0)
				{
					if (isString | isCharPointerString | isStringArray)
						line += " = " + CppKeywordNames.NewWord + " String" + dimensions;
					else
						line += " = " + CppKeywordNames.NewWord + " " + typeName + typeSuffix + dimensions;
				}
			}
		}

		// These outputs come from the final bracket text. A comma inside the brackets marks the
		// array as multi-dimensional.
		isArray = brackets.Length > 0;
		isMultiDimensional = brackets.IndexOf(',') > -1;
		arrayBrackets = brackets;

		// Restores the semicolon remembered at the start when the rebuilt line lost it.
		if (endsWithSemicolon && !line.EndsWith(';'))
			line += ";";
	}
}
