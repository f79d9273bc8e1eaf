/// <summary>
/// Extends the scope tracker so each type it pushes carries two flags and its base-type list, held
/// in ClassTypeEntry. PushType records a type and refreshes the cached full and qualified names.
/// The Current* members read the innermost entry. AddBaseTypeNames fills the innermost entry's
/// base-name list, following DeclarationRegistry to pull in further names.
/// </summary>
internal abstract class ContextTracker : ContextTrackerBase
{
    new public ContextTracker DeepCopy
    {
        get
        {
            return (ContextTracker)base.DeepCopy;
        }
    }

    public void Initialize(bool resetFlag)
    {
        this.Reset(resetFlag);
    }

    public System.Collections.Generic.IReadOnlyList<TypeNameText> CurrentBaseTypes
    {
        get
        {
            // The cast relies on the top entry being a ClassTypeEntry, the kind PushType creates;
            // the property returns null outside any type.
            if (this.TypeStack.Count > 0)
            {
                return ((ClassTypeEntry)this.TypeStack.Peek()).BaseTypes;
            }
            else
            {
                return null;
            }
        }
    }

    public bool CurrentTypeHasFirstFlag
    {
        get
        {
            return this.TypeStack.Count > 0 && ((ClassTypeEntry)this.TypeStack.Peek()).FirstFlag;
        }
    }

    public bool CurrentTypeHasSecondFlag
    {
        get
        {
            return this.TypeStack.Count > 0 && ((ClassTypeEntry)this.TypeStack.Peek()).SecondFlag;
        }
    }

    public void PushType(string name, System.Collections.Generic.IReadOnlyList<string> typeParameters, TypeScopeKind kind,
        bool firstFlag, bool secondFlag, System.Collections.Generic.IReadOnlyList<TypeNameText> baseTypes)
    {
        // A push whose name equals the innermost type's name is dropped, so repeating a push for
        // the same type does not nest it twice.
        if (this.TypeStack.Count > 0 && this.TypeStack.Peek().Name == name)
        {
            return;
        }

        this.TypeStack.Push(new ClassTypeEntry(name, typeParameters, kind, firstFlag, secondFlag, baseTypes));
        UpdateTypeNames();
        UpdateQualifiedNames();
    }

    /// <summary>
    /// Adds each base type's last name to the innermost entry's BaseTypeNames. For each base that
    /// DeclarationRegistry finds, it recurses on the list that entry exposes as
    /// ScopeUsingDirectives, so those names land in the same innermost list. It does nothing
    /// outside a type or for a null or empty list.
    /// </summary>
    public void AddBaseTypeNames(System.Collections.Generic.IReadOnlyList<TypeNameText> baseTypes)
    {
        if (this.TypeStack.Count > 0 && baseTypes != null && baseTypes.Count > 0)
        {
            foreach (TypeNameText item in baseTypes)
            {
                this.TypeStack.Peek().BaseTypeNames.Add(item.LastName);

                var baseTypeInfo = DeclarationRegistry.CurrentInstance.FindDeclaredTypeOrShortName(item.LastName, item.TemplateArgumentCount);
                if (baseTypeInfo != null)
                {
                    this.AddBaseTypeNames(baseTypeInfo.ScopeUsingDirectives);
                }
            }
        }
    }

    protected class ClassTypeEntry : ContextTrackerBase.TypeEntry
    {
        public bool FirstFlag
        {
            get;
            private set;
        }

        public bool SecondFlag
        {
            get;
            private set;
        }
        
        public System.Collections.Generic.IReadOnlyList<TypeNameText> BaseTypes
        {
            get;
            private set;
        }

        public ClassTypeEntry(string name, System.Collections.Generic.IReadOnlyList<string> typeParameters, TypeScopeKind kind,
            bool firstFlag, bool secondFlag, System.Collections.Generic.IReadOnlyList<TypeNameText> baseTypes)
            : base(name, typeParameters, kind, null)
        {
            this.FirstFlag = firstFlag;
            this.SecondFlag = secondFlag;
            this.BaseTypes = baseTypes;
        }

        new public ContextTracker.ClassTypeEntry DeepCopy
        {
            get
            {
                ContextTracker.ClassTypeEntry c = (ContextTracker.ClassTypeEntry)base.DeepCopy;
                // BaseTypes is replaced with a separate copy; every other field comes from the
                // base DeepCopy.
                c.BaseTypes = CollectionCopies.DeepCopy(this.BaseTypes);
                return c;
            }
        }
    }
}
