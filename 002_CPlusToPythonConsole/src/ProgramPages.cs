/// <summary> Pages of the program; the console starts on the first. </summary>
internal static class ProgramPages
{
    /// <summary>
    /// Zero-based, so the first page is index 0.
    /// </summary>
    public const int InitializePageIndex = 0;
}
