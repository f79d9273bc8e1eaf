/// <summary>
/// Tracks where conversion currently is in the source, using a stack of container names, a stack of
/// TypeEntry records for nested types, and the current method's type parameters. Each container
/// push or pop, PopType, and PushType in derived classes recomputes cached strings, so the
/// read-only name properties just return stored values. The cached strings are the dotted type name
/// with and without type parameters, the containing type's name and parameters, the container name,
/// and their qualified combinations. Type-parameter queries look at the method list, the innermost
/// type, or every stacked type, depending on the member. DeepCopy gives an independent snapshot and
/// Reset clears everything.
/// </summary>
internal abstract class ContextTrackerBase
{
    /// <summary>
    /// Container names, innermost on top; joined into containerFullName by GetClassFullName.
    /// </summary>
    private System.Collections.Generic.Stack<string> containerStack = new System.Collections.Generic.Stack<string>();
    /// <summary>
    /// These cached strings are derived from the two stacks and rebuilt by UpdateTypeNames,
    /// GetClassFullName and UpdateQualifiedNames on each push or pop.
    /// </summary>
    private string qualifiedTypeName = "";
    private string qualifiedContainingTypeName = "";
    private string containerFullName = "";
    private string typeFullName = "";
    private string typeFullNameWithTypeParameters = "";
    private string containingTypeFullName = "";
    /// <summary>
    /// Stays null until AddMethodTypeParameter or SetMethodTypeParameters runs; every reader here
    /// treats null as "no method type parameters".
    /// </summary>
    private System.Collections.Generic.List<string> methodTypeParameters = null;
    protected System.Collections.Generic.Stack<ContextTrackerBase.TypeEntry> TypeStack { get;  private  set; } = new System.Collections.Generic.Stack<ContextTrackerBase.TypeEntry>();
    protected System.Collections.Generic.List<string> ContainingTypeParameters { get;  private  set; } = new System.Collections.Generic.List<string>();
    protected System.Collections.Generic.Dictionary<string, string> methodTypeParameterMap = null;
    public bool ResetFlag { get;  private  set; }
    /// <summary>
    /// Clones memberwise, then replaces each collection with a CollectionCopies.DeepCopy result
    /// (type entries through their own DeepCopy). Pushing or popping on the copy therefore leaves
    /// the original's stacks alone; cached name strings are shared, strings being immutable.
    /// </summary>
    public ContextTrackerBase DeepCopy
    {
        get
        {
            ContextTrackerBase c = (ContextTrackerBase)this.MemberwiseClone();
            c.containerStack = CollectionCopies.DeepCopy(this.containerStack);
            c.TypeStack = CollectionCopies.DeepCopy(this.TypeStack, entry => entry.DeepCopy);
            c.ContainingTypeParameters = CollectionCopies.DeepCopy(this.ContainingTypeParameters);
            c.methodTypeParameters = CollectionCopies.DeepCopy(this.methodTypeParameters);
            c.methodTypeParameterMap = CollectionCopies.DeepCopy(this.methodTypeParameterMap);
            return c;
        }
    }

    /// <summary>
    /// Returns the tracker to its outside-everything state and records resetFlag in ResetFlag.
    /// </summary>
    protected void Reset(bool resetFlag)
    {
        this.typeFullName = "";
        this.typeFullNameWithTypeParameters = "";
        this.containingTypeFullName = "";
        this.ContainingTypeParameters.Clear();
        this.containerFullName = "";
        this.qualifiedTypeName = "";
        this.qualifiedContainingTypeName = "";
        this.containerStack.Clear();
        this.TypeStack.Clear();
        this.methodTypeParameters = null;
        this.methodTypeParameterMap = null;
        this.ResetFlag = resetFlag;
    }

    /// <summary>
    /// Both method-level fields return to null, so the next method starts with no type parameters.
    /// </summary>
    public void ClearMethodTypeParameters()
    {
        this.methodTypeParameters = null;
        this.methodTypeParameterMap = null;
    }

    public System.Collections.Generic.IReadOnlyList<string> MethodTypeParameters
    {
        get
        {
            return this.methodTypeParameters;
        }
    }

    /// <summary>
    /// Searches for each method type parameter as a whole word, then for the innermost type's
    /// parameters; parameters of enclosing types are not searched.
    /// </summary>
    public bool ContainsTypeParameterReference(string text)
    {
        if (this.methodTypeParameters != null)
        {
            foreach (string typeParameter in this.methodTypeParameters)
            {
                if (CodeTextScanning.IndexOfWordInCode(text, typeParameter, 0, true) > -1)
                {
                    return true;
                }
            }
        }

        System.Collections.Generic.IReadOnlyList<string> lstUsing = this.CurrentTypeParameters;
        if (lstUsing != null)
        {
            foreach (string typeParameter in lstUsing)
            {
                if (CodeTextScanning.IndexOfWordInCode(text, typeParameter, 0, true) > -1)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public void AddMethodTypeParameter(string typeParameter)
    {
        if (this.methodTypeParameters == null)
        {
            this.methodTypeParameters = new System.Collections.Generic.List<string>();
        }
        this.methodTypeParameters.Add(typeParameter);
    }

    /// <summary>
    /// Exact-name counterpart of ContainsTypeParameterReference over the same two scopes.
    /// </summary>
    public bool IsTypeParameter(string name)
    {
        if (this.methodTypeParameters != null)
        {
            foreach (string typeParameter in this.methodTypeParameters)
            {
                if (typeParameter == name)
                {
                    return true;
                }
            }
        }

        System.Collections.Generic.IReadOnlyList<string> lstUsing = this.CurrentTypeParameters;
        if (lstUsing != null)
        {
            foreach (string typeParameter in lstUsing)
            {
                if (typeParameter == name)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public int MethodTypeParameterCount
    {
        get
        {
            if (this.methodTypeParameters != null)
            {
                return this.methodTypeParameters.Count;
            }
            else
            {
                return 0;
            }
        }
    }

    public bool HasMethodTypeParameters
    {
        get
        {
            return this.methodTypeParameters != null && this.methodTypeParameters.Count > 0;
        }
    }

    public bool IsMethodTypeParameter(string name)
    {
        return this.methodTypeParameters != null && this.methodTypeParameters.Contains(name);
    }

    public bool FindMethodTypeParameter(string text, string name, out int startIndex, out int endIndex)
    {
        if (TemplateArgumentText.FindTypeParameter(this.methodTypeParameters, text, name, out startIndex, out endIndex))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Unlike IsTypeParameter, checks the type parameters of every entry on the type stack, not
    /// just the innermost one.
    /// </summary>
    public bool IsTypeParameterOfAnyType(string name)
    {
        if (this.TypeStack != null && this.TypeStack.Count > 0)
        {
            foreach (var entry in this.TypeStack.ToArray())
            {
                if (entry.TypeParameters != null && System.Linq.Enumerable.Contains(entry.TypeParameters, name))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Only the innermost type's parameters are searched; both indexes stay -1 when there is no
    /// type or it has no parameter list.
    /// </summary>
    public bool FindCurrentTypeParameter(string text, string name, out int startIndex, out int endIndex)
    {
        startIndex = -1;
        endIndex = -1;

        if (this.TypeStack != null && this.TypeStack.Count > 0 && this.TypeStack.Peek().TypeParameters != null)
        {
            if (TemplateArgumentText.FindTypeParameter(this.TypeStack.Peek().TypeParameters, text, name, out startIndex, out endIndex))
            {
                return true;
            }
        }

        return false;
    }

    public bool HasCurrentTypeParameters
    {
        get
        {
            return this.TypeStack != null && this.TypeStack.Count > 0 && this.TypeStack.Peek().TypeParameters != null && this.TypeStack.Peek().TypeParameters.Count > 0;
        }
    }

    public System.Collections.Generic.IReadOnlyList<string> CurrentTypeParameters
    {
        get
        {
            if (this.TypeStack != null && this.TypeStack.Count > 0 && this.TypeStack.Peek().TypeParameters != null)
            {
                return this.TypeStack.Peek().TypeParameters;
            }
            return null;
        }
    }

    public int CurrentTypeParameterCount
    {
        get
        {
            if (this.TypeStack != null && this.TypeStack.Count > 0 && this.TypeStack.Peek().TypeParameters != null)
            {
                return this.TypeStack.Peek().TypeParameters.Count;
            }
            else
            {
                return 0;
            }
        }
    }

    public int TypeDepth
    {
        get
        {
            return TypeStack.Count;
        }
    }

    public TypeScopeKind CurrentTypeKind
    {
        get
        {
            if (this.TypeStack != null && this.TypeStack.Count > 0)
            {
                return this.TypeStack.Peek().Kind;
            }
            else
            {
                return TypeScopeKind.None;
            }
        }
    }

    /// <summary>
    /// Concatenates BaseTypeNames from all entries, innermost first (Stack.ToArray order). It
    /// returns null outside any type and an empty list when no entry has base names.
    /// </summary>
    public System.Collections.Generic.IReadOnlyList<string> AllBaseTypeNames
    {
        get
        {
            if (this.TypeStack.Count > 0)
            {
                System.Collections.Generic.List<string> lstNamesCombined = new System.Collections.Generic.List<string>();
                foreach (var item in this.TypeStack.ToArray())
                {
                    if (item.BaseTypeNames != null && item.BaseTypeNames.Count > 0)
                    {
                        lstNamesCombined.AddRange(item.BaseTypeNames);
                    }
                }
                return lstNamesCombined;
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Popping an empty stack changes nothing but still recomputes the cached names.
    /// </summary>
    public void PopType()
    {
        if (this.TypeStack.Count > 0)
        {
            this.TypeStack.Pop();
        }
        UpdateTypeNames();
        UpdateQualifiedNames();
    }

    public int ContainerDepth
    {
        get
        {
            return this.containerStack.Count;
        }
    }

    /// <summary>
    /// A name equal to the current top is not pushed again. Otherwise GetClassFullName runs before
    /// UpdateQualifiedNames, because the latter reads containerFullName.
    /// </summary>
    public void PushContainer(string name)
    {
        if (this.containerStack.Count > 0)
        {
            if (this.containerStack.Peek() == name)
            {
                return;
            }
            this.containerStack.Push(name);
        }
        else
        {
            this.containerStack.Push(name);
        }
        GetClassFullName();
        UpdateQualifiedNames();
    }

    /// <summary>
    /// Returns "" and leaves the cached names untouched when there is nothing to pop.
    /// </summary>
    public string PopContainer()
    {
        if (this.containerStack.Count > 0)
        {
            string poppedItem = this.containerStack.Pop();
            GetClassFullName();
            UpdateQualifiedNames();
            return poppedItem;
        }
        return "";
    }

    public string OutermostContainer
    {
        get
        {
            if (this.containerStack.Count > 0)
            {
                // Stack.ToArray lists the top first, so the last element is the first container
                // pushed.
                string [] arrNames = this.containerStack.ToArray();
                return arrNames[arrNames.Length - 1];
            }
            else
            {
                return "";
            }
        }
    }

    public string CurrentTypeName()
    {
        if (this.TypeStack == null || this.TypeStack.Count == 0)
        {
            return "";
        }

        return this.TypeStack.Peek().Name;
    }

    public string TypeFullName
    {
        get
        {
            return this.typeFullName;
        }
    }

    public string TypeFullNameWithTypeParameters
    {
        get
        {
            return this.typeFullNameWithTypeParameters;
        }
    }

    public string ContainingTypeFullName
    {
        get
        {
            return this.containingTypeFullName;
        }
    }

    /// <summary>
    /// Rebuilds typeFullName, typeFullNameWithTypeParameters, containingTypeFullName and
    /// ContainingTypeParameters from the type stack; entries with empty names are left out of the
    /// dotted names.
    /// </summary>
    protected void UpdateTypeNames()
    {
        this.typeFullName = "";
        this.typeFullNameWithTypeParameters = "";
        this.containingTypeFullName = "";

        this.ContainingTypeParameters.Clear();
        
        if (this.TypeStack != null && this.TypeStack.Count > 0)
        {
            TypeEntry[] arrSymbols = new TypeEntry[this.TypeStack.Count];
            // CopyTo puts the top at index 0, so walking down from the last index builds names
            // outermost first. Example: push Outer<T>, then Inner. Index 1 gives "Outer" and
            // "Outer<T>"; index 0 gives "Outer.Inner" and "Outer<T>.Inner".
            this.TypeStack.CopyTo(arrSymbols, 0);
            for (int i = arrSymbols.Length - 1; i > -1; i--)
            {
                if (arrSymbols[i].Name.Length > 0)
                {

                    if (this.typeFullName.Length > 0)
                    {
                        this.typeFullName += ".";
                    }
                    this.typeFullName += arrSymbols[i].Name;

                    if (this.typeFullNameWithTypeParameters.Length > 0)
                    {
                        this.typeFullNameWithTypeParameters += ".";
                    }
                    this.typeFullNameWithTypeParameters += arrSymbols[i].Name;

                    if (arrSymbols[i].TypeParameters != null && arrSymbols[i].TypeParameters.Count > 0)
                    {
                        this.typeFullNameWithTypeParameters += "<";
                        for (int j = 0; j < arrSymbols[i].TypeParameters.Count; j++)
                        {
                            if (j > 0)
                            {
                                this.typeFullNameWithTypeParameters += ", ";
                            }
                            this.typeFullNameWithTypeParameters += arrSymbols[i].TypeParameters[j];
                        }
                        this.typeFullNameWithTypeParameters += ">";
                    }
                }

                // Index 1 is the entry just outside the innermost type. The containing name is the
                // name accumulated up to it, and only that entry's parameters are collected: [T]
                // in the example above. With a single entry both stay empty.
                if ( i == 1)
                {
                    this.containingTypeFullName = this.typeFullName;
                    if (arrSymbols[i].TypeParameters != null)
                    {
                        foreach (string item in arrSymbols[i].TypeParameters)
                        {
                            this.ContainingTypeParameters.Add(item);
                        }
                    }
                }
            }
        }
    }
    
    public string CurrentContainer()
    {
        if (this.containerStack.Count > 0)
        {
            return this.containerStack.Peek();
        }
        return "";
    }

    public string ContainerFullName
    {
        get
        {
            return this.containerFullName;
        }
    }

    private void GetClassFullName()
    {
        if (this.containerStack == null || this.containerStack.Count == 0)
        {
            this.containerFullName = "";
            return;
        }

        this.containerFullName = ExpressionHelper.JoinWithPeriods(this.containerStack);
    }

    /// <summary>
    /// Lists the containing type's name, then each shorter prefix cut at the last '.', each
    /// prefixed with the container name. Example: container "N" and containing type "A.B.C" give
    /// "N.A.B.C", "N.A.B", "N.A". The list is empty when there is no containing type.
    /// </summary>
    public System.Collections.Generic.IReadOnlyList<string> ContainingTypeCandidates
    {
        get
        {
            System.Collections.Generic.List<string> lstNamesCombined = new System.Collections.Generic.List<string>();
            if (this.ContainingTypeFullName.Length > 0)
            {
                string strType = this.ContainingTypeFullName;

                if (this.ContainerFullName.Length > 0)
                {
                    lstNamesCombined.Add(this.ContainerFullName + "." + strType);
                }
                else
                {
                    lstNamesCombined.Add(strType);
                }

                int index = strType.Length;

                // Starting LastIndexOf at index - 1 finds the dot before the previous cut; it
                // yields -1 once only the first segment is left.
                while ((index = strType.LastIndexOf('.', index - 1)) > -1)
                {
                    if (this.ContainerFullName.Length > 0)
                    {
                        lstNamesCombined.Add(this.ContainerFullName + "." + strType.Substring(0, index));
                    } 
                    else
                    {
                        lstNamesCombined.Add(strType.Substring(0, index));
                    }
                }
            }
            return lstNamesCombined;
        }
    }

    public string QualifiedTypeName
    {
        get
        {
            return this.qualifiedTypeName;
        }
    }

    public string QualifiedContainingTypeName
    {
        get
        {
            return this.qualifiedContainingTypeName;
        }
    }

    /// <summary>
    /// Must run after UpdateTypeNames and GetClassFullName, whose cached results it combines.
    /// Example: container "N" and type "A.B" give qualifiedTypeName "N.A.B"; with no type it is
    /// just "N".
    /// </summary>
    protected void UpdateQualifiedNames()
    {
        string t1 = this.ContainerFullName;
        string t2 = this.TypeFullName;
        if (t2.Length > 0)
        {
            this.qualifiedTypeName = (t1.Length > 0 ? t1 + "." : "") + t2;
        }
        else
        {
            this.qualifiedTypeName = t1;
        }
        string t3 = this.ContainingTypeFullName;
        if (t3.Length > 0)
        {
            this.qualifiedContainingTypeName = (t1.Length > 0 ? t1 + "." : "") + t3;
        }
        else
        {
            this.qualifiedContainingTypeName = t1;
        }
    }

    public bool IsOutsideType
    {
        get
        {
            if (this.TypeDepth == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// One level of the type stack: the name, kind, type parameters and constraints as passed in,
    /// plus a BaseTypeNames list that starts empty and is filled later.
    /// </summary>
    protected class TypeEntry
    {
        public System.Collections.Generic.List<string> BaseTypeNames { get;  private  set; } = new System.Collections.Generic.List<string>();

        public string Name
        {
            get;
            private set;
        }

        public TypeScopeKind Kind
        {
            get;
            private set;
        }

        public System.Collections.Generic.IReadOnlyList<string> TypeParameters
        {
            get;
            private set;
        }

        public System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.List<string>> TypeParameterConstraints
        {
            get;
            private set;
        }

        public TypeEntry(string name, System.Collections.Generic.IReadOnlyList<string> typeParameters, TypeScopeKind kind,
            System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.List<string>> typeParameterConstraints)
        {
            this.Name = name;
            this.TypeParameters = typeParameters;
            this.Kind = kind;
            this.TypeParameterConstraints = typeParameterConstraints;
        }

        /// <summary>
        /// TypeParameters and BaseTypeNames get copies, while TypeParameterConstraints stays the
        /// same dictionary instance in both entries.
        /// </summary>
        public ContextTrackerBase.TypeEntry DeepCopy
        {
            get
            {
                ContextTrackerBase.TypeEntry c = (ContextTrackerBase.TypeEntry)this.MemberwiseClone();
                c.TypeParameters = CollectionCopies.DeepCopy(this.TypeParameters);
                c.BaseTypeNames = CollectionCopies.DeepCopy(this.BaseTypeNames);
                c.TypeParameterConstraints = this.TypeParameterConstraints;
                return c;
            }
        }
    }

    /// <summary>
    /// Stores the given list itself, so later AddMethodTypeParameter calls append to the caller's
    /// list; methodTypeParameterMap is not changed.
    /// </summary>
    public void SetMethodTypeParameters(System.Collections.Generic.List<string> typeParameters)
    {
        methodTypeParameters = typeParameters;
    }
}
