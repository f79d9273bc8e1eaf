// Initial values: a number given to a bool, and a brace initializer given to a user type.
internal static class InitialValueConverter
{
    // a numeric value assigned to a bool becomes true/false, or a comparison with zero
    public static bool ConvertNumberToBool(ref string value, bool inExpression)
    {
        string text = value.Trim();
        // '0' becomes false and any other unsigned numeric literal true. An integral or signed
        // value becomes a comparison: '-1' gives '-1 != 0', or '(-1 != 0)' inside an expression.
        if (text == "0")
            value = "false";
        else if (NumericLiterals.IsNumericLiteral(text))
            value = "true";
        else if (BasicTypeRules.IsIntegralType(BasicTypeRules.GetLiteralValueType(text)) || NumericLiterals.IsSignedNumericLiteral(text))
            value = inExpression ? "(" + text + " != 0)" : text + " != 0";
        else
            return false;
        return true;
    }

    // the brace initializer after the '=' at or after position ('= {1, 2}', '= (Type){1, 2}') becomes a
    // constructor call of the type, or a list for an array
    public static void ConvertBraceInitializer(ref string assignment, int position, string typeName, string templateArguments, string pointerSuffix)
    {
        int equalsIndex = assignment.IndexOf('=', position);
        if (equalsIndex == -1)
            return;
        string value = assignment.Substring(equalsIndex + 1).Trim();
        // A cast in parentheses before the braces is dropped, so '= (Point){1, 2}' gives '=
        // Point(1, 2)' when typeName is Point.
        if (value.StartsWith('('))
        {
            int close = BracketMatching.ClosingBracketIndex(value, 0);
            if (close == -1)
                return;
            value = value.Substring(close + 1).TrimStart();
        }
        // Nothing changes unless the braces span all the rest of the text.
        if (!value.StartsWith('{') || BracketMatching.ClosingBracketIndex(value, 0) != value.Length - 1)
            return;
        string inner = value.Substring(1, value.Length - 2).Trim();
        // With a pointer suffix the result is a list '[1, 2]'; otherwise it is 'Type<T>(1, 2)',
        // written after the '=' with one blank.
        string converted = pointerSuffix.Length > 0 ? "[" + inner + "]" : typeName + templateArguments + "(" + inner + ")";
        assignment = assignment.Substring(0, equalsIndex + 1) + " " + converted;
    }
}
