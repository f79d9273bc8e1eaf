using System;
using System.Collections.Generic;
using System.Linq;

namespace Copyright_LorriVik.Enums
{
    /// <summary>Conversion problems reported while converting reference parameters.</summary>
    internal enum ProgressStatus { NoEquivalentToPointersToValueTypes, NoEquivalentToReferencesToValueTypes, NoEquivalentToReferencesToVariables }
}

namespace Copyright_LorriVik.Exceptions
{
    /// <summary>Reports a conversion problem as a converter comment on the line being converted.</summary>
    internal static class ErrorLogger
    {
        public static void ReportError(Copyright_LorriVik.Enums.ProgressStatus status) => ConversionProgress.AddConverterComment(status);
    }
}

namespace Copyright_LorriVik.AppStructures
{
    internal static class DorbevoJavaToPythonLogic
    {
        internal static class MatchHelpers
        {
            /// <summary>Whether the code being converted defines the class.</summary>
            public static bool ClassDefinedInTranslation(string typeName) => DictionariesAndSets.AllClassNames.ContainsKey(typeName);
        }
    }

    internal static class CSharpToPythonParameterModifiers
    {
        /// <summary>Whether the parameter at paramIndex passes the scalar 'name' by pointer or reference; foundIndex is the length of the array brackets that follow its name.</summary>
        public static bool RemoveRefParamScalar(string name, List<string> parameters, int paramIndex, string typeName, string phrase, bool applyNotes, out int foundIndex)
        {
            foundIndex = -1;
            // An out-of-range index returns false with foundIndex left at -1.
            if (paramIndex < 0 || paramIndex >= parameters.Count)
                return false;
            string parameter = parameters[paramIndex];
            int nameIndex = TextUtils.IndexOfWord(parameter, name, 0, true);
            // A '&' or '*' must appear somewhere before the name: "int& x" and "const int *x"
            // qualify, "int x" does not.
            if (nameIndex == -1 || parameter.Substring(0, nameIndex).IndexOfAny(new[] { '&', '*' }) == -1)
                return false;
            int end = nameIndex + name.Length;
            // Skips only brackets and whitespace, so "x[4]" stops at the digit.
            while (end < parameter.Length && (parameter[end] == '[' || parameter[end] == ']' || char.IsWhiteSpace(parameter[end])))
                end++;
            // Worked lengths: "int *x[]" gives 2, "int &x" gives 0, "int *x[4]" gives 1. Inner
            // spaces count: "x [] []" gives 5.
            foundIndex = parameter.Substring(nameIndex + name.Length, end - nameIndex - name.Length).Trim().Length;
            return true;
        }
    }
}

namespace Copyright_LorriVik.Extensions
{
    /// <summary>Phrase scanning of the reference parameter conversion.</summary>
    internal static class PhraseExtensions
    {
        /// <summary>The first non-space character at or before index; '\0' if none.</summary>
        public static char GetFirstCharOtherThanSpace(this string text, int index) => TextUtils.PreviousNonSpaceChar(text, index);

        /// <summary>Letters: the character ends an operand, so a following * or &amp; is a binary operator.</summary>
        public static bool IsOperatorDelimiterChar(this char c) => char.IsLetter(c);

        /// <summary>(*x): the asterisk at index is inside parentheses that enclose only the dereferenced name.</summary>
        public static bool IsParenthesizedDereference(this string text, int index)
        {
            // Starts at index - 1 so the asterisk itself is not the character returned.
            if (text.GetFirstCharOtherThanSpace(index - 1) != '(')
                return false;
            // The nearest '(' at or before the asterisk is the one just found before it.
            int open = text.LastIndexOf('(', index);
            int close = TextUtils.FindClosing(text, open);
            // Only a single identifier may follow: "(*p)" is true, "(*p + 1)" is false.
            return close > -1 && Identifiers.IsIdentifier(text.Substring(index + 1, close - index - 1).Trim());
        }

        /// <summary>Collapses runs of spaces left by removed operators (outside literals, after the indentation).</summary>
        public static string FixOperatorSpacing(this string text)
        {
            int start = TextUtils.GetIndentation(text).Length;
            // Pairs of characters are inspected, hence Length - 1. The bound is read again after
            // each removal.
            for (int index = start; index < text.Length - 1; index++)
            {
                // Moves past a literal so the spaces inside it are kept.
                index = TextUtils.SkipLiteral(text, index);
                if (index < text.Length - 1 && text[index] == ' ' && text[index + 1] == ' ')
                    text = text.Remove(index--, 1);
                else if (index < text.Length - 1 && (text[index] == '(' || text[index] == '[') && text[index + 1] == ' ')
                    text = text.Remove(index-- + 1, 1);
            }
            return text;
        }

        public static int GetNextDelineationIndex(this string text, int open) => TextUtils.FindClosing(text, open);

        public static int GetPreviousDelineationIndex(this string text, int close) => TextUtils.FindOpening(text, close);

        public static int GetClosingAngleBracketIndex(this string text, int open) => TextUtils.FindClosing(text, open);

        /// <summary>The text inside the bracket at open (and its closing bracket, or close).</summary>
        public static string GetDelineatedPhrase(this string text, int open) => text.GetDelineatedPhrase(open, TextUtils.FindClosing(text, open));

        public static string GetDelineatedPhrase(this string text, int open, int close) => BracketMatcher.GetInner(text, open, close);

        public static List<string> DelineateParameters(this string text) => TextUtils.SplitOutsideBrackets(text, ',', true);

        public static bool StartsWith(this string text, string value, bool ignoreLeadingSpaces) => (ignoreLeadingSpaces ? text.TrimStart() : text).StartsWith(value, StringComparison.Ordinal);

        /// <summary>The identifier containing index.</summary>
        public static string GetCurrentWord(this string text, int index)
        {
            if (index < 0 || index >= text.Length || !TextUtils.IsWordChar(text[index]))
                return "";
            int start = index, end = index;
            // Grows in both directions over word characters: "foo.bar" at the index of 'a' in
            // "bar" gives "bar".
            while (start > 0 && TextUtils.IsWordChar(text[start - 1]))
                start--;
            while (end < text.Length && TextUtils.IsWordChar(text[end]))
                end++;
            return text.Substring(start, end - start);
        }

        /// <summary>Index of the whole word outside literals, from start.</summary>
        public static int IndexOf(this string text, string word, int start, bool wholeWord) => TextUtils.IndexOfOutsideStrings(text, word, start, wholeWord);

        /// <summary>Whether value stands at start (atStart) or anywhere from start.</summary>
        public static bool Contains(this string text, string value, bool atStart, int start) =>
            atStart ? TextUtils.StartsWithAt(text, start, value, false, true) : start <= text.Length && text.IndexOf(value, start, StringComparison.Ordinal) > -1;

        /// <summary>Appends the reference wrapper's value field to the name starting at index: x becomes x.arg_value.</summary>
        public static string AddDelineationArgsBody(this string text, int index)
        {
            int end = index;
            while (end < text.Length && TextUtils.IsWordChar(text[end]))
                end++;
            // When index is not on a word character, the text comes back unchanged.
            return end == index ? text : text.Insert(end, "." + HelperClasses.RefArgValueFieldName);
        }

        /// <summary>Index of the first character that is not one of chars (the length when all are).</summary>
        public static int FirstNonMatchingIndex(this string text, string chars)
        {
            int index = 0;
            while (index < text.Length && chars.IndexOf(text[index]) > -1)
                index++;
            return index;
        }

        /// <summary>
        /// An empty find returns the text unchanged; string.Replace throws on an empty value.
        /// </summary>
        public static string ReplaceAll(this string text, string find, string replacement) => find.Length == 0 ? text : text.Replace(find, replacement, StringComparison.Ordinal);

        public static string Repeat(this string text, int count) => TextUtils.Repeat(count, text);

        /// <summary>Whether the text holds a parenthesized part whose brackets all match.</summary>
        public static bool HasMatchingParens(this string text)
        {
            int open = text.IndexOf('(');
            if (open == -1)
                return false;
            int depth = 0;
            foreach (char c in text)
            {
                // A ')' before its '(' makes the depth negative, so ")(" is false.
                depth += c == '(' ? 1 : c == ')' ? -1 : 0;
                if (depth < 0)
                    return false;
            }
            // Requires both an overall balance and a closing match for the first '('.
            return depth == 0 && TextUtils.FindClosing(text, open) > -1;
        }
    }
}
