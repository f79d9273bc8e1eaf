/*
 * Classifies single C++ statement strings and takes them apart for translation into Python, C# or
 * Java. It decides what kind of statement a line is; pulls names, parameter lists, return types
 * and template parameters out of signatures; and rewrites a few constructs such as double
 * pointers, if-with-initializer conditions and iterator for-loops. Every member is static and
 * stores nothing itself. Shared state is read through SymbolTable.Current, Options.Current,
 * ConversionSession.Current, FileContext and TargetLanguage, and many checks append to
 * ConversionNotes as a side effect. GetStatementType is the main dispatcher, calling the header
 * predicates and IsMethodSignature in a fixed order. The parameter extractors all locate the list
 * through IndexOfParameterListParen, so operator() signatures are handled the same way everywhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PythonLogic.CodeUpgradeModule.CodeChangeClasses;

internal static partial class Common
{
	public static bool IsOptionalType(string statement)
	{
		// Dots become "::" so a dotted "std.optional" is tested the same way as "std::optional".
		// IsStdType compares the whole string, so only the bare names "std::optional" or
		// "optional" match; "std::optional<int>" returns false.
		statement = statement.Replace(".", "::");
		if (IsStdType(statement, "optional"))
			return true;
		return false;
	}

	/// <summary>
	/// Sets exactly one of the specific out flags for a recognised keyword or brace, or none of
	/// them for "return" and "throw", which still count as handled. Anything else comes back with
	/// handled false, so the caller converts it as ordinary code.
	/// </summary>
	public static void ClassifyKeywordStatement(string statement, bool methodIsPhysicallyDefined, out bool handled, out bool handledAsTry, out bool handledAsElse, out bool handledAsDo, out bool handledAsBreak, out bool handledAsContinue, out bool handledAsOpeningBrace, out bool handledAsClosingBrace)
	{
		// Trailing semicolons and spaces are removed first, so "break;", "break ;" and "break" all
		// compare equal to the keyword.
		var croppedStatement = statement.TrimEnd(';', ' ').Trim();

		// Every out parameter is assigned before the first early return, as C# requires. handled
		// starts true because each recognised case simply returns; only the fall-through paths set
		// it false.
		handled = true;
		handledAsOpeningBrace = false;
		handledAsClosingBrace = false;
		handledAsTry = false;
		handledAsElse = false;
		handledAsDo = false;
		handledAsBreak = false;
		handledAsContinue = false;

		if (croppedStatement == "{")
		{
			handledAsOpeningBrace = true;
			return;
		}

		if (croppedStatement == "}")
		{
			handledAsClosingBrace = true;
			return;
		}

		// Inside a method that is physically defined, only the lone braces above are claimed;
		// every keyword statement is left unhandled for the caller's normal conversion.
		if (methodIsPhysicallyDefined)
		{
			handled = false;
			return;
		}

		if (croppedStatement == Keywords.Else)
		{
			handledAsElse = true;
			return;
		}

		// A bare "return" (such as "return;") and a bare rethrow "throw" are reported as handled
		// with no specific flag set.
		if (croppedStatement == Keywords.Return)
		{
			return;
		}

		if (croppedStatement == Keywords.Try)
		{
			handledAsTry = true;
			return;
		}

		if (croppedStatement == Keywords.Do)
		{
			handledAsDo = true;
			return;
		}

		if (croppedStatement == Keywords.Throw)
		{
			return;
		}

		if (croppedStatement == Keywords.Break)
		{
			handledAsBreak = true;
			return;
		}

		if (croppedStatement == Keywords.Continue)
		{
			handledAsContinue = true;
			return;
		}

		handled = false;
	}

	/// <summary>
	/// The order of the checks matters: type headers are tested before method signatures, so "class
	/// Foo" or "struct S" never reaches IsMethodSignature. Statements that are neither header code
	/// nor end in ';' fall straight through to MethodLogic.
	/// </summary>
	public static StatementType GetStatementType(string statement, bool isFileHeaderCode, string outerTypeName, IReadOnlyList<string> list, int i, bool isEnumClass, string precedingAttributes)
	{
		// Spacing is normalised by reference before any matching, so the textual comparisons below
		// see a single canonical spacing.
		Templates.NormalizeSpacing(ref statement);

		if (isFileHeaderCode)
		{
			if (IsEnumHeader(statement))
				return StatementType.EnumHeader;

			if (IsClassHeader(statement))
				return StatementType.ClassHeader;

			if (IsStructHeader(statement))
				return StatementType.StructureHeader;

			// Matches both "namespace X" and the anonymous form, where the trimmed text is just
			// "namespace".
			if (StringHelper.StartsAt(statement, 0, "namespace ", true, true) || statement.Trim() == "namespace")
				return StatementType.NamespaceStatement;

			if (IsUnionHeader(statement))
				return StatementType.UnionHeader;

			// This is the only call that passes true for mightContainConstructorDestructor. Bare
			// names before a parenthesis, such as "Foo()", are accepted as signatures only in
			// header code.
			if (IsMethodSignature(statement, outerTypeName, true, out var isConstructor))
			{
				if (isConstructor)
					return StatementType.ConstructorMethodHeader;

				if (IsDeclspecProperty(statement))
					return StatementType.DeclspecProperty;

				return StatementType.StandardMethodHeader;
			}
		}
		else if (statement.EndsWith(';'))
		{
			if (IsMethodSignature(statement, outerTypeName, false, out var isConstructor))
			{
				if (isConstructor)
					return StatementType.ConstructorMethodHeaderDeclaration;

				// A pure virtual declaration ("virtual void f() = 0;") is classed as a full method
				// header, not as a declaration.
				if (IsPureVirtualDeclaration(statement))
					return StatementType.StandardMethodHeader;

				if (IsApiDeclaration(statement, precedingAttributes))
					return StatementType.APIDeclaration;

				return StatementType.StandardMethodHeaderDeclaration;
			}

			// If the text left of the first unquoted '=' is exactly one qualified name, the
			// statement assigns to an existing name. For example, "x = 5;" has left side "x",
			// equal to its last qualified word. "int x = 5;" has left side "int x", which differs
			// and falls through.
			var posOfEqualSign = StringHelper.IndexOfUnquoted(statement, '=', 0);

			if (posOfEqualSign > -1 && WordHelper.GetLastQualifiedWord(statement.Substring(0, posOfEqualSign).Trim(), -1) == statement.Substring(0, posOfEqualSign).Trim())
			{
				// In an enum class body, "Red = 1;" is an enumerator with a value, so it is
				// classed as a field rather than logic.
				if (isEnumClass)
					return StatementType.FieldDeclaration;

				return StatementType.MethodLogic;
			}

			var posOfOpenParen = StringHelper.IndexOfUnquoted(statement, '(', 0);

			// Without any parenthesis, a statement made of a single qualified name plus ';' is an
			// access redeclaration (outside enum classes). "namespace a = b;" is an alias.
			// Everything else, such as "int x;", is a field.
			if (posOfOpenParen == -1)
			{
				if (!isEnumClass && statement.Trim().TrimEnd(';') == WordHelper.GetFirstQualifiedWord(statement, 0))
					return StatementType.AccessRedeclaration;

				if (StringHelper.StartsAt(statement, 0, "namespace ", true, true))
					return StatementType.NamespaceAlias;

				return StatementType.FieldDeclaration;
			}

			// An '=' before the first '(' means the parenthesis belongs to the initializer, as in
			// "int x = f(1);".
			if (posOfEqualSign > -1 && posOfEqualSign < posOfOpenParen)
				return StatementType.FieldDeclaration;

			// A '(' immediately followed by '{' is brace initialisation, as in "Point p({1, 2});",
			// rather than a call or signature.
			if (StringHelper.NextNonSpaceChar(statement, posOfOpenParen + 1) == '{')
				return StatementType.FieldDeclaration;
		}

		return StatementType.MethodLogic;
	}

	/// <summary>
	/// Finds the first ordinal occurrence of the type in text and skips the pointer, reference,
	/// bracket and comma characters after it. It then takes the next qualified word and splits off
	/// any scope qualifier at its last "::". For example, text "Foo* ns::bar" with type "Foo" gives
	/// remainder "ns::bar", qualifier "ns" and return "bar". The type is expected to occur in text.
	/// </summary>
	public static string GetParameterNameAfterType(string text, string typeWeAreSearchingFor, out string nameQualifierOfType)
	{
		nameQualifierOfType = "";

		var indexOfTypeString = StringUtil.IndexOfOrdinal(text, typeWeAreSearchingFor);

		var remainderOfStatement = text.Substring(indexOfTypeString + typeWeAreSearchingFor.Length).TrimStart('*', ' ', '&', '[', ']', ',');

		var paramName = WordHelper.GetFirstQualifiedWord(remainderOfStatement, 0);

		if (paramName.Contains("::"))
		{
			var nameQualifierResult = StringUtil.LastIndexOfOrdinal(paramName, "::");
			nameQualifierOfType = paramName.Substring(0, nameQualifierResult);
			return paramName.Substring(nameQualifierResult + 2);
		}

		return paramName;
	}

	/// <summary>
	/// Requires the word enum and no '(' anywhere, so "enum Color" passes but a function returning
	/// an enum type, like "enum Color f()", does not.
	/// </summary>
	public static bool IsEnumHeader(string statement)
	{
		if (StringHelper.IndexOfWord(statement, Keywords.Enum, 0, true) > -1 && statement.IndexOf('(') == -1)
			return true;

		return false;
	}

	/// <summary>
	/// Whitespace is removed before the suffix test, so "= 0;", "=0;" and "= 0 ;" all match. A
	/// statement containing the word class is excluded.
	/// </summary>
	public static bool IsPureVirtualDeclaration(string statement)
	{
		if (StringUtil.EndsWithOrdinal(StringUtil.RemoveWhitespace(statement.Trim().TrimEnd(';')), "=0") && StringHelper.IndexOfWord(statement, Keywords.Class, 0, true) == -1)
			return true;

		return false;
	}

	/// <summary>
	/// Needs DllImport in the attribute text gathered before the statement, plus a parameter list
	/// in the statement itself.
	/// </summary>
	public static bool IsApiDeclaration(string statement, string precedingAttributes)
	{
		if (StringHelper.IndexOfUnquoted(precedingAttributes, "DllImport", 0, true) > -1 && StringHelper.IndexOfUnquoted(statement, '(', 0) > -1)
			return true;

		return false;
	}

	/// <summary>
	/// Returns the last qualified word before the close paren that matches the first unquoted '('.
	/// endPos is set just past that word. For "f(a, b)", the paren opens at 1 and closes at 6, so
	/// the result is "b" and endPos is 6. It returns "" with endPos -1 when the paren never closes.
	/// </summary>
	public static string GetNameBeforeCloseParen(string statement, out int endPos)
	{
		endPos = -1; // init

		var posOfParenthFirst = StringHelper.IndexOfUnquoted(statement, '(', 0);
		var posOfParentLast = Brackets.FindCloseParen(statement, posOfParenthFirst);

		if (posOfParentLast == -1)
			return "";

		// When the close paren is preceded by a subscript, as in "(arr[3])", the name is the word
		// before the matching '[' ("arr"), not the index text. It returns "" if that '[' cannot be
		// matched.
		if (StringHelper.PreviousNonSpaceChar(statement, posOfParentLast - 1) == ']')
		{
			var posOfBracket = statement.LastIndexOf(']', posOfParentLast - 1);
			var variableItem = Brackets.FindOpenSquare(statement, posOfBracket);

			if (variableItem > -1)
			{
				var resultStatus1 = WordHelper.GetLastQualifiedWord(statement.Substring(0, variableItem), -1);

				endPos = StringUtil.LastIndexOfOrdinal(statement, resultStatus1, variableItem) + resultStatus1.Length;

				return resultStatus1;
			}

			return "";
		}

		var resultStatus2 = WordHelper.GetLastQualifiedWord(statement.Substring(0, posOfParentLast), -1);

		endPos = StringUtil.LastIndexOfOrdinal(statement, resultStatus2, posOfParentLast) + resultStatus2.Length;

		return resultStatus2;
	}

	public static bool IsFunctionPointerDeclaration(string statement)
	{
		return IsFunctionPointerDeclaration(statement, false, out _);
	}

	/// <summary>
	/// Detects a function-pointer declaration. The first parenthesis group must contain a '*' and
	/// be followed by a balanced second group, as in "void (*fp)(int)". With makeOpenParens, a form
	/// whose parameter list directly follows the name is rewritten into pointer syntax and reported
	/// as true.
	/// </summary>
	public static bool IsFunctionPointerDeclaration(string statement, bool makeOpenParens, out string statementWithAddedParens)
	{
		statementWithAddedParens = "";

		// Statements opening with '(' or '*', ending in ']', with no leading word, or beginning
		// with a throw are rejected before any parenthesis analysis.
		if (StringHelper.StartsAt(statement, 0, '(', true))
			return false;

		if (StringHelper.StartsAt(statement, 0, '*', true))
			return false;

		if (StringHelper.EndsAt(statement, statement.Length - 1, ']', true))
			return false;

		var firstWordOrNonWordFixed = WordHelper.GetFirstQualifiedWord(statement.TrimStart(), 0);

		if (firstWordOrNonWordFixed.Length == 0)
			return false;

		if (StringHelper.StartsAt(statement, 0, CppExpressions.ThrowKeyword, true, true))
			return false;

		var posOfOpenParen = StringHelper.IndexOfUnquoted(statement, '(', 0);

		if (posOfOpenParen > -1)
		{
			// An operator keyword before the first '(' means an operator overload, and an '='
			// before it means an initializer. Neither can be a pointer declaration.
			if (StringHelper.IndexOfUnquoted(statement.Substring(0, posOfOpenParen), Keywords.Operator, 0, true) > -1)
				return false;

			var posEqualSign = statement.IndexOf('=');
			if (posEqualSign > -1 && posEqualSign < posOfOpenParen)
				return false;

			var posCloseParen = Brackets.FindCloseParen(statement, posOfOpenParen);

			var posAsterisk = StringHelper.IndexOfUnquoted(statement, '*', posOfOpenParen);

			// The '*' must lie inside the first parenthesis pair; a '*' after the close paren, or
			// none at all, rules out a pointer declarator.
			if (posAsterisk == -1 || posAsterisk > posCloseParen)
				return false;

			// Classic form: the declarator group is followed by a parameter group, which must
			// itself close.
			if (statement.Length > posCloseParen + 1 && StringHelper.NextNonSpaceChar(statement, posCloseParen + 1) == '(')
			{
				var posGreaterThan = statement.IndexOf('(', posCloseParen);

				if (Brackets.FindCloseParen(statement, posGreaterThan) == -1)
					return false;

				return true;
			}

			// Finds where the first word ends so the wrapped declarator can start right after it.
			var posFirstWord = StringUtil.IndexOfOrdinal(statement, firstWordOrNonWordFixed) + firstWordOrNonWordFixed.Length;

			var nextChar = StringHelper.NextNonSpaceChar(statement, posFirstWord);

			// Trace for "void f(int*)": '(' is at 6, and the first word "void" ends at 4.
			// Inserting ")" at 6 gives "void f)(int*)", and inserting "(*" at 4 then gives "void(*
			// f)(int*)". The later position is edited first so the earlier index stays valid.
			if (makeOpenParens && nextChar != '(' && nextChar != '[')
			{
				var statementWithAddedParens2 = statement;

				statementWithAddedParens2 = statementWithAddedParens2.Insert(posOfOpenParen, ")");

				statementWithAddedParens2 = statementWithAddedParens2.Insert(posFirstWord, "(*");

				statementWithAddedParens = statementWithAddedParens2;

				return true;
			}

			return false;
		}

		return false;
	}

	/// <summary>
	/// When the class already has a method with the plain name (queried with argument 1), the
	/// result gets an "op_" prefix. If "op_" plus the name is taken too, it gets "operator_"
	/// instead. Otherwise the name is returned unchanged.
	/// </summary>
	public static string ResolveOperatorMethodName(string conversion, string currentClassName)
	{
		if (SymbolTable.Current.HasMethod(conversion, 1, currentClassName))
		{
			if (SymbolTable.Current.HasMethod("op_" + conversion, 1, currentClassName))
				conversion = "operator_" + conversion;
			else
				conversion = "op_" + conversion;
		}
		return conversion;
	}

	public static bool IsTemplateHeader(string statement)
	{
		// Whitespace is removed first, so "template <typename T>" and "template<typename T>" both
		// match.
		if (StringUtil.StartsWithOrdinal(StringUtil.RemoveWhitespace(statement), "template<"))
			return true;

		return false;
	}

	/// <summary>
	/// Takes the text before the assignment position, drops trailing spaces, '*' and '&amp;', and
	/// returns the expression that ends there. For "x = 5" at position 2, the result is "x".
	/// </summary>
	public static string GetAssignmentTarget(string statement, int posOfAssignment)
	{
		var statementTrimmed = statement.Substring(0, posOfAssignment).TrimEnd(' ', '*', '&');

		var resultStatus3 = ExpressionParser.GetPrecedingExpression(statementTrimmed, statementTrimmed.Length, ExpressionOptions.None);

		return resultStatus3.Trim();
	}

	/// <summary>
	/// Only applies at the outermost level (outerTypeIndex not above zero); inside a type it always
	/// returns false.
	/// </summary>
	public static bool IsOutOfClassDefinition(string methodname, int outerTypeIndex)
	{
		if (outerTypeIndex > 0)
			return false;

		// A destructor qualified with "::~" is always an out-of-class definition.
		if (methodname.Contains("::~", StringComparison.Ordinal))
			return true;

		if (methodname.Contains("::", StringComparison.Ordinal))
		{
			// A constructor written as "Foo::Foo" is recognised because its first word is repeated
			// after the scope operator.
			var firstType = WordHelper.GetNextWord(methodname, 0);
			var firstTypeDuplicatedInNameQualifier = firstType + "::" + firstType;
			if (StringHelper.StartsAt(methodname, 0, firstTypeDuplicatedInNameQualifier, true, true))
				return true;

			// Otherwise the name before the last parenthesis group is taken. If the text before
			// that name ends in "::", as in "int Foo::bar(int x)" where the preceding text is "int
			// Foo::", the method is defined out of its class.
			var methodnameLastChar = methodname.LastIndexOf(')');
			if (methodnameLastChar > -1)
			{
				var methodnameFirstChar = Brackets.FindMatchingOpen(methodname, methodnameLastChar);
				if (methodnameFirstChar > -1)
				{
					var tempName = WordHelper.GetLastWord(methodname.Substring(0, methodnameFirstChar), -1);

					if (tempName.Length > 0)
					{
						var tempNameLoc = StringUtil.LastIndexOfOrdinal(methodname, tempName, methodnameFirstChar);

						var str1 = methodname.Substring(0, tempNameLoc);
						if (StringUtil.EndsWithOrdinal(str1, "::"))
							return true;

						var teststr1 = str1.TrimEnd();

						// For operator names, the qualifier sits before the operator keyword, so
						// the trimmed prefix is tested for a trailing "::operator".
						if (StringUtil.EndsWithOrdinal(teststr1, "::operator"))
							return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Two tests: the text before the first '(' is exactly one of the listed keywords ("else if"
	/// included); or the trimmed statement starts with do, else or try. Statements shorter than two
	/// characters fail the second test.
	/// </summary>
	public static bool IsControlStatement(string statement)
	{
		var posOfOpenParen = statement.IndexOf('(');

		if (posOfOpenParen > -1)
		{
			var textBeforeOpenParen = statement.Substring(0, posOfOpenParen).Trim();

			if (textBeforeOpenParen == "if" || textBeforeOpenParen == "else if" || textBeforeOpenParen == "for" || textBeforeOpenParen == "while" || textBeforeOpenParen == "switch" || textBeforeOpenParen == "catch")
				return true;
		}

		var trimmedStatement = statement.Trim();

		if (trimmedStatement.Length < 2)
			return false;

		if (StringHelper.StartsAt(trimmedStatement, 0, Keywords.Do, false, true) || StringHelper.StartsAt(trimmedStatement, 0, Keywords.Else, false, true) || StringHelper.StartsAt(trimmedStatement, 0, Keywords.Try, false, true))
			return true;

		return false;
	}

	public static bool IsJumpStatement(string statement)
	{
		// True when the statement starts with any of the five jump keywords.
		if (StringHelper.StartsAt(statement, 0, Keywords.Break, true, true) || StringHelper.StartsAt(statement, 0, Keywords.Throw, true, true) || StringHelper.StartsAt(statement, 0, Keywords.Continue, true, true) || StringHelper.StartsAt(statement, 0, Keywords.Return, true, true) || StringHelper.StartsAt(statement, 0, Keywords.Goto, true, true))
			return true;

		return false;
	}

	public static bool IsSubscriptOperator(string statement)
	{
		// Whitespace is removed so "operator [] (" and "operator[](" match alike.
		return StringUtil.IndexOfOrdinal(StringUtil.RemoveWhitespace(statement), Keywords.Operator + "[](") > -1;
	}

	/// <summary>
	/// Returns the word just before the first unquoted '=' or, without one, the last word once
	/// trailing ';' is dropped. "int x = 5;" gives "x" and "int y;" gives "y".
	/// </summary>
	public static string GetVariableName(string statement)
	{
		var index = StringHelper.IndexOfUnquoted(statement, '=', 0);

		if (index > -1)
			return WordHelper.GetLastWord(statement, index - 1);

		return WordHelper.GetLastWord(statement.TrimEnd(';'), -1);
	}

	public static string GetNamespaceName(string statement)
	{
		// An anonymous namespace has no name and yields "". "namespace a::b" yields the qualified
		// "a::b".
		if (statement.Trim() == "namespace")
			return "";

		return WordHelper.GetLastQualifiedWord(statement, -1);
	}

	/// <summary>
	/// With an underlying-type colon, the name is the word before it: "enum Color : int" gives
	/// "Color". "enum : int" gives "". Without a colon, the last word is used, and "" is returned
	/// when the statement ends with the enum keyword itself.
	/// </summary>
	public static string GetEnumName(string statement)
	{
		var posOfColon = StringHelper.IndexOfUnquoted(statement, ':', 0);

		if (posOfColon > -1)
		{
			if (WordHelper.GetLastWord(statement, posOfColon - 1) == Keywords.Enum)
				return "";

			return WordHelper.GetLastWord(statement, posOfColon - 1);
		}
		else
		{
			if (StringHelper.EndsAt(statement, statement.Length - 1, Keywords.Enum, false, true))
				return "";

			return WordHelper.GetLastWord(statement, -1);
		}
	}

	public static bool IsDeclspecProperty(string text)
	{
		if (StringHelper.IndexOfWord(text, "__property ", 0, true) > -1)
			return true;

		return false;
	}

	/// <summary>
	/// Python accessors use a "get_" prefix; every other target uses "get", so the name is joined
	/// directly, as in "getValue".
	/// </summary>
	public static string GetterPrefix
	{
		get
		{
			if (TargetLanguage.IsPython)
				return "get_";

			return "get";
		}
	}

	public static string SetterPrefix
	{
		get
		{
			if (TargetLanguage.IsPython)
				return "set_";

			return "set";
		}
	}

	public static string GetGetterName(string variableOrFunction)
	{
		return GetterPrefix + variableOrFunction.TrimStart('@');
	}

	public static string GetSetterName(string variableOrFunction)
	{
		return SetterPrefix + variableOrFunction.TrimStart('@');
	}

	/// <summary>
	/// UnionHeader counts as a method header here, while StandardMethodHeaderDeclaration does not.
	/// </summary>
	public static bool IsMethodHeaderType(StatementType headerCode)
	{
		switch (headerCode)
		{
			case StatementType.ConstructorMethodHeader:
			case StatementType.ConstructorMethodHeaderDeclaration:
			case StatementType.StandardMethodHeader:
			case StatementType.UnionHeader:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Only the first unquoted throw is examined. It counts as a throw specification only when
	/// followed by '(', as in "void f() throw()". A throw statement like "throw x;" gives -1.
	/// </summary>
	public static int IndexOfThrowSpecification(string text)
	{
		var indexOfThrow = StringHelper.IndexOfUnquoted(text, Keywords.Throw, 0, true);

		if (indexOfThrow > -1)
		{
			var nextCharAfterThrow = StringHelper.NextNonSpaceChar(text, indexOfThrow + Keywords.Throw.Length);

			if (nextCharAfterThrow == '(')
				return indexOfThrow;
			else
				return -1;
		}

		return -1;
	}

	/// <summary>
	/// A leading decltype(...) is returned whole, up to its matching paren, with isDecltype set and
	/// a conversion note recorded. An unbalanced decltype returns "". Otherwise the parsed type
	/// text is returned with trailing '*' and spaces removed.
	/// </summary>
	public static string GetReturnType(string text, out bool isDecltype)
	{
		isDecltype = false;

		if (StringHelper.StartsAt(text, 0, "decltype(", true, true))
		{
			var posOfOpenParen = text.IndexOf('(');
			var posOfCloseParen = Brackets.FindCloseParen(text, posOfOpenParen);

			if (posOfCloseParen > -1)
			{
				isDecltype = true;
				ConversionNotes.Add(Note.NoEquivalentToDecltype);

				return text.Substring(0, posOfCloseParen + 1).TrimStart();
			}

			return "";
		}

		return ExpressionParser.GetTypeText(text, -1, ExpressionOptions.None).TrimEnd('*', ' ').TrimStart();
	}

	/// <summary>
	/// Drops a trailing array suffix and then everything from the first '&lt;'.
	/// "std::vector&lt;int&gt;[4]" becomes "std::vector&lt;int&gt;" and then "std::vector".
	/// </summary>
	public static string GetTypeWithoutArrayAndTemplate(string definitionInstantiation)
	{
		var instantiationText = definitionInstantiation;

		if (instantiationText.EndsWith(']'))
		{
			var indexOfOpenBracket = Brackets.FindOpenSquare(instantiationText, instantiationText.Length - 1);

			if (indexOfOpenBracket > -1)
				instantiationText = instantiationText.Substring(0, indexOfOpenBracket).TrimEnd();
		}

		var indexOfOpenAngle = instantiationText.IndexOf('<');

		if (indexOfOpenAngle > -1)
			instantiationText = instantiationText.Substring(0, indexOfOpenAngle).TrimEnd();

		return instantiationText;
	}

	public static bool IsClassHeader(string statement)
	{
		var listTemplateHeader = StringHelper.IndexOfWord(statement, Keywords.Class, 0, true);

		// The class word must not sit inside round or angle brackets, so "template<class T>" is
		// rejected. Any '(' rejects the statement as a function or call.
		if (listTemplateHeader > -1 && !Brackets.IsInside(statement, listTemplateHeader, BracketType.Round) && !Brackets.IsInside(statement, listTemplateHeader, BracketType.Angle) && statement.IndexOf('(') == -1)
			return true;
		return false;
	}

	public static bool IsStructHeader(string statement)
	{
		var structHeader = StringHelper.IndexOfWord(statement, Keywords.Struct, 0, true);

		// Like IsClassHeader, and it also rejects any '}', so a one-line definition or declaration
		// with a body does not count.
		if (structHeader > -1 && !Brackets.IsInside(statement, structHeader, BracketType.Round) && !Brackets.IsInside(statement, structHeader, BracketType.Angle) && statement.IndexOf('(') == -1 && statement.IndexOf('}') == -1)
		{
			// Keeps only the part after the keyword, cut before any template list or base list.
			// One word, as in "struct Point : Base" giving "Point", is a header. An empty
			// remainder splits to one element, so an anonymous "struct" is a header too. Two words
			// pass only when the second is final or sealed, so "struct Point p" is rejected.
			var structTrimmed = statement.Substring(structHeader + Keywords.Struct.Length).Trim();

			var indexOfAngle = structTrimmed.IndexOfAny(['<', ':']);

			if (indexOfAngle > -1)
				structTrimmed = structTrimmed.Substring(0, indexOfAngle).TrimEnd();

			var splitStructTrimmed = structTrimmed.Split(' ');

			if (splitStructTrimmed.Length == 1)
				return true;
			else if (splitStructTrimmed.Length == 2)
			{
				if (splitStructTrimmed[1] == Keywords.Final || splitStructTrimmed[1] == Keywords.Sealed)
					return true;
			}
		}

		return false;
	}

	public static string GetTypeName(string text, string typeIndicator)
	{
		// "::" is replaced with two letters of the same length. That keeps character positions
		// aligned while stopping scope colons from being mistaken for the base-list colon.
		var textSplitScopeOperator = text.Replace("::", "xx");

		var posOfColon = StringHelper.IndexOfUnquoted(textSplitScopeOperator, ':', 0);
		var posOfAngle = StringHelper.IndexOfUnquoted(textSplitScopeOperator, '<', 0);
		int firstPos;

		// Whichever of the base-list ':' and the template '<' comes first marks the end of the
		// name.
		if (posOfColon > -1 && (posOfAngle == -1 || posOfColon < posOfAngle))
			firstPos = posOfColon;
		else if (posOfAngle > -1 && (posOfColon == -1 || posOfAngle < posOfColon))
			firstPos = posOfAngle;
		else
			firstPos = -1;

		if (firstPos > -1)
		{
			// A type keyword right before the delimiter means an anonymous type, so "" is
			// returned. A trailing final means the name is the word before it: "class Derived
			// final : public Base" yields "Derived".
			if (WordHelper.GetLastWord(text, firstPos - 1) == typeIndicator)
				return "";

			var posOfTypeName = WordHelper.GetLastWord(text, firstPos - 1);

			string nameOfType;
			if (posOfTypeName == Keywords.Final)
			{
				var posOfStruct = StringUtil.LastIndexOfOrdinal(text, Keywords.Final, firstPos);
				nameOfType = WordHelper.GetLastWord(text, posOfStruct - 1);
			}
			else
				nameOfType = posOfTypeName;

			return nameOfType;
		}
		else
		{
			// Without a delimiter, the last word is the name, unless it is the type keyword itself
			// (anonymous) or final or sealed, in which case the preceding word is used.
			if (StringHelper.EndsAt(text, text.Length - 1, typeIndicator, true, true))
				return "";

			var posOfTypeName = WordHelper.GetLastWord(text, -1);

			string nameOfType;
			if (posOfTypeName == Keywords.Final)
			{
				var posOfStruct2 = StringUtil.LastIndexOfOrdinal(text, Keywords.Final);
				nameOfType = WordHelper.GetLastWord(text, posOfStruct2 - 1);
			}
			else if (posOfTypeName == Keywords.Sealed)
			{
				var posOfClassEndBrace = StringUtil.LastIndexOfOrdinal(text, Keywords.Sealed);
				nameOfType = WordHelper.GetLastWord(text, posOfClassEndBrace - 1);
			}
			else
				nameOfType = posOfTypeName;

			return nameOfType;
		}
	}

	/// <summary>
	/// True for ';'-terminated statements starting with class, struct or enum. The exception is
	/// when a word character, '*' or '&amp;' follows the second space before any colon, which makes
	/// it a variable declaration instead. "class Foo;" has no second space and returns true.
	/// "struct Point p;" finds 'p' after "Point" and returns false. "enum class X;" skips the inner
	/// check and returns true.
	/// </summary>
	public static bool IsForwardDeclaration(string text)
	{
		if (text.EndsWith(';') && (StringUtil.IndexOfOrdinal(text, "class ") > -1 || StringUtil.IndexOfOrdinal(text, "struct ") > -1 || StringUtil.IndexOfOrdinal(text, "enum ") > -1))
			if (StringHelper.StartsAt(text, 0, "class ", true, true) || StringHelper.StartsAt(text, 0, "struct ", true, true) || StringHelper.StartsAt(text, 0, "enum ", true, true))
			{
				if (StringHelper.StartsAt(text, 0, "class ", true, true) || StringHelper.StartsAt(text, 0, "struct ", true, true) || StringHelper.StartsAt(text, 0, "enum ", true, true) && !StringHelper.StartsAt(text, 0, "enum class ", true, true))
				{
					var trimmedText = text.Trim();
					var posOfText1 = trimmedText.IndexOf(' '); // get the position of class/struct/enum by itself
					var posOfText2 = StringHelper.IndexOfUnquoted(trimmedText, ' ', posOfText1 + 1); // get the position of what follows class/struct/enum
					if (posOfText2 > 0)
					{
						var firstColon = trimmedText.IndexOf(':');
						if (firstColon == -1 || firstColon > posOfText2)
						{
							var charAfterClassAndSpace = StringHelper.NextNonSpaceChar(trimmedText, posOfText2 + 1);
							if (WordHelper.IsWordChar(charAfterClassAndSpace) || charAfterClassAndSpace == '*' || charAfterClassAndSpace == '&')
								return false;
						}
					}
				}
				return true;
			}

		return false;
	}

	/// <summary>
	/// Any unquoted "union" with no '(' in the statement counts as a union header.
	/// </summary>
	public static bool IsUnionHeader(string text)
	{
		var unionHeader = StringHelper.IndexOfUnquoted(text, "union", 0, true);

		if (unionHeader > -1 && text.IndexOf('(') == -1)
			return true;

		return false;
	}

	/// <summary>
	/// Decides whether text is a function signature rather than a call, expression or control
	/// statement, by rejecting known non-signature shapes in order. isConstructor is set for
	/// constructor forms. It can be left true even when the method returns false, for a bare call
	/// in body code with no outer type.
	/// </summary>
	public static bool IsMethodSignature(string text, string outerTypeName, bool mightContainConstructorDestructor, out bool isConstructor)
	{
		isConstructor = false;

		var posOfOpenParen = StringHelper.IndexOfUnquoted(text, '(', 0);

		// Needs non-blank text before the first unquoted '('. Without it, only a __property
		// declaration counts.
		if (posOfOpenParen > -1 && !string.IsNullOrWhiteSpace(text.Substring(0, posOfOpenParen)))
		{
			// A '(' followed by '{' is brace initialisation. Typedefs and decltype(...)
			// expressions are not signatures either.
			if (StringHelper.NextNonSpaceChar(text, posOfOpenParen + 1) == '{')
				return false;

			if (StringUtil.StartsWithOrdinal(text, "typedef "))
				return false;

			if (StringHelper.EndsAt(text, posOfOpenParen - 1, "decltype", true, true))
				return false;

			var posOfCloseParen = Brackets.FindCloseParen(text, posOfOpenParen);

			if (posOfCloseParen == -1)
				return false;

			// An arithmetic, member-access or comparison character after the close paren, as in
			// "f(x) + 1" or "f(x).g()", shows the parentheses belong to an expression.
			if (posOfCloseParen < text.Length - 1)
			{
				var nextCharAfterCloseParen = StringHelper.NextNonSpaceChar(text, posOfCloseParen + 1);

				if (nextCharAfterCloseParen == '.' || nextCharAfterCloseParen == '+' || nextCharAfterCloseParen == '*' || nextCharAfterCloseParen == '/' || nextCharAfterCloseParen == '<' || nextCharAfterCloseParen == '>')
					return false;
			}

			var parenContents = Brackets.GetParenContents(text, posOfOpenParen, posOfCloseParen);

			// Each top-level argument that parses as an expression, such as a literal "5", marks
			// the text as a call. A lone "..." is allowed for variadic signatures.
			if (parenContents.Length > 0)
			{
				var tokens = StringHelper.SplitTopLevel(parenContents, ',', false);

				for (var i = 0; i < tokens.Count; i++)
					if (ExpressionParser.IsExpression(tokens[i].Trim()) && tokens[i].Trim() != "...")
						return false;
			}

			// An '=' before the '(' means an assignment unless the name part holds the operator
			// keyword, as in "operator=(".
			var posOfEqualSign = text.IndexOf('=');

			if (posOfEqualSign > -1 && posOfEqualSign < posOfOpenParen)
			{
				var functionName = text.Substring(0, posOfOpenParen);

				if (StringHelper.IndexOfUnquoted(functionName, Keywords.Operator, 0, true) == -1)
					return false;
			}

			if (StringHelper.StartsAt(text, 0, "case ", true, true)) // exclude switch case labels with constant expressions followed by paren
				return false;

			var statementBeforeOpenParen = text.Substring(0, posOfOpenParen).Trim();

			if (statementBeforeOpenParen == Keywords.If || statementBeforeOpenParen == Keywords.Switch || statementBeforeOpenParen == Keywords.Catch || statementBeforeOpenParen == Keywords.While || statementBeforeOpenParen == Keywords.For)
				return false;

			// A destructor name must match the enclosing type when one is known ("~Foo", "~ Foo")
			// or carry an explicit "::~" qualifier. With no enclosing type, any "~" name is
			// accepted.
			if (statementBeforeOpenParen.StartsWith('~')) // destructor
			{
				if (outerTypeName.Length > 0)
				{
					if (statementBeforeOpenParen == "~" + outerTypeName || statementBeforeOpenParen == "~ " + outerTypeName || StringUtil.IndexOfOrdinal(statementBeforeOpenParen, "::~") > -1) // ~outerTypeName(); or ~ outerTypeName(); or ~outerTypeName::~outerTypeName();
						return true;
					else
						return false;
				}
				else
					return true;
			}

			// With no space before the '(', the text is a single (possibly qualified) name such as
			// "Foo::Foo" or "foo".
			if (statementBeforeOpenParen.IndexOf(' ') == -1)
			{
				var posOfName2Qualifier = StringHelper.LastIndexOfUnquoted(statementBeforeOpenParen, "::", -1, true);

				if (posOfName2Qualifier > -1)
				{
					// For "Foo<T>::Foo", the qualifier is the word before the template argument
					// list; otherwise it is the word directly before "::". A qualifier equal to
					// the name after "::" marks an out-of-class constructor.
					var qualifierBefore = "";

					if (StringHelper.PreviousNonSpaceChar(statementBeforeOpenParen, posOfName2Qualifier - 1) == '>')
					{ // has a template type associated with the qualifier
						var posOfTemplateStart = statementBeforeOpenParen.LastIndexOf('>', posOfName2Qualifier - 1);
						var posOfTemplateEnd = Brackets.FindMatchingOpen(statementBeforeOpenParen, posOfTemplateStart);

						if (posOfTemplateEnd > -1)
							qualifierBefore = WordHelper.GetLastWord(statementBeforeOpenParen.Substring(0, posOfTemplateEnd), -1);
					}

					if (qualifierBefore.Length == 0)
						qualifierBefore = WordHelper.GetLastWord(statementBeforeOpenParen.Substring(0, posOfName2Qualifier), -1); // take the part of text preceding the name qualifier

					var nameAfterScopeOperator = statementBeforeOpenParen.Substring(posOfName2Qualifier + 2).Trim();

					if (qualifierBefore == nameAfterScopeOperator || qualifierBefore == nameAfterScopeOperator)
					{
						isConstructor = true;
						return true;
					}
				}

				// Inside a type, a bare name equal to that type is its constructor. With no
				// enclosing type, a bare name not followed by another '(' is flagged as a
				// constructor.
				if (outerTypeName.Length > 0)
				{
					if (statementBeforeOpenParen == outerTypeName)
					{
						isConstructor = true;
						return true;
					}
				}
				else if (posOfCloseParen == text.Length - 1 || StringHelper.NextNonSpaceChar(text, posOfCloseParen + 1) != '(')
					isConstructor = true;

				if (IsControlStatement(text))
					return false;

				// Bare single-name forms are signatures only in header code. In bodies they are
				// calls like "foo(x);" and fall to the final false.
				if (mightContainConstructorDestructor)
					return true;
			}
			else
			{
				// With a space before the paren, "constexpr Foo" and "explicit Foo" are
				// constructors and "else if" is rejected. Any other two-part prefix, such as "int
				// foo", is a signature.
				if (statementBeforeOpenParen == "constexpr " + outerTypeName || statementBeforeOpenParen == "explicit " + outerTypeName)
				{
					isConstructor = true;
					return true;
				}
				else if (statementBeforeOpenParen == Keywords.ElseIf)
					return false;
				else
					return true;
			}
		}
		else
			return IsDeclspecProperty(text);

		return false;
	}

	/// <summary>
	/// Counts top-level comma-separated pieces, so nested commas are ignored. "f(a, g(b, c))" gives
	/// 2 and "f()" gives 0.
	/// </summary>
	public static int GetParameterCount(string statement)
	{
		var posOfOpenParen = IndexOfParameterListParen(statement);

		if (posOfOpenParen > -1)
		{
			var parameterText = Brackets.GetParenContents(statement, posOfOpenParen);

			if (parameterText.Length > 0)
			{
				var tokens = StringHelper.SplitTopLevel(parameterText, ',', false);

				return tokens.Count;
			}
		}

		return 0;
	}

	/// <summary>
	/// requiredArgumentCount is the index of the first parameter carrying a default. For "f(int a,
	/// int b = 1, int c = 2)", that gives 3 and 1. With no defaults, both counts are equal.
	/// </summary>
	public static void GetParameterCounts(string statement, out int argumentCount, out int requiredArgumentCount)
	{
		argumentCount = 0; // init
		requiredArgumentCount = 0; // init

		var posOfOpenParen = IndexOfParameterListParen(statement);

		if (posOfOpenParen > -1)
		{
			var parameterText = Brackets.GetParenContents(statement, posOfOpenParen);

			if (parameterText.Length > 0)
			{
				var tokens = StringHelper.SplitTopLevel(parameterText, ',', false);

				argumentCount = tokens.Count;
				requiredArgumentCount = argumentCount;

				for (var i = 0; i < argumentCount; i++)
				{
					if (tokens[i].IndexOf('=') > -1)
					{
						requiredArgumentCount = i;
						return;
					}
				}
			}
		}
	}

	public static void ExtractParameters(string statement, out List<string> listOfDataTypes)
	{
		ExtractParameters(statement, out listOfDataTypes, out _, out _);
	}

	public static void ExtractParameters(string statement, out List<string> listOfDataTypes, out List<string> defaultValues)
	{
		ExtractParameters(statement, out listOfDataTypes, out _, out defaultValues);
	}

	/// <summary>
	/// Fills three parallel lists with one entry per parameter, in order: the type, the name (""
	/// when unnamed) and the default text ("" when none). All three come back empty for a missing
	/// or empty parameter list.
	/// </summary>
	public static void ExtractParameters(string statement, out List<string> listOfDataTypes, out List<string> parameterNames, out List<string> defaultValues)
	{
		listOfDataTypes = new List<string>();
		parameterNames = new List<string>();
		defaultValues = new List<string>();

		var posOfOpenParen = IndexOfParameterListParen(statement);

		if (posOfOpenParen > -1)
		{
			var parameterText = Brackets.GetParenContents(statement, posOfOpenParen);

			if (parameterText.Length > 0)
			{
				var listOfVariablesAndTypes = StringHelper.SplitTopLevel(parameterText, ',', false);

				for (var i = 0; i < listOfVariablesAndTypes.Count; i++)
				{
					var listElement = listOfVariablesAndTypes[i].Trim();

					// At most one SAL annotation prefix is stripped. Each "_opt_" variant is
					// tested before its shorter sibling, so "_In_opt_" is not cut as "_In_" and
					// left with a stray "opt_".
					if (StringUtil.StartsWithOrdinal(listElement, "_In_opt_"))
						listElement = listElement.Substring("_In_opt_".Length).TrimStart();
					else if (StringUtil.StartsWithOrdinal(listElement, "_In_"))
						listElement = listElement.Substring("_In_".Length).TrimStart();

					else if (StringUtil.StartsWithOrdinal(listElement, "_Inout_opt_"))
						listElement = listElement.Substring("_Inout_opt_".Length).TrimStart();
					else if (StringUtil.StartsWithOrdinal(listElement, "_Inout_"))
						listElement = listElement.Substring("_Inout_".Length).TrimStart();

					else if (StringUtil.StartsWithOrdinal(listElement, "_Out_opt_"))
						listElement = listElement.Substring("_Out_opt_".Length).TrimStart();
					else if (StringUtil.StartsWithOrdinal(listElement, "_Out_"))
						listElement = listElement.Substring("_Out_".Length).TrimStart();

					else if (StringUtil.StartsWithOrdinal(listElement, "_Outptr_opt_"))
						listElement = listElement.Substring("_Outptr_opt_".Length).TrimStart();
					else if (StringUtil.StartsWithOrdinal(listElement, "_Outptr_"))
						listElement = listElement.Substring("_Outptr_".Length).TrimStart();

					// A leading const is kept as part of the recorded type ("const Foo"), followed
					// by the first qualified word after it.
					if (StringHelper.StartsAt(listElement, 0, Keywords.Const, false, true))
					{
						var removedOptionalTypes = listElement.Substring(Keywords.Const.Length).TrimStart();
						listOfDataTypes.Add(Keywords.Const + " " + WordHelper.GetFirstQualifiedWord(removedOptionalTypes, 0));
					}
					else
						listOfDataTypes.Add(WordHelper.GetFirstQualifiedWord(listElement, 0));

					// Defaults are stored with a leading space and the '=' included, such as " =
					// 1". For "const Foo& f = Foo()", the type is "const Foo", the name "f" and
					// the default " = Foo()".
					var posOfEqualSign = listElement.IndexOf('=');

					if (posOfEqualSign > -1)
					{
						defaultValues.Add(" " + listElement.Substring(posOfEqualSign));

						// If the declaration without '*', '&' and whitespace equals the recorded
						// type, the parameter has no name, so an empty name is stored to keep the
						// lists aligned.
						if (StringUtil.RemoveWhitespace(listElement.Substring(0, posOfEqualSign).Trim().Replace("*", "").Replace("&", "")) == StringUtil.RemoveWhitespace(listOfDataTypes[i]))
							parameterNames.Add("");
						else
							parameterNames.Add(WordHelper.GetLastWord(listElement.Substring(0, posOfEqualSign), -1));
					}
					else
					{
						defaultValues.Add("");

						if (StringUtil.RemoveWhitespace(listElement.Trim().Replace("*", "").Replace("&", "")) == StringUtil.RemoveWhitespace(listOfDataTypes[i]))
							parameterNames.Add("");
						else
							parameterNames.Add(WordHelper.GetLastWord(listElement, -1));
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the last word of each top-level parameter, ignoring default values. Unlike
	/// ExtractParameters, an unnamed parameter such as "int" yields its type word rather than "".
	/// </summary>
	public static IReadOnlyList<string> GetParameterNames(string statement)
	{
		var posOfOpenParen = IndexOfParameterListParen(statement);

		if (posOfOpenParen > -1)
		{
			var parameterText = Brackets.GetParenContents(statement, posOfOpenParen);

			if (parameterText.Length > 0)
			{
				var listOfVariablesAndTypes = StringHelper.SplitTopLevel(parameterText, ',', false);
				List<string> parameterList = [];

				for (var i = 0; i < listOfVariablesAndTypes.Count; i++)
				{
					var element = listOfVariablesAndTypes[i].Trim();

					// An array suffix is cut before the name is taken, so "int a[10]" yields "a"
					// rather than the size text.
					if (element.Split('=')[0].TrimEnd().EndsWith(']'))
					{
						var posOfOpenBracket = element.IndexOf('[');

						if (posOfOpenBracket > -1)
							element = element.Substring(0, posOfOpenBracket);
					}

					var posOfEqualSign = element.IndexOf('=');

					if (posOfEqualSign > -1)
						parameterList.Add(WordHelper.GetLastWord(element.Substring(0, posOfEqualSign), -1));
					else
						parameterList.Add(WordHelper.GetLastWord(element, -1));
				}

				return parameterList;
			}
		}

		return [];
	}

	/// <summary>
	/// Turns a leading double (or deeper) pointer on a declarator into bracket or pointer text
	/// chosen by movingPointerPos. The asterisks are dropped and the replacement is placed after
	/// the name. Text that does not start with "**" is returned trimmed but otherwise unchanged.
	/// </summary>
	public static string ConvertDoublePointer(string statementText, string typeName, int movingPointerPos)
	{
		statementText = statementText.TrimStart();

		if (StringUtil.StartsWithOrdinal(statementText, "**"))
		{
			// The loop finds the end of the first word after the asterisks. It stays 0 only when
			// the text is nothing but asterisks and spaces.
			var spacesAndAsterisksLength = 0;
			for (var i = 0; i < statementText.Length; i++)
			{
				if (statementText[i] != '*' && statementText[i] != ' ')
				{
					var type = WordHelper.GetFirstQualifiedWord(statementText.Substring(i), 0);

					if (type.Length > 0)
					{
						spacesAndAsterisksLength = StringUtil.IndexOfOrdinal(statementText, type, i) + type.Length;
						break;
					}
					else
					{
						spacesAndAsterisksLength = i;
						break;
					}
				}
			}

			// With no name present, only the replacement text is returned. "[]" is repeated once
			// per asterisk when the count equals movingPointerPos; otherwise PointerText.Create
			// builds it. A kept char pointer gets an extra leading '*'.
			if (spacesAndAsterisksLength == 0)
			{
				var includesSpaceBetweenAsterisks = KeepsCharPointer(typeName);

				var asteriskCount = StringHelper.CountRun(statementText, '*', 0);
				string stringEarlier;

				if (asteriskCount == movingPointerPos)
					stringEarlier = StringHelper.Repeat(asteriskCount, "[]");
				else
					stringEarlier = PointerText.Create(asteriskCount);

				if (includesSpaceBetweenAsterisks)
					return "*" + stringEarlier;

				return stringEarlier;
			}
			else if (StringHelper.NextNonSpaceChar(statementText, spacesAndAsterisksLength) != '[')
			{
				var includesSpaceBetweenAsterisks = KeepsCharPointer(typeName);
				var asteriskCount = StringHelper.CountRun(statementText, '*', 0);

				string squareBracketStr;

				if (asteriskCount == movingPointerPos)
					squareBracketStr = StringHelper.Repeat(asteriskCount, "[]");
				else
					squareBracketStr = PointerText.Create(asteriskCount);

				statementText = statementText.Insert(spacesAndAsterisksLength, squareBracketStr);

				if (includesSpaceBetweenAsterisks)
					return "*" + statementText.Substring(asteriskCount).TrimStart();

				return statementText.Substring(asteriskCount).TrimStart();
			}
		}

		return statementText;
	}

	public static string CharTypeName
	{
		get
		{
			return TypeMapper.GetTypeName(TypeCategory.Char);
		}
	}

	/// <summary>
	/// Char pointers are kept only when the option is on and the type is the target's char type
	/// name.
	/// </summary>
	public static bool KeepsCharPointer(string typeName)
	{
		if (Options.Current.KeepCharPointers && typeName == CharTypeName)
			return true;

		return false;
	}

	public static bool KeepsCharArray(string typeName)
	{
		if (Options.Current.KeepCharArrays && typeName == CharTypeName)
			return true;

		return false;
	}

	/// <summary>
	/// Only the exact endings "=default", "= default", "=delete" and "= delete" (after trailing ';'
	/// is trimmed) are recognised, and each records its conversion note.
	/// </summary>
	public static bool IsDefaultedOrDeleted(string statement)
	{
		if (statement.IndexOf('=') > -1)
		{
			if (StringUtil.EndsWithOrdinal(statement.TrimEnd(';'), "=default") || StringUtil.EndsWithOrdinal(statement.TrimEnd(';'), "= default")) // '=default' or '= default'
			{
				ConversionNotes.Add(Note.NoEquivalentToEqualsDefault);
				return true;
			}
			else if (StringUtil.EndsWithOrdinal(statement.TrimEnd(';'), "=delete") || StringUtil.EndsWithOrdinal(statement.TrimEnd(';'), "= delete")) // '=delete' or '= delete'
			{
				ConversionNotes.Add(Note.NoEquivalentToEqualsDelete);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Class and union headers come back with structHeaderHandled true. A structure header instead
	/// sets structureHeader and leaves structHeaderHandled false. Any other statement type is
	/// treated as a struct for the indicator and name.
	/// </summary>
	public static void ProcessTypeHeader(string statement, StatementType headerOrStructureHeader, out bool structHeaderHandled, out bool structureHeader, out string typeIndicator, out string classOrStructName)
	{
		structHeaderHandled = false;
		structureHeader = false;

		if (headerOrStructureHeader == StatementType.ClassHeader)
			typeIndicator = Keywords.Class;
		else if (headerOrStructureHeader == StatementType.UnionHeader)
			typeIndicator = "union";
		else
			typeIndicator = Keywords.Struct;

		if (headerOrStructureHeader == StatementType.UnionHeader)
			classOrStructName = GetUnionName(statement);
		else
			classOrStructName = GetTypeName(statement, typeIndicator);

		if (headerOrStructureHeader == StatementType.StructureHeader)
		{
			structureHeader = true;
			return;
		}

		structHeaderHandled = true;
	}

	/// <summary>
	/// Looks in the statement list from index i for any statement that changes name by one step, in
	/// postfix, compound, prefix or "name=name+" / "name=name-" form.
	/// </summary>
	public static bool IsIncrementedOrDecremented(string name, IReadOnlyList<string> list, int i, bool isBlockStatement)
	{
		var incrementDecrementStatements = new List<string>(5);
		incrementDecrementStatements.Add(name + "++");
		incrementDecrementStatements.Add(name + "+=");
		incrementDecrementStatements.Add(name + "=" + name + "+");

		incrementDecrementStatements.Add(name + "--");
		incrementDecrementStatements.Add(name + "-=");

		if (StatementSearch.FindStatement(list, incrementDecrementStatements, i, false, false, out _, false))
			return true;

		// Prefix forms are confirmed per occurrence. An occurrence followed by '.' or "->" is
		// skipped because the operator applies to the member, as in "++p->count", not to name
		// itself.
		var incrDecrStatements = new[] { "++" + name, "--" + name };

		foreach (var s in incrDecrStatements)
		{
			List<string> array = [];
			StatementSearch.FindAllStatements(list, s, i, false, false, array);

			foreach (var search in array)
			{
				var index = -1;
				while ((index = StringHelper.IndexOfUnquoted(search, s, index + 1, true)) > -1)
				{
					var charAfterSearch = index + s.Length;

					if (charAfterSearch == search.Length)
						return true;
					else
					{
						var ch = StringHelper.NextNonSpaceChar(search, charAfterSearch);

						if (ch != '.' && (ch != '-' || !StringHelper.StartsAt(search, charAfterSearch, "->", false, true)))
							return true;
					}
				}
			}
		}

		// "name=name-" also matches member access "name=name->next", so that case is checked in
		// the whitespace-free statement and returns false. "i=i-1" returns true.
		var plusEqualsOrMinusEqualsStatement = name + "=" + name + "-";

		if (StatementSearch.FindStatement(list, plusEqualsOrMinusEqualsStatement, i, false, false, out var i2, "", isBlockStatement))
		{
			var v1 = StringUtil.RemoveWhitespace(list[i2]);
			var indexOfV1 = StringUtil.IndexOfOrdinal(v1, plusEqualsOrMinusEqualsStatement);

			if (v1[indexOfV1 + plusEqualsOrMinusEqualsStatement.Length] == '>')
				return false;

			return true;
		}

		return false;
	}

	/// <summary>
	/// Accepts "friend class X;", "friend struct X;" or a two-word "friend X;". "friend void f();"
	/// has more spaces and is rejected.
	/// </summary>
	public static bool IsFriendDeclaration(string statement)
	{
		if (statement.EndsWith(';'))
		{
			if (StringHelper.StartsAt(statement, 0, "friend class", true, true) || StringHelper.StartsAt(statement, 0, "friend struct", true, true))
				return true;
			else if (StringHelper.StartsAt(statement, 0, "friend ", true, true) && StringHelper.CountOf(statement.Trim(), ' ') == 1) // if there's only one space 
				return true;
		}

		return false;
	}

	public static void AddCastNotes(string statement)
	{
		if (StringHelper.IndexOfUnquoted(statement, "reinterpret_cast", 0, true) > -1)
			ConversionNotes.Add(Note.NoEquivalentToReinterpretCast);

		if (StringHelper.IndexOfUnquoted(statement, "const_cast", 0, true) > -1)
			ConversionNotes.Add(Note.NoEquivalentToConstCast);
	}

	/// <summary>
	/// The extern word with no '(' anywhere, so "extern int x;" passes and "extern void f();" does
	/// not.
	/// </summary>
	public static bool IsExternDeclaration(string statement)
	{
		if (StringHelper.IndexOfUnquoted(statement, Keywords.Extern, 0, true) > -1 && statement.IndexOf('(') == -1)
			return true;

		return false;
	}

	/// <summary>
	/// Replaces each top-level parameter with its first qualified word. Unlike ExtractParameters, a
	/// leading const or SAL annotation is not stripped first.
	/// </summary>
	public static IReadOnlyList<string> GetParameterTypes(string statement)
	{
		var posOfOpenParen = IndexOfParameterListParen(statement);

		if (posOfOpenParen > -1)
		{
			var declarationText = Brackets.GetParenContents(statement, posOfOpenParen);
			if (declarationText.Length > 0)
			{
				var tokens = StringHelper.SplitTopLevel(declarationText, ',', false);

				for (var i = 0; i < tokens.Count; i++)
					tokens[i] = WordHelper.GetFirstQualifiedWord(tokens[i], 0);

				return tokens.ToList();
			}
		}

		return [];
	}

	/// <summary>
	/// Returns the word after the indicator, so "enum class Color : int" with indicator "enum
	/// class" gives "Color".
	/// </summary>
	public static string GetEnumNameAfter(string statement, string enumIndicator)
	{
		var posOfEnumIndicator = StringHelper.IndexOfWord(statement, enumIndicator, 0, true);

		return WordHelper.GetNextWord(statement, posOfEnumIndicator + enumIndicator.Length);
	}

	public static string GetUnionName(string unionHeaderLine)
	{
		var posOfUnionIndicator = StringHelper.IndexOfWord(unionHeaderLine, "union", 0, true);

		return WordHelper.GetNextWord(unionHeaderLine, posOfUnionIndicator + "union".Length);
	}

	/// <summary>
	/// Finds the method name in a signature or definition, also for operators, destructors, throw
	/// specifications and constructor initializer lists. It returns "" when no closing parameter
	/// paren is found.
	/// </summary>
	public static string GetMethodName(string s)
	{
		var posOfClassScope = -1;
		var loc = s.Length;

		// Scans ':' from the right. A "::" pair is skipped by stepping back over both colons, and
		// the first single colon outside round brackets marks a constructor initializer list. The
		// parameter list must then end before it, as in "Foo::Foo(int x) : a(x)".
		while ((loc = s.LastIndexOf(':', loc - 1)) > -1)
		{
			if (loc > 0 && s[loc - 1] == ':')
				loc--;
			else if (!Brackets.IsInside(s, loc, BracketType.Round))
			{
				posOfClassScope = loc;
				break;
			}
		}

		int posOfLastParen;

		if (posOfClassScope > -1)
			posOfLastParen = s.LastIndexOf(')', posOfClassScope);
		else
		{
			// Without an initializer list, a throw(...) specification is skipped so the parameter
			// list's ')' is used, not the specification's.
			var posOfThrowSpecification = IndexOfThrowSpecification(s);
			if (posOfThrowSpecification > -1)
				posOfLastParen = s.LastIndexOf(')', posOfThrowSpecification);
			else
				posOfLastParen = s.LastIndexOf(')');
		}

		var openParen = -1;

		if (posOfLastParen > -1)
		{
			openParen = Brackets.FindMatchingOpen(s, posOfLastParen);

			// If the group found is itself a throw(...) specification, the search steps back to
			// the ')' before the throw keyword.
			if (openParen > -1 && StringHelper.EndsAt(s, openParen - 1, Keywords.Throw, true, true))
			{
				var previousCloseParen = StringUtil.LastIndexOfOrdinal(s, Keywords.Throw, openParen);

				if (previousCloseParen > 0 && StringHelper.PreviousNonSpaceChar(s, previousCloseParen - 1) == ')')
				{
					posOfLastParen = s.LastIndexOf(')', previousCloseParen);
					openParen = Brackets.FindMatchingOpen(s, posOfLastParen);
				}
			}
		}

		if (openParen > -1)
		{
			// Template arguments are stripped before the name is read. When that changes the text,
			// the '(' position is looked up again.
			if (MethodNameCleaner.StripTemplateArguments(ref s, openParen))
				openParen = s.IndexOf('(');

			var operatorTextLoc = StringHelper.IndexOfUnquoted(s, Keywords.Operator, 0, true);

			// Operator overloads return everything from the operator keyword up to the '(', such
			// as "operator==". A '~' before the paren yields "~" plus the name, so "Foo::~Foo()"
			// gives "~Foo".
			if (operatorTextLoc > -1)
				return s.Substring(operatorTextLoc, openParen - operatorTextLoc).Trim();
			else
			{
				if (s.LastIndexOf('~', openParen) > -1)
					return "~" + WordHelper.GetLastWord(s, openParen - 1);
				else
					return WordHelper.GetLastWord(s, openParen - 1);
			}
		}

		return "";
	}

	public static bool IsFunctionPointerVariable(string statement, int varStartPos)
	{
		// For Java, functional types always count. Otherwise the symbol found at varStartPos must
		// be marked as a function pointer.
		if (TargetLanguage.IsJava && StlCollections.IsFunctionalType(statement))
			return true;

		var variable = SymbolTable.Current.Lookup(statement, varStartPos);

		if (variable != null && variable.IsFunctionPointer)
			return true;

		return false;
	}

	/// <summary>
	/// Removes a destructor definition "X::~X" whose body is just "{" followed by "}" on the next
	/// code lines, and reports whether it did. X must resolve to a symbol marked as a variable, and
	/// at least two more entries must follow i.
	/// </summary>
	public static bool RemoveEmptyDestructor(string currentMethodBeingConvertedname, List<string> outputList, int i)
	{
		var posOfDestructorQualifier = StringUtil.IndexOfOrdinal(currentMethodBeingConvertedname, "::~");

		if (posOfDestructorQualifier > -1 && i + 2 < outputList.Count)
		{
			var whereTypeName = WordHelper.GetLastQualifiedWord(currentMethodBeingConvertedname, posOfDestructorQualifier - 1);

			var variable = SymbolTable.Current.Lookup(whereTypeName);

			if (variable != null && variable.IsVariable)
			{
				var listLocNumberAfter = ExpressionParser.NextCodeLine(outputList, i + 1);

				if (listLocNumberAfter > -1)
				{
					var nextStatement = outputList[listLocNumberAfter];

					if (StringHelper.StartsAt(nextStatement, 0, '{', true))
					{
						var listLocNumberAfter2 = ExpressionParser.NextCodeLine(outputList, listLocNumberAfter + 1);

						if (listLocNumberAfter2 > -1)
						{
							var nextStatement2 = outputList[listLocNumberAfter2];

							if (StringHelper.StartsAt(nextStatement2, 0, '}', true))
							{
								StatementSearch.RemoveMethodAt(outputList, i);
								return true;
							}
						}
					}
				}
			}
		}

		return false;
	}

	public static bool IsExternCBlock(string statement)
	{
		// The trimmed statement must be exactly extern "C" or extern "C++" (either case of the
		// letters), so a brace on the same line does not match.
		if (StringHelper.StartsAt(statement, 0, Keywords.Extern + " \"", true, true) && (statement.Trim() == Keywords.Extern + " \"C\"" || statement.Trim() == Keywords.Extern + " \"c\"" || statement.Trim() == Keywords.Extern + " \"C++\"" || statement.Trim() == Keywords.Extern + " \"c++\""))
			return true;

		return false;
	}

	/// <summary>
	/// For operator(), the first '(' belongs to the operator name. The parameter list is therefore
	/// found by matching back from the last ')': in "bool operator()(int a)", that is the '('
	/// before "int". Every other statement uses its first '('.
	/// </summary>
	public static int IndexOfParameterListParen(string statement)
	{
		if (StringUtil.IndexOfOrdinal(StringUtil.RemoveWhitespace(statement), Keywords.Operator + "()") > -1)
		{
			var posOfLastCloseParen = statement.LastIndexOf(')');

			if (posOfLastCloseParen > -1)
				return Brackets.FindMatchingOpen(statement, posOfLastCloseParen);

			return -1;
		}
		else
			return statement.IndexOf('(');
	}

	public static bool IsNullableObjectType(string objectAsString)
	{
		// "::" becomes "." before the mapping and symbol checks; IsOptionalType converts it back
		// to "::" for its own test.
		objectAsString = objectAsString.Replace("::", ".");

		if (TypeMapper.IsNullable(objectAsString))
			return true;

		if (IsOptionalType(objectAsString))
			return true;

		var symbol = SymbolTable.Current.Lookup(objectAsString);

		if (symbol != null && symbol.IsNullable)
			return true;

		return false;
	}

	public static bool IsConditionalType(string statement)
	{
		// The unqualified "conditional<" form counts only when the std namespace may be assumed.
		if (StringUtil.IndexOfOrdinal(statement, "std::conditional") > -1 || AssumeStdNamespace("") && StringUtil.IndexOfOrdinal(statement, "conditional<") > -1 || StringUtil.IndexOfOrdinal(statement, "_Return_type_success_") > -1)
			return true;

		return false;
	}

	public static bool DefinesStructInParameterList(string statement)
	{
		if (statement.IndexOf('{') > -1 && StringUtil.StartsWithOrdinal(statement, Keywords.Struct))
		{
			ConversionNotes.Add(Note.NoEquivalentToDefiningStructInParameterList);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Turns a function returning a function pointer into a plain pointer declarator followed by
	/// its parameter list. For "int (*getHandler(int id))(char)", the first group "(*getHandler(int
	/// id))" is rebuilt as "int (*getHandler)(int id)" and true is returned. Without an inner
	/// group, the text up to the first group is returned with false.
	/// </summary>
	public static bool GetFunctionPointerParameters(string statement, out string functionParametersText)
	{
		var posOfStatementStart = statement.IndexOf('(');
		var posOfStatementEnd = Brackets.FindCloseParen(statement, posOfStatementStart);

		if (posOfStatementEnd > -1)
		{
			functionParametersText = statement.Substring(0, posOfStatementEnd + 1).Trim();

			var posOfParenLevel2 = functionParametersText.IndexOf('(', posOfStatementStart + 1);

			if (posOfParenLevel2 > -1 && posOfParenLevel2 < posOfStatementEnd)
			{
				var posOfLastParen = Brackets.FindCloseParen(functionParametersText, posOfParenLevel2);

				if (posOfLastParen > -1)
				{
					var parenIgnoreContents = functionParametersText.Substring(posOfParenLevel2, 1 + posOfLastParen - posOfParenLevel2).Trim();

					functionParametersText = functionParametersText.Substring(0, posOfParenLevel2) + ")" + parenIgnoreContents;

					return true;
				}
			}
		}
		else
			functionParametersText = "";

		return false;
	}

	/// <summary>
	/// Picks an initializer for a declaration that has none. Arrays, pointers, dereferences and
	/// references never get one. Object types get a new-expression, strings get "", and
	/// undetermined class types get a new-expression or a Python list or dict literal. Template
	/// parameters get default(T), null or None depending on the target.
	/// </summary>
	public static bool TryGetDefaultValue(string dataType, string variableSecondSegment, bool includesArray, bool includesCppPointer, bool includesDereferenceOpeator, bool includesCppRefParam, out string defaultValue)
	{
		defaultValue = "";

		if (includesArray || includesDereferenceOpeator || includesCppPointer || includesCppRefParam)
			return false;

		var typeName = TypeMapper.GetCategory(dataType);

		if (typeName == TypeCategory.Object)
		{
			defaultValue = CppExpressions.NewKeyword + " " + dataType + variableSecondSegment + "()";

			return true;
		}
		else if (typeName == TypeCategory.String)
		{
			defaultValue = "\"\"";

			return true;
		}
		else if (typeName == TypeCategory.Undetermined && dataType != "va_list" && (!TargetLanguage.IsJava && !TargetLanguage.IsPython || dataType != "std::function") && (!TargetLanguage.IsCSharp || dataType != "System.Action" && dataType != "Action") && (!TargetLanguage.IsCSharp || dataType != "System.Func" && dataType != "Func") && !StlCollections.IsFunctionalType(dataType) && !IsNullableObjectType(dataType))
		{
			var typeKind = SymbolTable.Current.GetTypeKind(dataType);

			if (typeKind == TypeKind.TemplateTypeParameter)
			{
				if (TargetLanguage.IsCSharp)
					defaultValue = "default(" + dataType + ")";
				else if (TargetLanguage.IsJava)
					defaultValue = "null";
				else if (TargetLanguage.IsPython)
					defaultValue = "None";

				return true;
			}

			// Enums and function-pointer types get no default. Python uses literal "new " plus the
			// type and "()", without the template segment used on other targets.
			if (typeKind == TypeKind.EnumType || typeKind == TypeKind.FunctionPointerType)
				return false;

			if (TargetLanguage.IsPython)
			{
				if (dataType == "list")
					defaultValue = "[]";
				else if (dataType == "dict")
					defaultValue = "{}";
				else
					defaultValue = "new " + dataType + "()";
			}
			else
				defaultValue = CppExpressions.NewKeyword + " " + dataType + variableSecondSegment + "()";

			return true;
		}

		return false;
	}

	public static bool IsLockGuard(string statement)
	{
		// Whitespace is removed first. C# and Java require the guard to lock an object typed with
		// their own object type name, while Python accepts any template argument. Unqualified
		// lock_guard and scoped_lock count only when the std namespace may be assumed.
		var reducedStatement = StringUtil.RemoveWhitespace(statement);

		if (TargetLanguage.IsCSharp)
			return StringUtil.StartsWithOrdinal(reducedStatement, "std::lock_guard<object>") || AssumeStdNamespace("") && StringUtil.StartsWithOrdinal(reducedStatement, "lock_guard<object>") || StringUtil.StartsWithOrdinal(reducedStatement, "std::scoped_lock<object>") || AssumeStdNamespace("") && StringUtil.StartsWithOrdinal(reducedStatement, "scoped_lock<object>");
		else if (TargetLanguage.IsPython)
			return StringUtil.StartsWithOrdinal(reducedStatement, "std::lock_guard<") || AssumeStdNamespace("") && StringUtil.StartsWithOrdinal(reducedStatement, "lock_guard<") || StringUtil.StartsWithOrdinal(reducedStatement, "std::scoped_lock<") || AssumeStdNamespace("") && StringUtil.StartsWithOrdinal(reducedStatement, "scoped_lock<");
		else if (TargetLanguage.IsJava)
			return StringUtil.StartsWithOrdinal(reducedStatement, "std::lock_guard<Object>") || AssumeStdNamespace("") && StringUtil.StartsWithOrdinal(reducedStatement, "lock_guard<Object>") || StringUtil.StartsWithOrdinal(reducedStatement, "std::scoped_lock<Object>") || AssumeStdNamespace("") && StringUtil.StartsWithOrdinal(reducedStatement, "scoped_lock<Object>");

		return false;
	}

	public static bool IsAccessSpecifier(string variableTypeDeclaration, out string typeName)
	{
		// Whitespace is removed, so "public :" and "public:" both match. The internal specifier is
		// recognised only for C#; Java and Python accept public, private and protected.
		var forVariableDeclaration = StringUtil.RemoveWhitespace(variableTypeDeclaration);

		if (TargetLanguage.IsCSharp)
		{
			if (forVariableDeclaration == Keywords.Public + ":")
			{
				typeName = Keywords.Public;
				return true;
			}
			else if (forVariableDeclaration == Keywords.Private + ":")
			{
				typeName = Keywords.Private;
				return true;
			}
			else if (forVariableDeclaration == Keywords.Internal + ":")
			{
				typeName = Keywords.Internal;
				return true;
			}
			else if (forVariableDeclaration == Keywords.Protected + ":")
			{
				typeName = Keywords.Protected;
				return true;
			}
		}
		else if (TargetLanguage.IsJava)
		{
			if (forVariableDeclaration == Keywords.Public + ":")
			{
				typeName = Keywords.Public;
				return true;
			}
			else if (forVariableDeclaration == Keywords.Private + ":")
			{
				typeName = Keywords.Private;
				return true;
			}
			else if (forVariableDeclaration == Keywords.Protected + ":")
			{
				typeName = Keywords.Protected;
				return true;
			}
		}
		else if (TargetLanguage.IsPython)
		{
			if (forVariableDeclaration == Keywords.Public + ":")
			{
				typeName = Keywords.Public;
				return true;
			}
			else if (forVariableDeclaration == Keywords.Private + ":")
			{
				typeName = Keywords.Private;
				return true;
			}
			else if (forVariableDeclaration == Keywords.Protected + ":")
			{
				typeName = Keywords.Protected;
				return true;
			}
		}
		typeName = "";
		return false;
	}

	public static void CheckInheritanceFromTypeParameter(IReadOnlyList<GenericParameter> outerGenericParameters, IReadOnlyList<string> baseInterfaces)
	{
		// At most one note is recorded: the search stops at the first base type whose name equals
		// one of the outer generic parameters.
		if (baseInterfaces != null && outerGenericParameters != null)
			foreach (var interfaceType in baseInterfaces)
				foreach (var param in outerGenericParameters)
					if (param.Name == interfaceType)
					{
						ConversionNotes.Add(Note.ClassCannotInheritFromTypeParameter);
						return;
					}
	}

	/// <summary>
	/// Splits a C++17 if-with-initializer, or a condition that declares a variable, into a separate
	/// statement placed before the condition. convertCurrentPostion tells the caller that list
	/// entries moved and the current position must be handled again.
	/// </summary>
	public static void ExtractInitializerFromCondition(string text, List<string> cSharpStatementList, int i, BlockKind fromBlock, out bool convertCurrentPostion)
	{
		convertCurrentPostion = false;
		var indexOfOpenParen = text.IndexOf('(');

		if (indexOfOpenParen > -1)
		{
			var indexOfCloseParen = Brackets.FindCloseParen(text, indexOfOpenParen);
			var insideOfParen = Brackets.GetParenContents(text, indexOfOpenParen, indexOfCloseParen);
			var listOfConditions = StringHelper.SplitTopLevel(insideOfParen, ';', false);

			// Two ';' segments: "if (int x = f(); x > 0)" becomes "if (x > 0)", and "int x = f();"
			// is inserted at i with the same indentation. The condition itself moves to i + 1.
			if (listOfConditions.Count == 2)
			{
				var assignment = listOfConditions[1].Trim();
				text = StringOps.ReplaceRange(text, indexOfOpenParen + 1, indexOfCloseParen - indexOfOpenParen - 1, assignment);

				cSharpStatementList[i] = text;

				var assignmentLine = listOfConditions[0].Trim() + ";";

				// For an else-if, the chain is first split by SplitElseIf and the initializer is
				// inserted two entries further down, indented one extra level.
				if (fromBlock == BlockKind.ElseIfBlock)
				{
					ExpressionParser.SplitElseIf(cSharpStatementList, i, StringHelper.GetIndentation(text));
					cSharpStatementList.Insert(i + 2, StringHelper.GetIndentation(text) + Indent.Single + assignmentLine);
				}
				else
					cSharpStatementList.Insert(i, StringHelper.GetIndentation(text) + assignmentLine);

				convertCurrentPostion = true;
			}
			else
			{
				// Otherwise the whole condition must be a declaration of a known type with an '='
				// and a name before it. For "if (Foo* p = get())", the condition becomes "get()"
				// and "Foo* p = get();" is inserted before it.
				if (ExpressionParser.IsDeclaration(insideOfParen + ";", out _, out _))
				{
					var paramName = WordHelper.GetFirstQualifiedWord(insideOfParen, 0);

					if (paramName.Length > 0 && (TypeMapper.GetCategory(paramName) != TypeCategory.Undetermined || SymbolTable.Current.IsKnownType(paramName)))
					{
						var posOfAssignment = insideOfParen.IndexOf('=');

						if (posOfAssignment > -1 && WordHelper.GetLastQualifiedWord(insideOfParen.Substring(0, posOfAssignment), -1).Length > 0)
						{
							var assignment = insideOfParen.Substring(posOfAssignment + 1).TrimStart();
							var assignmentWithSemicolon = insideOfParen.Substring(0, posOfAssignment).TrimEnd() + " = " + assignment + ";";

							text = StringOps.ReplaceRange(text, indexOfOpenParen + 1, indexOfCloseParen - indexOfOpenParen - 1, assignment);

							cSharpStatementList[i] = text;

							if (fromBlock == BlockKind.ElseIfBlock)
							{
								ExpressionParser.SplitElseIf(cSharpStatementList, i, StringHelper.GetIndentation(text));
								cSharpStatementList.Insert(i + 2, StringHelper.GetIndentation(text) + Indent.Single + assignmentWithSemicolon);
							}
							else
								cSharpStatementList.Insert(i, StringHelper.GetIndentation(text) + assignmentWithSemicolon);

							convertCurrentPostion = true;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Looks at "throw " statements from index i + 1 onward and takes the type of the first thrown
	/// expression that yields one. The outputs stay "" when none does.
	/// </summary>
	public static void GetThrownType(List<string> list, int i, out string dataType, out string variable2ndSegment, out string instantiationLeftSideQuote)
	{
		dataType = ""; // init
		variable2ndSegment = ""; // init
		instantiationLeftSideQuote = ""; // init

		List<string> exceptionStatementList = [];
		StatementSearch.FindAllStatements(list, CppExpressions.ThrowKeyword + " ", i + 1, false, true, exceptionStatementList);

		if (exceptionStatementList.Count > 0)
			foreach (var exceptionStatement in exceptionStatementList)
			{
				var posBeforeObjectProcess = StringUtil.IndexOfOrdinal(exceptionStatement, CppExpressions.ThrowKeyword) + CppExpressions.ThrowKeyword.Length;
				var cropException = exceptionStatement.Substring(posBeforeObjectProcess).Trim().TrimEnd(';', ' ');

				GetNewExpressionType(cropException, out dataType, out variable2ndSegment, out instantiationLeftSideQuote);

				if (dataType.Length > 0)
					break;
			}
	}

	/// <summary>
	/// Works out the type created by an expression. For "new" expressions it also gives any
	/// template argument text and the array brackets. Otherwise it uses type inference, or a call
	/// to a char-pointer function. Empty input leaves every output "".
	/// </summary>
	public static void GetNewExpressionType(string statement, out string dataType, out string odd2ndSegPart, out string instantiationLeftSideQuote)
	{
		dataType = "";
		odd2ndSegPart = "";
		instantiationLeftSideQuote = "";

		statement = statement.TrimStart();

		if (statement.Length == 0)
			return;

		if (StringUtil.StartsWithOrdinal(statement, CppExpressions.NewKeyword + " "))
		{
			dataType = WordHelper.GetFirstQualifiedWord(statement.Substring(CppExpressions.NewKeyword.Length + 1), 0);

			if (dataType.Length > 0)
			{
				var posBeforeTemplateOrArray = StringUtil.IndexOfOrdinal(statement, dataType, CppExpressions.NewKeyword.Length) + dataType.Length;

				if (posBeforeTemplateOrArray < statement.Length)
				{
					var posOffset = -1;

					// A template list right after the type is kept whole as odd2ndSegPart, such as
					// "<int>" for "new std::vector<int>()", and the scan resumes after its '>'.
					if (StringHelper.StartsAt(statement, posBeforeTemplateOrArray, '<', true))
					{
						var posLessThan = statement.IndexOf('<', posBeforeTemplateOrArray);

						var posGreaterThan = Brackets.FindCloseAngle(statement, posLessThan);

						if (posGreaterThan > -1)
						{
							odd2ndSegPart = statement.Substring(posLessThan, 1 + posGreaterThan - posLessThan);

							posOffset = posGreaterThan + 1;
						}
					}
					else
						posOffset = posBeforeTemplateOrArray;

					if (posOffset > -1 && posOffset < statement.Length)
					{
						var numAsterisk = 0;

						// Asterisks before an array bound raise its rank. "new int*[10]" gives
						// "[]", and "new int**[n]" gives "[]" plus one more "[]" per extra
						// asterisk, which is "[][]".
						for (; statement[posOffset] == '*'; posOffset++)
							numAsterisk++;

						if (StringHelper.StartsAt(statement, posOffset, '[', true))
						{
							var posOfFirstBracket = statement.IndexOf('[', posOffset);
							var posOfBracketAfter = Brackets.FindCloseSquare(statement, posOfFirstBracket);
							var innerText = statement.Substring(posOfFirstBracket, 1 + posOfBracketAfter - posOfFirstBracket);

							instantiationLeftSideQuote = StringHelper.KeepOnlyChars(innerText, "[],");

							if (numAsterisk > 1)
								instantiationLeftSideQuote = instantiationLeftSideQuote + StringHelper.Repeat(numAsterisk - 1, "[]");
						}
					}
				}
				return;
			}
		}

		// An inferred auto type is not useful as an answer, so it is cleared and the char-pointer
		// call check below is tried instead.
		if (TypeMapper.TryInferType(statement, out dataType, out odd2ndSegPart, out instantiationLeftSideQuote, false, false))
		{
			if (dataType == Keywords.Auto)
				dataType = "";
			else
				return;
		}

		if (dataType.Length == 0 && statement.EndsWith(')'))
		{
			var posOfOpenParen = Brackets.FindMatchingOpen(statement, statement.Length - 1);
			if (posOfOpenParen > -1)
			{
				var insideOfParen = statement.Substring(0, posOfOpenParen).Trim();
				// A plain call such as "f(x)" is typed as char when the callee is a known
				// char-pointer function.
				if (WordHelper.IsIdentifier(insideOfParen) && TypeMapper.IsCharPointerFunction(insideOfParen))
					dataType = TypeMapper.GetTypeName(TypeCategory.Char);
			}
		}
	}

	/// <summary>
	/// Maps a target-language type name back to its C++ spelling. wasResolved reports whether a
	/// typedef resolution supplied the type, and only the first resolution is used. Names with no
	/// mapping are returned as resolved.
	/// </summary>
	public static string GetCppTypeName(string type, string className, out bool wasResolved)
	{
		wasResolved = false; // init;

		var cppType = "";
		string realType;

		if (ConversionSession.Current.SkipTypeResolution)
			realType = type;
		else
		{
			var enumSetResult = TypedefResolver.Resolve(type, className);

			if (enumSetResult.Count > 0)
			{
				realType = enumSetResult[0];
				wasResolved = true;
			}
			else
				realType = type;
		}

		// A trailing "<?>" wildcard is removed for the lookup and added back afterwards. Names
		// ending in "Iterator" map their base collection name and become
		// "<collection><?>::iterator".
		var wildCardNeeded = StringUtil.EndsWithOrdinal(realType, "<?>");

		string tableName;

		if (wildCardNeeded)
		{
			var indexOfLastLessThan = realType.LastIndexOf('<');
			tableName = StlCollections.GetStlName(realType.Substring(0, indexOfLastLessThan));
		}
		else
			tableName = StlCollections.GetStlName(realType);

		if (tableName.Length > 0)
		{
			if (wildCardNeeded)
				cppType = tableName + "<?>";
			else
				cppType = tableName;
		}

		else if (StringUtil.EndsWithOrdinal(realType, "Iterator"))
		{
			tableName = StlCollections.GetStlName(realType.Substring(0, realType.Length - "Iterator".Length));

			if (tableName.Length > 0)
				cppType = tableName + "<?>::iterator";
			else
				cppType = realType;
		}
		else if (TargetLanguage.IsCSharp && realType == "string")
			cppType = "std::string";
		else if (TargetLanguage.IsJava && realType == "String")
			cppType = "std::string";
		else if (TargetLanguage.IsJava && realType == "RuntimeException")
			cppType = "std::runtime_error";
		else if (TargetLanguage.IsCSharp && realType == "System.Exception")
			cppType = "std::runtime_error";
		else if (TargetLanguage.IsCSharp && realType == "System.Numerics.Complex")
			cppType = "std::complex";
		else
			cppType = realType;

		return cppType;
	}

	/// <summary>
	/// Six single-character operators; the bitwise '|' and '&amp;' are included alongside the four
	/// arithmetic ones.
	/// </summary>
	public static char[] ArithmeticOperators { get; } =
	[
		'+', '-', '*', '/', '|', '&'
	];

	/// <summary>
	/// Checks whether an operator overload's count i fits the operator. Unary-only operators need 0
	/// and binary ones need 1. "+", "-" and "*" accept either because they have unary and binary
	/// forms.
	/// </summary>
	public static bool IsValidOperatorArity(string occurrence, int i)
	{
		switch (occurrence)
		{
			case "--":
			case "->":
			case "++":
			case "!":
			case "~":
			{
				if (i == 0)
					return true;

				return false;
			}
			case "+":
			{
				if (i == 0 || i == 1)
					return true;

				return false;
			}
			case "-":
			{
				if (i == 0 || i == 1)
					return true;

				return false;
			}
			case "*":
			{
				if (i == 0 || i == 1)
					return true;

				return false;
			}
			case "-=":
			case "+=":
			case "*=":
			case "/=":
			case "==":
			case "delete":
			case "delete[]":
			case ",":
			case "/":
			case "=":
			{
				if (i == 1)
					return true;

				return false;
			}
			default:
			{
				// new and new[] need 1, like other non-letter symbols. Operators named by a word,
				// such as a conversion to a type, need 0.
				if (occurrence == "new" || occurrence == "new[]")
					if (i == 1)
						return true;
					else
						return false;

				if (WordHelper.IsLetter(occurrence[0]))
				{
					if (i == 0)
						return true;
					else
						return false;
				}
				else
				{
					if (i == 1)
						return true;
					else
						return false;
				}
			}
		}
	}

	/// <summary>
	/// Lists match when they have the same length and each pair is equal after any leading const is
	/// removed. A pair also matches when one side is the other with a scope qualifier in front:
	/// "const std::string" matches "string".
	/// </summary>
	public static bool ParameterTypesMatch(IReadOnlyList<string> v1, IReadOnlyList<string> v2)
	{
		if (v1.Count != v2.Count)
			return false;

		for (var i = 0; i < v1.Count; i++)
		{
			var p0 = v1[i];

			if (StringUtil.StartsWithOrdinal(p0, Keywords.Const + " "))
				p0 = p0.Substring(Keywords.Const.Length).TrimStart();

			var p1 = v2[i];

			if (StringUtil.StartsWithOrdinal(p1, Keywords.Const + " "))
				p1 = p1.Substring(Keywords.Const.Length).TrimStart();

			bool matchFound;

			if (p0 == p1)
				matchFound = true;
			else if (p0.Contains("::") && StringUtil.EndsWithOrdinal(p0, "::" + p1))
				matchFound = true;
			else if (p1.Contains("::") && StringUtil.EndsWithOrdinal(p1, "::" + p0))
				matchFound = true;
			else
				matchFound = false;

			if (!matchFound)
				return false;
		}

		return true;
	}

	/// <summary>
	/// Reports whether the '=' at the given position is part of a compound or comparison operator,
	/// or has no left operand. At the second '=' of "a == b", the previous character is '=', so it
	/// returns true. For "x = 1", the previous character is 'x', so it returns false.
	/// </summary>
	public static bool IsPrecededByOperator(string statement, int posOfEqualSign)
	{
		if (posOfEqualSign == 0 || string.IsNullOrWhiteSpace(statement.Substring(0, posOfEqualSign)))
			return true;

		var charBeforeEqualSign = StringHelper.PreviousNonSpaceChar(statement, posOfEqualSign - 1);

		switch (charBeforeEqualSign)
		{
			case '!':
			case '&':
			case '(':
			case '*':
			case '+':
			case ',':
			case '-':
			case '/':
			case ':':
			case '<':
			case '=':
			case '>':
			case '?':
			case '[':
			case '|':
				return true;
		}

		return false;
	}

	public static bool IsUsingStatement(string text)
	{
		if (StringHelper.StartsAt(text, 0, "using ", true, true))
			return true;

		return false;
	}

	/// <summary>
	/// std names may be assumed when the file uses the std namespace, or when both the global
	/// setting and the current option allow it. Qualified candidates always pass. An unqualified
	/// candidate fails when it is a type alias, or a user-defined type while type resolution is
	/// active, so a user class named like a standard one is not treated as std. An empty candidate
	/// passes whenever assumption is enabled.
	/// </summary>
	public static bool AssumeStdNamespace(string probableTypeName = "")
	{
		if (FileContext.UsesStdNamespace || Settings.AllowStdAssumption && Options.Current.AssumeStdNamespace)
		{
			if (probableTypeName.Length > 0)
			{
				if (probableTypeName.IndexOf('.') > -1 || probableTypeName.IndexOf(':') > -1)
					return true;

				if (!ConversionSession.Current.SkipTypeResolution && SymbolTable.Current.IsUserDefinedType(probableTypeName))
					return false;

				if (SymbolTable.Current.IsTypeAlias(probableTypeName))
					return false;
			}

			return true;
		}

		return false;
	}

	public static bool IsStdType(string type, string name)
	{
		// Exact matches only: "std::" plus the name, or the bare name when std may be assumed for
		// it. Template arguments make the comparison fail.
		if (type.IndexOf(':') > -1 && type == "std::" + name)
			return true;
		else if (type == name && AssumeStdNamespace(name))
			return true;

		return false;
	}

	/// <summary>
	/// Rewrites a three-clause iterator for-loop over a whole collection into "for &lt;name&gt; in
	/// &lt;collection&gt;:" text. The loop variable is registered in the symbol table at i + 1. The
	/// return value always equals convertCurrentPosition, and nothing is produced unless all three
	/// clauses are present and non-empty.
	/// </summary>
	public static bool ConvertIteratorForLoop(string statement, List<string> list, int i, IReadOnlyList<string> outputList, int j, out bool convertCurrentPosition, out string replacementAndStatement, out string replacementAndName)
	{
		convertCurrentPosition = false;
		replacementAndStatement = "";
		replacementAndName = "";

		if (list.Count != 3)
			return convertCurrentPosition;

		var firstElement = list[0].Trim();
		var secondElement = list[1].Trim();
		var thirdElement = list[2].Trim();

		if (firstElement.Length == 0 || secondElement.Length == 0 || thirdElement.Length == 0)
			return convertCurrentPosition;

		// The init clause must declare or assign exactly one variable.
		if (StringHelper.SplitTopLevel(firstElement, ',', false).Count != 1)
			return convertCurrentPosition;

		bool endsInNonVectorTypeIterator, isAssignment;
		string type = "";

		// String iterators are spelled per target ("String::" for Java, "str::" for Python,
		// System.CharEnumerator for C#). The loop may declare one directly or reuse an existing
		// variable of that type.
		if (TargetLanguage.IsJava)
		{
			endsInNonVectorTypeIterator = false;
			isAssignment = false;

			statement = StringHelper.ReplaceWord(statement, "std::string::iterator", "String::iterator", false, true);
			statement = StringHelper.ReplaceWord(statement, "std::string::const_iterator", "String::const_iterator", false, true);

			if (StringUtil.StartsWithOrdinal(firstElement, "String::iterator "))
			{
				endsInNonVectorTypeIterator = true;
				type = "String::iterator";
			}
			else if (StringUtil.StartsWithOrdinal(firstElement, "String::const_iterator "))
			{
				endsInNonVectorTypeIterator = true;
				type = "String::const_iterator";
			}
			else
			{
				type = SymbolTable.Current.GetVariableType(WordHelper.GetFirstQualifiedWord(firstElement, 0));
				isAssignment = type == "String::iterator" || type == "String::const_iterator";
			}
		}
		else if (TargetLanguage.IsPython)
		{
			endsInNonVectorTypeIterator = false;
			isAssignment = false;

			statement = StringHelper.ReplaceWord(statement, "std::string::iterator", "str::iterator", false, true);
			statement = StringHelper.ReplaceWord(statement, "std::string::const_iterator", "str::const_iterator", false, true);

			if (StringUtil.StartsWithOrdinal(firstElement, "str::iterator "))
			{
				endsInNonVectorTypeIterator = true;
				type = "str::iterator";
			}
			else if (StringUtil.StartsWithOrdinal(firstElement, "str::const_iterator "))
			{
				endsInNonVectorTypeIterator = true;
				type = "str::const_iterator";
			}
			else
			{
				type = SymbolTable.Current.GetVariableType(WordHelper.GetFirstQualifiedWord(firstElement, 0));
				isAssignment = type == "str::iterator" || type == "str::const_iterator";
			}
		}
		else if (TargetLanguage.IsCSharp)
		{
			type = "System.CharEnumerator";
			endsInNonVectorTypeIterator = StringUtil.StartsWithOrdinal(firstElement, type + " ");
			isAssignment = !endsInNonVectorTypeIterator && SymbolTable.Current.GetVariableType(WordHelper.GetFirstQualifiedWord(firstElement, 0)) == type;
		}
		else
			return convertCurrentPosition;

		if (endsInNonVectorTypeIterator || isAssignment)
		{
			// The init clause must end in begin() or cbegin(), and the condition in end() or
			// cend() of the same collection. The step must increment the same variable. Spaces
			// around "++" in the step are removed first so "it ++" and "++ it" match.
			if (StringUtil.EndsWithOrdinal(firstElement, ".begin()") || StringUtil.EndsWithOrdinal(firstElement, ".cbegin()"))
			{
				if (StringUtil.EndsWithOrdinal(secondElement, ".end()") || StringUtil.EndsWithOrdinal(secondElement, ".cend()"))
				{
					if (StringUtil.EndsWithOrdinal(thirdElement, "++") || StringUtil.StartsWithOrdinal(thirdElement, "++"))
					{
						string userDefinedVariableName;

						if (endsInNonVectorTypeIterator)
							userDefinedVariableName = WordHelper.GetNextWord(firstElement.Substring(type.Length), 0);
						else
							userDefinedVariableName = WordHelper.GetFirstQualifiedWord(firstElement, 0);

						int posOfIndVarBegin;
						if (StringUtil.EndsWithOrdinal(firstElement, ".begin()"))
							posOfIndVarBegin = StringUtil.LastIndexOfOrdinal(firstElement, ".begin()");
						else
							posOfIndVarBegin = StringUtil.LastIndexOfOrdinal(firstElement, ".cbegin()");

						var otherBeginVector = WordHelper.GetLastQualifiedWord(firstElement.Substring(0, posOfIndVarBegin), -1);

						thirdElement = thirdElement.Replace(userDefinedVariableName + " ++", userDefinedVariableName + "++");
						thirdElement = thirdElement.Replace("++ " + userDefinedVariableName, "++" + userDefinedVariableName);

						if (userDefinedVariableName.Length > 0 && otherBeginVector.Length > 0)
						{
							if (StringUtil.EndsWithOrdinal(secondElement, otherBeginVector + ".end()") || StringUtil.EndsWithOrdinal(secondElement, otherBeginVector + ".cend()"))
							{
								if (StringUtil.EndsWithOrdinal(thirdElement.TrimEnd(), userDefinedVariableName + "++") || StringHelper.StartsAt(thirdElement, 0, "++" + userDefinedVariableName, true, true))
								{
									convertCurrentPosition = true;
									replacementAndName = userDefinedVariableName;

									// For "str::iterator it = s.begin(); it != s.end(); ++it"
									// under Python, the name is "it" and the collection "s",
									// giving "for it in s:" with the original indentation.
									replacementAndStatement = StringHelper.GetIndentation(statement) + "for " + userDefinedVariableName + " in " + otherBeginVector + ":";

									SymbolTable.Current.AddVariable(userDefinedVariableName, type, i + 1, false, false, TypeKind.ClassicUserDefinedType, false, "", "", false);

									return convertCurrentPosition;
								}
							}
						}
					}
				}
			}
		}

		DeclarationParser.ParseDeclaration(firstElement, true, false, out var variableName, out var declaration, out var initializer, out _, out _);

		if (variableName.Length == 0 || declaration.Length == 0)
			return convertCurrentPosition;

		ExpressionParser.GetVariableType(declaration, out var dataType, out var variable2ndSegment, out var instantiationLeftSideQuote);

		var collection = "";

		// std::begin(c) and similar free-function forms are rewritten in the statement text to
		// member form, and c becomes the collection. Reverse iteration (rbegin) is accepted only
		// for C#.
		if (StringUtil.StartsWithOrdinal(initializer, "std::begin(") || StringUtil.StartsWithOrdinal(initializer, "begin("))
		{
			var openParen = initializer.IndexOf('(');
			var closeParen = Brackets.FindCloseParen(initializer, openParen);

			if (closeParen > -1)
			{
				collection = Brackets.GetParenContents(initializer, openParen, closeParen);
				statement = StringHelper.ReplaceText(statement, "std::begin(" + collection + ")", collection + ".begin()", false, true);
				statement = StringHelper.ReplaceText(statement, "begin(" + collection + ")", collection + ".begin()", false, true);
				statement = StringHelper.ReplaceText(statement, "std::end(" + collection + ")", collection + ".end()", false, true);
				statement = StringHelper.ReplaceText(statement, "end(" + collection + ")", collection + ".end()", false, true);
			}
		}
		else if (StringUtil.StartsWithOrdinal(initializer, "std::cbegin(") || StringUtil.StartsWithOrdinal(initializer, "cbegin("))
		{
			var openParen = initializer.IndexOf('(');
			var closeParen = Brackets.FindCloseParen(initializer, openParen);

			if (closeParen > -1)
			{
				collection = Brackets.GetParenContents(initializer, openParen, closeParen);
				statement = StringHelper.ReplaceText(statement, "std::cbegin(" + collection + ")", collection + ".begin()", false, true);
				statement = StringHelper.ReplaceText(statement, "cbegin(" + collection + ")", collection + ".begin()", false, true);
				statement = StringHelper.ReplaceText(statement, "std::cend(" + collection + ")", collection + ".end()", false, true);
				statement = StringHelper.ReplaceText(statement, "cend(" + collection + ")", collection + ".end()", false, true);
			}
		}
		else if (StringUtil.StartsWithOrdinal(initializer, "std::rbegin(") || StringUtil.StartsWithOrdinal(initializer, "rbegin("))
		{
			if (TargetLanguage.IsCSharp)
			{
				var openParen = initializer.IndexOf('(');
				var closeParen = Brackets.FindCloseParen(initializer, openParen);

				if (closeParen > -1)
				{
					collection = Brackets.GetParenContents(initializer, openParen, closeParen);
					statement = StringHelper.ReplaceText(statement, "std::rbegin(" + collection + ")", collection + ".rbegin()", false, true);
					statement = StringHelper.ReplaceText(statement, "rbegin(" + collection + ")", collection + ".rbegin()", false, true);
					statement = StringHelper.ReplaceText(statement, "std::rend(" + collection + ")", collection + ".rend()", false, true);
					statement = StringHelper.ReplaceText(statement, "rend(" + collection + ")", collection + ".rend()", false, true);
				}
			}
			else
				return convertCurrentPosition;
		}
		else if (StringUtil.EndsWithOrdinal(initializer, ".begin()"))
			collection = initializer.Substring(0, initializer.Length - ".begin()".Length);
		else if (StringUtil.EndsWithOrdinal(initializer, ".cbegin()"))
			collection = initializer.Substring(0, initializer.Length - ".cbegin()".Length);
		else if (StringUtil.EndsWithOrdinal(initializer, ".rbegin()"))
		{
			if (TargetLanguage.IsCSharp)
				collection = initializer.Substring(0, initializer.Length - ".rbegin()".Length);
			else
				return convertCurrentPosition;
		}

		if (collection.Length == 0)
			return convertCurrentPosition;

		// For auto, the type is inferred from the collection. An inferred vector name is swapped
		// for its declared form so the comparison below can match.
		if (dataType == Keywords.Auto && TypeMapper.TryInferType(collection, out var inferredType, out var inferred2ndSegment, out var inferredLeftSideQuote, false, false))
		{
			if (inferredType == StlCollections.GetInferredName(StlCollectionKind.STLVector))
				dataType = StlCollections.GetDeclaredName(StlCollectionKind.STLVector);
			else
				dataType = inferredType;

			variable2ndSegment = inferred2ndSegment;
			instantiationLeftSideQuote = inferredLeftSideQuote;
		}

		// Converts only vectors with a template argument whose iterator is never dereferenced as
		// "*name" in the output from j + 1 onward.
		if (dataType == StlCollections.GetDeclaredName(StlCollectionKind.STLVector) && variable2ndSegment.Length > 0 && !StatementSearch.ContainsStatement(outputList, "*" + variableName, j + 1, false, true, out _, "", false))
		{
			convertCurrentPosition = true;

			replacementAndStatement = StringHelper.GetIndentation(statement) + "for " + variableName + " in " + collection + ":";
			SymbolTable.Current.AddVariable(variableName, dataType, i + 1, false, false, TypeKind.ClassicUserDefinedType, false, variable2ndSegment, instantiationLeftSideQuote, false);

			return convertCurrentPosition;
		}

		return convertCurrentPosition;
	}

	/// <summary>
	/// True when the text before the position ends with class, struct, union or enum, as in "struct
	/// Point p" checked at "Point".
	/// </summary>
	public static bool IsPrecededByTypeKeyword(string text, int posOfSyntax)
	{
		if (posOfSyntax > 0)
		{
			var previousStatement = text.Substring(0, posOfSyntax).TrimEnd();

			if (previousStatement.Length > 0)
				if (StringHelper.EndsAt(previousStatement, previousStatement.Length - 1, "class", false, true) || StringHelper.EndsAt(previousStatement, previousStatement.Length - 1, "struct", false, true) || StringHelper.EndsAt(previousStatement, previousStatement.Length - 1, "union", false, true) || StringHelper.EndsAt(previousStatement, previousStatement.Length - 1, "enum", false, true))
					return true;
		}

		return false;
	}

	public static bool IsModuleStatement(string statement)
	{
		// A statement counts as a C++20 module statement if it is a plain import, an export import
		// or a module declaration.
		return IsImportStatement(statement) || IsExportImportStatement(statement) || IsModuleDeclaration(statement);
	}

	private static bool IsImportStatement(string statement)
	{
		string importStr;

		// Java and Python use an "@import " spelling, while C# matches "import " directly. The
		// import target must be a header unit starting with '<', a partition starting with ':', or
		// an identifier.
		if (TargetLanguage.IsJava || TargetLanguage.IsPython)
			importStr = "@import ";
		else
			importStr = "import ";

		if (StringHelper.StartsAt(statement, 0, importStr, true, true) && statement.EndsWith(';'))
		{
			var startQuoteIndex = StringUtil.IndexOfOrdinal(statement, importStr) + importStr.Length; // skip the characters that indicate @import or import
			var insideImportWithSpaces = statement.Substring(startQuoteIndex).TrimEnd(';').Trim(); // get what's inside our importation text

			if (insideImportWithSpaces.StartsWith('<') || insideImportWithSpaces.StartsWith(':') || WordHelper.IsIdentifier(insideImportWithSpaces))
				return true;
		}

		return false;
	}

	private static bool IsModuleDeclaration(string statement)
	{
		const string moduleStr = "module";

		// "module name;" is accepted, and so is a partition name once its ':' has been replaced by
		// '.'.
		if (StringHelper.StartsAt(statement, 0, moduleStr, true, true) && statement.EndsWith(';'))
		{
			var startQuoteIndex = StringUtil.IndexOfOrdinal(statement, moduleStr) + moduleStr.Length;
			var insideImportWithSpaces = statement.Substring(startQuoteIndex).TrimEnd(';').Trim();

			if (WordHelper.IsIdentifier(insideImportWithSpaces))
				return true;

			if (WordHelper.IsIdentifier(insideImportWithSpaces.Replace(':', '.')))
				return true;
		}

		return false;
	}

	private static bool IsExportImportStatement(string statement)
	{
		string importStr;

		// Only the prefix and the trailing ';' are checked, so any export import target is
		// accepted.
		if (TargetLanguage.IsJava || TargetLanguage.IsPython)
			importStr = "export @import ";
		else
			importStr = "export import ";

		return StringHelper.StartsAt(statement, 0, importStr, true, true) && statement.EndsWith(';');
	}

	/// <summary>
	/// The copy method name follows each target's naming style, and any other target gets "".
	/// </summary>
	public static string CopyMethodName
	{
		get
		{
			if (TargetLanguage.IsJava)
				return "copyFrom";
			else if (TargetLanguage.IsPython)
				return "copy_from";
			else if (TargetLanguage.IsCSharp)
				return "CopyFrom";

			return "";
		}
	}

	/// <summary>
	/// Converts a template header's parameter list into a generic parameter string.
	/// "template&lt;typename T, class U&gt;" gives "&lt;T, U&gt;", and constraints holds "T" and
	/// "U". Defaults, variadic packs, template template parameters and non-type parameters are
	/// skipped, each with a note.
	/// </summary>
	public static void ExtractTemplateParameters(string statement, out string genericParameters, out List<string> constraints, out string constraintsText)
	{
		genericParameters = "";
		constraintsText = "";
		// constraints stays null when no parameter list is found and becomes a list once one is.
		// constraintsText holds any requires-clause following the closing '>'.
		constraints = null;

		var posOfTypeOpenAngleBracket = StringHelper.IndexOfUnquoted(statement, '<', 0);

		if (posOfTypeOpenAngleBracket == -1)
			return;

		// Angle brackets after the first ':' are not template parameters. Because "::" also
		// contains ':', a qualified name such as "std::vector<int>" is rejected here too.
		var posOfNameQualifier = statement.IndexOf(':'); // we don't want to consider angle brackets that appear after the main definition because a template type could potentially appear after the name qualifier

		if (posOfNameQualifier > -1 && posOfTypeOpenAngleBracket > posOfNameQualifier)
			return;

		var posOfCloseAngleBracket = Brackets.FindCloseAngle(statement, posOfTypeOpenAngleBracket);

		if (posOfCloseAngleBracket == -1)
			return;

		if (posOfCloseAngleBracket < statement.Length - 1) // see if anything follows the closing angle bracket
		{
			var postStatement = statement.Substring(posOfCloseAngleBracket + 1).TrimStart();

			if (StringUtil.StartsWithOrdinal(postStatement, "requires"))
				constraintsText = postStatement;
		}

		var posTextBetweenAngleBrackets = Brackets.GetAngleContents(statement, posOfTypeOpenAngleBracket, posOfCloseAngleBracket);

		constraints = new List<string>();

		var genericParamList = StringHelper.SplitTopLevel(posTextBetweenAngleBrackets, ',', false);
		for (var i = 0; i < genericParamList.Count; i++)
		{
			var genericParam = genericParamList[i].Trim();

			if (genericParam.IndexOf('=') > -1)
			{
				ConversionNotes.Add(Note.CPlusTemplateSpecifiersContainingDefaultsCannotBeConverted);
				continue;
			}

			if (StringUtil.IndexOfOrdinal(genericParam, "typename...") > -1 || StringUtil.IndexOfOrdinal(genericParam, "class...") > -1 || StringUtil.IndexOfOrdinal(genericParam, "typename ...") > -1 || StringUtil.IndexOfOrdinal(genericParam, "class ...") > -1)
			{
				ConversionNotes.Add(Note.NoEquivalentToVariadicTemplates);
				continue;
			}

			if (StringUtil.StartsWithOrdinal(genericParam, "template"))
			{
				ConversionNotes.Add(Note.CPlusNestedTemplates);
				continue;
			}

			if (StringUtil.StartsWithOrdinal(genericParam, "typename "))
				genericParam = genericParam.Replace("typename ", "");
			else if (StringUtil.StartsWithOrdinal(genericParam, "class "))
				genericParam = genericParam.Replace("class ", "");
			else
			{
				ConversionNotes.Add(Note.CPlusTemplateSpecifierCannotBeConverted);
				continue;
			}

			if (genericParameters.Length > 0)
				genericParameters = genericParameters + ", ";

			genericParameters = genericParameters + genericParam;

			constraints.Add(genericParam);
		}

		if (genericParameters.Length > 0)
			genericParameters = "<" + genericParameters + ">";
	}

	/// <summary>
	/// Finds the collection behind an iterator or pair-member expression and reports its inferred
	/// collection type. Begin, end, find and erase forms are iterators and get an "Iterator" suffix
	/// on vector, set and map names. ".first" and ".second" are not iterators and select the key or
	/// value type of a map.
	/// </summary>
	public static bool TryGetIteratorCollectionType(string statement, out string tableName, out string variable2ndSegment, out string iteratorTempLetter2)
	{
		tableName = "";
		variable2ndSegment = "";
		iteratorTempLetter2 = "";

		var handled = false;
		var colName = "";

		var elementIndex = -1;

		string variableAndPossibleElement;

		if (StringUtil.EndsWithOrdinal(statement, ".begin()") || StringUtil.EndsWithOrdinal(statement, ".end()") || StringUtil.EndsWithOrdinal(statement, ".cbegin()") || StringUtil.EndsWithOrdinal(statement, ".cend()"))
		{
			handled = true;

			var posOfBegin = statement.LastIndexOf('.');

			variableAndPossibleElement = ExpressionParser.GetPrecedingExpression(statement, posOfBegin, ExpressionOptions.None);

			if (StringUtil.StartsWithOrdinal(statement, variableAndPossibleElement + "."))
				colName = variableAndPossibleElement;
		}
		else if (StringUtil.StartsWithOrdinal(statement, "std::begin(") || StringUtil.StartsWithOrdinal(statement, "begin(") || StringUtil.StartsWithOrdinal(statement, "std::cbegin(") || StringUtil.StartsWithOrdinal(statement, "cbegin(") || StringUtil.StartsWithOrdinal(statement, "std::end(") || StringUtil.StartsWithOrdinal(statement, "end(") || StringUtil.StartsWithOrdinal(statement, "std::cend(") || StringUtil.StartsWithOrdinal(statement, "cend("))
		{
			handled = true;

			var openParenPos = statement.IndexOf('(');

			var closingParenPos = Brackets.FindCloseParen(statement, openParenPos);

			// The free-function form counts only when its parentheses run to the very end, so
			// "begin(v)" passes and "begin(v) + 1" does not.
			if (closingParenPos == statement.Length - 1)
				colName = Brackets.GetParenContents(statement, openParenPos, closingParenPos);
		}
		else if (statement.Contains(".find("))
		{
			handled = true;

			var posOfFind = StringUtil.IndexOfOrdinal(statement, ".find(");

			variableAndPossibleElement = ExpressionParser.GetPrecedingExpression(statement, posOfFind, ExpressionOptions.None);

			if (StringUtil.StartsWithOrdinal(statement, variableAndPossibleElement + "."))
				colName = variableAndPossibleElement;
		}
		else if (statement.Contains(".erase("))
		{
			handled = true;

			var posOfErase = StringUtil.IndexOfOrdinal(statement, ".erase(");

			variableAndPossibleElement = ExpressionParser.GetPrecedingExpression(statement, posOfErase, ExpressionOptions.None);

			if (StringUtil.StartsWithOrdinal(statement, variableAndPossibleElement + "."))
				colName = variableAndPossibleElement;
		}
		else if (StringUtil.EndsWithOrdinal(statement, ".first"))
		{
			elementIndex = 0;
			var posOfBegin = statement.LastIndexOf('.');

			variableAndPossibleElement = ExpressionParser.GetPrecedingExpression(statement, posOfBegin, ExpressionOptions.None);

			if (StringUtil.StartsWithOrdinal(statement, variableAndPossibleElement + "."))
				colName = variableAndPossibleElement;
		}
		else if (StringUtil.EndsWithOrdinal(statement, ".second"))
		{
			elementIndex = 1;
			var posOfBegin = statement.LastIndexOf('.');

			variableAndPossibleElement = ExpressionParser.GetPrecedingExpression(statement, posOfBegin, ExpressionOptions.None);

			if (StringUtil.StartsWithOrdinal(statement, variableAndPossibleElement + "."))
				colName = variableAndPossibleElement;
		}

		// The collection's type must infer with template arguments and without array brackets.
		// Other collection kinds return false.
		if (colName.Length > 0 && TypeMapper.TryInferType(colName, out var dataType, out var variable2ndSegment2, out var leftSideQuote, false, false) && variable2ndSegment2.Length > 0 && leftSideQuote.Length == 0)
		{
			if (dataType == StlCollections.GetInferredName(StlCollectionKind.STLVector))
			{
				if (handled)
					tableName = dataType + "Iterator";
				else
					tableName = dataType;

				variable2ndSegment = variable2ndSegment2;
				return true;
			}
			else if (dataType == StlCollections.GetInferredName(StlCollectionKind.STLSet))
			{
				if (handled)
					tableName = dataType + "Iterator";
				else
					tableName = dataType;

				variable2ndSegment = variable2ndSegment2;
				return true;
			}
			else if (dataType == StlCollections.GetInferredName(StlCollectionKind.STLMap) || dataType == StlCollections.GetInferredName(StlCollectionKind.STLUnorderedMap))
			{
				// For a map iterator, the full template segment is kept. For "m.second" on a map
				// of string to int, tableName is the map name and the value argument (index 1) is
				// returned.
				if (handled)
				{
					tableName = dataType + "Iterator";
					variable2ndSegment = variable2ndSegment2;
				}
				else
				{
					tableName = dataType;
					variable2ndSegment = Templates.GetArgument(variable2ndSegment2, elementIndex);
				}
				return true;
			}
		}
		return false;
	}
}
