/*
 * Runs a C++ preprocessing pass that turns each source file into one text with its found headers
 * spliced in. ProcessFiles picks files from the transfer buffer, reading headers on the first pass
 * and other sources on later passes. It prepares their text and hands the lines to ProcessCppFile,
 * which walks them one by one. That walk records #define values by #if depth, handles directives
 * and sends #include lines to ProcessIncludeLine. ProcessIncludeLine finds the header and inserts
 * its lines after the include, framed by marker comment lines that the walk then reacts to. The
 * static collections persist across calls, so Clear must run between separate conversions.
 */
using System.Text;
using CPlusToPythonLogic;
namespace CPlusToPythonConsole;


internal static class PreprocessorPass
{
    /// <summary>
    /// Headers whose exact include text (directory and extension included, case-sensitive) is
    /// listed here are commented out with an include-not-found note instead of being spliced.
    /// </summary>
    private static readonly HashSet<string> _headersForIncludeHeaderPasses = new();

    /// <summary>
    /// Compared case-sensitively with the file-name part of an include; a match is spliced inside
    /// Process Only markers rather than processed as full code.
    /// </summary>
    private static readonly List<string> _headersToTreatAsFullCppFiles = new();

    /// <summary>
    /// Upper-cased file names of headers already spliced for full processing; the first pass in
    /// ProcessFiles skips them, and later includes of them are spliced as include-only.
    /// </summary>
    private static readonly HashSet<string> _headerFilesProcessed = new();

    /// <summary>
    /// Folders that GetMatchingFile searches recursively as the last lookup step for an include.
    /// </summary>
    private static readonly HashSet<string> _directoriesToExplore = new();

    /// <summary>
    /// Key is the including file's name without extension; values are upper-cased header paths
    /// already spliced into that file, so a repeated include of the same path there is dropped.
    /// </summary>
    private static readonly Dictionary<string, HashSet<string>> _cachedIncludeFilesPerFolder = new();

    /// <summary>
    /// Resets four of the static collections; _directoriesToExplore is left as it is.
    /// </summary>
    public static void Clear()
    {
        _headersForIncludeHeaderPasses.Clear();
        _headersToTreatAsFullCppFiles.Clear();
        _headerFilesProcessed.Clear();
        _cachedIncludeFilesPerFolder.Clear();
    }

    /// <summary>
    /// The value is matched against the file-name part of an include, so it should be the bare name
    /// with extension in the exact case used by the include.
    /// </summary>
    public static void AddHeaderToTreatAsFullCppFile(string seedFile)
    {
        _headersToTreatAsFullCppFiles.Add(seedFile);
    }

    /// <summary>
    /// Returns the first hit from a recursive search of each folder in set order, or an empty
    /// string when no folder holds the name; trailing slashes and backslashes are trimmed before
    /// searching.
    /// </summary>
    private static string GetMatchingFile(string fileNameFromInclude)
    {
        string fullFilePath = "";

        foreach (string folder in _directoriesToExplore)
        {
            var files =
                Directory.GetFiles(folder.TrimEnd('\\').TrimEnd('/'), fileNameFromInclude,
                    SearchOption.AllDirectories);

            if (files != null && files.Length > 0)
            {
                fullFilePath = files[0];
                break;
            }
        }

        return fullFilePath;
    }

    /// <summary>
    /// Creates the set for a file name on first use; paths are stored upper-cased so lookups ignore
    /// case.
    /// </summary>
    private static void TrackFilePathForIncludeFileName(string fileName, string filePath)
    {
        if (!_cachedIncludeFilesPerFolder.ContainsKey(fileName))
            _cachedIncludeFilesPerFolder.Add(fileName, new HashSet<string>());

        _cachedIncludeFilesPerFolder[fileName].Add(filePath.ToUpper());
    }

    /// <summary>
    /// Both sides are upper-cased, so "C:\Inc\a.h" and "c:\inc\A.H" count as the same path.
    /// </summary>
    private static bool FilePathMatchesKnownPath(string fileName, string filePath)
    {
        return _cachedIncludeFilesPerFolder.ContainsKey(fileName) &&
               _cachedIncludeFilesPerFolder[fileName].Contains(filePath.ToUpper());
    }

    /// <summary>
    /// Returns false as soon as C++/CLI code is found or the conversion is aborted, with entries
    /// for earlier files already in the dictionaries; otherwise returns true. Both dictionaries use
    /// Add, so a path appearing twice in transferBuffer throws.
    /// </summary>
    public static bool ProcessFiles(string sourceFolder, List<string> transferBuffer,
        bool firstPass, Dictionary<string, Encoding> fileToEncodingDict, Dictionary<string, string> changedFiles, List<string>? filesRemainingToBeProcessed)
    {
        string? cliCodeFound = null;

        if (firstPass)
        {
            ConsoleCommon.SetPass("First pass");
        }

        try
        {
            for (int filePosition = 0; filePosition < transferBuffer.Count; filePosition++)
            {
                string cppFilePath = transferBuffer[filePosition];
                // Cleared in the finally block so an early return or exception never leaves a
                // stale file name.
                Globals.CurrentlyProcessingFile = cppFilePath;

                string fileName = IncludeFileHelper.SplitLastDirAndFileName(cppFilePath, out string fileFolder);

                // On the first pass only headers not yet spliced elsewhere are read; on later
                // passes headers are skipped and only non-header files are read.
                if (IncludeFileHelper.IsHeaderFile(cppFilePath))
                {
                    // The upper-cased name matches the form stored when a header is spliced for
                    // full processing, so a header already inlined into an earlier file is not
                    // processed again.
                    if (!firstPass || _headerFilesProcessed.Contains(fileName.ToUpper()))
                        continue;
                }
                else if (firstPass)
                {
                    continue;
                }

                Encoding encodingOfFile;
                FileOperations.ReadTextFile(cppFilePath, out string fileText, out encodingOfFile);
                fileToEncodingDict.Add(cppFilePath, encodingOfFile);

                var fileInfo = new FileInfo(cppFilePath);
                // This folder is the first place ProcessIncludeLine looks when resolving an
                // include from this file.
                RecentFolders.LastCppFileFolder = fileInfo.DirectoryName;

                if (SourcePreparation.ContainsManagedCpp(fileText, out cliCodeFound))
                {
                    Console.WriteLine($"C++/CLI code is not handled by this converter.");
                    return false;
                }

                // Same preparation order as ProcessCppTextForPreprocessing and the header splice:
                // normalize, split into lines, then convert block comments before the line walk.
                StringHelper.PreProcessCodeToIdentifyNextBlockOfIncludesAndNamespaces(ref fileText);

                List<string> lines = StringHelper.SmartSplit(fileText);

                SourcePreparation.ConvertBlockComments(lines);
              
                PreprocessEntityResult log =
                    PreprocessorPass.ProcessCppFile(lines, fileName, sourceFolder, filesRemainingToBeProcessed);
             
                string processedCode = log.ProcessedText;

                // An abort inside ProcessCppFile yields empty text; checking here keeps that
                // result out of changedFiles.
                if (AppCore.ConversionAborted)
                {
                    return false;
                }
                
                // Files whose result is empty or whitespace get no entry in changedFiles.
                if (!string.IsNullOrWhiteSpace(processedCode))
                {
                    changedFiles.Add(cppFilePath, processedCode);
                }
            }
        }
        finally
        {
            Globals.CurrentlyProcessingFile = null;
        }

        return true;
    }

    /// <summary>
    /// Single-text entry point: passing null for the remaining-files list means an include is never
    /// kept as include-only because another file is still pending. The file name drives same-name
    /// header detection and the per-file path cache.
    /// </summary>
    public static PreprocessorPass.PostPreprocessResult ProcessCppTextForPreprocessing(string cppText, string cppFileName, string sourceFolder)
    {
        PreprocessorPass.PostPreprocessResult locResult = new PostPreprocessResult();

        StringHelper.PreProcessCodeToIdentifyNextBlockOfIncludesAndNamespaces(ref cppText);

        List<string> lines = StringHelper.SmartSplit(cppText);

        SourcePreparation.ConvertBlockComments(lines);

        PreprocessEntityResult log = PreprocessorPass.ProcessCppFile(lines, cppFileName, sourceFolder, null);

        // True once any #include line reached ProcessIncludeLine.
        locResult.FullCoverage = log.FullCoverage;

        locResult.ProcessedText = log.ProcessedText;

        return locResult;
    }


    /// <summary>
    /// Walks fileInLines, which it changes in place: #define tails are moved to new lines and
    /// included headers are inserted after their #include, and the loop goes on to read those
    /// inserted lines too. Output lines are joined with CRLF, with end-of-line comments put back.
    /// </summary>
    private static PreprocessorPass.PreprocessEntityResult ProcessCppFile(List<string> fileInLines,
        string cppFileName,
        string sourceFolder, List<string>? filesRemainingToBeProcessed)
    {
        // Set by the ConditionalCompilation helpers when they have fully handled the current line,
        // which is then skipped without output.
        bool continueTop = false;
        bool anyMacroDefined = false;
        bool anyMacroIfsPresent = false;

        PreprocessorPass.PreprocessEntityResult result = new PreprocessorPass.PreprocessEntityResult();
        int startTime = Environment.TickCount;

        // Holds the constants and macros seen so far, including those from spliced headers, tagged
        // by #if depth so they can be ended with their branch.
        Definitions.DefinitionsClass procLog = new Definitions.DefinitionsClass();

        result.LinesRemoved = 0;
        int totalIfs = 0;
        StringBuilder fileSB = new StringBuilder();
        int removedEmptyLines = 0;
        int removedCommentLines = 0;
        // True between Process Only Start and End markers, the frame used for include-only
        // headers; such lines still go through the walk but count as read in, blanks there are not
        // counted as removed, and failing lines are dropped silently.
        bool processingDorbevoProcLines = false;
        // True between Suspend Start and Suspend End markers; Suspend End turns process-only mode
        // back on.
        bool suspendingDorbevoProcLines = false;
        // Delays leaving process-only mode until the End marker line itself has been counted and
        // emitted.
        bool endingDorbevoProcLines = false;
        int linesReadIn = 0;

        // Headers currently spliced, innermost on top; pushed by ProcessIncludeLine and popped at
        // each Header File End marker.
        Stack<FileInfo> headerPathAndFileStack = new Stack<FileInfo>();
        // Set by CommentOutDirectiveWithoutMeaning; it is carried to the next non-blank line as
        // priorLineWasPH and then reset.
        bool higherLevelAddedDorbevoProcessLines = false;

        bool logPasses = TraceLog.LogPasses;
        // Starts at -1 because the increment is the first step inside the loop, so every continue
        // still moves to the next line.
        int lineNumber = -1;
          
        // Count is re-read each iteration, so lines inserted during the walk are processed too.
        while (lineNumber < fileInLines.Count - 1)
        {
            if (AppCore.ConversionAborted)
            {
                // An abort discards everything built so far for this file.
                result.ProcessedText = "";
                return result;
            }

            ConversionProgress.CountProcessedLine();

            string commentToCarryDown = "";

            try
            {
                lineNumber++;
                string line = fileInLines[lineNumber].TrimEnd('\u200B'); 

                // The include handling writes this marker for dropped include lines and for the
                // blank line after them; such lines are never emitted.
                if (line == "ignore")
                    continue;

                if (logPasses)
                {
                    TraceLog.LogConvertedLine(line, "PreprocessorPass",
                        cppFileName, false);
                }

                endingDorbevoProcLines = false;

                // Marker checks run before anything else; marker lines start with the comment
                // marker, so apart from Header File End they pass through as comment lines.
                if (!processingDorbevoProcLines && line.EndsWithPC("Dorbevo Process Only Start"))
                {
                    processingDorbevoProcLines = true;
                }
                else if (suspendingDorbevoProcLines && line.EndsWithPC("Dorbevo Process Only Suspend End"))
                {
                    suspendingDorbevoProcLines = false;
                    processingDorbevoProcLines = true;
                }
                else if (processingDorbevoProcLines && line.EndsWithPC("Dorbevo Process Only End"))
                {
                    endingDorbevoProcLines = true;
                }
                else if (processingDorbevoProcLines && line.EndsWith("Dorbevo Process Only Suspend Start"))
                {
                    processingDorbevoProcLines = false;
                    suspendingDorbevoProcLines = true;
                }
                else if (line.EndsWithPC("Dorbevo Header File End"))
                {
                    // The Header File End marker closes the innermost spliced header and is never
                    // emitted.
                    if (headerPathAndFileStack.Count > 0)
                    {
                        headerPathAndFileStack.Pop();
                    }

                    continue;
                }

                // Counts lines in process-only regions, Start and End markers included.
                if (processingDorbevoProcLines)
                {
                    linesReadIn++;
                }

                // Comment-only lines are counted as removed but still flow to the output
                // unchanged.
                if (CodeTextScanning.HasTokenAt(line, 0, CommentHandling.CommentMarker, true, true))
                {
                    removedCommentLines++;
                }
                else
                {
                    Globals.CurrentLine = line;
                    // The trailing comment is taken off so directive parsing sees only code; it is
                    // appended again after the line is emitted.
                    CommentHandling.ExtractEndOfLineComment(ref line, out commentToCarryDown);

                    if (string.IsNullOrWhiteSpace(line))
                    {
                        if (!processingDorbevoProcLines)
                        {
                            removedEmptyLines++;
                        }
                    }
                    else if (line.Trim().Trim('\0').Length == 0)
                    {
                        line = "";
                        if (!processingDorbevoProcLines)
                        {
                            removedEmptyLines++;
                        }
                    }
                    else
                    {
                        bool priorLineWasPH = higherLevelAddedDorbevoProcessLines;
                        higherLevelAddedDorbevoProcessLines = false;
                        bool isErrorDirective = false;
                        if (CodeTextScanning.HasTokenAt(line, 0, '#', true))
                        {
                            // Collapses spaces after the hash one pass at a time, so "#  define"
                            // becomes "#define" after two passes.
                            while (CodeTextScanning.HasTokenAt(line, 0, "# ", true, true))
                            {
                                line = line.ReplaceNPC("# ", "#");
                            }

                            // _DEBUG is rewritten to DEBUG wherever it stands as a whole token.
                            line = StringHelper.ReplaceStandardTokenWithPipes(line, "_DEBUG", "DEBUG", true);

                            if (line.Trim() == "#pragma once")
                                continue;


                            // When a #define appears after other text on the line, its tail is
                            // moved to a new line right after this one, keeping leading spacing
                            // and comments, and this line is cut before it. For example "#undef A
                            // #define B 1" becomes "#undef A" followed by "#define B 1"; the loop
                            // repeats for further defines.
                            while (CodeTextScanning.FindInCode(line.TrimStart(), "#define", -1, true) > 0)
                            {
                                int definePosition = CodeTextScanning.FindInCode(line, "#define", -1, true);
                                fileInLines.Insert(lineNumber + 1,
                                    StringHelper.GetSpacingPlusAnyForwardSlashComments(line) +
                                    line.Substring(definePosition).Trim());

                                line = line.Substring(0, definePosition).TrimEnd();
                            }

                            ConditionalCompilation.ProcessDefinedSymbols(line, fileInLines, lineNumber,
                                out continueTop);
                            if (continueTop)
                                continue;

                            ConditionalCompilation.ProcessCopyWithoutConversionSymbols(line, fileInLines, lineNumber,
                                out continueTop);
                            if (continueTop)
                                continue;

                            // Directives with no meaning for the conversion are handled by the
                            // helper and not emitted here.
                            if (SourcePreparation.CommentOutDirectiveWithoutMeaning(line, fileInLines, lineNumber, ref higherLevelAddedDorbevoProcessLines))
                            {
                                continue;
                            }

                            StringHelper.SimplifyMacroDefinitionSpacing(ref line);

                            if (CodeTextScanning.HasTokenAt(line, 0, "#include", true, true))
                            {
                                // Marks that at least one include was handled for this file.
                                result.FullCoverage = true;

                                // Known constants and macros are substituted first, so an include
                                // whose file name comes from a define can still be resolved.
                                procLog.ReplaceDefinedConstants(ref line, null, out anyMacroDefined);

                                procLog.ReplaceDefinedMacros(ref line, null, out anyMacroIfsPresent);

                                // Removes any DorbevoTempFlag_ text before the file name is
                                // parsed, as is done for every other non-error line further down.
                                line = line.Replace("DorbevoTempFlag_", "");

                                PreprocessorPass.PreprocessIncludeDirectiveResult
                                    continueResult = ProcessIncludeLine(line, fileInLines, lineNumber, cppFileName,
                                        sourceFolder,
                                        processingDorbevoProcLines, headerPathAndFileStack,
                                        false,
                                        filesRemainingToBeProcessed);

                                if (continueResult.AbortConversion)
                                {
                                    result.ProcessedText = "";
                                    return result;
                                }

                                line = continueResult.UpdatedLine;
                                // "ignore" means the header was spliced after this line or the
                                // include was dropped; the include line is not emitted, and a
                                // blank line right after it is marked too so no gap is left.
                                if (line == "ignore")
                                {
                                    if (lineNumber + 1 < fileInLines.Count &&
                                        string.IsNullOrWhiteSpace(fileInLines[lineNumber + 1]))
                                        fileInLines[lineNumber + 1] = "ignore";
                                    continue;
                                }
                            }
                            else if (line.Trim() == "#if 0" ||
                                     line.Trim() == "#elif 0")
                            {
                                // The disabled branch is removed; the directive still falls
                                // through to the depth tracking below.
                                CommentHandling.RemoveDisabledBranch(fileInLines, lineNumber);
                            }
                            else if (CodeTextScanning.HasTokenAt(line, 0, "#error", true, true))
                            {
                                isErrorDirective = true;
                            }

                            // #error lines skip depth tracking, define recording and
                            // DorbevoTempFlag_ removal.
                            if (!isErrorDirective)
                            {
                                // totalIfs is the nesting depth: at #elif or #else the entries
                                // tagged with the current depth end, and at #endif they end and
                                // the depth drops. For example "#if X", "#define A", "#endif" tags
                                // A with depth 1, ends it at the #endif, and leaves depth 0.
                                if (CodeTextScanning.HasTokenAt(line, 0, "#if", true, true))
                                {
                                    totalIfs++;
                                }
                                else if (CodeTextScanning.HasTokenAt(line, 0, "#elif", true, true)
                                         || line.Trim() == "#else")
                                {
                                    procLog.EndConditionalConstants(totalIfs);
                                    procLog.EndConditionalMacros(totalIfs);
                                }
                                else if (CodeTextScanning.HasTokenAt(line, 0, "#endif", true, true))
                                {
                                    procLog.EndConditionalConstants(totalIfs);
                                    procLog.EndConditionalMacros(totalIfs);
                                    totalIfs--;
                                }

                                if (CodeTextScanning.HasTokenAt(line, 0, "#define ", true, true))
                                {
                                    int definePosition = line.IndexOfPC("#define ");

                                    string innerLine = line.Substring(definePosition + "#define ".Length)
                                        .Trim();
                                    string name = IdentifierScanner.ReadQualifiedIdentifier(innerLine, 0);

                                    // When CheckHash handles the define itself, nothing is
                                    // recorded here.
                                    if (!CPlusToPythonLogic.CleanupClass.CheckHash(innerLine, name, procLog,
                                            processingDorbevoProcLines, totalIfs, true))
                                    {
                                        // A bare "#define NAME" is recorded with an empty value;
                                        // "#define MAX 10" is recorded as MAX with value "10"; a
                                        // define whose text after the name trims to nothing is not
                                        // recorded.
                                        if (innerLine == name)
                                        {
                                            procLog.AddDefine(name,
                                                "",
                                                processingDorbevoProcLines,
                                                totalIfs,
                                                false,
                                                priorLineWasPH);
                                        }
                                        else
                                        {
                                            string value = innerLine.Substring(name.Length).Trim();
                                            if (value.Length > 0)
                                            {
                                                procLog.AddDefine(name,
                                                    value,
                                                    processingDorbevoProcLines,
                                                    totalIfs,
                                                    true,
                                                    priorLineWasPH);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (!isErrorDirective)
                            line = line.Replace("DorbevoTempFlag_", ""); 
                    }
                }

                // Process-only mode ends only after the End marker line has been handled.
                if (endingDorbevoProcLines)
                {
                    processingDorbevoProcLines = false;
                }

                // Pending converter comments go out before the line; the first line gets no
                // leading CRLF.
                ConversionProgress.FlushComments(fileSB);
                if (fileSB.Length == 0)
                    fileSB.Append(line);
                else
                    fileSB.Append("\r\n" + line);
              
                if (commentToCarryDown.Length > 0)
                {
                    // Reattaches the end-of-line comment taken off before directive parsing.
                    fileSB.Append($" {CommentHandling.CommentMarker}{commentToCarryDown}");
                    commentToCarryDown = "";
                }
            }
            catch
            {
                // Outside process-only regions the failure is recorded and Globals.CurrentLine is
                // emitted in place of the line; inside them the line is left out.
                if (!processingDorbevoProcLines)
                {
                    ConversionProgress.RecordFailedLine(fileSB, ConversionIssueKind.None);
                    fileSB.Append("\r\n" + Globals.CurrentLine);
                }
            }
        }

        // Line count minus empty, read-in and comment lines; for example 100 lines with 10 empty,
        // 20 read in and 5 comment lines gives 65.
        result.LinesRemoved = fileInLines.Count - (removedEmptyLines + linesReadIn + removedCommentLines);
        Globals.CurrentLine = "";

        if (logPasses)
        {
            // Elapsed milliseconds from Environment.TickCount, logged only when pass logging is
            // on.
            TraceLog.LogPassTime(cppFileName, System.Environment.TickCount - startTime,
                "PP");
        }

        result.ProcessedText = fileSB.ToString();

        return result;
    }

    /// <summary>
    /// Resolves an include and, when found, inserts the header's lines into fileInLines after
    /// lineNumber, framed by marker comments. UpdatedLine is "ignore" when the line is dropped or
    /// spliced, commented-out text when the header is listed or not found, and the original line
    /// when it is not found and by-name inclusion is enabled.
    /// </summary>
    private static PreprocessorPass.PreprocessIncludeDirectiveResult ProcessIncludeLine(string line,
        List<string> fileInLines, int lineNumber, string cppFileName, string sourceFolder,
        bool onlyProcessingDorbevoLines, Stack<FileInfo> headerPathAndFileStack,
        bool higherLevelAddedDorbevoProcessLines, 
        List<string>? filesRemainingToBeProcessed)
    {
        PreprocessorPass.PreprocessIncludeDirectiveResult result = new PreprocessorPass.PreprocessIncludeDirectiveResult();

        // A non-include line returns the default empty UpdatedLine.
        if (!CodeTextScanning.HasTokenAt(line, 0, "#include", true, true))
            return result;

        string fileNameFromInclude = line.Trim().Substring("#include".Length).Trim();

        // Include text without a dot, such as "<vector>", is dropped.
        if (fileNameFromInclude.IndexOf('.') == -1)
        {
            result.UpdatedLine = "ignore";
            return result;
        }

        string cppFolderNoExt;

        // The including file's name without its last extension, for example "widget.cpp" gives
        // "widget"; it is compared with header base names and keys the path cache.
        int index = cppFileName.LastIndexOf('.');
        if (index > -1)
            cppFolderNoExt = cppFileName.Substring(0, index);
        else
            cppFolderNoExt = cppFileName;


        // Drops the first and last characters, the quote marks or angle brackets; the trailing
        // comment was already removed, so the text ends with the delimiter.
        fileNameFromInclude = fileNameFromInclude.Substring(1, fileNameFromInclude.Length - 2).Trim();

        IncludeFileHelper.SplitFileNameAndExtension(fileNameFromInclude,
            out string fileNameOnlyNoExt, out string extension);

        if (IncludeFileHelper.IsIgnorableInclude(fileNameOnlyNoExt))
        {
            result.UpdatedLine = "ignore";
            return result;
        }

        if (_headersForIncludeHeaderPasses.Contains(fileNameFromInclude))
        {
            ConversionProgress.AddConverterComment(ConversionIssueKind.IncludeFileNotFound);
            result.UpdatedLine = CommentHandling.ToCommentedText(line);
            return result;
        }

        // An include whose text equals the file name of a header currently being spliced is
        // dropped, so a header cannot splice itself again; since FileInfo.Name has no directory,
        // only include text without a directory can match.
        if (headerPathAndFileStack.Count > 0)
        {
            var fileInfos = new FileInfo[headerPathAndFileStack.Count];

            headerPathAndFileStack.CopyTo(fileInfos, 0);
            for (int i = 0; i < fileInfos.Length; i++)
            {
                if (fileInfos[i].Name == fileNameFromInclude)
                {
                    result.UpdatedLine = "ignore";
                    return result;
                }
            }
        }

        // Case-insensitive: "widget.cpp" including "widget.h" counts as a same-name include.
        bool isFullCppInclude = OrdinalStringExtensions.EqualsIgnoringCase(cppFolderNoExt, fileNameOnlyNoExt);

        bool fileWasFound;

        string directoryOfFoundHeaderFile;

        // fileNameHasDir receives the last path segment and includeDir what comes before it, empty
        // when the include has no directory.
        string fileNameHasDir = IncludeFileHelper.SplitLastDirAndFileName(fileNameFromInclude, out string includeDir);
        bool includePathHasDir = includeDir.Length > 0;

        // Lookup order, stopping at the first hit: the current file's folder, the innermost
        // spliced header's folder, the last conversion folder, the last header source folder, the
        // include path as given, then sourceFolder joined with a relative "..", the configured
        // include paths, and finally _directoriesToExplore. Despite its name,
        // directoryOfFoundHeaderFile is later read as the header file's path.
        fileWasFound = IncludeFileHelper.FilePathExistsIfJoined(RecentFolders.LastCppFileFolder, fileNameFromInclude, includePathHasDir,
            includeDir, fileNameHasDir,
            out directoryOfFoundHeaderFile);

        if (!fileWasFound && headerPathAndFileStack.Count > 0)
        {
            fileWasFound = IncludeFileHelper.FilePathExistsIfJoined(headerPathAndFileStack.Peek().DirectoryName,
                fileNameFromInclude, includePathHasDir, includeDir, fileNameHasDir,
                out directoryOfFoundHeaderFile);
        }

        if (!fileWasFound)
        {
            fileWasFound = IncludeFileHelper.FilePathExistsIfJoined(RecentFolders.LastConversionFolder,
                fileNameFromInclude, includePathHasDir, includeDir, fileNameHasDir,
                out directoryOfFoundHeaderFile);
        }

        if (!fileWasFound)
        {
            fileWasFound = IncludeFileHelper.FilePathExistsIfJoined(RecentFolders.LastHeaderSourceFolder,
                fileNameFromInclude, includePathHasDir, includeDir, fileNameHasDir,
                out directoryOfFoundHeaderFile);
        }


        if (!fileWasFound)
        {
            if (fileNameFromInclude.Contains('/') || fileNameFromInclude.Contains('\\'))
            {
                // Paths inside a well-known include folder are dropped rather than searched
                // further.
                if (IncludeFileHelper.IsWellKnownIncludeFolder(fileNameFromInclude))
                {
                    result.UpdatedLine = "ignore";
                    return result;
                }
                else if (File.Exists(fileNameFromInclude))
                {
                    directoryOfFoundHeaderFile = fileNameFromInclude;
                    fileWasFound = true;
                }
            }
        }

        if (!fileWasFound && sourceFolder.Length > 0 &&
            fileNameFromInclude.ContainsPC(".."))
        {
            string fullPath = Path.GetFullPath(Path.Combine(sourceFolder, fileNameFromInclude));
            if (fullPath.Length > 0 && File.Exists(fullPath))
            {
                fileWasFound = true;
                directoryOfFoundHeaderFile = fullPath;
            }
        }

        if (!fileWasFound)
        {
            // Each configured path is resolved against sourceFolder when it contains ".."; a ".."
            // include is then joined to it, otherwise the folder is searched recursively by file
            // name and the first hit wins.
            foreach (var somePathWithPurpose in ProjConsoleHandling.PathsBeingIncludedInProcessing)
            {
                string cleanedPath = somePathWithPurpose.TrimEnd('\\')
                    .TrimEnd('/');

                if (cleanedPath.ContainsPC(".."))
                {
                    cleanedPath = Path.GetFullPath(Path.Combine(sourceFolder, cleanedPath));
                }

                if (Directory.Exists(cleanedPath))
                {
                    if (fileNameFromInclude.ContainsPC(".."))
                    {
                        string fullPath = Path.GetFullPath(Path.Combine(cleanedPath, fileNameFromInclude));
                        if (fullPath.Length > 0 && File.Exists(fullPath))
                        {
                            fileWasFound = true;
                            directoryOfFoundHeaderFile = fullPath;
                            break;
                        }
                    }

                    if (!fileWasFound)
                    {
                        var files =
                            Directory.GetFiles(cleanedPath, fileNameHasDir,
                                SearchOption.AllDirectories);
                        if (files != null && files.Length > 0)
                        {
                            fileWasFound = true;
                            directoryOfFoundHeaderFile = files[0];
                            break;
                        }

                        // Reset after each failed folder so a partial value is not carried into
                        // later steps.
                        directoryOfFoundHeaderFile = "";
                    }
                }
            }
        }

        if (!fileWasFound)
        {
            directoryOfFoundHeaderFile = GetMatchingFile(fileNameHasDir);
            if (directoryOfFoundHeaderFile.Length > 0)
                fileWasFound = true;
        }

        // With by-name inclusion off, an unresolved include is commented out with a not-found
        // note.
        if (!fileWasFound && !Options.PatternConversionOptions.IncludeFileByNameIfStandardFileUnavailable)
        {
            ConversionProgress.AddConverterComment(ConversionIssueKind.IncludeFileNotFound);
            result.UpdatedLine =
                CommentHandling.ToCommentedText(line);
            return result;
        }

        if (!fileWasFound)
        {
            result.UpdatedLine = line;
            return result;
        }

        // A header found inside a well-known include folder is dropped.
        if (fileWasFound && IncludeFileHelper.IsWellKnownIncludeFolder(directoryOfFoundHeaderFile))
        {
            result.UpdatedLine = "ignore";
            return result;
        }

        // The same path already spliced into this including file is dropped; otherwise it is
        // recorded for next time.
        if (FilePathMatchesKnownPath(cppFolderNoExt, directoryOfFoundHeaderFile))
        {
            result.UpdatedLine = "ignore";
            return result;
        }

        TrackFilePathForIncludeFileName(cppFolderNoExt, directoryOfFoundHeaderFile.ToUpper());

        bool keepAsIncludeOnly = false;

        bool higherLevelIfWasDorbevoProcessOnly = false;

        bool addPHPassAndProcess = false;

        // Every branch below still splices the header; they differ only in the markers. Inside a
        // process-only region, a same-name header is wrapped in Suspend markers so its lines are
        // processed normally. Outside it, listed headers are wrapped as include-only and same-name
        // headers are spliced fully. With an include-processing option on or no file name, a
        // pending file or one already spliced is include-only and others are spliced fully; with
        // neither, the header is include-only.
        if (onlyProcessingDorbevoLines)
        {
            if (isFullCppInclude)
            {
                higherLevelIfWasDorbevoProcessOnly = true;
                addPHPassAndProcess = true;
            }
        }
        else if (_headersToTreatAsFullCppFiles.Contains(fileNameHasDir))
        {
            keepAsIncludeOnly = true;
        }
        else if (isFullCppInclude || higherLevelAddedDorbevoProcessLines)
        {
            addPHPassAndProcess = true;
        }
        else if (Options.PatternConversionOptions.AttemptToProcessFoundIncludeFiles ||
                 Options.PatternConversionOptions.ProcessIncludeFilesByName ||
                 cppFileName.Length == 0)
        {
            if (filesRemainingToBeProcessed != null &&
                filesRemainingToBeProcessed.Contains(fileNameOnlyNoExt.ToUpper()))
            {
                keepAsIncludeOnly = true;
            }
            else if (_headerFilesProcessed.Contains(fileNameHasDir.ToUpper()))
            {
                keepAsIncludeOnly = true;
            }
            else
            {
                addPHPassAndProcess = true;
            }
        }
        else
        {
            keepAsIncludeOnly = true;
        }

        if (addPHPassAndProcess)
        {
            // Recorded so the first pass of ProcessFiles skips this header and later includes of
            // it become include-only.
            _headerFilesProcessed.Add(fileNameHasDir.ToUpper());
        }

        FileInfo fileInfo = new FileInfo(directoryOfFoundHeaderFile);
        // Popped when the walk reaches the Header File End marker inserted below.
        headerPathAndFileStack.Push(fileInfo);

        string headerFileText;
        FileOperations.ReadTextFile(directoryOfFoundHeaderFile, out headerFileText);
        StringHelper.PreProcessCodeToIdentifyNextBlockOfIncludesAndNamespaces(ref headerFileText);

        List<string> headerFileLines = StringHelper.SmartSplit(headerFileText);

        SourcePreparation.ConvertBlockComments(headerFileLines);

        // Offset after the include line for each insert, keeping the order. With an include-only
        // header of 3 lines and file-name flagging off: Process Only Start at +1, header lines at
        // +2 to +4, Process Only End at +5 and Header File End at +6.
        int newFirstLineNumberToProcess = 0;

        if (keepAsIncludeOnly)
        {
            newFirstLineNumberToProcess++;
            fileInLines.Insert(lineNumber + newFirstLineNumberToProcess,
                $"{CommentHandling.CommentMarker}Dorbevo Process Only Start");
        }
        else if (higherLevelIfWasDorbevoProcessOnly)
        {
            newFirstLineNumberToProcess++;
            fileInLines.Insert(lineNumber + newFirstLineNumberToProcess,
                $"{CommentHandling.CommentMarker}Dorbevo Process Only Suspend Start");
        }

        if (Options.PatternConversionOptions.FlagIncludedFileName && !keepAsIncludeOnly)
        {
            newFirstLineNumberToProcess++;
            fileInLines.Insert(lineNumber + newFirstLineNumberToProcess,
                $"{CommentHandling.CommentMarker}Dorbevo Original File Option Start:{fileNameFromInclude}");
        }


        for (int i = 0; i < headerFileLines.Count; i++)
        {
            newFirstLineNumberToProcess++;
            fileInLines.Insert(lineNumber + newFirstLineNumberToProcess, headerFileLines[i]);
        }

        if (keepAsIncludeOnly)
        {
            newFirstLineNumberToProcess++;
            fileInLines.Insert(lineNumber + newFirstLineNumberToProcess,
                $"{CommentHandling.CommentMarker}Dorbevo Process Only End");
        }
        else if (higherLevelIfWasDorbevoProcessOnly)
        {
            newFirstLineNumberToProcess++;
            fileInLines.Insert(lineNumber + newFirstLineNumberToProcess,
                $"{CommentHandling.CommentMarker}Dorbevo Process Only Suspend End");
        }

        // Always inserted, so every push onto the header stack has a matching pop in the walk.
        newFirstLineNumberToProcess++;
        fileInLines.Insert(lineNumber + newFirstLineNumberToProcess,
            $"{CommentHandling.CommentMarker}Dorbevo Header File End");

        if (Options.PatternConversionOptions.FlagIncludedFileName && !keepAsIncludeOnly)
        {
            newFirstLineNumberToProcess++;
            fileInLines.Insert(lineNumber + newFirstLineNumberToProcess,
                $"{CommentHandling.CommentMarker}Dorbevo Original File Option End:{fileNameFromInclude}");
        }

        // The include line itself is not emitted; the walk continues into the inserted lines.
        result.UpdatedLine = "ignore";
        return result;
    }


    /// <summary>
    /// Result of ProcessIncludeLine: the line to emit in place of the include, or the "ignore"
    /// marker.
    /// </summary>
    private class PreprocessIncludeDirectiveResult
    {
        public bool AbortConversion;
        public string UpdatedLine = "";
    }

    /// <summary>
    /// Per-file result of ProcessCppFile, including the counted line total and the joined output
    /// text.
    /// </summary>
    private class PreprocessEntityResult
    {
        public int LinesRemoved;
        public bool FullCoverage;
        public string ProcessedText = "";
    }

    /// <summary>
    /// Result handed back by ProcessCppTextForPreprocessing to callers outside this class.
    /// </summary>
    internal class PostPreprocessResult
    {
        public bool FullCoverage;
        public string ProcessedText = "";
    }
}
