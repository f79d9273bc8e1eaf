using System.Collections.Generic;

/// <summary>The namespaces imported by 'using namespace' directives in the code being converted.</summary>
internal static class UsingDirectives
{
    private static readonly HashSet<string> imported = new();

    /// <summary>'using namespace ns;' was met (the directive is passed on without 'namespace').</summary>
    public static void MarkUsingDeclarationOccurred(string name) => imported.Add(name.Trim());

    /// <summary>Whether std (or std::name) may be used unqualified.</summary>
    public static bool IsStdImported(string name) => imported.Contains("std") || Common.AssumeStdNamespace() || (name.Length > 0 && imported.Contains("std::" + name));
}
