// What the reference checks need to know about a declared member: its name and shape, where its declaration
// lies (or, for a method, its argument count range) and its storage.
internal sealed class MemberShape
{
    public string Name { get; }
    public bool IsArray { get; }
    public bool IsMethod { get; }
    public bool IsPointer { get; }
    public int First { get; }
    public int Last { get; }
    public bool IsTemplate { get; }
    public bool IsClassMember { get; }
    public bool IsStatic { get; }

    public MemberShape(string name, bool isArray, bool isMethod, bool isPointer, int first, int last, bool isTemplate, bool isClassMember, bool isStatic)
    {
        Name = name;
        IsArray = isArray;
        IsMethod = isMethod;
        IsPointer = isPointer;
        First = first;
        Last = last;
        IsTemplate = isTemplate;
        IsClassMember = isClassMember;
        IsStatic = isStatic;
    }
}

// The scope that a reference check starts from.
internal enum ReferenceCheckScope
{
    Global,
    Class,
    Local
}

// Reference checks: is a name at a position a reference to the declared member?
internal static class MemberReferenceChecks
{
    private static bool IsDeclarationAt(string code, int position) => ExpressionParser.DeclaresNameAt(code, position);

    // true when the name at 'position' is not a reference to the member: it is reached through an object or a
    // qualifier, it is used as the other kind (call or variable), it is declared there, or (when locals are
    // checked) a local declaration of the same name comes before it
    public static bool IsNotMemberReference(string code, int position, string name, string qualifier, bool isMethod, bool checkLocals, DeclarationSource origin,
        ReferenceCheckScope scope, MemberShape variable, object parameters, bool isDeclaration, bool inClassBody, bool isStatic, bool isConstructor)
    {
        string before = code.Substring(0, position).TrimEnd();
        if (before.EndsWith('.') || before.EndsWith("->") || (before.EndsWith("::") && qualifier.Length == 0))
            return true;
        bool isCall = WordSearch.NextNonBlankChar(code, position + name.Length) == '(';
        if (isCall != isMethod)
            return true;
        if (IsDeclarationAt(code, position))
            return true;
        if (checkLocals)
        {
            int index = -1;
            while ((index = CPlusTypeConversion.CPlusIndexOfWord(code, name, index + 1, true)) > -1 && index < position)
                if (IsDeclarationAt(code, index))
                    return true;
        }
        return false;
    }

    // is the name at 'position' a call of the function whose signature is given (argument count from First to Last;
    // Last below zero: no upper bound)? gives its qualifier ("ns::" or "obj." before the name) and the end of the call
    public static bool IsCallOfFunction(string line, string name, int position, out string qualifier, out int qualifierStart, out int end,
        bool skipDeclarations, MemberShape signature, System.Collections.Generic.IReadOnlyList<CPlusToPythonLogic.ParameterTypeInfo> parameters, bool isMarked, bool isMember)
    {
        qualifier = "";
        qualifierStart = position;
        end = -1;
        if (position < 0 || position + name.Length > line.Length || CPlusTypeConversion.CPlusIndexOfWord(line, name, position, true) != position)
            return false;
        if (skipDeclarations && IsDeclarationAt(line, position))
            return false;
        string before = line.Substring(0, position).TrimEnd();
        string separator = before.EndsWith("::") ? "::" : before.EndsWith('.') ? "." : "";
        if (separator.Length > 0)
        {
            qualifier = ExpressionParser.GetPrecedingExpression(before, before.Length - separator.Length, ExpressionOptions.None).Trim();
            qualifierStart = qualifier.Length > 0 ? before.Length - separator.Length - qualifier.Length : position;
        }
        int open = line.IndexOfCallOpenParen(position, name, out _);
        int close = open == -1 ? -1 : ParenthesisMatcher.FindClosing(line, open);
        if (close == -1)
            return false;
        string arguments = ParenthesisMatcher.GetContents(line, open, close).Trim();
        int count = arguments.Length == 0 ? 0 : CPlusTypeConversion.CPlus_Split(arguments, ',', false).Count;
        if (count < signature.First || (signature.Last >= 0 && count > signature.Last))
            return false;
        end = close + 1;
        return true;
    }
}

