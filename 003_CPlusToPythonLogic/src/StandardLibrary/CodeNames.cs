/*
 * Small stateless helpers for reading C++ text. They cover identifier tests and qualified-name
 * parts, integer parsing and numeric-literal classification, and template argument extraction.
 * They also parse name<args>(call) at the start of a text and check expressions and statement
 * ends. Bracket matching is left to TextUtils.FindClosing, which GetTemplateArguments,
 * TemplateCallParser and IsSimpleOperand all depend on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal static class Identifiers
{
    public static bool IsLetter(char c) => WordHelper.IsLetter(c);

    public static bool IsIdentifier(string text) => WordHelper.IsIdentifier(text);

    /// <summary>The identifier starting at index (after any spaces).</summary>
    public static string GetIdentifierAt(string text, int index) => WordHelper.GetNextWord(text, index);

    /// <summary>The segment-th part of a qualified name (a.b, a->b, a::b).</summary>
    public static string GetIdentifierSegment(string name, int segment)
    {
        // '->' and '::' are first turned into '.', so "a->b::c" gives the parts a, b and c; a
        // segment past the end gives "".
        string[] parts = name.Replace("->", ".").Replace("::", ".").Split('.');
        return segment < parts.Length ? parts[segment].Trim() : "";
    }
}

internal static class NumberUtils
{
    /// <summary>
    /// Text that is not an invariant-culture integer gives 0, so "abc" and "" both give 0 while "
    /// 12 " gives 12.
    /// </summary>
    public static int ParseInt(string text) => int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : 0;

    /// <summary>Whether text is a numeric literal (with C++ suffixes), and whether it is an integer or floating literal.</summary>
    public static bool TryGetNumericType(string text, out LiteralType type)
    {
        type = LiteralType.None;
        // Trailing u, U, l and L suffixes are dropped first, so "10UL" is checked as "10". A
        // leading sign is rejected, because the first character must be a digit or a '.' followed
        // by more text.
        string literal = text.Trim().TrimEnd('u', 'U', 'l', 'L');
        if (literal.Length == 0 || !(char.IsDigit(literal[0]) || (literal[0] == '.' && literal.Length > 1)))
            return false;
        // Hex literals are settled here and never reach the 'f' trimming below, so "0x1F" is Int;
        // "0x" alone is rejected.
        if (literal.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
        {
            if (literal.Length > 2 && long.TryParse(literal.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out _))
                type = LiteralType.Int;
            return type != LiteralType.None;
        }
        // NumberStyles.None accepts only digits, so "42" is Int. "1.5f" and "1e5" fall through to
        // the double parse, with 'f' or 'F' removed, and become Float.
        if (long.TryParse(literal, NumberStyles.None, CultureInfo.InvariantCulture, out _))
            type = LiteralType.Int;
        else if (double.TryParse(literal.TrimEnd('f', 'F'), NumberStyles.Float, CultureInfo.InvariantCulture, out _))
            type = LiteralType.Float;
        return type != LiteralType.None;
    }
}

internal static class TemplateUtils
{
    /// <summary>The text between the first '&lt;' and its closing '&gt;' (std::vector&lt;int&gt; gives int).</summary>
    public static string GetTemplateArguments(string text)
    {
        int open = text.IndexOf('<');
        int close = TextUtils.FindClosing(text, open);
        return close == -1 ? "" : text.Substring(open + 1, close - open - 1).Trim();
    }

    public static string GetTemplateArgumentsText(string text) => GetTemplateArguments(text);

    public static string GetTemplateArgument(string typeName, int index)
    {
        string arguments = GetTemplateArguments(typeName);
        List<string> items = new();
        // depth counts '<' and '(' against '>' and ')', so only top-level commas split: for
        // std::map<std::string, std::vector<int>>, index 1 gives "std::vector<int>".
        int depth = 0, itemStart = 0;
        for (int i = 0; i < arguments.Length; i++)
        {
            if (arguments[i] == '<' || arguments[i] == '(')
                depth++;
            else if (arguments[i] == '>' || arguments[i] == ')')
                depth--;
            else if (arguments[i] == ',' && depth == 0)
            {
                items.Add(arguments.Substring(itemStart, i - itemStart).Trim());
                itemStart = i + 1;
            }
        }
        // The last item is added after the loop, so empty arguments still yield one empty item; an
        // index past the end gives "".
        items.Add(arguments.Substring(itemStart).Trim());
        return index < items.Count ? items[index] : "";
    }
}

/// <summary>Parses name&lt;arguments&gt;(call arguments) at the start of a text.</summary>
internal static class TemplateCallParser
{
    public static bool TryParse(string text, out string templateName, out string templateArguments, out string rest, bool allowMissingCall, bool allowSpaces)
    {
        templateName = templateArguments = rest = "";
        text = text.Trim();
        int open = text.IndexOf('<');
        // open < 1 rejects both a text with no '<' and one that starts with '<' and so has no
        // name.
        if (open < 1)
            return false;
        string name = text.Substring(0, open);
        if (!allowSpaces)
            name = name.TrimEnd();
        // '::' is removed only for the identifier check, so a qualified name such as
        // std::make_pair is accepted and returned whole.
        if (!Identifiers.IsIdentifier(name.Replace("::", "")))
            return false;
        int close = TextUtils.FindClosing(text, open);
        if (close == -1)
            return false;
        int next = close + 1;
        // A call after the '>' is consumed when present; without one, the parse succeeds only with
        // allowMissingCall. For "std::make_pair<int, int>(1, 2) + x" the outputs are
        // "std::make_pair", "int, int" and "+ x".
        if (TextUtils.NextNonSpaceChar(text, next) == '(')
        {
            int callOpen = text.IndexOf('(', next);
            int callClose = TextUtils.FindClosing(text, callOpen);
            if (callClose == -1)
                return false;
            next = callClose + 1;
        }
        else if (!allowMissingCall)
            return false;
        templateName = name;
        templateArguments = text.Substring(open + 1, close - open - 1).Trim();
        rest = text.Substring(next).Trim();
        return true;
    }
}

internal static class ExpressionUtils
{
    public static string ToPythonName(string name) => name == "this" ? "self" : name;

    /// <summary>Whether only a semicolon, spaces or a comment follow index.</summary>
    public static bool IsAtStatementEnd(string line, int index)
    {
        if (index < 0)
            return false;
        string rest = index >= line.Length ? "" : line.Substring(index).Trim();
        // Also true when index is at or past the end; a ';' followed by a '//' comment counts as
        // an end too.
        return rest.Length == 0 || rest == ";" || rest.StartsWith("//") || (rest.StartsWith(";") && rest.Substring(1).TrimStart().StartsWith("//"));
    }

    /// <summary>
    /// One leading '&amp;' is removed and then a trailing "[0]", so "&amp;buf[0]" and "&amp;buf"
    /// both give "buf"; text without '&amp;' is only trimmed.
    /// </summary>
    public static string StripAddressOf(string expression)
    {
        expression = expression.Trim();
        if (expression.StartsWith('&'))
        {
            expression = expression.Substring(1).Trim();
            if (expression.EndsWith("[0]"))
                expression = expression.Substring(0, expression.Length - 3).TrimEnd();
        }
        return expression;
    }

    /// <summary>A name, member chain, call or index, or a literal: something a method can be called on without parentheses.</summary>
    internal static bool IsSimpleOperand(string expression)
    {
        if (expression.Length == 0)
            return false;
        // A single quoted literal that spans the whole expression counts as simple.
        if ((expression[0] == '"' || expression[0] == '\'') && TextUtils.SkipLiteral(expression, 0) == expression.Length - 1)
            return true;
        for (int index = 0; index < expression.Length; index++)
        {
            char c = expression[index];
            if (c == '(' || c == '[')
            {
                // Bracketed parts are skipped whole, so "a.b(c + d)" is simple while "a + b" fails
                // on its space.
                index = TextUtils.FindClosing(expression, index);
                if (index == -1)
                    return false;
            }
            else if (!TextUtils.IsWordChar(c) && c != '.' && c != ':')
                return false;
        }
        // Text starting with a digit is never simple, so "2.5" is rejected and callers such as
        // ReplaceFunctionWithMethod parenthesize it.
        return !char.IsDigit(expression[0]);
    }
}
