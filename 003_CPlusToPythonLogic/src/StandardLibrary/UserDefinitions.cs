using System.Collections.Generic;

/// <summary>The functions the user's own code defines; a library function of the same name and arity is left as it is.</summary>
internal static class UserDefinitions
{
    private static readonly HashSet<string> Functions = new();

    public static void AddFunction(string name, string namespaceName, int argumentCount) => Functions.Add(namespaceName + "::" + name + "/" + argumentCount);

    public static void Clear() => Functions.Clear();

    public static bool IsUserDefinedFunction(string name, int argumentCount) => IsUserDefinedFunction(name, "", argumentCount);

    public static bool IsUserDefinedFunction(string name, string namespaceName, int argumentCount) =>
        Functions.Contains("::" + name + "/" + argumentCount) || SymbolTable.Current.HasMethod(name, argumentCount, "") || (namespaceName.Length > 0 && Functions.Contains(namespaceName + "::" + name + "/" + argumentCount));
}

/// <summary>The Python modules the converted code needs to import.</summary>
internal sealed class ImportTracker
{
    public bool UsesRandom { get; private set; }
    public bool UsesTime { get; private set; }

    public void RequireRandomModule() => UsesRandom = true;

    public void RequireTimeModule() => UsesTime = true;
}
