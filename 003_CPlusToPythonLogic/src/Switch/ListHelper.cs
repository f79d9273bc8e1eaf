internal static class ListHelper
{
    // a copy of the list (of copies of its items when copy is given)
    public static List<T> Clone<T>(List<T> items, Func<T, T> copy) =>
        items?.Select(item => copy == null ? item : copy(item)).ToList();
}
