/*
 * Compares two string lists for equal length and ordinally equal elements in order; two nulls are
 * equal, one null is not.
 */
using System.Collections.Generic;

internal static class CollectionHelper
{
    public static bool SequenceEquals(IReadOnlyList<string> first, IReadOnlyList<string> second)
    {
        if (first == null || second == null)
            return first == second;
        if (first.Count != second.Count)
            return false;
        for (int i = 0; i < first.Count; i++)
            if (first[i] != second[i])
                return false;
        return true;
    }
}
