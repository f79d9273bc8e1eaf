using System.Collections.Generic;

// Names that cannot stay as they are in Python code.
internal static class PythonNameRules
{
    private static readonly HashSet<string> PythonKeywords = new HashSet<string>
    {
        "False", "None", "True", "and", "as", "assert", "async", "await", "break", "class", "continue", "def", "del", "elif", "else",
        "except", "finally", "for", "from", "global", "if", "import", "in", "is", "lambda", "nonlocal", "not", "or", "pass", "raise",
        "return", "try", "while", "with", "yield"
    };

    // true when name must be renamed for Python; validName is then the name to use
    public static bool NeedsPythonRename(string name, bool isTypeName, out string validName)
    {
        // only Python keywords are renamed, by appending '_': 'lambda' becomes 'lambda_'
        validName = PythonKeywords.Contains(name) ? name + "_" : name;
        return validName != name;
    }
}
