using System.Collections.Generic;

// Template syntax helpers of the statement classification.
internal static class Templates
{
    // 'template <typename T >' -> 'template<typename T>'
    internal static void NormalizeSpacing(ref string statement)
    {
        // Only the first whole word 'template' is normalised.
        int pos = TextUtil.IndexOfWord(statement, "template", 0, true);
        if (pos == -1)
            return;
        int open = pos + "template".Length;
        while (open < statement.Length && statement[open] == ' ')
            open++;
        // When no '<' follows 'template', the statement is left unchanged.
        if (open >= statement.Length || statement[open] != '<')
            return;
        // The spaces before '<' are removed first, so open is right after the word.
        statement = statement.Remove(pos + "template".Length, open - pos - "template".Length);
        open = pos + "template".Length;
        // With no closing '>', only the spaces before '<' have been removed.
        int close = PythonTypeNames.ClosingAngle(statement, open);
        if (close == -1)
            return;
        string inner = statement.Substring(open + 1, close - open - 1).Trim();
        // Only the spaces at the ends of the parameter text are trimmed; inner spacing stays as
        // written.
        statement = statement.Substring(0, open + 1) + inner + statement.Substring(close);
    }

    // the type parameters of a template header ('template <typename T, class U>') for the class or function after it, as
    // Common.ExtractTemplateParameters takes them (with its notes on those Python has no equivalent of); null for other lines
    internal static List<string> GetTypeParameters(string line)
    {
        if (!Common.IsTemplateHeader(line))
            return null;
        Common.ExtractTemplateParameters(line.Trim(), out _, out List<string> parameters, out _);
        // A header with no parameters gives an empty list. Only a line that is not a template
        // header gives null.
        return parameters ?? new List<string>();
    }

    // the file's function templates, whose calls may name their template arguments ('maxOf<int>(1, 2)')
    internal static readonly HashSet<string> FunctionNames = new HashSet<string>();

    // the template argument at index of '<A, B>'
    internal static string GetArgument(string arguments, int index)
    {
        string inner = arguments.Trim();
        // The outer '<' and '>' may be given or left off.
        if (inner.StartsWith('<') && inner.EndsWith('>'))
            inner = inner.Substring(1, inner.Length - 2);
        // The split is at the top level only, so in '<map<int, int>, B>' index 1 gives 'B'.
        var parts = TextUtil.SplitTopLevel(inner, ',', false);
        // An index out of range gives "".
        return index >= 0 && index < parts.Count ? parts[index].Trim() : "";
    }
}

internal static class PointerText
{
    // the pointer declarator for a number of indirections
    internal static string Create(int asteriskCount) => new string('*', System.Math.Max(asteriskCount, 0));
}

internal static class Indent
{
    // one level of indentation in the statement list
    internal static string Single => OutputFormatting.IndentText;
}

internal static class CppExpressions
{
    internal static string NewKeyword => "new";
    internal static string ThrowKeyword => "throw";
}

internal static class MethodNameCleaner
{
    // 'name<T>(' -> 'name(': the explicit template arguments before the parameter list are removed
    internal static bool StripTemplateArguments(ref string text, int openParen)
    {
        // Only a '>' directly before the '(' is a candidate.
        if (openParen < 1 || text[openParen - 1] != '>')
            return false;
        int depth = 0;
        // Nesting is counted, so in 'f<vector<int>>(' the whole '<vector<int>>' is found.
        for (int i = openParen - 1; i >= 0; i--)
        {
            if (text[i] == '>')
                depth++;
            else if (text[i] == '<' && --depth == 0)
            {
                // Nothing is removed when the '<' starts the text, when it does not follow an
                // identifier, or when it follows the word 'operator'.
                if (i == 0 || !TextUtil.IsIdentifierChar(text[i - 1]) || TextUtil.IndexOfWord(text.Substring(0, i), "operator", 0, true) > -1 && text.Substring(0, i).TrimEnd().EndsWith("operator"))
                    return false;
                // Removes everything from '<' up to the '(', so 'max<int>(' becomes 'max('.
                text = text.Remove(i, openParen - i);
                return true;
            }
        }
        // With no matching '<', the text is unchanged.
        return false;
    }
}

internal static class DeclarationParser
{
    // 'Type name = value' -> name, 'Type name', value; the last two outputs tell whether the declaration is a pointer or a reference
    internal static void ParseDeclaration(string statement, bool allowInitializer, bool allowBraces, out string variableName, out string declaration, out string initializer, out bool isPointer, out bool isReference)
    {
        variableName = declaration = initializer = "";
        isPointer = isReference = false;
        string text = statement.Trim().TrimEnd(';').Trim();
        int equals = TextUtil.IndexOfCode(text, "=", 0, true);
        // An '=' followed by another '=' is skipped, so an '==' comparison is not taken as the
        // initializer.
        while (equals > -1 && equals + 1 < text.Length && text[equals + 1] == '=')
            equals = TextUtil.IndexOfCode(text, "=", equals + 2, true);
        if (equals > -1)
        {
            // When initializers are not allowed, an '=' leaves every output empty.
            if (!allowInitializer)
                return;
            initializer = text.Substring(equals + 1).Trim();
            text = text.Substring(0, equals).TrimEnd();
        }
        else if (allowBraces && text.EndsWith('}') && text.IndexOf('{') > 0)
        {
            int open = text.IndexOf('{');
            initializer = text.Substring(open + 1, text.Length - open - 2).Trim();
            text = text.Substring(0, open).TrimEnd();
        }
        variableName = IdentifierParser.GetIdentifierBefore(text, text.Length - 1);
        // With no name, or with the name being the whole text (no type), variableName and
        // declaration are empty. The initializer may still hold text.
        if (variableName.Length == 0 || variableName.Length == text.Length)
        {
            variableName = "";
            return;
        }
        declaration = text;
        string typePart = text.Substring(0, text.Length - variableName.Length).TrimEnd();
        // For example, 'int* p' sets isPointer and 'int& r' sets isReference.
        isPointer = typePart.EndsWith('*');
        isReference = typePart.EndsWith('&');
    }
}
