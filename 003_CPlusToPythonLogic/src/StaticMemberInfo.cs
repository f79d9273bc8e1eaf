/*
 * Describes one static member or method by name and rewrites source text to add or remove an
 * explicit qualification on its uses. QualifyReferences turns Name into qualifierPrefix +
 * className + '.' + Name, and RemoveQualification turns that back into Name.
 */
using System;

internal sealed class StaticMemberInfo
{
    public string Name { get; }
    public bool IsPublic { get; }

    private readonly bool _isConstant;
    private readonly bool _isMethod;
    private readonly DeclarationSource _scope;
    /// <summary>
    /// Shape passed to the reference check; null for methods.
    /// </summary>
    private readonly MemberShape _variable;

    public StaticMemberInfo(string name, bool isMethod, bool isPointer, bool isArray, int declarationStart, int declarationEnd, bool isPublic, bool isConstant, DeclarationSource scope, bool isStatic)
    {
        Name = name;
        _isMethod = isMethod;
        IsPublic = isPublic;
        _isConstant = isConstant;
        _scope = scope;

        if (_isMethod)
        {
            _variable = null;
        }
        else
        {
            _variable = new MemberShape(name, isArray, false, isPointer, declarationStart, declarationEnd, false, true, isStatic);
        }
    }

    /// <summary>
    /// MemberwiseClone is shallow, so the clone shares _variable.
    /// </summary>
    public StaticMemberInfo Clone => (StaticMemberInfo)MemberwiseClone();

    public void QualifyReferences(ref string code, string qualifierPrefix, string className, bool checkLocals)
    {
        int position = -1;

        while ((position = CodeTextScanning.IndexOfWordInCode(code, Name, position + 1, true)) > -1)
        {
            if (AppCore.CancelFlag)
            {
                return;
            }

            bool isShadowed = MemberReferenceChecks.IsNotMemberReference(code, position, Name, "", _isMethod, checkLocals, _scope, ReferenceCheckScope.Global, _variable, null, false, false, false, false);

            if (!isShadowed)
            {
                // Once a member or local of this name is registered, the whole scan stops, leaving
                // later uses unqualified.
                if (DeclarationRegistry.CurrentInstance.IsRegisteredMember(Name) || DeclarationRegistry.CurrentInstance.IsRegisteredLocal(Name))
                {
                    break;
                }

                code = OrdinalStringExtensions.ReplaceCharactersAt(code, position, Name.Length, qualifierPrefix + className + "." + Name);

                // Moves position onto Name inside the inserted text. With an empty prefix and
                // class 'Foo', a hit at 10 becomes 'Foo.count' and the search resumes at 15.
                position += qualifierPrefix.Length + className.Length + 1;
            }
        }
    }

    public void RemoveQualification(ref string code, string qualifierPrefix, string className)
    {
        // Without any dot no qualified use can exist.
        if (code.IndexOf('.') == -1)
        {
            return;
        }

        int position = -1;

        while ((position = CodeTextScanning.IndexOfWordInCode(code, qualifierPrefix + className + "." + Name, position + 1, true)) > -1)
        {
            if (AppCore.CancelFlag)
            {
                return;
            }

            code = OrdinalStringExtensions.ReplaceCharactersAt(code, position, qualifierPrefix.Length + className.Length + 1 + Name.Length, Name);
        }
    }
}
