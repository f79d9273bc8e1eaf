using System.Collections.Generic;

/// <summary>The user's replacements for library free functions (edited in the free function replacements dialog).</summary>
internal static class ConversionMethods
{
    public static readonly List<CSharpFunctionConversion> conversions = new();
}

/// <summary>Known class names (a static replacement qualified with a class name applies only where that class exists).</summary>
internal static class DictionariesAndSets
{
    public static readonly Dictionary<string, string> AllClassNames = new();
}
