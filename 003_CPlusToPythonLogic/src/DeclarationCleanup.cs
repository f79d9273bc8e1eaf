using System.Text;

// Declaration clean-up: attributes and specifiers that Python has no use for, and array initializer lists.
internal static class DeclarationCleanup
{
    private static readonly string[] specifiers = { "mutable", "thread_local", "register", "inline", "constinit", "consteval" };

    // removes C++11 attributes "[[...]]" and "alignas(...)"
    public static void StripAttributeSpecifiers(ref string line)
    {
        int index;
        // Removes the brackets too and trims the space left behind: "[[nodiscard]] int f();"
        // becomes "int f();". An "[[" with no "]]" after it stops the loop and leaves the rest of
        // the line as it is.
        while ((index = CPlusTypeConversion.CSharpIndexOf(line, "[[", 0, true)) > -1)
        {
            int close = line.IndexOf("]]", index + 2);
            if (close == -1)
                break;
            line = line.Remove(index, close + 2 - index).TrimStart();
        }
        while ((index = CPlusTypeConversion.CPlusIndexOfWord(line, "alignas", 0, true)) > -1)
        {
            int open = line.IndexOf('(', index);
            // An alignas with no parenthesis, or with one that does not close, stops the loop.
            int close = open == -1 ? -1 : ParenthesisMatcher.FindClosing(line, open);
            if (close == -1)
                break;
            line = line.Remove(index, close + 1 - index).TrimStart();
        }
    }

    // removes storage and linkage specifiers that do not change a declared variable's type
    public static void RemoveStorageSpecifiers(ref string line)
    {
        // A specifier is removed only when a space follows it.
        foreach (string specifier in specifiers)
            line = CPlusTypeConversion.CPlus_ReplaceWord(line, specifier + " ", "", true, true);
    }

    // turns the brace initializer between the two indexes into a (nested) Python list, up to 'dimensionCount' levels
    public static void BraceInitializerToList(ref string line, string typeName, InitializerKind kind, int dimensionCount, bool isPointer, int openBraceIndex, ref int closeBraceIndex)
    {
        if (kind != InitializerKind.ArrayType || openBraceIndex < 0 || closeBraceIndex <= openBraceIndex)
            return;
        // Changes go to a copy of the same length, so the indexes into 'line', including
        // closeBraceIndex, stay valid.
        var text = new StringBuilder(line);
        int depth = 0;
        char quote = '\0';
        for (int i = openBraceIndex; i <= closeBraceIndex; i++)
        {
            char c = line[i];
            if (quote != '\0')
            {
                // A backslash skips the escaped character, so a quote escaped inside a literal
                // does not end it and braces inside literals stay as they are.
                if (c == '\\') i++;
                else if (c == quote) quote = '\0';
            }
            else if (c == '"' || c == '\'') quote = c;
            else if (c == '{' && ++depth <= dimensionCount) text[i] = '[';
            else if (c == '}' && depth-- <= dimensionCount) text[i] = ']';
        }
        line = text.ToString();
    }
}

internal enum InitializerKind
{
    None,
    ArrayType
}
