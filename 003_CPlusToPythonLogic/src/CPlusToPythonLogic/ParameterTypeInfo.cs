/*
 * Describes one declared parameter: its type as written, a resolved type name, and an
 * ArgumentValueConverter built from the resolved type. The resolved name is the alias target when
 * DeclarationRegistry knows the name with the same template argument count. ReplaceTypeName swaps
 * a template parameter for a concrete argument type and rebuilds the converter. DeepCopy gives a
 * copy whose value-type set and declared type are separate objects.
 */
namespace CPlusToPythonLogic;

internal sealed class ParameterTypeInfo
{
    public bool _g1043 { get; }
    public bool _g2455 { get; }
    public bool IsPointerParameter { get; }
    public bool _g2495 { get; }
    public string Copyright_LorriVik_g2496 { get; }
    public bool HasDefaultValue { get; }
    public DeclaredParameterType _g2459 { get; private set; }
    public string ResolvedTypeName { get; private set; }
    public string TypeTemplateArguments { get; private set; }
    public string TypePointerSuffix { get; private set; }
    public ArgumentValueConverter ValueConverter { get; private set; }
    public System.Collections.Generic.HashSet<BasicValueType> _g2497 { get; private set; } = new();

    public ParameterTypeInfo(string typeName, string templateArguments, string pointerSuffix,
        bool firstFlag, bool secondFlag, bool isPointer, bool thirdFlag,
        string extraText, string defaultValue)
    {
        // The count lets the alias lookup match arity; empty template arguments count as 0.
        int templateArgumentCount = templateArguments.Length > 0 ? TemplateArgumentText.CountTemplateArguments(templateArguments) : 0;
        if (DeclarationRegistry.CurrentInstance.TryGetDeclaredType(typeName, templateArgumentCount, out RegisteredTypeInfo typeAlias))
        {
            ResolvedTypeName = typeAlias.AliasTarget;
        }
        else
        {
            ResolvedTypeName = typeName;
        }
        TypePointerSuffix = pointerSuffix;
        TypeTemplateArguments = templateArguments;
        _g2459 = new DeclaredParameterType(typeName, templateArguments);
        _g1043 = firstFlag;
        _g2455 = secondFlag;
        IsPointerParameter = isPointer;
        _g2495 = thirdFlag;
        Copyright_LorriVik_g2496 = extraText;
        // RefreshConverter reads IsPointerParameter, so it must run after that property is
        // assigned.
        RefreshConverter();
        // Any non-empty default text counts as a default value.
        HasDefaultValue = defaultValue.Length > 0;
    }

    public ParameterTypeInfo DeepCopy
    {
        get
        {
            // MemberwiseClone shares references, so the set and the declared type are replaced
            // with copies. ValueConverter stays shared until RefreshConverter runs on one of the
            // two objects.
            ParameterTypeInfo copy = (ParameterTypeInfo)MemberwiseClone();
            if (_g2497 != null)
            {
                copy._g2497 = CollectionCopies.DeepCopy<BasicValueType>(_g2497, null);
            }
            if (_g2459 != null)
            {
                copy._g2459 = _g2459.DeepCopy;
            }
            return copy;
        }
    }

    /// <summary>
    /// parameterNames and argumentTypes are parallel by index. Only the first name equal to the
    /// current resolved name, which may be an alias target, is replaced, and the argument type is
    /// split into name, template arguments and pointer suffix before the converter is rebuilt.
    /// </summary>
    public void ReplaceTypeName(System.Collections.Generic.IReadOnlyList<string> parameterNames, System.Collections.Generic.IReadOnlyList<string> argumentTypes)
    {
        for (int index = 0; index < parameterNames.Count; index++)
        {
            if (ResolvedTypeName == parameterNames[index])
            {
                _g2459.MarkSubstituted();
                ExpressionHelper.SplitTypeName(argumentTypes[index], out string typeName, out string templateArguments, out string pointerSuffix);
                ResolvedTypeName = typeName;
                TypeTemplateArguments = templateArguments;
                TypePointerSuffix = pointerSuffix;
                RefreshConverter();
                return;
            }
        }
    }

    private void RefreshConverter()
    {
        ValueConverter = new ArgumentValueConverter(ResolvedTypeName, TypeTemplateArguments, TypePointerSuffix, IsPointerParameter);
    }
}
