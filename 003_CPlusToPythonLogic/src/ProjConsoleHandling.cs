/// <summary> Include handling lists of the conversion: system headers to process anyway, headers to leave
/// alone, and the additional folders searched for include files (the header options). </summary>
internal static class ProjConsoleHandling
{
    public static List<string> IncludeFilesToProcess { get; } = new();

    public static List<string> IncludeFilesToIgnore { get; } = new();

    public static List<string> PathsBeingIncludedInProcessing { get; } = new();
}
