using System.Text;
using CPlusToPythonConsole;

/// <summary> The console's folder converter: every C/C++ file of a folder tree converted into a Python
/// file at the same place in the target tree. </summary>
internal static class _g2847
{
    public static async Task<bool> _g2850(string sourceFolder, string targetFolder, bool silent, bool runWithoutWaitDialog)
    {
        if (sourceFolder.Length == 0 || !Directory.Exists(sourceFolder))
        {
            Console.WriteLine("The " + _g78._g105 + " source folder specified was not found.");
            return false;
        }

        if (!Copyright_LorriVik_g2693.Copyright_LorriVik_g2699(targetFolder, sourceFolder, out string targetErrorMessage))
        {
            Console.WriteLine(targetErrorMessage);
            return false;
        }

        _g2670.Copyright_LorriVik_g2680 = targetFolder;
        _g2670.Copyright_LorriVik_g2678 = sourceFolder;
        _g1255.Copyright_LorriVik_g1268();
        _g158._g3();
        PreprocessorPass.Clear();

        List<string> files = new();
        foreach (string pattern in Options.Copyright_LorriVik_g791.Copyright_LorriVik_g823)
        {
            Copyright_LorriVik_g2693.Copyright_LorriVik_g2707(sourceFolder, "*" + pattern, files);
        }

        if (files.Count == 0)
        {
            Console.WriteLine("No " + _g78._g105 + " source files were found in the folder specified.");
            return false;
        }

        List<string> directoryList = new();
        Copyright_LorriVik_g2693.Copyright_LorriVik_g2710(sourceFolder, targetFolder, sourceFolder, targetFolder, directoryList);
        RecentFolders.LastConversionFolder = sourceFolder;

        // headers first (once), then the other files, as the desktop converter does
        var encodings = new Dictionary<string, Encoding>();
        var preprocessed = new Dictionary<string, string>();
        if (!PreprocessorPass.ProcessFiles(sourceFolder, files, true, encodings, preprocessed, null) ||
            !PreprocessorPass.ProcessFiles(sourceFolder, files, false, encodings, preprocessed, null))
        {
            return false;
        }

        ConsoleCommon.SetPass("Converting");
        List<string> targetNames = new();
        foreach (var (filePath, code) in preprocessed)
        {
            if (AppCore._g68)
            {
                return false;
            }

            Console.WriteLine(filePath);
            Copyright_LorriVik_g31._g35 = filePath;
            var converter = new CppToPythonConverter(code, false, Path.GetFileName(filePath), false);
            await Task.Run(converter.Convert);
            if (converter.ConvertedCode.Trim().Length == 0)
            {
                continue;
            }

            string targetName = FileNameHelper.GetTargetFileName(filePath, sourceFolder, targetFolder, targetNames);
            targetNames.Add(targetName);
            ConversionRunner.SaveResult(targetName, converter.ConvertedCode);
        }

        Copyright_LorriVik_g2693.Copyright_LorriVik_g2711(targetFolder, directoryList);
        if (Options._g318.Copyright_LorriVik_g333)
        {
            Copyright_LorriVik_g2693.Copyright_LorriVik_g2700(sourceFolder, targetFolder, files);
        }

        if (!silent)
        {
            Console.WriteLine("The converted source code files have been saved.");
        }

        Console.WriteLine(_g1255._g1285);
        return true;
    }
}
