/*
 * Gathers small scanning and editing helpers for the stream and free-function conversions.
 * Splitting, bracket matching, literal checks, identifier reading, range replacement and call
 * renaming pass straight to TextUtils, Identifiers, StringUtils and CallConverter. The
 * destination-language flags read TargetLanguage. GetFirstWord is the only member that scans text
 * itself.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>Scanning helpers of the stream and free function conversions.</summary>
internal static class CSharpHelperFunctions
{
    /// <summary>Splits at the separator outside brackets and literals.</summary>
    public static List<string> PointSplit(string text, char separator) => TextUtils.SplitOutsideBrackets(text, separator, false);

    public static int FindEndOfParens(string text, int openParen) => TextUtils.FindClosing(text, openParen);

    public static bool IsInStringorChar(string text, int index, BracketType bracketType) => TextUtils.IsInsideLiteral(text, index);

    /// <summary>The (possibly qualified) name starting at index: "std::setw" from "std::setw(5)".</summary>
    public static string GetFirstWord(string text, int index)
    {
        // The scan stops at the first character that is neither a word character nor ':'. For
        // "std::setw(5)" at 0 it stops at the '(' at index 9, which gives "std::setw". If
        // text[index] is already such a character, the result is an empty string.
        int end = index;
        while (end < text.Length && (TextUtils.IsWordChar(text[end]) || text[end] == ':'))
            end++;
        return text.Substring(index, end - index);
    }

    public static string GetWordAtIndex(string text, int index) => Identifiers.GetIdentifierAt(text, index);

    /// <summary>
    /// This is an extension method, so text.StringMid(start, length, replacement) returns the
    /// edited string and leaves text itself unchanged.
    /// </summary>
    public static string StringMid(this string text, int start, int length, string replacement) => StringUtils.ReplaceRange(text, start, length, replacement);
}

internal static class CodeReplacement
{
    public static void ReplaceFunctionCall(ref string text, string name, string newName, int argumentCount) => CallConverter.ReplaceFunction(ref text, name, newName, argumentCount);
}

internal static class LanguageSettings
{
    public static bool DestinationLanguageIsCSharp => TargetLanguage.IsCSharp;
    public static bool DestinationLanguageIsJava => TargetLanguage.IsJava;
    public static bool DestinationLanguageIsPython => TargetLanguage.IsPython;
}

internal static class StringBuilderFunctions
{
    public static void AppendLine(StringBuilder builder) => builder.AppendLine();
}

internal static class FutureStrings
{
    public const string EmptyString = "";
}

internal static class FutureChars
{
    public const char NullChar = '\0';
}
