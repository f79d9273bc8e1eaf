/// <summary>gets/cgets input calls and iterator arithmetic and loops over a container.</summary>
internal static class InputOutputConverter
{
    /// <summary>gets(buffer) becomes buffer = input().</summary>
    public static void ConvertGets(ref string line, string functionName)
    {
        int position = -1;
        while ((position = TextUtils.IndexOfWord(line, functionName, position + 1, true)) > -1)
        {
            // A name not followed by '(' is skipped, and so is one right after ':', as in a
            // qualified call; the search then moves on from position + 1.
            if (TextUtils.NextNonSpaceChar(line, position + functionName.Length) != '(' || (position > 0 && line[position - 1] == ':'))
                continue;
            int openParen = line.IndexOf('(', position);
            int closeParen = TextUtils.FindClosing(line, openParen);
            // An unmatched parenthesis ends the whole scan of the line.
            if (closeParen == -1)
                return;
            string buffer = line.Substring(openParen + 1, closeParen - openParen - 1).Trim();
            // Only a call with exactly one non-empty argument is rewritten: "gets(line);" becomes
            // "line = input();".
            if (buffer.Length == 0 || TextUtils.SplitOutsideBrackets(buffer, ',', false).Count != 1)
                continue;
            line = StringUtils.ReplaceRange(line, position, 1 + closeParen - position, buffer + " = input()");
        }
    }

    /// <summary>cgets(buffer) reads a line into the buffer and returns it: buffer = input().</summary>
    public static void ConvertCgets(ref string line, string functionName) => ConvertGets(ref line, functionName);

    /// <summary>*(name.begin() + i) becomes name[i]; name.end() - name.begin() becomes len(name).</summary>
    public static void ConvertIteratorArithmetic(ref string line, string name, int start, int end)
    {
        string compact = StringUtils.RemoveWhitespace(line);
        // The difference is matched on a whitespace-free copy, so "v.end() - v.begin()" is found.
        // The original span from "v.end()" through "v.begin()" becomes "len(v)". The method
        // returns after this branch whether or not it replaced anything.
        if (compact.Contains(name + ".end()-" + name + ".begin()"))
        {
            int from = StringUtils.IndexOfOrdinal(line, name + ".end()");
            int to = StringUtils.IndexOfOrdinal(line, name + ".begin()", from) + (name + ".begin()").Length;
            if (from > -1 && to > from)
                line = StringUtils.ReplaceRange(line, from, to - from, "len(" + name + ")");
            return;
        }
        // From here start and end mark the name. It must be followed by ".begin()" and preceded by
        // "*(", which is why at least two characters must come before start.
        if (end >= line.Length || !TextUtils.StartsWithAt(line, end, ".begin()", false, true) || start < 2)
            return;
        if (TextUtils.PreviousNonSpaceChar(line, start - 1) != '(')
            return;
        int openParen = line.LastIndexOf('(', start - 1);
        if (TextUtils.PreviousNonSpaceChar(line, openParen - 1) != '*')
            return;
        int closeParen = TextUtils.FindClosing(line, openParen);
        int afterBegin = end + ".begin()".Length;
        if (closeParen == -1 || TextUtils.NextNonSpaceChar(line, afterBegin) != '+')
            return;
        // For "x = *(v.begin() + 2);" the offset is "2", and the span from '*' to the matching ')'
        // becomes "v[2]", giving "x = v[2];".
        string offset = line.Substring(line.IndexOf('+', afterBegin) + 1, closeParen - line.IndexOf('+', afterBegin) - 1).Trim();
        int star = line.LastIndexOf('*', openParen);
        line = StringUtils.ReplaceRange(line, star, 1 + closeParen - star, name + "[" + offset + "]");
    }

    /// <summary>for (auto it = name.begin(); it != name.end(); ++it) becomes for it in name.</summary>
    public static void ConvertIteratorLoop(ref string line, string name, ref int start, ref int end)
    {
        if (!TextUtils.StartsWithAt(line, 0, "for", true, true) || TextUtils.NextNonSpaceChar(line, line.IndexOf("for") + 3) != '(')
            return;
        int openParen = line.IndexOf('(');
        int closeParen = TextUtils.FindClosing(line, openParen);
        if (closeParen == -1)
            return;
        // The header must split on ';' into exactly three parts. Once spaces are removed, its
        // initializer must read name.begin() or name.cbegin().
        var parts = TextUtils.SplitOutsideBrackets(line.Substring(openParen + 1, closeParen - openParen - 1), ';', true);
        if (parts.Count != 3)
            return;
        int equals = parts[0].IndexOf('=');
        if (equals == -1)
            return;
        string begin = StringUtils.RemoveWhitespace(parts[0].Substring(equals + 1));
        if (begin != name + ".begin()" && begin != name + ".cbegin()")
            return;
        string declaration = parts[0].Substring(0, equals).Trim();
        int nameStart = declaration.Length;
        // The iterator is the run of word characters at the end of the declaration, so "auto it"
        // and "std::vector<int>::iterator it" both give "it".
        while (nameStart > 0 && TextUtils.IsWordChar(declaration[nameStart - 1]))
            nameStart--;
        string iterator = declaration.Substring(nameStart);
        string condition = StringUtils.RemoveWhitespace(parts[1]), step = StringUtils.RemoveWhitespace(parts[2]);
        // Condition and step are compared without spaces: "it!=v.end()" or its cend() form, and
        // "++it" or "it++".
        if (iterator.Length == 0 || (condition != iterator + "!=" + name + ".end()" && condition != iterator + "!=" + name + ".cend()") || (step != "++" + iterator && step != iterator + "++"))
            return;
        string indentation = TextUtils.GetIndentation(line);
        // Everything after the header's ')' is kept, and start and end move to the name's new
        // place. "    for (auto it = v.begin(); it != v.end(); ++it) {" becomes "    for it in v
        // {" with start 14 and end 15.
        line = indentation + "for " + iterator + " in " + name + line.Substring(closeParen + 1);
        start = (indentation + "for " + iterator + " in ").Length;
        end = start + name.Length;
    }
}
