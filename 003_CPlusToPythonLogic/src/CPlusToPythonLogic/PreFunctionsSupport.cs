using System.Collections.Generic;

namespace CPlusToPythonLogic
{
    public static partial class PreFunctions
    {
        /// <summary>Marks a brace initializer whose type was written before it (Type{...}); ConvertArrays turns it into Type(...).</summary>
        internal const string InitializerTypeSpecified = "/*initializer type specified*/";

        /// <summary>The pre-conversion of a file's lines: a line continued with a backslash is joined with the lines that continue it.</summary>
        internal static void JoinContinuedLines(List<string> fileLines) => ConvertBackSlashes(fileLines);

        /// <summary>The pre-conversion of a statement: library types and exceptions, braced initializers, enum declarations and reserved words.</summary>
        internal static void ConvertStatement(ref string line)
        {
            UpdateTypes(ref line);
            ConvertArrays(ref line);
            SetAsSystemType(ref line);
            CheckForReservedKeywords(ref line);
        }

        /// <summary>Keywords of the target language that are ordinary identifiers in C++ and must be escaped with '@' (C# targets only).</summary>
        private static IEnumerable<string> _reservedKeywords => TargetLanguage.IsCSharp
            ? new[] { "as", "base", "checked", "decimal", "event", "fixed", "foreach", "implicit", "in", "internal", "is", "lock", "object", "out", "params", "readonly", "ref", "sbyte", "sealed", "stackalloc", "string", "ulong", "ushort" }
            : System.Array.Empty<string>();
    }
}

namespace CSharpToPythonLogic
{
    internal static class CodeHelper
    {
        /// <summary>Whether 'using namespace std' (or 'using std::name') is in effect.</summary>
        public static bool IsUsingNamespace(string name) => UsingDirectives.IsStdImported(name);
    }

    internal static class AppSpecific
    {
        internal static class CSharpStrings
        {
            public const string VoidKeyword = "void";
            public const string EnumKeyword = "enum";
        }
    }

    internal enum VarDllType { Int }

    internal static class VarDllTypeNames
    {
        /// <summary>
        /// Always "int", the only member of VarDllType.
        /// </summary>
        public static string GetName(this VarDllType type) => "int";
    }

    internal enum ReadMode { None }

    internal static class ApproximationComments
    {
        public static void AddApproximationComment(string text) => ConversionProgress.AddConverterComment(text);
    }

    /// <summary>Function-like macros kept as constants, waiting to be written where the converted code needs them.</summary>
    public sealed class WaitingLines
    {
        public sealed record WaitingConstant(string Name, List<string> Parameters, string Value, bool IsVariadic, bool IsNotMethod, int EnclosingClassIndex, bool Written);

        public List<WaitingConstant> Constants { get; } = new();

        public void AddWaitingConstant(string name, List<string> parameters, string value, bool isVariadic, bool isNotMethod, int enclosingClassIndex, bool written) =>
            Constants.Add(new WaitingConstant(name, parameters, value, isVariadic, isNotMethod, enclosingClassIndex, written));
    }
}

/// <summary>Code text scanning of the pre-conversion functions.</summary>
internal static class PreFunctionsText
{
    /// <summary>Index of value outside literals from start (whole word when wholeWord).</summary>
    public static int Find(this string text, string value, int start = 0, bool wholeWord = false) => TextUtils.IndexOfOutsideStrings(text, value, start, wholeWord);

    public static int FindPosition(this string text, string value, int start, bool wholeWord) => TextUtils.IndexOfOutsideStrings(text, value, start, wholeWord);

    public static int FindPosition(this string text, char value, int start) => TextUtils.IndexOfOutsideStrings(text, value, start);

    public static int IndexOfText(this string text, string value, int start) => StringUtils.IndexOfOrdinal(text, value, start);

    public static bool IsLetter(this char c) => char.IsLetter(c);

    public static char CharAt(this string text, int index) => CPlusTypeConversion.CPlusGetChar(text, index);

    public static string ReplaceAt(this string text, int index, char c) => StringUtils.ReplaceCharAt(text, index, c);

    /// <summary>The first non-space character at or before index.</summary>
    public static char PreviousCharAt(this string text, int index) => TextUtils.PreviousNonSpaceChar(text, index);

    public static int FindOpeningBracket(this string text, int close) => TextUtils.FindOpening(text, close);

    public static string GetContentBetween(this string text, int open, int close) => BracketMatcher.GetInner(text, open, close);

    /// <summary>Whether the character at index (or the last non-space one before it) is c.</summary>
    public static bool IsCharAt(this string text, int index, char c, bool skipSpaces) => TextUtils.EndsWithAt(text, index, c, skipSpaces);

    /// <summary>The code without a trailing // comment and surrounding spaces.</summary>
    public static string TrimCode(this string text)
    {
        // The loop stops one character early because "//" needs two characters; the index jumps to
        // what SkipLiteral returns. For example, "a = 1; // x" gives "a = 1;".
        for (int index = 0; index < text.Length - 1; index++)
        {
            index = TextUtils.SkipLiteral(text, index);
            if (index < text.Length - 1 && text[index] == '/' && text[index + 1] == '/')
                return text.Substring(0, index).Trim();
        }
        return text.Trim();
    }

    public static bool EndsWithText(this string text, string ending) => StringUtils.EndsWithOrdinal(text, ending);

    /// <summary>Whether the word at index is a member, a qualified name or inside a literal (a.any, ns::any, "any").</summary>
    public static bool IsCodePartOf(this string text, int index)
    {
        if (TextUtils.IsInsideLiteral(text, index))
            return true;
        int before = index - 1;
        while (before >= 0 && char.IsWhiteSpace(text[before]))
            before--;
        // Accepts '.', '::' or '->' before the word, with white space allowed in between: "p->
        // any" at the 'a' is true.
        return before >= 0 && (text[before] == '.' || (before > 0 && text[before] == ':' && text[before - 1] == ':') || (before > 0 && text[before] == '>' && text[before - 1] == '-'));
    }

    /// <summary>Whether the word at index qualifies a longer name (any::x), or is followed by template arguments when includeTemplates.</summary>
    public static bool IsPartOfType(this string text, int index, string word, bool includeTemplates)
    {
        int after = index + word.Length;
        // "std::x" at index 0 with word "std" is true; a following '<' counts only when
        // includeTemplates is set.
        return TextUtils.StartsWithAt(text, after, "::", true, true) || (includeTemplates && TextUtils.NextNonSpaceChar(text, after) == '<');
    }

    /// <summary>Whether index lies inside brackets of the given kind.</summary>
    public static bool IsPartOfParentheses(this string text, int index, BracketType type)
    {
        // Any BracketType other than square, curly or angle is treated as round brackets.
        char open = type == BracketType.Square ? '[' : type == BracketType.Curly ? '{' : type == BracketType.Angle ? '<' : '(';
        char close = open == '[' ? ']' : open == '{' ? '}' : open == '<' ? '>' : ')';
        int depth = 0;
        // Counts opening minus closing brackets before index, and a positive count means the index
        // is inside. For example, "f(a, b)" at the 'b' gives depth 1. Extra closing brackets
        // earlier in the text can bring the count to zero or below.
        for (int i = 0; i < index && i < text.Length; i++)
        {
            i = TextUtils.SkipLiteral(text, i);
            // SkipLiteral can jump past index; stopping here keeps brackets at or after index out
            // of the count.
            if (i >= index)
                break;
            depth += text[i] == open ? 1 : text[i] == close ? -1 : 0;
        }
        return depth > 0;
    }

    /// <summary>The text after the bracket that closes the one at index, trimmed.</summary>
    public static string GetFollowingText(this string text, int index, CSharpToPythonLogic.ReadMode mode)
    {
        // With no matching closing bracket the result is "".
        int close = TextUtils.FindClosing(text, index);
        return close == -1 ? "" : text.Substring(close + 1).Trim();
    }

    /// <summary>Replaces find everywhere, requiring a word boundary on the left and/or right side.</summary>
    public static string Replace(this string text, string find, string replacement, bool leftBoundary, bool rightBoundary)
    {
        int index = 0;
        // An empty find would match at the same index forever, so it replaces nothing.
        while (find.Length > 0 && (index = text.IndexOf(find, index, System.StringComparison.Ordinal)) > -1)
        {
            // A boundary is checked only where find itself starts or ends with a word character,
            // so "->x" still matches right after a letter.
            bool leftOk = !leftBoundary || index == 0 || !TextUtils.IsWordChar(text[index - 1]) || !TextUtils.IsWordChar(find[0]);
            int after = index + find.Length;
            bool rightOk = !rightBoundary || after >= text.Length || !TextUtils.IsWordChar(text[after]) || !TextUtils.IsWordChar(find[^1]);
            if (leftOk && rightOk && !TextUtils.IsInsideLiteral(text, index))
            {
                text = text.Remove(index, find.Length).Insert(index, replacement);
                // Scanning resumes after the inserted text, so a replacement that contains find is
                // not replaced again.
                index += replacement.Length;
            }
            else
                index++;
        }
        return text;
    }
}
