/*
 * Holds process-wide state shared by the conversion code: the product's name, version and build
 * date, the detected operating system, a volatile cancel flag read under many property names, and
 * two parallel lists of statements interrupted by preprocessor directives. Reset clears the flag
 * and both lists; without it, statements recorded in one conversion would still be reported in the
 * next. The free edition's per-file line limit is tested by LineLimitReached and announced by the
 * two notice texts.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

// Product identity, the cancel flag that every pass polls, and the free edition's line limit.
internal static class AppCore
{
    public enum Product { CPlusToPython }

    public enum ConversionProblemType
    {
        CantSetMaximumStringWidthInFormatSpecifier,
        FormatSpecifierCannotBeConverted,
        FormatSpecifierZeroPaddingWithMinimumWidth,
        NoEquivalentToStandardStringEraseIfUsedAsRValue,
        NoEquivalentToStandardStringInsertIfUsedAsRValue,
        NoEquivalentToStandardStringReplaceIfUsedAsRValue,
        NoEquivalentToSTLVectorEraseMethod,
        NoEquivalentToSTLVectorInsertMethod
    }

    public static Product _currentProductEnum = Product.CPlusToPython;
    public static string CurrentProductName => "C++ to Python Converter";

    // current version
    public static string CurrentVersion => Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
    public static DateTime BuildDate => File.GetLastWriteTime(typeof(AppCore).Assembly.Location);

    /// <summary>
    /// Any platform that is neither Windows nor macOS is reported as Linux.
    /// </summary>
    public static OperatingSystemKind CurrentOperatingSystem =>
        RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? OperatingSystemKind.Windows :
        RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? OperatingSystemKind.MacOS : OperatingSystemKind.Linux;

    // the page (start-up stage) reached, used for error reports
    public static int CurrentPageIndex { get; private set; }
    public static void SetCurrentPageIndex(int pageIndex) => CurrentPageIndex = pageIndex;

    // the cancel flag and its readable spellings
    public static volatile bool CancelFlag;
    /// <summary>
    /// Each alias reads the same volatile field, so a cancel set from another thread is seen
    /// through all of them.
    /// </summary>
    public static bool CancelRequested => CancelFlag;
    public static bool ConversionAborted => CancelFlag;
    public static bool IsCancelled => CancelFlag;
    public static bool EscapePressed => CancelFlag;
    public static bool StopConverting => CancelFlag;
    public static bool BreakAllActivity => CancelFlag;
    public static bool AbortingProject => CancelFlag;
    public static bool bCancelled => CancelFlag;
    public static bool CancelConversion => CancelFlag;
    /// <summary>
    /// A separate plain field, not another alias of the cancel flag.
    /// </summary>
    public static bool CompareAllCodePaused;

    // statements interrupted by a preprocessor directive, with the file of each
    private static readonly List<string> interruptedStatements = [];
    private static readonly List<string> interruptedStatementFiles = [];
    public static IReadOnlyList<string> InterruptedStatements => interruptedStatements;
    public static IReadOnlyList<string> InterruptedStatementFiles => interruptedStatementFiles;
    public static bool HasInterruptedStatements => interruptedStatements.Count > 0;

    /// <summary>
    /// The two lists stay index-aligned: entry i of InterruptedStatementFiles is the file of entry
    /// i of InterruptedStatements, with null stored as "".
    /// </summary>
    public static void RecordInterruptedStatement(string statement, string file)
    {
        interruptedStatements.Add(statement ?? "");
        interruptedStatementFiles.Add(file ?? "");
    }

    // the statement handed to a nested conversion (kept for error reports)
    public static void QueueConversion(string line, string fileName)
    {
        Copyright_LorriVik_g31._g33 = line;
        Copyright_LorriVik_g31._g35 = fileName;
    }

    public static void ShowConversionProblemWarning(ConversionProblemType problem) => ConversionProgress.AddConverterComment(problem);

    public static void Reset()
    {
        CancelFlag = false;
        interruptedStatements.Clear();
        interruptedStatementFiles.Clear();
    }

    // free edition: code lines converted per file
    public const int FreeEditionLineLimit = 100;

    /// <summary>
    /// True only once the limit is exceeded: 100 lines gives false, 101 gives true.
    /// </summary>
    public static bool LineLimitReached(int lineCount) => lineCount > FreeEditionLineLimit;

    /// <summary>
    /// Starts with "#" so it is a Python comment, and ends with a blank line to separate it from
    /// the converted code.
    /// </summary>
    public static string LimitedEditionNotice =>
        "# Converted by the Free Edition of " + CurrentProductName + " (limited to " + FreeEditionLineLimit + " lines of code per file).\r\n\r\n";

    public static void AppendLineLimitNotice(StringBuilder output)
    {
        // The two leading line breaks leave a blank line between the last converted line and the
        // notice.
        output.Append("\r\n\r\n# " + Options.GeneralSettings.WarningCommentPrefix + " The Free Edition of " + CurrentProductName +
                      " stops converting after " + FreeEditionLineLimit + " lines of code.");
    }
}

internal enum OperatingSystemKind { Windows, Linux, MacOS }
