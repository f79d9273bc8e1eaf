internal static class Namespaces
{
    // which part of a namespace path is meant
    public enum Part { None, First, Last }
}
