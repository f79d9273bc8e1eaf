/*
 * Describes C++ user-defined types, their base classes and their operator overloads, and
 * classifies an operator declaration by its symbol. GetKind finds the operator text, cuts off the
 * "operator" keyword and maps the rest to an OperatorKind. Symbols that stay unmapped, and "*"
 * when it has parameters, become OpNotConverted. A name that starts with a letter marks a
 * conversion operator.
 */
using System.Collections.Generic;

internal enum DeclarationKind
{
    Class,
    Struct,
    Union,
    Enum
}

// a base class named in a class header: "public Base<int>"
internal sealed class BaseClassInfo
{
    public string Name { get; }
    public string Access { get; }
    public IReadOnlyList<string> TemplateArguments { get; }

    public BaseClassInfo(string name, string access, IReadOnlyList<string> templateArguments)
    {
        Name = name;
        Access = access;
        TemplateArguments = templateArguments;
    }
}

// an operator overloaded by a class; a conversion operator keeps its target type
internal sealed class OperatorOverload
{
    public OperatorKind Kind { get; }
    /// <summary>
    /// This stays empty for every overload built from a kind; only the conversion constructor sets
    /// it.
    /// </summary>
    public string ConversionType { get; } = "";

    public OperatorOverload(OperatorKind kind)
    {
        Kind = kind;
    }

    public OperatorOverload(string conversionType)
    {
        // Every conversion operator is stored as an explicit cast, whatever its target type.
        Kind = OperatorKind.OpExplicitCast;
        ConversionType = conversionType;
    }
}

// a user-defined type found in the C++ source
internal abstract class TypeDeclaration
{
    public string Name { get; }
    public string FullName { get; }
    public DeclarationKind Kind { get; }
    public IReadOnlyList<string> TemplateParameters { get; }
    public TypeCategory Category { get; }
    public List<BaseClassInfo> BaseClasses { get; }

    protected TypeDeclaration(string name, string fullName, DeclarationKind kind, IReadOnlyList<string> templateParameters, TypeCategory category, List<BaseClassInfo> baseClasses)
    {
        Name = name;
        FullName = fullName;
        Kind = kind;
        TemplateParameters = templateParameters;
        Category = category;
        BaseClasses = baseClasses;
    }
}

internal static class OperatorParser
{
    // the kind of the operator a declaration overloads; operators that Python cannot take over are OpNotConverted
    public static OperatorKind GetKind(string declaration)
    {
        string text = NameParser.GetOperatorText(declaration);
        if (text.Length == 0)
            return OperatorKind.OpNotConverted;
        // Cutting the first eight characters assumes the text begins with "operator". For example,
        // "operator +" leaves "+".
        string symbol = text.Substring("operator".Length).Trim();
        // A symbol that starts with an identifier character names a type, as in "operator int", so
        // it is a conversion. "new" and "delete" also start with letters, and they are excluded so
        // they are not taken for conversions.
        if (symbol.Length > 0 && CPlusCharacterSupport.IsLetterOrUnderscore(symbol[0]) && !StringEdit.StartsWithWord(symbol, "new") && !StringEdit.StartsWithWord(symbol, "delete"))
            return OperatorKind.OpExplicitCast;
        // The search for '(' starts after the operator text, so the parentheses found are the
        // parameter list and not brackets inside the operator text.
        int open = declaration.IndexOf('(', declaration.IndexOf(text) + text.Length);
        int close = open == -1 ? -1 : ParenthesisMatcher.FindClosing(declaration, open);
        // This stays false when no parenthesis or no matching close is found. A "*" without a
        // parameter list therefore counts as multiplication.
        bool noParameters = close > -1 && ParenthesisMatcher.GetContents(declaration, open, close).Trim().Length == 0;
        switch (symbol)
        {
            case "+":
                return OperatorKind.OpAdd;
            case "!":
                return OperatorKind.OpLogicalNot;
            case "*":
                // For example, "T& operator*()" gives OpIndirection. "T operator*(T other)" is
                // binary multiplication and gives OpNotConverted.
                return noParameters ? OperatorKind.OpIndirection : OperatorKind.OpNotConverted;
            case "->":
                return OperatorKind.OpDereference;
            default:
                return OperatorKind.OpNotConverted;
        }
    }
}
