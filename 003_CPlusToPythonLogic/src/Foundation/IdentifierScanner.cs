// Identifier scanning: the kinds of identifier character, and the identifier that starts after or ends at a position.
internal static class IdentifierScanner
{
    // a letter
    public static bool IsLetterChar(char c) => char.IsLetter(c);

    // a character that can begin an identifier
    public static bool IsIdentifierStartChar(char c) => char.IsLetter(c) || c == '_';

    // a character that can be part of an identifier
    public static bool IsIdentifierPartChar(char c) => StringHelper.IsWordChar(c);

    // a (possibly qualified) identifier: 'name', 'std::vector', '::name'
    public static bool IsQualifiedIdentifier(string name)
    {
        if (string.IsNullOrEmpty(name))
            return false;
        // One leading '::' (global scope) is allowed. An empty part, as in 'a::::b' or a trailing
        // '::', rejects the name.
        string[] parts = (name.StartsWith("::") ? name.Substring(2) : name).Split("::");
        foreach (string part in parts)
        {
            // Each part must start with a letter or '_', so '9x' and 'a::1b' are rejected.
            if (part.Length == 0 || !IsIdentifierStartChar(part[0]))
                return false;
            foreach (char c in part)
                if (!IsIdentifierPartChar(c))
                    return false;
        }
        return true;
    }

    // the first identifier at or after start (blanks skipped), with its '::' qualifiers
    public static string ReadQualifiedIdentifier(string text, int start) => ReadForward(text, start, true);

    // the first simple identifier at or after start (blanks skipped)
    public static string ReadSimpleIdentifier(string text, int start) => ReadForward(text, start, false);

    // the identifier, with its '::' qualifiers, that ends at end (blanks before it skipped; -1 = end of text)
    public static string ReadQualifiedIdentifierBefore(string text, int end) => ReadBackward(text, end, true);

    // the simple identifier that ends at end (blanks skipped; -1 = end of text)
    public static string ReadSimpleIdentifierBefore(string text, int end) => ReadBackward(text, end, false);

    // whether the identifier at index is qualified ('A::name', 'a.name'); qualifierEnd is where the separator starts
    public static bool HasQualifierBefore(string text, int index, out int qualifierEnd)
    {
        qualifierEnd = -1;
        int position = index - 1;
        // Blanks between the name and its separator are allowed: 'A :: name'.
        while (position >= 0 && char.IsWhiteSpace(text[position]))
            position--;
        // '::' is tested before '.'; qualifierEnd is the index of the first ':' or of the '.'.
        if (position >= 1 && text[position] == ':' && text[position - 1] == ':')
            qualifierEnd = position - 1;
        else if (position >= 0 && text[position] == '.')
            qualifierEnd = position;
        else
            return false;
        int before = qualifierEnd - 1;
        while (before >= 0 && char.IsWhiteSpace(text[before]))
            before--;
        // The separator must follow an identifier character, so '(a).name' and a leading '::name'
        // give false. qualifierEnd stays set even then.
        return before >= 0 && IsIdentifierPartChar(text[before]);
    }

    private static string ReadForward(string text, int start, bool qualified)
    {
        // A null text or a negative start gives "".
        if (text == null || start < 0)
            return "";
        int position = start;
        while (position < text.Length && char.IsWhiteSpace(text[position]))
            position++;
        int begin = position;
        while (position < text.Length)
        {
            // '::' is taken only when an identifier character follows it, so 'A::~B' gives 'A'. A
            // leading '::' is read too: '::x' gives '::x'.
            if (IsIdentifierPartChar(text[position]))
                position++;
            else if (qualified && position + 2 < text.Length && text[position] == ':' && text[position + 1] == ':' && IsIdentifierPartChar(text[position + 2]))
                position += 2;
            else
                break;
        }
        // When no identifier character stands at the first non-blank position, the result is "".
        return text.Substring(begin, position - begin);
    }

    private static string ReadBackward(string text, int end, bool qualified)
    {
        if (string.IsNullOrEmpty(text))
            return "";
        // An end of -1 or past the text means the last character.
        int position = end == -1 || end >= text.Length ? text.Length - 1 : end;
        while (position >= 0 && char.IsWhiteSpace(text[position]))
            position--;
        int last = position;
        while (position >= 0)
        {
            // Backwards, '::' is taken only when an identifier character precedes it, so '::x'
            // gives 'x' without the global-scope '::'.
            if (IsIdentifierPartChar(text[position]))
                position--;
            else if (qualified && position >= 2 && text[position] == ':' && text[position - 1] == ':' && IsIdentifierPartChar(text[position - 2]))
                position -= 2;
            else
                break;
        }
        // When the last non-blank character is not part of an identifier, last equals position and
        // the result is "".
        return text.Substring(position + 1, last - position);
    }
}
