using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace CPlusToPythonLogic
{
	// Characters and keywords read by CPlusPreprocessorConverter.
	internal static class Constants
	{
		public const char Comma = ',', NullChar = '\0', Period = '.', Colon = ':', OpenParen = '(', CloseParen = ')', GreaterThanChar = '>', Semicolon = ';';
		public const string Space = " ";
	}

	internal static class CSharpSyntax
	{
		public const string Default = "default", Operator = "operator", Structure = "struct", Union = "union", Constant = "const", TypeofExpression = "typeof", TupleConvertedType = "tuple";
	}

	// text before '::' that makes the name after it global: 'return ::f()', 'new ::T'
	internal static class CPlusSyntax
	{
		public const string GlobalScopePrefix = "return", GlobalScopePrefixAlternate = "new";
	}

	internal enum WarningDefinitions
	{
		AlignAs, AlignOf, ConstexprVirtual, CPlus20Coroutines, IfConsteval, IfConstexpr, InlineNamespaces, LineCouldNotBeConverted,
		SpaceshipOperator, StatementInterruptedByPreprocessor, StaticAssert, UsingEnum
	}

	internal static class TextHelper
	{
		public static string Replace(string text, int index, int length, string replacement) => StringHelper.ReplaceAt(text, index, length, replacement);

		public static bool StartsWith(string text, string value) => text.StartsWith(value, StringComparison.Ordinal);

		public static bool EndsWith(string text, string value) => text.EndsWith(value, StringComparison.Ordinal);

		public static int IndexOf(string text, string value, int start = 0) => StringOps.IndexOfText(text, value, start);

		// an operator outside string and character literals
		public static int IndexOfOperator(string text, string op, int start) => CodeAnalysisHelper.NextIndexOfCode(text, op, start, true);

		public static string RemoveAllWhiteSpace(string text) => StringHelper.RemoveWhitespace(text);
	}

	internal static class DataTypes
	{
		private static readonly HashSet<string> BasicTypes = new HashSet<string> { "bool", "char", "wchar_t", "char8_t", "char16_t", "char32_t", "short", "int", "long", "float", "double", "signed", "unsigned", "void" };

		public static bool IsIdentifierLetter(char c) => char.IsLetter(c) || c == '_';

		public static string GetWordAt(string text, int index) => WordHelperFunctions.getFirstWord(text, index);

		// 'int', 'unsigned long long', 'const double'
		public static bool IsBasicCPlusDataType(string text)
		{
			// Drops every "const" word, so "const double" is checked as "double"; "const" alone
			// leaves no words and is not a type.
			var words = text.Split(' ', StringSplitOptions.RemoveEmptyEntries).Where(w => w != "const").ToList();
			return words.Count > 0 && words.All(BasicTypes.Contains);
		}
	}

	internal static class CSharpConverter
	{
		public static string CurrentStatementOriginal { get; set; } = "";
		public static string CurrentStatementConverted { get; set; } = "";
	}

	// statement and pass times go to the converter's trace log
	internal static class StopWatchCPlusToCSharp
	{
		public static bool TimingEnabled => TraceLog.LogPasses;

		public static void NoteStatementToProcess(string statement, string pass, string processId, bool converted) => TraceLog.LogConvertedLine(statement, pass, processId, converted);

		public static void RecordConversionTime(string processId, int milliseconds, string pass) => TraceLog.LogPassTime(processId, milliseconds, pass);
	}

	/// <summary>
	/// A numeric previous value gives its successor, "5" -&gt; "6". Anything else, including a
	/// number outside long range, becomes an expression, "A" -&gt; "(A) + 1".
	/// </summary>
	internal static class CPlusConstantExpressionConverter
	{
		// the value of the enumerator that follows one with this value
		public static string ApplyRelationalOperatorProcessing(string previousValue) =>
			long.TryParse(previousValue, out long number) ? (number + 1).ToString() : "(" + previousValue + ") + 1";

		// std::is_same<A, B>::value -> std::is_same_v<A, B>
		public static void ConvertTypeTraitsToPlatformIndependent(ref string statement) =>
			statement = Regex.Replace(statement, @"\b(std::is_\w+)<([^;]*?)>::value\b", "$1_v<$2>");
	}

	internal static class CPlusToCSharpPreprocessorHelper
	{
		/// <summary>
		/// Strips one leading "typedef", so "typedef struct S {" is read as a struct.
		/// </summary>
		private static string AfterTypedef(string statement) => Regex.Replace(statement.Trim(), @"^typedef\s+", "");

		public static bool IsStructure(string statement) => Regex.IsMatch(AfterTypedef(statement), @"^struct\b");

		public static bool IsUnion(string statement) => Regex.IsMatch(AfterTypedef(statement), @"^union\b");

		public static bool IsClass(string statement) => Regex.IsMatch(AfterTypedef(statement), @"^class\b");

		// 'enum class' / 'enum struct'; an enum without a name is anonymous
		public static bool IsCPlusEnum(string statement, string enumName, bool allowTypedef, out bool isAnonymous)
		{
			// allowTypedef also accepts "typedef enum ..."; otherwise the statement must begin
			// with "enum".
			string text = allowTypedef ? AfterTypedef(statement) : statement.Trim();
			// Anonymous means nothing between "enum" and an optional ": type" part, then "{" or
			// the end. "enum : int {" matches; "enum Color {" does not.
			isAnonymous = Regex.IsMatch(text, @"^enum\s*(:[^{]*)?(\{|$)");
			// An empty enumName accepts any scoped enum. Otherwise the name must be a whole word,
			// so "Col" does not match "enum class Color".
			return Regex.IsMatch(text, @"^enum\s+(class|struct)\s+" + (enumName.Length > 0 ? Regex.Escape(enumName) + @"\b" : ""));
		}

		// an anonymous enum ('enum {' or 'enum' alone): its enumerators only name integer constants
		public static bool CanBeIntegerConstantDefinition(string statement) => Regex.IsMatch(statement.Trim(), @"^enum\s*(\{.*)?$");

		// an anonymous enum, possibly with an underlying type ('enum : unsigned {')
		public static bool CanBeEnumConstantDefinition(string statement) => Regex.IsMatch(statement.Trim(), @"^enum\s*(:\s*[\w:\s]+)?(\{.*)?$");
	}

	internal static class CPlusToCSharpDataTypes
	{
		// statement begins an enumeration whose opening brace is on its own line or this one
		public static bool IsEnum(string statement, List<string> lines, int lineIndex, out int openBraceLineIndex)
		{
			openBraceLineIndex = -1;
			string text = statement.Trim();
			// A statement ending in ';' has no body after it, so it never starts an enumeration
			// here.
			if (!Regex.IsMatch(text, @"^(typedef\s+)?enum\b") || text.EndsWith(';'))
				return false;
			if (text.Contains('{'))
				openBraceLineIndex = lineIndex;
			else
			{
				int next = CPlusGeneralHelperFunctions.getNextNonBlankLine(lines, lineIndex + 1, true);
				// The brace must stand alone on the next non-blank line; a line like "{ A," is not
				// accepted.
				openBraceLineIndex = next > -1 && lines[next].Trim() == "{" ? next : -1;
			}
			return openBraceLineIndex > -1;
		}

		// the line whose closing brace ends the block opened at openBraceLineIndex
		public static int GetEnumEndLine(List<string> lines, int openBraceLineIndex)
		{
			int depth = 0;
			// Depth is counted from the line of the opening brace. Braces inside literals or
			// comments count as well.
			for (int i = Math.Max(openBraceLineIndex, 0); i < lines.Count; i++)
			{
				foreach (char c in lines[i])
				{
					// Returns at the first '}' that brings the depth back to zero.
					if (c == '{')
						depth++;
					else if (c == '}' && --depth == 0)
						return i;
				}
			}
			// -1 when the block never closes.
			return -1;
		}

		// the members of an inline namespace belong to the enclosing one
		public static void ConvertInlineNamespaceForInclude(ref string statement, List<string> lines, int lineIndex) =>
			statement = Conversion.ReplaceEntireWords(statement, "inline namespace ", "namespace ", false, true);
	}

	internal static class CPlusLambdaConverter
	{
		// '[&] (int x)' -> '[&](int x)'
		public static void ConvertLambdaSpacing(ref string statement, List<string> lines, ref int lineIndex) =>
			statement = Regex.Replace(statement, @"(\[[&=\w\s,*]*\])\s+\(", "$1(");
	}

	internal static class TypeDefinitionHelper
	{
		// 'typedef struct tag {' ... '} Name;' -> 'struct Name {' ... '};'
		public static void ConvertTypeDefinition(ref string statement, List<string> lines, int lineIndex, string typeDefinitionType)
		{
			// Also covers a block that never closes (-1) and one that closes on this same line;
			// both leave the statement unchanged.
			int end = CPlusToCSharpDataTypes.GetEnumEndLine(lines, lineIndex);
			if (end <= lineIndex)
				return;
			string closing = lines[end].Trim();
			// The name is the first word after the closing brace: "} Point;" gives "Point". "};"
			// gives no name and nothing changes.
			string name = WordHelperFunctions.getFirstWord(closing, closing.IndexOf('}') + 1);
			if (name.Length == 0)
				return;
			string indent = Conversion.GetLeadingWhiteSpace(statement);
			// " {" is kept only when the brace was on this line; otherwise it stays on its own
			// line.
			statement = indent + typeDefinitionType + " " + name + (statement.Contains('{') ? " {" : "");
			// Only the indentation of the closing line is kept, so "} Point;" becomes "};".
			lines[end] = Conversion.GetLeadingWhiteSpace(lines[end]) + "};";
		}
	}
}
