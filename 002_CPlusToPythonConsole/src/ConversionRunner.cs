/*
 * Runs one conversion of C++ text and writes the result to disk. ConvertCode clears earlier
 * conversion state, preprocesses the source, refuses C++/CLI and runs the converter on a worker
 * thread. Its outer finally block reports the outcome through ReportResult on every way out,
 * including early returns and exceptions. SaveResult stores the trimmed code with CRLF line
 * endings.
 */
using System.Text;
using CPlusToPythonConsole;

internal static class ConversionRunner
{
    public static void SaveResult(string filePath, string code)
    {
        LastFolders.LastSaveFolder = Path.GetDirectoryName(filePath);

        //Write the file to disk
        if (code.Contains("\r\n"))
        {
            // Line endings become CRLF only when the code holds no CRLF at all; text with at least
            // one CRLF is written as it is, so any lone LF in it stays.
            FileOperations.WriteTextFile(filePath, code.Trim(),
                new UTF8Encoding(OutputPreferences.WriteUtf8Bom));
        }
        else
        {
            FileOperations.WriteTextFile(filePath, code.Trim().Replace('\n'.ToString(), "\r\n"),
                new UTF8Encoding(OutputPreferences.WriteUtf8Bom));
        }
    }

    public static async Task<ConversionResult> ConvertCode(string sourceCode, string fileName,
        string directory, bool isSnippet = false)
    {
        ConversionResult res = new();

        try
        {
            ConversionReset.ClearPreviousConversion();
            PreprocessorPass.Clear();
            PreprocessorPass.PostPreprocessResult convertedCppRes =
                PreprocessorPass.ProcessCppTextForPreprocessing(sourceCode, fileName, directory);
            // On cancellation the caller gets null, while the finally block still reports the
            // empty res.
            if (AppCore.CancelFlag)
            {
                return null;
            }

            sourceCode = convertedCppRes.ProcessedText;

            string cliInfo = null;
            if (SourcePreparation.ContainsManagedCpp(sourceCode, out cliInfo))
            {
                res.Message = "C++/CLI code is not handled by this converter.";

                return res;
            }

            // The flag is true only while the converter runs; the inner finally clears it on every
            // way out.
            Copyright_LorriVik_g31._g40 = true;
            try
            {
                if (_g2808._g2817)
                {
                    res.ConvertedCode = _g1288._g1292();
                    return res;
                }

                // FullCoverage from preprocessing becomes the converter's useOptionals argument,
                // and isSnippet is passed as false.
                CppToPythonConverter converter =
                    new(sourceCode, false, fileName, convertedCppRes.FullCoverage);
                await Task.Run(converter.Convert);
                if (AppCore.CancelFlag)
                {
                    // A cancelled run keeps ConvertedCode empty, so the caller has nothing to
                    // save.
                    return res;
                }

                res.ConvertedCode = converter.ConvertedCode;
            }
            finally
            {
                Copyright_LorriVik_g31._g40 = false;
            }

            return res;
        }
        finally
        {
            await ReportResult(res);
        }
    }
    
    private static async Task ReportResult(ConversionResult result)
    {
        if (result.Message.Length > 0)
        {
            Console.WriteLine(result.Message);
        }

        if (string.IsNullOrWhiteSpace(result.ConvertedCode))
        {
            Console.WriteLine("There are no conversion results to save at this time.");
        }
        else
        {
            Console.WriteLine(ConversionProgress.SummaryText);
        }
    }

    /// <summary>
    /// Both fields start as empty strings, which lets ReportResult read Message.Length and the
    /// caller test ConvertedCode.Length without null checks.
    /// </summary>
    internal class ConversionResult
    {
        public string ConvertedCode = "";
        public string Message = "";
    }
}
