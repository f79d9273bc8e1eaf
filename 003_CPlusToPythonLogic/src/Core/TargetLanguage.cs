// The language the shared conversion code writes: this converter writes Python.
internal static class TargetLanguage
{
    public static bool IsPython => true;
    public static bool IsCSharp => false;
    public static bool IsJava => false;
}
