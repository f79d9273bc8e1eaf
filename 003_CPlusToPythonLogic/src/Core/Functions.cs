/// <summary>
/// Ordinal, culture-independent position of value in text, or -1 when absent.
/// </summary>
internal static class Functions
{
    public static int IndexOf(string text, string value) => text.IndexOf(value, StringComparison.Ordinal);
}
