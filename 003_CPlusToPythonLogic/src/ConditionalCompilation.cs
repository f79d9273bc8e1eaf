/// <summary>
/// Resolves preprocessor conditional blocks against two configured symbol lists by editing the
/// shared list of source lines in place. ProcessDefinedSymbols and
/// ProcessCopyWithoutConversionSymbols each recognise an #if/#elif line (VB #If/#ElseIf). They ask
/// EvaluateCondition whether any and whether all of the condition's symbols are in the
/// semicolon-separated setting. They then locate the block's #endif and any following #else/#elif
/// and overwrite chosen lines with the text "ignore", or prefix body lines with a comment marker
/// plus a fixed tag. RestoreCopyWithoutConversionLine strips a tag prefix from a line and splits
/// off its end-of-line comment.
/// </summary>
public static class ConditionalCompilation
{
    /// <summary>
    /// Tag written after CommentHandling.CommentMarker on each tagged body line;
    /// RestoreCopyWithoutConversionLine looks for it after CommentHandling.CommentedOutPrefix.
    /// </summary>
    private const string CopyWithoutConversionMarker = "VerbatimCopyWithoutConversion";

    /// <summary>
    /// Handles the directive at lines[index] against Options.GeneralSettings.PreprocessorSymbols.
    /// conditionIsTrue needs both flags from EvaluateCondition, but lines are rewritten whenever at
    /// least one symbol matches, even if conditionIsTrue ends false. An empty setting, or a line
    /// that is not an #if/#elif style directive, leaves the list untouched.
    /// </summary>
    public static void ProcessDefinedSymbols(string line, System.Collections.Generic.List<string> lines, int index, out bool conditionIsTrue)
    {
        conditionIsTrue = false;

        if (Options.GeneralSettings.PreprocessorSymbols.Length == 0)
        {
            return;
        }

        string trimmedText = line.Trim();

        bool isElseIf;
        if (ConverterLanguages.SourceIsVb)
        {
            if (CodeTextScanning.HasTokenAt(trimmedText, 0, "#ElseIf", false, false))
            {
                isElseIf = true;
            }
            else if (CodeTextScanning.HasTokenAt(trimmedText, 0, "#If", false, false))
            {
                isElseIf = false;
            }
            else
            {
                return;
            }
        }
        else
        {
            // "#ifdef" also passes the "#if" prefix test and "#elifdef" the "#elif" test, so C++
            // #ifdef lines count as opening directives and #elifdef lines as continuations.
            if (OrdinalStringExtensions.StartsWithExact(trimmedText, "#elif"))
            {
                isElseIf = true;
            }
            else if (OrdinalStringExtensions.StartsWithExact(trimmedText, "#if"))
            {
                isElseIf = false;
            }
            else
            {
                return;
            }
        }

        string[] arrSymbols = Options.GeneralSettings.PreprocessorSymbols.Split(';');

        // Symbols are compared by exact, case-sensitive equality. Example: setting "DEBUG;TRACE"
        // with "#if DEBUG || TRACE" gives both flags true; with only "DEBUG" set, anyMatched is
        // true, allMatched false and conditionIsTrue false, yet the block below is still
        // rewritten.
        EvaluateCondition(trimmedText, arrSymbols, out bool anyMatched, out bool allMatched);
        conditionIsTrue = anyMatched && allMatched;

        if (anyMatched)
        {
            int endIfIndex = ExpressionHelper.FindMatchingEndif(lines, index);

            // Without a matching #endif nothing is rewritten, though conditionIsTrue has already
            // been set.
            if (endIfIndex == -1)
            {
                return;
            }

            int nextStatementStartIndex;
            int nextStatementEndIndex;
            // The branch below treats nextStatementEndIndex > -1 as an #elif at that index and
            // otherwise uses nextStatementStartIndex as the #else line.
            if (ExpressionHelper.HasElseOrElif(lines, index + 1, out nextStatementStartIndex, out nextStatementEndIndex)) 
            {
                if (nextStatementEndIndex > -1) //is #ElseIf
                {
                    // A true opening #if turns the following #elif into an opening #if, so a later
                    // call on that line classifies it with isElseIf false rather than as a
                    // continuation.
                    if (!isElseIf && conditionIsTrue)
                    {
                        if (ConverterLanguages.SourceIsVb)
                        {
                            string nextStatement = lines[nextStatementEndIndex];
                            nextStatement = CodeTextScanning.ReplaceOutsideLiterals(nextStatement, "#ElseIf", "#If", false, false);
                            lines[nextStatementEndIndex] = nextStatement;
                        }
                        else 
                        {
                            lines[nextStatementEndIndex] = lines[nextStatementEndIndex].Replace("#elif", "#if");
                        }
                    }

                    // Only the lines strictly between the directive and the #elif become "ignore";
                    // the directive and the #elif line themselves keep their text.
                    for (int i = index + 1; i < nextStatementEndIndex; i++)
                    {
                        lines[i] = "ignore";
                    }
                    return;
                }
                else
                {
                    // For a true opening #if followed by #else, the #else and #endif lines become
                    // "ignore", as do the lines between the #if and the #else; the #else body
                    // stays in place.
                    if (!isElseIf && conditionIsTrue)
                    {
                        lines[endIfIndex] = "ignore";
                        lines[nextStatementStartIndex] = "ignore";
                    }

                    for (int i = index + 1; i < nextStatementStartIndex; i++)
                    {
                        lines[i] = "ignore";
                    }
                    return;
                }
            }
            else
            {
                // With no #else/#elif, an #elif reaching this point reports conditionIsTrue as
                // true on any single match, overriding the any-and-all result, and a true opening
                // #if also loses its #endif line.
                if (isElseIf)
                {
                    conditionIsTrue = true;
                }
                else if (conditionIsTrue)
                {
                    lines[endIfIndex] = "ignore";
                }

                for (int i = index + 1; i < endIfIndex; i++)
                {
                    lines[i] = "ignore";
                }
            }
        }
    }

    /// <summary>
    /// Recognises directives the same way as ProcessDefinedSymbols but checks
    /// CopyWithoutConversionSymbols. It tags the matched body lines for verbatim copying and blanks
    /// the following #else/#elif branches instead of blanking the body. conditionIsTrue is never
    /// true for an #elif here.
    /// </summary>
    public static void ProcessCopyWithoutConversionSymbols(string line, System.Collections.Generic.List<string> lines, int index, out bool conditionIsTrue)
    {
        conditionIsTrue = false;

        if (Options.GeneralSettings.CopyWithoutConversionSymbols.Length == 0)
        {
            return;
        }

        string trimmedText = line.Trim();

        bool isElseIf;
        if (ConverterLanguages.SourceIsVb)
        {
            if (CodeTextScanning.HasTokenAt(trimmedText, 0, "#ElseIf", false, false))
            {
                isElseIf = true;
            }
            else if (CodeTextScanning.HasTokenAt(trimmedText, 0, "#If", false, false))
            {
                isElseIf = false;
            }
            else
            {
                return;
            }
        }
        else
        {
            if (OrdinalStringExtensions.StartsWithExact(trimmedText, "#elif"))
            {
                isElseIf = true;
            }
            else if (OrdinalStringExtensions.StartsWithExact(trimmedText, "#if"))
            {
                isElseIf = false;
            }
            else
            {
                return;
            }
        }

        string[] arrSymbols = Options.GeneralSettings.CopyWithoutConversionSymbols.Split(';');

        EvaluateCondition(trimmedText, arrSymbols, out bool anyMatched, out bool allMatched);
        conditionIsTrue = !isElseIf && anyMatched && allMatched;

        if (anyMatched)
        {
            int endIfIndex = ExpressionHelper.FindMatchingEndif(lines, index);

            if (endIfIndex == -1)
            {
                return;
            }
             
            int nextStatementStartIndex;
            int nextStatementEndIndex;
            if (ExpressionHelper.HasElseOrElif(lines, index + 1, out nextStatementStartIndex, out nextStatementEndIndex))
            {
                if (nextStatementEndIndex > -1) //is #ElseIf
                {
                    int endIndex;
                    if (isElseIf)
                    {
                        endIndex = endIfIndex - 1;
                    }
                    else
                    {
                        endIndex = conditionIsTrue ? endIfIndex : endIfIndex - 1;
                    }

                    for (int i = nextStatementEndIndex; i <= endIndex; i++)
                    {
                        lines[i] = "ignore";
                    }

                    // Each body line is passed through CodeTextScanning.TrimLineEnd and prefixed
                    // with CommentHandling.CommentMarker plus the tag, so its text survives
                    // unconverted behind the marker.
                    for (int i = index + 1; i < nextStatementEndIndex; i++)
                    {
                        lines[i] = CommentHandling.CommentMarker + CopyWithoutConversionMarker + CodeTextScanning.TrimLineEnd(lines[i]);
                    }
                    return;
                }
                else
                {
                    int endIndex;
                    if (isElseIf)
                    {
                        endIndex = endIfIndex - 1;
                    }
                    else
                    {
                        endIndex = conditionIsTrue ? endIfIndex : endIfIndex - 1;
                    }
                    // Uses the same range rule as the #elif case, starting from the #else line.
                    for (int i = nextStatementStartIndex; i <= endIndex; i++)
                    {
                        lines[i] = "ignore";
                    }

                    for (int i = index + 1; i < nextStatementStartIndex; i++)
                    {
                        lines[i] = CommentHandling.CommentMarker + CopyWithoutConversionMarker + CodeTextScanning.TrimLineEnd(lines[i]);
                    }
                    return;
                }
            }
            else
            {
                // With no #else/#elif, only a true opening #if has its #endif blanked; the body is
                // tagged whatever the condition.
                if (!isElseIf && conditionIsTrue)
                {
                    lines[endIfIndex] = "ignore";
                }

                for (int i = index + 1; i < endIfIndex; i++)
                {
                    lines[i] = CommentHandling.CommentMarker + CopyWithoutConversionMarker + CodeTextScanning.TrimLineEnd(lines[i]);
                }
            }
        }
    }

    /// <summary>
    /// Sets anyMatched when at least one referenced symbol is in symbols and allMatched when every
    /// one is. Any '=' makes allMatched false from the start. Any '&amp;' (VB And/AndAlso) returns
    /// at once with anyMatched false, so conjunctions never match. VB and C# conditions are split
    /// into OR pieces; C++ conditions are read from #ifdef/#elifdef or from each "defined"
    /// occurrence.
    /// </summary>
    private static void EvaluateCondition(string statement, string[] symbols, out bool anyMatched, out bool allMatched)
    {
        anyMatched = false;
        allMatched = statement.IndexOf('=') == -1;

        if (ConverterLanguages.SourceIsVb)
        {
            if (CodeTextScanning.IndexOfWordInCode(statement, "And", 0, true) > -1 || CodeTextScanning.IndexOfWordInCode(statement, "AndAlso", 0, true) > -1)
            {
                return;
            }
        }
        else if (statement.IndexOf('&') > -1)
        {
            return;
        }

        if (ConverterLanguages.SourceIsVb || ConverterLanguages.SourceIsCSharp)
        {
            string statementWithoutIf = "";

            if (ConverterLanguages.SourceIsVb)
            {
                // In VB a trailing Then is dropped and Or/OrElse become "||", so the single '|'
                // split below serves both VB and C#.
                if (CodeTextScanning.HasTokenEndingAt(statement, statement.Length - 1, "Then", false, true))
                {
                    statement = statement.Substring(0, statement.Length - "Then".Length).TrimEnd();
                }

                statement = CodeTextScanning.ReplaceToken(statement, "Or", "||", true, true);
                statement = CodeTextScanning.ReplaceToken(statement, "OrElse", "||", true, true);

                if (CodeTextScanning.HasTokenAt(statement, 0, "#If", false, false))
                {
                    statementWithoutIf = statement.Substring("#If".Length).Trim();
                }
                else if (CodeTextScanning.HasTokenAt(statement, 0, "#ElseIf", false, false))
                {
                    statementWithoutIf = statement.Substring("#ElseIf".Length).Trim();
                }
                else
                {
                    return;
                }
            }
            else if (ConverterLanguages.SourceIsCSharp)
            {
                if (OrdinalStringExtensions.StartsWithExact(statement, "#if"))
                {
                    statementWithoutIf = statement.Substring("#if".Length).Trim();
                }
                else if (OrdinalStringExtensions.StartsWithExact(statement, "#elif"))
                {
                    statementWithoutIf = statement.Substring("#elif".Length).Trim();
                }
                else
                {
                    return;
                }
            }
            // Trimming spaces and stray '|' characters and skipping empty pieces lets "A || B"
            // compare as "A" and "B".
            System.Collections.Generic.List<string> lstOrSplit = CodeTextScanning.SplitAtTopLevel(statementWithoutIf, '|', false);
            for (int i = 0; i < lstOrSplit.Count; i++)
            {
                string orSplitStatement = lstOrSplit[i].Trim().Trim('|').Trim();
                if (orSplitStatement.Length > 0)
                {
                    bool found = false;
                    for (int j = 0; j < symbols.Length; j++)
                    {
                        if (orSplitStatement == symbols[j])
                        {
                            anyMatched = true;
                            found = true;
                            break;
                        }
                    }
                    // A missing symbol after a match fixes both flags, so the loop stops. A
                    // missing symbol before any match keeps scanning: with DEBUG set, "X || DEBUG"
                    // ends with anyMatched true and allMatched false.
                    if (!found)
                    {
                        allMatched = false;
                        if (anyMatched)
                        {
                            break;
                        }
                    }
                }
            }
        }

        if (ConverterLanguages.SourceIsCpp)
        {
            if (OrdinalStringExtensions.StartsWithExact(statement, "#ifdef"))
            {
                // The symbol is the text after "#ifdef " trimmed; a match sets only anyMatched,
                // and allMatched keeps its '='-based value.
                string symbol = statement.Substring("#ifdef ".Length).Trim();
                for (int i = 0; i < symbols.Length; i++)
                {
                    if (symbol == symbols[i])
                    {
                        anyMatched = true;
                        return;
                    }
                }
                return;
            }
            else if (OrdinalStringExtensions.StartsWithExact(statement, "#elifdef"))
            {
                string symbol = statement.Substring("#elifdef ".Length).Trim();
                for (int i = 0; i < symbols.Length; i++)
                {
                    if (symbol == symbols[i])
                    {
                        anyMatched = true;
                        return;
                    }
                }
                return;
            }

            // Each whole-word "defined" is examined in turn, with index + 1 resuming after the
            // previous hit. A preceding '!' counts as an unmatched symbol. AppCore.CancelFlag ends
            // the scan early.
            int index = -1;
            while ((index = CodeTextScanning.IndexOfWordInCode(statement, "defined", index + 1, true)) > -1)
            {
                if (AppCore.CancelFlag)
                {
                    return;
                }

                if (CodeTextScanning.PreviousNonSpaceCharacter(statement, index - 1) == '!')
                {
                    allMatched = false;
                    if (anyMatched)
                    {
                        return;
                    }
                }
                else
                {
                    string symbol = "";
                    // For defined(NAME) the text inside the parentheses is taken, and the variable
                    // holds the index of the opening '('. For defined NAME the identifier after
                    // the keyword is read. An empty symbol ends evaluation with allMatched false.
                    if (CodeTextScanning.NextNonSpaceCharacter(statement, index + "defined".Length) == '(')
                    {
                        int closeParenIndex = statement.IndexOf('(', index + "defined".Length);
                        symbol = BracketMatching.TextInsideBrackets(statement, closeParenIndex);

                    }
                    else
                    {
                        symbol = IdentifierScanner.ReadSimpleIdentifier(statement, index + "defined".Length);

                    }
                    if (symbol.Length > 0)
                    {
                        bool found = false;
                        for (int j = 0; j < symbols.Length; j++)
                        {
                            if (symbol == symbols[j])
                            {
                                anyMatched = true;
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            allMatched = false;
                            if (anyMatched)
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        allMatched = false;
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// When copy-without-conversion symbols are configured and the line, after leading whitespace,
    /// starts with CommentedOutPrefix plus the tag, removes every occurrence of that prefix from
    /// the line. It then lets ExtractEndOfLineComment move any end-of-line comment into comment.
    /// </summary>
    public static void RestoreCopyWithoutConversionLine(ref string line, ref string comment)
    {
        if (Options.GeneralSettings.CopyWithoutConversionSymbols.Length == 0)
        {
            return;
        }

        if (OrdinalStringExtensions.StartsWithExact(line.TrimStart(), CommentHandling.CommentedOutPrefix + CopyWithoutConversionMarker))
        {
            line = line.Replace(CommentHandling.CommentedOutPrefix + CopyWithoutConversionMarker, "");
            CommentHandling.ExtractEndOfLineComment(ref line, out comment);
        }
    }
}
