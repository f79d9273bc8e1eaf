// Numeric literals: recognising them, measuring them at the start or end of some text, and reading array sizes.
internal static class NumericLiterals
{
    // the letters that are hexadecimal digits
    public const string HexLetters = "abcdefABCDEF";

    /// <summary>
    /// 'f' and 'F' are also hex digits, so in a hex literal they are read as digits, never as a
    /// suffix.
    /// </summary>
    private const string Suffixes = "uUlLfF";

    // the length of the numeric literal at the start of text (0 if there is none)
    public static int NumericLiteralLength(string text)
    {
        // A sign is not part of the literal ('-1' gives 0). A leading '.' needs a digit after it:
        // '.5' counts, '.x' does not.
        if (string.IsNullOrEmpty(text) || !(char.IsDigit(text[0]) || text[0] == '.' && text.Length > 1 && char.IsDigit(text[1])))
            return 0;
        int i = 0;
        bool hex = text.Length > 1 && text[0] == '0' && (text[1] == 'x' || text[1] == 'X');
        bool binary = text.Length > 1 && text[0] == '0' && (text[1] == 'b' || text[1] == 'B');
        if (hex || binary)
            i = 2;
        while (i < text.Length)
        {
            char c = text[i];
            // '.' is not read in hex. A quote counts only as a digit separator before a letter or
            // digit. An exponent consumes 'e' with its digit or sign: '1.5e-3' is read whole.
            if (char.IsDigit(c) || c == '.' && !hex || c == '\'' && i + 1 < text.Length && char.IsLetterOrDigit(text[i + 1]) || hex && HexLetters.IndexOf(c) > -1)
                i++;
            else if (!hex && (c == 'e' || c == 'E') && i + 1 < text.Length && (char.IsDigit(text[i + 1]) || (text[i + 1] == '-' || text[i + 1] == '+') && i + 2 < text.Length && char.IsDigit(text[i + 2])))
                i += 2;
            else
                break;
        }
        // '10UL' gives 4, '2.0f' gives 4, '0x1F' gives 4 with F read as a digit.
        while (i < text.Length && Suffixes.IndexOf(text[i]) > -1 && !(hex && HexLetters.IndexOf(text[i]) > -1))
            i++;
        return i;
    }

    // the C++ suffixes of the numeric literals in a line dropped (2.0f gives 2.0, 10UL gives 10); quoted text stays
    public static void RemoveSuffixes(ref string line)
    {
        for (int i = 0; i < line.Length; i++)
        {
            // Quoted text is skipped whole, so suffix-like letters inside strings and char
            // literals stay.
            if (line[i] == '"' || line[i] == '\'')
                i = TextUtil.LiteralEnd(line, i);
            else if (i == 0 || !TextUtil.IsIdentifierChar(line[i - 1]) && line[i - 1] != '.')
            {
                // A literal only starts after a non-identifier character other than '.', so names
                // such as 'u8f' and the digits after a decimal point are not treated as new
                // literals.
                string number = LeadingNumericLiteral(line.Substring(i));
                // Hex and binary literals lose only u/U/l/L: '0x1Fu' gives '0x1F'. Others lose any
                // of uUlLfF: '2.0f' gives '2.0', '10UL' gives '10'.
                string digits = IsHexOrBinaryLiteral(number) ? number.TrimEnd('u', 'U', 'l', 'L') : number.TrimEnd(Suffixes.ToCharArray());
                line = line.Remove(i + digits.Length, number.Length - digits.Length);
                // i is moved to the last kept digit and the loop's i++ steps past it. When there
                // is no literal at i, nothing is removed and i does not move.
                i += Math.Max(digits.Length - 1, 0);
            }
        }
    }

    // the numeric literal at the start of text
    public static string LeadingNumericLiteral(string text) => text.Substring(0, NumericLiteralLength(text));

    // the numeric literal at the end of text
    public static string TrailingNumericLiteral(string text)
    {
        int start = text.Length;
        // The scan walks back over letters, digits, '.', quotes, and a sign after e/E, then
        // forward to the first digit or '.': 'x = 1.5e-3f' gives '1.5e-3f'.
        while (start > 0 && (char.IsLetterOrDigit(text[start - 1]) || text[start - 1] == '.' || text[start - 1] == '\'' ||
            (text[start - 1] == '-' || text[start - 1] == '+') && start > 1 && (text[start - 2] == 'e' || text[start - 2] == 'E')))
            start--;
        while (start < text.Length && !char.IsDigit(text[start]) && text[start] != '.')
            start++;
        string candidate = text.Substring(start);
        // A candidate that is not entirely one literal gives "".
        return NumericLiteralLength(candidate) == candidate.Length ? candidate : "";
    }

    // a numeric literal: 12, 1.5e3f, 0x1F, 0b101, 10'000UL
    public static bool IsNumericLiteral(string text)
    {
        text = text?.Trim() ?? "";
        return text.Length > 0 && NumericLiteralLength(text) == text.Length;
    }

    // a numeric literal with a sign: -1, +2.5
    public static bool IsSignedNumericLiteral(string text)
    {
        text = text?.Trim() ?? "";
        // The sign needs a literal after it, so '-' alone is false.
        return text.Length > 1 && (text[0] == '-' || text[0] == '+') && IsNumericLiteral(text.Substring(1));
    }

    // a hexadecimal or binary literal
    public static bool IsHexOrBinaryLiteral(string text)
    {
        text = text?.Trim() ?? "";
        // '0x' alone is a valid literal length but fails the length test.
        return IsNumericLiteral(text) && text.Length > 2 && text[0] == '0' && "xXbB".IndexOf(text[1]) > -1;
    }

    // a numeric literal in parentheses: (5), (-1)
    public static bool IsParenthesizedNumericLiteral(string text)
    {
        text = text?.Trim() ?? "";
        if (text.Length < 3 || text[0] != '(' || text[^1] != ')')
            return false;
        string inner = text.Substring(1, text.Length - 2);
        return IsNumericLiteral(inner) || IsSignedNumericLiteral(inner);
    }

    // a decimal literal without a suffix: 3, 2.5
    public static bool IsPlainDecimalLiteral(string text)
    {
        text = text?.Trim() ?? "";
        // Any suffix, exponent or prefix excludes the text: '1e3', '10u' and '0x1F' are false.
        return text.Length > 0 && IsNumericLiteral(text) && text.All(c => char.IsDigit(c) || c == '.');
    }

    // a function-style cast 'type(expression)': the type and the expression
    public static bool IsFunctionStyleCast(string text, out string typeName, out string argument)
    {
        typeName = argument = "";
        text = text.Trim();
        int open = text.IndexOf('(');
        // The first '(' must match the final ')', so 'int(a) + int(b)' is not one cast. There must
        // also be a name before the '('.
        if (open < 1 || !text.EndsWith(')') || BracketMatching.ClosingBracketIndex(text, open) != text.Length - 1)
            return false;
        string name = text.Substring(0, open).Trim();
        // Only basic type names count, so 'Foo(x)' is not a cast here. 'double(x + 1)' gives
        // 'double' and 'x + 1'.
        if (BasicTypeRules.GetBasicType(name) == BasicValueType.None)
            return false;
        typeName = name;
        argument = text.Substring(open + 1, text.Length - open - 2).Trim();
        return true;
    }

    // the size of a one-dimensional array from the text between its brackets (0 if it is not a number)
    public static int ParseArraySize(string size)
    {
        // Suffixes and digit separators are dropped: "10'000u" gives 10000. Text that is not a
        // number ('N + 1') or overflows int gives 0.
        string text = size.Trim().TrimEnd(Suffixes.ToCharArray()).Replace("'", "");
        if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            return int.TryParse(text.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out int hexValue) ? hexValue : 0;
        return int.TryParse(text, out int value) ? value : 0;
    }
}
