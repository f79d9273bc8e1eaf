/*
 * Helpers for the cleanup pass that prepares C++ source lines for conversion to Python. They
 * normalise indentation, strip invisible characters and compiler-specific modifiers, rewrite digit
 * separators, comment out forward declarations, recognise class, struct, enum, namespace and
 * typedef headers, and split a class written on one line into one member per line. Most helpers
 * either rewrite one line passed by ref or edit and insert into the list of lines, so callers see
 * the changes in place. The header tests share one Header routine that strips typedef, a template
 * parameter list and export before the keyword is checked.
 */
using System.Collections.Generic;

namespace CPlusToPythonLogic;

// The keywords that the cleanup pass looks for.
internal static class LanguagePatterns
{
    internal static string Public => LogicReservedWords.Public;
    internal static string Private => LogicReservedWords.Private;
    internal static string Protected => LogicReservedWords.Protected;
    internal static string Class => LogicReservedWords.Class;
    internal static string Struct => LogicReservedWords.Struct;
    internal static string Enum => LogicReservedWords.Enum;
    /// <summary>
    /// ClassKeyword and StructKeyword return the same values as Class and Struct.
    /// </summary>
    internal static string ClassKeyword => LogicReservedWords.Class;
    internal static string StructKeyword => LogicReservedWords.Struct;
}

// The line being converted by the cleanup pass (as far as it got) and the line as it was read.
internal static class VariableSearch
{
    /// <summary>
    /// Static, so every caller reads and writes the same pair; both start empty and keep the last
    /// value assigned.
    /// </summary>
    internal static string convertLine = "";
    internal static string originalLine = "";
}

internal static class InitialCleanup
{
    /// <summary>
    /// Read from OutputFormatting.IndentText on each access, so a change to the output indent is
    /// seen on the next call.
    /// </summary>
    internal static string IndentString => OutputFormatting.IndentText;

    // source indented with spaces: each level (the indent step the source uses most) becomes a tab, which the
    // cleanup pass writes as one level of the converted code (IndentString); what is left over stays spaces
    internal static void SpaceLevelsToTabs(List<string> lines)
    {
        // Maps each increase in leading spaces between consecutive counted lines to how many times
        // it occurred.
        var steps = new Dictionary<int, int>();
        int previous = 0;
        foreach (string line in lines)
        {
            string text = line.TrimStart(' ');
            // Blank lines, lines whose text starts with a tab after the spaces,
            // comment-continuation lines starting with '*', and directives starting with '#'
            // neither vote nor update previous.
            if (text.Trim().Length == 0 || text[0] is '\t' or '*' or '#')
                continue;
            int spaces = line.Length - text.Length;
            // Only increases are counted; a dedent just resets previous. For indents 0, 4, 8, 4, 8
            // the steps are {4: 3}.
            if (spaces > previous)
                steps[spaces - previous] = steps.GetValueOrDefault(spaces - previous) + 1;
            previous = spaces;
        }
        // The most frequent step wins, and a tie goes to the smaller step, so {2: 3, 4: 3} gives a
        // unit of 2.
        int unit = steps.Count == 0 ? 0 : steps.OrderByDescending(step => step.Value).ThenBy(step => step.Key).First().Key;
        // Nothing changes when no indent increase was found, or when the output indent is already
        // spaces of that same width.
        if (unit == 0 || unit == IndentString.Length && IndentString[0] == ' ')
            return;
        for (int i = 0; i < lines.Count; i++)
        {
            // Every line is rewritten here, including those skipped while counting. With a unit of
            // 4 and 10 spaces, this gives two tabs plus Substring(8), which keeps the 2 leftover
            // spaces. Lines with fewer spaces than the unit stay as they are.
            int spaces = lines[i].Length - lines[i].TrimStart(' ').Length;
            if (spaces >= unit)
                lines[i] = new string('\t', spaces / unit) + lines[i].Substring(spaces - spaces % unit);
        }
    }

    // characters that have no place in code: zero-width spaces, byte order marks, form feeds
    internal static void Clean(ref string line)
    {
        // The scan comes first so that lines without these characters are not rebuilt; vertical
        // tabs and NUL characters are removed as well.
        if (line.IndexOfAny(new[] { '\u200B', '\uFEFF', '\f', '\v', '\0' }) > -1)
            line = line.Replace("\u200B", "").Replace("\uFEFF", "").Replace("\f", "").Replace("\v", "").Replace("\0", "");
    }

    // a class header interrupted by a preprocessor directive: a note and the commented header stand in its place
    internal static string ConvertString(string line, string fileName)
    {
        // The statement and file are recorded before the replacement is built, which is two
        // CRLF-joined lines: the note, then the trimmed line commented out.
        AppCore.RecordInterruptedStatement(line, fileName);
        return ConversionProgress.CommentLine(MessageID.StatementInterruptedByPreprocessor) + "\r\n" + CommentHelper.CommentOut(line.Trim());
    }
}

internal static class LineConversions
{
    private static readonly string[] CompilerModifiers = { "__forceinline", "__inline", "__restrict", "__restrict__", "__unaligned", "__ptr32", "__ptr64", "__w64", "FORCEINLINE" };

    // compiler- and processor-specific modifiers are dropped
    internal static void CleanupCPUDefines(ref string line)
    {
        foreach (string modifier in CompilerModifiers)
        {
            // The modifier followed by a space is removed first, so '__forceinline int f()'
            // becomes 'int f()' without a leading gap; the second replace drops any occurrence
            // left before punctuation or at the end of the line.
            if (TextUtil.IndexOfWord(line, modifier, 0, true) > -1)
                line = TextUtil.ReplaceAll(TextUtil.ReplaceAll(line, modifier + " ", "", true, true), modifier, "", true, true);
        }
    }
}

internal static class LineMods
{
    internal static int IndexOfEndParen(string line, int openParen) => StatementConverter.MatchingParen(line, openParen);

    // whether a bracket of the kind is still open at index
    internal static bool IsParenOpen(string text, int index, BracketType kind)
    {
        // Any BracketType other than Curly, Square or Angle is treated as parentheses.
        char open = kind == BracketType.Curly ? '{' : kind == BracketType.Square ? '[' : kind == BracketType.Angle ? '<' : '(';
        char close = kind == BracketType.Curly ? '}' : kind == BracketType.Square ? ']' : kind == BracketType.Angle ? '>' : ')';
        int depth = 0;
        // Brackets are counted up to and including index, and quoted literals are jumped over so
        // their brackets don't count. For '(a)' at the ')' the depth is 0 (false); for 'f(a, [b'
        // with Square at the last character it is 1 (true).
        for (int i = 0; i <= index && i < text.Length; i++)
        {
            if (text[i] == '"' || text[i] == '\'')
                i = TextUtil.LiteralEnd(text, i);
            else if (text[i] == open)
                depth++;
            else if (text[i] == close)
                depth--;
        }
        return depth > 0;
    }
}

internal static class LineTools
{
    // C++14 digit separators (1'000'000) become Python's (1_000_000)
    internal static void ReplaceSymbols(ref string line, char separator, char replacement)
    {
        // Starts at 1 and stops before the last character so both neighbours exist; a
        // one-character replacement keeps the length, so i stays valid after a substitution.
        for (int i = 1; i < line.Length - 1; i++)
        {
            char c = line[i];
            // String literals are skipped. A separator that fails the number test is taken as the
            // start of a character literal by the last branch and skipped too.
            if (c == '"')
                i = TextUtil.LiteralEnd(line, i);
            else if (c == separator && char.IsLetterOrDigit(line[i - 1]) && char.IsLetterOrDigit(line[i + 1]) && IsInNumber(line, i))
                line = line.Substring(0, i) + replacement + line.Substring(i + 1);
            else if (c == '\'')
                i = TextUtil.LiteralEnd(line, i);
        }
    }

    private static bool IsInNumber(string line, int index)
    {
        int start = index;
        // Walks back over letters, digits, apostrophes and dots to the start of the token, then
        // requires it to start with a digit. '1'000'000' qualifies; in "u8'a'" the token starts
        // with 'u', so the quote is left alone.
        while (start > 0 && (char.IsLetterOrDigit(line[start - 1]) || line[start - 1] == '\'' || line[start - 1] == '.'))
            start--;
        return char.IsDigit(line[start]);
    }

    // MSVC's __interface is a struct of pure virtual methods
    internal static void UpdateClasses(ref string line)
    {
        // The keyword becomes struct, so the struct handling later on processes it.
        if (TextUtil.IndexOfWord(line, "__interface", 0, true) > -1)
            line = TextUtil.ReplaceAll(line, "__interface", "struct", true, true);
    }

    // forward declarations of classes are not needed in Python
    internal static bool ParseClassDefinitions(ref string line)
    {
        string text = line.Trim();
        foreach (string keyword in new[] { "class ", "struct ", "union " })
        {
            // Matches only 'keyword Name;' where the identifier fills everything between the
            // keyword and the semicolon. For 'class Foo;' (10 chars) that is 10 - 6 - 1 = 3 =
            // 'Foo'. 'class Foo : Base;' and 'class Foo {' don't match.
            if (text.StartsWith(keyword) && text.EndsWith(';') && IdentifierParser.ReadIdentifier(text, keyword.Length).Length == text.Length - keyword.Length - 1)
            {
                // The note is added before the line is commented out, and true tells the caller
                // the line has been handled.
                ConversionProgress.AddConverterComment(MessageID.NoNeedOfForwardClassDeclarations);
                line = CommentHelper.CommentOut(line);
                return true;
            }
        }
        return false;
    }

    // the next line that holds code (not blank, not a comment, not dropped)
    internal static int FindClassDefineLine(List<string> lines, int start, bool skipComments)
    {
        for (int i = start; i < lines.Count; i++)
        {
            string text = lines[i].Trim();
            // Lines whose whole text is "ignore" are dropped lines and are skipped. With
            // skipComments false, a line comment counts as code. Returns -1 when nothing is found
            // from start to the end.
            if (text.Length == 0 || text == "ignore" || skipComments && text.StartsWith(CommentHelper.LineComment))
                continue;
            return i;
        }
        return -1;
    }

    /// <summary>
    /// Always skips line comments.
    /// </summary>
    internal static int GetLineFromMultilineStatementStart(List<string> lines, int start) => FindClassDefineLine(lines, start, true);

    // the uses of #define constants name the DefineConstants class that holds them
    internal static void CleanUp(ref string line)
    {
        // References are qualified first; trailing whitespace is then trimmed so the ';;' test
        // sees the real end, and 'x = 1;;;' is reduced to 'x = 1;'.
        DefineConstantManager.QualifyDefineReferences(ref line);
        line = line.TrimEnd();
        while (line.EndsWith(";;"))
            line = line.Substring(0, line.Length - 1);
    }

    internal static string RemoveSpaces(string text)
    {
        // Only ' ' is dropped; tabs stay. Literals are copied whole from the opening quote to the
        // index LiteralEnd returns, so 'f(a, "b c")' becomes 'f(a,"b c")'.
        System.Text.StringBuilder result = new System.Text.StringBuilder(text.Length);
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '"' || text[i] == '\'')
            {
                int end = TextUtil.LiteralEnd(text, i);
                result.Append(text, i, end - i + 1);
                i = end;
            }
            else if (text[i] != ' ')
                result.Append(text[i]);
        }
        return result.ToString();
    }
}

internal static class DefinitionChecks
{
    private static string Header(string line)
    {
        // The prefixes are stripped in this order: 'typedef ', a template parameter list ending at
        // the angle bracket that ClosingAngle matches with the first '<', then 'export '.
        // 'template <typename T> class Box' gives 'class Box'.
        string text = line.Trim();
        if (text.StartsWith("typedef "))
            text = text.Substring(8).TrimStart();
        if (text.StartsWith("template") && text.Contains('>'))
            text = text.Substring(PythonTypeNames.ClosingAngle(text, text.IndexOf('<')) + 1).TrimStart();
        if (text.StartsWith("export "))
            text = text.Substring(7).TrimStart();
        return text;
    }

    internal static bool IsClassDefinition(string line) => StringOps.StartsWithWord(Header(line), "class");

    internal static bool IsStructDefinition(string line)
    {
        string text = Header(line);
        // A union counts as a struct definition.
        return StringOps.StartsWithWord(text, "struct") || StringOps.StartsWithWord(text, "union");
    }

    internal static bool IsEnumDefinition(string line) => StringOps.StartsWithWord(Header(line), "enum");

    // a typedef whose type is chosen by the preprocessor or by std::conditional
    internal static bool IsConditionalTypeDef(string line) => line.Contains("std::conditional") || line.Contains("conditional<") || line.Contains('#');

    internal static string GetNameSpaceName(string line)
    {
        string text = line.Trim();
        if (text.StartsWith("export "))
            text = text.Substring(7).TrimStart();
        // Returns an empty string when the line, after an optional 'export ', doesn't start with
        // namespace.
        return text.StartsWith("namespace") ? IdentifierParser.ReadIdentifier(text.Substring("namespace".Length).TrimStart(), 0) : "";
    }

    // the name of the class, struct, union or enum that the line defines
    internal static string GetTypeName(string line)
    {
        string text = Header(line);
        string keyword = IdentifierParser.ReadIdentifier(text, 0);
        text = text.Substring(keyword.Length).TrimStart();
        // For 'enum class Color : int' the class or struct word is skipped, so the result is
        // 'Color'. 'typedef struct Node {' gives 'Node'.
        if (keyword == "enum" && (StringOps.StartsWithWord(text, "class") || StringOps.StartsWithWord(text, "struct")))
            text = text.Substring(IdentifierParser.ReadIdentifier(text, 0).Length).TrimStart();
        return IdentifierParser.ReadIdentifier(text, 0);
    }
}

internal static class BlockChecks
{
    // the line opens a block: its brace is on it or on the next code line
    internal static bool IsDefinitionBlock(string line, List<string> lines, int index)
    {
        // A brace found by IndexOfCode decides at once. Otherwise a trailing ';' marks a
        // declaration, and any other line looks at the next code line, skipping blanks, line
        // comments and "ignore" lines.
        if (TextUtil.IndexOfCode(line, "{", 0, true) > -1)
            return true;
        if (line.TrimEnd().EndsWith(';'))
            return false;
        int next = LineTools.FindClassDefineLine(lines, index + 1, true);
        return next > -1 && lines[next].TrimStart().StartsWith('{');
    }
}

internal static class TypeDefDetectionClass
{
    // typedef struct/union/enum: the definition itself is handled where the struct is
    internal static bool CheckForStructOrUnionOrEnum(string line)
    {
        string text = line.Trim();
        if (!text.StartsWith("typedef "))
            return false;
        string rest = text.Substring(8).TrimStart();
        // 'typedef struct {' and a bare 'typedef struct' are true; 'typedef struct Point Pt;' is
        // false because it ends with ';' and has no brace.
        return (StringOps.StartsWithWord(rest, "struct") || StringOps.StartsWithWord(rest, "union") || StringOps.StartsWithWord(rest, "enum")) && (text.Contains('{') || !text.EndsWith(';'));
    }

    // 'typedef unsigned int UINT' -> 'unsigned int'
    internal static string GetTypeDefType(string line)
    {
        // The ';' and 'typedef ' are removed, then the last identifier (the new name), then
        // trailing '*' and '&', so 'typedef char* PSTR;' gives 'char'.
        string text = line.Trim().TrimEnd(';').TrimEnd();
        if (text.StartsWith("typedef "))
            text = text.Substring(8).TrimStart();
        string name = IdentifierParser.GetIdentifierBefore(text, text.Length - 1);
        return text.Substring(0, text.Length - name.Length).TrimEnd().TrimEnd('*', '&').TrimEnd();
    }
}

internal static class WordParser
{
    internal static string GetDefineName(string text, int start) => IdentifierParser.ReadIdentifier(text, start);

    internal static string GetIdentifier(string text, int start)
    {
        int i = start;
        // Leading whitespace is skipped before reading, unlike GetDefineName, which reads at start
        // directly.
        while (i < text.Length && char.IsWhiteSpace(text[i]))
            i++;
        return IdentifierParser.ReadIdentifier(text, i);
    }

    internal static string GetPrecedingWord(string text, int index) => IdentifierParser.GetIdentifierBefore(text, index);
}

// The user's renames of global names also apply to #define constants that become module variables.
internal static class TypeNameMappings
{
    internal static bool TryGetValue(string name, bool matchCase, out string mapping)
    {
        // The first matching entry in enumeration order wins; with matchCase false, names that
        // differ only in case match too. On a miss, mapping is "".
        foreach (var rename in Options.Renamer.GlobalVariableNames)
        {
            if (string.Equals(rename.Key, name, matchCase ? System.StringComparison.Ordinal : System.StringComparison.OrdinalIgnoreCase))
            {
                mapping = rename.Value;
                return true;
            }
        }
        mapping = "";
        return false;
    }
}

// A class defined with its whole body on one line gets one member to a line.
internal static class ClassDefinitionHandler
{
    /// <summary>
    /// The trimmed text must equal a label exactly.
    /// </summary>
    private static bool IsAccessLabel(string text) => text == LanguagePatterns.Public || text == LanguagePatterns.Private || text == LanguagePatterns.Protected;
    internal static void HandleClassDefinitions(ref string line, int classLine, List<string> lines, int index, ref int ignoreLines, ref string originalComment, Stack<string> elifDirectiveStack)
    {
        // The line is left untouched unless a '{' is found in code and the last '}' comes after
        // it.
        int open = TextUtil.IndexOfCode(line, "{", 0, true);
        int close = line.LastIndexOf('}');
        if (open == -1 || close < open)
            return;
        string indent = StringHelper.LeadingWhitespace(line);
        string header = line.Substring(0, open).TrimEnd();
        // The ending keeps the closing brace and whatever follows, such as '};' or '} p;'.
        string ending = line.Substring(close).Trim();
        List<string> members = new List<string>();
        int depth = 0, start = open + 1;
        for (int i = open + 1; i < close; i++)
        {
            char c = line[i];
            if (c == '"' || c == '\'')
                i = TextUtil.LiteralEnd(line, i);
            else if (c == '{' || c == '(')
                depth++;
            else if (c == '}' || c == ')')
            {
                // Braces and parentheses share one depth. A nested brace block that closes back to
                // depth 0 ends a member unless a ';' follows it, so 'Point() : x(0), y(0) {}' is
                // one member, and 'struct In {...};' continues until its ';'.
                if (--depth == 0 && c == '}' && TextUtil.NextNonSpaceChar(line, i + 1) != ';')
                {
                    members.Add(line.Substring(start, i + 1 - start).Trim());
                    start = i + 1;
                }
            }
            else if (depth == 0 && (c == ';' || c == ':' && (i + 1 >= line.Length || line[i + 1] != ':') && (line[i - 1] != ':') && IsAccessLabel(line.Substring(start, i - start).Trim())))
            {
                members.Add(line.Substring(start, i + 1 - start).Trim());
                start = i + 1;
            }
        }
        // Text after the last separator, such as a final member without ';', is kept as the last
        // member.
        if (line.Substring(start, close - start).Trim().Length > 0)
            members.Add(line.Substring(start, close - start).Trim());
        // The line is reduced to its header, and the brace, the indented members and the ending
        // are inserted after index, so the list grows by the member count plus 2.
        line = header;
        int insertAt = index + 1;
        lines.Insert(insertAt++, indent + "{");
        foreach (string member in members)
        {
            if (member.Length > 0)
                lines.Insert(insertAt++, indent + OutputFormatting.IndentText + member);
        }
        lines.Insert(insertAt, indent + ending);
    }
}
