global using StlType = StlContainerType;

internal enum ContainerKind { ListType, DictionaryType, TupleType }

internal enum LiteralType { None, Int, Float, Char, String }

internal enum TypeKind { ClassicUserDefinedType, EnumType, FunctionPointerType, TemplateTypeParameter }

internal static class StlTypeNames
{
    public static string GetPythonType(StlType type) => ContainerTypes.GetTargetName(type);

    public static bool IsConvertible(string pythonType) => ContainerTypes.IsTargetType(pythonType);

    /// <summary>The Python container for a C++ container type name (std::vector&lt;int&gt;, list&lt;int&gt;, std::map&lt;K, V&gt;, …): the first
    /// commit's (ContainerTypes), then those it has none for; "" for others.</summary>
    internal static string PythonTypeOf(string typeName)
    {
        // 'std::vector<int>' gives 'vector', which is looked up as 'std::vector'.
        string name = typeName.Trim();
        int angle = name.IndexOf('<');
        if (angle > -1)
            name = name.Substring(0, angle).Trim();
        if (name.StartsWith("std::"))
            name = name.Substring(5);
        string target = ContainerTypes.GetTargetNameFromSource("std::" + name);
        if (target.Length > 0)
            return target;
        // Names with no ContainerTypes mapping: deque and array become list, pair and tuple become
        // tuple.
        return name switch
        {
            "list" or "deque" or "array" => "list",
            "dict" => "dict",
            "pair" or "tuple" => "tuple",
            _ => ""
        };
    }
}
