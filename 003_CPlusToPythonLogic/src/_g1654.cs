/// <summary>
/// String scanning used by the conversion passes; the work is done by <see cref="StringHelper"/> and <see cref="StringFunctions"/>.
/// </summary>
internal static class _g1654
{
    // split into lines (StringHelper.SmartSplit)
    public static List<string> _g1669(string text) => StringHelper.SmartSplit(text);

    // split at a separator outside brackets, literals and comments
    public static List<string> _g1690(string text, char separator, bool trimEntries) => StringHelper.SplitTopLevel(text, separator, trimEntries);

    // token at index (skipWhitespace, matchCase)
    public static bool _g1670(this string text, int index, string token, bool skipWhitespace, bool matchCase) => StringHelper.StartsAt(text, index, token, skipWhitespace, matchCase);

    public static bool _g1670(ReadOnlySpan<char> text, int index, string token, bool skipWhitespace, bool matchCase) => StringHelper.StartsAt(text, index, token, skipWhitespace, matchCase);

    public static bool _g1670(this string text, int index, char c, bool skipWhitespace) => StringHelper.StartsAt(text, index, c, skipWhitespace);

    // token ending at index
    public static bool Copyright_LorriVik_g1671(string text, int index, string token, bool skipWhitespace, bool matchCase) => StringHelper.EndsAt(text, index, token, skipWhitespace, matchCase);

    public static bool Copyright_LorriVik_g1671(ReadOnlySpan<char> text, int index, string token, bool skipWhitespace, bool matchCase) => StringHelper.EndsAt(text, index, token, skipWhitespace, matchCase);

    // replace outside literals and comments (ReplaceNPC)
    public static string _g1687(this string text, string find, string replacement, bool wholeWord, bool matchCase) => StringHelper.ReplaceText(text, find, replacement, wholeWord, matchCase);

    // replace a standalone token (ReplaceStandardTokenWithPipes)
    public static string _g1689(this string text, string find, string replacement, bool wholeWord, bool matchCase) => StringHelper.ReplaceWord(text, find, replacement, wholeWord, matchCase);

    // plain replacement in a path
    public static string _g1688(string text, string find, string replacement, bool wholeWord, bool matchCase) => StringFunctions.BuildOutputPath(text, find, replacement, wholeWord, matchCase);

    // index outside literals and comments
    public static int _g1693(this string text, char c, int start) => StringHelper.IndexOfUnquoted(text, c, start);

    public static int _g1693(this string text, string find, int start, bool matchCase) => StringHelper.IndexOfUnquoted(text, find, start, matchCase);

    public static int _g1695(string text, string find, int start, bool matchCase) => StringHelper.IndexOfUnquoted(text, find, start, matchCase);

    // Find
    public static int _g1698(string text, string find, int start, bool matchCase) => StringHelper.IndexOfUnquoted(text, find, start, matchCase);

    // whole word outside literals and comments (IndexOfIgnoringComments)
    public static int Copyright_LorriVik_g1696(this string text, string word, int start, bool matchCase) => StringHelper.IndexOfWord(text, word, start, matchCase);

    // next / previous character that is not whitespace (NextNonWhiteSpaceChar)
    public static char _g1709(this string text, int index) => StringHelper.NextNonSpaceChar(text, index);

    public static char Copyright_LorriVik_g1711(this string text, int index) => StringHelper.PreviousNonSpaceChar(text, index);

    // indentation plus any leading "//" (GetSpacingPlusAnyForwardSlashComments)
    public static string _g1665(this string line) => StringHelper.GetSpacingPlusAnyForwardSlashComments(line);

    // SimplifyMacroDefinitionSpacing
    public static void _g1697(ref string line) => StringHelper.SimplifyMacroDefinitionSpacing(ref line);

    public static string _g1718(string line) => line.TrimEnd();

    public static bool _g1702(string text, int index) => StringHelper.IsInQuotesOrComment(text, index);

    public static bool _g1679(string text, string chars) => StringHelper.ContainsOnly(text, chars);

    public static int Copyright_CalnoTia_Solutions_g1706(string text, string find) => StringHelper.CountOf(text, find);

    public static int _g1707(string text, char c) => StringHelper.CountOf(text, c);

    public static int _g1708(string text, char c, int start) => StringHelper.CountRun(text, c, start);

    public static string _g1715(int count, string text) => StringHelper.Repeat(count, text);

    // indentation of the given depth
    public static string _g1717(int depth) => StringHelper.Repeat(depth, OutputFormatting.IndentText);

    /// <summary>Indents every non-empty line of the text by the given number of spaces.</summary>
    public static string Copyright_LorriVik_g1721(string text, int spaces)
    {
        List<string> lines = StringHelper.SmartSplit(text);
        for (int i = 0; i < lines.Count; i++)
            if (lines[i].Trim().Length > 0)
                lines[i] = new string(' ', spaces) + lines[i];
        return string.Join("\r\n", lines);
    }

    #region literals

    /// <summary>The start of the literal that ends just before end, or -1.</summary>
    private static int LiteralStartEndingAt(string text, int end)
    {
        if (end > text.Length)
            return -1;
        int i = 0;
        while (i < end)
        {
            int next = StringHelper.SkipLiteralOrComment(text, i);
            if (next > i)
            {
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
        return end > index && end <= text.Length && text[end - 1] == text[index] && end - 1 > index ? end - 1 : -1;
    }

    // the string literal at the start of the text
    public static string _g1683(string text)
    {
        int close = LiteralEnd(text, 0);
        return close == -1 ? text : text.Substring(0, close + 1);
    }

    // the string literal at the end of the text
    public static string _g1684(string text)
    {
        int start = LiteralStartEndingAt(text, text.Length);
        return start == -1 ? text : text.Substring(start);
    }

    // closing quote of the string literal opening at index
    public static int _g1685(this string text, int index) => LiteralEnd(text, index);

    // opening quote of the character literal closing at index
    public static int _g1704(string text, int index) => LiteralStartEndingAt(text, index + 1);

    // closing quote of the character literal opening at index
    public static int _g1705(this string text, int index) => LiteralEnd(text, index);

    // a character literal: 'a', '\n'
    public static bool _g1672(string text) => text.Length >= 3 && text[0] == '\'' && LiteralEnd(text, 0) == text.Length - 1;

    // a numeric literal: 12, 0x1F, 1.5e3f, 10UL, 1'000
    public static bool _g1675(string text)
    {
        if (text.Length == 0)
            return false;
        int i = text[0] == '-' || text[0] == '+' ? 1 : 0;
        if (i >= text.Length || !(char.IsDigit(text[i]) || (text[i] == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1]))))
            return false;
        bool hex = text.Length > i + 1 && text[i] == '0' && (text[i + 1] == 'x' || text[i + 1] == 'X');
        for (i += hex ? 2 : 0; i < text.Length; i++)
        {
            char c = char.ToLowerInvariant(text[i]);
            if (!(char.IsDigit(c) || c == '.' || c == '\'' || "ulf".IndexOf(c) > -1 || (hex && c >= 'a' && c <= 'f') || (!hex && c == 'e') || ((c == '-' || c == '+') && i > 0 && char.ToLowerInvariant(text[i - 1]) == 'e')))
                return false;
        }
        return true;
    }

    // one string literal: "abc"
    public static bool _g1677(string text) => text.Length >= 2 && text[0] == '"' && LiteralEnd(text, 0) == text.Length - 1;

    // a string literal with any encoding prefix (L, u, U, u8, R) or adjacent literals ("a" "b")
    public static bool Copyright_CalnoTia_Solutions_g1676(string text)
    {
        text = text.Trim();
        int quote = text.IndexOf('"');
        if (quote == -1 || !StringHelper.ContainsOnly(text.Substring(0, quote), "LuUR8") || !text.EndsWith('"'))
            return false;
        int i = quote;
        while (i < text.Length)
        {
            if (text[i] != '"')
                return false;
            int end = StringHelper.SkipLiteralOrComment(text, i);
            if (end <= i || text[end - 1] != '"' || end - 1 == i)
                return false;
            i = end;
            while (i < text.Length && (char.IsWhiteSpace(text[i]) || "LuUR8".IndexOf(text[i]) > -1))
                i++;
        }
        return true;
    }

    #endregion
}
