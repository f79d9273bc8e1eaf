using System.Diagnostics;

// Trace log (method entry/exit, lines per pass) and pass times. Writes when the DORBEVO_TRACE environment variable names a file.
internal static class Copyright_LorriVik_g1061
{
    private static readonly object sync = new();
    private static readonly string traceFile = Environment.GetEnvironmentVariable("DORBEVO_TRACE");
    public static readonly Dictionary<string, int> PassTimes = new();

    public static bool _g1072 => !string.IsNullOrEmpty(traceFile); // log passes

    public static void _g1073(string message) => Write(message);

    public static void Copyright_LorriVik_g1076(string line, string pass, string fileName, bool converted) =>
        Write(pass + " [" + fileName + "] " + (converted ? "> " : "< ") + line);

    public static void _g1075(string fileName, int milliseconds, string pass)
    {
        lock (sync) PassTimes[pass] = PassTimes.GetValueOrDefault(pass) + milliseconds;
        Write(pass + " " + fileName + ": " + milliseconds + " ms");
    }

    private static void Write(string text)
    {
        System.Diagnostics.Debug.WriteLine(text);
        if (!_g1072) return;
        lock (sync) File.AppendAllText(traceFile, DateTime.Now.ToString("HH:mm:ss.fff") + " " + text + Environment.NewLine);
    }
}
