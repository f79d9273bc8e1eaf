/*
 * Classifies C++ or converted type names into a few value kinds and splits type text into its base
 * name, generic arguments and array suffix. It also keeps a static registry of user-declared types
 * and records which Python typing names a converted file needs. The registry in
 * ClassNameExtensions is shared by every caller, so a type is found only after AddArchetype has
 * registered it. TypingParts flags can only be switched on.
 */
using System.Collections.Generic;

namespace CPlusToPythonLogic;

// Type names and type-hint helpers used by RandomClassNameExtensions.

internal enum CsVariableType
{
    Other,
    Integer,
    Boolean,
    Double,
    Float,
    Char,
    String,
    Object
}

internal static class PrimitiveTypes
{
    private static readonly HashSet<string> integerTypes = new HashSet<string>
    {
        "int", "long", "short", "byte", "sbyte", "uint", "ulong", "ushort", "signed", "unsigned", "size_t", "ptrdiff_t",
        "int8_t", "int16_t", "int32_t", "int64_t", "uint8_t", "uint16_t", "uint32_t", "uint64_t", "wchar_t"
    };

    // the kind of a (C++ or converted) type name: "unsigned long long", "const std::string&", "bool", "T*" ...
    public static CsVariableType GetPrimitiveType(string type)
    {
        // "const std::string&" becomes "string": every "const " and "std::" is removed, then
        // trailing '&' and spaces are dropped.
        string name = type.Replace("const ", "").Replace("std::", "").TrimEnd('&', ' ').Trim();
        // For a pointer, "const char*" gives String, while "T*" or "int*" gives Object.
        if (name.EndsWith('*'))
            return name.TrimEnd('*', ' ') == "char" ? CsVariableType.String : CsVariableType.Object;
        switch (name)
        {
            case "bool": return CsVariableType.Boolean;
            case "double": return CsVariableType.Double;
            case "float": return CsVariableType.Float;
            case "char": return CsVariableType.Char;
            case "string" or "String" or "str" or "wstring": return CsVariableType.String;
            case "object" or "void": return CsVariableType.Object;
        }
        // Each space-separated word must be an integer word. "unsigned long long" gives Integer,
        // but "unsigned Foo" gives Other.
        foreach (string word in name.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
            if (!integerTypes.Contains(word) && word != "long" && word != "int")
                return CsVariableType.Other;
        // An empty name, such as one left from "const " alone, splits into no words and so gives
        // Other instead of Integer.
        return name.Length > 0 ? CsVariableType.Integer : CsVariableType.Other;
    }

    // whole-number types are given the literal 0 when a default is needed
    public static bool CsTypeUsesDefaultForAssignment(CsVariableType type) => type == CsVariableType.Integer;
}

internal static class CPlusToPythonConverter
{
    // "dict<str, int>[]" gives "dict", "str, int" and "[]"
    public static void SimpleTypeParts(string text, out string type, out string simpleType, out string arrayTypes)
    {
        text = text.Trim();
        int bracket = text.IndexOf('[');
        int open = text.IndexOf('<');
        // When a '<' comes before the first '[', that '[' may sit inside the template arguments.
        // The search then restarts after the matching '>', so "map<int, int[2]>[]" gives the
        // suffix "[]". If no '>' matches, -1 + 1 restarts the search at 0.
        if (open > -1 && bracket > open)
            bracket = text.IndexOf('[', CSharpTypeConversion.CPlusIndexOfMatchingRightAngleBracket(text, open) + 1);
        arrayTypes = bracket > -1 ? text.Substring(bracket) : "";
        text = bracket > -1 ? text.Substring(0, bracket).TrimEnd() : text;
        CPlusGenericSupport.CPlusSeparateBaseClassFromGenericParameters(text, out type, out simpleType);
    }

    public static int GenericArity(string simpleType) => CPlusTemplateSupport.CPlusCountTemplateArguments(simpleType);
}

internal static class StringExtensions
{
    // the top-level type arguments of a list such as "str, List<int>"
    public static List<string> SplitSimpleTypes(string simpleTypes) => CPlusTypeConversion.CPlus_Split(simpleTypes, ',', true).ConvertAll(part => part.Trim());
}

// a declared type's shape: its name, the number of its type parameters and its category
internal sealed class Archetype
{
    public const TypeCategory FunctionPointerType = TypeCategory.FunctionPointerType;

    public string Name { get; }
    public int Arity { get; }
    public TypeCategory Kind { get; }
    public bool IsEnum { get; }

    public Archetype(string name, int arity, TypeCategory kind, bool isEnum)
    {
        Name = name;
        Arity = arity;
        Kind = kind;
        IsEnum = isEnum;
    }
}

// the user types declared in the code being converted
internal static class ClassNameExtensions
{
    private static readonly Dictionary<string, Archetype> archetypes = new Dictionary<string, Archetype>();

    /// <summary>
    /// The key joins the name and the arity with a backtick, so "Pair`0" and "Pair`2" are separate
    /// entries. Adding the same name and arity again replaces the earlier entry.
    /// </summary>
    public static void AddArchetype(Archetype archetype) => archetypes[archetype.Name + "`" + archetype.Arity] = archetype;

    public static Archetype GetArchetype(string type, int arity) => archetypes.TryGetValue(type + "`" + arity, out Archetype archetype) ? archetype : null;

    /// <summary>
    /// Only the arity-0 entry is consulted, so a templated type is never reported as an enum. An
    /// unknown name gives false.
    /// </summary>
    public static bool IsEnumDeclaration(string type) => GetArchetype(type, 0)?.IsEnum ?? false;
}

// what a converted file needs from Python's 'typing' module
internal sealed class LocationsToConvert
{
    public sealed class TypingParts
    {
        public bool UsesList { get; private set; }
        public bool UsesDict { get; private set; }
        public bool UsesCallable { get; private set; }
        public bool UsesOptional { get; private set; }

        public void ListUsed() => UsesList = true;
        public void DictUsed() => UsesDict = true;
        public void CallableUsed() => UsesCallable = true;
        public void OptionalUsed() => UsesOptional = true;
    }

    /// <summary>
    /// A single TypingParts object belongs to each LocationsToConvert. Its flags only go from false
    /// to true.
    /// </summary>
    public TypingParts CheckListOrDictOTAParts { get; } = new TypingParts();
}
