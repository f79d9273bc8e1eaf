/*
 * Prepares the console app and runs its interactive prompt. InitializeConsoleApp runs startup
 * checks, registers code page encodings and loads default options. When the last of two or more
 * arguments ends in ".opt", it imports that file and sets _importedOptions, which
 * PerformCommandLineConversion reads to leave that argument out of its count. ConsoleLoop reads
 * one line at a time, answers help and version requests, and stops on exit or end of input. Any
 * other line is split with SplitArguments and sent down the same conversion path used for
 * command-line arguments.
 */
using System.Text;
using CPlusToPythonConsole;

internal static class ConsoleCommon
{
    /// <summary>
    /// Only this class sets it, and only to true, so once an options file has been imported the
    /// flag stays set for later prompt commands as well.
    /// </summary>
    public static bool _importedOptions { get; private set; }

    public static void SetPass(string message)
    {
        Console.WriteLine(message + "...");
    }

    public static async Task<bool> InitializeConsoleApp(string[] args)
    {
        TraceLog.LogMessage("+ InitializeConsoleApp");
        AppCore.SetCurrentPageIndex(ProgramPages.InitializePageIndex);

        await _g2253._g2269();
        await _g2253.Copyright_LorriVik_g2271();
        await _g2253._g2272();

        // A non-empty location returned here ends initialization with a message that includes it.
        _g2808.Copyright_LorriVik_g2821(out string packagesLocation);
        if (packagesLocation.Length > 0)
        {
            Console.WriteLine(_g1288._g1289() + " (" + packagesLocation + "). " + _g1288.Copyright_LorriVik_g1301() + ".");
            return false;
        }

        if (Copyright_LorriVik_g31.Copyright_LorriVik_g36)
        {
            Console.WriteLine(_g1288._g1302());
            return false;
        }

        // Register the code page encodings, which are not available by default on .NET Core
        // https://stackoverflow.com/questions/50858209/system-notsupportedexception-no-data-is-available-for-encoding-1252-net-core
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        OptionsFileManager.InitializeOptions();

        // A lone argument is never taken as an options file, so starting with just "opts.opt"
        // imports nothing and then counts as one argument, which converts nothing.
        if (args.Length > 1)
        {
            // Lower-casing first makes the extension test case-insensitive, so "Settings.DAT" is
            // rejected as well.
            if (OrdinalStringExtensions.EndsWithExact(args[args.Length - 1].ToLower(), ".dat"))
            {
                Console.WriteLine("Command line conversion now only accepts the options file ('.opt' extension). You can generate this from the UI version of the converter via the File menu.");
                return false;
            }
            if (OrdinalStringExtensions.EndsWithExact(args[args.Length - 1].ToLower(), ".opt"))
            {
                // Load the options
                _importedOptions = true;
                var opFile = Path.GetFullPath(args[args.Length - 1].Trim());
                if (!OptionsFileManager.ImportOptions(opFile))
                {
                    Console.WriteLine("The file " + opFile + " was not found.");
                    return false;
                }
            }
        }

        TraceLog.LogMessage("- InitializeConsoleApp");
        return true;
    }

    public static async Task ConsoleLoop()
    {
        while (true)
        {
            Console.Write("> ");
            // ReadLine gives null at end of input; the help and version comparisons are false for
            // null, and the exit test checks for null before it calls ToLower.
            string searchArgs = Console.ReadLine();
            if (searchArgs == "h" || searchArgs == "help")
            {
                Console.WriteLine("Available commands:");
                Console.WriteLine("  version or v      Display version information");
                Console.WriteLine("  exit or Ctrl-C    Close the application");
                Console.WriteLine("  [args]            Perform a new conversion with the specified arguments - examples below");
                Console.WriteLine();

                foreach (string s in CodeTextScanning.SplitAtTopLevel(
                             OutputFormatting.ConsoleExamplesText.Replace("\n\n", "\n"), '\n', false))
                {
                    Console.WriteLine(s);
                }
                
                continue;
            }
            
            if (searchArgs == "v" || searchArgs == "version")
            {
                string fetchVer = _g2253._g2279;
                string curVer = AppCore.CurrentVersion;
                // The fetched version is shown only when one exists and differs from both the
                // current version and the other stored value.
                if (fetchVer.Length > 0 && fetchVer != curVer && fetchVer != _g2253._g2278)
                {
                    Console.WriteLine(curVer + " (latest version: " + fetchVer + ")");
                }
                else
                {
                    Console.WriteLine(AppCore.CurrentVersion);
                }
                continue;
            }
            
            // Only exit is matched case-insensitively; help and version must be typed in lower
            // case.
            if (searchArgs == null || searchArgs.ToLower() == "exit")
            {
                break;
            }

            // Support for double quotes around command-line arguments
            // https://stackoverflow.com/questions/2821509/getting-original-command-line-when-main-takes-string-args#answer-2823184
            string[] args = SplitArguments(searchArgs);
            await CPlusToPythonConsole.Program.PerformCommandLineConversion(args);
        }
    }

    /// <summary>
    /// Double quotes turn whitespace into ordinary characters and are themselves dropped;
    /// whitespace outside quotes ends an argument, and runs of it yield no empty arguments. For
    /// example, "C:\My Src" out becomes [C:\My Src, out], and an unclosed quote keeps the rest of
    /// the line in one argument.
    /// </summary>
    private static string[] SplitArguments(string commandLine)
    {
        List<string> result = [];
        var arg = new StringBuilder();
        var doublequote = false;

        foreach (char c in commandLine)
        {
            if (c == '"') { doublequote = !doublequote; }
            else if (char.IsWhiteSpace(c) && !doublequote)
            {
                if (arg.Length > 0)
                {
                    result.Add(arg.ToString());
                    arg.Clear();
                }
            }
            else { arg.Append(c); }
        }
        if (arg.Length > 0) result.Add(arg.ToString());
        return result.ToArray();
    }
}
