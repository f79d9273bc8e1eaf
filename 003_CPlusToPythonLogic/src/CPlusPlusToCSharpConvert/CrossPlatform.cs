/*
 * Forwards the C++ rule engine's text queries to CodeAnalysisHelper, StringHelper and the bracket
 * helpers. Only two methods do work of their own: a backwards suffix test, and a backwards scan
 * for an unclosed round bracket. StringParsingHelper pairs that scan with the forward
 * closing-bracket search to decide whether an index lies inside a bracket pair.
 */
using System.Collections.Generic;

namespace CPlusPlusToCSharpConvert
{
    // Code-aware text operations of the C++ search-and-replace rules (literals are skipped).
    internal static class CrossPlatform
    {
        public static string Replace(string text, string find, string replacement, bool caseSensitive, bool codeOnly) => CodeAnalysisHelper.ReplaceTextInCode(text, find, replacement, caseSensitive, codeOnly);

        public static string ReplaceWord(string text, string word, string replacement, bool caseSensitive, bool codeOnly) => CodeAnalysisHelper.ReplaceIdentifier(text, word, replacement, caseSensitive, codeOnly);

        public static bool ContainsAt(string text, int index, string find, bool skipWhitespace, bool caseSensitive) => CodeAnalysisHelper.MatchesAt(text, index, find, skipWhitespace, caseSensitive);

        // find ends at index (before any whitespace there when skipWhitespace)
        public static bool EndsWithAt(string text, int index, string find, bool skipWhitespace, bool caseSensitive)
        {
            // Steps back over whitespace first. Example: text "a foo  ", index 6 and find "foo":
            // the loop stops at 4, and the match is tried from 4 - 3 + 1 = 2.
            while (skipWhitespace && index >= 0 && char.IsWhiteSpace(text[index]))
                index--;
            // MatchesAt gets false for whitespace skipping because the loop has already consumed
            // it. The start is placed so that the last character of find lands on index.
            return CodeAnalysisHelper.MatchesAt(text, index - find.Length + 1, find, false, caseSensitive);
        }

        public static int IndexOf(string text, string find, int start, bool caseSensitive) => CodeAnalysisHelper.NextIndexOfCode(text, find, start, caseSensitive);

        /// <summary>
        /// The char is searched as a one-character string, always case-sensitively.
        /// </summary>
        public static int IndexOf(string text, char find, int start) => CodeAnalysisHelper.NextIndexOfCode(text, find.ToString(), start, true);

        /// <summary>
        /// Makes exactly the same call as the string IndexOf overload, so both return the same
        /// value for the same arguments.
        /// </summary>
        public static int IndexOfAfter(string text, string find, int start, bool caseSensitive) => CodeAnalysisHelper.NextIndexOfCode(text, find, start, caseSensitive);

        public static int IndexOfWord(string text, string word, int start, bool caseSensitive) => CodeAnalysisHelper.IndexOfIdentifier(text, word, start, caseSensitive);

        public static char NextNonWhitespaceChar(string text, int index) => CodeAnalysisHelper.NextNonSpaceChar(text, index);

        public static char PreviousNonWhitespaceChar(string text, int index) => CodeAnalysisHelper.PreviousNonSpaceChar(text, index);

        public static List<string> SplitParameterList(string text, char delimiter, bool trimEntries) => CodeAnalysisHelper.SplitCode(text, delimiter, trimEntries);

        public static string LeadingWhitespace(string text) => CodeAnalysisHelper.GetIndentation(text);

        public static string Duplicate(int count, string text) => StringHelper.Repeat(count, text);
    }

    /// <summary>
    /// Chars ignores the kind, so every value means '(' and ')'.
    /// </summary>
    internal enum BracketKind
    {
        Round
    }

    // Bracketed parts of an expression: the brackets at an index and the ones enclosing it.
    internal static class StringParsingHelper
    {
        private static (char Open, char Close) Chars(BracketKind kind) => ('(', ')');

        // the bracket closing the one at openIndex
        public static int IndexOfWithinOuterMostCharacters(string text, int openIndex) => CPlusToPythonLogic.BracketHelperFunctions.indexOfClosingBracket(text, openIndex);

        // the bracket opening the one at closeIndex
        public static int IndexOfBeginningOfOuterMostCharacters(string text, int closeIndex) => text.MatchingOpenParen(closeIndex);

        /// <summary>
        /// Finds the matching closing bracket first, then takes the text between the pair.
        /// </summary>
        public static string SubstringWithinOuterMostCharacters(string text, int openIndex) => SubstringWithinOuterMostCharacters(text, openIndex, IndexOfWithinOuterMostCharacters(text, openIndex));

        public static string SubstringWithinOuterMostCharacters(string text, int openIndex, int closeIndex) => Brackets.GetTextBetween(text, openIndex, closeIndex);

        /// <summary>
        /// Gives the same result as the one-index SubstringWithinOuterMostCharacters.
        /// </summary>
        public static string GetContentsWithinBrackets(string text, int openIndex) => SubstringWithinOuterMostCharacters(text, openIndex);

        // the innermost unclosed bracket of this kind before index
        public static int IndexOfEnclosingOpenCharacter(string text, int index, BracketKind kind)
        {
            var (open, close) = Chars(kind);
            int depth = 0;
            // Scans left from just before index, clamped to the text length. A ')' raises depth,
            // and a '(' either cancels one or, at depth 0, is the answer. Example: "f(a(b)c" with
            // index 7: the ')' at 5 gives depth 1, the '(' at 3 brings it back to 0, and the '('
            // at 1 is returned.
            for (int i = Math.Min(index, text.Length) - 1; i >= 0; i--)
            {
                if (text[i] == close)
                    depth++;
                else if (text[i] == open && depth-- == 0)
                    return i;
            }
            // Reached when every '(' before index is closed before it, or there is none.
            return -1;
        }

        public static bool IsWrappedInCharacters(string text, int index, BracketKind kind)
        {
            int open = IndexOfEnclosingOpenCharacter(text, index, kind);
            // A ')' sitting exactly at index does not count as wrapped. Its own '(' is found, but
            // that bracket's match equals index rather than exceeding it.
            return open > -1 && IndexOfWithinOuterMostCharacters(text, open) > index;
        }
    }
}
