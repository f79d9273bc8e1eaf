// Reading typedef declarations for TypedefReplacer (TypedefReplacer.cs).
internal static class TypedefHelper
{
    // the name a typedef declares: 'UINT' in 'typedef unsigned int UINT;', 'Row[4]' in 'typedef int Row[4];'
    // and '(*PRow)[4]' in 'typedef int (*PRow)[4];'; "" for function types and incomplete declarations
    public static string GetTypedefName(string line)
    {
        string text = line.Trim().TrimEnd(';').TrimEnd();
        // a declaration ending in ')' is a function type and one with '{' defines its type in
        // place; both give ""
        if (!CodeAnalysisHelper.MatchesAt(text, 0, "typedef ", false, true) || text.EndsWith(')') || text.IndexOf('{') > -1)
            return "";
        int end = text.Length - 1;
        int start = end;
        // walks back over each trailing '[...]' group; the groups stay part of the name
        while (start > 0 && text[start] == ']')
        {
            int open = text.LastIndexOf('[', start);
            if (open < 0)
                return "";
            start = open - 1;
            while (start > 0 && text[start] == ' ')
                start--;
        }
        // '(*PRow)[4]': the name runs from the '(' that opens the declarator
        if (text[start] == ')')
        {
            int open = text.LastIndexOf('(', start);
            if (open < 0)
                return "";
            start = open;
        }
        else
        {
            while (start > 0 && CodeAnalysisHelper.IsIdentifierChar(text[start - 1]))
                start--;
            // a last character that cannot end an identifier gives ""
            if (!CodeAnalysisHelper.IsIdentifierChar(text[start]))
                return "";
        }
        string name = text.Substring(start, end + 1 - start);
        // nothing between 'typedef' and the name ('typedef UINT;') gives ""
        return text.Substring("typedef".Length, start - "typedef".Length).Trim().Length == 0 ? "" : name;
    }

    // typedefs of a type defined in place ('typedef struct {', 'typedef enum Color {') are left to the type conversion
    public static bool IsSpecialTypedef(string line) => line.IndexOf('{') > -1 || !line.TrimEnd().EndsWith(';');

    // a function pointer typedef cannot be replaced textually: it becomes an alias of std::function
    public static bool TryConvertTypedef(ref string line)
    {
        string text = line.Trim().TrimEnd(';').TrimEnd();
        // 'typedef int (*Fn)(int, char);' becomes 'using Fn = std::function<int(int, char)>;'
        int nameStart = text.IndexOf("(*");
        if (nameStart < 0 || !text.EndsWith(')'))
            return false;
        int nameEnd = text.IndexOf(')', nameStart);
        string name = nameEnd > -1 ? text.Substring(nameStart + 2, nameEnd - nameStart - 2).Trim() : "";
        // the name's ')' must be followed by a parameter list; '(*P)[4]' already failed the ')'
        // test above
        if (name.Length == 0 || nameEnd + 1 >= text.Length || !text.Substring(nameEnd + 1).TrimStart().StartsWith('('))
            return false;
        string returnType = text.Substring("typedef".Length, nameStart - "typedef".Length).Trim();
        // from after the '(' that follows the name up to, without, the last ')'
        string parameters = text.Substring(text.IndexOf('(', nameEnd) + 1, text.Length - 2 - text.IndexOf('(', nameEnd)).TrimEnd();
        line = CodeAnalysisHelper.GetIndentation(line) + "using " + name + " = std::function<" + returnType + "(" + parameters + ")>;";
        return true;
    }

    // a typedef still in the code after replacement carries the replacer's temporary names
    public static bool TypeDefRemainsWithSubstitutions(string line) =>
        CodeAnalysisHelper.MatchesAt(line, 0, "typedef ", true, true) && (line.Contains("DorbevoTempFlag_") || line.Contains("PlaceholderScope::"));
}
