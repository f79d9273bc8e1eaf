/*
 * Converts the already processed C++ text into Python one line at a time and builds the final
 * output string. Execute splits the code into lines and walks them, sending each non-comment line
 * through a fixed chain of converters: library calls, types, operators, declarations, keywords,
 * lambdas and casts. Comment lines only have their marker turned into '#'. Messages gathered for a
 * line are flushed into the output before that line is written, and an exception on a line appends
 * an error and moves on rather than ending the pass. After the loop the result is cleaned, then
 * prefixed with the collected import header and, in limited mode, a notice, while
 * ConvertRawStrings turns temporary raw-string markers into triple-quoted Python literals.
 */
using System;
using System.Collections.Generic;
using System.Text;

public static class FinalPass
{
    /// <summary>
    /// Marker that sits right after an opening quote to flag a raw string literal;
    /// ConvertRawStrings searches for a quote followed by this tag and takes the literal's content
    /// up to the close tag.
    /// </summary>
    private const string TEMP_RAW_STRING_OPEN_TAG = "DorbevoTempRawStringOpenTag";
    private const string TEMP_RAW_STRING_CLOSE_TAG = "DorbevoTempRawStringCloseTag";

    /// <summary>
    /// Returns "" when cancellation is requested. ignoreLineLimit skips the limited-edition line
    /// count.
    /// </summary>
    public static string Execute(string code, string fileName, bool ignoreLineLimit = false)
    {
        // The start tick is used only for the trace timing written after the loop.
        int startTime = Environment.TickCount;

        StringBuilder output = new StringBuilder(code.Length);
        List<string> lines = TextUtil.SplitLines(code);
        Translator.RemoveWrappedPortions(lines); // the headers' process-only blocks were read by the passes, not written

        int lineCount = 0;
        // currentIndex is reset to lineIndex on every iteration, so a converter that moves it
        // through ref does not change which line this loop reads next. Converters instead affect
        // later lines by rewriting or inserting entries in lines.
        int currentIndex = -1;
        bool tracing = TraceLog.LogPasses;

        int lineIndex = -1;
        // lines.Count is re-read on every pass, so lines inserted during the loop, such as those
        // added for stream output, are processed too.
        while (lineIndex < lines.Count - 1)
        {
            if (AppCore.CancelRequested)
            {
                // Cancelling discards everything converted so far.
                return "";
            }
            if (lineIndex < lines.Count - 1)
            {
                lineIndex++;
                currentIndex = lineIndex;
            }
            string line = lines[lineIndex];
            // Lines that earlier steps replaced with "ignore" produce no output at all.
            if (!(line == "ignore"))
            {
                if (tracing)
                {
                    TraceLog.LogConvertedLine(line, "FinalPass.Execute", fileName, false);
                }

                // Clears the per-line messages so warnings from the previous line are not flushed
                // with this one.
                ConversionMessages.ClearLine();

                // Holds trailing comment text that has been split off the line. It is appended
                // after the converted code as a formatted '#' comment.
                string comment = "";
                try
                {
                    bool isComment = false;

                    if (!string.IsNullOrWhiteSpace(line))
                    {
                        ConversionState.CurrentLine = line;
                        bool finalized = false;
                        // A line of one visible character skips every converter and is only
                        // trimmed and styled further down.
                        if (line.Trim().Length > 1)
                        {
                            if (!ConversionState.IsSnippet)
                            {
                                // When TryConvert returns true, the method line has been dealt
                                // with and nothing is appended for it here.
                                if (MethodConverter.TryConvert(ref line, lines, ref currentIndex, out bool implementationNotFound))
                                {
                                    continue;
                                }
                                // A method without a found implementation gets a warning and is
                                // trimmed. finalized then skips all further conversion and the
                                // style step.
                                if (implementationNotFound)
                                {
                                    ConversionMessages.AddWarning(ConverterText.MethodImplementationNotFound);
                                    ConversionMessages.FlushTo(output);
                                    line = TextUtil.TrimLine(line);
                                    finalized = true;
                                }
                            }
                            if (!finalized)
                            {
                                // For a comment line, SplitComment moves its text into comment.
                                // Only the first "//" left in the line becomes '#', and none of
                                // the code converters run.
                                if (TextUtil.HasCharAt(line, 0, CommentHandler.CommentChar, true, true))
                                {
                                    isComment = true;
                                    CommentConverter.SplitComment(ref line, ref comment);

                                    line = TextUtil.ReplaceFirst(line, "//", "#", false, true);

                                    line = Options.Style.FormatComment(line);
                                }
                                else
                                {
                                    // Only counted, non-comment lines advance lineCount. When the
                                    // limit is reached, a notice is appended and the loop ends;
                                    // the remaining lines are dropped, but cleaning and the header
                                    // still apply.
                                    if (!ignoreLineLimit && ConversionState.IsLimitedEdition)
                                    {
                                        if (AppCore.LineLimitReached(lineCount = lineCount + 1))
                                        {
                                            AppCore.AppendLineLimitNotice(output);
                                            break;
                                        }
                                    }

                                    // The trailing comment is removed before conversion so the
                                    // converters never rewrite comment text.
                                    CommentHandler.ExtractComment(ref line, out comment);
                                    ConversionState.CurrentCode = line;
                                    // Removes the whitespace before the first "<<" after a leading
                                    // cout or wcout, with or without std::, so "  std::cout << x"
                                    // becomes "  std::cout<< x". Only the copy passed to the
                                    // stream converter changes.
                                    string streamLine = System.Text.RegularExpressions.Regex.Replace(line, @"^(\s*(?:std::)?w?cout)\s*<<", "$1<<");
                                    // Saved so the number of lines the stream converter inserted
                                    // can be computed as lines.Count - lineTotal.
                                    int lineTotal = lines.Count;
                                    CPlusToPythonLogic.HelperFunctions.BCLFunctions.CInputOutputFunctions.TraceAndDebugConversion(ref streamLine, new StringBuilder(), lines, currentIndex, false, out bool isCout);
                                    // For stream output, each line from currentIndex+1 up to the
                                    // added count gets the original indentation prefixed, and the
                                    // comment goes on the last of them. For example, with
                                    // lineTotal 10 and 12 lines afterwards, lines currentIndex+1
                                    // and currentIndex+2 are indented. continue leaves the later
                                    // lines to be converted by the loop.
                                    if (isCout)
                                    {
                                        for (int printIndex = currentIndex + 1; printIndex <= currentIndex + lines.Count - lineTotal; printIndex++)
                                            lines[printIndex] = line.Substring(0, line.Length - line.TrimStart().Length) + lines[printIndex];
                                        if (comment.Length > 0)
                                            lines[currentIndex + lines.Count - lineTotal] += " //" + comment;
                                        continue;
                                    }
                                    // sizeof only raises a warning; the expression is left as it
                                    // is.
                                    if (TextUtil.IndexOfWord(line, "sizeof", 0, true) > -1)
                                    {
                                        ConversionMessages.AddWarning(ConverterText.NoEquivalentToSizeOf);
                                    }

                                    // The removed modifier is dropped wherever it is followed by a
                                    // space. The optional modifier is dropped only if it occurs as
                                    // a word.
                                    line = TextUtil.ReplaceAll(line, Keywords.RemovedModifier + " ", "", false, true);
                                    if (TextUtil.IndexOfWord(line, Keywords.OptionalModifier, 0, true) > -1)
                                    {
                                        line = TextUtil.ReplaceAll(line, Keywords.OptionalModifier + " ", "", false, true);
                                    }

                                    // Each converter rewrites line in place, so every step sees
                                    // the result of the steps before it; any python_print left
                                    // after them is renamed to print.
                                    PostProcessor.ConvertLibraryMembers(ref line);
                                    StandardLibraryConverter.ConvertStringConversionFunctions(ref line);
                                    StandardLibraryConverter.ConvertMathFunctions(ref line);
                                    StandardLibraryConverter.ConvertCStdLibFunctions(ref line, new ImportTracker());
                                    StandardLibraryConverter.ConvertCStringFunctions(ref line, UsingDirectives.IsStdImported(""));
                                    StandardLibraryConverter.ConvertMakePair(ref line);
                                    StandardLibraryConverter.ConvertGetline(ref line);
                                    StandardLibraryConverter.ConvertStdioFunctions(ref line, lines, ref currentIndex, true, out _);
                                    line = TextUtil.ReplaceAll(line, "python_print", "print", true, true);
                                    CPlusToPythonLogic.CPlusRules.ConvertOtherKeywords(ref line, false);
                                    ArrayConversion.ConvertPointerArrays(ref line);
                                    TypeConverter.ConvertTypes(ref line);
                                    CPlusPlusToCSharpConvert.CppToCSharpSearchAndReplace.CorrectPrimitivePointerToMemberDereferenceCasesInExpression(ref line);
                                    OperatorConverter.ConvertOperators(ref line);
                                    DeclarationConverter.ConvertLine(ref line);
                                    NumericLiterals.RemoveSuffixes(ref line);

                                    // throw becomes raise only when the statement begins with it.
                                    if (StringOps.StartsWithWord(line.TrimStart(), "throw "))
                                    {
                                        line = TextUtil.ReplaceAll(line, "throw", "raise", true, true);
                                    }
                                    // Python spellings for literals and this. The None comparisons
                                    // then become identity tests, and both the spaced and unspaced
                                    // '==' forms are covered, so "p== null" ends as "p is None".
                                    line = TextUtil.ReplaceAll(line, "true", "True", true, true);
                                    line = TextUtil.ReplaceAll(line, "false", "False", true, true);
                                    line = TextUtil.ReplaceAll(line, "this", "self", true, true);
                                    line = TextUtil.ReplaceAll(line, "null", "None", true, true);
                                    line = TextUtil.ReplaceAll(line, " == None", " is None", true, true);
                                    line = TextUtil.ReplaceAll(line, "== None", " is None", true, true);
                                    line = TextUtil.ReplaceAll(line, " != None", " is not None", true, true);
                                    line = TextUtil.ReplaceAll(line, "!= None", " is not None", true, true);

                                    // A base constructor call becomes a super().__init__ call.
                                    line = TextUtil.ReplaceAll(line, "base(", "super().__init__(", true, true);

                                    // Remaining base keywords followed directly by '.' are
                                    // rewritten by what follows the member name. A method call
                                    // such as base.Run() becomes super().Run(), and a member
                                    // access such as base.count becomes self.count. Each search
                                    // restarts one character past the last hit.
                                    int baseIndex = -1;
                                    while ((baseIndex = TextUtil.IndexOfWord(line, Keywords.BaseKeyword, baseIndex + 1, true)) > -1)
                                    {
                                        if (baseIndex + Keywords.BaseKeyword.Length < line.Length && line[baseIndex + Keywords.BaseKeyword.Length] == '.')
                                        {
                                            int memberStart = baseIndex + Keywords.BaseKeyword.Length + 1;
                                            string memberName = IdentifierParser.ReadIdentifier(line.Substring(memberStart), 0);

                                            if (TextUtil.NextNonSpaceChar(line, memberStart + memberName.Length) == '(')
                                            {
                                                line = StringOps.ReplaceRange(line, baseIndex, Keywords.BaseKeyword.Length, "super()");
                                            }
                                            else
                                            {
                                                line = StringOps.ReplaceRange(line, baseIndex, Keywords.BaseKeyword.Length, "self");
                                            }
                                        }
                                    }

                                    CallConverter.ConvertCalls(ref line);

                                    StatementConverter.ConvertStatement(ref line);

                                    // Rewrites each "=>" into a Python lambda, skipping any that
                                    // follows '<'. A parenthesised parameter list keeps each
                                    // parameter's name and default and drops the type, so "b = 2"
                                    // splits at '=' and is rejoined as "b = 2". Empty parentheses
                                    // give "lambda :", and a bare "x =>" becomes "lambda x :".
                                    int arrowIndex = -1;
                                    while ((arrowIndex = TextUtil.IndexOfCode(line, "=>", arrowIndex + 1, true)) > -1)
                                    {
                                        if (AppCore.CancelRequested)
                                        {
                                            break;
                                        }
                                        if (arrowIndex > 0 && line[arrowIndex - 1] == '<')
                                        {
                                            continue;
                                        }
                                        if (TextUtil.PreviousNonSpaceChar(line, arrowIndex - 1) == ')')
                                        {
                                            // closeParen is the ')' that PreviousNonSpaceChar
                                            // found. If no matching '(' is found, the arrow is
                                            // left unchanged.
                                            int closeParen = line.LastIndexOf(')', arrowIndex - 1);
                                            int openParen = BracketMatcher.FindOpening(line, closeParen);
                                            if (openParen > -1)
                                            {
                                                string parameterText = BracketMatcher.GetInner(line, openParen, closeParen);
                                                if (parameterText.Length > 0)
                                                {
                                                    string parameters = "";
                                                    List<string> parts = TextUtil.SplitTopLevel(parameterText, ',', false);
                                                    for (int partIndex = 0; partIndex < parts.Count; partIndex++)
                                                    {
                                                        if (partIndex > 0)
                                                        {
                                                            parameters += ", ";
                                                        }
                                                        string part = parts[partIndex].Trim();
                                                        string name, defaultValue;
                                                        int equalsIndex = part.IndexOf('=');
                                                        if (equalsIndex > -1)
                                                        {
                                                            defaultValue = part.Substring(equalsIndex + 1).TrimStart();
                                                            part = part.Substring(0, equalsIndex).TrimEnd();
                                                        }
                                                        else
                                                        {
                                                            defaultValue = "";
                                                        }
                                                        if (part.Contains(' '))
                                                        {
                                                            // When the part contains a space, the name is the
                                                            // word GetWord returns for index -1, which drops the
                                                            // type.
                                                            name = IdentifierParser.GetWord(part, -1);
                                                        }
                                                        else
                                                        {
                                                            name = part;
                                                        }
                                                        if (defaultValue.Length > 0)
                                                        {
                                                            parameters += (name + " = " + defaultValue);
                                                        }
                                                        else
                                                        {
                                                            parameters += name;
                                                        }
                                                    }
                                                    // Replaces the span from '(' through "=>" with the
                                                    // lambda header.
                                                    line = StringOps.ReplaceRange(line, openParen, arrowIndex + "=>".Length - openParen, "lambda " + parameters + " :");
                                                }
                                                else
                                                {
                                                    line = StringOps.ReplaceRange(line, openParen, arrowIndex + "=>".Length - openParen, "lambda :");
                                                }
                                            }
                                        }
                                        else
                                        {
                                            string identifier = IdentifierParser.GetIdentifierBefore(line, arrowIndex - 1);
                                            if (identifier.Length > 0)
                                            {
                                                int identifierStart = StringOps.FindText(line, identifier, arrowIndex - 1);
                                                line = StringOps.ReplaceRange(line, identifierStart, arrowIndex + "=>".Length - identifierStart, "lambda " + identifier + " :");
                                            }
                                        }
                                    }

                                    // The "-:>" marker becomes "->" only when type hints are
                                    // enabled; otherwise it is left untouched here.
                                    if (Options.Style.UseTypeHints)
                                    {
                                        int hintIndex = StringOps.FindText(line, "-:>");
                                        if (hintIndex > -1)
                                        {
                                            line = StringOps.ReplaceRange(line, hintIndex, "-:>".Length, "->");
                                        }
                                    }

                                    PostProcessor.FixOperators(ref line);
                                    PostProcessor.FixMemberCalls(ref line);

                                    PostProcessor.FixCollections(ref line);

                                    CastConversion.ConvertDynamicCasts(ref line);
                                    CastConverter.RemoveCasts(ref line);

                                    // When a block start is handled, together with its comment,
                                    // this loop appends nothing for the line.
                                    if (StatementConverter.TryHandleBlockStart(line, lines, ref currentIndex, comment))
                                    {
                                        continue;
                                    }

                                    PostProcessor.FixIncrements(ref line);
                                    PostProcessor.FixConditions(ref line);

                                    // Flushing at this point places any warnings for the line
                                    // ahead of its code in the output.
                                    ConversionMessages.FlushTo(output);
                                }
                            }
                        }
                        // Finalized lines were already trimmed. Comment lines are trimmed but skip
                        // Apply, because FormatComment has already styled them.
                        if (!finalized)
                        {
                            line = TextUtil.TrimLine(line);
                            if (!isComment)
                            {
                                Options.Style.Apply(ref line);
                            }
                        }
                    }
                    // The length check passes over lines too short to contain the global-scope
                    // prefix before that prefix is replaced with "Globals.".
                    if (line.IndexOf('.') > -1 && line.Length > "DorbevoGlobalScope".Length)
                    {
                        line = TextUtil.ReplaceAll(line, "DorbevoGlobalScope.", "Globals.", true, true);
                    }

                    if (!isComment)
                    {
                        // Imports are gathered only from code lines, and the call may rewrite the
                        // line.
                        Options.Imports.CollectFromLine(ref line, lines, lineIndex);
                    }
                    ConvertRawStrings(ref line);
                    // Lines are joined with CRLF and no separator comes before the first. Blank
                    // lines are written as well.
                    if (output.Length == 0)
                    {
                        output.Append(line);
                    }
                    else
                    {
                        output.Append("\r\n" + line);
                    }
                    if (comment.Length > 0)
                    {
                        output.Append(" " + Options.Style.FormatComment("#" + comment));
                    }
                }
                catch
                {
                    // An exception skips the rest of this line's steps and appends an error
                    // message, then the loop goes on with the next line.
                    ConversionMessages.AppendError(output);
                }
            }
        }
        // Clears the shared current line so later code does not see the last converted line.
        ConversionState.CurrentLine = "";
        if (tracing)
        {
            TraceLog.LogPassTime(fileName, Environment.TickCount - startTime, "FP");
        }

        string result = output.ToString();

        OutputCleaner.Clean(ref result);

        // The import header and the limited-edition notice are added only for whole files, not
        // snippets, and the notice also needs a non-blank result.
        if (!ConversionState.IsSnippet && Options.Imports.Header.Length > 0)
        {
            result = Options.Imports.Header + result;
        }
        if (ConversionState.IsLimitedEdition && !ConversionState.IsSnippet && !string.IsNullOrWhiteSpace(result))
        {
            return AppCore.LimitedEditionNotice + result;
        }
        else
        {
            return result;
        }
    }

    /// <summary>
    /// For each quote directly followed by the open tag, the text up to the close tag has its
    /// placeholder tokens turned into \", \\ and CRLF. The span from the opening quote to the next
    /// quote after the close tag is replaced by the content wrapped in triple quotes. The method
    /// stops if either the close tag or the closing quote is missing.
    /// </summary>
    private static void ConvertRawStrings(ref string line)
    {
        int openIndex = -1;
        // Each search starts one character past the last opening; the replacement begins with
        // triple quotes rather than the tag, so it is not matched again.
        while ((openIndex = StringOps.IndexOfText(line, "\"" + TEMP_RAW_STRING_OPEN_TAG, openIndex + 1)) > -1)
        {
            if (AppCore.CancelRequested)
            {
                return;
            }
            int closeIndex = StringOps.IndexOfText(line, TEMP_RAW_STRING_CLOSE_TAG, openIndex + TEMP_RAW_STRING_OPEN_TAG.Length);
            if (closeIndex == -1)
            {
                break;
            }
            int quoteIndex = StringOps.IndexOfText(line, "\"", closeIndex);
            if (quoteIndex == -1)
            {
                break;
            }
            int contentStart = openIndex + "\"".Length + TEMP_RAW_STRING_OPEN_TAG.Length;
            string content = line.Substring(contentStart, closeIndex - contentStart);
            content = content.Replace("DorbevoTempRawStringDoubleQuote", "\\\"");
            content = content.Replace("DorbevoTempRawStringBackslash", "\\\\");
            content = content.Replace("DorbevoTempRawStringStringLiteralLineJoin", "\r\n");
            line = StringOps.ReplaceRange(line, openIndex, 1 + quoteIndex - openIndex, "\"\"\"" + content + "\"\"\"");
        }
    }
}
