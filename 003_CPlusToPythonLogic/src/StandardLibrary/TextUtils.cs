using System;
using System.Collections.Generic;
using System.Text;

/// <summary>Code text scanning used by the standard library conversions: searches that skip string and character literals, whole-word matches and bracket-aware splitting.</summary>
internal static class TextUtils
{
    public const string IndentUnit = "    ";

    internal static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c == '_';

    /// <summary>Index of the closing quote of the literal opening at index, or index itself when no literal opens there.</summary>
    internal static int SkipLiteral(string text, int index)
    {
        char quote = text[index];
        if (quote != '"' && quote != '\'')
            return index;
        for (int i = index + 1; i < text.Length; i++)
        {
            if (text[i] == '\\')
                i++;
            else if (text[i] == quote)
                return i;
        }
        return text.Length - 1;
    }

    internal static bool IsInsideLiteral(string text, int index)
    {
        for (int i = 0; i < text.Length && i <= index; i++)
        {
            int close = SkipLiteral(text, i);
            if (close != i)
            {
                if (index > i && index <= close)
                    return true;
                i = close;
            }
        }
        return false;
    }

    private static bool IsWholeWordAt(string text, int index, int length)
    {
        if (length == 0)
            return false;
        if (IsWordChar(text[index]) && index > 0 && IsWordChar(text[index - 1]))
            return false;
        int after = index + length;
        return !(IsWordChar(text[after - 1]) && after < text.Length && IsWordChar(text[after]));
    }

    private static int Find(string text, string value, int start, bool skipLiterals, bool wholeWord)
    {
        if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(value))
            return -1;
        for (int index = Math.Max(start, 0); index <= text.Length - value.Length; index++)
        {
            index = text.IndexOf(value, index, StringComparison.Ordinal);
            if (index == -1)
                return -1;
            if (wholeWord && !IsWholeWordAt(text, index, value.Length))
                continue;
            if (skipLiterals && IsInsideLiteral(text, index))
                continue;
            return index;
        }
        return -1;
    }

    /// <summary>Index of the bracket closing the one at open ((, [, { or &lt;), skipping literals; -1 when unmatched.</summary>
    internal static int FindClosing(string text, int open)
    {
        if (open < 0 || open >= text.Length)
            return -1;
        char opening = text[open];
        char closing = opening switch { '(' => ')', '[' => ']', '{' => '}', '<' => '>', _ => '\0' };
        if (closing == '\0')
            return -1;
        int depth = 0;
        for (int index = open; index < text.Length; index++)
        {
            char c = text[index];
            if (c == '"' || c == '\'')
                index = SkipLiteral(text, index);
            else if (c == opening)
                depth++;
            else if (c == closing && --depth == 0)
                return index;
            else if (opening == '<' && (c == ';' || c == '{'))
                return -1;
        }
        return -1;
    }

    /// <summary>Index of the bracket opening the one at close, skipping literals; -1 when unmatched.</summary>
    internal static int FindOpening(string text, int close)
    {
        if (close < 0 || close >= text.Length)
            return -1;
        char closing = text[close];
        char opening = closing switch { ')' => '(', ']' => '[', '}' => '{', '>' => '<', _ => '\0' };
        if (opening == '\0')
            return -1;
        int depth = 0;
        for (int index = close; index >= 0; index--)
        {
            if (text[index] == closing)
                depth++;
            else if (text[index] == opening && --depth == 0)
                return index;
        }
        return -1;
    }

    public static int IndexOfWord(string text, string word, int start, bool skipLiterals) => Find(text, word, start, skipLiterals, true);

    public static int IndexOfOutsideStrings(string text, string value, int start, bool wholeWord) => Find(text, value, start, true, wholeWord);

    public static int IndexOfOutsideStrings(string text, char value, int start)
    {
        for (int index = Math.Max(start, 0); index < text.Length; index++)
        {
            if (text[index] == value)
                return index;
            index = SkipLiteral(text, index);
        }
        return -1;
    }

    public static string ReplaceAll(string text, string find, string replacement, bool skipLiterals, bool wholeWord) => ReplaceWord(text, find, replacement, skipLiterals, wholeWord);

    public static string ReplaceWord(string text, string find, string replacement, bool skipLiterals, bool wholeWord)
    {
        int index = 0;
        while ((index = Find(text, find, index, skipLiterals, wholeWord)) > -1)
        {
            text = text.Remove(index, find.Length).Insert(index, replacement);
            index += replacement.Length;
        }
        return text;
    }

    public static char NextNonSpaceChar(string text, int index)
    {
        for (int i = Math.Max(index, 0); i < text.Length; i++)
            if (!char.IsWhiteSpace(text[i]))
                return text[i];
        return '\0';
    }

    public static char PreviousNonSpaceChar(string text, int index)
    {
        for (int i = Math.Min(index, text.Length - 1); i >= 0; i--)
            if (!char.IsWhiteSpace(text[i]))
                return text[i];
        return '\0';
    }

    public static bool StartsWithAt(string text, int index, string value, bool skipSpaces, bool wholeWord)
    {
        if (index < 0)
            return false;
        if (skipSpaces)
            while (index < text.Length && char.IsWhiteSpace(text[index]))
                index++;
        if (index + value.Length > text.Length || string.CompareOrdinal(text, index, value, 0, value.Length) != 0)
            return false;
        return !wholeWord || IsWholeWordAt(text, index, value.Length);
    }

    public static bool StartsWithAt(string text, int index, char value, bool skipSpaces) => skipSpaces ? NextNonSpaceChar(text, index) == value : index >= 0 && index < text.Length && text[index] == value;

    public static bool EndsWithAt(string text, int index, string value, bool skipSpaces, bool wholeWord)
    {
        index = Math.Min(index, text.Length - 1);
        if (skipSpaces)
            while (index >= 0 && char.IsWhiteSpace(text[index]))
                index--;
        int start = index - value.Length + 1;
        if (start < 0 || string.CompareOrdinal(text, start, value, 0, value.Length) != 0)
            return false;
        return !wholeWord || IsWholeWordAt(text, start, value.Length);
    }

    public static bool EndsWithAt(string text, int index, char value, bool skipSpaces) => skipSpaces ? PreviousNonSpaceChar(text, index) == value : index >= 0 && index < text.Length && text[index] == value;

    /// <summary>Splits at the separator where it is outside brackets and literals.</summary>
    public static List<string> SplitOutsideBrackets(string text, char separator, bool trimItems)
    {
        List<string> items = new();
        int depth = 0, itemStart = 0;
        for (int index = 0; index < text.Length; index++)
        {
            char c = text[index];
            if (c == '"' || c == '\'')
                index = SkipLiteral(text, index);
            else if (c == '(' || c == '[' || c == '{')
                depth++;
            else if (c == ')' || c == ']' || c == '}')
                depth--;
            else if (c == separator && depth == 0)
            {
                items.Add(text.Substring(itemStart, index - itemStart));
                itemStart = index + 1;
            }
        }
        items.Add(text.Substring(itemStart));
        if (trimItems)
            for (int i = 0; i < items.Count; i++)
                items[i] = items[i].Trim();
        return items;
    }

    public static string GetIndentation(string line)
    {
        int index = 0;
        while (index < line.Length && char.IsWhiteSpace(line[index]))
            index++;
        return line.Substring(0, index);
    }

    public static int CountOccurrences(string text, string value)
    {
        int count = 0;
        for (int index = text.IndexOf(value, StringComparison.Ordinal); index > -1 && value.Length > 0; index = text.IndexOf(value, index + value.Length, StringComparison.Ordinal))
            count++;
        return count;
    }

    public static string Repeat(int count, string text)
    {
        StringBuilder result = new();
        for (int i = 0; i < count; i++)
            result.Append(text);
        return result.ToString();
    }
}

internal static class StringUtils
{
    public static string ReplaceRange(string text, int start, int length, string replacement) => text.Remove(start, length).Insert(start, replacement);

    public static string ReplaceCharAt(string text, int index, char replacement) => text.Remove(index, 1).Insert(index, replacement.ToString());

    public static bool StartsWithOrdinal(string text, string value) => text.StartsWith(value, StringComparison.Ordinal);

    public static bool EndsWithOrdinal(string text, string value) => text.EndsWith(value, StringComparison.Ordinal);

    public static int IndexOfOrdinal(string text, string value) => text.IndexOf(value, StringComparison.Ordinal);

    public static int IndexOfOrdinal(string text, string value, int start) => start > text.Length ? -1 : text.IndexOf(value, Math.Max(start, 0), StringComparison.Ordinal);

    public static int LastIndexOfOrdinal(string text, string value) => text.LastIndexOf(value, StringComparison.Ordinal);

    public static int LastIndexOfOrdinal(string text, string value, int start) => start < 0 || text.Length == 0 ? -1 : text.LastIndexOf(value, Math.Min(start, text.Length - 1), StringComparison.Ordinal);

    public static string RemoveWhitespace(string text)
    {
        StringBuilder result = new(text.Length);
        foreach (char c in text)
            if (!char.IsWhiteSpace(c))
                result.Append(c);
        return result.ToString();
    }
}
