// Reads names out of C++ declarations: qualified names, operator names and parameter names.
internal static class NameParser
{
    private static int LastSeparator(string name, out int length)
    {
        int colons = name.LastIndexOf("::");
        int dot = name.LastIndexOf('.');
        length = dot > colons ? 1 : 2;
        return System.Math.Max(colons, dot);
    }

    public static string GetQualifier(string name)
    {
        int index = LastSeparator(name, out _);
        return index > -1 ? name.Substring(0, index) : "";
    }

    public static string GetSimpleName(string name)
    {
        int index = LastSeparator(name, out int length);
        return index > -1 ? name.Substring(index + length) : name;
    }

    // "bool operator==(const A& other) const" gives "operator==", "operator int() const" gives "operator int"
    public static string GetOperatorText(string declaration)
    {
        int start = WordSearch.IndexOfKeyword(declaration, "operator", 0, true);
        if (start == -1)
            return "";
        int open = declaration.IndexOf('(', start + "operator".Length);
        if (open == -1)
            return declaration.Substring(start).Trim();
        if (declaration.Substring(start + "operator".Length, open - start - "operator".Length).Trim().Length == 0)
            open = declaration.IndexOf('(', ParenthesisMatcher.FindClosing(declaration, open) + 1);   // operator()( ... )
        return open == -1 ? declaration.Substring(start).Trim() : declaration.Substring(start, open - start).Trim();
    }
}

internal static class ParameterNameParser
{
    // the name declared by one parameter: "const std::string& name = \"\"" gives "name", "int (*f)(int)" gives "f";
    // 'end' limits the text read (-1: all of it)
    public static string GetName(string parameter, int end)
    {
        string text = end > -1 && end < parameter.Length ? parameter.Substring(0, end) : parameter;
        int assignment = CPlusTypeConversion.CSharpIndexOf(text, '=', 0);
        if (assignment > -1)
            text = text.Substring(0, assignment);
        text = text.Trim();
        int pointer = text.IndexOf("(*");
        if (pointer > -1 && text.IndexOf(')', pointer) > -1)
            text = text.Substring(pointer + 2, text.IndexOf(')', pointer) - pointer - 2);
        int bracket = text.IndexOf('[');
        if (bracket > -1)
            text = text.Substring(0, bracket);
        string name = CPlusCharacterSupport.CSharpRemove(text, -1);
        return name.Length > 0 ? name : text;
    }
}
