// The helper classes that converted code may need (HelperClassRegistry).
public enum HelperClassKind
{
    ArrayHelper,
    RefObject
}

// The converted files' extension.
internal static class OutputFile
{
    internal const string Extension = ".py";
}
