// Case labels that a match statement cannot express.
internal static class CaseCondition
{
    private static readonly string[] JumpWords = ["break", "return", "throw", "continue", "goto"];

    // the label needs an if statement: its value is not a literal or constant name, or the statements
    // of the label before it fall through into it
    public static bool NeedsIfStatement(string line, List<string> lines, int lineIndex)
    {
        string label = line.Trim();
        // A default label has no value to check, so only the fall-through test below applies to
        // it.
        bool isDefault = StringParser.BeforeFirstChar(label) == LogicReservedWords.Default + ":";
        if (!isDefault)
        {
            // The last colon is used so that the '::' of a qualified value ('case Color::Red:')
            // stays inside the value.
            int colon = label.LastIndexOf(':');
            if (!StringHelper.StartsWithWord(label, 0, LogicReservedWords.Case, false, true) || colon == -1)
                return true;
            string value = label.Substring(LogicReservedWords.Case.Length, colon - LogicReservedWords.Case.Length).Trim();
            // A '...' range needs an if statement, and so does any value that is not a literal or
            // a name. Dots become '::' so that a dotted name passes as a qualified identifier.
            if (value.Contains("...") || !(NumericLiterals.IsNumericLiteral(value) || NumericLiterals.IsSignedNumericLiteral(value) ||
                BasicTypeRules.GetLiteralValueType(value) != BasicValueType.None || IdentifierScanner.IsQualifiedIdentifier(value.Replace(".", "::"))))
                return true;
        }
        // Walks back over blank, comment and '#' lines to the last line of code before the label.
        for (int i = lineIndex - 1; i >= 0; i--)
        {
            string previous = lines[i].Trim();
            if (previous.Length == 0 || previous.StartsWith(Comments.LinePrefix, StringComparison.Ordinal) || previous.StartsWith('#'))
                continue;
            // Right after the body's opening brace or after another label, nothing falls through.
            if (previous == "{" || previous.EndsWith(':') && (StringHelper.StartsWithWord(previous, 0, LogicReservedWords.Case, false, true) ||
                StringParser.BeforeFirstChar(previous) == LogicReservedWords.Default + ":"))
                return false;
            // The statement before the label falls through unless it starts with a jump word.
            return !JumpWords.Any(word => StringHelper.StartsWithWord(previous, 0, word, false, true));
        }
        // Nothing stands before the label, so there is no fall-through.
        return false;
    }
}
