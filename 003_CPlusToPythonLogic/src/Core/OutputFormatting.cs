// Indentation of the converted Python code and the console's examples text.
internal static class OutputFormatting
{
    public static string IndentText // one indentation level (an option)
    {
        // The value "tab" gives one tab. Any other value is read as a number of spaces, and text
        // that is not a number gives four ("2" gives two spaces, "x" gives four).
        get => Options.indentation == "tab" ? "\t" : new string(' ', int.TryParse(Options.indentation, out int spaces) ? spaces : 4);
        // Any value other than a single tab is stored as its length, so "    " is stored as "4".
        set => Options.indentation = value == "\t" ? "tab" : value.Length.ToString();
    }
    public static string SwitchValueVariable => "_switch_value"; // temporary variable of a converted switch

    public static string ConsoleExamplesText =>
        "Convert a file:\n\n  CPlusToPythonConsole \"C:\\source\\program.cpp\" \"C:\\target\\program.py\"\n\n" +
        "Convert a folder:\n\n  CPlusToPythonConsole \"C:\\source folder\" \"C:\\target folder\"\n\n" +
        "Convert with the options of an options file (exported from the desktop converter's File menu):\n\n" +
        "  CPlusToPythonConsole \"C:\\source folder\" \"C:\\target folder\" \"C:\\options\\CPlusToPython.opt\"\n\n" +
        "Paths containing spaces must be enclosed in double quotes.";
}
