/*
 * Most members here forward to the shared code-scanning helpers under the names the C++ rules
 * call. Three do their own scanning. The parenthesis-aware index search walks literals and nesting
 * depth itself. The whitespace collapser rebuilds the line around the indentation, copying
 * literals as they are. The word reader takes a name that may be qualified with "::".
 */
using System.Collections.Generic;

namespace CPlusToPythonLogic
{
	// String scanning used by CPlusRules (code-aware: literals are skipped).
	internal static class StringParsingFunctions
	{
		public static bool startsWithStringAtIndex(string text, int index, string find, bool skipWhitespace, bool caseSensitive) => CodeAnalysisHelper.MatchesAt(text, index, find, skipWhitespace, caseSensitive);

		public static string getLeadingWhitespace(string text) => CodeAnalysisHelper.GetIndentation(text);

		public static char getCharAtIndex(string text, int index) => CPlusTypeConversion.CPlusGetChar(text, index);

		// the last character before or at index that is not whitespace
		public static char getCodeCharAtIndex(string text, int index) => CodeAnalysisHelper.PreviousNonSpaceChar(text, index);

		public static int indexOfWord(string text, string word, int start, bool caseSensitive) => CodeAnalysisHelper.IndexOfIdentifier(text, word, start, caseSensitive);

		public static int indexOfStringNotBetweenQuotes(string text, string find, int start, bool caseSensitive) => CodeAnalysisHelper.NextIndexOfCode(text, find, start, caseSensitive);

		public static List<string> splitNotInNestedParentheses(string text, char delimiter, bool trimEntries) => CodeAnalysisHelper.SplitCode(text, delimiter, trimEntries);

		public static string replaceString(string text, string find, string replacement, bool caseSensitive, bool codeOnly) => CodeAnalysisHelper.ReplaceTextInCode(text, find, replacement, caseSensitive, codeOnly);

		/// <summary>
		/// A single character is searched for as a one-character string, case-sensitively.
		/// </summary>
		public static int indexOfNotInParenthesesOrQuotes(string text, char find, int start) => indexOfNotInParenthesesOrQuotes(text, find.ToString(), start, true);

		// index of find outside parentheses and string or character literals
		public static int indexOfNotInParenthesesOrQuotes(string text, string find, int start, bool caseSensitive)
		{
			// Depth is tracked from index 0, not from start, so parentheses opened before start
			// still hide matches after it.
			int depth = 0;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c == '"' || c == '\'')
				{
					// A backslash skips the next character, so an escaped quote does not end the
					// literal; an unclosed literal consumes the rest of the text.
					for (i++; i < text.Length && text[i] != c; i++)
						if (text[i] == '\\')
							i++;
					continue;
				}
				// Matching is tried before the bracket is counted, so a top-level '(' can itself
				// be found. For "f(a,b), c" with ',' the comma at 3 is at depth 1 and skipped, and
				// 6 is returned.
				if (depth == 0 && i >= start && CodeAnalysisHelper.MatchesAt(text, i, find, false, caseSensitive))
					return i;
				if (c == '(')
					depth++;
				else if (c == ')' && depth > 0)
					depth--;
			}
			return -1;
		}

		// collapses runs of whitespace to one space, keeping the indentation
		public static void removeExcessWhitespace(ref string text)
		{
			// The indentation is taken before trimming and re-added in front, so only spacing
			// after it is collapsed.
			string indent = getLeadingWhitespace(text);
			string body = text.Trim();
			var sb = new System.Text.StringBuilder(indent);
			for (int i = 0; i < body.Length; i++)
			{
				char c = body[i];
				if (c == '"' || c == '\'')
				{
					// The whole literal, quotes included, is copied unchanged, so spaces inside
					// strings survive.
					int end = TextUtil.LiteralEnd(body, i);
					sb.Append(body, i, end - i + 1);
					i = end;
					continue;
				}
				// Any mix of spaces and tabs becomes one space: "  a  \t b" becomes "  a b".
				if (c == ' ' || c == '\t')
				{
					while (i + 1 < body.Length && (body[i + 1] == ' ' || body[i + 1] == '\t'))
						i++;
					sb.Append(' ');
					continue;
				}
				sb.Append(c);
			}
			text = sb.ToString();
		}
	}

	internal static class StringHelperFunctions
	{
		public static bool startsWithIgnoreCase(string text, string find) => text.StartsWith(find, System.StringComparison.OrdinalIgnoreCase);

		public static int indexOfSubstring(string text, string find, int start = 0) => StringOps.IndexOfText(text, find, start);

		public static int lastIndexOfSubstring(string text, string find, int start) => StringHelper.LastIndexOfOrdinal(text, find, start);

		public static string replaceStringPortionAtIndex(string text, int index, int length, string replacement) => StringHelper.ReplaceAt(text, index, length, replacement);

		public static string replaceStringPortionAtIndex(string text, int index, int length, char replacement) => replaceStringPortionAtIndex(text, index, length, replacement.ToString());

		public static string removeWhitespace(string text) => StringHelper.RemoveWhitespace(text);
	}

	internal static class WordHelperFunctions
	{
		public static bool isValidWord(string text) => WordHelper.IsIdentifier(text);

		// the first (possibly qualified) word at or after start
		public static string getFirstWord(string text, int start)
		{
			// Leading characters that cannot be part of an identifier are skipped, so the word may
			// start after start.
			while (start < text.Length && !CodeAnalysisHelper.IsIdentifierChar(text[start]))
				start++;
			int end = start;
			while (end < text.Length)
			{
				// "::" is taken only when an identifier character follows. "std::vector<int>"
				// gives "std::vector", while a trailing "a::" gives "a".
				if (CodeAnalysisHelper.IsIdentifierChar(text[end]))
					end++;
				else if (end + 2 < text.Length && text[end] == ':' && text[end + 1] == ':' && CodeAnalysisHelper.IsIdentifierChar(text[end + 2]))
					end += 2;
				else
					break;
			}
			// An empty string comes back when no identifier character is found.
			return start < text.Length ? text.Substring(start, end - start) : "";
		}

		/// <summary>
		/// This is the same read as getFirstWord; the caller passes the position after the previous
		/// word.
		/// </summary>
		public static string getNextWord(string text, int start) => getFirstWord(text, start);
	}

	internal static class BracketHelperFunctions
	{
		public static string getStringBetweenIndexes(string text, int openIndex, int closeIndex) => BracketMatcher.GetInner(text, openIndex, closeIndex);

		// index of the bracket closing the one at openIndex ('(', '[', '{' or '<'), literals skipped
		public static int indexOfClosingBracket(string text, int openIndex) => Brackets.FindClosingBracket(text, openIndex);
	}

	internal static class StringConstants
	{
		public const string Space = " ";
	}
}
