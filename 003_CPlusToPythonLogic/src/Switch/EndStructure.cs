// The ends of block structures in a list of lines.
internal static class EndStructure
{
    // the index of the line with the brace that closes the switch body; start is the line after the switch header
    public static int SwitchEndIndex(List<string> lines, int start)
    {
        var counter = new BraceCounter(0);
        bool opened = false;
        for (int i = Math.Max(0, start); i < lines.Count; i++)
        {
            string line = lines[i];
            _g165._g174(ref line, out _);
            if (!opened && counter.Count == 0 && line.Trim().StartsWith('}'))
                return i;
            opened |= line.Contains('{');
            if (counter.ReachedEnd(line, out bool notInString) && opened && notInString)
                return i;
        }
        return -1;
    }
}
