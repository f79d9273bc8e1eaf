/// <summary>
/// Records C++ enum members and rewrites source lines so that references to them take the dotted
/// EnumName.Member form, with the namespace added where one applies. AddEnumMember fills a shared
/// static dictionary from member name to the enums declaring it, and Clear empties it. Entries must
/// be added before QualifyEnumMembers runs. QualifyEnumMembers scans a line for each known member
/// name and skips names registered as locals. It asks FindEntry which enum is meant, then rewrites
/// the line through a series of token replacements. FindEntry tries the current scope first, then
/// the written qualifier or its using directives, then global or current-namespace enums.
/// </summary>
internal static class PythonEnumResolver
{
    public static void Clear()
    {
        enumEntriesByMember.Clear();
    }

    public static void AddEnumMember(string enumName, string memberName, string namespaceName)
    {
        // A member name shared by several enums keeps one entry per enum and namespace pair, and
        // an exact repeat of a pair is ignored.
        if (enumEntriesByMember.ContainsKey(memberName))
        {
            foreach (EnumEntry entry in enumEntriesByMember[memberName])
            {
                if (entry.Matches(enumName, namespaceName))
                return;
            }
        }
        else
        {
            enumEntriesByMember.Add(memberName, new System.Collections.Generic.List<EnumEntry>());
        }

        enumEntriesByMember[memberName].Add(new EnumEntry(enumName, namespaceName));
    }

    public static void QualifyEnumMembers(ref string line, string currentNamespace, string currentTypeName)
    {
        foreach (string memberName in enumEntriesByMember.Keys)
        {
            // Only the first match of a member name decides whether the line is rewritten; the
            // replacements below then act on the whole line.
            int index = CodeTextScanning.IndexOfInCode(line, memberName, 0, true);
            if (index != -1)
            {
                string qualifier;
                int qualifierEnd;

                // With a qualifier such as ns::Red, the qualifier text is read back, and a
                // registered local ns.Red means the name is not an enum reference.
                if (IdentifierScanner.HasQualifierBefore(line, index, out qualifierEnd))
                {
                    qualifier = IdentifierScanner.ReadQualifiedIdentifierBefore(line, qualifierEnd - 1);
                    if (DeclarationRegistry.CurrentInstance.IsRegisteredLocal(qualifier + "." + memberName))
                    continue;
                }
                else
                {
                    qualifier = "";
                    if (DeclarationRegistry.CurrentInstance.IsRegisteredLocal(memberName))
                    continue;
                }

                EnumEntry entry;
                bool foundViaUsing;

                entry = FindEntry(memberName, TypeScopeTracker.CurrentInstance.TypeFullName, currentNamespace, qualifier, out foundViaUsing);
                // Members of the type currently being converted are left as written.
                if (entry != null && entry.EnumName != currentTypeName)
                {
                    line = CodeTextScanning.ReplaceToken(line, memberName, entry.EnumName + "." + memberName, true, true);
                    // This undoes the qualification where the name is followed by "(", so a call
                    // such as Red( stays a call.
                    line = CodeTextScanning.ReplaceToken(line, entry.EnumName + "." + memberName + "(", memberName + "(", true, true);

                    // In C++ to Java mode, a line starting with case keeps the bare member name,
                    // because Java case labels on an enum switch take unqualified constants.
                    if (ConverterLanguages.IsCppToJava && CodeTextScanning.HasTokenAt(line, 0, CppKeywordNames.CaseWord, true, true))
                    line = CodeTextScanning.ReplaceToken(line, entry.EnumName + "." + memberName, memberName, false, true);

                    // For a namespaced enum, ns::Red becomes ns.Color.Red. When the match came
                    // through a using directive, the qualifier actually written is the part
                    // replaced.
                    if (entry.NamespaceName.Length > 0)
                    {
                        if (foundViaUsing)
                        {
                            line = CodeTextScanning.ReplaceToken(line, qualifier + "::" + memberName, entry.NamespaceName + "." + entry.EnumName + "." + memberName, true, true);
                        }
                        else
                        {
                            line = CodeTextScanning.ReplaceToken(line, entry.NamespaceName + "::" + memberName, entry.NamespaceName + "." + entry.EnumName + "." + memberName, true, true);
                        }
                        line = CodeTextScanning.ReplaceToken(line, entry.NamespaceName + "." + entry.EnumName + "." + memberName + "(", entry.NamespaceName + "." + memberName + "(", true, true);
                    }

                    // The explicit C++ form EnumName::Member has its scope operator turned into a
                    // dot.
                    line = CodeTextScanning.ReplaceOutsideLiterals(line, entry.EnumName + "::" + memberName, entry.EnumName + "." + memberName, true, true);
                }
            }
        }
    }

    private static EnumEntry FindEntry(string memberName, string scopeName, string namespaceName, string qualifier, out bool foundViaUsing)
    {
        foundViaUsing = false;

        // For example, namespace gfx and scope Canvas give gfx.Canvas, which matches an enum
        // recorded under that nested scope.
        string qualifiedScope;
        if (namespaceName.Length > 0)
        qualifiedScope = namespaceName + "." + scopeName;
        else
        qualifiedScope = scopeName;

        foreach (EnumEntry entry in enumEntriesByMember[memberName])
        {
            if (entry.NamespaceName == qualifiedScope)
            return entry;

            // A written qualifier counts only for namespaced entries. It matches directly, or
            // through the using directives of a declared type with that name.
            if (entry.NamespaceName.Length > 0 && qualifier.Length > 0)
            {
                if (entry.NamespaceName == qualifier)
                return entry;

                RegisteredTypeInfo typeInfo;
                if (DeclarationRegistry.CurrentInstance.TryGetDeclaredType(qualifier, out typeInfo))
                {
                    System.Collections.Generic.IReadOnlyList<TypeNameText> usings = typeInfo.ScopeUsingDirectives;
                    if (usings != null)
                    {
                        foreach (TypeNameText usingDirective in usings)
                        {
                            //A partial namespace may be included in a using heading
                            if (entry.NamespaceName == usingDirective.FullText || entry.NamespaceName == usingDirective.NameWithoutArguments || entry.NamespaceName == usingDirective.LastName)
                            {
                                foundViaUsing = true;
                                return entry;
                            }
                        }
                    }
                }
            }
        }

        // In this fallback, list order is insertion order, so the earliest-added global or
        // current-namespace entry wins.
        foreach (EnumEntry entry in enumEntriesByMember[memberName])
        {
            if (entry.NamespaceName.Length == 0 || entry.NamespaceName == namespaceName)
            return entry;
        }

        return null;
    }

    /// <summary>
    /// This is shared static state that lives across calls until Clear is called.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<EnumEntry>> enumEntriesByMember = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<EnumEntry>>();

    /// <summary>
    /// Holds an immutable enum name and namespace pair. An empty namespace marks an enum outside
    /// any namespace.
    /// </summary>
    private sealed class EnumEntry
    {
        public string EnumName
        {
            get;
        }

        public string NamespaceName
        {
            get;
        }

        public EnumEntry(string enumName, string namespaceName)
        {
            EnumName = enumName;
            NamespaceName = namespaceName;
        }

        public bool Matches(string enumName, string namespaceName)
        {return (EnumName == enumName && NamespaceName == namespaceName);}
    }
}
