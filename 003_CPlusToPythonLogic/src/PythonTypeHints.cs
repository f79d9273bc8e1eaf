using CPlusToPythonLogic;

// Python defaults and type hints for declared C++ types.
internal static class PythonTypeHints
{
    /// <summary>
    /// 'std::' is removed and each remaining '::' becomes '.', as in a Python qualified name
    /// </summary>
    private static string PythonName(string typeName) => ExpressionParser.StripTemplateArguments(typeName).Replace("std::", "").Replace("::", ".").Trim();

    private static string StripOptional(string text)
    {
        int start;
        // every 'Optional[' goes with its matching ']', the inside stays: 'Optional[int], str'
        // gives 'int, str'
        while ((start = text.IndexOf("Optional[")) > -1)
        {
            // start + 8 is the '[' ("Optional" has 8 characters); the ']' is removed first, since
            // it lies after start and the start position stays valid
            int close = Brackets.FindClosingBracket(text, start + 8);
            if (close > -1)
                text = text.Remove(close, 1);
            text = text.Remove(start, 9);
        }
        return text;
    }

    // the value a declaration without initializer gets (Common.TryGetDefaultValue, from the Python name of the type): an empty
    // container, an empty string, a new instance of the class
    public static string DefaultValueForType(string typeName)
    {
        string pythonType = typeName;
        TypeConverter.ConvertTypeNames(ref pythonType);
        // a type with no known default gets "None"
        if (!Common.TryGetDefaultValue(pythonType, "", false, false, false, false, out string defaultValue))
            return "None";
        // 'new Widget()' gives 'Widget()'
        return defaultValue.StartsWith("new ") ? defaultValue.Substring(4) : defaultValue;
    }

    // the Python type hint for a declared type ("std::vector<int>" gives "List[int]", "Widget*" gives "Optional[Widget]")
    public static string TypeHintForType(string typeName, string typeSuffix, string arrayBrackets, FunctionBodyState context, bool inArgumentList)
    {
        string name = PythonName(typeName);
        // every basic type not listed (the integer kinds) gives "int"
        string python = BasicTypeRules.GetBasicType(typeName) switch
        {
            BasicValueType.Boolean => "bool",
            BasicValueType.Char or BasicValueType.String => "str",
            BasicValueType.Float or BasicValueType.Double => "float",
            BasicValueType.None => name switch
            {
                "string" or "wstring" => "str",
                "vector" or "list" or "deque" or "array" => "list",
                "map" or "unordered_map" or "multimap" => "dict",
                "optional" => "optional",
                _ => name
            },
            _ => "int"
        };
        string arguments = "";
        int open = typeName.IndexOf('<');
        // each type argument is converted the same way, as an argument hint
        if (open > -1 && CSharpTypeConversion.CPlusIndexOfMatchingRightAngleBracket(typeName, open) is int close and > -1)
        {
            foreach (string argument in StringExtensions.SplitSimpleTypes(CSharpTypeConversion.CPlusSubstring(typeName, open, close)))
                arguments += (arguments.Length > 0 ? ", " : "") + TypeHintForType(argument, "", "", context, true);
            // element hints of a list, dict or optional lose their Optional: 'vector<Widget*>'
            // gives elements of 'Widget'
            if (python is "list" or "dict" or "optional")
                arguments = StripOptional(arguments);
            arguments = arguments.Replace('[', '<').Replace(']', '>'); // RandomPythonType reads type arguments written with angle brackets
        }
        // only a pointer to a basic type is wrapped here, and only when the suffix starts with '*'
        if (typeSuffix.Trim().StartsWith('*') && python is "int" or "float" or "bool" or "str")
            python = "Optional[" + python + "]";
        return RandomClassNameExtensions.RandomPythonType(python, arguments, arrayBrackets, null, inArgumentList);
    }
}

// Reference and pointer declarations: the reference and pointer marks have no place in Python.
internal static class PointerReferenceMarks
{
    private static void RemoveMark(ref string line, string variableName, char mark)
    {
        // the mark must be the last one before the name, with only spaces between: 'Foo* p' and
        // 'Foo *p' lose it
        int name = CPlusTypeConversion.CPlusIndexOfWord(line, variableName, 0, true);
        int index = name > 0 ? line.LastIndexOf(mark, name - 1) : -1;
        if (index > -1 && line.Substring(index + 1, name - index - 1).Trim().Length == 0)
            line = line.Remove(index, 1);
    }

    public static void RemoveReferenceMark(ref string line, string variableName, string typeName, string initializer) => RemoveMark(ref line, variableName, '&');

    // "Foo* p = new Foo(1);" becomes "Foo p = Foo(1);"; a character pointer to a string keeps the string
    public static void RemovePointerMark(ref string line, string variableName, string typeName, bool isString, bool isStringArray, bool isArray, string arrayBrackets, System.Collections.Generic.List<string> lines, int lineIndex, bool isMember)
    {
        RemoveMark(ref line, variableName, '*');
        // only 'new ' followed by exactly the declared type is dropped
        line = CPlusTypeConversion.CPlus_ReplaceWord(line, "new " + typeName, typeName, true, true);
    }
}

// Array declarators: "values[2][3]" gives the name with dimensions "[2][3]" and empty brackets "[][]" (ArrayConversion.SplitArrayBrackets;
// an array without sizes keeps its brackets for dimensions)
internal static class ArrayDeclarators
{
    public static void SplitArrayDimensions(ref string declarator, out string dimensions, out string brackets)
    {
        ArrayConversion.SplitArrayBrackets(ref declarator, out dimensions, out brackets);
        // 'values[]' has no sizes, so its dimensions are its brackets '[]'
        if (dimensions.Length == 0)
            dimensions = brackets;
    }
}

// Initializer lists and call arguments: element initializers left in braces become tuples; arguments are converted for their parameters.
internal static class ArgumentListConversion
{
    public static void BracedListToTuple(ref string line, int openIndex)
    {
        // an unmatched brace leaves the line unchanged
        int close = StringSearch.GetIndexClosingBracket(line, openIndex);
        if (close == -1)
            return;
        string list = line.Substring(openIndex, close - openIndex + 1);
        // every brace in the list turns, nested ones too: '{{1, 2}, {3}}' becomes '((1, 2), (3))'
        string converted = StringHelper.ReplaceText(StringHelper.ReplaceText(list, "{", "(", false, true), "}", ")", false, true);
        line = line.Substring(0, openIndex) + converted + line.Substring(close + 1);
    }

    // the arguments of a call converted for their parameters: each by its parameter type's converter, and the
    // address-of operator dropped where the parameter is a pointer
    public static string ConvertArgumentList(ref string line, string arguments, System.Collections.Generic.IReadOnlyList<ParameterTypeInfo> parameters, string qualifier,
        string genericArguments, FunctionBodyState context, System.Collections.Generic.List<string> lines, ref int lineIndex, System.Text.StringBuilder output,
        out bool lineChanged, string name)
    {
        lineChanged = false;
        var converted = new System.Collections.Generic.List<string>();
        var parts = CPlusTypeConversion.CPlus_Split(arguments, ',', false);
        for (int index = 0; index < parts.Count; index++)
        {
            // arguments beyond the known parameters are passed on trimmed only
            string argument = parts[index].Trim();
            if (index < parameters.Count)
            {
                // '&x' gives 'x' for a pointer parameter; '&&' is kept
                if (parameters[index].IsPointerParameter && argument.StartsWith('&') && !argument.StartsWith("&&"))
                    argument = argument.Substring(1).TrimStart();
                parameters[index].ValueConverter?.ConvertValue(ref argument, false);
            }
            converted.Add(argument);
        }
        return string.Join(", ", converted);
    }
}
