// Deep copies of the collections that the context trackers keep (null stays null; copy makes copies of the elements).
internal static class CollectionCopies
{
    public static List<T> DeepCopy<T>(List<T> items, Func<T, T> copy = null) =>
        items == null ? null : items.Select(item => copy == null ? item : copy(item)).ToList();

    public static IReadOnlyList<T> DeepCopy<T>(IReadOnlyList<T> items, Func<T, T> copy = null) =>
        items == null ? null : items.Select(item => copy == null ? item : copy(item)).ToList();

    public static HashSet<T> DeepCopy<T>(HashSet<T> items, Func<T, T> copy = null) =>
        items == null ? null : new HashSet<T>(items.Select(item => copy == null ? item : copy(item)), items.Comparer);

    // a stack enumerates from the top: the copy is built from the bottom up to keep the order
    public static Stack<T> DeepCopy<T>(Stack<T> items, Func<T, T> copy = null) =>
        items == null ? null : new Stack<T>(items.Reverse().Select(item => copy == null ? item : copy(item)));

    public static Dictionary<TKey, TValue> DeepCopy<TKey, TValue>(Dictionary<TKey, TValue> items) =>
        items == null ? null : new Dictionary<TKey, TValue>(items, items.Comparer);
}
