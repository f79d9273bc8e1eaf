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
    public string ConversionType { get; } = "";

    public OperatorOverload(OperatorKind kind)
    {
        Kind = kind;
    }

    public OperatorOverload(string conversionType)
    {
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
