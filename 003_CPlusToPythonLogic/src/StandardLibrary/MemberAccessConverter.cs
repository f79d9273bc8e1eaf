/*
 * Three parts of the standard-library conversion. MemberAccessConverter records what is known
 * about an expression's type and sends a following member access to the StandardLibraryConverter
 * routine for that Python type. InitializerConverter turns a brace initializer into a container
 * literal, a tuple or a constructor call, and ListInitializer applies it to each braced element of
 * a list. ConditionConverter rewrites a negated length comparison. ConditionConverter and
 * ListInitializer adjust the positions they receive by ref, so callers keep pointing at the same
 * text after an edit.
 */
using System.Collections.Generic;

/// <summary>Converts a member access that follows an already converted expression of a known Python type (str, list, dict).</summary>
internal sealed class MemberAccessConverter
{
    /// <summary>
    /// TypeName is the Python type name the dispatch switches on. Of the other properties, only
    /// TypeArguments is passed on, to the list and tuple routines.
    /// </summary>
    public string TypeName { get; }
    public bool IsStatic { get; }
    public bool IsPointer { get; }
    public TypeKind Kind { get; }
    public bool IsArray { get; }
    public string TypeArguments { get; }
    public string Qualifier { get; }

    public MemberAccessConverter(string typeName, bool isStatic, bool isPointer, TypeKind kind, bool isArray, string typeArguments, string qualifier)
    {
        TypeName = typeName;
        IsStatic = isStatic;
        IsPointer = isPointer;
        Kind = kind;
        IsArray = isArray;
        TypeArguments = typeArguments;
        Qualifier = qualifier;
    }

    /// <summary>The expression line[start..end) is of the converter's type; converts the member access that follows it.</summary>
    public static void ConvertMemberAccess(MemberAccessConverter converter, ref string line, bool isExpression, List<string> extraLines, ref int lineIndex, ref int start, ref int end, bool inStaticMethod, bool inConstructor)
    {
        // Acts only when line[start..end) is non-empty, end lies inside the line and the character
        // there is '.'.
        if (start < 0 || end >= line.Length || end <= start || line[end] != '.')
            return;
        string name = line.Substring(start, end - start);
        // Types other than str, list, dict and tuple leave the line unchanged.
        switch (converter.TypeName)
        {
            case "str":
                StandardLibraryConverter.ConvertStringMember(ref line, name, ref start, ref end);
                break;
            case "list":
                StandardLibraryConverter.ConvertVectorMember(ref line, name, converter.TypeArguments, ref start, ref end);
                break;
            case "dict":
                StandardLibraryConverter.ConvertMapMember(ref line, name, ref start, ref end);
                break;
            case "tuple":
                StandardLibraryConverter.ConvertPairMember(ref line, name, converter.TypeArguments, ref start, ref end);
                break;
        }
    }
}

/// <summary>Converts a brace initializer for a value of a given element type: lists, dictionaries, tuples and constructed objects.</summary>
internal sealed class InitializerConverter
{
    private readonly string _typeName;
    private readonly string _variableName;
    private readonly string _indentation;
    private readonly bool _isStatic;

    public InitializerConverter(string typeName, string variableName, string indentation, bool isStatic)
    {
        _typeName = typeName;
        _variableName = variableName;
        _indentation = indentation;
        _isStatic = isStatic;
    }

    public bool TryConvert(ref string initializer, bool nested)
    {
        string text = initializer.Trim();
        // The whole trimmed text must be a single brace pair, so "{1, 2}" passes while "{1} + x"
        // is rejected.
        if (!text.StartsWith('{') || TextUtils.FindClosing(text, 0) != text.Length - 1)
            return false;
        string pythonType = StlTypeNames.PythonTypeOf(_typeName);
        // Container types go to ConvertContainerInitializer with the untrimmed initializer;
        // otherwise the braces are dropped and their contents reused.
        if (ContainerTypes.IsTargetType(pythonType))
            return StandardLibraryConverter.ConvertContainerInitializer(ref initializer, _typeName, pythonType);
        string inner = text.Substring(1, text.Length - 2).Trim();
        // A tuple gets parentheses. A type name that is an identifier once '::' is removed becomes
        // a constructor call with '::' turned into '.', so "geo::Point" with "{1, 2}" gives
        // "geo.Point(1, 2)". Any other type returns false and leaves initializer untouched.
        if (pythonType == "tuple")
            initializer = "(" + inner + ")";
        else if (_typeName.Length > 0 && Identifiers.IsIdentifier(_typeName.Replace("::", "")))
            initializer = _typeName.Replace("::", ".") + "(" + inner + ")";
        else
            return false;
        return true;
    }
}

internal static class ListInitializer
{
    /// <summary>Converts each brace-enclosed element of the list initializer between braceStart and braceEnd for the element type.</summary>
    public static void ConvertElements(ref string initializer, string elementType, ContainerKind kind, int depth, bool isStatic, int braceStart, ref int braceEnd)
    {
        if (braceEnd <= braceStart)
            return;
        List<string> elements = TextUtils.SplitOutsideBrackets(initializer.Substring(braceStart + 1, braceEnd - braceStart - 1), ',', true);
        bool changed = false;
        for (int index = 0; index < elements.Count; index++)
        {
            string element = elements[index];
            // Only elements that start with '{' are tried, each with a new converter for
            // elementType.
            if (element.StartsWith('{') && new InitializerConverter(elementType, "", "", isStatic).TryConvert(ref element, true))
            {
                elements[index] = element;
                changed = true;
            }
        }
        // Nothing is rewritten unless some element changed, so the original spacing survives when
        // no conversion applies.
        if (!changed)
            return;
        string content = string.Join(", ", elements);
        initializer = StringUtils.ReplaceRange(initializer, braceStart + 1, braceEnd - braceStart - 1, content);
        // braceEnd moves to the new closing brace: with braceStart 0 and new contents "P(1, 2),
        // P(3, 4)" (16 characters), braceEnd becomes 17.
        braceEnd = braceStart + 1 + content.Length;
    }
}

internal static class ConditionConverter
{
    /// <summary>!len(x) == 0 becomes len(x) > 0; start and end keep marking x.</summary>
    public static void SimplifyNegation(ref string line, ref int start, ref int end)
    {
        // start marks x, so "len(" must end right before it, and at least one character must come
        // before "len(" to hold the '!'.
        int lenStart = start - "len(".Length;
        if (lenStart < 1 || !TextUtils.StartsWithAt(line, lenStart, "len(", false, true))
            return;
        // start - 1 is the '(' of "len(", and " == 0" must follow its closing parenthesis exactly.
        int closeParen = TextUtils.FindClosing(line, start - 1);
        if (closeParen == -1 || !TextUtils.StartsWithAt(line, closeParen + 1, " == 0", false, true))
            return;
        int notIndex = lenStart - 1;
        while (notIndex >= 0 && char.IsWhiteSpace(line[notIndex]))
            notIndex--;
        if (notIndex < 0 || line[notIndex] != '!' || (notIndex + 1 < line.Length && line[notIndex + 1] == '='))
            return;
        // The later text is edited first so that notIndex and lenStart stay valid. For "if
        // (!len(v) == 0)" with start 9 and end 10, the line becomes "if (len(v) > 0)", and start
        // and end move back to 8 and 9.
        line = StringUtils.ReplaceRange(line, closeParen + 1, " == 0".Length, " > 0");
        line = line.Remove(notIndex, lenStart - notIndex);
        start -= lenStart - notIndex;
        end -= lenStart - notIndex;
    }
}
