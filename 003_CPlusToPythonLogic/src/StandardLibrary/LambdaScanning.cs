/*
 * Gives the lambda conversion its own names for text scanning. StringScanner, BracketMatcher and
 * TokenSearch forward to TextUtils and Brackets without adding logic, so a change in scanning
 * behaviour belongs in those classes. The rest supplies a substring helper, a search for the next
 * line holding code, the prefix of a member-initializer lambda and aliases for the lambda warning
 * message IDs.
 */
using System.Collections.Generic;

/// <summary>Code scanning used by the lambda conversion; the scanning itself is TextUtils'.</summary>
internal static class StringScanner
{
    public static int IndexOfCode(string text, char value, int start) => TextUtils.IndexOfOutsideStrings(text, value, start);
    public static char NextNonSpaceChar(string text, int index) => TextUtils.NextNonSpaceChar(text, index);
    public static char PreviousNonSpaceChar(string text, int index) => TextUtils.PreviousNonSpaceChar(text, index);
    public static bool StartsWithAt(string text, int index, string value, bool skipSpaces, bool wholeWord) => TextUtils.StartsWithAt(text, index, value, skipSpaces, wholeWord);
    public static bool StartsWithAt(string text, int index, char value, bool skipSpaces) => TextUtils.StartsWithAt(text, index, value, skipSpaces);
    public static List<string> SplitOutsideBrackets(string text, char separator, bool trimItems) => TextUtils.SplitOutsideBrackets(text, separator, trimItems);
}

internal static class BracketMatcher
{
    public static int FindClosingBracket(string text, int open) => Brackets.FindClosingBracket(text, open);
    public static int FindClosingAngleBracket(string text, int open) => TextUtils.FindClosing(text, open);
    public static int FindOpening(string text, int close) => Brackets.FindOpening(text, close);
    /// <summary>
    /// Returns "" when close is not after open, so an unmatched close of -1 yields an empty string
    /// rather than a Substring exception.
    /// </summary>
    public static string GetInner(string text, int open, int close) => close > open ? text.Substring(open + 1, close - open - 1) : "";

    /// <summary>The text inside the bracket at open and its closing bracket; "" when unmatched.</summary>
    public static string GetBracketContents(string text, int open) => Brackets.GetInnerText(text, open);
}

internal static class TokenSearch
{
    public static int IndexOfToken(string text, string token) => IndexOfToken(text, token, 0);
    public static int IndexOfToken(string text, string token, int start) => TextUtils.IndexOfOutsideStrings(text, token, start, true);
    /// <summary>
    /// The token is checked against the end of the text by passing the last index to
    /// TextUtils.EndsWithAt.
    /// </summary>
    public static bool EndsWithToken(string text, string token) => TextUtils.EndsWithAt(text, text.Length - 1, token, true, true);
}

internal enum SubstringOptions { None }

internal static class TextUtilities
{
    /// <summary>The text after index.</summary>
    public static string SubstringFrom(string text, int index, SubstringOptions options) => index + 1 >= text.Length ? "" : text.Substring(index + 1);

    /// <summary>Index of the first line from start that has code (comment-only lines skipped when skipComments); -1 if none.</summary>
    public static int NextNonEmptyLineIndex(List<string> lines, int start, bool skipComments)
    {
        for (int index = start; index < lines.Count; index++)
        {
            string text = lines[index].Trim();
            if (text.Length > 0 && !(skipComments && text.StartsWith("//")))
                return index;
        }
        return -1;
    }
}

internal static class LanguageKeywords
{
    /// <summary>What precedes a lambda that is a constructor's member initializer.</summary>
    public const string MemberInitializerPrefix = ":";
}

internal static class WarningMessages
{
    /// <summary>
    /// Constant aliases of MessageID values, so the lambda code can name its warnings through
    /// WarningMessages.
    /// </summary>
    public const MessageID ConstexprLambda = MessageID.ConstexprLambda;
    public const MessageID LambdasCapturingParameterPacksCannotBeConverted = MessageID.LambdasCapturingParameterPacksCannotBeConverted;
    public const MessageID OnlyLambdasHavingAllLocalsPassedByReferenceCanBeConverted = MessageID.OnlyLambdasHavingAllLocalsPassedByReferenceCanBeConverted;
}
