using System.Collections.Generic;

internal enum StlCollectionKind
{
    STLVector,
    STLList,
    STLMap,
    STLUnorderedMap,
    STLSet,
    STLUnorderedSet
}

// The C++ standard library collections and the Python types they become.
internal static class StlCollections
{
    private static readonly Dictionary<StlCollectionKind, (string Cpp, string Python)> names = new Dictionary<StlCollectionKind, (string, string)>
    {
        { StlCollectionKind.STLVector, ("std::vector", "list") },
        { StlCollectionKind.STLList, ("std::list", "list") },
        { StlCollectionKind.STLMap, ("std::map", "dict") },
        { StlCollectionKind.STLUnorderedMap, ("std::unordered_map", "dict") },
        { StlCollectionKind.STLSet, ("std::set", "set") },
        { StlCollectionKind.STLUnorderedSet, ("std::unordered_set", "set") },
    };

    // the type that an expression of this collection is inferred to have
    internal static string GetInferredName(StlCollectionKind kind) => names[kind].Cpp;

    // the type written in a declaration of this collection
    internal static string GetDeclaredName(StlCollectionKind kind) => names[kind].Cpp;

    // the C++ collection behind a converted (Python) collection name, or the name itself when it is a C++ one
    internal static string GetStlName(string typeName)
    {
        foreach (var entry in names.Values)
        {
            if (entry.Cpp == typeName || entry.Cpp == "std::" + typeName)
                return entry.Cpp;
        }
        foreach (var entry in names.Values)
        {
            if (entry.Python == typeName)
                return entry.Cpp;
        }
        return "";
    }

    internal static bool IsFunctionalType(string typeName)
    {
        string type = typeName.Trim();
        return type.StartsWith("std::function") || type.StartsWith("function<") || type.StartsWith("Callable");
    }
}
