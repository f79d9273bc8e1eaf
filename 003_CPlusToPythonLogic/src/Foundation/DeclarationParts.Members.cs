// Member declarations of a class body: their modifiers, type, name and the declarators that follow.
internal static partial class DeclarationParts
{
    private static readonly string[] LeadingModifiers = ["static", "mutable", "const", "constexpr", "constinit", "volatile", "inline", "thread_local", "register", "extern"];

    // removes the storage and cv modifiers written before the type; position moves with the text it points into
    public static void RemoveModifiersBeforeType(ref string line, string typeName, string typeSuffix, bool isStatic, bool isConstant, bool isVolatile, List<string> lines, ref int position)
    {
        int typeIndex = line.IndexOf(typeName, StringComparison.Ordinal);
        if (typeIndex == -1)
            return;
        foreach (string modifier in LeadingModifiers)
        {
            int index;
            while ((index = CodeTextScanning.IndexOfWordInCode(line, modifier, 0, true)) > -1 && index < typeIndex)
            {
                int end = index + modifier.Length;
                while (end < line.Length && line[end] == ' ')
                    end++;
                line = line.Remove(index, end - index);
                typeIndex -= end - index;
                if (position > index)
                    position = Math.Max(index, position - (end - index));
            }
        }
    }

    // a member variable declaration: its modifiers, type and name; the first declarator stays in the line and the
    // others go to declarationRemainder; skipped when the line declares no variable of this class
    public static void ParseMemberDeclaration(ref string line, string className, string classQualifier, List<string> lines, int lineIndex, out string variableName,
        out string typeName, out string declarationRemainder, out bool isStatic, out bool isMutable, out bool isConstant, out bool isConstExpr,
        out bool skipped, out bool isVolatile)
    {
        variableName = typeName = declarationRemainder = "";
        isStatic = isMutable = isConstant = isConstExpr = isVolatile = false;
        skipped = true;
        string indent = CodeTextScanning.IndentationWithCommentSlashes(line);
        string rest = line.Trim();
        RemoveAttributeSpecifiers(ref rest);
        while (true)
        {
            string word = IdentifierScanner.ReadSimpleIdentifier(rest, 0);
            if (!LeadingModifiers.Contains(word))
                break;
            isStatic |= word == "static";
            isMutable |= word == "mutable";
            isConstant |= word == "const";
            isConstExpr |= word == "constexpr" || word == "constinit";
            isVolatile |= word == "volatile";
            rest = rest.Substring(word.Length).TrimStart();
        }
        string firstWord = IdentifierScanner.ReadSimpleIdentifier(rest, 0);
        if (new[] { "typedef", "using", "friend", "template", "enum", "class", "struct", "union", "public", "private", "protected" }.Contains(firstWord) ||
            Common.IsMethodSignature(rest, className, true, out _))
            return;
        typeName = DeclarationTypes.GetDeclaredType(rest, out _);
        if (typeName.Length == 0)
            return;
        variableName = Common.GetParameterNameAfterType(rest, typeName, out string qualifier);
        if (variableName.Length == 0 || qualifier.Length > 0 && qualifier != className && qualifier != classQualifier + "::" + className && qualifier != classQualifier)
            return;
        string statement = rest.TrimEnd(';').TrimEnd();
        List<string> declarators = CodeTextScanning.SplitAtTopLevel(statement, ',', false);
        if (declarators.Count > 1)
        {
            declarationRemainder = string.Join(",", declarators.Skip(1)).Trim();
            statement = declarators[0].TrimEnd();
        }
        line = indent + statement + ";";
        skipped = false;
    }
}
