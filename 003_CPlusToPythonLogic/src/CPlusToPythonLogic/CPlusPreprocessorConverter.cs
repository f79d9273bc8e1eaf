/*
 * Rewrites C++ source line by line into a more C#-like form ahead of later conversion passes.
 * ConvertPreprocessorStatements splits the code into a list of lines and walks it with a counter.
 * Each line goes through a long fixed sequence of text rewrites, warnings and helper calls, then
 * is appended to a StringBuilder with CRLF separators. Helpers may look ahead in the same list,
 * insert new lines, or overwrite later entries with the text "ignore", which the walk then skips,
 * so the list is shared, mutable state for the whole pass. The HasConstant flag carries state from
 * a tentative constant block to its closing brace, while ConvertParenthesizedArrayTypes pulls
 * array bounds out of parenthesized declarators.
 */
namespace CPlusToPythonLogic;

using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;

public static partial class CPlusPreprocessorConverter
{
    /// <summary>
    /// Marks every line after endifIndex as "ignore" until it reaches a line whose text, with
    /// trailing zero-width spaces trimmed, ends with ProcessOnlyEndText. That matching line is
    /// kept. When a match is found, a warning is recorded at index j + 1 and four comment lines are
    /// inserted at j + 2 through j + 5 to quote the start of statement. If no line matches, every
    /// remaining line becomes "ignore" and no warning or note is added.
    /// </summary>
    private static void ProcessEOLPreprocessorInRemainder(string statement, List<string> Lines, int endifIndex)
    {
        for (int j = endifIndex + 1; j < Lines.Count; j++)
        {
            if (TextHelper.EndsWith(Lines[j].TrimEnd(Conversion.ZeroWidthSpace), ProcessOnlyEndText))
            {
                ConversionState.AddWarning(Lines, j + 1, WarningDefinitions.StatementInterruptedByPreprocessor);

                // Leading indentation is removed so the quoted excerpt begins with code rather
                // than white space.
                statement = statement.TrimStart();
                Lines.Insert(j + 2, CommentHelper.CSharpMarker + @" The original statement from the file starts with:");
                // The excerpt is capped at 100 characters: a 40-character statement is quoted
                // whole, while a 250-character one is cut to its first 100.
                Lines.Insert(j + 3, CommentHelper.CSharpMarker + Constants.Space + statement.Substring(0, statement.Length < 100 ? statement.Length : 100));
                Lines.Insert(j + 4, CommentHelper.CSharpMarker + @" Preprocessor-interrupted statements cannot be handled by this converter.");
                Lines.Insert(j + 5, CommentHelper.CSharpMarker + @" The remainder of the header file is ignored.");

                // Stopping here leaves the matching line and everything after it untouched.
                break;
            }

            // Each scanned line before the match is overwritten, so the main loop's "ignore" check
            // drops it from the output.
            Lines[j] = "ignore";
        }
    }

    /// <summary>
    /// Returns the converted code as one string, or an empty string if AppCore.BreakAllActivity is
    /// seen at the start of a line or inside any of the scanning loops. Only lines that reach the
    /// end of the try block are appended. Any continue inside the try drops the current line from
    /// the output, which is how removed constructs disappear.
    /// </summary>
    public static string ConvertPreprocessorStatements(string code, string processId)
    {
        // Start tick for the optional timing record written at the end. Environment.TickCount
        // counts milliseconds.
        var t1 = Environment.TickCount;

        // The walk both reads and changes Lines: helpers insert entries into it and overwrite
        // entries with "ignore".
        var Lines = Conversion.GetLinesFromCode(code);

        // Set when a line is taken as the start of a tentative integer constant definition, and
        // cleared by the next line that is only "}" or "};". While it is set, constant detection
        // and the operator [] call rewrite are skipped.
        bool HasConstant = false;
        // Capacity is sized to the input because the output is roughly the same length.
        var programLines = new StringBuilder(code.Length);
        string statement = "";
        string lineComment = "";
        // Starts at -1 because the counter is incremented as the first step inside the try. This
        // way both continue statements and caught exceptions still move on to the next line.
        int lineCtr = -1;
        bool isTiming = StopWatchCPlusToCSharp.TimingEnabled;
        // Lines.Count is re-read on every pass, so lines inserted during the walk, such as the
        // expanded constexpr lines, are also visited.
        while (lineCtr < Lines.Count - 1)
        {
            if (AppCore.BreakAllActivity)
            {
                return ""; // Cancel the process
            }

            ConversionState.StopCancelPoint();

            try
            {
                lineCtr++;
                // A copy of the counter. It is later passed by ref to the lambda converter, so
                // whatever that helper does to it does not move lineCtr.
                int lineIndex = lineCtr;
                statement = Lines[lineCtr];
                // Lines that helpers overwrote earlier in the pass are dropped here, before timing
                // or output.
                if (statement == "ignore")
                {
                    continue;
                }

                if (isTiming)
                {
                    StopWatchCPlusToCSharp.NoteStatementToProcess(statement, "CleanupPassTwo", processId, false);
                }

                // Blank lines and lines that already start with the C# comment marker skip all
                // rewriting and go straight to the output.
                if (!String.IsNullOrWhiteSpace(statement) && !Conversion.StartsWith(statement, 0, 
                    CommentHelper.CSharpMarker, true))
                {
                    lineComment = "";
                    // The same-line comment is moved into lineComment so the rewrites only see
                    // code. It is reattached after the converted statement when the line is
                    // appended.
                    CommentHelper.RemoveSameLineComment(ref statement, out lineComment);

                    // Lines holding only an opening brace pass through unchanged.
                    if (statement.Trim() == "{")
                    {
                        // An opening brace is kept as it is.
                    }
                    else if (statement.Trim() == "}" || statement.Trim() == "};")
                    {
                        // A closing brace line ends any tentative constant block begun on an
                        // earlier line.
                        if (HasConstant)
                        {
                            HasConstant = false;
                        }
                    }
                    else
                    {
                        // Both are set to the raw statement before any rewrite.
                        // CurrentStatementOriginal is what the catch block writes out if a later
                        // step throws.
                        CSharpConverter.CurrentStatementOriginal = statement;
                        CSharpConverter.CurrentStatementConverted = statement;

                        // C# preprocessor directives should be kept.
                        if (statement.TrimStart()[0] == '#')
                        {
                            // Among directive lines, only a lone "#" is handled specially. Every
                            // other line starting with '#' skips all rewrites and goes to the
                            // output as it is.
                            if (statement.Trim() == "#")
                            {
                                if (lineComment.Length > 0)
                                {
                                    // A lone "#" line is dropped, but its same-line comment, if
                                    // any, is kept as a separate comment line.
                                    programLines.Append("\r\n" + CommentHelper.CSharpMarker + lineComment);
                                    lineComment = "";
                                }

                                continue; // Ignore lines that contain only the character "#".
                            }
                        }
                        else
                        {
                            // Token-pasting markers are removed repeatedly, so "a####b" becomes
                            // "ab".
                            statement = Conversion.ReplaceRepeatedly(statement, "##", "", true, true);

                            // Type traits are converted only when the PlatformIndependentOnly
                            // option is off.
                            if (!ConversionOptions.PlatformIndependentOnly)
                            {
                                CPlusConstantExpressionConverter.ConvertTypeTraitsToPlatformIndependent(ref statement);
                            }

                            if (Conversion.IndexOfTextSection(statement, "if constexpr", 0) > -1)
                            {
                                ConversionState.RecordNotIdiomatic(WarningDefinitions.IfConstexpr);
                                // A warning is recorded for every match, but the text is rewritten
                                // only where "(" follows "constexpr" directly.
                                statement = Conversion.ReplaceEntireWords(statement, "if constexpr(", "if (", false, true);
                            }

                            if (Conversion.IndexOfOutsideLiterals(statement, "<=>", 0, true) > -1)
                            {
                                // The three-way comparison operator is only warned about; its text
                                // is left as it is.
                                ConversionState.RecordNotIdiomatic(WarningDefinitions.SpaceshipOperator);
                            }

                            // Module declarations and export-using lines are dropped from the
                            // output entirely.
                            if (Conversion.StartsWith(statement, 0, "export module ", true))
                            {
                                continue;
                            }

                            if (Conversion.StartsWith(statement, 0, "export using ", true))
                            {
                                continue;
                            }

                            if (Conversion.StartsWith(statement, 0, "export class ", true)
                                && statement.EndsWith(Constants.Semicolon))
                            {
                                // Only a declaration ending in a semicolon is rewritten, for
                                // example "export class Foo;" becomes "class Foo;". A class with a
                                // body keeps its export keyword here.
                                statement = Conversion.ReplaceEntireWords(statement, "export class ", "class ", false, true);
                            }

                            if (Conversion.StartsWith(statement, 0, "export namespace ", true))
                            {
                                // "export namespace N {" becomes "namespace N {".
                                statement = Conversion.ReplaceEntireWords(statement, "export ", "", false, true);
                            }

                            // A line holding nothing but "export" is dropped.
                            if (statement.TrimStart() == "export")
                            {
                                continue;
                            }

                            if (Conversion.IndexOfTextSection(statement, "co_await", 0) > -1
                                || Conversion.IndexOfTextSection(statement, "co_return", 0) > -1
                                || Conversion.IndexOfTextSection(statement, "co_yield", 0) > -1)
                            {
                                // Any coroutine keyword comments out the whole line. Because all
                                // remaining rewrites sit in the else branch, they are skipped for
                                // it.
                                statement = CommentHelper.CommentOut(statement);
                                ConversionState.RecordNotIdiomatic(WarningDefinitions.CPlus20Coroutines);
                            }
                            else
                            {
                                if (Conversion.StartsWith(statement, 0, "(void)", true))
                                {
                                    // A leading void cast is removed while indentation is kept, so
                                    // "    (void)foo();" becomes "    foo();".
                                    statement = Conversion.GetLeadingWhiteSpace(statement) +
                                        statement.TrimStart().Substring("(void)".Length);
                                }

                                if (Conversion.StartsWith(statement, 0, "using namespace ", true))
                                {
                                    // Takes the name after the keyword, with trailing semicolons
                                    // and spaces trimmed, so "using namespace std;" yields "std".
                                    string nameSpaceName 
                                        = statement.TrimStart().Substring("using namespace ".Length).TrimEnd(';', ' ');

                                    // Only the flag is set here; the using line itself still goes
                                    // to the output.
                                    if (nameSpaceName == "std")
                                    {
                                        // This one isn't needed inside methods.
                                        UsingNamespaceStdFound = true;
                                    }

                                    if (nameSpaceName == "Platform")
                                    {
                                        // This one is not relevant in standard C#. It is used in UWP C# code.
                                        continue;
                                    }

                                    // The colon test is a cheap guard before comparing against the
                                    // five qualified names. A match drops the line.
                                    if (nameSpaceName.IndexOf(':') > -1)
                                    {
                                        if (nameSpaceName == "Windows::Foundation"
                                            || nameSpaceName == "Windows::Foundation::Collections"
                                            || nameSpaceName == "Windows::Foundation::Metadata"
                                            || nameSpaceName == "Windows::UI::Xaml::Data"
                                            || nameSpaceName == "Windows::UI::Xaml::Interop")
                                        {
                                            // These are unnecessary for converted C# code.
                                            continue;
                                        }
                                    }
                                }

                                // Evaluated for every statement that gets this far. The out index
                                // is the line this check reports as the closing brace, and
                                // GetEnumEndLine uses it below.
                                bool isEnum = CPlusToCSharpDataTypes.IsEnum(statement, Lines, lineCtr, out int enumClosingBraceCodeIndex);

                                // See if this is a tentative constant definition that needs to be cleaned up.

                                if (isEnum && CPlusToCSharpPreprocessorHelper.CanBeEnumConstantDefinition(statement))
                                {
                                    // When the line also contains the struct or union keyword, the
                                    // Constant keyword and its following space are removed, and
                                    // the line goes on through the remaining rewrites.
                                    if (Conversion.IndexOfTextSection(statement, CSharpSyntax.Structure, 0) > -1 
                                        || Conversion.IndexOfTextSection(statement, CSharpSyntax.Union, 0) > -1)
                                    {
                                        statement = Conversion.ReplaceEntireWords(statement, CSharpSyntax.Constant + " ", "", false, true);
                                    }
                                    else
                                    {
                                        // Otherwise the end line after the reported closing brace
                                        // is looked up. If it is found, the closing-brace line and
                                        // the end line become "ignore" and the current line is
                                        // dropped. Lines between them stay in place and are
                                        // processed on their own later.
                                        int someextraline = CPlusToCSharpDataTypes.GetEnumEndLine(Lines, enumClosingBraceCodeIndex);
                                        if (someextraline > -1)
                                        {
                                            Lines[enumClosingBraceCodeIndex] = "ignore";
                                            Lines[someextraline] = "ignore";

                                            continue;
                                        }
                                    }
                                }

                                // Skipped while a constant block from an earlier line is still
                                // open.
                                if (!HasConstant)
                                {
                                    // See if this is a tentative constant definition that needs to be cleaned up.
                                    
                                    if (isEnum && CPlusToCSharpPreprocessorHelper.CanBeIntegerConstantDefinition(statement))
                                    {
                                        // Expansion runs only when the option is on and the
                                        // trimmed statement is a single word, measured by the
                                        // length GetWordAt returns from position 0. An example is
                                        // a name standing alone on its line.
                                        if (Options.CPlusToCSharp.ExpandStandaloneConstantLists
                                            && DataTypes.GetWordAt(statement.Trim(), 0).Length == statement.Trim().Length)
                                        {
                                            // The check is repeated here to obtain the
                                            // closing-brace index for this branch.
                                            if (CPlusToCSharpDataTypes.IsEnum(statement, 
                                                Lines, lineCtr, out int enumClosingBraceCodeIndex2))
                                            {
                                                int initializationCtr = CPlusToCSharpDataTypes.GetEnumEndLine(
                                                    Lines, enumClosingBraceCodeIndex2);

                                                // Expansion requires that the end line finishes with
                                                // a semicolon; otherwise it falls through and
                                                // HasConstant is set.
                                                if (initializationCtr > -1
                                                    && Lines[initializationCtr].TrimEnd().EndsWith(';'))
                                                {
                                                    // Holds the value text of the previous item. It
                                                    // starts at "-1", so a first item without '=' has
                                                    // its value derived from "-1".
                                                    string value = "-1";
                                                    // Counts the lines inserted after the end line. Each
                                                    // insert lands at initializationCtr +
                                                    // definitionLineCtr, which keeps source order.
                                                    // Because every insert lands after
                                                    // initializationCtr, the indices j scanned below
                                                    // stay valid.
                                                    int definitionLineCtr = 0;

                                                    // Scans only the lines strictly between the
                                                    // closing-brace line and the end line.
                                                    for (int j = enumClosingBraceCodeIndex2 + 1; j < initializationCtr; j++)
                                                    {
                                                        string statement2 = Lines[j].Trim();

                                                        if (statement2.Length == 0)
                                                        {
                                                            continue;
                                                        }

                                                        if (Conversion.StartsWith(statement2, 0,
                                                            CommentHelper.CommentLineMarker, true))
                                                        {
                                                            // A full-line comment is moved below the end line
                                                            // with the statement's indentation. This keeps its
                                                            // place relative to the generated constants, and the
                                                            // original entry is then ignored.
                                                            definitionLineCtr++;
                                                            Lines.Insert(initializationCtr + definitionLineCtr,
                                                                Conversion.GetLeadingWhiteSpace(statement) + statement2);
                                                            Lines[j] = "ignore";
                                                            continue;
                                                        }

                                                        // A trailing comment on an item line is attached
                                                        // only to the first constant generated from that
                                                        // line, because it is cleared once used.
                                                        CommentHelper.RemoveSameLineComment(ref statement2, out string comment);

                                                        // Items are split at top-level commas, so a comma
                                                        // inside parentheses stays within one item.
                                                        var items = Conversion.GetSameLevelItemsList(statement2, Constants.Comma, false);

                                                        for (int itemCounter = 0; itemCounter < items.Count; itemCounter++)
                                                        {
                                                            if (String.IsNullOrWhiteSpace(items[itemCounter]))
                                                            {
                                                                continue;
                                                            }

                                                            // Trims the item and drops its trailing comma, so "B
                                                            // = 5," becomes "B = 5".
                                                            string itemStatement = items[itemCounter].Trim().TrimEnd(Constants.Comma);

                                                            definitionLineCtr++;

                                                            string newStatement;

                                                            int equalSignCtr = itemStatement.IndexOf('=');
                                                            if (equalSignCtr > -1)
                                                            {
                                                                // An item with '=' is written as given, and its
                                                                // right side becomes the base for the next item: "B
                                                                // = 5" gives "constexpr int B = 5;" and sets value
                                                                // to "5".
                                                                value = itemStatement.Substring(equalSignCtr + 1).Trim();

                                                                newStatement = Conversion.GetLeadingWhiteSpace(statement) +
                                                                    "constexpr int " + itemStatement + ";";
                                                            }
                                                            else
                                                            {
                                                                // An item without '=' takes its value from
                                                                // ApplyRelationalOperatorProcessing applied to the
                                                                // previous value. For "A, B = 5, C", A is derived
                                                                // from "-1" and C from "5".
                                                                value = CPlusConstantExpressionConverter.ApplyRelationalOperatorProcessing(value);

                                                                newStatement = Conversion.GetLeadingWhiteSpace(statement) +
                                                                    "constexpr int " + itemStatement + " = " + value + ";";
                                                            }

                                                            if (comment.Length > 0)
                                                            {
                                                                newStatement += " //" + comment;
                                                                comment = "";
                                                            }

                                                            Lines.Insert(initializationCtr + definitionLineCtr, newStatement);
                                                        }

                                                        // The item line is consumed once its constants are
                                                        // inserted.
                                                        Lines[j] = "ignore";
                                                    }

                                                    // The end line and the closing-brace line are
                                                    // dropped, and the continue drops the current
                                                    // single-word line. The generated constexpr lines
                                                    // are processed later, when the walk reaches them.
                                                    Lines[initializationCtr] = "ignore";
                                                    Lines[enumClosingBraceCodeIndex2] = "ignore";

                                                    continue;
                                                }
                                            }
                                        }

                                        // Reached whenever the tentative constant check passed but
                                        // the expansion did not run or its conditions failed.
                                        HasConstant = true;
                                    }
                                }

                                ConvertArraysOnType(ref statement);
                                ConvertArraysOnIdentifier(ref statement);

                                // Each of the five words contains an underscore, so a line without
                                // one cannot match any of them.
                                if (statement.IndexOf('_') > -1) // Try to reduce # of hits on these methods
                                {
                                    statement = Conversion.ReplaceEntireWords(statement, "__try", "try", true, true);
                                    statement = Conversion.ReplaceEntireWords(statement, "__finally", "finally", true, true);
                                    statement = Conversion.ReplaceEntireWords(statement, "__typeof", "typeof", true, true);
                                    statement = Conversion.ReplaceEntireWords(statement, "__inline", "inline", true, true);
                                    statement = Conversion.ReplaceEntireWords(statement, "__forceinline", "forceinline", true, true);
                                }

                                SelectConditionalExpression(ref statement);

                                CPlusPreprocessorConverter.SetPointerDefinitionSpacing(ref statement, '*');
                                CPlusPreprocessorConverter.SetPointerDefinitionSpacing(ref statement, '&');
                                SetReferenceSpacing(ref statement);
                                ConvertVariantTypes(ref statement);

                                // Each npos spelling, with or without the std qualifier, becomes
                                // -1. The colon test skips all six calls for lines that could not
                                // contain them.
                                if (statement.IndexOf(':') > -1)
                                {
                                    statement = Conversion.ReplaceEntireWords(statement, "string::npos", "-1", true, true);
                                    statement = Conversion.ReplaceEntireWords(statement, "std::string::npos", "-1", true, true);
                                    statement = Conversion.ReplaceEntireWords(statement, "wstring::npos", "-1", true, true);
                                    statement = Conversion.ReplaceEntireWords(statement, "std::wstring::npos", "-1", true, true);
                                    statement = Conversion.ReplaceEntireWords(statement, "u16string::npos", "-1", true, true);
                                    statement = Conversion.ReplaceEntireWords(statement, "std::u16string::npos", "-1", true, true);
                                }

                                ReplaceOperators(ref statement);

                                // ReplaceOperators can mark the line for removal, and such a line
                                // is dropped here.
                                if (statement == "ignore")
                                {
                                    continue;
                                }

                                // Replace Microsoft Specific things.

                                bool isInterfaceMarker = false;
                                if (statement.IndexOf('_') > -1) // Try to reduce # of hits on these methods
                                {
                                    // A line that is exactly BEGIN_INTERFACE or END_INTERFACE is
                                    // commented out and skips every rewrite guarded by
                                    // isInterfaceMarker.
                                    if (statement.Trim() == "BEGIN_INTERFACE" || statement.Trim() == "END_INTERFACE")
                                    {
                                        statement = CommentHelper.CommentOut(statement);
                                        isInterfaceMarker = true;
                                    }
                                }

                                if (!isInterfaceMarker)
                                {
                                    // These are whole-word replacements, so "uint32" is not
                                    // touched by the "int32" rule. Each sized name becomes a plain
                                    // C++ type, and all five std floating-point typedefs become
                                    // float.
                                    statement = Conversion.ReplaceEntireWords(statement, "int8", "signed char", true, true);
                                    statement = Conversion.ReplaceEntireWords(statement, "int16", "short", true, true);
                                    statement = Conversion.ReplaceEntireWords(statement, "int32", "int", true, true);
                                    statement = Conversion.ReplaceEntireWords(statement, "int64", "long long", true, true);
                                    statement = Conversion.ReplaceEntireWords(statement, "char16", "wchar_t", true, true);
                                    statement = Conversion.ReplaceEntireWords(statement, "float32", "float", true, true);
                                    statement = Conversion.ReplaceEntireWords(statement, "float64", "double", true, true);
                                    statement = Conversion.ReplaceEntireWords(statement, "uint8", "unsigned char", true, true);
                                    statement = Conversion.ReplaceEntireWords(statement, "uint16", "unsigned short", true, true);
                                    statement = Conversion.ReplaceEntireWords(statement, "uint32", "unsigned int", true, true);
                                    statement = Conversion.ReplaceEntireWords(statement, "uint64", "unsigned long long", true, true);
                                    statement = Conversion.ReplaceEntireWords(statement, "std::float16_t", "float", true, true);
                                    statement = Conversion.ReplaceEntireWords(statement, "std::float32_t", "float", true, true);
                                    statement = Conversion.ReplaceEntireWords(statement, "std::float64_t", "float", true, true);
                                    statement = Conversion.ReplaceEntireWords(statement, "std::float128_t", "float", true, true);
                                    statement = Conversion.ReplaceEntireWords(statement, "std::bfloat16_t", "float", true, true);
                                    // A plain Replace, not word-bounded, which closes the gap in
                                    // "optional <T>".
                                    statement = statement.Replace("optional <", "optional<");

                                    // A fixed order of in-place rewrites; each helper works on the
                                    // text the previous one produced.
                                    MoveVectorAllocation(ref statement);
                                    ConvertParenthesizedArrayTypes(ref statement);
                                    ConvertCallingConventions(ref statement);
                                    ConvertMemberAccess(ref statement);
                                    ConvertNewExpressions(ref statement);
                                    ConvertLiterals(ref statement);
                                    ConvertDeclarations(ref statement);
                                    ConvertSpecialOperators(ref statement);

                                    if (statement.Contains(':'))
                                    {
                                        statement = Conversion.ReplaceEntireWords(statement, "System::Void", "void", true, true);
                                    }

                                    // A bare "main()" line gets an int return type, keeping its
                                    // indentation.
                                    if (statement.Trim() == "main()")
                                    {
                                        statement = Conversion.GetLeadingWhiteSpace(statement) + "int main()";
                                    }

                                    if (statement.Contains('('))
                                    {
                                        // The comparison ignores white space, so "if ( 1 )"
                                        // matches and becomes "if (true)" with the original
                                        // indentation. Any other text on the line, as in "if (1)
                                        // {", prevents a match.
                                        string cleanedStatement = TextHelper.RemoveAllWhiteSpace(statement);

                                        if (cleanedStatement == "if(1)")
                                        {
                                            statement = Conversion.GetLeadingWhiteSpace(statement) + "if (true)";
                                        }
                                        else if (cleanedStatement == "if(0)")
                                        {
                                            statement = Conversion.GetLeadingWhiteSpace(statement) + "if (false)";
                                        }
                                        else if (cleanedStatement == "elseif(1)")
                                        {
                                            statement = Conversion.GetLeadingWhiteSpace(statement) + "else if (true)";
                                        }
                                        else if (cleanedStatement == "elseif(0)")
                                        {
                                            statement = Conversion.GetLeadingWhiteSpace(statement) + "else if (false)";
                                        }
                                        else if (cleanedStatement == "while(1)")
                                        {
                                            statement = Conversion.GetLeadingWhiteSpace(statement) + "while (true)";
                                        }
                                        else if (cleanedStatement == "while(0)")
                                        {
                                            statement = Conversion.GetLeadingWhiteSpace(statement) + "while (false)";
                                        }
                                    }

                                    // Gets the copy lineIndex rather than lineCtr, so the walk
                                    // position is not affected by this call.
                                    CPlusLambdaConverter.ConvertLambdaSpacing(ref statement, Lines, ref lineIndex);

                                    // May change lineComment as well as the statement, and
                                    // lineComment is reattached when the line is appended.
                                    ConvertPrintfToConsoleOut(ref statement, ref lineComment);

                                    // Receives the output built so far. It may set the statement
                                    // to "ignore", which drops the line just below.
                                    ConvertStructureFunctionAssignmentsForVariables(ref statement, programLines);

                                    if (statement == "ignore")
                                    {
                                        continue;
                                    }

                                    if (Conversion.IndexOfTextSection(statement, "typedef", 0) > -1)
                                    {
                                        // Applies only to typedef lines. The trailing space is
                                        // part of each pattern, so the space after the macro is
                                        // removed too.
                                        statement = Conversion.ReplaceEntireWords(statement, "_CRT_ALIGN(16) ", "", false, true);
                                        statement = Conversion.ReplaceEntireWords(statement, "_CRT_ALIGN(8) ", "", false, true);
                                    }

                                    if (!ConversionOptions.SuppressLimitsInclude)
                                    {
                                        IncludeSystemLimitsIfNeeded(ref statement);
                                    }

                                    // Both spellings comment out the whole line and record a
                                    // warning.
                                    if (Conversion.IndexOfTextSection(statement, "static_assert(", 0) > -1
                                        || Conversion.IndexOfTextSection(statement, "static_assert (", 0) > -1)
                                    {
                                        statement = CommentHelper.CommentOut(statement);
                                        ConversionState.RecordNotIdiomatic(WarningDefinitions.StaticAssert);
                                    }

                                    int constexprVirtualCtr = Conversion.IndexOfTextSection(statement, "constexpr virtual", 0);
                                    if (constexprVirtualCtr > -1)
                                    {
                                        // Removes the ten characters of "constexpr " at the match,
                                        // so "constexpr virtual int f();" becomes "virtual int
                                        // f();".
                                        statement = statement.Remove(constexprVirtualCtr, "constexpr ".Length);
                                        ConversionState.RecordNotIdiomatic(WarningDefinitions.ConstexprVirtual);
                                    }

                                    if (Conversion.IndexOfTextSection(statement, "inline namespace ", 0) > -1)
                                    {
                                        // This helper gets the line list and position, so it can
                                        // work beyond the current line.
                                        CPlusToCSharpDataTypes.ConvertInlineNamespaceForInclude(ref statement, Lines, lineCtr);
                                        ConversionState.RecordNotIdiomatic(WarningDefinitions.InlineNamespaces);
                                    }

                                    // Matches only a line that is exactly "if consteval" after
                                    // trimming.
                                    if (statement.Trim() == "if consteval")
                                    {
                                        statement = CommentHelper.CommentOut(statement);
                                        ConversionState.RecordNotIdiomatic(WarningDefinitions.IfConsteval);
                                    }

                                    // Removes the specifier from its keyword through its matching
                                    // parenthesis. For "struct alignas(16) S" the index is 7, '('
                                    // is at 14 and ')' at 17, so 11 characters go and "struct  S"
                                    // remains.
                                    int index = Conversion.IndexOfTextSection(statement, "alignas(", 0);
                                    if (index > -1)
                                    {
                                        // Despite its name, closeParen holds the position of the
                                        // opening parenthesis, which FindClosingParen starts from.
                                        int closeParen = statement.IndexOf('(', index);
                                        int closeParenIndex = Common.FindClosingParen(statement, closeParen);
                                        if (closeParenIndex > -1) // Should always be true
                                        {
                                            statement = statement.Remove(index, closeParenIndex + 1 - index);
                                            ConversionState.RecordNotIdiomatic(WarningDefinitions.AlignAs);
                                        }
                                    }

                                    // alignof is only warned about; its text is kept.
                                    int idx = Conversion.IndexOfTextSection(statement, "alignof(", 0);
                                    if (idx > -1)
                                    {
                                        int closeParen = statement.IndexOf('(', idx);
                                        int closeParenIndex = Common.FindClosingParen(statement, closeParen);
                                        if (closeParenIndex > -1) // Should always be true
                                        {
                                            ConversionState.RecordNotIdiomatic(WarningDefinitions.AlignOf);
                                        }
                                    }

                                    // Spacing is normalized: " =&x" becomes " = &x", arrows lose
                                    // surrounding spaces, and ":: " is tightened, so the scope
                                    // scan below sees "::" joined to the following name.
                                    statement = Conversion.ReplaceAll(statement, " =& ", " = &", true, true);
                                    statement = Conversion.ReplaceAll(statement, " =&", " = &", true, true);

                                    statement = Conversion.ReplaceAll(statement, "-> ", "->", true, true);
                                    statement = Conversion.ReplaceAll(statement, " ->", "->", true, true);
                                    statement = Conversion.ReplaceAll(statement, ":: ", "::", true, true);

                                    // Classifies each "::" outside literals. A global-scope use is
                                    // replaced by a fixed marker text ending in a period. A
                                    // qualifier with white space before it loses one space.
                                    // Scanning resumes at scopeCtr + 1, which lies past both the
                                    // shifted pair and the marker, so no pair is examined twice.
                                    int scopeCtr = -1;
                                    while ((scopeCtr = Conversion.IndexOfOutsideLiterals(statement, "::", scopeCtr + 1, true)) > -1)
                                    {
                                        if (AppCore.BreakAllActivity)
                                        {
                                            return ""; // Cancel the process
                                        }

                                        bool isGlobalScope = false;
                                        bool hasSpaceBefore = false;

                                        // A "::" at the very start of the statement is global.
                                        if (scopeCtr == 0)
                                        {
                                            isGlobalScope = true;
                                        }
                                        else if (Conversion.EndsWithAt(statement, scopeCtr - 1, CPlusSyntax.GlobalScopePrefix, true, true))
                                        {
                                            isGlobalScope = true;
                                        }
                                        else if (Conversion.EndsWithAt(statement, scopeCtr - 1, CPlusSyntax.GlobalScopePrefixAlternate, true, true))
                                        {
                                            isGlobalScope = true;
                                        }
                                        else
                                        {
                                            // The previous non-white character decides the rest. A
                                            // letter or digit means a qualifier. ')' is resolved
                                            // by what precedes its matching '('. '_', '>' and ']'
                                            // count as qualifiers. Any other character, such as
                                            // '=' in "x = ::f();", makes it global.
                                            char leadChar = Conversion.PreviousNonWhiteChar(statement, scopeCtr - 1);
                                            if (!DataTypes.IsIdentifierLetter(leadChar) && !char.IsDigit(leadChar))
                                            {
                                                if (leadChar == ')')
                                                {
                                                    // After ')', the "::" is global only when the
                                                    // character before the matching '(' is not an
                                                    // identifier character, digit or '>', that is, when
                                                    // the parentheses are not a call. A parenthesis at
                                                    // index 0 never qualifies.
                                                    int closeParen = statement.LastIndexOf(')', scopeCtr - 1);
                                                    int openParen = Common.FindOpeningParen(statement, closeParen);
                                                    if (openParen > 0)
                                                    {
                                                        char charBeforeParen = Conversion.PreviousNonWhiteChar(statement, openParen - 1);
                                                        if (!DataTypes.IsIdentifierLetter(charBeforeParen) && !char.IsDigit(charBeforeParen)
                                                            && charBeforeParen != '>')
                                                        {
                                                            isGlobalScope = true;
                                                        }
                                                    }
                                                }
                                                else if (leadChar != '_' && leadChar != '>' && leadChar != ']')
                                                {
                                                    isGlobalScope = true;
                                                }
                                            }
                                            else if (char.IsWhiteSpace(statement[scopeCtr - 1]))
                                            {
                                                hasSpaceBefore = true;
                                            }
                                        }

                                        if (isGlobalScope)
                                        {
                                            statement = TextHelper.Replace(statement, scopeCtr, 2, "DorbevoGlobalScope.");
                                        }
                                        else if (hasSpaceBefore)
                                        {
                                            statement = statement.Remove(scopeCtr - 1, 1);
                                        }
                                    }

                                    if (statement.IndexOf(':') > -1)
                                    {
                                        // Joins destructor names, so "X:: ~X" becomes "X::~X".
                                        statement = Conversion.ReplaceAll(statement, ":: ~", "::~", true, true);
                                        statement = Conversion.ReplaceAll(statement, "::~ ", "::~", true, true);
                                    }

                                    ConvertFunctionPointers(ref statement);

                                    // Pairs of '!' are removed repeatedly: "!!x" becomes "x" and
                                    // "!!!x" becomes "!x".
                                    statement = Conversion.ReplaceRepeatedly(statement, "!!", "", true, true); // Just to be safe...

                                    // A space is put between the TypeofExpression text and a
                                    // directly following '~'.
                                    statement = Conversion.ReplaceEntireWords(statement, CSharpSyntax.TypeofExpression + '~', CSharpSyntax.TypeofExpression + " ~", false, true);

                                    if (Conversion.IndexOfTextSection(statement, "using enum", 0) > -1)
                                    {
                                        ConversionState.RecordNotIdiomatic(WarningDefinitions.UsingEnum);

                                        // A using enum line is commented out with a warning, and
                                        // the typedef, operator, bracket, template and range-for
                                        // steps below are skipped for it.
                                        statement = CommentHelper.CommentOut(statement);
                                    }
                                    else
                                    {
                                        // IsCPlusEnum is only called when the earlier IsEnum check
                                        // passed.
                                        bool isCPlusEnum = isEnum 
                                            && CPlusToCSharpPreprocessorHelper.IsCPlusEnum(statement, "", true, out bool isAnonymousInlineEnumName);

                                        if (isEnum && !isCPlusEnum)
                                        {
                                            // For a typedef of a non-enum block, the category is
                                            // chosen in order: struct, union, class, then an
                                            // integer-constant tuple. Each later test runs only if
                                            // the earlier ones failed. A line matching none of
                                            // them is left unchanged.
                                            if (Conversion.StartsWith(statement, 0, "typedef", true))
                                            {
                                                bool isStructure = CPlusToCSharpPreprocessorHelper.IsStructure(statement);
                                                bool isUnion = !isStructure && CPlusToCSharpPreprocessorHelper.IsUnion(statement);
                                                bool isClass = !isStructure && !isUnion && CPlusToCSharpPreprocessorHelper.IsClass(statement);
                                                bool isTupleConverted = !isStructure && !isUnion && !isClass && CPlusToCSharpPreprocessorHelper.CanBeIntegerConstantDefinition(statement);

                                                if (isStructure || isUnion || isClass || isTupleConverted)
                                                {
                                                    string typeDefinitionType;
                                                    if (isStructure)
                                                    {
                                                        typeDefinitionType = CSharpSyntax.Structure;
                                                    }
                                                    else if (isUnion)
                                                    {
                                                        typeDefinitionType = CSharpSyntax.Union;
                                                    }
                                                    else if (isTupleConverted)
                                                    {
                                                        typeDefinitionType = CSharpSyntax.TupleConvertedType;
                                                    }
                                                    else
                                                    {
                                                        typeDefinitionType = "class";
                                                    }

                                                    TypeDefinitionHelper.ConvertTypeDefinition(ref statement, Lines, lineCtr, typeDefinitionType);
                                                }
                                            }
                                        }

                                        if (TextHelper.IndexOf(statement, CSharpSyntax.Operator) > -1)
                                        {
                                            // "operator" followed directly by any character in
                                            // OperatorSymbolChars gets a space, so "operator[]"
                                            // becomes "operator []", which is the form searched
                                            // below.
                                            foreach (char operatorChar in OperatorSymbolChars)
                                            {
                                                statement = Conversion.ReplaceAll(statement,
                                                    CSharpSyntax.Operator + operatorChar, CSharpSyntax.Operator + " " + operatorChar, true, true);
                                            }

                                            // The call-syntax rewrite is skipped inside a C++ enum
                                            // and while a constant block is open.
                                            if (!isCPlusEnum && !HasConstant)
                                            {
                                                int opCtr = -1; // Operator Counter
                                                // The loop ends when there is no match or the match
                                                // is at index 0. Indented code gives an index above
                                                // 0, with NullChar as the lead character.
                                                while ((opCtr = Conversion.IndexOfOutsideLiterals(statement, "operator []", opCtr + 1, true)) > 0)
                                                {
                                                    if (AppCore.BreakAllActivity)
                                                    {
                                                        return ""; // Cancel the process
                                                    }

                                                    char leadChar = Conversion.PreviousNonWhiteChar(statement, opCtr - 1);

                                                    // Only four lead characters are handled: NullChar
                                                    // when nothing precedes the match, '.', '>' from
                                                    // "->", and ':' from "::". Any other leaves the text
                                                    // unchanged.
                                                    if (leadChar == Constants.NullChar
                                                        || leadChar == Constants.Period
                                                        || leadChar == Constants.GreaterThanChar
                                                        || leadChar == Constants.Colon)
                                                    {
                                                        int closeBrack = statement.IndexOf(']', opCtr);

                                                        // Only the call form, with '(' directly after the
                                                        // closing ']', is rewritten.
                                                        if (closeBrack < statement.Length - 1 && Conversion.CharAt(statement, closeBrack + 1) == Constants.OpenParen)
                                                        {
                                                            var openParenCtr = statement.IndexOf(Constants.OpenParen, closeBrack + 1);
                                                            var closeParenCtr = Common.FindClosingParen(statement, openParenCtr);

                                                            if (closeParenCtr > -1)
                                                            {
                                                                string parameters = Common.GetArgumentList(statement, openParenCtr, closeParenCtr);

                                                                if (leadChar == Constants.NullChar)
                                                                {
                                                                    // With nothing before it, "operator [](i)" becomes
                                                                    // "this[i]", replacing everything from the keyword
                                                                    // through the closing parenthesis.
                                                                    statement = TextHelper.Replace(statement, opCtr, 1 + closeParenCtr - opCtr,
                                                                        "this[" + parameters + "]");
                                                                }
                                                                else if (leadChar == '>')
                                                                {
                                                                    int pointerPosition = TextHelper.IndexOfOperator(statement, "->", opCtr);
                                                                    if (pointerPosition > -1)
                                                                    {
                                                                        // "p->operator [](i)" becomes "p[i]". The
                                                                        // replacement starts at the "->" position that
                                                                        // IndexOfOperator reports from opCtr.
                                                                        statement = TextHelper.Replace(statement, pointerPosition,
                                                                            1 + closeParenCtr - pointerPosition, '[' + parameters + ']');
                                                                    }
                                                                }
                                                                else if (leadChar == Constants.Period)
                                                                {
                                                                    // For "v.operator [](i)", the period is at 1, opCtr
                                                                    // is 2 and ')' is at 15. The 15 characters from the
                                                                    // period are replaced, giving "v[i]".
                                                                    int periodPosition1 = statement.LastIndexOf(Constants.Period, opCtr);

                                                                    statement = TextHelper.Replace(statement, periodPosition1,
                                                                        1 + closeParenCtr - periodPosition1, '[' + parameters + ']');
                                                                }
                                                                else if (leadChar == Constants.Colon)
                                                                {
                                                                    int positionOfColonColon = TextHelper.IndexOfOperator(statement, "::", opCtr);
                                                                    if (positionOfColonColon > -1)
                                                                    {
                                                                        // "::" is handled the same way, replacing from the
                                                                        // position IndexOfOperator reports through the
                                                                        // closing parenthesis.
                                                                        statement = TextHelper.Replace(statement, positionOfColonColon,
                                                                            1 + closeParenCtr - positionOfColonColon, '[' + parameters + ']');
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        if (statement.IndexOf(']') > -1)
                                        {
                                            // "] ()" is tightened first, so the scan below matches
                                            // only "]()".
                                            statement = Conversion.ReplaceAll(statement, "] ()", "]()", true, true);

                                            int position = -1;
                                            while ((position = Conversion.IndexOfOutsideLiterals(statement, @"]()", position + 1, true)) > -1)
                                            {
                                                if (AppCore.BreakAllActivity)
                                                {
                                                    return ""; // Cancel the process
                                                }

                                                int posAfterBrackets = position + @"]()".Length;
                                                // The "()" after ']' is removed when the character
                                                // before ']' is not ']' and a following character
                                                // exists that is not '-'. So "new int[n]();" becomes
                                                // "new int[n];", while "a[i]()->f()" and a "]()" at
                                                // the very end are kept.
                                                if (Conversion.PreviousNonWhiteChar(statement, position - 1) != ']'
                                                    && (posAfterBrackets < statement.Length && Conversion.CharAt(statement, posAfterBrackets) != '-'))
                                                {
                                                    statement = statement.Remove(position + 1, "()".Length);
                                                }
                                            }
                                        }

                                        // Get rid of "const" in arguments of nested template classes.

                                        int templateCtr = -1;
                                        // The first '<' without a matching '>', for example a
                                        // less-than comparison, ends the whole scan. Scanning
                                        // resumes at templateCtr + 1, so nested argument lists are
                                        // also visited.
                                        while ((templateCtr = Conversion.IndexOfOutsideLiterals(statement, '<', templateCtr + 1)) > -1)
                                        {
                                            if (AppCore.BreakAllActivity)
                                            {
                                                return ""; // Cancel the process   
                                            }

                                            int ctr = Common.FindClosingAngleBracket(statement, templateCtr);
                                            if (ctr == -1)
                                            {
                                                break;
                                            }

                                            int constCtr = TextHelper.IndexOf(statement, " const", templateCtr);
                                            // Arguments are rewritten only when " const" starts
                                            // before the matching '>'.
                                            if (constCtr > -1 && constCtr < ctr)
                                            {
                                                // The text between the brackets is split at
                                                // top-level commas, so commas in nested templates
                                                // stay within their item.
                                                var items = Conversion.GetSameLevelItemsList(Common.GetSubStringInBetween(
                                                    statement, templateCtr, ctr), Constants.Comma, false);

                                                string result = "";

                                                for (int j = 0; j < items.Count; j++)
                                                {
                                                    if (j > 0)
                                                    {
                                                        result += ", ";
                                                    }

                                                    string item = items[j].Trim();
                                                    if (TextHelper.EndsWith(item, " const"))
                                                    {
                                                        item = item.Substring(0, item.Length - " const".Length);
                                                    }

                                                    result += item;
                                                }

                                                // Items are rejoined with ", ", so "map<int const,
                                                // Foo const>" becomes "map<int, Foo>".
                                                statement = TextHelper.Replace(statement, templateCtr + 1, ctr - templateCtr - 1, result);
                                            }
                                        }

                                        // When this helper takes over an initialization block, the
                                        // current line is dropped.
                                        if (RangeBasedForConversionForInitializationBlocks(statement, Lines, lineCtr))
                                        {
                                            continue;
                                        }

                                        RangeBasedForConversion(ref statement, Lines, lineCtr);
                                    }
                                }
                            }
                        }
                    }
                }

                // Called with the output built so far, before the current statement is appended.
                ConversionState.ClearNotIdiomaticWarnings(codeLine: programLines);

                // CRLF is written before every line except the first, so the output has no leading
                // blank line.
                if (programLines.Length == 0)
                {
                    programLines.Append(statement);
                }
                else
                {
                    programLines.Append("\r\n" + statement);
                }

                if (lineComment.Length > 0)
                {
                    // The saved comment is reattached after a space, using the C# comment marker.
                    programLines.Append(" " + CommentHelper.CSharpMarker + lineComment);
                    lineComment = "";
                }
            }
            catch
            {
                // On any exception, a parse error is recorded and the raw line is appended
                // unconverted. The walk then goes on, because the counter was already advanced.
                ConversionState.RecordParseError(programLines, WarningDefinitions.LineCouldNotBeConverted);
                programLines.Append("\r\n" + CSharpConverter.CurrentStatementOriginal);
            }
        }

        // Cleared so no per-line converted text remains after the pass.
        CSharpConverter.CurrentStatementConverted = "";

        if (isTiming)
        {
            // Elapsed milliseconds are recorded under processId with the tag "CP2".
            StopWatchCPlusToCSharp.RecordConversionTime(processId, Environment.TickCount - t1, "CP2");
        }

        return programLines.ToString();
    }

    /// <summary>
    /// Moves a bracketed array bound out of a parenthesized declarator whose type is a basic C++
    /// type, such as "int (*p)[4];". It removes the parentheses and one leading '*' or '&amp;'
    /// inside them. On cancellation it returns with the statement partly rewritten, and the
    /// caller's per-line check then ends the pass with an empty result.
    /// </summary>
    private static void ConvertParenthesizedArrayTypes(ref string statement)
    {
        // ") [" is tightened first, so only the ")[" form needs to be searched.
        statement = Conversion.ReplaceAll(statement, @") [", @")[", true, true);

        int pos = -1;

        while ((pos = Conversion.IndexOfOutsideLiterals(statement, @")[", pos + 1, true)) > -1)
        {
            if (AppCore.BreakAllActivity)
            {
                return; // Cancel the process   
            }

            // openPos is the '(' that matches the ')' found at pos.
            int openPos = Common.FindOpeningParen(statement, pos);

            if (openPos > -1)
            {
                // The character just inside the parenthesis, such as '*' in "(*p)", is checked
                // later for removal.
                char leadChar = Conversion.CharAt(statement, openPos + 1);

                int startBracket = statement.IndexOf('[', pos);
                int endBracket = Common.FindClosingBracket(statement, startBracket);

                if (endBracket > -1)
                {
                    // NullChar stands for "no character" when the closing bracket ends the text.
                    char trailChar = endBracket == statement.Length - 1
                        ? Constants.NullChar
                        : Conversion.CharAt(statement, endBracket + 1);

                    // ';' and '=' are accepted. In the default case, continue skips to the next
                    // match unless the character is ',', ')' or the end of the text.
                    switch (trailChar)
                    {
                        case ';':
                            break;

                        case '=':
                            break;

                        default:
                            if (trailChar != Constants.Comma && trailChar != Constants.CloseParen && trailChar != Constants.NullChar)
                            {
                                continue;
                            }
                            break;
                    }

                    // The type is the text before '(', trimmed. If that text contains a '(' it
                    // lies in a parameter list, so only the current parameter is kept: the text
                    // after the last comma if it follows the last '(', otherwise after that '('.
                    // "void f(int a, int (*p)[4])" yields "int".
                    string statement1Lead = statement.Substring(0, openPos).Trim();
                    int ctrIndex1 = statement1Lead.LastIndexOf('(');
                    if (ctrIndex1 > -1)
                    {
                        int ctr2 = statement1Lead.LastIndexOf(Constants.Comma);
                        if (ctr2 > ctrIndex1)
                        {
                            statement1Lead = statement1Lead.Substring(ctr2 + 1).TrimStart();
                        }
                        else
                        {
                            statement1Lead = statement1Lead.Substring(ctrIndex1 + 1).TrimStart();
                        }
                    }

                    // Trailing '*' and spaces are dropped, so "char *" yields "char".
                    statement1Lead = statement1Lead.TrimEnd(new[] { '*', ' ' });

                    // A leading Default keyword and its space are removed before the type test.
                    if (TextHelper.StartsWith(statement1Lead, CSharpSyntax.Default + " "))
                    {
                        statement1Lead = statement1Lead.Substring((CSharpSyntax.Default + " ").Length);
                    }

                    // Only basic C++ data types are rewritten; any other type skips to the next
                    // match.
                    if (!DataTypes.IsBasicCPlusDataType(statement1Lead))
                    {
                        continue;
                    }

                    // Confirm that it is a lead-in to an array declaration
                    // e.g. (int*)[size]

                    if ((Conversion.PreviousNonWhiteChar(statement, pos - 1) == ')')
                        || TextHelper.EndsWith(TextHelper.RemoveAllWhiteSpace(statement.Substring(0, pos)), ")" + CSharpSyntax.Default))
                    {
                        // This handles an array of some type like an int
                        int declarationLength = 1 + endBracket - startBracket;

                        // The bound text, such as "[4]", is cut out first. Because it lies to the
                        // right of every other edit, the earlier positions stay valid.
                        string leftSide = statement.Substring(startBracket, declarationLength);
                        statement = statement.Remove(startBracket, leftSide.Length);

                        leftSide = Conversion.NormalizeSpacing(leftSide, "[,]");

                        // Removals go right to left: first the ')' at pos, then the '*' or '&'
                        // after openPos, then the '(' itself. The '(' is then replaced by the
                        // bound text and a space.
                        statement = statement.Remove(pos, 1);

                        if (leadChar == '&' || leadChar == '*')
                        {
                            int posChar = statement.IndexOf(leadChar, openPos + 1);
                            statement = statement.Remove(posChar, 1);
                        }

                        statement = statement.Remove(openPos, 1);
                        statement = statement.Insert(openPos, leftSide + " ");
                    }
                    else
                    {
                        // Here the bound stays in place and only the parentheses and pointer mark
                        // go. "int (*p)[4];" has its ')' at 7, '*' at 5 and '(' at 4 removed,
                        // giving "int p[4];", and then a space is inserted at 4, giving "int
                        // p[4];".
                        statement = statement.Remove(pos, 1);

                        if (leadChar == '&' || leadChar == '*')
                        {
                            int posChar = statement.IndexOf(leadChar, openPos + 1);
                            statement = statement.Remove(posChar, 1);
                        }

                        statement = statement.Remove(openPos, 1);
                        // A space is inserted only if the character now at openPos is not already
                        // one.
                        if (statement[openPos] != ' ')
                        {
                            statement = statement.Insert(openPos, " ");
                        }
                    }

                    // Applied after either branch, on the rewritten statement.
                    Conversion.RemoveColumnSpacingHack(ref statement);
                }
            }
        }
    }
}
