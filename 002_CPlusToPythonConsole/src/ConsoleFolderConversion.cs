/*
 * Converts a whole source folder from the console. It checks both folders and clears the state
 * left by an earlier run. It then collects the code files by extension, drops the omitted ones,
 * runs two preprocessing passes and converts the result on the thread pool. Finally it writes the
 * converted files and any helper-class files, creates the target folders and can copy the non-code
 * files. AppCore.CancelFlag is checked before preprocessing and after conversion, and either check
 * stops the run before anything is written.
 */
using System.Text;
using CPlusToPythonConsole;

/// <summary> The console's folder converter: the steps of the desktop's FolderConversion.ConvertFolderAsync, with the
/// files converted by the same ConvertedFiles (the defines once in DefineConstants.py, the globals in ConversionGlobals.py). </summary>
internal static class ConsoleFolderConversion
{
    /// <summary>
    /// Returns true only when every step ran. A missing source folder, an invalid target or an
    /// empty file set print a message, while a failed preprocessing pass or a cancellation returns
    /// false with nothing printed here.
    /// </summary>
    public static async Task<bool> RunFolderConversion(string sourceFolder, string targetFolder, bool silent, bool runWithoutWaitDialog)
    {
        if (sourceFolder.Length == 0 || !Directory.Exists(sourceFolder))
        {
            Console.WriteLine("The " + ConverterLanguages.SourceLanguageName + " source folder specified was not found.");
            return false;
        }

        if (!FileOperations.IsValidTargetFolder(targetFolder, sourceFolder, out string targetErrorMessage))
        {
            Console.WriteLine(targetErrorMessage);
            return false;
        }

        // The folders are recorded as soon as both are valid, so they are kept even if the run
        // later finds no files or is cancelled.
        LastFolders.LastFolderConversionTarget = targetFolder;
        LastFolders.LastFolderConversionSource = sourceFolder;
        // These resets come before any collecting because later steps, such as
        // AddHeaderToTreatAsFullCppFile, add to the same shared state.
        ConversionProgress.ResetCounters();
        ConversionReset.ClearPreviousConversion();
        PreprocessorPass.Clear();

        List<string> files = new();
        // Each configured extension becomes a wildcard, so ".cpp" is searched as "*.cpp".
        foreach (string pattern in Options.IncludeSettings.CodeFileExtensions)
        {
            FileOperations.AddMatchingFiles(sourceFolder, "*" + pattern, files);
        }

        // This count is taken before the omitted files are removed, so a folder whose files are
        // all omitted still goes on with an empty list.
        if (files.Count == 0)
        {
            Console.WriteLine("No " + ConverterLanguages.SourceLanguageName + " source files were found in the folder specified.");
            return false;
        }

        List<string> directoryList = new();
        FileOperations.CollectTargetFolders(sourceFolder, targetFolder, sourceFolder, targetFolder, directoryList);

        // the files left out of this folder's conversions (chosen in the desktop converter): headers among them are still read
        List<string> filesToOmit = PreferencesHandling.GetFilesToOmit(sourceFolder);
        FileNameHelper.RemoveNames(files, filesToOmit);
        foreach (string header in filesToOmit.Where(IncludeFileHelper.IsHeaderFile))
        {
            PreprocessorPass.AddHeaderToTreatAsFullCppFile(Path.GetFileName(header));
        }

        RecentFolders.LastConversionFolder = sourceFolder;

        List<string> matchingIncludes = FileNameHelper.GetMatchingIncludes(files);

        if (AppCore.CancelFlag)
        {
            return false;
        }

        // the source files, then the headers that none of them converted
        var encodings = new Dictionary<string, Encoding>();
        var preprocessed = new Dictionary<string, string>();
        // Both passes fill the same encodings and preprocessed maps. The || short-circuit skips
        // the second pass once the first one fails.
        if (!PreprocessorPass.ProcessFiles(sourceFolder, files, false, encodings, preprocessed, matchingIncludes) ||
            !PreprocessorPass.ProcessFiles(sourceFolder, files, true, encodings, preprocessed, matchingIncludes))
        {
            return false;
        }

        // The map starts as null and is passed by ref so that DetectLineEndings can set it.
        // ConvertedFiles then receives whatever value it holds.
        Dictionary<string, string> directoryMapper = null;
        SourcePreparation.DetectLineEndings(preprocessed, ref directoryMapper);

        ConsoleCommon.SetPass("Converting");
        ConvertedFiles convertedFiles = new(sourceFolder, targetFolder, preprocessed, encodings, directoryMapper);
        await Task.Run(convertedFiles.Convert);

        // Nothing has been written yet at this point, so a cancel here leaves the target folder
        // without any converted files.
        if (AppCore.CancelFlag)
        {
            return false;
        }

        foreach (var helper in HelperClassRegistry.UsedHelpers)
        {
            // Each helper class in use is written at the root of the target folder, as UTF-8 with
            // or without a BOM depending on OutputPreferences.WriteUtf8Bom.
            convertedFiles.Files.Add(new ConvertedCodeFile(helper.OutputText, new UTF8Encoding(OutputPreferences.WriteUtf8Bom), Path.Combine(targetFolder, helper.FileName)));
        }

        foreach (ConvertedCodeFile file in convertedFiles.Files)
        {
            FileOperations.WriteTextFile(file.OutputPath, file.ConvertedText, file.Encoding);
        }

        FileOperations.CreateTargetFolders(targetFolder, directoryList);
        if (Options.GeneralSettings.CopyNonCodeFilesToTarget)
        {
            FileOperations.CopyUnconvertedFiles(sourceFolder, targetFolder, files);
        }

        if (!silent)
        {
            Console.WriteLine("The converted source code files have been saved.");
        }

        // The summary is printed even in silent mode, which hides only the "saved" message.
        Console.WriteLine(ConversionProgress.SummaryText);
        return true;
    }
}
