/*
 * Drives the console converter: it initializes the app, converts according to the command-line
 * arguments when there are any, and then may enter an interactive prompt that accepts further
 * conversions. PerformCommandLineConversion acts only when exactly two arguments remain after an
 * imported options file is left out of the count. If the first of them is an existing directory it
 * starts a folder conversion, if it is an existing file it starts a single-file conversion, and
 * anything else does nothing.
 */
namespace CPlusToPythonConsole;

internal class Program
{
    private static async Task Main(string[] args)
    {
        TraceLog.LogMessage("+ Main method");

        // A failed initialization has already printed its reason, so Main ends here without
        // entering the prompt.
        if (!await ConsoleCommon.InitializeConsoleApp(args))
        {
            return;
        }

        if (args.Length != 0)
        {
            await PerformCommandLineConversion(args);
        }
        else
        {
            Console.WriteLine("Called without arguments");
        }

        TraceLog.LogMessage("- Main method");

        // Starting with no arguments always ends in the prompt; with arguments the prompt follows
        // only when KeepConsoleOpen is set.
        if (Options.GeneralSettings.KeepConsoleOpen ||
            args.Length == 0)
        {
            await ConsoleCommon.ConsoleLoop();
        }
    }

    public static async Task PerformCommandLineConversion(string[] args)
    {
        int paramNum;
        // An imported options file is the last argument and is neither source nor target, so
        // "a.cpp a.py opts.opt" counts as 2.
        if (ConsoleCommon._importedOptions)
        {
            paramNum = args.Length - 1;
        }
        else
        {
            paramNum = args.Length;
        }

        switch (paramNum)
        {
            case 2:
            {
                // Directory conversion
                if (Directory.Exists(args[0].Trim()))
                {
                    var sourceDir = Path.GetFullPath(args[0].Trim());
                    var targetDir = Path.GetFullPath(args[1].Trim());

                    await ConsoleFolderConversion.RunFolderConversion(
                        sourceDir, targetDir, true, false);
                }
                else if (File.Exists(args[0].Trim()))
                {
                    // Single file conversion
                    var sourceFile = Path.GetFullPath(args[0].Trim());
                    var targetFile = Path.GetFullPath(args[1].Trim());
                    var dir = Path.GetDirectoryName(sourceFile);

                    RecentFolders.LastCppFileFolder = dir;

                    FileOperations.ReadTextFile(sourceFile, out string fileContents);

                    ConversionRunner.ConversionResult res =
                        await ConversionRunner.ConvertCode(fileContents,
                            Path.GetFileName(sourceFile), dir);
                    // Nothing is written when conversion yields no code, so an existing target
                    // file is left untouched.
                    if (res.ConvertedCode.Length >
                        0)
                    {
                        ConversionRunner
                            .SaveResult(targetFile, res.ConvertedCode);
                    }
                }

                break;
            }
        }
    }
}
