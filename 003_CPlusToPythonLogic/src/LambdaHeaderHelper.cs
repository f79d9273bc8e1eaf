/*
 * Finds C++ lambda headers in a line of source and edits them into a simpler form.
 * FindBracketThatIsPartOfLambda locates the capture bracket, and may look ahead to later lines for
 * an opening brace. The other methods take that bracket's position, or its closing index, and
 * rewrite the line through ref parameters, removing return types, parameter lists, template lists
 * and constexpr. Capture forms the converter can't handle, and constexpr, are reported through
 * ConversionWarnings rather than by failing.
 */
using System.Collections.Generic;

/// <summary>This file contains methods related to detecting and passing header info about lambdas.</summary>
internal static class LambdaHeaderHelper
{
    /// <summary>
    /// Returns the index of the first code '[' at or after startIndex that opens a lambda capture,
    /// or -1 if there is none, if cancellation is requested or if a candidate has no matching ']'.
    /// Because the loop needs an index above zero, a bracket at index 0 ends the search.
    /// </summary>
    public static int FindBracketThatIsPartOfLambda(string line, int startIndex, List<string> lines, int lineIndex, out bool isMemberInitializer)
    {
        isMemberInitializer = false;

        // Starting one before startIndex lets the first search begin at startIndex itself.
        int bracketIndex = startIndex - 1;
        while ((bracketIndex = StringScanner.IndexOfCode(line, '[' , bracketIndex + 1)) > 0)
        {
            if (AppCore.CancelRequested)
                return -1;

            bool isCandidate = false;

            char previousChar = StringScanner.PreviousNonSpaceChar(line, bracketIndex - 1);
            // A bracket after '=', '(' or ',' starts an expression, which rules out indexing such
            // as a[i].
            if (previousChar == '=' || previousChar == '(' || previousChar == ',')
                isCandidate = true;
            else if (line[..bracketIndex].Trim() == LanguageKeywords.MemberInitializerPrefix) // A member initializer?
                isCandidate = true;

            if (isCandidate)
            {
                int closingIndex = BracketMatcher.FindClosingBracket(line, bracketIndex);
                if (closingIndex == -1)
                    return -1;

                // Trailing semicolons are trimmed so that a capture ending the statement, as in "f
                // = [x];", counts as ending the line.
                line = line.TrimEnd(';');

                // The else belongs to the inner if. When lines remain, a next non-empty line
                // starting with '{' makes this a lambda; otherwise the checks below still run.
                // With no more lines, the search stops.
                if (closingIndex >= line.Length - 1)
                    if (lines != null && lineIndex < lines.Count - 1)
                    {
                        int nextLineIndex = TextUtilities.NextNonEmptyLineIndex(lines, lineIndex + 1, true);
                        if (nextLineIndex > -1 && StringScanner.StartsWithAt(lines[nextLineIndex], 0, '{', true))
                            return bracketIndex;
                    }
                    else
                        return -1; // Return if there are no more characters after.

                // The character after the capture decides: '(' for a parameter list, '{' for a
                // member initializer, "->" for a return type.
                char nextChar = StringScanner.NextNonSpaceChar(line, closingIndex + 1);
                if (nextChar == '<') // Skip to the end of any explicit specification of the return type.
                {
                    int openAngle = line.IndexOf('<', closingIndex + 1);
                    int closeAngle = BracketMatcher.FindClosingAngleBracket(line, openAngle);
                    if (closeAngle > -1)
                        nextChar = StringScanner.NextNonSpaceChar(line, closeAngle + 1);
                }

                if (nextChar == '(')
                    return bracketIndex;
                else if (nextChar == '{') // A C# member initializer.
                {
                    isMemberInitializer = true;
                    return bracketIndex;
                }
                else if (nextChar == '-' && StringScanner.StartsWithAt(line, closingIndex + 1, "->", true, true)) // With explicit return type.
                    return bracketIndex;
            }
        }
        return -1;
    }

    /// <summary>
    /// With captureEnd 2, "[&amp;] -&gt; int { return 1; }" becomes "[&amp;]{ return 1; }". Eight
    /// characters are removed from index 3 up to the brace at 11. With no brace, everything after
    /// ']' is dropped.
    /// </summary>
    public static bool ConvertLambdaWithNoArgumentsOrReturnType(ref string line, int captureEnd)
    {
        if (captureEnd < line.Length - 1 && StringScanner.StartsWithAt(line, captureEnd + 1, "->", true, true))
        {
            int braceIndex = line.IndexOf('{', captureEnd + 1);

            if (braceIndex > -1)
                line = line.Remove(captureEnd + 1, braceIndex - captureEnd - 1); // Remove return type.
            else
                line = line[..(captureEnd + 1)]; // Remove return type.

            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds at most one warning. An empty capture or a lone "&amp;" passes. Otherwise every item
    /// must start with '&amp;', so "&amp;a, b" warns on b. A parameter pack is reported before the
    /// '&amp;' test for the same item.
    /// </summary>
    public static void VerifyLambdaCaptureOnlyPassByChoiceOrRef(string line, int captureStart)
    {
        string captures = BracketMatcher.GetBracketContents(line, captureStart);

        if (captures.Length == 0)
            return;

        if (captures == "&") // Pass by ref.
            return;

        List<string> captureItems = StringScanner.SplitOutsideBrackets(captures, ',', false);

        for (int itemIndex = 0; itemIndex < captureItems.Count; itemIndex++)
        {
            if (TokenSearch.IndexOfToken(captureItems[itemIndex], "...") > -1) // Captured by value as a parameter pack.
            {
                ConversionWarnings.Add(WarningMessages.LambdasCapturingParameterPacksCannotBeConverted);
                return;
            }
            if (!StringScanner.StartsWithAt(captureItems[itemIndex], 0, '&', true))
            {
                ConversionWarnings.Add(WarningMessages.OnlyLambdasHavingAllLocalsPassedByReferenceCanBeConverted);
                return;
            }
        }
    }

    /// <summary>
    /// Deletes from openIndex through its matching closing bracket, inclusive.
    /// </summary>
    public static void RemoveLambdaParameterList(ref string line, int openIndex)
    {
        int closeIndex = BracketMatcher.FindClosingBracket(line, openIndex);
        line = line.Remove(openIndex, 1 + closeIndex - openIndex);
    }

    public static void RemoveLambdaReturnType(ref string line, int startIndex)
    {
        // Everything after the arrow up to the end of the line is treated as the return type.
        int arrowIndex = TokenSearch.IndexOfToken(line, "->", startIndex);
        if (arrowIndex > -1)
        {
            string returnType = line[(arrowIndex + "->".Length)..].Trim();
            if (TextUtilities.SubstringFrom(line, arrowIndex + "->".Length - 1, SubstringOptions.None).Trim() == returnType)
                line = line[..arrowIndex].TrimEnd();
        }
    }

    /// <summary>
    /// constexpr is accepted at the end of the line, as after mutable, or at the start. Only the
    /// start case moves later text, so only it shifts position left by the removed length.
    /// </summary>
    public static void CheckForAndRemoveConstexprLambda(ref string line, ref int position)
    {
        if (TokenSearch.EndsWithToken(line, "constexpr"))
        {
            ConversionWarnings.Add(WarningMessages.ConstexprLambda);
            line = line[..^"constexpr".Length].TrimEnd(); // Should only be the last thing in a mutable lambda.
            return;
        }

        if (StringScanner.StartsWithAt(line, 0, "constexpr ", true, true))
        {
            ConversionWarnings.Add(WarningMessages.ConstexprLambda);
            int constexprIndex = TokenSearch.IndexOfToken(line, "constexpr ");
            line = line.Remove(constexprIndex, "constexpr ".Length);
            position -= "constexpr ".Length;
        }
    }

    /// <summary>
    /// With captureStart 0, "[]&lt;typename T&gt;(T x)" becomes "[](T x)". The text from '&lt;' at
    /// 2 through '&gt;' at 13 is removed. If no matching '&gt;' is found, the line stays unchanged.
    /// </summary>
    public static void RemoveLambdaTemplate(ref string line, int captureStart)
    {
        int captureEnd = BracketMatcher.FindClosingBracket(line, captureStart); // For lambda template parameters.
        if (StringScanner.NextNonSpaceChar(line, captureEnd + 1) == '<')
        {
            int openAngle = line.IndexOf('<', captureEnd + 1);
            int closeAngle = BracketMatcher.FindClosingAngleBracket(line, openAngle);
            if (closeAngle > -1)
                line = line.Remove(openAngle, 1 + closeAngle - openAngle);
        }
    }
}
