/*
 * Keeps object-like and function-like macro definitions and expands them in single source lines.
 * Each macro name maps to a list of definitions, and each definition carries a preprocessor
 * conditional level and an active flag. The Add methods record definitions. On a redefinition, a
 * single active earlier definition is deactivated; otherwise the name is marked conditional, or
 * dropped entirely when removeIfRedefined is set. The Deactivate methods switch off definitions
 * made at a given level. The Replace methods expand a name only when it has exactly one stored
 * definition or exactly one active one, and otherwise record a conversion error. Function macro
 * expansion handles argument substitution, #, #@, ## and __VA_ARGS__.
 */
using global::System;
using global::System.Collections.Generic;
using global::System.Text;
using global::System.Text.RegularExpressions;

public sealed class MacroReplacer
{
    /// <summary>
    /// All function macro definitions seen for a name, kept even after deactivation, so one name
    /// can hold one entry per conditional branch.
    /// </summary>
    private readonly Dictionary<string, List<FunctionMacro>> functionMacros = new Dictionary<string, List<FunctionMacro>>();
    private readonly Dictionary<string, List<ObjectMacro>> objectMacros = new Dictionary<string, List<ObjectMacro>>();
    /// <summary>
    /// Names defined more than once without exactly one active predecessor, or first defined at a
    /// conditional level above 0 when ignoreConditional is false.
    /// </summary>
    private readonly HashSet<string> conditionalMacros = new HashSet<string>();

    /// <summary>
    /// Lets callers ask whether a macro name has a definition that depends on a preprocessor
    /// conditional.
    /// </summary>
    internal bool IsConditionalMacro(string macroName)
    {
        return conditionalMacros.Contains(macroName);
    }

    /// <summary>
    /// Succeeds only when exactly one definition is active: for [active, inactive, active] it
    /// returns false on reaching the second active entry, and for no active entries it returns
    /// false with null.
    /// </summary>
    private bool TryGetSingleActiveFunctionMacro(List<FunctionMacro> macros, out FunctionMacro activeMacro)
    {
        activeMacro = null;

        foreach (FunctionMacro e in macros)
        {
            if (e.IsActive)
            {
                if (activeMacro == null)
                {
                    activeMacro = e;
                }
                else
                {
                    activeMacro = null;
                    return false;
                }
            }
        }

        return (activeMacro != null);
    }

    /// <summary>
    /// Same single-active rule as TryGetSingleActiveFunctionMacro, applied to object macros.
    /// </summary>
    private bool TryGetSingleActiveObjectMacro(List<ObjectMacro> macros, out ObjectMacro activeMacro)
    {
        activeMacro = null;

        foreach (ObjectMacro e in macros)
        {
            if (e.IsActive)
            {
                if (activeMacro == null)
                {
                    activeMacro = e;
                }
                else
                {
                    activeMacro = null;
                    return false;
                }
            }
        }

        return (activeMacro != null);
    }

    /// <summary>
    /// Marks every object macro defined at exactly this conditional level inactive; the entries
    /// stay in their lists, so a redefinition check can still see them.
    /// </summary>
    public void DeactivateObjectMacros(int conditionalLevel)
    {
        foreach (string mKey in objectMacros.Keys)
        {
            foreach (ObjectMacro m in objectMacros[mKey])
            {
                if (m.ConditionalLevel == conditionalLevel)
                {
                    m.Deactivate();
                }
            }
        }
    }

    /// <summary>
    /// Marks every function macro defined at exactly this conditional level inactive, leaving the
    /// entries stored.
    /// </summary>
    public void DeactivateFunctionMacros(int conditionalLevel)
    {
        foreach (string mKey in functionMacros.Keys)
        {
            foreach (FunctionMacro m in functionMacros[mKey])
            {
                if (m.ConditionalLevel == conditionalLevel)
                {
                    m.Deactivate();
                }
            }
        }
    }

    /// <summary>
    /// Appends a new definition unless an identical active one already exists at level -1 or at the
    /// same level, or unless removeIfRedefined discards the name. In both of those cases nothing is
    /// added.
    /// </summary>
    public void AddObjectMacro(string macroName, string replacement, bool removeIfRedefined, int conditionalLevel, bool flagSelfReferences, bool ignoreConditional)
    {
        if (objectMacros.ContainsKey(macroName))
        {
            // With exactly one active predecessor, the new definition simply supersedes it.
            if (TryGetSingleActiveObjectMacro(objectMacros[macroName], out ObjectMacro existingInformation))
            {
                existingInformation.Deactivate();
            }
            else
            {
                foreach (ObjectMacro info in objectMacros[macroName])
                {
                    if (info.IsActive)
                    {
                        // Level -1 acts as a wildcard that matches any conditional level when
                        // looking for an identical definition.
                        if (info.ConditionalLevel == -1 || info.ConditionalLevel == conditionalLevel)
                        {
                            if (info.Replacement == replacement)
                            {
                                return;
                            }
                        }
                    }
                }

                // Removes every stored definition of the name, and the new one is not added
                // either.
                if (removeIfRedefined)
                {
                    objectMacros.Remove(macroName);
                    return;
                }
                else if (!conditionalMacros.Contains(macroName))
                {
                    conditionalMacros.Add(macroName);
                }
            }
        }
        else
        {
            objectMacros.Add(macroName, new List<ObjectMacro>());

            if (conditionalLevel > 0 && !ignoreConditional && !conditionalMacros.Contains(macroName))
            {
                conditionalMacros.Add(macroName);
            }
        }

        if (flagSelfReferences) // needed to maintain a macro to function when translating function macros because replacing a parameter name that collides with a macro
        {
            // For macro X with replacement "X + 1", the stored text becomes "XDorbevoTempFlag_ +
            // 1", so identifier searches for X no longer find X inside its own expansion.
            replacement = CodeAnalysisHelper.ReplaceIdentifier(replacement, macroName, macroName + "DorbevoTempFlag_", true, true);
        }

        objectMacros[macroName].Add(new ObjectMacro(replacement, conditionalLevel));
    }

    /// <summary>
    /// Follows the same redefinition rules as AddObjectMacro, but an identical definition means the
    /// same body and the same parameter sequence.
    /// </summary>
    internal void AddFunctionMacro(string macroName, IReadOnlyList<string> parameters, string body, bool isVariadic, bool removeIfRedefined, int conditionalLevel, bool ignoreConditional)
    {
        // Built before the checks so its body and parameters can be compared with the existing
        // active definitions.
        FunctionMacro newInformation = new FunctionMacro(parameters, body, isVariadic, conditionalLevel);

        if (functionMacros.ContainsKey(macroName))
        {
            if (TryGetSingleActiveFunctionMacro(functionMacros[macroName], out FunctionMacro existingInformation))
            {
                existingInformation.Deactivate();
            }
            else
            {
                foreach (FunctionMacro info in functionMacros[macroName])
                {
                    if (info.IsActive)
                    {
                        if (info.ConditionalLevel == -1 || info.ConditionalLevel == newInformation.ConditionalLevel)
                        {
                            if (info.Body == newInformation.Body && CollectionHelper.SequenceEquals(info.Parameters, newInformation.Parameters))
                            {
                                return;
                            }
                        }
                    }
                }

                if (removeIfRedefined)
                {
                    functionMacros.Remove(macroName);
                    return;
                }
                else if (!conditionalMacros.Contains(macroName))
                {
                    conditionalMacros.Add(macroName);
                }
            }
        }
        else
        {
            functionMacros.Add(macroName, new List<FunctionMacro>());

            if (conditionalLevel > 0 && !ignoreConditional && !conditionalMacros.Contains(macroName))
            {
                conditionalMacros.Add(macroName);
            }
        }

        functionMacros[macroName].Add(newInformation);
    }

    /// <summary>
    /// Expands each stored object macro that occurs in the line as an identifier, skipping names
    /// already in replacedMacros. A null set means no tracking. anyReplaced becomes true if any
    /// name was expanded, and each expanded name is added to a non-null set so later passes skip
    /// it.
    /// </summary>
    public void ReplaceObjectMacros(ref string line, HashSet<string> replacedMacros, out bool anyReplaced)
    {
        anyReplaced = false;

        // Computed once so that ReplaceObjectMacro rewrites only the body of a #define line, never
        // the name being defined.
        bool isDefine = CodeAnalysisHelper.MatchesAt(line, 0, "#define ", true, true);

        foreach (string macroToReplace in objectMacros.Keys)
        {
            if (replacedMacros == null || !replacedMacros.Contains(macroToReplace))
            {
                if (CodeAnalysisHelper.IndexOfIdentifier(line, macroToReplace, 0, true) > -1)
                {
                    bool replaced = false;

                    // Several definitions need exactly one active entry; with none or more than
                    // one, the line is left unchanged for this name and an error is logged.
                    if (objectMacros[macroToReplace].Count > 1)
                    {
                        if (TryGetSingleActiveObjectMacro(objectMacros[macroToReplace], out ObjectMacro existingInformation))
                        {
                            ReplaceObjectMacro(ref line, macroToReplace, existingInformation.Replacement, isDefine, out replaced);
                        }
                        else
                        {
                            ConversionErrors.AddError(ConversionErrorType.DefineMacroDefinedInPreprocessorConditionalAndCannotBeReplaced, macroToReplace);
                        }
                    }
                    else if (objectMacros[macroToReplace].Count > 0)
                    {
                        ReplaceObjectMacro(ref line, macroToReplace, objectMacros[macroToReplace][0].Replacement, isDefine, out replaced);
                    }

                    if (replaced)
                    {
                        anyReplaced = true;

                        if (replacedMacros != null)
                        {
                            replacedMacros.Add(macroToReplace);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works like ReplaceObjectMacros, but does nothing unless Options.Current.ExpandFunctionMacros
    /// is set; in that case anyReplaced stays false and the line is unchanged.
    /// </summary>
    public void ReplaceFunctionMacros(ref string line, HashSet<string> replacedMacros, out bool anyReplaced)
    {
        anyReplaced = false;

        int directiveIndex;

        // directiveIndex lets ReplaceFunctionMacro skip the macro-name position in a #define
        // header; it stays -1 for any other line.
        if (CodeAnalysisHelper.MatchesAt(line, 0, "#define ", true, true))
        {
            directiveIndex = StringHelper.IndexOfOrdinal(line, "#define "); // need correct index when searching macro names that are the same as other macro's contents that follow this macro's definition
        }
        else
        {
            directiveIndex = -1;
        }

        if (Options.Current.ExpandFunctionMacros)
        {
            foreach (string functionToReplace in functionMacros.Keys)
            {
                if (replacedMacros == null || !replacedMacros.Contains(functionToReplace))
                {
                    if (CodeAnalysisHelper.IndexOfIdentifier(line, functionToReplace, 0, true) > -1)
                    {
                        bool replaced = false;

                        if (functionMacros[functionToReplace].Count > 1)
                        {
                            if (TryGetSingleActiveFunctionMacro(functionMacros[functionToReplace], out FunctionMacro existingInformation))
                            {
                                ReplaceFunctionMacro(ref line, functionToReplace, existingInformation, directiveIndex, out replaced);
                            }
                            else
                            {
                                ConversionErrors.AddError(ConversionErrorType.DefineMacroDefinedInPreprocessorConditionalAndCannotBeReplaced, functionToReplace);
                            }
                        }
                        else if (functionMacros[functionToReplace].Count > 0)
                        {
                            ReplaceFunctionMacro(ref line, functionToReplace, functionMacros[functionToReplace][0], directiveIndex, out replaced);
                        }

                        if (replaced)
                        {
                            anyReplaced = true;

                            if (replacedMacros != null)
                            {
                                replacedMacros.Add(functionToReplace);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// On a #define line, only the text after the defined name is searched. The line is rebuilt
    /// with its original indentation and single spaces, so "  #define B A*2" with A mapped to 3
    /// becomes "  #define B 3*2". On any other line, all occurrences are replaced. replaced is set
    /// only when the line was rewritten.
    /// </summary>
    private void ReplaceObjectMacro(ref string line, string macroName, string replacement, bool isDefine, out bool replaced)
    {
        replaced = false;

        if (CodeAnalysisHelper.IndexOfIdentifier(line, macroName, 0, true) > -1)
        {
            if (isDefine)
            {
                int defineKeywordIndex = StringHelper.IndexOfOrdinal(line, "#define ");
                string subDirectiveText = line.Substring(defineKeywordIndex + "#define ".Length).Trim();
                string definedName = WordHelper.GetTokenAt(subDirectiveText, 0);
                // The defined name is the first token after "#define "; everything after it is the
                // body that may be rewritten.
                string macroContent = subDirectiveText.Substring(definedName.Length).Trim();

                if (CodeAnalysisHelper.IndexOfIdentifier(macroContent, macroName, 0, true) > -1)
                {
                    macroContent = CodeAnalysisHelper.ReplaceInCode(macroContent, macroName, replacement, true, true);
                    line = CodeAnalysisHelper.GetIndentation(line) + "#define " + definedName + " " + macroContent;
                    replaced = true;
                }
            }
            else
            {
                // Lines that already begin with "typedef " followed by the replacement text are
                // left untouched.
                if (!CodeAnalysisHelper.MatchesAt(line, 0, "typedef " + replacement, true, true))
                {
                    line = CodeAnalysisHelper.ReplaceInCode(line, macroName, replacement, true, true);
                    replaced = true;
                }
            }
        }
    }

    /// <summary>
    /// Normalizes "name (" to "name(" and then visits each "name(" occurrence. It finds the
    /// matching close parenthesis, splits the arguments and replaces the whole call with the
    /// substituted body. Calls whose argument count does not fit are left as they are. On
    /// cancellation it returns at once, keeping any expansions already made.
    /// </summary>
    private void ReplaceFunctionMacro(ref string line, string macroName, FunctionMacro macro, int directiveIndex, out bool replaced)
    {
        replaced = false;

        if (line.IndexOf('(') > -1) // if there's a space between function macro name and starting parentheses
        {
            line = CodeAnalysisHelper.ReplaceInCode(line, macroName + " (", macroName + "(", true, true);
        }

        int startingIndex = -1;

        // Each search starts one character after the last match; after a replacement that position
        // lies inside the inserted body, so a call produced by the expansion would be found again.
        while ((startingIndex = CodeAnalysisHelper.NextIndexOfIdentifier(line, macroName + "(", startingIndex + 1, true)) > -1)
        {
            if (AppCore.IsCancelled)
            {
                return;
            }

            // "#define " is 8 characters, so for a line "#define F(x) ..." with directiveIndex 0,
            // matches before index 10 are skipped, including the "F(" of the header at index 8.
            if (directiveIndex <= -1 || startingIndex >= directiveIndex + "#define ".Length + 2) // if the #define itself matches the macro being replaced and isn't the one being replaced with a function name, which is a code change we are not wanting to perform
            {
                // The match text is the name plus "(", so this index is the opening parenthesis.
                int leftParentheses = startingIndex + macroName.Length;

                int rightParentheses = BracketHelper.FindMatchingClose(line, leftParentheses);

                // An unbalanced call has no closing parenthesis and is skipped.
                if (rightParentheses > -1)
                {
                    string parameters = BracketHelper.GetTextBetween(line, leftParentheses, rightParentheses);

                    // An empty argument list with a macro that has null Parameters means the body
                    // is inserted directly.
                    if (parameters.Length == 0 && macro.Parameters == null)
                    {
                        string newContent = macro.Body;

                        NormalizeConcatenation(ref newContent);

                        // The replaced span runs from the first letter of the name through the
                        // closing parenthesis inclusive.
                        line = StringHelper.ReplaceAt(line, startingIndex, 1 + rightParentheses - startingIndex, newContent);

                        replaced = true;

                        if (CodeAnalysisHelper.NextIndexOfIdentifier(macro.Body, macroName + "(", 0, true) > -1)
                        {
                            // Example: a match at index 4 with a 10-character body gives 13, so
                            // the next search starts at 14, just past the inserted body.
                            startingIndex += newContent.Length - 1; // the body calls the macro itself: not expanded again
                        }
                    }
                    else
                    {
                        // Arguments are split on commas by CodeAnalysisHelper.SplitCode.
                        List<string> inputParameters = CodeAnalysisHelper.SplitCode(parameters, ',', false);

                        // Arity check: the counts must match exactly, or for a variadic macro the
                        // arguments may number at least the declared parameters, which include
                        // "..." itself.
                        if (inputParameters.Count == macro.Parameters.Count || (macro.IsVariadic && inputParameters.Count >= macro.Parameters.Count))
                        {
                            string newContent = macro.Body;
                            bool containsConcatOp;

                            // Only bodies that use ## are normalized here, and containsConcatOp
                            // enables the looser parameter matching next to '#'.
                            if (newContent.Contains("##"))
                            {
                                NormalizeConcatenation(ref newContent);
                                containsConcatOp = true;
                            }
                            else
                            {
                                containsConcatOp = false;
                            }

                            // Argument i is paired with parameter i; a variadic macro leaves the
                            // loop at its "..." parameter.
                            for (int i = 0; i < inputParameters.Count; i++)
                            {
                                // All remaining arguments are joined with ", " and substituted for
                                // __VA_ARGS__, so F(a, b, c) with parameters (x, ...) yields "b,
                                // c".
                                if (macro.IsVariadic && macro.Parameters[i] == "...")
                                {
                                    string variadicArgs = "";

                                    for (int j = i; j < inputParameters.Count; j++)
                                    {
                                        if (j > i)
                                        {
                                            variadicArgs += ", ";
                                        }

                                        variadicArgs += inputParameters[j].Trim();
                                    }

                                    newContent = CodeAnalysisHelper.ReplaceIdentifier(newContent, "__VA_ARGS__", variadicArgs, false, true);
                                    break;
                                }
                                else
                                {
                                    // Removes the space in "# p" and "#@ p" so the checks below
                                    // see '#' or "#@" directly before the parameter name.
                                    newContent = CodeAnalysisHelper.ReplaceTextInCode(newContent, "# " + macro.Parameters[i], "#" + macro.Parameters[i], true, true);
                                    newContent = CodeAnalysisHelper.ReplaceTextInCode(newContent, "#@ " + macro.Parameters[i], "#@" + macro.Parameters[i], true, true);
                                    // Markers are swapped for arguments only after every parameter
                                    // is done. With parameters (a, b), the body "a+b" and the call
                                    // F(b, 1), direct substitution would give "1+1"; the markers
                                    // give "b+1".
                                    string argument = "\u0001" + i + "\u0001"; // no parameter name can be found in it
                                    int parameterIndex = -1;

                                    while ((parameterIndex = CodeAnalysisHelper.NextIndexOfCode(newContent, macro.Parameters[i], parameterIndex + 1, true)) > -1)
                                    {
                                        if (AppCore.IsCancelled)
                                        {
                                            return;
                                        }

                                        // A single '#' stringizes: "#x" becomes a quoted marker,
                                        // so argument foo ends up as "\"foo\"". A '#' that is part
                                        // of "##" is left for token pasting.
                                        if (parameterIndex > 0 && newContent[parameterIndex - 1] == '#')
                                        {
                                            if (parameterIndex < 2 || newContent[parameterIndex - 2] != '#')
                                            {
                                                newContent = StringHelper.ReplaceAt(newContent, parameterIndex - 1, 1 + macro.Parameters[i].Length, "\"" + argument + "\"");
                                                continue;
                                            }
                                        }

                                        // "#@x" becomes the marker in single quotes, turning the
                                        // argument into a character literal.
                                        if (parameterIndex > 1 && newContent[parameterIndex - 1] == '@' && newContent[parameterIndex - 2] == '#')
                                        {
                                            newContent = StringHelper.ReplaceAt(newContent, parameterIndex - 2, 2 + macro.Parameters[i].Length, "'" + argument + "'");
                                        }
                                        else
                                        {
                                            if (containsConcatOp)
                                            {
                                                // A parameter touching '#' on either side is an
                                                // operand of ##, so it is replaced without the
                                                // standalone-identifier test.
                                                if ((parameterIndex + macro.Parameters[i].Length < newContent.Length && newContent[parameterIndex + macro.Parameters[i].Length] == '#') || (parameterIndex > 0 && newContent[parameterIndex - 1] == '#'))
                                                {
                                                    newContent = StringHelper.ReplaceAt(newContent, parameterIndex, macro.Parameters[i].Length, argument);
                                                    parameterIndex += argument.Length;
                                                    continue; // don't search further down within the text that was just inserted
                                                }
                                            }

                                            // Otherwise only whole identifiers are replaced, so
                                            // parameter x is not touched inside "max".
                                            if (CodeAnalysisHelper.IsStandaloneIdentifier(newContent, macro.Parameters[i], parameterIndex, macro.Parameters[i].Length))
                                            {
                                                newContent = StringHelper.ReplaceAt(newContent, parameterIndex, macro.Parameters[i].Length, argument);
                                                parameterIndex += argument.Length;
                                                // skip forward in search based on new length
                                                // don't search further down within the text that was just inserted
                                            }
                                        }
                                    }
                                }
                            }

                            for (int i = 0; i < inputParameters.Count; i++)
                            {
                                // Each marker becomes its trimmed argument text; markers for
                                // indices never inserted, such as those after "...", match
                                // nothing.
                                newContent = newContent.Replace("\u0001" + i + "\u0001", inputParameters[i].Trim());
                            }

                            // An empty body makes the call disappear from the line entirely.
                            if (newContent.Length > 0)
                            {
                                line = StringHelper.ReplaceAt(line, startingIndex, 1 + rightParentheses - startingIndex, newContent);
                            }
                            else
                            {
                                line = line.Remove(startingIndex, 1 + rightParentheses - startingIndex);
                            }

                            replaced = true;

                            // Applies the same skip-ahead as the parameterless branch when the
                            // body calls the macro itself.
                            if (CodeAnalysisHelper.NextIndexOfIdentifier(macro.Body, macroName + "(", 0, true) > -1)
                            {
                                startingIndex += newContent.Length - 1; // the body calls the macro itself: not expanded again
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes whitespace around every ## outside what NextIndexOfCode skips: "a ## b" becomes
    /// "a##b", and a ## at the very end is dropped with the whitespace before it, so "a ##" becomes
    /// "a". The search resumes two characters past the operator.
    /// </summary>
    private void NormalizeConcatenation(ref string content)
    {
        int concatOpIndex = -2;

        while ((concatOpIndex = CodeAnalysisHelper.NextIndexOfCode(content, "##", concatOpIndex + 2, true)) > -1)
        {
            if (concatOpIndex + "##".Length < content.Length)
            {
                content = content.Substring(0, concatOpIndex).TrimEnd() + "##" + content.Substring(concatOpIndex + "##".Length).TrimStart();
            }
            else // if last thing replacing macro with
            {
                content = content.Substring(0, concatOpIndex).TrimEnd(); // trailing concatenation operators after macro replacement seems to cause errors
            }
        }
    }

    /// <summary>
    /// One function macro definition. Parameters is null for a definition without a parameter list.
    /// IsActive starts true and can only be cleared by Deactivate.
    /// </summary>
    private sealed class FunctionMacro
    {
        public IReadOnlyList<string> Parameters { get; }
        public string Body { get; }
        public bool IsVariadic { get; }
        public int ConditionalLevel { get; }
        public bool IsActive { get; private set; }

        public FunctionMacro(IReadOnlyList<string> parameters, string body, bool isVariadic, int conditionalLevel)
        {
            Parameters = parameters;
            Body = body;
            IsVariadic = isVariadic;
            ConditionalLevel = conditionalLevel;
            IsActive = true;
        }

        public void Deactivate()
        {
            IsActive = false;
        }
    }

    /// <summary>
    /// One object macro definition with its replacement text; once deactivated it stays inactive.
    /// </summary>
    private sealed class ObjectMacro
    {
        public string Replacement { get; }
        public int ConditionalLevel { get; }
        public bool IsActive { get; private set; }

        public ObjectMacro(string replacement, int conditionalLevel)
        {
            Replacement = replacement;
            ConditionalLevel = conditionalLevel;
            IsActive = true;
        }

        public void Deactivate()
        {
            IsActive = false;
        }
    }
}
