using System.Collections.Generic;
using System.Linq;

internal static class TypeHelper
{
    public static string StripAngleBrackets(string typeArguments)
    {
        string text = typeArguments.Trim();
        // '<int, T>' gives 'int, T'. Text without both brackets comes back trimmed.
        return text.StartsWith('<') && text.EndsWith('>') ? text.Substring(1, text.Length - 2).Trim() : text;
    }

    public static int CountTypeArguments(string typeArguments)
    {
        string inner = StripAngleBrackets(typeArguments);
        // Only top-level commas count: '<std::map<int, int>, T>' has 2, while '' and '<>' have 0.
        return inner.Length == 0 ? 0 : TextUtils.SplitOutsideBrackets(inner, ',', false).Count;
    }

    public static string GetTemplateArguments(string expression) => TemplateUtils.GetTemplateArguments(expression);

    /// <summary>Puts the actual template arguments in place of the class's template parameters in a declared type, and qualifies a nested type.</summary>
    public static bool ResolveTemplateType(string templateArguments, DeclaredType declared, string qualifier, ref string typeName, ref string typeArguments, ref string arraySuffix, bool keepQualifier)
    {
        string name = typeName, arguments = typeArguments;
        // With keepQualifier, a nested type's name is left as it is.
        if (declared.IsNestedType && qualifier.Length > 0 && !keepQualifier)
            name = qualifier + "." + name;
        if (declared.IsTemplated && templateArguments.Length > 0)
        {
            List<string> actual = TextUtils.SplitOutsideBrackets(templateArguments, ',', true);
            // Parameters pair with actual arguments by position, and extras on either side are
            // ignored. Replacements run one parameter at a time, so text put in for an earlier
            // parameter can be matched again by a later one. Example: parameters [T] with 'int'
            // turn 'T' into 'int' and '<T>' into '<int>'.
            for (int index = 0; index < declared.TemplateParameters.Count && index < actual.Count; index++)
            {
                // Only a name equal to the parameter is replaced, while in the arguments any whole
                // word is.
                if (name == declared.TemplateParameters[index])
                    name = actual[index];
                arguments = StringHelper.ReplaceWord(arguments, declared.TemplateParameters[index], actual[index], true, true);
            }
        }
        // Returns false with the refs untouched when nothing changed. arraySuffix is never
        // changed.
        if (name == typeName && arguments == typeArguments)
            return false;
        typeName = name;
        typeArguments = arguments;
        return true;
    }
}

internal static class TypeRules
{
    /// <summary>Assigning another object must construct a copy when the class has a copy constructor but no assignment operator.</summary>
    public static bool RequiresNewInstance(string typeName)
    {
        ClassDefinition definition = CodeModel.Current.FindClass(typeName);
        return definition != null && definition.DefinesCopyConstructor && !definition.DefinesAssignmentOperator;
    }
}

internal static class Expression
{
    public const string CharKeyword = "char";

    public static string CopyFromMethodName => Common.CopyMethodName;

    /// <summary>The member's name in the converted code: a static member of a known class keeps its class's spelling.</summary>
    public static string ConvertMemberName(string memberName, string typeName) => memberName;

    /// <summary>The callee of a call expression (its argument list removed); type arguments of the enclosing call do not apply to a member call.</summary>
    public static string ResolveCallTarget(string expression, string typeArguments, out bool ignoreTypeArguments)
    {
        string target = expression.Trim();
        if (target.EndsWith(')'))
        {
            // 'obj.f(x)' gives 'obj.f' and sets ignoreTypeArguments. A '(' at index 0 keeps the
            // whole text.
            int open = Brackets.FindOpening(target, target.Length - 1);
            if (open > 0)
                target = target.Substring(0, open).TrimEnd();
        }
        ignoreTypeArguments = target.Contains('.') || target.Contains("->");
        return target;
    }
}

internal static class ExpressionTypes
{
    /// <summary>The type constructed or named by an expression (T(...), T&lt;A&gt;{...}, or a known variable's declared type).</summary>
    public static void ParseType(string expression, out string typeName, out string typeArguments, out string arraySuffix, bool allowPointers, bool allowArrays)
    {
        typeName = typeArguments = arraySuffix = "";
        string text = expression.Trim();
        int end = 0;
        // The name may be qualified: 'std::vector<int>{}' gives the name 'std::vector' and the
        // arguments '<int>'.
        while (end < text.Length && (TextUtils.IsWordChar(text[end]) || text[end] == ':' || text[end] == '.'))
            end++;
        string name = text.Substring(0, end);
        if (name.Length == 0)
            return;
        // A bare name is taken as a variable and its declared type is split. An unknown one leaves
        // everything empty.
        if (end == text.Length)
        {
            string declared = CodeModel.Current.FindVariableType(name);
            if (declared.Length > 0)
                TypeName.Split(declared, out typeName, out typeArguments, out arraySuffix);
            return;
        }
        string arguments = "";
        if (text[end] == '<')
        {
            int close = Brackets.FindClosingAngleBracket(text, end);
            if (close == -1)
                return;
            arguments = text.Substring(end, 1 + close - end);
            end = close + 1;
        }
        char next = TextUtils.NextNonSpaceChar(text, end);
        // Only a name followed by '(' or '{' is a construction, so 'a + b' yields nothing.
        if (next == '(' || next == '{')
        {
            typeName = name;
            typeArguments = arguments;
        }
    }

    public static bool IsQuotedNegativeCharExpression(string value)
    {
        string text = StringHelper.RemoveWhitespace(value);
        // Whitespace is removed first, so "- 'a'" counts. The literal after '-' must end on the
        // last character, so "-'a'+'b'" does not.
        return text.Length >= 4 && text[0] == '-' && text[1] == '\'' && text[^1] == '\'' && TextUtils.SkipLiteral(text, 1) == text.Length - 1;
    }

    /// <summary>The type of a literal expression: a negated character is an int.</summary>
    public static string GetExpressionType(string value, out bool isLiteral)
    {
        isLiteral = true;
        if (IsQuotedNegativeCharExpression(value))
            return "int";
        // Every numeric literal that is not an int is reported as double.
        if (NumberUtils.TryGetNumericType(value, out LiteralType type))
            return type == LiteralType.Int ? "int" : "double";
        isLiteral = false;
        return "";
    }

    /// <summary>A floating literal with a D (double) or L (long double) suffix.</summary>
    public static bool HasDoubleSuffix(string value)
    {
        string text = value.Trim();
        // A 'd' or 'D' suffix counts without a decimal point, but 'l' or 'L' counts only with one.
        // So '1.5L' and '2d' are true, while '2L' is false.
        return text.Length > 1 && "dDlL".Contains(text[^1]) && (text.Contains('.') || text[^1] == 'd' || text[^1] == 'D')
            && NumberUtils.TryGetNumericType(text.Substring(0, text.Length - 1).TrimStart('-'), out _);
    }
}

internal static class Numbers
{
    public static bool IsInteger(string text) => NumberUtils.TryGetNumericType(text, out LiteralType type) && type == LiteralType.Int;

    /// <summary>
    /// Suffix letters are trimmed in any order and number: '10UL' and '10lu' both give 10.
    /// </summary>
    public static int ToInteger(string text) => NumberUtils.ParseInt(text.Trim().TrimEnd('u', 'U', 'l', 'L'));
}

internal static class Declarations
{
    /// <summary>The keyword that declares a local of inferred type (none in Python).</summary>
    public static string LocalKeyword => TargetLanguage.IsPython ? "" : "var";
}

internal static class CodeText
{
    public static bool NextTextIs(string text, int index, string value, bool skipSpaces, bool matchCase) => TextUtils.StartsWithAt(text, index, value, skipSpaces, matchCase);
    public static bool NextTextIs(string text, int index, char value, bool skipSpaces) => TextUtils.StartsWithAt(text, index, value, skipSpaces);
    public static bool PreviousTextIs(string text, int index, string value, bool skipSpaces, bool matchCase) => TextUtils.EndsWithAt(text, index, value, skipSpaces, matchCase);
    public static char NextNonSpaceChar(string text, int index) => TextUtils.NextNonSpaceChar(text, index);
    public static char PreviousNonSpaceChar(string text, int index) => TextUtils.PreviousNonSpaceChar(text, index);
    public static List<string> SplitTopLevel(string text, char separator, bool trimItems) => TextUtils.SplitOutsideBrackets(text, separator, trimItems);
    public static int CountOccurrences(string text, string value) => TextUtils.CountOccurrences(text, value);
    public static int IndexOfWord(string text, string word, int start, bool matchCase) => TextUtils.IndexOfWord(text, word, start, matchCase);
    public static string ReplaceCode(string text, string find, string replacement, bool wholeWord, bool matchCase) => TextUtils.ReplaceWord(text, find, replacement, wholeWord, matchCase);

    /// <summary>The indentation and "name =" of the variable a declaration statement declares ("Foo b(a);" gives "b =").</summary>
    public static string GetStatementPrefix(string line)
    {
        int end = line.IndexOfAny(new[] { '=', '(', '{', ';' });
        string declaration = (end > -1 ? line.Substring(0, end) : line).TrimEnd();
        int start = declaration.Length;
        // The name is the trailing run of word characters before the first '=', '(', '{' or ';',
        // or at the end of a line that has none of them.
        while (start > 0 && TextUtils.IsWordChar(declaration[start - 1]))
            start--;
        return TextUtils.GetIndentation(line) + declaration.Substring(start) + " =";
    }
}

internal enum AssumptionKind { CopyAssignment, CopyConstructor, PointerArithmeticOnArray }

internal static class ConversionNotes
{
    /// <summary>A converter comment on the line being converted.</summary>
    public static void Add(object note) => ConversionProgress.AddConverterComment(note);

    /// <summary>The message of the catalogue named like the assumption.</summary>
    public static void AddAssumption(AssumptionKind kind) => ConversionProgress.AddConverterComment(kind);
}
