/*
 * Holds the per-statement rewrites that ConvertPreprocessorStatements applies, each taking the
 * statement by ref. Most rules are a single regex or whole-word replacement that normalizes
 * spacing or removes a construct. Because they all work on the same string, they can run one after
 * another. Two rules drop a statement by replacing it with the text "ignore". The range-based for
 * rules also receive the line list, and one of them inserts a rewritten line after the current
 * one. The calling-convention and climits tables are read-only and shared by every call.
 */
namespace CPlusToPythonLogic;

using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

// The statement rules called by ConvertPreprocessorStatements: each rewrites one C++ form into the plainer form later passes read.
public static partial class CPlusPreprocessorConverter
{
    private const string ProcessOnlyEndText = "Dorbevo Process Only End"; // the end of an included header's lines
    private static bool UsingNamespaceStdFound; // 'using namespace std' was met
    private static readonly char[] OperatorSymbolChars = { '&', '|', '!', '~', '(', '[', ',', '%', '^', '+', '-', '*', '/', '=', '<', '>' };

    /// <summary>
    /// Each name is removed together with the one space after it, so an occurrence with no trailing
    /// space stays in the statement.
    /// </summary>
    private static readonly string[] CallingConventions = { "__cdecl", "__stdcall", "__fastcall", "__thiscall", "__vectorcall", "__clrcall", "WINAPI", "CALLBACK", "APIENTRY" };

    /// <summary>
    /// The Contains check in IncludeSystemLimitsIfNeeded is only a cheap pre-filter; the
    /// replacement itself goes through ReplaceEntireWords, e.g. 'x &lt; INT_MAX' becomes 'x &lt;
    /// std::numeric_limits&lt;int&gt;::max()'.
    /// </summary>
    private static readonly Dictionary<string, string> LimitsMacros = new Dictionary<string, string>
    {
        { "INT_MAX", "std::numeric_limits<int>::max()" }, { "INT_MIN", "std::numeric_limits<int>::min()" },
        { "UINT_MAX", "std::numeric_limits<unsigned int>::max()" }, { "LONG_MAX", "std::numeric_limits<long>::max()" },
        { "LONG_MIN", "std::numeric_limits<long>::min()" }, { "SHRT_MAX", "std::numeric_limits<short>::max()" },
        { "SHRT_MIN", "std::numeric_limits<short>::min()" }, { "DBL_MAX", "std::numeric_limits<double>::max()" },
        { "FLT_MAX", "std::numeric_limits<float>::max()" }, { "LLONG_MAX", "std::numeric_limits<long long>::max()" }
    };

    // 'int [5]' -> 'int[5]'
    private static void ConvertArraysOnType(ref string statement) => statement = Regex.Replace(statement, @"(?<=[\w>])\s+\[", "[");

    // 'a[ i ]' -> 'a[i]'
    private static void ConvertArraysOnIdentifier(ref string statement) => statement = Regex.Replace(statement, @"\[\s*([^\[\]]*?)\s*\]", "[$1]");

    // 'a?b:c' -> 'a ? b : c'
    private static void SelectConditionalExpression(ref string statement)
    {
        // Only the first '?' outside string and character literals is rewritten, so any later '?'
        // in the statement keeps its original spacing.
        int question = Conversion.IndexOfOutsideLiterals(statement, '?', 0);
        if (question < 0)
            return;
        // The search looks for a ':' after the '?' and jumps two characters past each '::' it
        // meets, so 'c ? std::min(a, b) : d' splits at the lone colon and not at the scope
        // operator.
        int colon = question + 1;
        while ((colon = Conversion.IndexOfOutsideLiterals(statement, ':', colon)) > -1 && (Conversion.CharAt(statement, colon + 1) == ':' || Conversion.CharAt(statement, colon - 1) == ':'))
            colon += 2;
        // With no lone ':' left after the '?', the statement is returned unchanged.
        if (colon < 0)
            return;
        // Example: 'x=a>b?a:b;' becomes 'x=a>b ? a : b;', because the prefix is trimmed at its
        // end, the middle on both sides and the tail at its start.
        statement = statement.Substring(0, question).TrimEnd() + " ? " + statement.Substring(question + 1, colon - question - 1).Trim() + " : " + statement.Substring(colon + 1).TrimStart();
    }

    // 'int *p' / 'int * p' -> 'int* p' in declarations
    internal static void SetPointerDefinitionSpacing(ref string statement, char pointerChar)
    {
        // Group 1 captures an optional const, a possibly qualified name and an optional template
        // argument list at the start. The lookahead needs an identifier right after the pointer
        // char, so 'int *p = 0;' becomes 'int* p = 0;'.
        var match = Regex.Match(statement, @"^(\s*(?:const\s+)?[A-Za-z_][\w:]*(?:<[^;=()]*>)?)\s*" + Regex.Escape(pointerChar.ToString()) + @"\s*(?=[A-Za-z_])");
        // Without this keyword check, 'return *p;' would match with 'return' as the type and be
        // rewritten to 'return* p;'.
        if (match.Success && !Regex.IsMatch(match.Groups[1].Value.Trim(), @"^(return|delete|throw|case|else|goto|co_return)$"))
            statement = match.Groups[1].Value + pointerChar + " " + statement.Substring(match.Length);
    }

    // 'T && x' -> 'T&& x'
    private static void SetReferenceSpacing(ref string statement) => statement = Regex.Replace(statement, @"^(\s*[A-Za-z_][\w:<>]*)\s+&&\s*(?=[A-Za-z_])", "$1&& ");

    /// <summary>
    /// COM's VARIANT_BOOL type and its two constants map to the plain C++ bool type and values.
    /// </summary>
    private static void ConvertVariantTypes(ref string statement)
    {
        statement = Conversion.ReplaceEntireWords(statement, "VARIANT_BOOL", "bool", false, true);
        statement = Conversion.ReplaceEntireWords(statement, "VARIANT_TRUE", "true", false, true);
        statement = Conversion.ReplaceEntireWords(statement, "VARIANT_FALSE", "false", false, true);
    }

    // deleted functions have no equivalent: the statement is dropped
    private static void ReplaceOperators(ref string statement)
    {
        // Matches '= delete;' after a closing parenthesis, optionally after const, as in 'A(const
        // A&) = delete;'.
        if (Regex.IsMatch(statement, @"\)\s*(const\s*)?=\s*delete\s*;\s*$"))
            statement = "ignore";
    }

    // 'std::vector<int> v = std::vector<int>(10);' -> 'std::vector<int> v(10);'
    private static void MoveVectorAllocation(ref string statement) =>
        statement = Regex.Replace(statement, @"^(\s*)((?:std::)?vector<.+>)\s+(\w+)\s*=\s*\2\((.*)\);", "$1$2 $3($4);");

    private static void ConvertCallingConventions(ref string statement)
    {
        // Only the convention followed by a space is removed, e.g. 'void __stdcall f()' becomes
        // 'void f()'.
        foreach (string convention in CallingConventions)
            if (statement.Contains(convention))
                statement = Conversion.ReplaceEntireWords(statement, convention + " ", "", false, true);
    }

    // '(*p).x' -> 'p->x'
    private static void ConvertMemberAccess(ref string statement) => statement = Regex.Replace(statement, @"\(\*(\w+)\)\.", "$1->");

    // 'new (std::nothrow) T' -> 'new T'
    private static void ConvertNewExpressions(ref string statement) => statement = Regex.Replace(statement, @"\bnew\s*\(\s*(std::)?nothrow\s*\)\s*", "new ");

    // digit separators: 1'000'000 -> 1000000
    private static void ConvertLiterals(ref string statement) => statement = Regex.Replace(statement, @"(?<=\b\d[\da-fA-F]*)'(?=[\da-fA-F])", "");

    // the obsolete 'register' storage class
    private static void ConvertDeclarations(ref string statement) => statement = Conversion.ReplaceEntireWords(statement, "register ", "", false, true);

    // 'sizeof (x)' -> 'sizeof(x)'
    private static void ConvertSpecialOperators(ref string statement) => statement = Regex.Replace(statement, @"\b(sizeof|typeid|alignof|decltype)\s+\(", "$1(");

    // '(*fp)(x)' calls -> 'fp(x)' (declarations, which follow a type, are left alone)
    private static void ConvertFunctionPointers(ref string statement) => statement = Regex.Replace(statement, @"(?<![\w>*&]\s*)\(\*(\w+)\)\s*\(", "$1(");

    // the wide and generic-text printf variants are printf
    private static void ConvertPrintfToConsoleOut(ref string statement, ref string lineComment)
    {
        // Both replacements rename only the function and keep the arguments, e.g. 'wprintf(L"%d",
        // n)' becomes 'printf(L"%d", n)'.
        statement = Regex.Replace(statement, @"\b(_tprintf|wprintf|_wprintf)\s*\(", "printf(");
        statement = Regex.Replace(statement, @"\b(_ftprintf|fwprintf)\s*\(", "fprintf(");
    }

    // 'struct Point p = {1, 2};' -> 'Point p = {1, 2};'; forward declarations are dropped
    private static void ConvertStructureFunctionAssignmentsForVariables(ref string statement, StringBuilder programLines)
    {
        // A bare 'struct S;', 'class S;' or 'union S;' becomes "ignore". Otherwise 'struct' is
        // removed only before a declarator followed by '=', ';' or '[', so 'struct Point *p;'
        // becomes 'Point *p;'.
        if (Regex.IsMatch(statement, @"^\s*(struct|class|union)\s+\w+\s*;\s*$"))
            statement = "ignore";
        else
            statement = Regex.Replace(statement, @"^(\s*)struct\s+(\w+\s*\*?\s*\w+\s*(=|;|\[))", "$1$2");
    }

    // the <climits> macros become std::numeric_limits
    private static void IncludeSystemLimitsIfNeeded(ref string statement)
    {
        foreach (var macro in LimitsMacros)
            if (statement.Contains(macro.Key))
                statement = Conversion.ReplaceEntireWords(statement, macro.Key, macro.Value, false, true);
    }

    // 'for (int x : {1, 2})': the braced list becomes an initializer_list on the next line, this one is skipped
    private static bool RangeBasedForConversionForInitializationBlocks(string statement, List<string> lines, int lineIndex)
    {
        // Group 2 is the element type and group 3 the braced list, so 'for (int x : {1, 2})'
        // yields 'for (int x : std::initializer_list<int>{1, 2})'.
        var match = Regex.Match(statement, @"^(\s*for\s*\(\s*(?:const\s+)?([\w:<>]+)[\s&*]+\w+\s*:\s*)(\{.*\})(\s*\).*)$");
        // An auto element type is rejected because 'std::initializer_list<auto>' does not name a
        // type; the method then returns false and changes nothing.
        if (!match.Success || match.Groups[2].Value == "auto")
            return false;
        // The rewritten loop is inserted after the current line while the current statement is
        // left as it is, and true reports that the insertion happened.
        lines.Insert(lineIndex + 1, match.Groups[1].Value + "std::initializer_list<" + match.Groups[2].Value + ">" + match.Groups[3].Value + match.Groups[4].Value);
        return true;
    }

    // 'for(auto& x: v)' -> 'for (auto& x : v)'
    private static void RangeBasedForConversion(ref string statement, List<string> lines, int lineIndex) =>
        statement = Regex.Replace(statement, @"^(\s*)for\s*\((.+?[\w>&*])\s*:\s*(?!:)([^:].*)\)", "$1for ($2 : $3)");
}
