/*
 * Records what the converter learns about one declared C++ type: its bases, constructors, virtual
 * methods, method overloads and indexers. Methods are keyed by name, each holding a list of
 * overloads told apart by parameter types, which TryFindMethod and InheritMethods compare with
 * Common.ParameterTypesMatch. Several queries walk the base list through
 * DeclarationRegistry.CurrentInstance, so their answers depend on the bases being registered
 * first. CanBeInterface combines these facts to decide whether the type holds nothing but abstract
 * methods and so qualifies as an interface.
 */
using System;
using System.Collections.Generic;

internal abstract partial class UserTypeInfo : NamedUserType
{
    public TypeKind Kind { get; }
    public bool HasConstructor { get; private set; }
    public bool IsHierarchyRoot { get; private set; }
    public bool HasVirtualMethods { get; private set; }
    public bool HasPureVirtualMethods { get; private set; }
    public bool HasCopyConstructor { get; private set; }
    public List<TypeNameText> BaseTypes { get; private set; }

    /// <summary>
    /// Concrete overloads by name; constructors are never stored here.
    /// </summary>
    private readonly Dictionary<string, List<MethodOverloadInfo>> _methods = new();
    /// <summary>
    /// Abstract overloads by name, from declarations and from bases.
    /// </summary>
    private readonly Dictionary<string, List<MethodOverloadInfo>> _abstractMethods = new();
    private readonly List<IndexerInfo> _indexers = new();
    private bool _isExcludedFromInterfaces;

    protected UserTypeInfo(string name, string qualifiedName, TypeScopeKind scope, IReadOnlyList<string> templateParameters, TypeKind kind, List<TypeNameText> baseTypes) : base(name, qualifiedName, scope, templateParameters)
    {
        BaseTypes = baseTypes;
        Kind = kind;
    }

    public void SetBaseTypes(List<TypeNameText> baseTypes)
    {
        BaseTypes = baseTypes;
    }

    public void MarkVirtualMethod(bool isPure)
    {
        HasVirtualMethods = true;

        if (isPure)
        {
            HasPureVirtualMethods = true;
        }
    }

    /// <summary>
    /// Needs the first ']' at or after position to be followed by a parenthesised list. For '[](int
    /// i, int j)', the split at top-level commas gives a count of 2. An empty list adds nothing.
    /// </summary>
    public void AddIndexer(string code, int position)
    {
        int closeBracket = code.IndexOf(']', position);

        if (closeBracket + 1 < code.Length && CodeTextScanning.NextNonSpaceCharacter(code, closeBracket + 1) == '(')
        {
            int openParen = code.IndexOf('(', closeBracket + 1);
            int closeParen = BracketMatching.ClosingBracketIndex(code, openParen);

            if (closeParen > -1)
            {
                string parameterList = BracketMatching.TextInsideBrackets(code, openParen, closeParen);

                if (parameterList.Length > 0)
                {
                    int parameterCount = CodeTextScanning.SplitAtTopLevel(parameterList, ',', false).Count;

                    if (parameterCount > 0)
                    {
                        string indexerType = DeclarationTypes.GetIndexerReturnType(code, position);
                        _indexers.Add(new IndexerInfo(parameterCount, indexerType));
                    }
                }
            }
        }
    }

    public bool HasIndexers => _indexers.Count > 0;
    public IReadOnlyList<IndexerInfo> Indexers => _indexers;
    /// <summary>
    /// True only when the type is not excluded, declares abstract methods, has no constructor and
    /// no concrete methods, and every base, if any, can also be an interface according to the
    /// registry.
    /// </summary>
    public bool CanBeInterface => !_isExcludedFromInterfaces && _abstractMethods.Count > 0 && !HasConstructor && _methods.Count == 0 && (BaseTypes == null || BaseTypes.Count == 0 || DeclarationRegistry.CurrentInstance.CanAllBeInterfaces(BaseTypes));
    public bool HasAbstractMethods => _abstractMethods.Count > 0;
    /// <summary>
    /// Same test as CanBeInterface, without the exclusion flag or the base check.
    /// </summary>
    public bool HasOnlyAbstractMethods => _abstractMethods.Count > 0 && !HasConstructor && !(_methods.Count > 0);

    /// <summary>
    /// Marks only types whose BaseTypes is null. Otherwise it recurses into every registered base,
    /// so calling it on a derived type marks its topmost ancestors. A non-null empty list marks
    /// nothing, and unregistered bases are skipped.
    /// </summary>
    public void MarkHierarchyRoots()
    {
        if (BaseTypes == null)
        {
            IsHierarchyRoot = true;
            return;
        }

        foreach (var baseType in BaseTypes)
        {
            if (AppCore.CancelFlag)
            {
                return;
            }

            RegisteredTypeInfo baseInfo = DeclarationRegistry.CurrentInstance.FindDeclaredType(baseType.LastName, baseType.TemplateArgumentCount);

            if (baseInfo != null)
            {
                baseInfo.MarkHierarchyRoots();
            }
        }
    }

    public bool IsEnum => Kind == TypeKind.EnumType;

    /// <summary>
    /// Depth-first over registered bases; true as soon as any ancestor has virtual methods. A
    /// cancel yields false.
    /// </summary>
    public bool InheritsVirtualMethods
    {
        get
        {
            if (BaseTypes != null)
            {
                foreach (var baseType in BaseTypes)
                {
                    if (AppCore.CancelFlag)
                    {
                        return false;
                    }

                    // Uses the lookup that also accepts short names, unlike MarkHierarchyRoots.
                    RegisteredTypeInfo baseInfo = DeclarationRegistry.CurrentInstance.FindDeclaredTypeOrShortName(baseType.LastName, baseType.TemplateArgumentCount);

                    if (baseInfo != null)
                    {
                        if (baseInfo.HasVirtualMethods)
                        {
                            return true;
                        }

                        if (baseInfo.InheritsVirtualMethods)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Abstract overloads are searched before concrete ones, so a signature present in both reports
    /// isAbstract true and isPrivate false. If nothing matches, both out values stay false.
    /// </summary>
    public bool TryFindMethod(string name, string signature, out bool isAbstract, out bool isPrivate)
    {
        isAbstract = false;
        isPrivate = false;

        if (_abstractMethods.Count > 0 && _abstractMethods.ContainsKey(name))
        {
            Common.ExtractParameters(signature, out var parameterTypes);

            foreach (var method in _abstractMethods[name])
            {
                if (Common.ParameterTypesMatch(parameterTypes, method.OverloadParameterTypes))
                {
                    isAbstract = true;
                    isPrivate = false;
                    return true;
                }
            }
        }

        if (_methods.Count > 0 && _methods.ContainsKey(name))
        {
            Common.ExtractParameters(signature, out var methodParameterTypes);

            foreach (var method in _methods[name])
            {
                if (Common.ParameterTypesMatch(methodParameterTypes, method.OverloadParameterTypes))
                {
                    isAbstract = false;
                    isPrivate = method.IsPrivateOverload;
                    return true;
                }
            }
        }

        return false;
    }

    public void AddAbstractMethod(string declaration)
    {
        string methodName = Common.GetMethodName(declaration);
        Common.ExtractParameters(declaration, out var parameterTypes);

        _abstractMethods.TryAdd(methodName, new List<MethodOverloadInfo>());
        // No duplicate check: adding the same declaration twice stores it twice.
        _abstractMethods[methodName].Add(new MethodOverloadInfo(parameterTypes, false));
    }

    public void AddMethod(string name, string signature, string access)
    {
        Common.ExtractParameters(signature, out var parameterTypes);

        // A method named like the type counts as a constructor. It only sets flags and is never
        // stored in _methods.
        if (name == DeclaredTypeName)
        {
            HasConstructor = true;

            // A copy constructor here means exactly one parameter whose type text is the type
            // name, alone or after ConstWord and a space.
            if (parameterTypes.Count == 1 && (parameterTypes[0] == DeclaredTypeName || parameterTypes[0] == CppKeywordNames.ConstWord + " " + DeclaredTypeName))
            {
                HasCopyConstructor = true;
            }
        }
        else
        {
            _methods.TryAdd(name, new List<MethodOverloadInfo>());
            // Only the exact access text 'private' marks the overload private.
            _methods[name].Add(new MethodOverloadInfo(parameterTypes, access == "private"));
        }
    }

    /// <summary>
    /// A base overload is skipped only when this type already has a concrete overload of that name
    /// with matching parameter types. Abstract overloads are merged first, so concrete methods
    /// copied from the same base cannot hide that base's abstract ones. Every copied overload is
    /// marked non-private.
    /// </summary>
    public void InheritMethods(RegisteredTypeInfo baseInfo)
    {
        if (baseInfo._methods.Count == 0 && baseInfo._abstractMethods.Count == 0)
        {
            return;
        }

        foreach (string methodName in baseInfo._abstractMethods.Keys)
        {
            // Checked only against concrete methods, so an abstract overload already in
            // _abstractMethods is appended again.
            if (_methods.ContainsKey(methodName))
            {
                foreach (var inherited in baseInfo._abstractMethods[methodName])
                {
                    bool isOverridden = false;

                    foreach (var existing in _methods[methodName])
                    {
                        if (Common.ParameterTypesMatch(inherited.OverloadParameterTypes, existing.OverloadParameterTypes))
                        {
                            isOverridden = true;
                            break;
                        }
                    }

                    if (!isOverridden)
                    {
                        _abstractMethods.TryAdd(methodName, new List<MethodOverloadInfo>());
                        _abstractMethods[methodName].Add(new MethodOverloadInfo(inherited.OverloadParameterTypes, false));
                    }
                }
            }
            else
            {
                _abstractMethods.TryAdd(methodName, new List<MethodOverloadInfo>());

                foreach (var inherited in baseInfo._abstractMethods[methodName])
                {
                    _abstractMethods[methodName].Add(new MethodOverloadInfo(inherited.OverloadParameterTypes, false));
                }
            }
        }

        foreach (string methodName in baseInfo._methods.Keys)
        {
            if (_methods.ContainsKey(methodName))
            {
                foreach (var inherited in baseInfo._methods[methodName])
                {
                    bool isOverridden = false;

                    foreach (var existing in _methods[methodName])
                    {
                        if (Common.ParameterTypesMatch(inherited.OverloadParameterTypes, existing.OverloadParameterTypes))
                        {
                            isOverridden = true;
                            break;
                        }
                    }

                    if (!isOverridden)
                    {
                        _methods.TryAdd(methodName, new List<MethodOverloadInfo>());
                        _methods[methodName].Add(new MethodOverloadInfo(inherited.OverloadParameterTypes, false));
                    }
                }
            }
            else
            {
                _methods.TryAdd(methodName, new List<MethodOverloadInfo>());

                foreach (var inherited in baseInfo._methods[methodName])
                {
                    _methods[methodName].Add(new MethodOverloadInfo(inherited.OverloadParameterTypes, false));
                }
            }
        }
    }

    /// <summary>
    /// Flags a registered type from the type scope being parsed. For an enum, it flags the type
    /// named by TypeFullName when any type is open. For a classic user-defined type, it flags the
    /// containing type when nesting is at least two deep. Other kinds change nothing.
    /// </summary>
    public static void ExcludeCurrentTypeFromInterfaces(TypeKind kind)
    {
        if (kind == TypeKind.EnumType)
        {
            if (TypeScopeTracker.CurrentInstance.TypeDepth > 0)
            {
                string typeName = TypeScopeTracker.CurrentInstance.TypeFullName;
                RegisteredTypeInfo typeInfo = DeclarationRegistry.CurrentInstance.FindDeclaredTypeOrShortName(typeName);

                if (typeInfo != null)
                {
                    typeInfo._isExcludedFromInterfaces = true;
                }
            }
        }
        else if (kind == TypeKind.ClassicUserDefinedType)
        {
            if (TypeScopeTracker.CurrentInstance.TypeDepth > 1)
            {
                string typeName = TypeScopeTracker.CurrentInstance.ContainingTypeFullName;
                RegisteredTypeInfo typeInfo = DeclarationRegistry.CurrentInstance.FindDeclaredTypeOrShortName(typeName);

                if (typeInfo != null)
                {
                    typeInfo._isExcludedFromInterfaces = true;
                }
            }
        }
    }
}
