using System.Collections.Generic;

namespace CPlusToPythonLogic
{
	internal enum OperatorTypes
	{
		None
	}

	// Line-level helpers of CPlusRules: "ignore" marks a line already removed.
	internal static class CPlusGeneralHelperFunctions
	{
		private static bool IsCodeLine(string line)
		{
			string trimmed = line.Trim();
			return trimmed.Length > 0 && trimmed != "ignore" && !trimmed.StartsWith("//") && removeMultiLineComments(trimmed).Trim().Length > 0;
		}

		/// <summary>
		/// Whitespace is removed from the line first, so spaces after '#' do not stop a match.
		/// </summary>
		private static bool IsDirective(string line, params string[] directives) => directives.Any(d => CodeAnalysisHelper.MatchesAt(StringHelperFunctions.removeWhitespace(line), 0, d, true, true));

		public static int getNextNonBlankLine(List<string> fileLines, int start, bool skipIgnored)
		{
			// A negative start is clamped to 0. With skipIgnored, only a line that is exactly
			// 'ignore' without trimming is passed over.
			for (int i = System.Math.Max(start, 0); i < fileLines.Count; i++)
				if (fileLines[i].Trim().Length > 0 && !(skipIgnored && fileLines[i] == "ignore"))
					return i;
			return -1;
		}

		public static int getNextCodeLine(List<string> fileLines, int start)
		{
			for (int i = System.Math.Max(start, 0); i < fileLines.Count; i++)
				if (IsCodeLine(fileLines[i]))
					return i;
			return -1;
		}

		// the #endif closing the conditional that begins at ifLineIndex
		public static int getMatchingEndifLine(List<string> fileLines, int ifLineIndex)
		{
			// The #if at ifLineIndex raises depth to 1, so nested pairs cancel out. For #if A, #if
			// B, #endif, #endif, the second #endif is returned; an unbalanced block gives -1.
			int depth = 0;
			for (int i = ifLineIndex; i < fileLines.Count; i++)
			{
				if (IsDirective(fileLines[i], "#if"))
					depth++;
				else if (IsDirective(fileLines[i], "#endif") && --depth == 0)
					return i;
			}
			return -1;
		}

		// whether code follows the #endif of the conditional that encloses the line at start (or, with none, from start on)
		public static bool containsCode(List<string> fileLines, int start)
		{
			// Depth starts at 1 as if already inside a conditional, and the loop stops one line
			// past the #endif that reaches 0. Without such an #endif, the search for code restarts
			// at start itself.
			int depth = 1, i = start;
			for (; i < fileLines.Count && depth > 0; i++)
			{
				if (IsDirective(fileLines[i], "#if"))
					depth++;
				else if (IsDirective(fileLines[i], "#endif"))
					depth--;
			}
			return getNextCodeLine(fileLines, depth == 0 ? i : start) > -1;
		}

		// the operand starting at start: a parenthesized expression or a (qualified, templated) name with its call arguments
		public static string getNextExpression(string text, int start, OperatorTypes operatorTypes)
		{
			while (start < text.Length && char.IsWhiteSpace(text[start]))
				start++;
			int end = start;
			while (end < text.Length)
			{
				char c = text[end];
				if (c == '(' || c == '<' || c == '[')
				{
					// A '(' '<' or '[' jumps past the index that indexOfClosingBracket reports. If
					// none is found, the operand ends before the bracket.
					int close = BracketHelperFunctions.indexOfClosingBracket(text, end);
					if (close < 0)
						break;
					end = close + 1;
				}
				else if (CodeAnalysisHelper.IsIdentifierChar(c) || (c == ':' && end + 1 < text.Length && text[end + 1] == ':') || (c == ':' && end > 0 && text[end - 1] == ':'))
					end++;
				else
					break;
			}
			return text.Substring(start, end - start);
		}

		public static string removeMultiLineComments(string line)
		{
			int start;
			while ((start = line.IndexOf("/*")) > -1)
			{
				int end = line.IndexOf("*/", start + 2);
				line = end < 0 ? line.Substring(0, start).TrimEnd() : line.Remove(start, end + 2 - start);
			}
			return line;
		}
	}

	internal static class CPlusPreProcessors
	{
		public const string PreservedLineMarker = "//Dorbevo multiline preserve";

		public static string commentOut(string line) => CommentHelper.CommentOut(line);

		public static int indexOfFirstCodeChar(string line)
		{
			for (int i = 0; i < line.Length; i++)
				if (!char.IsWhiteSpace(line[i]))
					return i;
			// An empty or all-whitespace line gives -1.
			return -1;
		}

		// separates a trailing // comment from the code of a line
		public static void preProcessLine(ref string line, out string comment) => Comment.RemoveLastComment(ref line, out comment);
	}

	internal static class LineContinuations
	{
		// joins lines ending with a backslash to the line that follows
		public static void JoinLines(List<string> fileLines)
		{
			for (int i = 0; i < fileLines.Count - 1; i++)
			{
				// The while keeps joining while the joined line still ends with '\', so three
				// continued lines fold into one. The whitespace around each backslash becomes a
				// single space, and a '\' on the last line stays.
				while (fileLines[i].TrimEnd().EndsWith('\\') && i + 1 < fileLines.Count)
				{
					fileLines[i] = fileLines[i].TrimEnd().TrimEnd('\\').TrimEnd() + " " + fileLines[i + 1].Trim();
					fileLines.RemoveAt(i + 1);
				}
			}
		}
	}

	internal static class CPlusAssemblyCode
	{
		// comments out an 'asm' line and the braced block after it
		public static void convertAsmBlock(ref string line, List<string> fileLines, int lineIndex)
		{
			// The brace balance starts from the asm line itself. Following lines are commented out
			// until a non-blank line leaves the balance at 0 or less; for 'asm {', 'mov ...', '}',
			// all three lines are commented out.
			int depth = line.Count(c => c == '{') - line.Count(c => c == '}');
			line = CPlusPreProcessors.commentOut(line);
			for (int i = lineIndex + 1; i < fileLines.Count; i++)
			{
				string trimmed = fileLines[i].Trim();
				depth += trimmed.Count(c => c == '{') - trimmed.Count(c => c == '}');
				fileLines[i] = CPlusPreProcessors.commentOut(fileLines[i]);
				if (depth <= 0 && trimmed.Length > 0)
					break;
			}
		}
	}

	internal static class CPlusTypeHelperFunctions
	{
		/// <summary>
		/// The lookup is an exact, case-sensitive match, and 'signed' and 'unsigned' count as
		/// primitive on their own.
		/// </summary>
		private static readonly HashSet<string> PrimitiveTypes = new HashSet<string> { "bool", "char", "char8_t", "char16_t", "char32_t", "wchar_t", "short", "int", "long", "float", "double", "signed", "unsigned", "void", "auto", "size_t" };

		public static bool isPrimitiveType(string word) => PrimitiveTypes.Contains(word);
	}

	internal static class CPlusConversionState
	{
		public static string CurrentLine { get; set; } = "";
	}

	// Macros #defined in the headers and in the source files being converted.
	internal sealed class MacroRegistry
	{
		/// <summary>
		/// Registrations without inSourceFile go to macros and the others to sourceFileMacros. Each
		/// Contains method checks only its own set, so a name registered both ways is found by
		/// both.
		/// </summary>
		private readonly HashSet<string> macros = new HashSet<string>(), sourceFileMacros = new HashSet<string>();

		/// <summary>
		/// There is one shared instance, and nothing in this class removes a name once registered.
		/// </summary>
		public static MacroRegistry Instance { get; } = new MacroRegistry();

		public void Register(string name, bool inSourceFile) => (inSourceFile ? sourceFileMacros : macros).Add(name);

		public bool ContainsMacro(string name) => macros.Contains(name);

		public bool ContainsSourceFileMacro(string name) => sourceFileMacros.Contains(name);
	}
}
