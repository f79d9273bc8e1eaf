using System.Text;

// The converter comments of the final pass, written as Python comments before the line they concern.
internal static class ConversionMessages
{
    public static void ClearLine() => _g1255.ClearPending();

    public static void AddWarning(object message) => _g1255._g1277(message);

    public static void FlushTo(StringBuilder output) => _g1255.Flush(output, "#");

    // the line being converted failed: the comment, then the original line
    public static void AppendError(StringBuilder output)
    {
        _g1255.AppendFailedLine(output, null, "#");
        output.Append("\r\n" + ConversionState.CurrentLine);
    }
}
