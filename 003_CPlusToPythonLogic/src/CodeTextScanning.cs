/// <summary>
/// String scanning used by the conversion passes; the work is done by <see cref="StringHelper"/> and <see cref="StringFunctions"/>.
/// </summary>
internal static class CodeTextScanning
{
    // split into lines (StringHelper.SmartSplit)
    public static List<string> SplitIntoLines(string text) => StringHelper.SmartSplit(text);

    // split at a separator outside brackets, literals and comments
    public static List<string> SplitAtTopLevel(string text, char separator, bool trimEntries) => StringHelper.SplitTopLevel(text, separator, trimEntries);

    // token at index (skipWhitespace, matchCase)
    public static bool HasTokenAt(this string text, int index, string token, bool skipWhitespace, bool matchCase) => StringHelper.StartsAt(text, index, token, skipWhitespace, matchCase);

    /// <summary>
    /// Span overloads keep the string overloads' meaning.
    /// </summary>
    public static bool HasTokenAt(ReadOnlySpan<char> text, int index, string token, bool skipWhitespace, bool matchCase) => StringHelper.StartsAt(text, index, token, skipWhitespace, matchCase);

    public static bool HasTokenAt(this string text, int index, char c, bool skipWhitespace) => StringHelper.StartsAt(text, index, c, skipWhitespace);

    // token ending at index
    public static bool HasTokenEndingAt(string text, int index, string token, bool skipWhitespace, bool matchCase) => StringHelper.EndsAt(text, index, token, skipWhitespace, matchCase);

    public static bool HasTokenEndingAt(ReadOnlySpan<char> text, int index, string token, bool skipWhitespace, bool matchCase) => StringHelper.EndsAt(text, index, token, skipWhitespace, matchCase);

    // replace outside literals and comments (ReplaceNPC)
    public static string ReplaceOutsideLiterals(this string text, string find, string replacement, bool wholeWord, bool matchCase) => StringHelper.ReplaceText(text, find, replacement, wholeWord, matchCase);

    // replace a standalone token (ReplaceStandardTokenWithPipes)
    public static string ReplaceToken(this string text, string find, string replacement, bool wholeWord, bool matchCase) => StringHelper.ReplaceWord(text, find, replacement, wholeWord, matchCase);

    // plain replacement in a path
    public static string ReplaceInPath(string text, string find, string replacement, bool wholeWord, bool matchCase) => StringFunctions.BuildOutputPath(text, find, replacement, wholeWord, matchCase);

    // index outside literals and comments
    public static int IndexOfInCode(this string text, char c, int start) => StringHelper.IndexOfUnquoted(text, c, start);

    public static int IndexOfInCode(this string text, string find, int start, bool matchCase) => StringHelper.IndexOfUnquoted(text, find, start, matchCase);

    public static int IndexOutsideLiterals(string text, string find, int start, bool matchCase) => StringHelper.IndexOfUnquoted(text, find, start, matchCase);

    // Find
    public static int FindInCode(string text, string find, int start, bool matchCase) => StringHelper.IndexOfUnquoted(text, find, start, matchCase);

    // whole word outside literals and comments (IndexOfIgnoringComments)
    public static int IndexOfWordInCode(this string text, string word, int start, bool matchCase) => StringHelper.IndexOfWord(text, word, start, matchCase);

    // next / previous character that is not whitespace (NextNonWhiteSpaceChar)
    public static char NextNonSpaceCharacter(this string text, int index) => StringHelper.NextNonSpaceChar(text, index);

    public static char PreviousNonSpaceCharacter(this string text, int index) => StringHelper.PreviousNonSpaceChar(text, index);

    // indentation plus any leading "//" (GetSpacingPlusAnyForwardSlashComments)
    public static string IndentationWithCommentSlashes(this string line) => StringHelper.GetSpacingPlusAnyForwardSlashComments(line);

    // SimplifyMacroDefinitionSpacing
    public static void TidyMacroDefinitionSpacing(ref string line) => StringHelper.SimplifyMacroDefinitionSpacing(ref line);

    public static string TrimLineEnd(string line) => line.TrimEnd();

    public static bool IsInLiteralOrComment(string text, int index) => StringHelper.IsInQuotesOrComment(text, index);

    public static bool ConsistsOnlyOf(string text, string chars) => StringHelper.ContainsOnly(text, chars);

    public static int CountSubstring(string text, string find) => StringHelper.CountOf(text, find);

    public static int CountCharacter(string text, char c) => StringHelper.CountOf(text, c);

    public static int CharacterRunLength(string text, char c, int start) => StringHelper.CountRun(text, c, start);

    public static string RepeatText(int count, string text) => StringHelper.Repeat(count, text);

    // indentation of the given depth
    public static string IndentationOfDepth(int depth) => StringHelper.Repeat(depth, OutputFormatting.IndentText);

    /// <summary>Indents every non-empty line of the text by the given number of spaces.</summary>
    public static string IndentLines(string text, int spaces)
    {
        List<string> lines = StringHelper.SmartSplit(text);
        // Blank and whitespace-only lines get no indentation.
        for (int i = 0; i < lines.Count; i++)
            if (lines[i].Trim().Length > 0)
                lines[i] = new string(' ', spaces) + lines[i];
        // Lines are always joined with "\r\n", whatever the input used.
        return string.Join("\r\n", lines);
    }

    #region literals

    /// <summary>The start of the literal that ends just before end, or -1.</summary>
    private static int LiteralStartEndingAt(string text, int end)
    {
        // An end past the text gives -1.
        if (end > text.Length)
            return -1;
        int i = 0;
        while (i < end)
        {
            // A result greater than i marks a literal or comment starting at i; the scan jumps
            // past it whole.
            int next = StringHelper.SkipLiteralOrComment(text, i);
            if (next > i)
            {
                // A piece starting with '/' is a comment, not a literal, so it is never returned.
                if (next == end && text[i] != '/')
                    return i;
                i = next;
            }
            else
                i++;
        }
        return -1;
    }

    /// <summary>The index of the closing quote of the literal that opens at index, or -1.</summary>
    private static int LiteralEnd(string text, int index)
    {
        if (index < 0 || index >= text.Length)
            return -1;
        int end = StringHelper.SkipLiteralOrComment(text, index);
        // The closing character must equal the opening one and come after it. For "\"ab\"" at 0
        // this gives 3.
        return end > index && end <= text.Length && text[end - 1] == text[index] && end - 1 > index ? end - 1 : -1;
    }

    // the string literal at the start of the text
    public static string LeadingStringLiteral(string text)
    {
        int close = LiteralEnd(text, 0);
        // With no literal at the start, the whole text comes back, not "".
        return close == -1 ? text : text.Substring(0, close + 1);
    }

    // the string literal at the end of the text
    public static string TrailingStringLiteral(string text)
    {
        // With no literal ending the text, the whole text comes back.
        int start = LiteralStartEndingAt(text, text.Length);
        return start == -1 ? text : text.Substring(start);
    }

    // closing quote of the string literal opening at index
    public static int StringLiteralEnd(this string text, int index) => LiteralEnd(text, index);

    // opening quote of the character literal closing at index
    public static int CharLiteralStart(string text, int index) => LiteralStartEndingAt(text, index + 1);

    // closing quote of the character literal opening at index
    public static int CharLiteralEnd(this string text, int index) => LiteralEnd(text, index);

    // a character literal: 'a', '\n'
    public static bool IsCharLiteral(string text) => text.Length >= 3 && text[0] == '\'' && LiteralEnd(text, 0) == text.Length - 1;

    // a numeric literal: 12, 0x1F, 1.5e3f, 10UL, 1'000
    public static bool IsNumberLiteral(string text)
    {
        if (text.Length == 0)
            return false;
        // One leading sign is allowed.
        int i = text[0] == '-' || text[0] == '+' ? 1 : 0;
        // Must start with a digit or with '.' followed by a digit: ".5" is accepted, "." is not.
        if (i >= text.Length || !(char.IsDigit(text[i]) || (text[i] == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1]))))
            return false;
        // After "0x", the letters a-f are digits, so 'e' is not read as an exponent there.
        bool hex = text.Length > i + 1 && text[i] == '0' && (text[i + 1] == 'x' || text[i + 1] == 'X');
        for (i += hex ? 2 : 0; i < text.Length; i++)
        {
            char c = char.ToLowerInvariant(text[i]);
            // Accepts the suffix letters u, l, f, the ' separator, and a sign only right after
            // 'e'. "1.5e-3f" is true, "12abc" is false.
            if (!(char.IsDigit(c) || c == '.' || c == '\'' || "ulf".IndexOf(c) > -1 || (hex && c >= 'a' && c <= 'f') || (!hex && c == 'e') || ((c == '-' || c == '+') && i > 0 && char.ToLowerInvariant(text[i - 1]) == 'e')))
                return false;
        }
        return true;
    }

    // one string literal: "abc"
    public static bool IsSingleStringLiteral(string text) => text.Length >= 2 && text[0] == '"' && LiteralEnd(text, 0) == text.Length - 1;

    // a string literal with any encoding prefix (L, u, U, u8, R) or adjacent literals ("a" "b")
    public static bool IsStringLiteralSequence(string text)
    {
        text = text.Trim();
        int quote = text.IndexOf('"');
        // Only prefix letters may come before the first quote, and the text must end in a quote:
        // "u8\"x\"" qualifies.
        if (quote == -1 || !StringHelper.ContainsOnly(text.Substring(0, quote), "LuUR8") || !text.EndsWith('"'))
            return false;
        int i = quote;
        while (i < text.Length)
        {
            if (text[i] != '"')
                return false;
            int end = StringHelper.SkipLiteralOrComment(text, i);
            // Each piece must be a complete literal; a lone quote is rejected.
            if (end <= i || text[end - 1] != '"' || end - 1 == i)
                return false;
            i = end;
            // Whitespace and prefix letters are skipped between pieces, so "\"a\" L\"b\"" is one
            // sequence.
            while (i < text.Length && (char.IsWhiteSpace(text[i]) || "LuUR8".IndexOf(text[i]) > -1))
                i++;
        }
        return true;
    }

    #endregion
}
