/// <summary>String searches of the input/output and method-replacement conversions and the file-name helpers.</summary>
internal static class StringFunctions
{
    // index outside literals and comments
    public static int PointIndexOf(string text, char c, int start) => StringHelper.IndexOfUnquoted(text, c, start);

    public static int PointIndexOf(string text, string find, int start, bool matchCase) => StringHelper.IndexOfUnquoted(text, find, start, matchCase);

    /// <summary>The text inside the parentheses opening at open (up to close, or its matching parenthesis).</summary>
    public static string GetParenthesizedValue(string text, int open, int close = -1) => Brackets.GetInnerText(text, open, close);

    /// <summary>
    /// Whole-word, case-insensitive search outside literals and comments: forwards from start,
    /// or else the last occurrence that ends at or before start.
    /// </summary>
    public static int IndexOfBoundedStringCaseInsensitive(string text, string find, int start, bool forward = false)
    {
        if (forward)
            return StringHelper.Search(text, find, start, false, true, true);
        int found = -1, index = -1;
        // Stops at the first match that ends after start, keeping the last one before it; e.g. "a
        // b a" with start 5 gives 4, as that match ends at 5.
        while ((index = StringHelper.Search(text, find, index + 1, false, true, true)) > -1 && index + find.Length <= start)
            found = index;
        return found;
    }

    /// <summary>Whole-word search; skipLiterals skips literals and comments.</summary>
    public static int IndexOfWholeWord(this string text, string find, int start, bool skipLiterals, bool matchCase) => StringHelper.Search(text, find, start, matchCase, true, skipLiterals);

    public static int IndexOfIgnoringComments(string text, string find, int start, bool matchCase) => CodeTextScanning.IndexOfWordInCode(text, find, start, matchCase);

    public static char NextNonWhiteSpaceChar(string text, int index) => StringHelper.NextNonSpaceChar(text, index);

    public static string TrimStart(string text) => text.TrimStart();

    /// <summary>The path with the source folder part replaced by the target folder (plain text, literals included).</summary>
    public static string BuildOutputPath(string path, string find, string replacement, bool wholeWord, bool matchCase)
    {
        int index = StringHelper.Search(path, find, 0, matchCase, wholeWord, false);
        while (index > -1)
        {
            path = path.Substring(0, index) + replacement + path.Substring(index + find.Length);
            // Resumes after the inserted text, so a replacement that contains find ("src" to
            // "src2") is not matched again and cannot loop.
            index = StringHelper.Search(path, find, index + replacement.Length, matchCase, wholeWord, false);
        }
        return path;
    }

    /// <summary>strlen(s) / std::strlen(s) become Python's len(s).</summary>
    public static void ConvertStrLen(ref string line, bool isUsingStd)
    {
        // std::strlen( goes first, as the whole-word strlen( replacement would otherwise leave
        // "std::len(".
        line = StringHelper.ReplaceText(line, "std::strlen(", "len(", true, true);
        line = StringHelper.ReplaceWord(line, "strlen(", "len(", true, true);
    }
}
