/*
 * Keeps one shared tracker, reached through CurrentInstance, whose type stack holds scope entries.
 * Each entry records the declared members found in DeclarationRegistry, a set of names and a list
 * of scope items. PushTypeScope adds an entry unless the top one already has that name, then
 * refreshes the base class's derived names. The accessors read or change only the top entry.
 * RestoreFromStack replaces the shared tracker with DeepCopy of the tracker on top of a saved
 * stack.
 */
namespace CPlusToPythonLogic;

internal sealed class TypeScopeTracker : ContextTracker
{
    /// <summary>
    /// The private constructor leaves the static initializer and DeepCopy as the only ways to get
    /// an instance.
    /// </summary>
    private TypeScopeTracker()
    {
    }

    public System.Collections.Generic.IReadOnlyList<ScopeMemberName> CurrentScopeItems
    {
        get
        {
            if (TypeStack.Count > 0)
            {
                return ((ScopeEntry)TypeStack.Peek()).Items;
            }
            return null;
        }
    }

    /// <summary>
    /// Unlike the neighbouring accessors, this has no empty-stack check, so a scope must be pushed
    /// first.
    /// </summary>
    public void AddScopeItems(System.Collections.Generic.IReadOnlyList<ScopeMemberName> items)
    {
        ((ScopeEntry)TypeStack.Peek()).Items.AddRange(items);
    }

    public static void RestoreFromStack(System.Collections.Generic.Stack<TypeScopeTracker> scopes)
    {
        CurrentInstance = scopes.Peek().DeepCopy;
    }

    public new TypeScopeTracker DeepCopy
    {
        get
        {
            return (TypeScopeTracker)base.DeepCopy;
        }
    }

    public void PushTypeScope(string name, System.Collections.Generic.IReadOnlyList<string> templateParameters,
        TypeScopeKind kind, System.Collections.Generic.IReadOnlyList<TypeNameText> baseTypes, bool firstFlag, bool secondFlag)
    {
        // Pushing the name already on top is ignored, so the same scope is not nested twice.
        if (TypeStack.Count > 0 && TypeStack.Peek().Name == name)
        {
            return;
        }

        TypeStack.Push(new ScopeEntry(name, templateParameters, kind, baseTypes, firstFlag, secondFlag));
        UpdateTypeNames();
        UpdateQualifiedNames();
    }
    public System.Collections.Generic.IReadOnlyList<IndexerInfo> CurrentTypeMembers
    {
        get
        {
            if (TypeStack.Count > 0)
            {
                return ((ScopeEntry)TypeStack.Peek()).Members;
            }
            return null;
        }
    }

    public bool CurrentTypeHasName(string name)
    {
        return TypeStack.Count > 0 && ((ScopeEntry)TypeStack.Peek()).Names.Contains(name);
    }

    public void AddNameToCurrentType(string name)
    {
        if (TypeStack.Count > 0)
        {
            ((ScopeEntry)TypeStack.Peek()).Names.Add(name);
        }
    }

    /// <summary>
    /// Starts as an empty tracker and is replaced only by RestoreFromStack.
    /// </summary>
    public static TypeScopeTracker CurrentInstance { get; private set; } = new TypeScopeTracker();

    private sealed class ScopeEntry : ContextTracker.ClassTypeEntry
    {
        public System.Collections.Generic.IReadOnlyList<IndexerInfo> Members { get; private set; }
        public System.Collections.Generic.HashSet<string> Names { get; private set; } = new();
        public System.Collections.Generic.List<ScopeMemberName> Items { get; private set; } = [];

        public ScopeEntry(string name, System.Collections.Generic.IReadOnlyList<string> templateParameters,
            TypeScopeKind kind, System.Collections.Generic.IReadOnlyList<TypeNameText> baseTypes, bool firstFlag, bool secondFlag) :
            base(name, templateParameters, kind, firstFlag, secondFlag, baseTypes)
        {
            // The lookup uses the template parameter count, or 0 when there are none; Members
            // stays null when the type is not registered.
            RegisteredTypeInfo typeInfo = DeclarationRegistry.CurrentInstance.FindDeclaredType(name,
                templateParameters?.Count ?? 0);
            if (typeInfo != null)
            {
                Members = typeInfo._g1578;
            }
        }

        public new ScopeEntry DeepCopy
        {
            get
            {
                // Members and Names are replaced with copies here, while Items is left as
                // base.DeepCopy produced it.
                ScopeEntry copy = (ScopeEntry)base.DeepCopy;
                copy.Members = CollectionCopies.DeepCopy<IndexerInfo>(Members, null);
                copy.Names = CollectionCopies.DeepCopy<string>(Names, null);
                return copy;
            }
        }
    }
}
