/// <summary>
/// Lifts static local declarations out of the lines after line i and re-emits them above line i,
/// renaming each variable to className_name. Convert comments out each moved declaration in place
/// and records the renamed names in constVariableTypes. QualifyMovedVariables can then use that
/// list to rewrite later references to the new names.
/// </summary>
internal static class StaticLocalVariableMover
{
    public static void QualifyMovedVariables(ref string line, string className, System.Collections.Generic.List<string> constVariableTypes)
    {
        // With an empty name list or class name there is nothing to rename, so the line is left
        // unchanged.
        if (constVariableTypes.Count > 0 && className.Length > 0)
            for (int constVariableTypeIndex = 0; constVariableTypeIndex < constVariableTypes.Count; constVariableTypeIndex++)
                line = CodeTextScanning.ReplaceToken(line, constVariableTypes[constVariableTypeIndex], className + "_" + constVariableTypes[constVariableTypeIndex], true, true);
    }
    /// <summary>
    /// Returns true when at least one static local was moved, in which case convertedFile has grown
    /// by the inserted lines at i and below.
    /// </summary>
    public static bool Convert(System.Collections.Generic.List<string> convertedFile, int i, bool usePrivateColon, System.Collections.Generic.List<string> constVariableTypes, string className, string accessSpecifier)
    {
        // The indentation and comment slashes of line i prefix every rebuilt declaration, so the
        // moved lines align with line i.
        string lineWithoutIndent = CodeTextScanning.IndentationWithCommentSlashes(convertedFile[i]);
        bool inAnonymousType = false;
        System.Collections.Generic.List<string> newLines = new System.Collections.Generic.List<string>();
        MethodBodyTracker noneDefState = new MethodBodyTracker();
        for (int j = i + 1; j < convertedFile.Count; j++)
        {
            string nextLine = convertedFile[j];
            if (!CodeTextScanning.HasTokenAt(nextLine, 0, CommentHandling.LineCommentStart, true, true))
            {
                string inlineComment;
                CommentHandling.ExtractEndOfLineComment(ref nextLine, out inlineComment);
                bool stop;
                // The tracker decides where the scanned body ends: a skippable line without stop
                // is passed over, and one with stop ends the scan.
                if (noneDefState.IsSkippableLine(nextLine.Trim(), out stop))
                {
                    if (!stop)
                        continue;
                    break;
                }

                DeclarationParts.RemoveAttributeSpecifiers(ref nextLine);

                bool isStatic, isVolatile;
                if (ExpressionHelper.IsVariableDefinition(nextLine, out isStatic, out isVolatile) && CodeTextScanning.HasTokenAt(nextLine, 0, CppKeywordNames.StaticWord + " ", true, true))
                {
                    convertedFile[j] = CommentHandling.ToCommentedText(convertedFile[j]);
                    ConversionProgress.InsertCommentAbove(convertedFile, j, ConversionIssueKind.StaticLocalVariableMoved);
                    // The issue comment went in above j, so j is advanced to stay on the
                    // commented-out declaration.
                    j++;
                    inAnonymousType = true;

                    // Remove "static"
                    nextLine = CodeTextScanning.ReplaceOutsideLiterals(nextLine, CppKeywordNames.StaticWord + " ", "", false, true);

                    string declType = ExpressionHelper.GetRightOperand(nextLine, -1, PrecedenceGroup.None).Trim();
                    string arrayType = declType.TrimEnd('*', ' ');

                    System.Collections.Generic.List<string> splitVars = CodeTextScanning.SplitAtTopLevel(nextLine, ',', false);
                    // Break possible comma-defined variables
                    if (splitVars.Count > 1)
                    {
                        // Extra declarators are inserted right after j in reverse order so they
                        // end up in source order. Each gets its own static prefix and is handled
                        // by a later pass of the loop. For example, "int a = 1, b;" leaves "int a
                        // = 1;" here and inserts "static int b;".
                        for (int k = splitVars.Count - 1; k > 0; k--)
                        {
                            string toInsert = CodeTextScanning.IndentationWithCommentSlashes(nextLine) + CppKeywordNames.StaticWord + " " + declType + " " + splitVars[k];
                            if (!toInsert.EndsWith(';'))
                                toInsert += ";";
                            convertedFile.Insert(j + 1, toInsert);
                        }
                        nextLine = splitVars[0].TrimEnd() + ";";
                    }

                    string variableName = Common.GetParameterNameAfterType(nextLine, arrayType, out _);

                    // The list may be null, in which case names are still renamed but not
                    // recorded.
                    if (constVariableTypes != null)
                        constVariableTypes.Add(variableName);

                    string newLine = lineWithoutIndent;

                    newLine += nextLine.Trim();
                    // With usePrivateColon the static keyword removed above is put back in front
                    // of the moved declaration.
                    if (usePrivateColon)
                        newLine = lineWithoutIndent + CppKeywordNames.StaticWord + " " + newLine.TrimStart();

                    newLine = CodeTextScanning.ReplaceToken(newLine, variableName, className + "_" + variableName, true, true);
                    newLines.Add(newLine);
                }
            }
        }

        if (inAnonymousType)
        {
            int numInserted = 0;
            for (int k = 0; k < newLines.Count; k++)
            {
                if (!TypeScopeTracker.CurrentInstance.ResetFlag)
                {
                    ConversionProgress.InsertCommentAbove(convertedFile, i + numInserted, ConversionIssueKind.StaticLocalVariable);
                    numInserted++;
                }

                // Each moved declaration is preceded by its own "private:" label.
                convertedFile.Insert(i + numInserted, "private:");
                numInserted++;
                convertedFile.Insert(i + numInserted, newLines[k]);
                numInserted++;
            }

            if (accessSpecifier.Length > 0)
            {
                convertedFile.Insert(i + numInserted, accessSpecifier + ":");
            }

            // Inserted at the same index as the access specifier, so the blank line ends up above
            // it and the specifier sits directly before line i.
            convertedFile.Insert(i + numInserted, "");
        }

        return inAnonymousType;
    }
}
