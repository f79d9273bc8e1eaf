using System.Collections.Generic;

/// <summary>The functions the user's own code defines or the user replaces; a library function of the same name and arity is left as it is.</summary>
internal static class UserDefinitions
{
    private static readonly HashSet<string> Functions = new();

    public static void AddFunction(string name, string namespaceName, int argumentCount) => Functions.Add(namespaceName + "::" + name + "/" + argumentCount);

    public static void Clear() => Functions.Clear();

    public static bool IsUserDefinedFunction(string name, int argumentCount) => IsUserDefinedFunction(name, "", argumentCount);

    // a function that the code defines, or that the user's free function replacements replace, is not a library call
    public static bool IsUserDefinedFunction(string name, string namespaceName, int argumentCount) =>
        Functions.Contains("::" + name + "/" + argumentCount) || SymbolTable.Current.HasMethod(name, argumentCount, "") || (namespaceName.Length > 0 && Functions.Contains(namespaceName + "::" + name + "/" + argumentCount))
        || CPlusToPythonLogic.HelperFunctions.ConversionMethodsReplacementFunctions.FunctionShouldBeReplaced(name, argumentCount) || (namespaceName.Length > 0 && CPlusToPythonLogic.HelperFunctions.ConversionMethodsReplacementFunctions.FunctionShouldBeReplaced(name, namespaceName, argumentCount));
}

/// <summary>The Python modules the converted code needs to import.</summary>
internal sealed class ImportTracker
{
    public bool UsesRandom { get; private set; }
    public bool UsesTime { get; private set; }

    public void RequireRandomModule() => UsesRandom = true;

    public void RequireTimeModule() => UsesTime = true;
}
