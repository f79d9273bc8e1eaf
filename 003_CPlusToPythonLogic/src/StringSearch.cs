using System.Collections.Generic;
using System.Text;

// Helpers that ToPythonCode2 imports with 'using static': searches that respect double-quoted literals,
// bracket matching, indentation and the names of generated property accessors.
internal static class StringSearch
{
    public static int StringIndexOf(string text, string value) => StringIndexOf(text, value, 0);

    /// <summary>
    /// A start outside 0..Length gives -1 instead of an exception; start equal to Length is
    /// allowed.
    /// </summary>
    public static int StringIndexOf(string text, string value, int start) => start < 0 || start > text.Length ? -1 : text.IndexOf(value, start, System.StringComparison.Ordinal);

    // the last occurrence that begins at or before 'start'
    public static int StringLastIndexOf(string text, string value, int start)
    {
        if (start < 0 || text.Length == 0)
            return -1;
        // LastIndexOf only finds matches that end at or before its start index, so the index is
        // moved to the value's last character: "abcabc", "bc", start 4 searches from 5 and finds
        // 4.
        return text.LastIndexOf(value, System.Math.Min(start + value.Length - 1, text.Length - 1), System.StringComparison.Ordinal);
    }

    public static int IndexOfFirstNotInDoubleQuotes(string text, char value, int start) => CPlusTypeConversion.CSharpIndexOf(text, value, start);

    // the text with the inside of string and character literals blanked (positions are kept)
    public static string WithoutStringLiterals(string text)
    {
        var result = new StringBuilder(text);
        char quote = '\0';
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quote == '\0')
            {
                if (c == '"' || c == '\'')
                    quote = c;
                continue;
            }
            if (c == quote)
            {
                quote = '\0';
                continue;
            }
            result[i] = ' ';
            // An escaped character is blanked too, so \" does not end the literal; an unclosed
            // literal is blanked to the end of the text.
            if (c == '\\' && i + 1 < text.Length)
                result[++i] = ' ';
        }
        return result.ToString();
    }

    // the index of the closing bracket matching the (, [ or { at 'openIndex'
    public static int GetIndexClosingBracket(string text, int openIndex)
    {
        if (openIndex < 0 || openIndex >= text.Length)
            return -1;
        char open = text[openIndex];
        // Any other opening character is paired with '>'.
        char close = open == '(' ? ')' : open == '[' ? ']' : open == '{' ? '}' : '>';
        return CSharpTypeConversion.MatchBracket(text, openIndex, open, close, 1);
    }

    public static string GetBracketContents(string text, int openIndex, int closeIndex) => CSharpTypeConversion.CPlusSubstring(text, openIndex, closeIndex);

    // a line that declares the method (the name followed by its parameter list, not a call statement)
    private static bool DeclaresMethod(string line, string name)
    {
        string code = WithoutStringLiterals(line).Trim();
        int index = CPlusTypeConversion.CPlusIndexOfWord(code, name, 0, false);
        // Literals are blanked first so a name inside a string is not taken; a trailing ';' marks
        // a call or prototype, not a declaration.
        return index > -1 && WordSearch.NextNonBlankChar(code, index + name.Length) == '(' && !code.EndsWith(';');
    }

    // true when a line from 'start' on declares the method; 'moreFound' tells whether another line after it mentions the name
    public static bool MethodExists(List<string> code, string name, int start, out int index, out bool moreFound)
    {
        moreFound = false;
        if (!NextMethodExists(code, name, start, out index))
            return false;
        // Stops at the first later line that names the method; index stays at the declaration.
        for (int i = index + 1; i < code.Count && !moreFound; i++)
            moreFound = CPlusTypeConversion.CPlusIndexOfWord(code[i], name, 0, true) > -1;
        return true;
    }

    public static bool NextMethodExists(List<string> code, string name, int start, out int index)
    {
        for (index = System.Math.Max(start, 0); index < code.Count; index++)
            if (DeclaresMethod(code[index], name))
                return true;
        index = -1;
        return false;
    }
}

internal static class StringUtility
{
    public static char CharAt(string text, int index) => CPlusTypeConversion.CPlusGetChar(text, index);

    public static string ReplaceFirst(string text, string value, string replacement, bool skipLiterals, bool wholeWord) => Replace(text, value, replacement, skipLiterals, wholeWord, false);

    public static string ReplaceAll(string text, string value, string replacement, bool skipLiterals, bool wholeWord) => Replace(text, value, replacement, skipLiterals, wholeWord, true);

    private static string Replace(string text, string value, string replacement, bool skipLiterals, bool wholeWord, bool all) => CPlusTypeConversion.Replace(text, value, replacement, all, skipLiterals, wholeWord);

    // splits at separators outside literals and brackets
    public static List<string> SplitPreserveDoubleQuotes(string text, char separator, bool removeEmpty) => CPlusTypeConversion.CPlus_Split(text, separator, removeEmpty);

    // the (possibly dotted) identifier that begins at 'start', after white space
    public static string GetVariableName(string text, int start)
    {
        while (start < text.Length && char.IsWhiteSpace(text[start]))
            start++;
        int end = start;
        // A dot counts only after the first character, and trailing dots are trimmed: "obj.field =
        // 1" gives "obj.field", ".x" gives "".
        while (end < text.Length && (CPlusTypeConversion.IsIdentifierChar(text[end]) || (text[end] == '.' && end > start)))
            end++;
        string name = text.Substring(start, end - start).TrimEnd('.');
        // A name starting with a digit is a number, not an identifier, so it yields an empty
        // string.
        return name.Length > 0 && !char.IsDigit(name[0]) ? name : "";
    }

    public static bool IsValidIdentifier(string name)
    {
        foreach (string part in name.Split('.'))
        {
            // Empty parts reject "a..b", a trailing dot and an empty name.
            if (part.Length == 0 || !CPlusCharacterSupport.IsLetterOrUnderscore(part[0]))
                return false;
            foreach (char c in part)
                if (!CPlusTypeConversion.IsIdentifierChar(c))
                    return false;
        }
        return true;
    }
}

internal static class PythonIndentation
{
    public static string IndentUnit => OutputFormatting.IndentText;

    public static string GetIndent(string line) => CPlusTypeConversion.CPlusLeadingWhitespace(line);

    // expands tabs in the indentation; returns the nesting level and the indentation
    public static int NestingLevel(ref string line, out string indent)
    {
        // Each tab becomes one indent unit and the line is rewritten with that indent; with a
        // four-space unit, a tab plus two spaces is six characters and level 1, as the division
        // rounds down.
        indent = GetIndent(line).Replace("\t", IndentUnit);
        line = indent + line.TrimStart();
        return indent.Length / IndentUnit.Length;
    }
}

internal static class NameConversion
{
    public static string ToGetterName(string propertyName) => "get_" + propertyName;

    public static string ToSetterName(string propertyName) => "set_" + propertyName;
}

internal static class ConversionConstants
{
    public const string NewLineString = "\r\n";
    public const string RawStringLiteral = "R\"(";
}
