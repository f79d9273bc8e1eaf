using System.Text;

// The converter comments of the final pass, written as Python comments before the line they concern.
internal static class ConversionMessages
{
    public static void ClearLine() => ConversionProgress.ClearPending();

    public static void AddWarning(object message) => ConversionProgress.AddConverterComment(message);

    public static void FlushTo(StringBuilder output) => ConversionProgress.Flush(output, "#");

    // the line being converted failed: the comment, then the original line
    public static void AppendError(StringBuilder output)
    {
        // A null issue gives the default failed-line text; the comment uses the Python "#" marker.
        ConversionProgress.AppendFailedLine(output, null, "#");
        // The original line follows unconverted, on its own line.
        output.Append("\r\n" + ConversionState.CurrentLine);
    }
}
