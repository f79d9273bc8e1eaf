/*
 * Rewrites C++ library call syntax in one line of text into its Python form. Each public method
 * finds or checks its pattern through TextUtils, edits the line with StringUtils, and hands the
 * changed line back by ref. The free-function rewriters share two helpers. IsMemberOrQualified
 * rejects occurrences reached through '.', '->' or '::'. CountArguments makes a rewrite depend on
 * the exact number of arguments. The methods that take an index or start expect the caller to have
 * already located the object name in the line.
 */
using System.Collections.Generic;
using CPlusToPythonLogic.HelperFunctions;

/// <summary>Rewrites calls of library functions and methods: renamed free functions, renamed methods, at(), size(), and functions that become methods.</summary>
internal static class CallConverter
{
    /// <summary>
    /// True when the word at position is reached through '.', or sits right after '::' or '-&gt;'
    /// with only spaces between; 'index &gt; 0' keeps the two-character look-back inside the line.
    /// </summary>
    private static bool IsMemberOrQualified(string line, int position)
    {
        char previous = TextUtils.PreviousNonSpaceChar(line, position - 1);
        if (previous == '.')
            return true;
        int index = position - 1;
        while (index >= 0 && char.IsWhiteSpace(line[index]))
            index--;
        return index > 0 && ((line[index] == ':' && line[index - 1] == ':') || (line[index] == '>' && line[index - 1] == '-'));
    }

    /// <summary>
    /// Blank contents give 0; otherwise the count is the number of pieces SplitOutsideBrackets
    /// makes on ',', so "f(a, g(b, c))" gives 2 and "f( )" gives 0.
    /// </summary>
    private static int CountArguments(string line, int openParen, int closeParen)
    {
        string inner = line.Substring(openParen + 1, closeParen - openParen - 1);
        return inner.Trim().Length == 0 ? 0 : TextUtils.SplitOutsideBrackets(inner, ',', false).Count;
    }

    /// <summary>Renames calls of the free function 'name' that have argumentCount arguments.</summary>
    public static bool ReplaceFunction(ref string line, string name, string newName, int argumentCount)
    {
        bool replaced = false;
        int position = -1;
        // Each pass searches from one past the last hit, and a rejected occurrence just moves the
        // search on, so every occurrence of name in the line is tried.
        while ((position = TextUtils.IndexOfWord(line, name, position + 1, true)) > -1)
        {
            if (IsMemberOrQualified(line, position) || TextUtils.NextNonSpaceChar(line, position + name.Length) != '(')
                continue;
            int openParen = line.IndexOf('(', position + name.Length);
            int closeParen = TextUtils.FindClosing(line, openParen);
            if (closeParen == -1 || CountArguments(line, openParen, closeParen) != argumentCount)
                continue;
            line = StringUtils.ReplaceRange(line, position, name.Length, newName);
            // The search resumes right after the new name, so a newName that contains name is not
            // renamed again.
            position += newName.Length - 1;
            replaced = true;
        }
        return replaced;
    }

    /// <summary>Renames the method called right after the object ending at index ("push_back" or "pop_back()").</summary>
    public static bool ReplaceMethod(ref string line, int index, string method, string newMethod)
    {
        // The dot must sit exactly at index and the method must match as a whole word, so ".
        // push_back" does not match; no call parentheses are required here.
        if (index >= line.Length || !TextUtils.StartsWithAt(line, index, "." + method, false, true))
            return false;
        int methodStart = line.IndexOf('.', index) + 1;
        line = StringUtils.ReplaceRange(line, methodStart, method.Length, newMethod);
        return true;
    }

    /// <summary>
    /// Same rename as ReplaceMethod, but only when a call follows with exactly argumentCount
    /// arguments; with a count of 2, ".insert(a, b)" is renamed and ".insert(a)" is left alone.
    /// </summary>
    public static bool ReplaceMethodWithArgumentCount(ref string line, int index, string method, string newMethod, int argumentCount)
    {
        if (index >= line.Length || !TextUtils.StartsWithAt(line, index, "." + method, false, true))
            return false;
        int methodStart = line.IndexOf('.', index) + 1;
        if (TextUtils.NextNonSpaceChar(line, methodStart + method.Length) != '(')
            return false;
        int openParen = line.IndexOf('(', methodStart + method.Length);
        int closeParen = TextUtils.FindClosing(line, openParen);
        if (closeParen == -1 || CountArguments(line, openParen, closeParen) != argumentCount)
            return false;
        line = StringUtils.ReplaceRange(line, methodStart, method.Length, newMethod);
        return true;
    }

    /// <summary>name.at(i) becomes name[i].</summary>
    public static bool ReplaceAtMethod(ref string line, string name, int start, string method)
    {
        int end = start + name.Length;
        if (end >= line.Length || !TextUtils.StartsWithAt(line, end, "." + method + "(", false, true))
            return false;
        int openParen = line.IndexOf('(', end);
        int closeParen = TextUtils.FindClosing(line, openParen);
        if (closeParen == -1 || CountArguments(line, openParen, closeParen) != 1)
            return false;
        // The closing parenthesis is replaced first because turning ".at(" into "[" shortens the
        // line and would shift closeParen: "v.at(i)" becomes "v.at(i]" and then "v[i]".
        line = StringUtils.ReplaceCharAt(line, closeParen, ']');
        line = StringUtils.ReplaceRange(line, end, openParen + 1 - end, "[");
        return true;
    }

    /// <summary>Every x.size() becomes len(x); x is the operand (names, calls and indexes) before the dot.</summary>
    public static bool ReplaceSizeMethod(ref string line, string method, string function) => PossibleContext.ConvertMethodCallToFunction(ref line, method, function);

    /// <summary>function(x) becomes x.method(); a literal of another kind is first converted with typeName, a compound argument is parenthesized.</summary>
    public static void ReplaceFunctionWithMethod(ref string line, string name, string method, LiteralType literalType, string typeName)
    {
        int position = -1;
        while ((position = TextUtils.IndexOfWord(line, name, position + 1, true)) > -1)
        {
            if (IsMemberOrQualified(line, position) || TextUtils.NextNonSpaceChar(line, position + name.Length) != '(')
                continue;
            int openParen = line.IndexOf('(', position + name.Length);
            int closeParen = TextUtils.FindClosing(line, openParen);
            if (closeParen == -1 || CountArguments(line, openParen, closeParen) != 1)
                continue;
            string argument = line.Substring(openParen + 1, closeParen - openParen - 1).Trim();
            // With literalType Float and typeName "float", f(3) gives "float(3).method()" and f(a
            // + b) gives "(a + b).method()". f(2.5) gives "(2.5).method()", because
            // IsSimpleOperand rejects text that starts with a digit.
            if (NumberUtils.TryGetNumericType(argument, out LiteralType argumentType) && argumentType != literalType)
                argument = typeName + "(" + argument + ")";
            else if (!ExpressionUtils.IsSimpleOperand(argument))
                argument = "(" + argument + ")";
            line = StringUtils.ReplaceRange(line, position, 1 + closeParen - position, argument + "." + method + "()");
        }
    }

    /// <summary>The user's free function replacements, applied at the end of the conversion.</summary>
    public static void ConvertCalls(ref string line) => ConversionMethodsReplacementFunctions.TryToReplace(ref line);
}
