using System.Collections.Generic;

// Keywords, comments, calls and operands read by the C++ translator (Translator.cs).
internal static class ExceptionConverters
{
    public const string TryBlockStart = "try";
    public const string CatchKeyword = "catch";
    public const string ThrowKeyword = "throw";
    public const string RefClassKeyword = "ref class";
}

internal static class Comment
{
    public const char SpaceMarker = '/';

    // separates the trailing // comment of a line
    public static void RemoveLastComment(ref string text, out string comment)
    {
        int index = CodeAnalysisHelper.NextIndexOfCode(text, "//", 0, true);
        comment = index > -1 ? text.Substring(index + 2) : "";
        if (index > -1)
            text = text.Substring(0, index).TrimEnd();
    }
}

internal static class Operators
{
    public static readonly string[] UnaryOps = { "++", "--", "!", "~", "-", "+", "*", "&" };
}

internal static class FunctionCall
{
    // whether the call (to functionName, or the first call) closes its argument list on this text;
    // hasTrailingText: code other than ';' follows the call
    public static bool FuncCallHasAllParameters(string text, string functionName, bool allowTemplateArguments, out bool hasTrailingText)
    {
        hasTrailingText = false;
        int nameIndex = functionName.Length > 0 ? CodeAnalysisHelper.IndexOfIdentifier(text, functionName, 0, true) : 0;
        if (nameIndex < 0)
            return false;
        int open = text.IndexOf('(', nameIndex);
        if (open < 0 || (!allowTemplateArguments && text.IndexOf('<', nameIndex) is int angle && angle > -1 && angle < open))
            return false;
        int close = text.MatchingCloseParen(open);
        if (close < 0)
            return false;
        hasTrailingText = text.Substring(close + 1).Trim().TrimEnd(';').Length > 0;
        return true;
    }
}

internal static class TemplateMethodXml
{
    // the line lies in a block (method or class) that a 'template' line introduces, or begins one itself
    public static bool IsInsideTemplateMethodOrClass(string text, List<string> lines, int index)
    {
        if (text.TrimStart().StartsWith("template"))
            return true;
        int depth = 0;
        for (int i = index - 1; i >= 0; i--)
        {
            string line = lines[i].Trim();
            depth += line.Count(c => c == '}') - line.Count(c => c == '{');
            if (depth < 0)
            {
                if (line.StartsWith("template") || (i > 0 && lines[i - 1].Trim().StartsWith("template")))
                    return true;
                depth = 0;
            }
        }
        return false;
    }
}

internal static class ParenMatch
{
    // the bracket matching the one at index, looking on into the following lines when it is not closed here
    public static int FindMatchingParenth(string text, int index, List<string> lines, int lineIndex, out bool onFollowingLine)
    {
        onFollowingLine = false;
        if (index < 0 || index >= text.Length)
            return -1;
        if (")]}>".IndexOf(text[index]) > -1)
            return text.MatchingOpenParen(index);
        int close = text.MatchingCloseParen(index);
        string joined = text;
        for (int i = lineIndex + 1; close < 0 && i < lines.Count; i++)
        {
            joined += " " + lines[i].Trim();
            onFollowingLine = joined.MatchingCloseParen(index) > -1;
            if (onFollowingLine)
                break;
        }
        return close;
    }
}

internal static class MacroMadeStrings
{
    private static readonly string[] Prefixes = { "u8\"", "L\"", "u\"", "U\"" };

    // removes the encoding prefix of a string literal that begins the line
    public static void RemoveAtStartOfLine(ref string text)
    {
        string trimmed = text.TrimStart();
        foreach (string prefix in Prefixes)
        {
            if (trimmed.StartsWith(prefix))
            {
                text = text.GetFrontSpaces() + trimmed.Substring(prefix.Length - 1);
                return;
            }
        }
    }

    // the operand after index: leading unary operators, a name and its call arguments
    public static string GetOperand(string text, int index, string[] unaryOperators)
    {
        int start = index + 1;
        while (start < text.Length && text[start] == ' ')
            start++;
        int end = start;
        for (bool found = true; found;)
        {
            found = false;
            foreach (string op in unaryOperators)
                if (CodeAnalysisHelper.MatchesAt(text, end, op, false, true))
                {
                    end += op.Length;
                    found = true;
                    break;
                }
        }
        while (end < text.Length && CodeAnalysisHelper.IsIdentifierChar(text[end]))
            end++;
        if (end < text.Length && text[end] == '(' && text.MatchingCloseParen(end) is int close && close > -1)
            end = close + 1;
        return text.Substring(start, end - start);
    }
}

// A '#if...' chunk whose lines were kept only for the debug build: removed, keeping any '#else' part.
internal sealed class ConditionalCompilationDirective
{
    public string Directive { get; }

    public ConditionalCompilationDirective(string directive) => Directive = directive;

    public void RemoveConditionalChunkLines(List<string> lines)
    {
        for (int start = lines.FindIndex(l => l.Trim() == Directive); start > -1; start = lines.FindIndex(l => l.Trim() == Directive))
        {
            int depth = 0, elseLine = -1, end = -1;
            for (int i = start; i < lines.Count && end < 0; i++)
            {
                string line = CPlusToPythonLogic.StringHelperFunctions.removeWhitespace(lines[i]);
                if (line.StartsWith("#if"))
                    depth++;
                else if (line.StartsWith("#else") && depth == 1)
                    elseLine = i;
                else if (line.StartsWith("#endif") && --depth == 0)
                    end = i;
            }
            if (end < 0)
                return;
            lines.RemoveAt(end);
            lines.RemoveRange(start, (elseLine > -1 ? elseLine : end - 1) - start + 1);
        }
    }
}

public static partial class Translator
{
    private const string WrappedPortionStart = "Dorbevo Process Only Start";
    private const string WrappedPortionEnd = "Dorbevo Process Only End";
    private const string WrappedPortionSuspendStart = "Dorbevo Process Only Suspend Start";
    private const string WrappedPortionSuspendEnd = "Dorbevo Process Only Suspend End";

    // the alternative operator spellings
    private static readonly Dictionary<string, string> StringifyDefines = new Dictionary<string, string>
    {
        { "and", "&&" }, { "and_eq", "&=" }, { "bitand", "&" }, { "bitor", "|" }, { "compl", "~" }, { "not", "!" },
        { "not_eq", "!=" }, { "or", "||" }, { "or_eq", "|=" }, { "xor", "^" }, { "xor_eq", "^=" }
    };

    // the '#if...' lines of chunks kept only for debug builds
    internal static readonly List<ConditionalCompilationDirective> CondCompDirectives = new List<ConditionalCompilationDirective>();

    // a parenthesized string is stand-alone when nothing or only a string macro precedes it
    private static bool IsStandAlone(string left) => left.Length == 0 || left == "_T" || left == "TEXT" || left == "_TEXT";
}
