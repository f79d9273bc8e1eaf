using System.Collections.Generic;

// String extensions of the converted-code rewrites (PossibleContext): positions are code positions,
// string and character literals are skipped where it matters.
internal static class CodeTextExtensions
{
    private static readonly string[] assignmentOperators = { "<<=", ">>=", "+=", "-=", "*=", "/=", "%=", "&=", "|=", "^=", "=" };

    // removes 'length' characters at 'start' and puts the replacement there
    public static string Remove(this string text, int start, int length, string replacement) => StringEdit.Replace(text, start, length, replacement);

    public static bool StartsWithAt(this string text, int index, string value, bool skipWhitespace, bool wholeWord) => CPlusTypeConversion.CPlusStartsWithAny(text, index, value, skipWhitespace, wholeWord);

    public static bool StartsWithWord(this string text, string word) => CPlusTypeConversion.CPlusStartsWithAny(text, 0, word, false, true);

    public static int IndexOfFrom(this string text, string value, int start) => StringSearch.StringIndexOf(text, value, start);

    // the last occurrence of 'value' that begins before 'index'
    public static int LastIndexOfBefore(this string text, string value, int index) => index <= 0 ? -1 : StringSearch.StringLastIndexOf(text, value, index - 1);

    // the last whole-word occurrence that begins at or before 'start'
    public static int LastIndexOfWord(this string text, string word, int start, bool matchCase)
    {
        int found = -1, index = -1;
        while ((index = StringHelper.IndexOfWord(text, word, index + 1, matchCase)) > -1 && index <= start)
            found = index;
        return found;
    }

    public static char PreviousNonBlankChar(this string text, int index) => StringHelper.PreviousNonSpaceChar(text, index);

    public static int IndexOfClosingBracket(this string text, int openIndex) => StringSearch.GetIndexClosingBracket(text, openIndex);

    public static int IndexOfOpeningParen(this string text, int closeIndex) => ParenthesisMatcher.FindOpening(text, closeIndex);

    // the text inside the bracket opened at 'openIndex' (to its matching close, or to 'closeIndex')
    public static string GetBetween(this string text, int openIndex) => GetBetween(text, openIndex, text.IndexOfClosingBracket(openIndex));

    public static string GetBetween(this string text, int openIndex, int closeIndex) => Brackets.GetTextBetween(text, openIndex, closeIndex).Trim();

    public static List<string> SplitArguments(this string text, char separator, bool removeEmpty) => CPlusTypeConversion.CPlus_Split(text, separator, removeEmpty);

    // the '(' of a call of 'name' at 'index', after optional template arguments; -1 when no call follows
    public static int IndexOfCallOpenParen(this string text, int index, string name, out string templateArguments)
    {
        templateArguments = "";
        int position = index + name.Length;
        while (position < text.Length && char.IsWhiteSpace(text[position]))
            position++;
        if (position < text.Length && text[position] == '<')
        {
            int close = CSharpTypeConversion.CPlusIndexOfMatchingRightAngleBracket(text, position);
            if (close == -1)
                return -1;
            templateArguments = text.Substring(position, close - position + 1);
            position = close + 1;
            while (position < text.Length && char.IsWhiteSpace(text[position]))
                position++;
        }
        return position < text.Length && text[position] == '(' ? position : -1;
    }

    // the object before the member that starts at 'memberIndex' ("list" in "list.size")
    public static string GetQualifier(this string text, int memberIndex)
    {
        int dot = memberIndex - 1;
        return dot < 0 || text[dot] != '.' ? "" : ExpressionParser.GetPrecedingExpression(text, dot, ExpressionOptions.None).Trim();
    }

    // is the name at 'index' reached through '.', '->' or '::'?
    public static bool IsMemberAccess(this string text, int index)
    {
        char previous = text.PreviousNonBlankChar(index - 1);
        if (previous == '.')
            return true;
        string before = text.Substring(0, System.Math.Max(index, 0)).TrimEnd();
        return before.EndsWith("->") || before.EndsWith("::");
    }

    // an identifier, literal or member/call/index chain, with no operator at its top level
    public static bool IsSimpleOperand(this string text)
    {
        string code = text.Trim();
        if (code.Length == 0)
            return false;
        for (int i = 0; i < code.Length; i++)
        {
            char c = code[i];
            if (c == '(' || c == '[')
            {
                i = StringSearch.GetIndexClosingBracket(code, i);
                if (i == -1)
                    return false;
            }
            else if (c == '"' || c == '\'')
            {
                i = StringHelper.SkipLiteralOrComment(code, i) - 1;
            }
            else if (!CPlusTypeConversion.IsIdentifierChar(c) && c != '.')
                return false;
        }
        return true;
    }

    // does an assignment follow position 'index'? gives the operator and the assigned value
    private static bool IsAssignmentAt(string text, int index, out string value, out string assignmentOperator)
    {
        value = "";
        assignmentOperator = "";
        while (index < text.Length && char.IsWhiteSpace(text[index]))
            index++;
        foreach (string candidate in assignmentOperators)
        {
            if (string.CompareOrdinal(text, index, candidate, 0, candidate.Length) == 0
                && (candidate != "=" || text.CharAt(index + 1) != '='))
            {
                assignmentOperator = candidate;
                value = text.Substring(index + candidate.Length).Trim();
                return true;
            }
        }
        return false;
    }

    // is the bracketed expression opened at 'openIndex' assigned to?
    public static bool IsAssignedAt(this string text, int openIndex, out string value, out string assignmentOperator)
    {
        int close = text.IndexOfClosingBracket(openIndex);
        value = "";
        assignmentOperator = "";
        return close > -1 && IsAssignmentAt(text, close + 1, out value, out assignmentOperator);
    }

    // is the member 'name' at 'index' (with an optional argument list) assigned to?
    public static bool IsMemberAssigned(this string text, string name, int index, out string value, out string assignmentOperator)
    {
        int end = index + name.Length;
        while (end < text.Length && char.IsWhiteSpace(text[end]))
            end++;
        if (text.CharAt(end) == '(')
        {
            int close = text.IndexOfClosingBracket(end);
            if (close > -1)
                end = close + 1;
        }
        return IsAssignmentAt(text, end, out value, out assignmentOperator);
    }
}
