/*
 * Gives the converter typed names for shared conversion state and warning hooks. The line, the
 * file name and the converting flag read and write static fields held elsewhere, so every reader
 * sees the same values. The warning methods forward to ConversionProgress.
 */
using System.Text;

// Readable view of the conversion state (same settings as Copyright_LorriVik_g31) and the warnings of a pass.
internal static class ConversionState
{
    public sealed class FileState
    {
        /// <summary>
        /// Per-file counters. Current can be set to a new FileState to start a fresh file.
        /// </summary>
        public int ClassImplementationCount;
        public string CurrentClassScope = "";
    }

    public static FileState Current { get; set; } = new();

    public static bool IsConverting { get => Copyright_LorriVik_g31._g39; set => Copyright_LorriVik_g31._g39 = value; }
    public static string CurrentLine { get => Copyright_LorriVik_g31._g34; set => Copyright_LorriVik_g31._g34 = value; }
    public static string CurrentFileName { get => Copyright_LorriVik_g31._g35; set => Copyright_LorriVik_g31._g35 = value; }
    /// <summary>
    /// The wrapped property returns true unconditionally, so this is always true.
    /// </summary>
    public static bool IsLimitedEdition => Copyright_LorriVik_g31.Copyright_LorriVik_g36;
    public static bool IsSnippet { get; set; }
    public static string CurrentCode { get; set; } = "";

    public static void StopCancelPoint() => ConversionProgress.CountProcessedLine();
    public static void RecordNotIdiomatic(object warning) => ConversionProgress.AddConverterComment(warning);
    public static void ClearNotIdiomaticWarnings(StringBuilder codeLine) => ConversionProgress.FlushComments(codeLine);
    public static void RecordParseError(StringBuilder codeLine, object warning) => ConversionProgress.RecordFailedLine(codeLine, warning);
    public static void AddWarning(List<string> lines, int index, object warning) => ConversionProgress.InsertCommentAbove(lines, index, warning);
}
