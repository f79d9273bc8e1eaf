using System.Diagnostics;

// Trace log (method entry/exit, lines per pass) and pass times. Writes when the DORBEVO_TRACE environment variable names a file.
internal static class TraceLog
{
    private static readonly object sync = new();
    /// <summary>
    /// Read once, when the type is first used, so setting the variable later has no effect.
    /// </summary>
    private static readonly string traceFile = Environment.GetEnvironmentVariable("DORBEVO_TRACE");
    public static readonly Dictionary<string, int> PassTimes = new();

    public static bool LogPasses => !string.IsNullOrEmpty(traceFile); // log passes

    public static void LogMessage(string message) => Write(message);

    public static void LogConvertedLine(string line, string pass, string fileName, bool converted) =>
        Write(pass + " [" + fileName + "] " + (converted ? "> " : "< ") + line);

    public static void LogPassTime(string fileName, int milliseconds, string pass)
    {
        // Times add up per pass over all files. The same lock guards the dictionary and the
        // appends to the trace file.
        lock (sync) PassTimes[pass] = PassTimes.GetValueOrDefault(pass) + milliseconds;
        Write(pass + " " + fileName + ": " + milliseconds + " ms");
    }

    private static void Write(string text)
    {
        // Debug output is always written. The file is written only when the variable names one.
        System.Diagnostics.Debug.WriteLine(text);
        if (!LogPasses) return;
        lock (sync) File.AppendAllText(traceFile, DateTime.Now.ToString("HH:mm:ss.fff") + " " + text + Environment.NewLine);
    }
}
