using System.Collections.Generic;
using System.Linq;

/// <summary>The user's replacements for library free functions, as the options store holds them (free function replacements dialog, options file).</summary>
internal static class ConversionMethods
{
    /// <summary>
    /// Recomputed on every read, so changes in the options store take effect at once; each
    /// enumeration builds new CSharpFunctionConversion objects.
    /// </summary>
    public static IEnumerable<CSharpFunctionConversion> conversions => OptionsStore.FunctionReplacements.Select(f => new CSharpFunctionConversion(f._functionToReplace, f._functionNamespace,
        f._minExpectedArguments, f._maxExpectedArguments, f._isInstanceMember, f._isMethod, f._replacementMember, f._staticMemberClassName, f._positionOfArgumentBecomingInstance));
}

/// <summary>Known class names (a static replacement qualified with a class name applies only where that class exists).</summary>
internal static class DictionariesAndSets
{
    public static readonly Dictionary<string, string> AllClassNames = new();
}
