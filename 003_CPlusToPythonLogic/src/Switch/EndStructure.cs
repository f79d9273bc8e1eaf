// The ends of block structures in a list of lines.
internal static class EndStructure
{
    // the index of the line with the brace that closes the switch body; start is the line after the switch header
    public static int SwitchEndIndex(List<string> lines, int start)
    {
        var counter = new BraceCounter(0);
        bool opened = false;
        // The header is the line before start. It is empty when start is 0 or past the end of the
        // list.
        string header = start > 0 && start <= lines.Count ? lines[start - 1] : "";
        // The end-of-line comment is cut off, so a brace inside it is not counted.
        CommentHandling.ExtractEndOfLineComment(ref header, out _);
        if (header.TrimEnd().EndsWith('{'))
        {
            // 'switch (x) {': the header opened the body, so an inner block's closing brace is not the end
            counter = new BraceCounter(1);
            opened = true;
        }
        for (int i = Math.Max(0, start); i < lines.Count; i++)
        {
            string line = lines[i];
            CommentHandling.ExtractEndOfLineComment(ref line, out _);
            // Before any '{' has been seen, a line that starts with '}' is taken as the end.
            if (!opened && counter.Count == 0 && line.Trim().StartsWith('}'))
                return i;
            opened |= line.Contains('{');
            // A closing brace ends the switch only after a brace has opened and when it stands
            // outside a string.
            if (counter.ReachedEnd(line, out bool notInString) && opened && notInString)
                return i;
        }
        return -1;
    }
}
