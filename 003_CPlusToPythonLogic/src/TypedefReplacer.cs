/*
 * Records typedef definitions under the name they introduce and rewrites later lines by putting
 * the aliased type text in place of that name. Each definition is tagged with a conditional level,
 * a namespace and three scope numbers. AddTypedef first expands earlier typedefs inside the new
 * definition and then stores it. ReplaceTypedefs picks the definition for the current scope and
 * hands the line to TypedefDefinition.Apply. RemoveOutOfScopeTypedefs and DeactivateTypedefs prune
 * or disable definitions by scope numbers and by conditional level. MacroDefinitionBase, in the
 * same file, holds a macro's name, parameters and ordered token list.
 */
using global::System;
using global::System.Collections.Generic;
using global::System.Linq;
using global::System.Text;

public sealed class TypedefReplacer
{
    /// <summary>
    /// Keyed by the introduced name, which keeps any array suffix, so a key can look like "Arr[4]".
    /// </summary>
    private Dictionary<string, List<TypedefDefinition>> typedefs = new Dictionary<string, List<TypedefDefinition>>();
    /// <summary>
    /// Names are also added here when an existing typedef name is redefined without
    /// removeIfRedefined.
    /// </summary>
    private HashSet<string> conditionalTypedefs = new HashSet<string>(); // only typedefs defined immediately inside preprocessor conditionals are added to this list

    /// <summary>
    /// Succeeds only when exactly one active definition has the same outer, middle and inner scope
    /// numbers as the current position; zero or several give false.
    /// </summary>
    private bool TryGetMatchingTypedef(List<TypedefDefinition> definitions, int outerScope, int middleScope, int innerScope, out TypedefDefinition match)
    {
        match = null;

        foreach (TypedefDefinition m in definitions)
        {
            if (m.Matches(outerScope, middleScope, innerScope))
            {
                if (match == null)
                {
                    match = m;
                }
                else
                {
                    match = null;
                    return false;
                }
            }
        }

        return (match != null);
    }

    /// <summary>
    /// RemoveAt followed by i-- keeps the index on the element that slid into place. An emptied
    /// name leaves conditionalTypedefs but stays as a key with an empty list, which ReplaceTypedefs
    /// skips.
    /// </summary>
    internal void RemoveOutOfScopeTypedefs(int outerScope, int middleScope, int innerScope)
    {
        foreach (string typedefToReplace in typedefs.Keys)
        {
            for (int i = 0; i < typedefs[typedefToReplace].Count; i++)
            {
                if (typedefs[typedefToReplace][i].IsOutOfScope(outerScope, middleScope, innerScope))
                {
                    typedefs[typedefToReplace].RemoveAt(i);
                    i--;

                    if (typedefs[typedefToReplace].Count == 0)
                    {
                        if (conditionalTypedefs.Contains(typedefToReplace))
                        {
                            conditionalTypedefs.Remove(typedefToReplace);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each definition compares the level with its own and deactivates itself only on an exact
    /// match.
    /// </summary>
    internal void DeactivateTypedefs(int conditionalLevel)
    {
        foreach (string typedefToReplace in typedefs.Keys)
        {
            foreach (TypedefDefinition m in typedefs[typedefToReplace])
            {
                m.Deactivate(conditionalLevel);
            }
        }
    }

    /// <summary>
    /// For each stored name found in the line, applies its definition. With several definitions,
    /// exactly one must match the current scope numbers, or an error is logged and the line is left
    /// as it was for that name.
    /// </summary>
    internal void ReplaceTypedefs(ref string line, bool isDefinition, string currentNamespace, int outerScope, int middleScope, int innerScope)
    {
        foreach (string typedefToReplace in typedefs.Keys)
        {
            string withoutBrackets;

            // An array key such as "buf[16]" is searched as "buf", since uses of the name do not
            // carry the brackets.
            if (typedefToReplace.EndsWith(']'))
            {
                int leftBracketIndex = BracketHelper.FindMatchingOpen(typedefToReplace, typedefToReplace.Length - 1);

                // Without a matching '[' the whole key is used as the search text.
                if (leftBracketIndex > -1)
                {
                    withoutBrackets = typedefToReplace.Substring(0, leftBracketIndex).TrimEnd();
                }
                else
                {
                    withoutBrackets = typedefToReplace;
                }
            }
            else
            {
                withoutBrackets = typedefToReplace;
            }

            if (CodeAnalysisHelper.IndexOfIdentifier(line, withoutBrackets, 0, true) > -1)
            {
                if (typedefs[typedefToReplace].Count > 1)
                {
                    if (TryGetMatchingTypedef(typedefs[typedefToReplace], outerScope, middleScope, innerScope, out TypedefDefinition matchingTypedef)) // use closest typedef to the area of code being evaluated, such as within a function if it has been redefined or typedef redefined in nested preprocessor conditional structures
                    {
                        matchingTypedef.Apply(ref line, typedefToReplace, currentNamespace);
                    }
                    else
                    {
                        ConversionErrors.AddError(ConversionErrorType.TypedefDefinedInMultiplePreprocessorConditionalsAndCannotBeReplaced, typedefToReplace);
                    }
                }
                else if (typedefs[typedefToReplace].Count > 0)
                {
                    typedefs[typedefToReplace][0].Apply(ref line, typedefToReplace, currentNamespace);
                }
            }
        }
    }

    /// <summary>
    /// Parses a typedef line and stores the new name with its aliased text. Example: with "typedef
    /// unsigned int UINT;" already stored, "typedef UINT* PUINT;" gives the definition "unsigned
    /// int*" for PUINT. A line with no recognizable name, or one whose definition equals its own
    /// name, adds nothing.
    /// </summary>
    internal void AddTypedef(string line, string namespaceName, out bool redefined, bool removeIfRedefined, int conditionalLevel, int outerScope, int middleScope, int innerScope)
    {
        redefined = false;

        // The trailing semicolon and spaces are removed so the introduced name is the last token
        // on the line.
        line = line.TrimEnd(';').TrimEnd();

        string equivalentName = TypedefHelper.GetTypedefName(line);

        if (equivalentName.Length == 0)
        {
            return;
        }

        // The last occurrence is used, since the introduced name ends the declaration.
        int equivalentNameIndex = StringHelper.LastIndexOfOrdinal(line, equivalentName);

        string definitionWithoutEquivalentName = line;

        // The new name is hidden behind a placeholder while earlier typedefs are expanded, so it
        // cannot itself be rewritten.
        definitionWithoutEquivalentName = StringHelper.ReplaceAt(definitionWithoutEquivalentName, equivalentNameIndex, equivalentName.Length, "PlaceholderFooTemp");

        ReplaceTypedefs(ref definitionWithoutEquivalentName, true, namespaceName, outerScope, middleScope, innerScope); // replace earlier typedefs used within this definition

        line = definitionWithoutEquivalentName.Replace("PlaceholderFooTemp", equivalentName);

        // The expansion may have shifted text, so the name and its position are read again from
        // the rewritten line.
        equivalentName = TypedefHelper.GetTypedefName(line);
        equivalentNameIndex = StringHelper.LastIndexOfOrdinal(line, equivalentName);

        int typedefKeywordIndex = StringHelper.IndexOfOrdinal(line, "typedef") + "typedef".Length;

        // The definition is the text between the "typedef" keyword and the introduced name.
        string definition = line.Substring(typedefKeywordIndex, equivalentNameIndex - typedefKeywordIndex).Trim();

        // "typedef T T;" would map a name to itself and is ignored.
        if (definition == equivalentName)
        {
            return;
        }

        // A name like "(*p)[3]" loses its ')' and '(' and leading '*', '&' and spaces: the ')' at
        // index 3 is removed first, then index 0, giving "p[3]".
        if (equivalentName.StartsWith('(') && equivalentName.EndsWith(']'))
        {
            int throwaway = BracketHelper.FindMatchingClose(equivalentName, 0);

            if (throwaway > -1)
            {
                equivalentName = equivalentName.Remove(throwaway, 1).Remove(0, 1).TrimStart('*', '&', ' ');
            }
        }

        // Occurrences of the name inside its own definition get a suffix, so applying the
        // definition cannot reintroduce a match for the same name.
        definition = CodeAnalysisHelper.ReplaceIdentifier(definition, equivalentName, equivalentName + "DorbevoTempFlag_", true, true);

        // Earlier definitions are not deactivated here; several definitions are told apart later
        // by their scope numbers in TryGetMatchingTypedef.
        if (typedefs.ContainsKey(equivalentName))
        {
            redefined = true;

            if (removeIfRedefined)
            {
                typedefs.Remove(equivalentName);
                return;
            }
            else if (!conditionalTypedefs.Contains(equivalentName))
            {
                conditionalTypedefs.Add(equivalentName);
            }
        }
        else
        {
            typedefs.Add(equivalentName, new List<TypedefDefinition>());

            if (conditionalLevel > 0 && !conditionalTypedefs.Contains(equivalentName))
            {
                conditionalTypedefs.Add(equivalentName);
            }
        }

        typedefs[equivalentName].Add(new TypedefDefinition(definition, conditionalLevel, namespaceName, outerScope, middleScope, innerScope));
    }

    /// <summary>
    /// Returns true for lines starting with "typedef " that TryConvertTypedef converts, that
    /// IsSpecialTypedef recognizes, or that end with ';'. handledSeparately is true only for the
    /// first two. A plain typedef inside a conditional whose name is already conditional emits an
    /// error and a commented-out copy to outputLines. Typedef lines without ';' return false.
    /// </summary>
    internal bool IsTypedef(ref string line, List<string> outputLines, bool insideConditional, out bool handledSeparately)
    {
        handledSeparately = false;

        if (CodeAnalysisHelper.MatchesAt(line, 0, "typedef ", true, true))
        {
            if (TypedefHelper.TryConvertTypedef(ref line))
            {
                handledSeparately = true;
                return true;
            }
            else if (TypedefHelper.IsSpecialTypedef(line))
            {
                handledSeparately = true;
                return true;
            }
            else if (line.EndsWith(';'))
            {
                string equivalentName = TypedefHelper.GetTypedefName(line);

                if (equivalentName.Length > 0)
                {
                    if (insideConditional && conditionalTypedefs != null && conditionalTypedefs.Contains(equivalentName))
                    {
                        ConversionErrors.AddError(ConversionErrorType.TypedefsDefinedInConditionalsCanOnlyBeReplacedWithinConditionalScope);
                        ConversionErrors.AppendErrors(outputLines);
                        outputLines.Add(CodeFormatter.CommentOut(line));
                    }
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// One stored typedef: the aliased text plus the conditional level, namespace and scope numbers
    /// that were current when it was added.
    /// </summary>
    private sealed class TypedefDefinition
    {
        private readonly string definition;
        private readonly int conditionalLevel;
        private readonly string namespaceName;
        private readonly int outerScope;
        private readonly int middleScope;
        private readonly int innerScope;
        private bool isActive;

        public TypedefDefinition(string definition, int conditionalLevel, string namespaceName, int outerScope, int middleScope, int innerScope)
        {
            this.definition = definition;
            this.conditionalLevel = conditionalLevel;
            isActive = true;
            this.namespaceName = namespaceName;
            this.outerScope = outerScope;
            this.middleScope = middleScope;
            this.innerScope = innerScope;
        }

        public void Deactivate(int level)
        {
            if (conditionalLevel == level)
            {
                isActive = false;
            }
        }

        /// <summary>
        /// Only the innermost scope number above -1 is checked. A definition with inner scope 3 is
        /// out of scope at current inner scope 2 but not at 1, since both values must exceed 1.
        /// Outer scope needs a defining value above 0 and a current value of 0 or more.
        /// </summary>
        public bool IsOutOfScope(int currentOuterScope, int currentMiddleScope, int currentInnerScope)
        {
            if (innerScope > -1)
            {
                if (innerScope > 1 && currentInnerScope > 1 && currentInnerScope < innerScope)
                {
                    return true;
                }
            }
            else if (middleScope > -1)
            {
                if (middleScope > 1 && currentMiddleScope > 1 && currentMiddleScope < middleScope)
                {
                    return true;
                }
            }
            else if (outerScope > 0 && currentOuterScope > -1 && currentOuterScope < outerScope)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A match needs an active definition and identical values at all three scope levels.
        /// </summary>
        public bool Matches(int currentOuterScope, int currentMiddleScope, int currentInnerScope)
        {
            return isActive && outerScope == currentOuterScope && middleScope == currentMiddleScope && innerScope == currentInnerScope;
        }

        /// <summary>
        /// Rewrites uses of typedefName in line to the stored definition. A typedef line declaring
        /// this name and a "using name =" alias are left alone. Uses are first turned into a
        /// "PlaceholderScope::" form and then replaced with the definition.
        /// </summary>
        public void Apply(ref string line, string typedefName, string currentNamespace)
        {
            if (CodeAnalysisHelper.MatchesAt(line, 0, "typedef", true, true) && CodeAnalysisHelper.MatchesBefore(line.TrimEnd(';', ' '), line.TrimEnd(';', ' ').Length - 1, typedefName, false, true)) // disregard cases like typedef void TempFileFilter;
            {
                return;
            }

            if (StringHelper.StartsWithOrdinal(StringHelper.RemoveWhitespace(line), "using" + typedefName + "="))
            {
                return;
            }

            // Array typedef: with key "Arr[4]" and definition "int", the line "Arr x;" becomes
            // "PlaceholderScope::Arr x;", then "PlaceholderScope::Arr x[4];", and finally "int
            // x[4];".
            if (typedefName.EndsWith(']'))
            {
                int leftBracketIndex = BracketHelper.FindMatchingOpen(typedefName, typedefName.Length - 1);

                string bracketSuffix = typedefName.Substring(leftBracketIndex, typedefName.Length - leftBracketIndex);

                string namespaceToReplace = typedefName.Substring(0, leftBracketIndex).TrimEnd();

                string namespaceNamespace = "PlaceholderScope::" + namespaceToReplace;

                // Unqualified uses are rewritten only when the typedef had no namespace or was
                // defined in the current one.
                if (namespaceName.Length == 0 || namespaceName == currentNamespace)
                {
                    line = CodeAnalysisHelper.ReplaceIdentifier(line, namespaceToReplace, namespaceNamespace, true, true);
                }

                if (namespaceName.Length > 0)
                {
                    // The dot-separated namespace is joined from its last segment to its first, so
                    // for "A.B" the forms "B::name" and "B::A::name" are rewritten.
                    List<string> typedCsFilesNamespace = CodeAnalysisHelper.SplitCode(namespaceName, '.', false);

                    string fullNamespace = "";

                    for (int i = typedCsFilesNamespace.Count - 1; i >= 0; i--)
                    {
                        if (i < typedCsFilesNamespace.Count - 1)
                        {
                            fullNamespace += "::";
                        }

                        fullNamespace += typedCsFilesNamespace[i];

                        line = CodeAnalysisHelper.ReplaceIdentifier(line, fullNamespace + "::" + namespaceToReplace, namespaceNamespace, true, true);
                    }
                }

                int startingIndex = -1;

                while ((startingIndex = CodeAnalysisHelper.NextIndexOfIdentifier(line, namespaceNamespace, startingIndex + 1, true)) > -1)
                {
                    if (AppCore.IsCancelled)
                    {
                        return;
                    }

                    // The declared variable is the first identifier after the placeholder,
                    // skipping spaces, '*' and '&'.
                    string variable = WordHelper.GetIdentifierAt(line.Substring(startingIndex + namespaceNamespace.Length).TrimStart(' ', '*', '&'), 0);

                    // This is the start of that identifier, so the bracket suffix is inserted
                    // directly after the variable name.
                    int semicolonIndex = StringHelper.IndexOfOrdinal(line, variable, startingIndex + namespaceNamespace.Length);

                    line = line.Insert(semicolonIndex + variable.Length, bracketSuffix);
                    line = StringHelper.ReplaceAt(line, startingIndex, namespaceNamespace.Length, definition);
                }
            }
            else
            {
                bool wasReplaced = false;

                string nameReplacement = "PlaceholderScope::" + typedefName;

                if (namespaceName.Length == 0 || namespaceName == currentNamespace)
                {
                    // Only standalone identifiers are considered; the checks below skip the uses
                    // that are not type uses.
                    int startingIndex = -1;

                    while ((startingIndex = CodeAnalysisHelper.NextIndexOfIdentifier(line, typedefName, startingIndex + 1, true)) > -1)
                    {
                        if (AppCore.IsCancelled)
                        {
                            return;
                        }

                        if (startingIndex > 0)
                        {
                            string keyword = WordHelper.GetWordEndingAt(line.Substring(0, startingIndex).TrimEnd(), -1);

                            if (keyword.Length > 0)
                            {
                                // An elaborated form such as "struct name" refers to the tag
                                // itself and is kept.
                                if (keyword == Keywords.Struct || keyword == Keywords.Class ||
                                    keyword == Keywords.Enum || keyword == "union")
                                {
                                    continue;
                                }
                                else if (keyword == "explicit" && CodeAnalysisHelper.NextNonSpaceChar(line, startingIndex + typedefName.Length) == '(') // explicit conversion operator
                                {
                                    continue;
                                }
                            }
                            else if (CodeAnalysisHelper.NextNonSpaceChar(line, startingIndex + typedefName.Length) == '(' || CodeAnalysisHelper.PreviousNonSpaceChar(line, startingIndex - 1) == '~')
                            {
                                continue;
                            }
                        }
                        else if (CodeAnalysisHelper.NextNonSpaceChar(line, startingIndex + typedefName.Length) == '(')
                        {
                            continue;
                        }

                        // A qualified "name::name" is skipped.
                        if (!CodeAnalysisHelper.MatchesAt(line, startingIndex + typedefName.Length, "::" + typedefName, false, true))
                        {
                            line = StringHelper.ReplaceAt(line, startingIndex, typedefName.Length, nameReplacement);
                        }
                    }
                }

                if (namespaceName.Length > 0)
                {
                    List<string> typedCsFilesNamespace = CodeAnalysisHelper.SplitCode(namespaceName, '.', false);

                    string fullNamespace = "";

                    for (int i = typedCsFilesNamespace.Count - 1; i >= 0; i--)
                    {
                        if (i < typedCsFilesNamespace.Count - 1)
                        {
                            fullNamespace += "::";
                        }

                        fullNamespace += typedCsFilesNamespace[i];

                        line = CodeAnalysisHelper.ReplaceIdentifier(line, fullNamespace + "::" + typedefName, nameReplacement, true, true);
                        wasReplaced = true;
                    }
                }

                int startingIndex2 = -1;

                // Second pass: every placeholder, whether from unqualified or qualified uses,
                // becomes the definition text.
                while ((startingIndex2 = CodeAnalysisHelper.NextIndexOfIdentifier(line, nameReplacement, startingIndex2 + 1, true)) > -1)
                {
                    line = StringHelper.ReplaceAt(line, startingIndex2, nameReplacement.Length, definition);
                    wasReplaced = true;
                }

                // Example: for definition "char*", the line "char* a, b;" splits into " a" and "
                // b;" and becomes "char* a, *b;", so b keeps the pointer type.
                if (wasReplaced && definition.EndsWith('*') && CodeAnalysisHelper.MatchesAt(line, 0, definition, true, true)) // pointer typedef declaring several variables
                {
                    int index = StringHelper.IndexOfOrdinal(line, definition);
                    string tmpVars = line.Substring(index + definition.Length);

                    if (tmpVars.IndexOf('(') == -1) // ignore things like k1* x_ty1 = "foo", (*px_ty1) = &k1;
                    {
                        List<string> vars = CodeAnalysisHelper.SplitCode(tmpVars, ',', false);

                        if (vars.Count > 1)
                        {
                            string newDecl = line.Substring(0, index + definition.Length).TrimEnd() + " " + vars[0].Trim();

                            for (int i = 1; i < vars.Count; i++)
                            {
                                newDecl += ", ";
                                newDecl += "*" + vars[i].Trim();
                            }

                            line = newDecl;
                        }
                    }
                }
            }
        }
    }
}

/// <summary>
/// Base for macro definitions. It stores the name, raw text, source position and parameter list; a
/// null list gives ParameterCount 0. Tokens are kept in the order the Add methods append them.
/// </summary>
internal abstract class MacroDefinitionBase : CodeElement
{
    public string Name { get; }
    public SourcePosition Position { get; }
    public IReadOnlyList<string> Parameters { get; }
    public int ParameterCount { get; }
    public string Text { get; }

    public List<MacroToken> Tokens { get; } = new List<MacroToken>();

    protected MacroDefinitionBase(string name, string text, SourcePosition position, IReadOnlyList<string> parameters)
    {
        Name = name;
        Text = text;
        Position = position;
        Parameters = parameters;

        if (Parameters != null)
        {
            ParameterCount = Parameters.Count;
        }
        else
        {
            ParameterCount = 0;
        }
    }

    /// <summary>
    /// A linear scan using ordinal string equality; true on the first token with exactly this text.
    /// </summary>
    public bool ContainsToken(string text)
    {
        foreach (MacroToken m in Tokens)
        {
            if (m.Text == text)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Appends a regular token that is neither a string literal nor a comment, keeping its start
    /// and end offsets and its parameter and variadic flags.
    /// </summary>
    public void AddToken(string text, bool isParameter, int start, int end, bool precededByWhitespace, TokenOrigin origin, bool followedByWhitespace, bool isVariadic)
    {
        Tokens.Add(new MacroToken(text, false, false, isParameter, start, end, followedByWhitespace, precededByWhitespace, origin, isVariadic));
    }

    /// <summary>
    /// Comment tokens get offsets 0 and are never marked as parameters or variadic.
    /// </summary>
    public void AddComment(string text, bool precededByWhitespace, TokenOrigin origin, bool followedByWhitespace)
    {
        Tokens.Add(new MacroToken(text, false, true, false, 0, 0, followedByWhitespace, precededByWhitespace, origin, false));
    }

    /// <summary>
    /// String literal tokens get offsets 0 and are never marked as parameters or variadic.
    /// </summary>
    public void AddStringLiteral(string text, bool precededByWhitespace, TokenOrigin origin, bool followedByWhitespace)
    {
        Tokens.Add(new MacroToken(text, true, false, false, 0, 0, followedByWhitespace, precededByWhitespace, origin, false));
    }
}
