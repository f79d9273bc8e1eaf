// Texts of the conversion notes about C++ features that Python lacks.
internal static class Note
{
    /// <summary>
    /// Every text here ends with a colon. The first seven share the form "There is no Python
    /// equivalent to ..." and each names one C++ construct.
    /// </summary>
    public const string NoEquivalentToDecltype = "There is no Python equivalent to 'decltype':";
    public const string NoEquivalentToEqualsDefault = "There is no Python equivalent to '= default':";
    public const string NoEquivalentToEqualsDelete = "There is no Python equivalent to '= delete':";
    public const string NoEquivalentToReinterpretCast = "There is no Python equivalent to 'reinterpret_cast':";
    public const string NoEquivalentToConstCast = "There is no Python equivalent to 'const_cast':";
    public const string NoEquivalentToDefiningStructInParameterList = "There is no Python equivalent to defining a struct in a parameter list:";
    public const string NoEquivalentToVariadicTemplates = "There is no Python equivalent to variadic templates:";
    /// <summary>
    /// The remaining texts report what cannot be carried over: inheriting from a type parameter,
    /// nested templates, and template specifiers in general or with defaults.
    /// </summary>
    public const string ClassCannotInheritFromTypeParameter = "A Python class cannot inherit from a type parameter:";
    public const string CPlusNestedTemplates = "Nested C++ templates are not converted:";
    public const string CPlusTemplateSpecifierCannotBeConverted = "This C++ template specifier cannot be converted:";
    public const string CPlusTemplateSpecifiersContainingDefaultsCannotBeConverted = "C++ template specifiers containing defaults cannot be converted:";
}
