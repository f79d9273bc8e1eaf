/*
 * Runs snippet conversion from the UI. ConvertSample puts a sample's source in the main window and
 * passes it to ConvertSnippet. ConvertSnippet preprocesses the code, rejects C++/CLI, runs
 * CppToPythonConverter on a worker thread and shows the outcome through ShowConversionResult from
 * a finally block. SaveConvertedFile writes results to disk with CRLF line endings.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

internal static class SnippetConverter {
    public static string HelpText => "The Snippet Converter tab allows you to convert code snippets or files. From the left side textbox, you can type or paste code snippets, insert files, or view converter sample snippets. Once a file or snippet is converted, you can select and copy the results, save the results to a file, or search the results.";

    /// <summary>
    /// Records the folder for later saves and trims the text. If the text has no CRLF pair, each
    /// bare LF becomes CRLF, so "a\nb" is written as "a\r\nb". Text that already contains a CRLF is
    /// written as it is, so mixed endings stay mixed.
    /// </summary>
    public static void SaveConvertedFile(string filePath, string contents) {
        LastFolders.LastSaveFolder = Path.GetDirectoryName(filePath);

        var fileContents = contents;
        if (fileContents.Contains("\r\n"))
            FileOperations.WriteTextFile(filePath, fileContents.Trim(), new UTF8Encoding(OutputPreferences.WriteUtf8Bom));
        else
            FileOperations.WriteTextFile(filePath, fileContents.Trim().Replace('\n'.ToString(), "\r\n"), new UTF8Encoding(OutputPreferences.WriteUtf8Bom));
    }

    /// <summary>
    /// The target code of the sample is discarded and the file names passed on are empty. Silent
    /// mode leaves the source box unchanged and also suppresses dialogs inside ConvertSnippet.
    /// </summary>
    public static async Task ConvertSample(Sample sample, bool silent = false) {
        if (Copyright_LorriVik_g31._g39) { // in process of converting
            await Dorbevo.UserInterface.ShowInformation(Dorbevo.ConversionMessages.ConversionInProgress);
        }
        else {
            Samples.GetSourceAndTarget(sample, out var sourceCode, out var _);

            if (!silent)
                Dorbevo.UserInterface.MainWindow.SourceCode = sourceCode;

            await ConvertSnippet(sourceCode, "", "", silent);
        }
    }

    /// <summary>
    /// Returns null if the in-progress flag is set, if the source is empty or whitespace, or if
    /// preprocessing was cancelled. Otherwise it returns a result whose Message and ConvertedCode
    /// have already been shown.
    /// </summary>
    public static async Task<ConversionResult> ConvertSnippet(string sourceCode, string sourceFileName, string targetFileName, bool silent = false) {
        var    result    = new ConversionResult();
        string checkLine = "";

        if (Copyright_LorriVik_g31._g39) { // in process of converting
            await Dorbevo.UserInterface.ShowInformation(Dorbevo.ConversionMessages.ConversionInProgress);
            return null;
        }

        if (string.IsNullOrWhiteSpace(sourceCode)) {
            if (!silent) { // Still on the main form.
                await Dorbevo.UserInterface.ShowInformation($"Enter some {ConverterLanguages.SourceLanguageName} code to convert.");
                Dorbevo.UserInterface.MainWindow.FocusOnSnippetSource();
            }
            return null;
        }

        // The outer finally turns this back on, and it covers every later return, including the
        // cancellation and C++/CLI exits.
        Dorbevo.UserInterface.MainWindow.SnippetConversionEnabled = false;

        result = new ConversionResult();

        try {
            ConversionReset.ClearPreviousConversion();
            HeaderPreprocessor.Reset();
            HeaderPreprocessor.PreprocessResult preprocessed = await HeaderPreprocessor.PreprocessCode(sourceCode, sourceFileName, targetFileName);

            if (AppCore.CancelFlag) {
                return null;
            }

            sourceCode = preprocessed.Code;

            // checkLine receives the matching line, which is quoted in the message, and no
            // conversion is attempted.
            if (SourcePreparation.ContainsManagedCpp(sourceCode, out checkLine)) {
                result.Message = $"C++/CLI code is not handled by this converter.\r\n\r\nC++/CLI is indicated by the line: \r\n\t{checkLine}";
                return result;
            }

            try {
                // The inner finally clears this again, even if Convert throws.
                Copyright_LorriVik_g31._g40 = true;

                ConversionReset.ClearPreviousConversion();
                HeaderPreprocessor.Reset();

                // If the source equals either of the first two values, the output is fixed and the
                // window reverts to the free edition. The next two values, or the _g2808._g2817
                // flag, give the same fixed output without reverting.
                if (sourceCode == _g1288._g1298() || sourceCode == _g1288._g1297()) {
                    _g2808.Copyright_LorriVik_g2816();
                    result.ConvertedCode = _g1288._g1292();
                    Dorbevo.UserInterface.MainWindow.RevertToFreeEdition();
                }
                else if (sourceCode == _g1288._g1300() || sourceCode == _g1288._g1299()) {
                    result.ConvertedCode = _g1288._g1292();
                }
                else if (_g2808._g2817) {
                    result.ConvertedCode = _g1288._g1292();
                } else {
                    var conversionLogic = new CppToPythonConverter(sourceCode, true, sourceFileName, preprocessed.HasIncludes);
                    // When not silent, sources of 1000 characters or more run behind a wait
                    // dialog, and the cancel flag is checked afterwards. A 999-character source,
                    // or any silent call, runs on the thread pool with no dialog.
                    if (!silent && sourceCode.Length >= 1000) {
                        await new Dorbevo.winWait("Converting...", "", true, () => Task.Run(conversionLogic.Convert)).ShowDialog(Dorbevo.UserInterface.MainWindow);

                        if (AppCore.CancelFlag) {
                            result.Message = Dorbevo.ConversionMessages.ConversionCancelled;
                            return result;
                        }
                    }
                    else
                        await Task.Run(conversionLogic.Convert);

                    result.ConvertedCode = conversionLogic.ConvertedCode;
                }
            }
            finally {
                Copyright_LorriVik_g31._g40 = false;
            }
        }
        finally {
            Dorbevo.UserInterface.MainWindow.SnippetConversionEnabled = true;

            // This also runs after the cancellation return inside the try. An empty ConvertedCode
            // then clears the output box.
            await ShowConversionResult(result);
        }

        return result;
    }

    private static async Task ShowConversionResult(ConversionResult conversionResult) {
        if (conversionResult.Message.Length > 0)
            await Dorbevo.UserInterface.ShowInformation(conversionResult.Message);

        if (conversionResult.ConvertedCode.Length > 0)
            Dorbevo.UserInterface.MainWindow.SetConvertedCode(conversionResult.ConvertedCode);
        else
            Dorbevo.UserInterface.MainWindow.OutputCode = "";

        // The second flag is cleared before the dialog opens, so the dialog appears once each time
        // that flag is set.
        if (Copyright_LorriVik_g31.Copyright_LorriVik_g36 && Copyright_LorriVik_g31.Copyright_LorriVik_g41) {
            Copyright_LorriVik_g31.Copyright_LorriVik_g41 = false;
            await new Dorbevo.winFreeEditionNag().ShowDialog(Dorbevo.UserInterface.MainWindow);
        }
    }

    /// <summary>
    /// Both fields start empty rather than null, and ShowConversionResult depends on this when it
    /// reads their Length.
    /// </summary>
    internal class ConversionResult {
        public string ConvertedCode = "";
        public string Message       = "";
    }
}
