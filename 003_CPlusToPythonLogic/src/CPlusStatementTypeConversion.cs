/*
 * Supplies the declaration converters with C++ keyword constants, note texts and small line tools.
 * The tools split off an end-of-line comment and decide whether a line is code outside a block
 * comment. Others read the name after a keyword, separate a base class from its template
 * arguments, and count braces across lines. The code-line test rescans all earlier lines, so a
 * line's status depends on the list up to it. Class lookups key on a name plus '`' and the
 * template argument count; notes collect in a static list.
 */
using System.Collections.Generic;

// C++ keywords and statement helpers of the declaration converters (CPlusStatementTypeBase, CPlusFriendBase).
internal static class CPlus
{
    public const string Private = "private";
    public const string Protected = "protected";
    public const string Public = "public";
    public const string Virtual = "virtual";
    public const string Class = "class";
    public const string Struct = "struct";
    public const string Union = "union";
    public const string StaticStorageClass = "static";
    public const string ExternStorageClass = "extern";
}

internal static class CPlusStatementTypeConversion
{
    public const string CPlusCommentCharacters = "//";
    public const string CPlusStartCommentCharacters = "//";

    // splits a trailing '//' comment (outside literals) off the line; the comment is returned without the slashes
    public static void CPlusExtractEndOfLineComment(ref string line, out string comment)
    {
        // Example: "x = 1; // count" leaves line "x = 1;" and comment " count". Only the code part
        // is trimmed, so the comment keeps its leading space.
        int index = CPlusTypeConversion.CSharpIndexOf(line, CPlusCommentCharacters, 0, true);
        if (index == -1)
        {
            comment = "";
            return;
        }
        comment = line.Substring(index + CPlusCommentCharacters.Length);
        // Only the end is trimmed, so the line's indentation survives.
        line = line.Substring(0, index).TrimEnd();
    }

    public static string CPlusSetElementToComment(string line) => CommentHelper.CommentOut(line);
}

internal static class CPlusLineSupport
{
    // a line with code that is not inside a /* */ block comment
    public static bool CPlusIsCodeLine(string line, List<string> lines, int index)
    {
        string trimmed = line.Trim();
        if (trimmed.Length == 0 || trimmed.StartsWith(CPlusStatementTypeConversion.CPlusCommentCharacters) || trimmed.StartsWith("/*"))
            return false;
        bool inBlockComment = false;
        // Every earlier line is rescanned from the top on each call. CPlusNextCodeLineIndex makes
        // this call once per line it tries.
        for (int i = 0; i < index && i < lines.Count; i++)
        {
            int at = 0;
            string text = lines[i];
            while (true)
            {
                int next = CPlusTypeConversion.CSharpIndexOf(text, inBlockComment ? "*/" : "/*", at, true);
                if (next == -1)
                    break;
                if (!inBlockComment && CPlusTypeConversion.CSharpIndexOf(text, "//", at, true) is int lineComment && lineComment > -1 && lineComment < next)
                    break;
                inBlockComment = !inBlockComment;
                at = next + 2;
            }
        }
        return !inBlockComment;
    }

    public static int CPlusNextCodeLineIndex(List<string> lines, int start)
    {
        // Returns the first code line at or after start, or -1 if none follows.
        for (int i = start; i < lines.Count; i++)
            if (CPlusIsCodeLine(lines[i], lines, i))
                return i;
        return -1;
    }
}

internal static class CPlusIdentifierSupport
{
    // a line that declares the type by its keyword and name: "class Name;", "class Name", "class Ns::Name : Base {"
    private static bool IsForwardDeclaration(string line, string keyword)
    {
        string trimmed = line.Trim();
        if (!CPlusTypeConversion.CPlusStartsWithAny(trimmed, 0, keyword, false, true))
            return false;
        string name = CPlusIdentifierAtStartOfText(trimmed, keyword);
        // The rest is what follows the keyword and the name, each with its leading whitespace
        // removed.
        string rest = trimmed.Substring(keyword.Length).TrimStart().Substring(name.Length).TrimStart();
        // An empty name rejects "class {". The rest must be empty or start with ';', '{' or ':',
        // so "class Foo final {" and "class Foo *p;" fail.
        return name.Length > 0 && (rest.Length == 0 || ";{:".IndexOf(rest[0]) > -1);
    }

    public static bool CPlusIsForwardClassDeclaration(string line) => IsForwardDeclaration(line, CPlus.Class);

    public static bool CPlusIsForwardStructDeclaration(string line) => IsForwardDeclaration(line, CPlus.Struct);

    public static bool CPlusIsForwardUnionDeclaration(string line) => IsForwardDeclaration(line, CPlus.Union);

    // the identifier following a leading keyword: ("class Foo", "class") gives "Foo"
    public static string CPlusIdentifierAtStartOfText(string text, string keyword)
    {
        string rest = text.Trim();
        // The keyword is removed only when the text starts with it; otherwise the name is read
        // from the very start.
        if (CPlusTypeConversion.CPlusStartsWithAny(rest, 0, keyword, false, true))
            rest = rest.Substring(keyword.Length).TrimStart();
        int end = 0;
        // Characters are taken while they are identifier characters or half of a '::' pair, so a
        // lone ':' stops the name. Example: "class A::B: C" gives "A::B".
        while (end < rest.Length && (CPlusTypeConversion.IsIdentifierChar(rest[end]) || (rest[end] == ':' && end + 1 < rest.Length && rest[end + 1] == ':') || (rest[end] == ':' && end > 0 && rest[end - 1] == ':')))
            end++;
        return rest.Substring(0, end);
    }

    /// <summary>
    /// The trailing '{' is cut first, so "namespace ns {" and "namespace ns{" both give "ns".
    /// </summary>
    public static string CPlusNamespaceName(string line) => CPlusIdentifierAtStartOfText(line.Trim().TrimEnd('{').Trim(), "namespace");
}

internal static class CPlusConversionNotes
{
    public const string CPlusTemplateSpecializationIsRemoved = "C++ template specialization was removed:";
    public const string NoConceptOfPrivateInheritance = "Python has no concept of 'private' inheritance:";
    public const string NoConceptOfProtectedInheritance = "Python has no concept of 'protected' inheritance:";
    public const string NoNeedOfForwardClassDeclarations = "Python has no need of forward class declarations:";
    public const string ImplementationOfTypeNotFound = "The implementation of the following type could not be found:";
}

internal static class CPlusUtilityFunctions
{
    // the notes written during the current conversion, in order
    public static List<string> Notes { get; } = new List<string>();

    public static void CPlusWriteTypeConversionNote(string note) => Notes.Add(note);
}

internal enum CSharpClassAccessType
{
    NotApplicable,
    PublicInheritance,
    ProtectedInheritance,
    PrivateInheritance
}

internal sealed class CInheritanceInformation
{
    public string BaseClassWithoutSpaces { get; }
    public string BaseClass { get; }
    public string SimpleName { get; }
    public string GenericTypeArguments { get; }
    public bool IsVirtual { get; }

    public CInheritanceInformation(string baseClassWithoutSpaces, string baseClass, string simpleName, string genericTypeArguments, bool isVirtual)
    {
        BaseClassWithoutSpaces = baseClassWithoutSpaces;
        BaseClass = baseClass;
        SimpleName = simpleName;
        GenericTypeArguments = genericTypeArguments;
        IsVirtual = isVirtual;
    }
}

internal static class CPlusGenericSupport
{
    // "Base<int, T>" gives "Base" and "int, T"
    public static void CPlusSeparateBaseClassFromGenericParameters(string text, out string baseClass, out string genericArguments)
    {
        int open = text.IndexOf('<');
        int close = open == -1 ? -1 : CSharpTypeConversion.CPlusIndexOfMatchingRightAngleBracket(text, open);
        // With no '<', or no matching '>', the whole trimmed text is the base class and the
        // arguments are empty.
        if (close == -1)
        {
            baseClass = text.Trim();
            genericArguments = "";
            return;
        }
        baseClass = text.Substring(0, open).Trim();
        genericArguments = CSharpTypeConversion.CPlusSubstring(text, open, close).Trim();
    }

    public static string CPlusRemoveSpacesAroundAngleBrackets(string text)
    {
        // Repeats until no space touches either bracket, so runs of spaces collapse. Example: "A <
        // B  >" becomes "A<B>".
        foreach (string bracket in new[] { "<", ">" })
            while (text.Contains(" " + bracket) || text.Contains(bracket + " "))
                text = text.Replace(" " + bracket, bracket).Replace(bracket + " ", bracket);
        return text;
    }
}

internal static class CPlusTemplateSupport
{
    /// <summary>
    /// Blank text counts as zero arguments; otherwise the count is the number of pieces CPlus_Split
    /// returns for ','.
    /// </summary>
    public static int CPlusCountTemplateArguments(string arguments) => arguments.Trim().Length == 0 ? 0 : CPlusTypeConversion.CPlus_Split(arguments, ',', false).Count;
}

internal static class CPlusUtilities
{
    // unqualified name, with the generic arity as in "Base`2"
    public static string CPlusSimpleName(string name, int typeArgumentCount)
    {
        int qualifier = name.LastIndexOf("::");
        string simple = (qualifier > -1 ? name.Substring(qualifier + 2) : name).Trim();
        // Only the part after the last '::' is kept. Example: ("ns::Base", 2) gives "Base`2"; a
        // count of 0 adds no suffix.
        return typeArgumentCount > 0 ? simple + "`" + typeArgumentCount : simple;
    }
}

internal sealed class CPlusClassData
{
    public string Name { get; }
    public int TypeArgumentCount { get; }
    public bool IsVirtual { get; set; }

    public CPlusClassData(string name, int typeArgumentCount, bool isVirtual)
    {
        Name = name;
        TypeArgumentCount = typeArgumentCount;
        IsVirtual = isVirtual;
    }
}

// the classes met so far in the conversion, found by name and generic arity
internal sealed class CPlusClassesData
{
    public static CPlusClassesData Current { get; } = new CPlusClassesData();

    /// <summary>
    /// Keyed by name, '`' and the type argument count.
    /// </summary>
    private readonly Dictionary<string, CPlusClassData> classes = new Dictionary<string, CPlusClassData>();

    public CPlusClassData CPlusGetClassData(string name, int typeArgumentCount)
    {
        CPlusGenericSupport.CPlusSeparateBaseClassFromGenericParameters(name, out string baseName, out _);
        // The template arguments in name are dropped and the count argument supplies the arity, so
        // ("Base<int>", 1) looks up "Base`1". Unlike CPlusSimpleName, the key keeps any '::'
        // qualifier.
        return classes.TryGetValue(baseName + "`" + typeArgumentCount, out CPlusClassData data) ? data : null;
    }
}

// counts braces over consecutive lines: true once a brace is met; complete when they balance again
internal sealed class CPlusBraceCounter
{
    /// <summary>
    /// Depth and started carry over between calls, so one counter follows one statement across its
    /// lines. Nothing resets them, so each statement needs its own counter.
    /// </summary>
    private int depth;
    private bool started;

    public bool CPlusCountBraces(string line, out bool isComplete)
    {
        string code = line;
        // The trailing '//' comment is removed first, so braces written in it are not counted.
        CPlusStatementTypeConversion.CPlusExtractEndOfLineComment(ref code, out _);
        char quote = '\0';
        for (int i = 0; i < code.Length; i++)
        {
            char c = code[i];
            if (quote != '\0')
            {
                // Inside a quoted literal a backslash skips the next character, so an escaped
                // quote does not end it; braces in literals are not counted.
                if (c == '\\') i++;
                else if (c == quote) quote = '\0';
            }
            else if (c == '"' || c == '\'') quote = c;
            else if (c == '{') { depth++; started = true; }
            else if (c == '}') depth--;
        }
        // Example: "{ a {" then "} }" gives false and then true, once depth is back to zero.
        isComplete = started && depth <= 0;
        // Stays false, with isComplete false, until a line holding an opening brace has been met.
        return started;
    }
}
