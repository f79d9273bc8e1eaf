/// <summary> Pages of the program; the console starts on the first. </summary>
internal static class _g42
{
    public const int InitializePageIndex = 0;
}
