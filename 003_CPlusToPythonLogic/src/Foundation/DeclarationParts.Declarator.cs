// The declarator of a declaration: what follows the type, without its pointer, handle and reference marks.
internal static partial class DeclarationParts
{
    public static string GetDeclarator(string line, string variableName, string typeName, bool isClassMember, List<string> lines, int lineIndex,
        TypeKind typeCategory, string typeSuffix, out string declaratorPrefix, bool isConstant, bool isStatic, bool isVolatile,
        out bool isPointer, out bool isHandle, out bool isReference, out int equalsIndex)
    {
        declaratorPrefix = "";
        isPointer = isHandle = isReference = false;
        equalsIndex = -1;
        int typeIndex = line.IndexOf(typeName + typeSuffix, StringComparison.Ordinal);
        string rest = typeIndex > -1 ? line.Substring(typeIndex + typeName.Length + typeSuffix.Length) : line;
        int start = 0;
        while (start < rest.Length)
        {
            char c = rest[start];
            if (c == '*' || c == '&' || c == '^' || c == ' ')
                start++;
            else if (CodeTextScanning.HasTokenAt(rest, start, "const", false, true))
                start += "const".Length;
            else
                break;
        }
        declaratorPrefix = rest.Substring(0, start).TrimStart();
        isPointer = declaratorPrefix.Contains('*');
        isHandle = declaratorPrefix.Contains('^');
        isReference = !isPointer && declaratorPrefix.Contains('&');
        string declarator = rest.Substring(start).Trim().TrimEnd(';').TrimEnd();
        int position = -1;
        while ((position = declarator.IndexOf('=', position + 1)) > -1)
        {
            bool comparison = position + 1 < declarator.Length && declarator[position + 1] == '=' || position > 0 && "=!<>".IndexOf(declarator[position - 1]) > -1;
            if (!comparison && StringParser.IndexOfKeepOutsideStrings(declarator.Substring(0, position + 1), "=") == position)
            {
                equalsIndex = position;
                break;
            }
            if (comparison)
                position++;
        }
        return declarator;
    }
}
