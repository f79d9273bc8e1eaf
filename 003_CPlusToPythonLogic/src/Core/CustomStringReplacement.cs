// One custom string replacement, applied to each line of the converted code.
public class CustomStringReplacement
{
    public string _textToReplace { get; set; } = "";
    public string _replacementText { get; set; } = "";
    public bool _matchWholeWord { get; set; }

    public CustomStringReplacement() { }
    public CustomStringReplacement(string textToReplace, string replacementText, bool matchWholeWord)
    {
        _textToReplace = textToReplace;
        _replacementText = replacementText;
        _matchWholeWord = matchWholeWord;
    }

    public bool Apply(ref string line)
    {
        if (_textToReplace.Length == 0) return false;
        bool changed = false;
        int i = line.IndexOf(_textToReplace, StringComparison.Ordinal);
        while (i > -1)
        {
            int end = i + _textToReplace.Length;
            if (!_matchWholeWord || (!IsWordChar(line, i - 1) && !IsWordChar(line, end)))
            {
                line = line.Substring(0, i) + _replacementText + line.Substring(end);
                changed = true;
                end = i + _replacementText.Length;
            }
            i = end < line.Length ? line.IndexOf(_textToReplace, end, StringComparison.Ordinal) : -1;
        }
        return changed;
    }

    private static bool IsWordChar(string s, int i) => i >= 0 && i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_');
}

// The custom string replacements of the options.
public class CustomStringReplacementList : List<CustomStringReplacement>
{
    public bool ApplyToLine(ref string line)
    {
        bool changed = false;
        foreach (CustomStringReplacement replacement in this) changed |= replacement.Apply(ref line);
        return changed;
    }
}
