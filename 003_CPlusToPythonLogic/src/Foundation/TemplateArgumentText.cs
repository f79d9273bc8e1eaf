// Template arguments: counting and reading them, removing them from a line, and finding a type parameter in text.
internal static class TemplateArgumentText
{
    // the top-level arguments of '<A, B<C, D>>' or 'A, B<C, D>'
    private static List<string> Arguments(string templateArguments)
    {
        string text = templateArguments.Trim();
        // The outer brackets are stripped only when both are present, so 'A, B<C>' is handled too.
        if (text.StartsWith('<') && text.EndsWith('>'))
            text = text.Substring(1, text.Length - 2);
        var arguments = new List<string>();
        int depth = 0, start = 0;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            // Round, square and curly brackets nest like angle brackets, so the comma in 'f<g(a,
            // b)>' does not split.
            if (c == '<' || c == '(' || c == '[' || c == '{') depth++;
            else if (c == '>' || c == ')' || c == ']' || c == '}') depth--;
            else if (c == ',' && depth == 0)
            {
                arguments.Add(text.Substring(start, i - start).Trim());
                start = i + 1;
            }
        }
        string last = text.Substring(start).Trim();
        // Empty text gives no arguments, but an empty last argument after a comma is kept: '<A,>'
        // gives two.
        if (last.Length > 0 || arguments.Count > 0)
            arguments.Add(last);
        return arguments;
    }

    // the number of template arguments
    public static int CountTemplateArguments(string templateArguments) => Arguments(templateArguments).Count;

    // the first template argument
    public static string FirstTemplateArgument(string templateArguments) => Arguments(templateArguments).FirstOrDefault() ?? "";

    // removes the template argument lists ('vector<int> v' becomes 'vector v'), so that their angle brackets
    // are not taken for operators
    public static void RemoveTemplateArgumentLists(ref string line)
    {
        int open = -1;
        while ((open = line.IndexOf('<', open + 1)) > 0)
        {
            int before = open - 1;
            while (before >= 0 && line[before] == ' ')
                before--;
            // Only a '<' right after an identifier character can open a list. '<<' and '<=' are
            // operators, and the second '<' of '<<' follows no identifier character.
            if (before < 0 || !IdentifierScanner.IsIdentifierPartChar(line[before]) || open + 1 < line.Length && (line[open + 1] == '<' || line[open + 1] == '='))
                continue;
            int depth = 0, close = -1;
            for (int i = open; i < line.Length && close == -1; i++)
            {
                char c = line[i];
                // The list closes only when depth returns to zero; an inner '>' resets close to -1
                // and scanning goes on. Any other character, or '&&', means a comparison: 'a<b &&
                // c>d' stays.
                if (c == '<') depth++;
                else if (c == '>') close = --depth == 0 ? i : -1;
                else if (!(IdentifierScanner.IsIdentifierPartChar(c) || " :,*&[]".IndexOf(c) > -1) || c == '&' && i + 1 < line.Length && line[i + 1] == '&')
                    break;
            }
            if (close == -1)
                continue;
            // Removes from just after the name through the '>', blanks included: 'vector <int> v'
            // gives 'vector v'.
            line = line.Remove(before + 1, close - before);
            // The search resumes just after the name, so the next list on the line is still found.
            open = before;
        }
    }

    // finds name, one of the type parameters, as a whole word in text
    public static bool FindTypeParameter(IReadOnlyList<string> typeParameters, string text, string name, out int startIndex, out int endIndex)
    {
        startIndex = endIndex = -1;
        if (typeParameters == null || !typeParameters.Contains(name))
            return false;
        int index = -1;
        // Only whole-word hits count, so 'T' is not found inside 'Type'. The first hit wins, and
        // endIndex is inclusive.
        while ((index = text.IndexOf(name, index + 1, StringComparison.Ordinal)) > -1)
        {
            int after = index + name.Length;
            if ((index == 0 || !IdentifierScanner.IsIdentifierPartChar(text[index - 1])) && (after >= text.Length || !IdentifierScanner.IsIdentifierPartChar(text[after])))
            {
                startIndex = index;
                endIndex = after - 1;
                return true;
            }
        }
        return false;
    }
}
