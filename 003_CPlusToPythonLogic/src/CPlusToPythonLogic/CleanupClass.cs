/*
 * Runs a first line-by-line cleanup over C++ source text and returns the rewritten text, with
 * output lines joined by CRLF. CleanupPassOne splits the input into a list and walks it with an
 * index that the loop itself can move. Lines can be rewritten and revisited, replaced with the
 * "ignore" marker, or followed by newly inserted lines. While walking, it tracks protected-block
 * markers, statements being joined across lines, #if nesting depth, and namespace and enum/struct
 * scopes. It feeds #define and typedef lines into the supplied define and typedef tables. It also
 * resets and writes static fields of this partial class and of VariableSearch, so concurrent calls
 * would interfere with each other.
 */
namespace CPlusToPythonLogic
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    public static partial class CleanupClass
    {
        /// <summary>
        /// Returns the cleaned text, or an empty string if cancellation is requested at any
        /// checkpoint. inNamespace is only ever set to true here, never cleared. Every direct use
        /// of defines is null-guarded, so null simply skips define substitution and registration.
        /// typeDefinitions is dereferenced without a check; a null there would throw on each
        /// affected line, and the catch below would record that line as failed.
        /// </summary>
        internal static string CleanupPassOne(string code, bool convertClassDefinitions, bool reserved, string fileName, ref bool inNamespace, TypedefReplacer typeDefinitions, Definitions.DefinitionsClass defines)
        {
            // Tick count used only for the pass-time log written at the end when pass tracing is
            // on.
            int startTime = Environment.TickCount;
            // Current #if nesting depth. It goes up on any directive starting with "#if" and down
            // on "#endif". On #elif, #else and #endif, entries registered at the current depth are
            // ended in the typedef and define tables. Example: "#if A" makes it 1, "#else" ends
            // level-1 entries, and "#endif" ends them again and returns to 0.
            int ifdefCount = 0;
            // The list is the working copy. Later steps insert lines after the current index,
            // overwrite entries, or replace them with "ignore", and the loop sees those changes.
            List<string> Lines = Common.ConvertStringToList(code);
            PreFunctions.JoinContinuedLines(Lines);
            InitialCleanup.SpaceLevelsToTabs(Lines);
            // Per-file static state is reset before any line is read, so results from a previous
            // file do not carry over.
            UsingLines = new List<UsingLine>();
            UsingNamespaceStd = false;
            DefineConstantManager.ResetFile();
            // Output buffer. Its initial capacity is the input length, since the output is usually
            // of similar size.
            StringBuilder SBCode = new StringBuilder(code.Length);
            // Handed to ClassClean and HandleClassDefinitions; this method does not read or change
            // it itself.
            Stack<string> elifDirectiveStack = new Stack<string>();
            // When a definition continues on the next line, its text so far is kept in
            // multiLineCommentTempString and buildingStatement is set. The next non-blank line is
            // then appended to it before normal processing.
            bool buildingStatement = false;
            bool isMultiLineComment = false;
            string multiLineCommentTempString = "";
            // Protected-block state. It is entered on the start marker, paused and resumed by
            // their markers, and left after the line carrying the end marker has been written out.
            // While inside, typedef commenting and failure recording behave differently.
            bool insideProtectedBlock = false;
            bool protectedBlockPaused = false;
            bool protectedBlockEnds = false;
            bool inInterface = false;
            // Set by HandleClassDefinitions through ref. Each later line decrements it and is
            // treated as part of a multi-line comment, which skips statement joining and attribute
            // and class-definition handling for that line.
            int ignoreLines = 0;
            // Shared by both replacement calls on a line. It is kept while substitution keeps
            // changing the same line, and cleared only once the line passes without a net change.
            HashSet<string> definedConstants = new HashSet<string>();
            // Passed by ref to CheckWrappedBlock and by value to the typedef table calls, so its
            // current value goes with every typedef registered or replaced.
            int ternaryFixDummyVarIndex = 0;
            // Scope stacks. Named or anonymous namespaces are pushed onto nameSpaceStack, and
            // enum/struct names onto nameSpaceStringStack. Their counts and GetAccess result are
            // passed to the typedef table so entries are tied to the current scope.
            ScopeList<NameSpace> nameSpaceStack = new ScopeList<NameSpace>();
            ScopeList<NameSpaceString> nameSpaceStringStack = new ScopeList<NameSpaceString>();

            // With the option on and a named file, marker comment lines naming the file are added
            // as the first and last lines. They then flow through the loop as ordinary comment
            // lines.
            if (Options.Current.AddOriginalFileOptionComments && fileName.Length > 0)
            {
                Lines.Insert(0, CommentHelper.CommentMark + "Dorbevo Original File Option Start:" + fileName);
                Lines.Add(CommentHelper.CommentMark + "Dorbevo Original File Option End:" + fileName);
            }

            bool debug = TraceLog.LogPasses;

            // index starts at -1 and is incremented first inside the try. The loop bound re-reads
            // Lines.Count on every pass, so inserted lines extend the loop. A "index--; continue;"
            // makes the same position run again.
            int index = -1;
            while (index < Lines.Count - 1)
            {
                // Cancellation discards all output gathered so far rather than returning a partial
                // result.
                if (AppCore.CancelRequested)
                    return "";
                ConversionProgress.CountProcessedLine();
                // Holds the trailing comment removed from the current line. It is re-attached when
                // the line is written at UniversalEnd, or moved into a generated constant line for
                // #define.
                string originalComment = "";
                try
                {
                    // The increment happens before anything that can throw. This ensures an
                    // exception caught below never makes the loop retry the same line forever.
                    index++;
                    // A separate insertion cursor, so that several split typedef parts are
                    // inserted one after another after the current line while index itself stays
                    // put.
                    int currentIndex = index;
                    // Trailing zero-width space characters (U+200B) are stripped before any
                    // comparison, so the "ignore" check and marker checks see clean text.
                    string line = Lines[index].TrimEnd('\u200B');

                    // Lines replaced with "ignore" by earlier steps, such as the lines folded into
                    // a concept comment, produce no output line at all.
                    if (line == "ignore")
                        continue;

                    // Only one semicolon is removed, so "};;" becomes "};". It is skipped when the
                    // last character lies inside quotes.
                    if (line.EndsWith(";;") && !Common.IsInQuotes(line, line.Length - 1))
                        line = line.Substring(0, line.Length - 1); // Multiple semicolons after curly brace can mean the last semicolon belonged to a type declaration in VariableSearch which has been removed.

                    if (debug)
                        TraceLog.LogConvertedLine(line, "CleanupPassOne", fileName, false);

                    InitialCleanup.Clean(ref line);

                    // While ignoreLines is positive, the line counts as part of a multi-line
                    // comment set up by HandleClassDefinitions.
                    bool isPartOfMultiLineComment;
                    if (ignoreLines > 0)
                    {
                        ignoreLines--;
                        isPartOfMultiLineComment = true;
                    }
                    else
                        isPartOfMultiLineComment = false;

                    // On comment lines only the leading whitespace has its tabs converted to the
                    // indent string, so tabs inside the comment text survive. Code lines have tabs
                    // replaced through ReplaceStringN unless a multi-line comment is being joined.
                    if (Common.StringStartsWith(line, 0, CommentHelper.CommentMark, true, true))
                    {
                        if (StringHelper.IndexOf(line, "\t") > -1)
                        {
                            int length = line.Length;
                            // dif is the count of leading whitespace characters. Example: for
                            // "\t\t// a\tb", dif is 2, the two leading tabs become two indent
                            // strings, and the tab between a and b stays.
                            int dif = length - line.AsSpan().TrimStart().Length;
                            line = line.Substring(0, dif).Replace("\t", InitialCleanup.IndentString) + line.Substring(dif);
                        }
                    }
                    else if (!isMultiLineComment)
                        line = Common.ReplaceStringN(line, "\t", InitialCleanup.IndentString, true, true);

                    // Reset on every line. The end marker only sets this flag, and the protected
                    // state is cleared at UniversalEnd, so the marker line itself is still handled
                    // as inside the block.
                    protectedBlockEnds = false;
                    // The marker checks are exclusive and ordered. Start is only recognised when
                    // not inside, resume only when paused, end and pause only when inside, and
                    // pause only when the line ends with its marker. A skip-marker line is dropped
                    // without output, but only when none of the earlier markers matched.
                    if (!insideProtectedBlock && StringHelper.Contains(line, ProtectedBlockStart))
                        insideProtectedBlock = true;
                    else if (protectedBlockPaused && StringHelper.Contains(line, ProtectedBlockResume))
                    {
                        protectedBlockPaused = false;
                        insideProtectedBlock = true;
                    }
                    else if (insideProtectedBlock && StringHelper.Contains(line, ProtectedBlockEnd))
                        protectedBlockEnds = true;
                    else if (insideProtectedBlock && line.EndsWith(ProtectedBlockPause))
                    {
                        insideProtectedBlock = false;
                        protectedBlockPaused = true;
                    }
                    else if (StringHelper.Contains(line, SkipMarker))
                        continue;

                    if (Common.StringStartsWith(line, 0, CommentHelper.CommentMark, true, true))
                    {
                        // For Java output, a line comment immediately followed by '#' gets one
                        // extra '/' inserted after its indent.
                        if (TargetLanguage.IsJava && Common.StringStartsWith(line, 0, CommentHelper.LineComment + "#", true, true))
                            line = Common.GetIndent(line) + "/" + line.TrimStart();
                        // While a statement is being joined, comment lines are dropped, so they
                        // cannot be appended into the accumulated statement.
                        if (buildingStatement)
                            continue;
                    }
                    else
                    {
                        // The trailing comment is taken off before conversion. convertLine and
                        // originalLine both start from the comment-free text. convertLine is also
                        // what the catch block writes out if this line fails.
                        CommentHelper.RemoveOriginalCommentFromLine(ref line, out originalComment);
                        VariableSearch.convertLine = line;
                        VariableSearch.originalLine = line;

                        LineTools.ReplaceSymbols(ref line, '\'', '_');

                        // Statement joining and attribute and class handling are skipped for lines
                        // that ignoreLines marks as comment content.
                        if (!isPartOfMultiLineComment)
                        {
                            // May change line based on the lines after index; it runs before the
                            // joining check so the joined text sees its result.
                            CheckForMultilineStatement(ref line, Lines, index);

                            if (buildingStatement)
                            {
                                // A blank line while joining produces no output, and the pending
                                // statement waits for the next non-blank line.
                                if (string.IsNullOrWhiteSpace(line))
                                    continue;
                                else
                                {
                                    if (isMultiLineComment)
                                    {
                                        line = multiLineCommentTempString + line;
                                        if (StringHelper.Contains(line, "*/"))
                                        {
                                            int index2 = Common.IndexOf(line, "/*", 0, true);
                                            if (index2 > -1)
                                            {
                                                line = line.Remove(line.Length - 2, 2);
                                                line = StringHelper.ReplaceAt(line, index2, 2, "//");
                                            }
                                        }
                                        CommentHelper.RemoveOriginalCommentFromLine(ref line, out originalComment);
                                    }
                                    else
                                    {
                                        //Line is #include
                                        if (Common.StringStartsWith(line, 0, "#include", true, true))
                                            continue;
                                        // The new line is appended after a single space with its
                                        // own indent removed. Example: "struct A" joined with "
                                        // {" gives "struct A {".
                                        line = multiLineCommentTempString + ' ' + line.TrimStart();
                                    }

                                    // The joined text is processed from here on as one ordinary
                                    // line, and convertLine is updated so a failure writes the
                                    // joined text.
                                    buildingStatement = false;
                                    multiLineCommentTempString = "";
                                    isMultiLineComment = false;
                                    VariableSearch.convertLine = line;
                                }
                            }

                            // Removes each __attribute__ that is directly followed by "((", from
                            // the keyword through the parenthesis matching the first '(' after it.
                            // Example: "int f() __attribute__((unused));" becomes "int f() ;".
                            // Without "((" or a matching parenthesis, the search resumes one
                            // character after the keyword.
                            int attributeIndex = -1;
                            while ((attributeIndex = Common.IndexOfWord(line, "__attribute__", attributeIndex + 1, true)) > -1)
                            {
                                if (Common.StringStartsWith(line, attributeIndex + "__attribute__".Length, "((", true, true))
                                {
                                    int index2 = line.IndexOf('(', attributeIndex);
                                    int indexOfEnd = LineMods.IndexOfEndParen(line, index2);
                                    if (indexOfEnd > -1)
                                    {
                                        line = line.Remove(attributeIndex, 1 + indexOfEnd - attributeIndex);
                                        // Stops once the next search start would fall past the end
                                        // of the shortened line.
                                        if (attributeIndex + 1 > line.Length - 1)
                                            break;
                                    }
                                }
                            }

                            // A lone "{;" becomes "{" at the same indent.
                            if (line.Trim() == "{;")
                                line = Common.GetIndent(line) + "{";

                            //Occurs if ';' remains after method body '{}'
                            line = line.Replace("} ;", "};");

                            Common.RemoveWhite(ref line);

                            LineTools.UpdateClasses(ref line);

                            // When class-definition conversion is requested and
                            // ParseClassDefinitions handles the line, the line goes straight to
                            // output.
                            if (convertClassDefinitions && LineTools.ParseClassDefinitions(ref line))
                                goto UniversalEnd;
                        }

                        // Blank lines skip all processing and are written out as they are at
                        // UniversalEnd.
                        if (!string.IsNullOrWhiteSpace(line))
                        {
                            // A line made only of whitespace and NUL characters is written as an
                            // empty line.
                            if (line.Trim().Trim('\0').Length == 0)
                                line = "";
                            else
                            {
                                bool isPreProcessorTerm = false;
                                // Directives are compacted with RemoveWhite first. #include is
                                // dropped with no output line. PrepareDirective may turn the line
                                // into "ignore" (dropped) or into a line comment (written
                                // directly). Anything else is flagged as a directive, which skips
                                // the statement handling below.
                                if (Common.StringStartsWith(line, 0, '#', true))
                                {
                                    Common.RemoveWhite(ref line);
                                    if (Common.StringStartsWith(line, 0, "#include", true, true))
                                        continue;

                                    Preprocessor.PrepareDirective(ref line);
                                    if (line == "ignore")
                                        continue;

                                    if (Common.StringStartsWith(line, 0, CommentHelper.LineComment, true, true))
                                        goto UniversalEnd;
                                    isPreProcessorTerm = true;
                                }

                                // Define and macro substitution applies to every line except
                                // #define, #undef, anything starting with #if (including #ifdef
                                // and #ifndef) and #elif. Java and Python targets also exclude
                                // "#undefine ". This keeps names in these directives from being
                                // replaced by their values.
                                if (!Common.StringStartsWith(line, 0, "#define ", true, true) &&
                                    !((TargetLanguage.IsJava || TargetLanguage.IsPython) && Common.StringStartsWith(line, 0, "#undefine ", true, true)) &&
                                    !Common.StringStartsWith(line, 0, "#undef ", true, true) && !Common.StringStartsWith(line, 0, "#if", true, true) &&
                                    !Common.StringStartsWith(line, 0, "#elif ", true, true))
                                {
                                    string temp = line;
                                    bool replacedDefinedNameWithValue = false;
                                    if (defines != null)
                                    {
                                        bool replacedDefinedConstantWithValue;
                                        bool replacedDefinedMacroNameWithValue;
                                        // Repeats constant and macro replacement until a full
                                        // round replaces nothing, so a value that itself contains
                                        // a defined name gets expanded too.
                                        do
                                        {
                                            if (AppCore.CancelRequested)
                                                return "";
                                            defines.ReplaceDefinedConstants(ref line, definedConstants, out replacedDefinedConstantWithValue);
                                            if (replacedDefinedConstantWithValue)
                                                replacedDefinedNameWithValue = true;
                                            defines.ReplaceDefinedMacros(ref line, definedConstants, out replacedDefinedMacroNameWithValue);
                                            if (replacedDefinedMacroNameWithValue)
                                                replacedDefinedNameWithValue = true;
                                        } while (replacedDefinedConstantWithValue || replacedDefinedMacroNameWithValue);
                                    }
                                    LineConversions.CleanupCPUDefines(ref line);

                                    // When substitution changed the text, it is written back into
                                    // Lines with its comment, and index is stepped back. The
                                    // substituted line then goes through the whole pipeline again,
                                    // including trimming, tab handling and protected-marker
                                    // checks. For typedef lines, "##" pasting marks are removed
                                    // first.
                                    if (replacedDefinedNameWithValue && line != temp)
                                    {
                                        if (Common.StringStartsWith(line, 0, "typedef ", true, true))
                                            line = Common.ReplaceStringAll(line, "##", "", true, true);
                                        if (originalComment.Length > 0)
                                            Lines[index] = line + " " + CommentHelper.CommentMark + originalComment;
                                        else
                                            Lines[index] = line;
                                        index--;
                                        continue;
                                    }

                                    definedConstants.Clear();
                                }

                                // Statement-level handling only for lines that are not directives.
                                if (!isPreProcessorTerm)
                                {
                                    PrepareLine(ref line, inInterface);
                                    // Normalises "public :", "private :" and "protected :" to the
                                    // colon form so later access-label checks see one spelling.
                                    line = Common.ReplaceString(line, LanguagePatterns.Public + " :", LanguagePatterns.Public + ":", false, true);
                                    line = Common.ReplaceString(line, LanguagePatterns.Private + " :", LanguagePatterns.Private + ":", false, true);
                                    line = Common.ReplaceString(line, LanguagePatterns.Protected + " :", LanguagePatterns.Protected + ":", false, true);

                                    string upperClassName = "";
                                    // Finds the class-define line searching from the next line.
                                    // Its trimmed text without comment becomes upperClassName,
                                    // which later decides concept handling and whether this line
                                    // is joined with the next.
                                    int upperClassStringLineIndex = LineTools.FindClassDefineLine(Lines, index + 1, true);
                                    if (upperClassStringLineIndex > -1)
                                    {
                                        upperClassName = Lines[upperClassStringLineIndex].Trim();
                                        CommentHelper.RemoveOriginalCommentFromLine(ref upperClassName, out _);
                                    }
                                    // Handles a line that starts with "template" and whose first
                                    // non-space character after that word is '<'.
                                    if (Common.StringStartsWith(line, 0, "template", true, true) && Common.GetFirstNWSChar(line.TrimStart(), "template".Length) == '<')
                                    {
                                        // A template heading a concept cannot be converted. A
                                        // warning is added and the template line is commented out.
                                        // Lines from the concept line on are gathered into one
                                        // comment-marked line stored at the concept line, and the
                                        // gathered later lines become "ignore". Gathering stops at
                                        // the first line ending in ';' with no open curly brace.
                                        if (upperClassStringLineIndex > -1 && StringHelper.StartsWith(upperClassName, "concept "))
                                        {
                                            ConversionProgress.AddConverterComment(ConversionWarning.ConceptsNotConverted);
                                            line = CommentHelper.CommentOut(line);
                                            string tempLine = CommentHelper.CommentMark;
                                            for (int li = upperClassStringLineIndex; li < Lines.Count; li++)
                                            {
                                                string equationString = Lines[li].TrimEnd();

                                                if (li > upperClassStringLineIndex)
                                                    tempLine += equationString.TrimStart();
                                                else
                                                    tempLine += equationString;
                                                if (li > upperClassStringLineIndex)
                                                    Lines[li] = "ignore";
                                                if (equationString.EndsWith(';') && !LineMods.IsParenOpen(tempLine, tempLine.Length - 1, BracketType.Curly))
                                                {
                                                    Lines[upperClassStringLineIndex] = tempLine;
                                                    goto UniversalEnd;
                                                }
                                            }
                                            goto UniversalEnd;
                                        }

                                        // Called for every other template line. It may rewrite
                                        // line, upperClassName, upperClassStringLineIndex and
                                        // originalComment before the class cleanup below.
                                        BuildLineStartingWithTemplate(ref line, Lines, index, ref upperClassName, ref upperClassStringLineIndex, ref originalComment);
                                    }

                                    // classDefinition reports a definition that continues onto
                                    // later lines. classLine, when not -1, gives a line for
                                    // HandleClassDefinitions to process.
                                    ClassClean(ref line, upperClassName, Lines, index, ref upperClassStringLineIndex, elifDirectiveStack, inInterface, out bool classDefinition, out int classLine, out _);

                                    // A definition reported on the very last line has nothing to
                                    // continue into, so it is commented out with an invalid-syntax
                                    // warning.
                                    if (classDefinition && index == Lines.Count - 1)
                                    {
                                        ConversionProgress.AddConverterComment(ConversionWarning.InvalidSyntax);
                                        line = CommentHelper.CommentOut(line);
                                        classDefinition = false;
                                    }

                                    // HandleClassDefinitions may rewrite line and originalComment
                                    // and set ignoreLines for the lines that follow.
                                    if (classLine > -1)
                                        ClassDefinitionHandler.HandleClassDefinitions(ref line, classLine, Lines, index, ref ignoreLines, ref originalComment, elifDirectiveStack);
                                    else if (Lines.Count > index + 1 && upperClassName.Length > 0)
                                    {
                                        if (classDefinition)
                                        {
                                            // If the class-define line is not the very next line,
                                            // the start of the statement at index+1 is examined.
                                            // When it is an #if, #elif, #else, #endif or #define
                                            // directive outside an interface, the line is not
                                            // joined across it. Inside a protected block the block
                                            // is left and the line produces no output. Otherwise
                                            // the line is queued and converted on its own.
                                            if (upperClassStringLineIndex > index + 1)
                                            {
                                                int index2 = LineTools.GetLineFromMultilineStatementStart(Lines, index + 1);
                                                string tempString = StringHelper.RemoveWhite(Lines[index2]);
                                                if (tempString.StartsWith('#') && !inInterface)
                                                {
                                                    if (StringHelper.StartsWith(tempString, "#if") ||
                                                        StringHelper.StartsWith(tempString, "#elif") ||
                                                        StringHelper.StartsWith(tempString, "#else") ||
                                                        StringHelper.StartsWith(tempString, "#endif") ||
                                                        StringHelper.StartsWith(tempString, "#define"))
                                                    {
                                                        if (insideProtectedBlock)
                                                        {
                                                            insideProtectedBlock = false;

                                                            CheckIfBraceShouldBeAdded(line, Lines, index);

                                                            buildingStatement = false;
                                                            multiLineCommentTempString = "";
                                                            isMultiLineComment = false;
                                                            continue;
                                                        }
                                                        else
                                                        {
                                                            AppCore.QueueConversion(line, fileName);
                                                            line = InitialCleanup.ConvertString(line, fileName);
                                                            goto UniversalEnd;
                                                        }
                                                    }
                                                }
                                            }

                                            // When this line holds a string literal and the next
                                            // definition text starts with a quote, " + " is
                                            // appended. Example: "\"abc\"" followed by "\"def\""
                                            // joins to "\"abc\" + \"def\"".
                                            if (StringHelper.Contains(line, "\"") && StringHelper.StartsWith(upperClassName, "\""))
                                                line += " + ";

                                            // Starts joining: the text is stored, its trailing
                                            // comment is dropped, and pending converter comments
                                            // are flushed. No output line is produced until the
                                            // continuation line arrives.
                                            buildingStatement = true;

                                            multiLineCommentTempString = line;
                                            if (originalComment.Length > 0)
                                                originalComment = "";
                                            ConversionProgress.FlushComments(SBCode);
                                            continue;
                                        }
                                        else
                                        {
                                            buildingStatement = false;
                                            multiLineCommentTempString = "";
                                            isMultiLineComment = false;
                                        }
                                    }

                                    // Only the exact text "using namespace std;" after leading
                                    // whitespace sets the static flag.
                                    if (line.TrimStart() == "using namespace std;")
                                        UsingNamespaceStd = true;

                                    LineTools.CleanUp(ref line);

                                    // inInterface becomes true on a class definition that opens a
                                    // definition block, and false on a line that is exactly "}" or
                                    // "};". While it is true, the directive check before joining
                                    // is skipped and it is passed to PrepareLine and ClassClean.
                                    if (inInterface)
                                    {
                                        if (line.Trim() == "};" || line.Trim() == "}")
                                            inInterface = false;
                                    }
                                    else if (DefinitionChecks.IsClassDefinition(line) && BlockChecks.IsDefinitionBlock(line, Lines, index))
                                        inInterface = true;

                                    // Lines that are just "{" or start with '}' are finished by
                                    // CheckWrappedBlock and written directly, skipping the typedef
                                    // and define steps.
                                    if (line.Trim() == "{" || line.TrimStart().StartsWith('}'))
                                    {
                                        CheckWrappedBlock(ref line, typeDefinitions, ref ternaryFixDummyVarIndex, nameSpaceStack, nameSpaceStringStack, Lines, index);
                                        goto UniversalEnd;
                                    }
                                }

                                VariableSearch.convertLine = line;

                                // Type-definition search runs on every line except #define
                                // directives.
                                if (!Common.StringStartsWith(line, 0, "#define", true, true))
                                    FindTypeDefinition(ref line);

                                // Directive nesting: #if and its variants open a level, and #elif,
                                // #else and #endif end the entries registered at the current level
                                // before #endif closes it.
                                if (isPreProcessorTerm)
                                {
                                    string IF = "#if";
                                    string ELSE = "#else";
                                    string ELIF = "#elif";
                                    string END = "#endif";

                                    if (Common.StringStartsWith(line, 0, IF, true, true))
                                        ifdefCount++;
                                    else if (Common.StringStartsWith(line, 0, ELIF, true, true) || line.Trim() == ELSE)
                                    {
                                        typeDefinitions.DeactivateTypedefs(ifdefCount);
                                        defines?.EndConditionalConstants(ifdefCount);
                                        defines?.EndConditionalMacros(ifdefCount);
                                    }
                                    else if (Common.StringStartsWith(line, 0, END, true, true))
                                    {
                                        typeDefinitions.DeactivateTypedefs(ifdefCount);
                                        defines?.EndConditionalConstants(ifdefCount);
                                        defines?.EndConditionalMacros(ifdefCount);
                                        ifdefCount--;
                                    }

                                    if (Common.StringStartsWith(line, 0, "#define ", true, true))
                                    {
                                        // With the option on, "#define TRUE 1" and "#define FALSE
                                        // 0", compared with all whitespace removed, are dropped
                                        // entirely.
                                        if (Options.Current.RemoveTrueFalseDefines)
                                        {
                                            string compactLine = StringHelper.RemoveWhite(line);
                                            if (compactLine == "#defineTRUE1" || compactLine == "#defineFALSE0")
                                                continue; // Don't convert - remove
                                        }

                                        // defineValueLine is everything after "#define " trimmed,
                                        // and defineName is the name WordParser reads from its
                                        // start.
                                        int indexOf = StringHelper.IndexOf(line, "#define ");
                                        string defineValueLine = line.Substring(indexOf + "#define ".Length).Trim();
                                        string defineName = WordParser.GetDefineName(defineValueLine, 0);

                                        // When CheckHash handles the define, the output is
                                        // VariableSearch.convertLine instead of the line as it
                                        // stands.
                                        if (CheckHash(defineValueLine, defineName, defines, insideProtectedBlock, ifdefCount, false))
                                        {
                                            if (line != VariableSearch.convertLine)
                                                line = VariableSearch.convertLine;
                                            goto UniversalEnd;
                                        }
                                        else
                                        {
                                            // A name-only define such as "#define DEBUG" is
                                            // registered with an empty value at the current depth
                                            // and written out unchanged.
                                            if (defineValueLine == defineName)
                                            {
                                                defines?.AddDefine(defineName, "", insideProtectedBlock, ifdefCount, false, false);
                                                goto UniversalEnd;
                                            }
                                            else
                                            {
                                                // Every generated C# and Java constant is public
                                                // regardless of scope.
                                                string access = "public";
                                                string valueString = defineValueLine.Substring(defineName.Length).Trim();
                                                string finalLine = "";
                                                bool bValidValue = false;

                                                // An empty value leaves bValidValue false, so the
                                                // line is written out unchanged.
                                                if (valueString.Length > 0)
                                                {
                                                    // Typedefs are replaced inside the value before it
                                                    // is classified, using the current scope's access
                                                    // and stack depths.
                                                    typeDefinitions.ReplaceTypedefs(ref valueString, false, GetAccess(nameSpaceStack, nameSpaceStringStack), ternaryFixDummyVarIndex, nameSpaceStack.Count, nameSpaceStringStack.Count);

                                                    // Classification order: double-quoted string or
                                                    // string token, single-quoted char, negative char
                                                    // expression, then numeric forms. Each recognised
                                                    // form yields a typed constant for C# or Java, or a
                                                    // plain assignment for Python.
                                                    if (Common.IsQuoted_String(valueString) || CheckValueForStringToken(ref valueString))
                                                    {
                                                        bValidValue = true;
                                                        if (TargetLanguage.IsCSharp)
                                                            finalLine = access + " const string " + defineName + " = " + valueString + ";";
                                                        else if (TargetLanguage.IsJava)
                                                            finalLine = access + " static final String " + defineName + " = " + valueString + ";";
                                                        else if (TargetLanguage.IsPython)
                                                            finalLine = defineName + " = " + valueString;
                                                    }
                                                    else if (Common.IsSingleQuoted_String(valueString))
                                                    {
                                                        bValidValue = true;
                                                        if (TargetLanguage.IsCSharp)
                                                            finalLine = access + " const char " + defineName + " = " + valueString + ";";
                                                        else if (TargetLanguage.IsJava)
                                                            finalLine = access + " static final char " + defineName + " = " + valueString + ";";
                                                        else if (TargetLanguage.IsPython)
                                                            finalLine = defineName + " = " + valueString;
                                                    }
                                                    else if (ExpressionTypes.IsQuotedNegativeCharExpression(valueString))
                                                    {
                                                        bValidValue = true;
                                                        string type = TypeMapper.GetTypeName(ExpressionTypes.GetExpressionType(valueString, out _));
                                                        if (TargetLanguage.IsCSharp)
                                                            finalLine = access + " const " + type + " " + defineName + " = " + valueString + ";";
                                                        else if (TargetLanguage.IsJava)
                                                            finalLine = access + " static final " + type + " " + defineName + " = " + valueString + ";";
                                                        else if (TargetLanguage.IsPython)
                                                            finalLine = defineName + " = " + valueString;
                                                    }
                                                    else
                                                    {
                                                        // hasOtherChars is false for plain arithmetic made
                                                        // of digits, dots, spaces, parentheses and + - * /
                                                        // %. Such values skip suffix detection and become
                                                        // double if they contain '.', otherwise int.
                                                        bool hasOtherChars = Common.ContainsCharsOtherThan(valueString, "+-*/%() .0123456789");
                                                        bool _doubleSuffix = false;
                                                        bool _floatSuffix = false;
                                                        bool _unsignedLongLongSuffix = false;
                                                        bool _unsignedIntSuffix = false;
                                                        bool _longLongSuffix = false;
                                                        bool _longSuffix = false;
                                                        if (hasOtherChars)
                                                        {
                                                            // Suffix checks run from longest to shortest because
                                                            // "ULL" also ends with "LL" and "L", and "UL" ends
                                                            // with "L". Example: "10UL" matches UL and becomes
                                                            // "10". "1.5F" is marked float but keeps its F.
                                                            // Every other matched suffix is cut off the value.
                                                            _doubleSuffix = ExpressionTypes.HasDoubleSuffix(valueString);
                                                            if (!_doubleSuffix)
                                                            {
                                                                if (StringHelper.EndsWith(valueString, "F") && !Common.ContainsCharsOtherThan(valueString[..^1], "-.0123456789"))
                                                                    _floatSuffix = true;
                                                                else if (StringHelper.EndsWith(valueString, "ULL") && !Common.ContainsCharsOtherThan(valueString[..^3], "-.0123456789"))
                                                                {
                                                                    _unsignedLongLongSuffix = true;
                                                                    valueString = valueString[..^3];
                                                                }
                                                                else if ((StringHelper.EndsWith(valueString, "UL") || StringHelper.EndsWith(valueString, "LU")) && !Common.ContainsCharsOtherThan(valueString[..^2], "-.0123456789"))
                                                                {
                                                                    _unsignedIntSuffix = true;
                                                                    valueString = valueString[..^2];
                                                                }
                                                                else if (StringHelper.EndsWith(valueString, "U") && !Common.ContainsCharsOtherThan(valueString[..^1], "-.0123456789"))
                                                                {
                                                                    _unsignedIntSuffix = true;
                                                                    valueString = valueString[..^1];
                                                                }
                                                                else if (StringHelper.EndsWith(valueString, "LL") && !Common.ContainsCharsOtherThan(valueString[..^2], "-.0123456789"))
                                                                {
                                                                    _longLongSuffix = true;
                                                                    valueString = valueString[..^2];
                                                                }
                                                                else if (StringHelper.EndsWith(valueString, "L") && !Common.ContainsCharsOtherThan(valueString[..^1], "-.0123456789"))
                                                                {
                                                                    _longSuffix = true;
                                                                    valueString = valueString[..^1];
                                                                }
                                                                else if (valueString.StartsWith('('))
                                                                {
                                                                    if (StringHelper.StartsWith(valueString, "(unsigned long long)") && valueString != "(unsigned long long)")
                                                                    {
                                                                        string temp2 = valueString["(unsigned long long)".Length..];
                                                                        if (!Common.ContainsCharsOtherThan(temp2, "-0123456789"))
                                                                        {
                                                                            _unsignedLongLongSuffix = true;
                                                                            valueString = temp2;
                                                                        }
                                                                    }
                                                                    else if (StringHelper.StartsWith(valueString, "(unsigned long)") && valueString != "(unsigned long)")
                                                                    {
                                                                        string temp2 = valueString["(unsigned long)".Length..];
                                                                        if (!Common.ContainsCharsOtherThan(temp2, "-0123456789"))
                                                                        {
                                                                            _unsignedIntSuffix = true;
                                                                            valueString = temp2;
                                                                        }
                                                                    }
                                                                    else if (StringHelper.StartsWith(valueString, "(unsigned)") && valueString != "(unsigned)")
                                                                    {
                                                                        string temp2 = valueString["(unsigned)".Length..];
                                                                        if (!Common.ContainsCharsOtherThan(temp2, "-0123456789"))
                                                                        {
                                                                            _unsignedIntSuffix = true;
                                                                            valueString = temp2;
                                                                        }
                                                                    }
                                                                    else if (StringHelper.StartsWith(valueString, "(long long)") && valueString != "(long long)")
                                                                    {
                                                                        string temp2 = valueString["(long long)".Length..];
                                                                        if (!Common.ContainsCharsOtherThan(temp2, "-0123456789"))
                                                                        {
                                                                            _longLongSuffix = true;
                                                                            valueString = temp2;
                                                                        }
                                                                    }
                                                                    else if (StringHelper.StartsWith(valueString, "(long)") && valueString != "(long)")
                                                                    {
                                                                        string temp2 = valueString["(long)".Length..];
                                                                        if (!Common.ContainsCharsOtherThan(temp2, "-0123456789"))
                                                                        {
                                                                            _longSuffix = true;
                                                                            valueString = temp2;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        // A value with other characters and no recognised
                                                        // suffix is treated as an expression or macro body.
                                                        // It is registered in defines with that flag set, no
                                                        // constant is produced, and convertLine is written
                                                        // out.
                                                        if (!_doubleSuffix && !_floatSuffix && !_unsignedLongLongSuffix && !_unsignedIntSuffix && !_longLongSuffix && !_longSuffix && hasOtherChars)
                                                        {
                                                            if (defines != null)
                                                                defines.AddDefine(defineName, valueString, insideProtectedBlock, ifdefCount, true, false);
                                                            if (line != VariableSearch.convertLine)
                                                                line = VariableSearch.convertLine;
                                                        }
                                                        else if (_floatSuffix)
                                                        {
                                                            bValidValue = true;
                                                            if (TargetLanguage.IsCSharp)
                                                                finalLine = access + " const float " + defineName + " = " + valueString + ";";
                                                            else if (TargetLanguage.IsJava)
                                                                finalLine = access + " static final float " + defineName + " = " + valueString + ";";
                                                            else if (TargetLanguage.IsPython)
                                                                finalLine = defineName + " = " + valueString;
                                                        }
                                                        else if (_doubleSuffix || valueString.IndexOf('.') > -1)
                                                        {
                                                            bValidValue = true;
                                                            if (TargetLanguage.IsCSharp)
                                                                finalLine = access + " const double " + defineName + " = " + valueString + ";";
                                                            else if (TargetLanguage.IsJava)
                                                                finalLine = access + " static final double " + defineName + " = " + valueString + ";";
                                                            else if (TargetLanguage.IsPython)
                                                                finalLine = defineName + " = " + valueString;
                                                        }
                                                        else if (_unsignedLongLongSuffix)
                                                        {
                                                            bValidValue = true;
                                                            if (TargetLanguage.IsCSharp)
                                                                finalLine = access + " const ulong " + defineName + " = " + valueString + ";";
                                                            else if (TargetLanguage.IsJava)
                                                                finalLine = access + " static final long " + defineName + " = " + valueString + ";";
                                                            else if (TargetLanguage.IsPython)
                                                                finalLine = defineName + " = " + valueString;
                                                        }
                                                        else if (_unsignedIntSuffix)
                                                        {
                                                            bValidValue = true;
                                                            if (TargetLanguage.IsCSharp)
                                                                finalLine = access + " const uint " + defineName + " = " + valueString + ";";
                                                            else if (TargetLanguage.IsJava)
                                                                finalLine = access + " static final int " + defineName + " = " + valueString + ";";
                                                            else if (TargetLanguage.IsPython)
                                                                finalLine = defineName + " = " + valueString;
                                                        }
                                                        else if (_longLongSuffix)
                                                        {
                                                            bValidValue = true;
                                                            if (TargetLanguage.IsCSharp)
                                                                finalLine = access + " const long " + defineName + " = " + valueString + ";";
                                                            else if (TargetLanguage.IsJava)
                                                                finalLine = access + " static final long " + defineName + " = " + valueString + ";";
                                                            else if (TargetLanguage.IsPython)
                                                                finalLine = defineName + " = " + valueString;
                                                        }
                                                        else
                                                        {
                                                            bValidValue = true;
                                                            valueString = LineTools.RemoveSpaces(valueString.Trim());
                                                            if (TargetLanguage.IsCSharp)
                                                                finalLine = access + " const int " + defineName + " = " + valueString + ";";
                                                            else if (TargetLanguage.IsJava)
                                                                finalLine = access + " static final int " + defineName + " = " + valueString + ";";
                                                            else if (TargetLanguage.IsPython)
                                                                finalLine = defineName + " = " + valueString;
                                                        }
                                                    }
                                                }

                                                // Unrecognised or empty values leave the line as it
                                                // is and write it out.
                                                if (!bValidValue)
                                                    goto UniversalEnd;

                                                // The trailing comment moves into the generated line
                                                // and is cleared, so UniversalEnd does not add it a
                                                // second time.
                                                if (originalComment.Length > 0)
                                                {
                                                    finalLine = finalLine + " " + CommentHelper.LineComment + originalComment;
                                                    originalComment = "";
                                                }

                                                // If the define name has a type-name mapping, that
                                                // mapping replaces the name inside the generated
                                                // line.
                                                if (TypeNameMappings.TryGetValue(defineName, false, out string mapping))
                                                    finalLine = Common.ReplaceString(finalLine, defineName, mapping, true, true);

                                                // For C#, the line written out is a bare "#define"
                                                // of the name at the line's indent.
                                                if (TargetLanguage.IsCSharp)
                                                {
                                                    line = Common.GetIndent(line) + "#define " + defineName;
                                                    goto UniversalEnd;
                                                }
                                                // For Java and Python, the generated declaration
                                                // goes to DefineConstantManager and this #define
                                                // produces no output line here.
                                                DefineConstantManager.AddDefine(defineName, finalLine);

                                                continue;
                                            }
                                        }
                                    }
                                }

                                line = Common.ReplaceString(line, "decltype (", "decltype(", true, true);
                                // Splits an init statement out of an if, switch or for header when
                                // the text just inside '(' starts with "using " or "typedef ".
                                // Example: "if (typedef int T; x < 1)" inserts "if (x < 1)" after
                                // this line and keeps "typedef int T;" as the current line, which
                                // then goes through typedef handling.
                                List<string> statementKeywords = new List<string> { "if", "switch", "for" };
                                foreach (string str in statementKeywords)
                                {
                                    if (Common.StringStartsWith(line, 0, str, true, true))
                                    {
                                        int index2 = StringHelper.IndexOf(line, str) + str.Length;
                                        // Only the first keyword the line starts with is tried.
                                        // The loop stops if '(' is not the next non-space
                                        // character, or if there is no init statement or
                                        // semicolon.
                                        if (Common.GetFirstNWSChar(line, index2) != '(')
                                            break;

                                        int indexOfStartParen = line.IndexOf('(', index2);

                                        int usingIndex;
                                        if (Common.StringStartsWith(line, indexOfStartParen + 1, "using ", true, true))
                                            usingIndex = StringHelper.IndexOf(line, "using ");
                                        else if (Common.StringStartsWith(line, indexOfStartParen + 1, "typedef ", true, true))
                                            usingIndex = StringHelper.IndexOf(line, "typedef ");
                                        else
                                            usingIndex = -1;

                                        if (usingIndex <= -1)
                                            break;

                                        int indexOfSemiColon = line.IndexOf(';');

                                        if (indexOfSemiColon <= 0)
                                            break;

                                        string ifLine = line[..usingIndex].TrimEnd() + line[(indexOfSemiColon + 1)..].TrimStart();

                                        Lines.Insert(index + 1, ifLine);

                                        line = line.Substring(usingIndex, 1 + indexOfSemiColon - usingIndex);
                                        VariableSearch.convertLine = line;
                                        break;
                                    }
                                }

                                // Turns an alias "using X = Y;" into "typedef Y X;" when the alias
                                // has no parentheses and the previous line does not start with
                                // "template". Example: "using Vec = std::vector<int>;" becomes
                                // "typedef std::vector<int> Vec;".
                                if (Common.StringStartsWith(line, 0, "using ", true, true))
                                {
                                    string temp = line.Trim()["using".Length..].Trim().TrimEnd(';').TrimEnd();
                                    int indexOfEq = temp.IndexOf('=');
                                    if (indexOfEq > -1 && temp.IndexOf('(') == -1) // # no parentheses
                                    {
                                        if (index == 0 || !Common.StringStartsWith(Lines[index - 1], 0, "template", true, true))
                                        {
                                            string typedefName = temp[0..indexOfEq].Trim();
                                            string typedefed = temp[(indexOfEq + 1)..].TrimStart();
                                            line = "typedef " + typedefed + " " + typedefName + ";";
                                        }
                                    }
                                }

                                if (Common.StringStartsWith(line, 0, "typedef ", true, true))
                                {
                                    //We don't have any need for this typedefed  BOOL!
                                    if (Options.Current.RemoveBoolTypedef && StringHelper.RemoveWhite(line) == StringHelper.RemoveWhite("typedef int BOOL;"))
                                        continue;

                                    line = line.Replace(" [", "[");

                                    bool bCombined;
                                    // A conditional typedef is commented out with a warning. It
                                    // skips typedef registration but still goes through the scope
                                    // checks and typedef replacement below.
                                    bool bFoundAConditionalTypedef = DefinitionChecks.IsConditionalTypeDef(line);
                                    if (bFoundAConditionalTypedef)
                                    {
                                        bCombined = true;
                                        ConversionProgress.AddConverterComment(ConversionWarning.ConditionalTypeDef);
                                        line = CommentHelper.LineComment + line;
                                    }
                                    else
                                        bCombined = false;
                                    // Only typedefs that CheckForStructOrUnionOrEnum does not
                                    // claim go further. A line without a trailing ';' that
                                    // mentions enum, struct, union or class is left for later
                                    // handling. Lines ending in ';' or naming none of these are
                                    // registered here.
                                    if (!bCombined && !TypeDefDetectionClass.CheckForStructOrUnionOrEnum(line))
                                    {
                                        string equationOfType;
                                        if (!line.EndsWith(';'))
                                        {
                                            if (Common.IndexOf(line, LanguagePatterns.Enum, 0, true) > -1)
                                                equationOfType = LanguagePatterns.Enum;
                                            else if (Common.IndexOf(line, LanguagePatterns.Struct, 0, true) > -1)
                                                equationOfType = LanguagePatterns.Struct;
                                            else if (Common.IndexOf(line, "union", 0, true) > -1)
                                                equationOfType = "union";
                                            else if (Common.IndexOf(line, LanguagePatterns.Class, 0, true) > -1)
                                                equationOfType = LanguagePatterns.Class;
                                            else
                                                equationOfType = "";
                                        }
                                        else
                                            equationOfType = "";

                                        //if line ends in a semi-colon we're all set and can just parse out the prospective type
                                        if (equationOfType.Length == 0)
                                        {
                                            // A leading access word after "typedef" is removed.
                                            // For private, hackFlag keeps the access string passed
                                            // to AddTypedef empty instead of the scope's access.
                                            bool hackFlag = false;
                                            if (Common.StringStartsWith(line, 0, "typedef " + LanguagePatterns.Public + " ", true, true))
                                                line = Common.ReplaceStringN(line, "typedef " + LanguagePatterns.Public, "typedef", false, true);
                                            else if (Common.StringStartsWith(line, 0, "typedef " + LanguagePatterns.Private + " ", true, true))
                                            {
                                                line = Common.ReplaceStringN(line, "typedef " + LanguagePatterns.Private, "typedef", false, true);
                                                hackFlag = true;
                                            }
                                            else if (Common.StringStartsWith(line, 0, "typedef " + LanguagePatterns.Protected + " ", true, true))
                                                line = Common.ReplaceStringN(line, "typedef " + LanguagePatterns.Protected, "typedef", false, true);

                                            // A comma list defines several names. Example:
                                            // "typedef int A, B;" keeps "typedef int A;" here and
                                            // inserts the prefix of the first part, up to the
                                            // index IndexOfFirstYummyChar returns for its type,
                                            // followed by " B;" right after. Each extra part
                                            // follows the previous one in order.
                                            List<string> subEx = Common.SplitWithAllElements(line.Trim().TrimEnd(';'), ',', false);
                                            if (subEx.Count > 1)//if we have > 1, we have more than one type defined on this line - split them up!
                                            {
                                                line = subEx[0] + ";";
                                                string type = TypeDefDetectionClass.GetTypeDefType(subEx[0]);
                                                int indexOf = StringHelper.IndexOfFirstYummyChar(subEx[0], type);
                                                string yummyString = subEx[0][0..indexOf];
                                                for (int sub = 1; sub < subEx.Count; sub++)
                                                {
                                                    string subString = yummyString + subEx[sub] + ";";
                                                    currentIndex++;
                                                    Lines.Insert(currentIndex, subString);
                                                }
                                            }

                                            string typeString = "";
                                            if (!hackFlag)
                                                typeString = GetAccess(nameSpaceStack, nameSpaceStringStack);
                                            // Registers the typedef at the current depth and
                                            // scope. Inside a protected block, a typedef
                                            // AddTypedef flags for commenting produces no output.
                                            // Otherwise VariableSearch.convertLine is what gets
                                            // written.
                                            typeDefinitions.AddTypedef(line, typeString, out bool typedefShouldBeCommented, insideProtectedBlock, ifdefCount, ternaryFixDummyVarIndex, nameSpaceStack.Count, nameSpaceStringStack.Count);
                                            if (insideProtectedBlock && typedefShouldBeCommented)
                                                continue;
                                            line = VariableSearch.convertLine;
                                            goto UniversalEnd;
                                        }
                                    }
                                }

                                // For lines opening a definition block, scope tracking is updated.
                                // A class sets inNamespace. A namespace, named or anonymous and
                                // including "export namespace", also pushes its name. An enum or
                                // struct pushes its name with whether it was a typedef, and
                                // "typedef " is removed when a name was found. A line containing
                                // "int main(" sets inNamespace. In the class, namespace and
                                // enum/struct branches, inNamespace is only set outside protected
                                // blocks.
                                if (BlockChecks.IsDefinitionBlock(line, Lines, index))
                                {
                                    if (DefinitionChecks.IsClassDefinition(line))
                                    {
                                        if (!insideProtectedBlock)
                                            inNamespace = true;
                                    }
                                    else if (Common.StringStartsWith(line, 0, "namespace ", true, true) || line.Trim() == "namespace" || Common.StringStartsWith(line, 0, "export namespace ", true, true))
                                    {
                                        if (!insideProtectedBlock)
                                            inNamespace = true;
                                        nameSpaceStack.Add(new NameSpace(DefinitionChecks.GetNameSpaceName(line)));
                                    }
                                    else
                                    {
                                        bool isEnum = DefinitionChecks.IsEnumDefinition(line);
                                        bool isStruct;
                                        if (isEnum)
                                            isStruct = false;
                                        else
                                            isStruct = DefinitionChecks.IsStructDefinition(line);

                                        if (isEnum || isStruct)
                                        {
                                            if (!insideProtectedBlock)
                                                inNamespace = true;

                                            string enumString;
                                            if (isEnum)
                                                enumString = LanguagePatterns.Enum;
                                            else
                                                enumString = LanguagePatterns.Struct;
                                            string lineNoSpaces = Common.ReplaceString(Common.ReplaceString(Common.ReplaceString(line, " " + LanguagePatterns.ClassKeyword, "", false, true), " " + LanguagePatterns.StructKeyword, "", false, true), "typedef ", "", false, true);
                                            int indexOfEnum = Common.IndexOfWord(lineNoSpaces, enumString, 0, true);
                                            string enumName = WordParser.GetIdentifier(lineNoSpaces.Substring(indexOfEnum + enumString.Length), 0);
                                            bool typedef = Common.StringStartsWith(line, 0, "typedef", true, true);
                                            if (typedef && enumName.Length > 0)
                                                line = Common.ReplaceString(line, "typedef ", "", false, true);
                                            nameSpaceStringStack.Add(new NameSpaceString(enumName, typedef));
                                        }
                                        else if (Common.IndexOfWord(line, "int main(", 0, true) > -1)
                                            inNamespace = true;
                                    }
                                }

                                // Typedef names are replaced in every statement line that reaches
                                // this point, using the current scope's access and stack depths.
                                typeDefinitions.ReplaceTypedefs(ref line, false, GetAccess(nameSpaceStack, nameSpaceStringStack), ternaryFixDummyVarIndex, nameSpaceStack.Count, nameSpaceStringStack.Count);

                                // Strips a temporary flag prefix left in the text by earlier
                                // steps.
                                line = line.Replace("DorbevoTempFlag_", "");

                                //We can't have an escaped '?'
                                if (!insideProtectedBlock)
                                {
                                    // An escaped question mark outside protected blocks only adds
                                    // a converter warning; the text is kept.
                                    if (StringHelper.IndexOf(line, "\\?") > -1)
                                        ConversionProgress.AddConverterComment(ConversionWarning.NoEscapingQuestionMark);
                                }

                                // Any non-empty fileName marks the caller's inNamespace as true on
                                // every line that gets here; without one, only an "import " line
                                // does.
                                if (fileName.Length > 0)
                                    inNamespace = true;
                                else if (Common.StringStartsWith(line, 0, "import ", true, true))
                                    inNamespace = true;

                                line = Common.ReplaceStringN(line, "array <", "array<", true, true);

                                // For each '[' after position 0, the word before it is added to
                                // UsingTypeDefCandidates. A '[' at position 0 ends the scan at
                                // once, since the loop requires an index greater than zero.
                                int temIDX = -1;
                                while ((temIDX = Common.IndexOf(line, '[', temIDX + 1)) > 0)
                                {
                                    string yummyString = WordParser.GetPrecedingWord(line, temIDX - 1);
                                    if (yummyString.Length > 0)
                                        UsingTypeDefCandidates.Add(yummyString);
                                }
                            }
                        }
                    }
                // UniversalEnd: common exit for every line that produces output. Pending converter
                // comments are flushed before the line so they appear above it, and no CRLF is
                // written before the first line. The trailing comment is re-attached as a line
                // comment. The protected block closes here only after its end-marker line has been
                // written.
                UniversalEnd:
                    {
                        if (insideProtectedBlock)
                        {
                            if (protectedBlockEnds)
                                insideProtectedBlock = false;
                        }
                        ConversionProgress.FlushComments(SBCode);
                        if (SBCode.Length == 0)
                            SBCode.Append(line);
                        else
                            SBCode.Append("\r\n" + line);
                        if (originalComment.Length > 0)
                        {
                            SBCode.Append(" " + CommentHelper.LineComment + originalComment);
                            originalComment = "";
                        }
                    }
                }
                catch
                {
                    // Any exception is swallowed and the loop goes on with the next line, since
                    // index was already advanced. Outside protected blocks, a failure note is
                    // recorded and VariableSearch.convertLine is written. Inside a protected
                    // block, the line produces no output. Joining state is left as it was.
                    if (!insideProtectedBlock)
                    {
                        ConversionProgress.RecordFailedLine(SBCode, ConversionWarning.LineCouldNotBeConverted);
                        SBCode.Append("\r\n" + VariableSearch.convertLine);
                    }
                }
            }
            // The static originalLine is cleared so the last line of this file does not linger for
            // later callers.
            VariableSearch.originalLine = "";
            // Elapsed pass time, in milliseconds from Environment.TickCount, is logged under "CP1"
            // only when pass tracing is on.
            if (debug)
                TraceLog.LogPassTime(fileName, Environment.TickCount - startTime, "CP1");
            return SBCode.ToString();
        }
    }
}
