// Preparation of a preprocessor directive line before the cleanup pass handles it.
internal static class Preprocessor
{
    public static void PrepareDirective(ref string line)
    {
        string trimmed = line.TrimStart();
        if (!trimmed.StartsWith('#')) return;
        string indent = line.Substring(0, line.Length - trimmed.Length);
        string directive = "#" + trimmed.Substring(1).TrimStart();   // "#  define X" -> "#define X"
        string word = new string(directive.Skip(1).TakeWhile(char.IsLetter).ToArray());
        if (word == "pragma" && directive.Substring(7).Trim() == "once")
            line = "ignore";
        else if (word is "pragma" or "line" or "error" or "warning" or "ident" or "sccs")
            line = indent + "//" + directive;
        else if (word is "ifdef" or "ifndef")   // "#ifndef X" -> "#if ! X": the name is not a macro to replace
            line = indent + "#if " + (word == "ifndef" ? "! " : "") + directive.Substring(1 + word.Length).Trim();
        else if (word is "if" or "elif")         // "#if defined(X)" -> "#if X"
            line = indent + System.Text.RegularExpressions.Regex.Replace(directive, @"\bdefined\s*(?:\(\s*(\w+)\s*\)|(\w+))", "$1$2");
        else
            line = indent + directive;
    }
}
