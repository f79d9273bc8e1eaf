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
    private static readonly Dictionary<StlCollectionKind, string> names = new Dictionary<StlCollectionKind, string>
    {
        { StlCollectionKind.STLVector, "std::vector" },
        { StlCollectionKind.STLList, "std::list" },
        { StlCollectionKind.STLMap, "std::map" },
        { StlCollectionKind.STLUnorderedMap, "std::unordered_map" },
        { StlCollectionKind.STLSet, "std::set" },
        { StlCollectionKind.STLUnorderedSet, "std::unordered_set" },
    };

    // the type that an expression of this collection is inferred to have
    internal static string GetInferredName(StlCollectionKind kind) => names[kind];

    // the type written in a declaration of this collection
    internal static string GetDeclaredName(StlCollectionKind kind) => names[kind];

    // the C++ collection behind a converted (Python) collection name (ContainerTypes)
    internal static string GetStlName(string typeName) => ContainerTypes.GetSourceName(typeName);

    internal static bool IsFunctionalType(string typeName)
    {
        string type = typeName.Trim();
        return type.StartsWith("std::function") || type.StartsWith("function<") || type.StartsWith("Callable");
    }
}
