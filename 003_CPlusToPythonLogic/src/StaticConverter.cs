/*
 * Rewrites lines of C++ source as text, in place, into Java, Python or C# form: array declarations
 * and allocations, attributes, and several kinds of casts. Most methods take the line by ref and
 * loop over positions of a bracket or keyword found by CodeTextScanning, editing the string as
 * they go and stopping early when AppCore.CancelFlag is set. ArrayConversion.IsArrayVariable looks
 * at later lines of the same list and at DeclarationRegistry to decide whether a name is used as
 * an array and how many dimensions it has. CastConversion builds its list of cast type names once,
 * from the ConverterLanguages flags, so the target language must be set before that class is first
 * touched. ConverterOptions holds shared option fields.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Array handling for declarations and new-expressions, plus the check that guesses whether a
/// variable is an array and its rank.
/// </summary>
internal static class ArrayConversion
{
    /// <summary>
    /// Marker text that ConvertPointerArrays strips, together with its following "(" and matching
    /// ")", when it directly wraps a new-expression.
    /// </summary>
    public const string TempNullArrayMarker = "DorbevoTempNullArray";

    /// <summary>
    /// Repeats "[]" rank - 1 times, one pair fewer than the rank.
    /// </summary>
    public static string GetArrayBrackets(int rank)
    {
        return CodeTextScanning.RepeatText(rank - 1, "[]");
    }

    /// <summary>
    /// Keeps only '[', ']' and ',' and drops everything else, so "[3][n, 2]" becomes "[][,]". The
    /// walk runs from the end so each removal shifts only characters already visited.
    /// </summary>
    private static string ExtractBracketCharacters(string text)
    {
        string result = text;

        for (int index = result.Length - 1; index > -1; index--)
        {
            if ((result[index] is not ('[' or ']' or ',')))
            {
                result = result.Remove(index, 1);
            }
        }
        return result;
    }

    /// <summary>
    /// Cuts the bracket chain that ends at the last ']' before any '=' out of the declaration. For
    /// "int a[3][4] = x", brackets is "[][]", sizedBrackets is "[3][4]" and the declaration keeps
    /// "int a = x" before spacing is tidied. For "int a[]" sizedBrackets stays empty.
    /// </summary>
    public static void SplitArrayBrackets(ref string declaration, out string sizedBrackets, out string brackets)
    {
        // Both outputs are set first so every early return leaves them empty and the declaration
        // unchanged.
        sizedBrackets = "";
        brackets = "";
        // The '=' is searched only in code, so brackets inside the initializer are never taken as
        // the declared dimensions.
        int equalsPos = CodeTextScanning.IndexOfInCode(declaration, '=', 0);
        int lastBracket;
        if (equalsPos == -1)
        {
            lastBracket = declaration.LastIndexOf(']');
        }
        else
        {
            lastBracket = declaration.LastIndexOf(']', equalsPos);
        }
        if (lastBracket == -1)
        {
            return;
        }
        // A ']' inside parentheses or angle brackets belongs to a parameter list or template
        // argument, not to this declaration's dimensions, so nothing is removed.
        if (BracketMatching.IsInsideBracket(declaration, lastBracket, BracketShape.Round))
        {
            return;
        }
        if (BracketMatching.IsInsideBracket(declaration, lastBracket, BracketShape.Angle))
        {
            return;
        }
        int firstBracket = BracketMatching.BracketChainStart(declaration, lastBracket);
        if (firstBracket == -1)
        {
            return;
        }
        // Length covers the whole chain from the first '[' to the last ']', sizes and spaces
        // included, and is reused for the removal below.
        int length = 1 + lastBracket - firstBracket;
        string bracketText = declaration.Substring(firstBracket, length);

        brackets = ExtractBracketCharacters(bracketText);

        // Equal after whitespace is dropped means the brackets held no sizes, as in "[ ][ ]", so
        // sizedBrackets stays empty.
        if (OrdinalStringExtensions.WithoutWhitespace(bracketText) == OrdinalStringExtensions.WithoutWhitespace(brackets))
        {
            sizedBrackets = "";
        }
        else
        {
            sizedBrackets = bracketText;
        }
        declaration = declaration.Remove(firstBracket, length);
        CodeTextScanning.TidyMacroDefinitionSpacing(ref declaration);
    }

    /// <summary>
    /// Handles new-expressions with brackets: drops pointer stars before the brackets, removes the
    /// null-array marker wrapper, turns a one-dimension non-char allocation with no stars into a
    /// Python list of default values, and for starred types appends extra "[]" pairs. Only the
    /// first group of a chain is examined because groups that follow a ']' are skipped.
    /// </summary>
    public static void ConvertPointerArrays(ref string line)
    {
        int bracketStart = -1;
        while ((bracketStart = CodeTextScanning.IndexOfInCode(line, '[', bracketStart + 1)) > 0)
        {
            if (AppCore.CancelFlag)
            {
                return;
            }
            int bracketEnd = BracketMatching.ClosingBracketIndex(line, bracketStart);
            if (bracketEnd == -1)
            {
                return;
            }
            // A '[' right after a ']' is a later dimension of a chain already handled from its
            // first group.
            if (CodeTextScanning.PreviousNonSpaceCharacter(line, bracketStart - 1) != ']')
            {
                // Each '*' before the bracket is counted and removed, so "new int**[n]" becomes
                // "new int[n]" with pointerCount 2. Both bracket indexes move back by one per
                // removal to stay on the same characters.
                int pointerCount = 0;
                while (CodeTextScanning.PreviousNonSpaceCharacter(line, bracketStart - 1) == '*')
                {
                    pointerCount++;
                    int starPos = line.LastIndexOf('*', bracketStart - 1);
                    line = line.Remove(starPos, 1);
                    bracketStart = bracketStart - 1;
                    bracketEnd = bracketEnd - 1;
                }

                string typeName;
                string genericArguments;
                // For a generic type such as List<int>[n], the name is read before the '<' and the
                // whole angle-bracket text is kept separately as genericArguments.
                if (CodeTextScanning.PreviousNonSpaceCharacter(line, bracketStart - 1) == '>')
                {
                    int angleClose = line.LastIndexOf('>', bracketStart - 1);
                    int angleOpen = BracketMatching.OpeningAngleBracketIndex(line, angleClose);
                    if (angleOpen == -1)
                    {
                        return;
                    }
                    typeName = IdentifierScanner.ReadQualifiedIdentifierBefore(line, angleOpen - 1);
                    genericArguments = line.Substring(angleOpen, 1 + angleClose - angleOpen);
                }
                else
                {
                    typeName = IdentifierScanner.ReadQualifiedIdentifierBefore(line, bracketStart - 1);
                    genericArguments = "";
                }
                if (typeName.Length == 0)
                {
                    return;
                }

                // Nothing changes unless the type name is directly preceded by the new keyword and
                // a space.
                int typePos = OrdinalStringExtensions.LastIndexOfText(line, typeName, bracketStart);
                if (CodeTextScanning.HasTokenEndingAt(line, typePos - 1, CppReservedWords.NewReservedWord + " ", false, true))
                {
                    int newPos = OrdinalStringExtensions.LastIndexOfText(line, CppReservedWords.NewReservedWord, typePos);
                    // When the new-expression sits inside the marker's parentheses, the closing
                    // parenthesis is removed first because it lies later in the line; removing the
                    // marker text first would shift its index. The new-expression itself is then
                    // left as it is.
                    if (CodeTextScanning.HasTokenEndingAt(line, newPos - 1, TempNullArrayMarker + "(", false, true))
                    {
                        int markerEnd = newPos - 1;
                        int markerClose = BracketMatching.ClosingBracketIndex(line, markerEnd);
                        line = line.Remove(markerClose, 1);
                        int markerPos = OrdinalStringExtensions.LastIndexOfText(line, TempNullArrayMarker, newPos - 1);
                        line = line.Remove(markerPos, (TempNullArrayMarker + "(").Length);
                    }
                    else
                    {
                        // Star-free allocations take this branch; starred ones take the else
                        // branch below.
                        if (pointerCount == 0)
                        {
                            if (bracketEnd == BracketMatching.ClosingSquareBracketIndex(line, bracketStart))
                            {
                                BasicTypeRules.GetBasicType(typeName);
                                // char element types are left untouched here.
                                if (!DeclarationTypes.IsCharType(typeName))
                                {
                                    // The size is read from the first '[' after new, so "new
                                    // int[n]" gives sizeText "n". An empty size such as "new
                                    // int[]" changes nothing.
                                    int sizeOpen = line.IndexOf('[', newPos);
                                    int sizeClose = BracketMatching.ClosingBracketIndex(line, sizeOpen);
                                    string sizeText = BracketMatching.TextInsideBrackets(line, sizeOpen, sizeClose);
                                    if (sizeText.Length != 0)
                                    {
                                        string defaultValue;
                                        // The element default comes from TryGetBasicDefaultValue
                                        // when it knows the type, otherwise from
                                        // RandomDefaultValueFromType.
                                        if (DeclarationTypes.TryGetBasicDefaultValue(typeName, genericArguments, false, false, false, false, out string knownDefault))
                                        {
                                            defaultValue = knownDefault;
                                        }
                                        else
                                        {
                                            defaultValue = RandomClassNameExtensions.RandomDefaultValueFromType(typeName);
                                        }
                                        // Replaces everything from new through the closing
                                        // bracket, so "new int[n]" becomes "[D for _ in
                                        // range(n)]", where D is the default value text chosen
                                        // above.
                                        line = OrdinalStringExtensions.ReplaceCharactersAt(line, newPos, 1 + sizeClose - newPos, "[" + defaultValue + " for _ in range(" + sizeText + ")]");
                                    }
                                }
                            }
                        }
                        else
                        {
                            // One space between the removed stars and the bracket is dropped, and
                            // both indexes move back with it.
                            if (line[bracketStart - 1] == ' ')
                            {
                                line = line.Remove(bracketStart - 1, 1);
                                bracketStart = bracketStart - 1;
                                bracketEnd = bracketEnd - 1;
                            }
                            // Without commas inside the brackets, pointerCount - 1 empty pairs are
                            // appended: "new int**[n]" becomes "new int[n][]", while one star adds
                            // nothing. Comma-style dimensions are left as they are.
                            if (BracketMatching.TrimmedTextInsideBrackets(line, bracketStart, bracketEnd).IndexOf(',') <= -1)
                            {
                                line = line.Insert(bracketEnd + 1, CodeTextScanning.RepeatText(pointerCount - 1, "[]"));
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Decides from the declaration and from later lines whether name is used as an array, and sets
    /// rank to the dimension count it can find. The checks run in a fixed order and the first
    /// decisive one wins: pointer-style arithmetic means false; then the initializer list, a new
    /// allocation, or a registered array initializer; then dereference with an offset, indexing in
    /// later lines, a later "name=new", delete[] and finally the extended registry check. Some true
    /// results leave rank at 0.
    /// </summary>
    public static bool IsArrayVariable(string name, List<string> lines, int lineIndex, string typeName, string declaration, bool extendedCheck, out int rank)
    {
        rank = 0;

        // The eight patterns are increment, decrement and self-add or self-subtract forms of the
        // name. The list is sized to exactly eight and filled through its span, so the count must
        // match the number of assignments.
        const int patternCount = 8;
        List<string> patterns = new(patternCount);
        System.Runtime.InteropServices.CollectionsMarshal.SetCount<string>(patterns, patternCount);
        System.Span<string> patternSpan = System.Runtime.InteropServices.CollectionsMarshal.AsSpan(patterns);
        int patternIndex = 0;
        patternSpan[patternIndex] = name + "++";
        patternIndex++;
        patternSpan[patternIndex] = "++" + name;
        patternIndex++;
        patternSpan[patternIndex] = name + "+=";
        patternIndex++;
        patternSpan[patternIndex] = name + "--";
        patternIndex++;
        patternSpan[patternIndex] = "--" + name;
        patternIndex++;
        patternSpan[patternIndex] = name + "-=";
        patternIndex++;
        patternSpan[patternIndex] = name + "=" + name + "+";
        patternIndex++;
        patternSpan[patternIndex] = name + "=" + name + "-";
        // Any of these patterns in a following line makes the variable count as not an array, with
        // rank 0.
        if (FollowingLineSearch.FindInFollowingLines(lines, patterns, lineIndex + 1, false, false, out int foundIndex, extendedCheck))
        {
            return false;
        }

        if (declaration.Length > 0)
        {
            int equalsPos = declaration.IndexOf('=');
            // An initializer needs at least one character after the '='.
            if (equalsPos > -1 && equalsPos + 1 < declaration.Length)
            {
                // Initializer list.
                int afterEquals = equalsPos + 1;
                if (CodeTextScanning.NextNonSpaceCharacter(declaration, afterEquals) == '{')
                {
                    int braceOpen = declaration.IndexOf('{', afterEquals);
                    int braceClose = BracketMatching.ClosingBracketIndex(declaration, braceOpen);
                    if (braceClose > -1)
                    {
                        string initializer = BracketMatching.TextInsideBrackets(declaration, braceOpen, braceClose);
                        if (initializer.Length > 0)
                        {
                            // Only the first top-level item of a brace initializer is parsed. If
                            // it carries brackets, rank is 2 plus its commas or 2 plus its "]["
                            // joints, so "[][]" or "[,]" gives 3.
                            string firstItem = CodeTextScanning.SplitAtTopLevel(initializer, ',', false)[0];
                            if (BasicTypeRules.ParseArrayDeclaration(firstItem, out string itemType, out string itemName, out string itemBrackets, false, false))
                            {
                                if (itemBrackets.Length > 0)
                                {
                                    if (itemBrackets.IndexOf(',') > -1)
                                    {
                                        rank = 2 + CodeTextScanning.CountCharacter(itemBrackets, ',');
                                    }
                                    else
                                    {
                                        rank = 2 + CodeTextScanning.CountSubstring(itemBrackets, "][");
                                    }
                                    return true;
                                }
                            }
                        }
                    }
                }

                // The first identifier after '=' decides between a new-expression and a plain
                // right-hand operand.
                string initializerWord = IdentifierScanner.ReadQualifiedIdentifier(declaration.Substring(equalsPos + 1), 0);
                if (initializerWord.Length > 0)
                {
                    if (initializerWord == CppReservedWords.NewReservedWord)
                    {
                        int afterNew = OrdinalStringExtensions.IndexOfExact(declaration, CppReservedWords.NewReservedWord, equalsPos + 1) + CppReservedWords.NewReservedWord.Length;
                        string allocation = declaration.Substring(afterNew).TrimStart();
                        // The allocated type must match typeName exactly, followed by '[' with or
                        // without one space. rank is then the count of bracket groups, so "new
                        // int[3][4]" gives 2.
                        if (OrdinalStringExtensions.StartsWithExact(allocation, typeName + "[") || OrdinalStringExtensions.StartsWithExact(allocation, typeName + " ["))
                        {
                            int allocationBracket = allocation.IndexOf('[');
                            rank = BracketMatching.BracketGroupCount(allocation, allocationBracket);
                            if (rank > 0)
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        // A right operand that DeclarationRegistry lists as an array makes this
                        // variable a one-dimensional array too.
                        string initializerText = ExpressionHelper.GetRightOperand(declaration, equalsPos, PrecedenceGroup.None).Trim();
                        if (DeclarationRegistry.CurrentInstance.IsRegisteredArray(initializerText))
                        {
                            rank = 1;
                            return true;
                        }
                    }
                }
            }
        }

        // Dereferencing the name plus an offset counts as array use; rank stays 0 here.
        if (FollowingLineSearch.FindInFollowingLines(lines, "*(" + name + "+", lineIndex + 1, false, false, out foundIndex, "", extendedCheck))
        {
            return true;
        }

        // Index scanning is skipped for string types, for the target language's collection types
        // and for declared types with an indexer, because indexing those does not mean the
        // variable is an array.
        if (BasicTypeRules.GetBasicType(typeName) != BasicValueType.String && !(ConverterLanguages.IsCppToJava && ExpressionHelper.IsJavaCollectionType(typeName)) && !(ConverterLanguages.IsCppToPython && ExpressionHelper.IsPythonCollectionType(typeName)) && !(ConverterLanguages.IsCppToCSharp && ExpressionHelper.IsDotNetCollectionType(typeName)) && !HasClassFlag(typeName))
        {
            // Later lines are collected for both "name[" and "name [" spellings into one list.
            List<string> indexedLines = [];
            FollowingLineSearch.CollectFollowingLinesContaining(lines, name + "[", lineIndex + 1, false, false, indexedLines);
            FollowingLineSearch.CollectFollowingLinesContaining(lines, name + " [", lineIndex + 1, false, false, indexedLines);
            foreach (string indexedLine in indexedLines)
            {
                int namePos = CodeTextScanning.IndexOfInCode(indexedLine, name + "[", 0, true);
                if (namePos == -1)
                {
                    namePos = CodeTextScanning.IndexOfInCode(indexedLine, name + " [", 0, true);
                }
                int indexOpen = indexedLine.IndexOf('[', namePos);
                int indexClose = BracketMatching.ClosingBracketIndex(indexedLine, indexOpen);
                if (indexClose == -1)
                {
                    // An unmatched '[' returns false at once, even if earlier lines had set rank.
                    return false;
                }
                // An element assigned from "new T[" or "new T*" is skipped, so it does not add to
                // the rank.
                if (CodeTextScanning.NextNonSpaceCharacter(indexedLine, indexClose + 1) == '=')
                {
                    int assignPos = indexedLine.IndexOf('=', indexClose + 1);
                    if (CodeTextScanning.HasTokenAt(indexedLine, assignPos, "= " + CppReservedWords.NewReservedWord, false, true) || CodeTextScanning.HasTokenAt(indexedLine, assignPos, "=" + CppReservedWords.NewReservedWord, false, true))
                    {
                        int afterNew = OrdinalStringExtensions.IndexOfExact(indexedLine, CppReservedWords.NewReservedWord, assignPos + 1) + CppReservedWords.NewReservedWord.Length;
                        string allocatedType = IdentifierScanner.ReadQualifiedIdentifier(indexedLine.Substring(afterNew), 0);
                        if (allocatedType.Length > 0)
                        {
                            int allocatedTypePos = OrdinalStringExtensions.IndexOfExact(indexedLine, allocatedType, afterNew);
                            char afterType = CodeTextScanning.NextNonSpaceCharacter(indexedLine, allocatedTypePos + allocatedType.Length);
                            if (afterType == '[' || afterType == '*')
                            {
                                continue;
                            }
                        }
                    }
                }
                // The largest bracket-group count over all lines wins, so lines using "a[i]" and
                // "a[i][j]" give rank 2.
                int lineRank = BracketMatching.BracketGroupCount(indexedLine, indexOpen);
                if (lineRank > rank)
                {
                    rank = lineRank;
                }
            }
            if (rank > 0)
            {
                return true;
            }
        }

        // This search starts at lineIndex itself, not the line after, so an allocation on the
        // declaring line also counts.
        string newAssignment = name + "=" + CppReservedWords.NewReservedWord;
        if (FollowingLineSearch.FindInFollowingLines(lines, newAssignment, lineIndex, false, false, out foundIndex, "", extendedCheck))
        {
            string assignmentLine = lines[foundIndex].Trim();
            int assignPos = assignmentLine.IndexOf('=');

            int afterNew = OrdinalStringExtensions.IndexOfExact(assignmentLine, CppReservedWords.NewReservedWord, assignPos + 1) + CppReservedWords.NewReservedWord.Length;
            string allocatedType = IdentifierScanner.ReadQualifiedIdentifier(assignmentLine.Substring(afterNew), 0);
            if (allocatedType.Length > 0)
            {
                int allocatedTypePos = OrdinalStringExtensions.IndexOfExact(assignmentLine, allocatedType, afterNew);
                char afterType = CodeTextScanning.NextNonSpaceCharacter(assignmentLine, allocatedTypePos + allocatedType.Length);
                // "name = new T[3][4]" gives rank 2 from the bracket groups after the type.
                if (afterType == '[')
                {
                    int assignmentPos = CodeTextScanning.IndexOutsideLiterals(OrdinalStringExtensions.WithoutWhitespace(assignmentLine), newAssignment, 0, true);
                    if (assignmentPos > -1)
                    {
                        int allocationBracket = assignmentLine.IndexOf('[', assignmentPos);
                        rank = BracketMatching.BracketGroupCount(assignmentLine, allocationBracket);
                        if (rank > 0)
                        {
                            return true;
                        }
                    }
                }
                else if (afterType == '*')
                {
                    int starPos = assignmentLine.IndexOf('*', allocatedTypePos + allocatedType.Length);
                    int starCount = CodeTextScanning.CharacterRunLength(assignmentLine.Substring(starPos), '*', 0);
                    if (CodeTextScanning.NextNonSpaceCharacter(assignmentLine, starPos + starCount) == '[')
                    {
                        int allocationBracket = assignmentLine.IndexOf('[', starPos + starCount);
                        int bracketRank = BracketMatching.BracketGroupCount(assignmentLine, allocationBracket);
                        if (bracketRank > 0)
                        {
                            rank = starCount + bracketRank;
                            return true;
                        }
                    }
                }
            }
        }

        // A later delete[] of the name marks a one-dimensional array.
        if (FollowingLineSearch.FindInFollowingLines(lines, "delete[]" + name, lineIndex + 1, false, true, out foundIndex, "", extendedCheck))
        {
            rank = 1;
            return true;
        }

        // In extended mode a name registered by SourcePreparation counts as an array with rank 0.
        if (extendedCheck && SourcePreparation.IsRegisteredName(name))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Finds the next line starting with "return ", takes the returned text without its trailing
    /// ';' (for "return buf;" that is "buf"), and reports whether that identifier is an array
    /// according to IsArrayVariable, called with no type, no declaration and no extended check.
    /// </summary>
    public static bool HasLaterArrayDeclaration(List<string> lines, int lineIndex)
    {
        if (FollowingLineSearch.FindFollowingLineStartingWith(lines, CppReservedWords.ReturnReservedWord + " ", lineIndex + 1, false, true, out int foundIndex, "", false))
        {
            string variableName = lines[foundIndex].Trim().Substring(CppReservedWords.ReturnReservedWord.Length + 1).TrimEnd(';');
            if (IdentifierScanner.IsQualifiedIdentifier(variableName) && IsArrayVariable(variableName, lines, lineIndex, "", "", false, out _))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True only when the registry has a declared type of that name and it has an indexer; an
    /// unknown type gives false.
    /// </summary>
    private static bool HasClassFlag(string typeName)
    {
        RegisteredTypeInfo classInfo = DeclarationRegistry.CurrentInstance.FindDeclaredType(typeName);
        if (classInfo != null)
        {
            return classInfo.HasIndexer;
        }
        return false;
    }
}

/// <summary>
/// Removes bracketed attribute groups from lines and decides where a pending attribute is written.
/// </summary>
internal static class AttributeConversion
{
    /// <summary>
    /// Removes the first bracket group in the line and any whitespace after it.
    /// </summary>
    public static void RemoveBrackets(ref string line)
    {
        int bracketOpen = line.IndexOf('[');
        int bracketClose = BracketMatching.ClosingSquareBracketIndex(line, bracketOpen);
        line = line.Substring(0, bracketOpen) + line.Substring(bracketClose + 1).TrimStart();
    }

    /// <summary>
    /// Removes bracket groups from the front of a line and returns each removed group with its
    /// brackets. "[A] [B] void f()" yields "[A]" and "[B]" and leaves "void f()". Removal stops as
    /// soon as the line no longer starts with '[' after leading spaces.
    /// </summary>
    public static void RemoveBrackets(ref string line, out List<string> removedGroups)
    {
        removedGroups = [];

        int bracketOpen;
        while ((bracketOpen = line.IndexOf('[', 0)) > -1)
        {
            if (AppCore.CancelFlag)
            {
                return;
            }
            int bracketClose = BracketMatching.ClosingBracketIndex(line, bracketOpen);
            if (bracketClose == -1)
            {
                return;
            }
            removedGroups.Add(line.Substring(bracketOpen, 1 + bracketClose - bracketOpen));
            line = line.Substring(0, bracketOpen) + line.Substring(bracketClose + 1).TrimStart();

            if (CodeTextScanning.NextNonSpaceCharacter(line, 0) != '[')
            {
                break;
            }
        }
    }

    public static void PlaceAttribute(ref string output, ref string pendingAttribute, List<string> lines, int lineIndex)
    {
        // Whitespace is removed before the prefix test so "[ assembly :" also matches.
        string trimmedAttribute = OrdinalStringExtensions.WithoutWhitespace(pendingAttribute);
        if (OrdinalStringExtensions.StartsWithExact(trimmedAttribute, "[assembly:") || OrdinalStringExtensions.StartsWithExact(trimmedAttribute, "[module:"))
        {
            output = pendingAttribute.TrimEnd(';');
        }
        else
        {
            int nextIndex = ExpressionHelper.FindNextNonCommentLine(lines, lineIndex + 1);
            if (nextIndex > -1)
            {
                if (CodeTextScanning.HasTokenAt(lines[nextIndex], 0, '#', true) && !CodeTextScanning.HasTokenAt(lines[nextIndex], 0, "#pragma region", true, true))
                {
                    output = pendingAttribute;
                }
            }
        }
        pendingAttribute = "";
    }
}

/// <summary>
/// Cast rewriting for static_cast, dynamic_cast, function-style casts and C++ pointer or reference
/// casts.
/// </summary>
internal static class CastConversion
{
    // Which casts are valid depends on the language.
    private static readonly List<string> CastTypes;

    /// <summary>
    /// A static constructor runs once, on first use of the class, so the list matches the language
    /// at that moment and is not rebuilt if the flags change later.
    /// </summary>
    static CastConversion()
    {
        if (ConverterLanguages.IsCppToJava) // Java
        {
            // Each list is created with its exact count and filled through its span, so each count
            // constant must equal the number of names assigned after it.
            const int count = 10;
            List<string> types = new(count);
            System.Runtime.InteropServices.CollectionsMarshal.SetCount<string>(types, count);
            System.Span<string> span = System.Runtime.InteropServices.CollectionsMarshal.AsSpan(types);
            int index = 0;
            span[index] = "boolean";
            index++;
            span[index] = "byte";
            index++;
            span[index] = "char";
            index++;
            span[index] = "double";
            index++;
            span[index] = "float";
            index++;
            span[index] = "int";
            index++;
            span[index] = "long";
            index++;
            span[index] = "sbyte";
            index++;
            span[index] = "short";
            index++;
            span[index] = "String";
            CastTypes = types;
        }
        else if (ConverterLanguages.IsCppToPython) // Python
        {
            const int count = 9;
            List<string> types = new(count);
            System.Runtime.InteropServices.CollectionsMarshal.SetCount<string>(types, count);
            System.Span<string> span = System.Runtime.InteropServices.CollectionsMarshal.AsSpan(types);
            int index = 0;
            span[index] = "bool";
            index++;
            span[index] = "byte";
            index++;
            span[index] = "char";
            index++;
            span[index] = "double";
            index++;
            span[index] = "float";
            index++;
            span[index] = "int";
            index++;
            span[index] = "long";
            index++;
            span[index] = "short";
            index++;
            span[index] = "String";
            CastTypes = types;
        }
        else if (ConverterLanguages.IsCppToCSharp) // C#
        {
            const int count = 15;
            List<string> types = new(count);
            System.Runtime.InteropServices.CollectionsMarshal.SetCount<string>(types, count);
            System.Span<string> span = System.Runtime.InteropServices.CollectionsMarshal.AsSpan(types);
            int index = 0;
            span[index] = "bool";
            index++;
            span[index] = "byte";
            index++;
            span[index] = "char";
            index++;
            span[index] = "decimal";
            index++;
            span[index] = "double";
            index++;
            span[index] = "float";
            index++;
            span[index] = "int";
            index++;
            span[index] = "long";
            index++;
            span[index] = "object";
            index++;
            span[index] = "sbyte";
            index++;
            span[index] = "short";
            index++;
            span[index] = "string";
            index++;
            span[index] = "uint";
            index++;
            span[index] = "ulong";
            index++;
            span[index] = "ushort";
            CastTypes = types;
        }
    }

    // There's no static cast in C#, Java, or Python.
    public static void ConvertStaticCasts(ref string line)
    {
        // Keyword casts are turned into "(T)" notation first; the pointer-cast pass then removes
        // stars and ampersands left in cast notation such as "(int *)".
        ConvertKeywordCasts(ref line, "static_cast");
        ConvertPointerCasts(ref line);
    }

    // Function-style casts.
    public static void ConvertFunctionStyleCasts(ref string line)
    {
        // For each type name, "int (" is first joined to "int(" so one pattern finds every call.
        // "int(x)" becomes "(int)x" and "int(a+b)" becomes "(int)(a+b)".
        foreach (string castType in CastTypes)
        {
            line = CodeTextScanning.ReplaceOutsideLiterals(line, castType + " (", castType + "(", true, true);
            int castPos = -1;
            while ((castPos = CodeTextScanning.IndexOfWordInCode(line, castType + "(", castPos + 1, true)) > -1)
            {
                if (AppCore.CancelFlag)
                {
                    return;
                }
                string preceding = line.Substring(0, castPos).TrimEnd();
                // A type inside a std::function signature such as function<int(int)> is not a
                // cast.
                if (OrdinalStringExtensions.EndsWithExact(preceding, "std::function<") || OrdinalStringExtensions.EndsWithExact(preceding, "function<"))
                {
                    continue;
                }
                int argOpen = castPos + castType.Length;
                int argClose = BracketMatching.ClosingBracketIndex(line, argOpen);
                if (argClose > -1)
                {
                    string argument = BracketMatching.TextInsideBrackets(line, argOpen, argClose);
                    // An empty argument or a lone "*" is not treated as a cast.
                    if (argument.Length == 0 || argument == "*")
                    {
                        continue;
                    }
                    bool afterNew = IdentifierScanner.ReadSimpleIdentifierBefore(line, castPos - 1) == CppReservedWords.NewReservedWord;
                    // A string-type cast of a single string literal is replaced by the literal
                    // itself, and a preceding new is removed with the one character after it.
                    if (BasicTypeRules.GetBasicType(castType) == BasicValueType.String && CodeTextScanning.IsSingleStringLiteral(argument))
                    {
                        line = OrdinalStringExtensions.ReplaceCharactersAt(line, castPos, 1 + argClose - castPos, argument);
                        if (afterNew)
                        {
                            int newPos = OrdinalStringExtensions.LastIndexOfText(line, CppReservedWords.NewReservedWord, castPos);
                            line = line.Remove(newPos, CppReservedWords.NewReservedWord.Length + 1);
                        }
                    }
                    else if (!afterNew)
                    {
                        // A simple argument loses its parentheses before the cast parentheses are
                        // added. The closing one is removed first so argOpen still points at the
                        // opening one.
                        if (!ExpressionHelper.IsCompoundExpression(argument))
                        {
                            line = line.Remove(argClose, 1);
                            line = line.Remove(argOpen, 1);
                        }
                        line = line.Insert(argOpen, ")");
                        line = line.Insert(castPos, "(");
                    }
                }
            }
        }
    }

    /// <summary>
    /// For each parenthesized single item that DeclarationRegistry calls a qualified declared type,
    /// dots become "::". If the text right before '(' is the item's own qualifier, the whole
    /// "Outer(Outer.Inner)" is replaced by "Outer::Inner".
    /// </summary>
    public static void ConvertQualifiedNames(ref string line)
    {
        int openParen = -1;
        while ((openParen = CodeTextScanning.IndexOfInCode(line, '(', openParen + 1)) > 0)
        {
            if (AppCore.CancelFlag)
            {
                return;
            }
            int closeParen = BracketMatching.ClosingBracketIndex(line, openParen);
            if (closeParen > -1)
            {
                string inner = BracketMatching.TextInsideBrackets(line, openParen, closeParen);
                if (inner.Length > 0 && CodeTextScanning.SplitAtTopLevel(inner, ',', false).Count == 1 && DeclarationRegistry.CurrentInstance.IsQualifiedDeclaredType(inner))
                {
                    inner = inner.Replace(".", "::");
                    string separator = "::";
                    int separatorPos = OrdinalStringExtensions.LastIndexOfText(inner, separator);
                    if (separatorPos > -1)
                    {
                        string qualifier = inner.Substring(0, separatorPos);
                        if (CodeTextScanning.HasTokenEndingAt(line, openParen - 1, qualifier, true, true))
                        {
                            int qualifierPos = OrdinalStringExtensions.LastIndexOfText(line, qualifier, openParen);
                            line = OrdinalStringExtensions.ReplaceCharactersAt(line, qualifierPos, 1 + closeParen - qualifierPos, inner);
                        }
                    }
                }
            }
        }
    }

    // Converts dynamic_cast to the target language's type test.
    public static void ConvertDynamicCasts(ref string line)
    {
        int castPos = -1;
        while ((castPos = CodeTextScanning.IndexOfInCode(line, "dynamic_cast", castPos + 1, true)) > -1)
        {
            if (AppCore.CancelFlag)
            {
                return;
            }
            int angleOpen = line.IndexOf('<', castPos);
            if (angleOpen == -1)
            {
                continue;
            }
            int angleClose = BracketMatching.ClosingAngleBracketIndex(line, angleOpen);
            if (angleClose == -1)
            {
                continue;
            }
            string targetType = BracketMatching.TextInsideBrackets(line, angleOpen, angleClose);
            bool isPointer;
            // A '*' ending the target type marks a pointer cast, and any trailing spaces and stars
            // are then removed from the type name.
            if (targetType.EndsWith('*'))
            {
                isPointer = true;
            }
            else
            {
                isPointer = false;
            }
            targetType = targetType.TrimEnd([' ', '*']);
            int argOpen = line.IndexOf('(', angleClose);
            if (argOpen == -1)
            {
                continue;
            }
            int argClose = BracketMatching.ClosingBracketIndex(line, argOpen);
            if (argClose == -1)
            {
                continue;
            }
            string argument = BracketMatching.TextInsideBrackets(line, argOpen, argClose);
            if (isPointer)
            {
                // A pointer cast's argument loses leading '&' and spaces, so "&shape" becomes
                // "shape".
                argument = argument.TrimStart(['&', ' ']);
            }
            if (ConverterLanguages.IsCppToCSharp)
            {
                line = OrdinalStringExtensions.ReplaceCharactersAt(line, castPos, argClose - castPos + 1, argument + " as " + targetType);
                line = CodeTextScanning.ReplaceOutsideLiterals(line, " !=" + CppKeywordNames.TargetNullLiteral, " != " + CppKeywordNames.TargetNullLiteral, true, true);
                line = CodeTextScanning.ReplaceOutsideLiterals(line, "!=" + CppKeywordNames.TargetNullLiteral, " != " + CppKeywordNames.TargetNullLiteral, true, true);
                line = CodeTextScanning.ReplaceOutsideLiterals(line, argument + " as " + targetType + " != " + CppKeywordNames.TargetNullLiteral, argument + " is " + targetType, false, true);
                line = CodeTextScanning.ReplaceOutsideLiterals(line, argument + " as " + targetType + " != 0", argument + " is " + targetType, false, true);
                line = CodeTextScanning.ReplaceOutsideLiterals(line, " ==" + CppKeywordNames.TargetNullLiteral, " == " + CppKeywordNames.TargetNullLiteral, true, true);
                line = CodeTextScanning.ReplaceOutsideLiterals(line, "==" + CppKeywordNames.TargetNullLiteral, " == " + CppKeywordNames.TargetNullLiteral, true, true);
                line = CodeTextScanning.ReplaceOutsideLiterals(line, argument + " as " + targetType + " == " + CppKeywordNames.TargetNullLiteral, "!(" + argument + " is " + targetType + ")", false, true);
                line = CodeTextScanning.ReplaceOutsideLiterals(line, argument + " as " + targetType + " == 0", "!(" + argument + " is " + targetType + ")", false, true);
            }
            else if (ConverterLanguages.IsCppToJava)
            {
                // Java uses an instanceof conditional that yields null when the test fails;
                // comparisons against null or 0 collapse to instanceof or its negation.
                string conditional = argument + " instanceof " + targetType + " ? (" + targetType + ")" + argument + " : null";
                line = OrdinalStringExtensions.ReplaceCharactersAt(line, castPos, argClose - castPos + 1, conditional);
                line = CodeTextScanning.ReplaceOutsideLiterals(line, " !=" + CppKeywordNames.TargetNullLiteral, " != " + CppKeywordNames.TargetNullLiteral, true, true);
                line = CodeTextScanning.ReplaceOutsideLiterals(line, "!=" + CppKeywordNames.TargetNullLiteral, " != " + CppKeywordNames.TargetNullLiteral, true, true);
                line = CodeTextScanning.ReplaceOutsideLiterals(line, conditional + " != " + CppKeywordNames.TargetNullLiteral, argument + " instanceof " + targetType, false, true);
                line = CodeTextScanning.ReplaceOutsideLiterals(line, conditional + " != 0", argument + " instanceof " + targetType, false, true);
                line = CodeTextScanning.ReplaceOutsideLiterals(line, " ==" + CppKeywordNames.TargetNullLiteral, " == " + CppKeywordNames.TargetNullLiteral, true, true);
                line = CodeTextScanning.ReplaceOutsideLiterals(line, "==" + CppKeywordNames.TargetNullLiteral, " == " + CppKeywordNames.TargetNullLiteral, true, true);
                line = CodeTextScanning.ReplaceOutsideLiterals(line, conditional + " == " + CppKeywordNames.TargetNullLiteral, "!(" + argument + " instanceof " + targetType + ")", false, true);
                line = CodeTextScanning.ReplaceOutsideLiterals(line, conditional + " == 0", "!(" + argument + " instanceof " + targetType + ")", false, true);
            }
            else if (ConverterLanguages.IsCppToPython)
            {
                // Python uses a conditional expression with isinstance that yields the null
                // literal when the test fails; comparisons with "is", "is not", "!= 0" and "== 0"
                // collapse to isinstance or "not isinstance".
                string conditional = "(" + targetType + ")" + argument + " if isinstance(" + argument + ", " + targetType + ") else " + CppKeywordNames.TargetNullLiteral;
                if (CodeTextScanning.NextNonSpaceCharacter(line, argClose + 1) == '.')
                    conditional = "(" + conditional + ")"; // a member of the cast's result is the member of the whole conditional
                line = OrdinalStringExtensions.ReplaceCharactersAt(line, castPos, argClose - castPos + 1, conditional);
                line = CodeTextScanning.ReplaceOutsideLiterals(line, conditional + " is not " + CppKeywordNames.TargetNullLiteral, "isinstance(" + argument + ", " + targetType + ")", false, true);
                line = CodeTextScanning.ReplaceOutsideLiterals(line, conditional + " != 0", "isinstance(" + argument + ", " + targetType + ")", false, true);
                line = CodeTextScanning.ReplaceOutsideLiterals(line, conditional + " is " + CppKeywordNames.TargetNullLiteral, "not isinstance(" + argument + ", " + targetType + ")", false, true);
                line = CodeTextScanning.ReplaceOutsideLiterals(line, conditional + " == 0", "not isinstance(" + argument + ", " + targetType + ")", false, true);
            }
        }
    }

    // Removes C++ pointer and reference cast notation e.g. (int *).
    private static void ConvertPointerCasts(ref string line)
    {
        int openParen = -1;
        while ((openParen = CodeTextScanning.IndexOfInCode(line, '(', openParen + 1)) > -1)
        {
            if (AppCore.CancelFlag)
            {
                return;
            }
            int closeParen = BracketMatching.ClosingBracketIndex(line, openParen);
            if (closeParen == -1)
            {
                return;
            }
            // A group that ends the line, or sits just before its final ';', has nothing to cast
            // and is skipped.
            if (line.EndsWith(';') && 1 + closeParen + 2 > line.Length || 1 + closeParen + 1 > line.Length)
            {
                continue;
            }
            string castText = BracketMatching.TextInsideBrackets(line, openParen, closeParen);
            if (castText.Length == 0)
            {
                continue;
            }
            // Trailing stars, ampersands and spaces are stripped, so "(const char *)" gives "const
            // char" here and then "char" below.
            string typeName = castText.TrimEnd(['*', '&', ' ']).TrimEnd();
            bool isCast = false;
            if (typeName.IndexOf(' ') > -1)
            {
                if (OrdinalStringExtensions.StartsWithExact(typeName, CppKeywordNames.StructWord + " "))
                {
                    typeName = typeName.Substring(CppKeywordNames.StructWord.Length + 1);
                    isCast = true;
                }
                else if (OrdinalStringExtensions.StartsWithExact(typeName, CppKeywordNames.ClassWord + " "))
                {
                    typeName = typeName.Substring(CppKeywordNames.ClassWord.Length + 1);
                    isCast = true;
                }
                else if (OrdinalStringExtensions.StartsWithExact(typeName, CppKeywordNames.EnumWord + " "))
                {
                    typeName = typeName.Substring(CppKeywordNames.EnumWord.Length + 1);
                    isCast = true;
                }
                else if (OrdinalStringExtensions.StartsWithExact(typeName, CppKeywordNames.ConstWord + " "))
                {
                    typeName = typeName.Substring(CppKeywordNames.ConstWord.Length + 1);
                    isCast = true;
                }
            }
            if (IdentifierScanner.ReadQualifiedIdentifier(typeName, 0).Length == 0)
            {
                continue;
            }
            if (!isCast)
            {
                // A plain "(x)" is not a cast; "(Node*)" and "(Node&)" are.
                if (castText.EndsWith('*') || castText.EndsWith('&'))
                {
                    isCast = true;
                }
            }
            if (!isCast)
            {
                continue;
            }
            int castStart = openParen;
            if (openParen > 0)
            {
                // A dereference star right before the cast moves castStart back so the star is
                // replaced along with the cast.
                char previous = CodeTextScanning.PreviousNonSpaceCharacter(line, openParen - 1);
                if (previous == '*')
                {
                    int starPos = line.LastIndexOf('*', openParen - 1);
                    if (DeclarationTypes.IsDereferenceStar(line, starPos))
                    {
                        castStart = starPos;
                        if (starPos > 0)
                        {
                            // In the "*(*(T*)p)" shape the outer star becomes castStart and the
                            // outer closing parenthesis is removed, because its opening one lies
                            // inside the replaced range.
                            if (CodeTextScanning.PreviousNonSpaceCharacter(line, starPos - 1) == '(')
                            {
                                int outerParen = line.LastIndexOf('(', starPos);
                                if (outerParen - 1 > 0)
                                {
                                    if (CodeTextScanning.PreviousNonSpaceCharacter(line, outerParen - 1) == '*')
                                    {
                                        int outerStar = line.LastIndexOf('*', outerParen - 1);
                                        if (DeclarationTypes.IsDereferenceStar(line, outerStar))
                                        {
                                            int outerClose = BracketMatching.ClosingBracketIndex(line, outerParen);
                                            if (outerClose > -1)
                                            {
                                                castStart = outerStar;
                                                line = line.Remove(outerClose, 1);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (previous == '(')
                {
                    int outerParen = line.LastIndexOf('(', openParen - 1);
                    if (outerParen - 1 > 0)
                    {
                        if (CodeTextScanning.PreviousNonSpaceCharacter(line, outerParen - 1) == '*')
                        {
                            int outerStar = line.LastIndexOf('*', outerParen - 1);
                            if (DeclarationTypes.IsDereferenceStar(line, outerStar))
                            {
                                int outerClose = BracketMatching.ClosingBracketIndex(line, outerParen);
                                if (outerClose > -1)
                                {
                                    castStart = outerStar;
                                    line = line.Remove(outerClose, 1);
                                }
                            }
                        }
                    }
                }
            }
            // A char-pointer string type becomes "(string)" for C# and Python or "(String)" for
            // Java; any other type is written as "(T)" with its stars gone.
            if (castText.EndsWith('*') && DeclarationTypes.IsStringCharPointerType(typeName))
            {
                if (ConverterLanguages.IsCppToCSharp || ConverterLanguages.IsCppToPython)
                {
                    line = OrdinalStringExtensions.ReplaceCharactersAt(line, castStart, 1 + closeParen - castStart, "(string)");
                }
                else if (ConverterLanguages.IsCppToJava)
                {
                    line = OrdinalStringExtensions.ReplaceCharactersAt(line, castStart, 1 + closeParen - castStart, "(String)");
                }
            }
            else
            {
                line = OrdinalStringExtensions.ReplaceCharactersAt(line, castStart, 1 + closeParen - castStart, "(" + typeName + ")");
            }
        }
    }

    // Converts keyword casts such as static_cast<T>(x) to regular cast notation.
    internal static void ConvertKeywordCasts(ref string line, string castKeyword)
    {
        int keywordPos = -1;
        while ((keywordPos = CodeTextScanning.IndexOfInCode(line, castKeyword, keywordPos + 1, true)) > -1)
        {
            if (AppCore.CancelFlag)
            {
                return;
            }
            int angleOpen = line.IndexOf('<', keywordPos);
            if (angleOpen == -1)
            {
                continue;
            }
            int angleClose = BracketMatching.ClosingAngleBracketIndex(line, angleOpen);
            if (angleClose == -1)
            {
                continue;
            }
            // Only a '(' right after the closing '>' makes this a cast call; other uses of the
            // keyword are skipped.
            if (CodeTextScanning.NextNonSpaceCharacter(line, angleClose + 1) != '(')
            {
                continue;
            }
            string targetType = line.Substring(angleOpen + 1, angleClose - angleOpen - 1).Trim();
            int argOpen = line.IndexOf('(', angleClose + 1);
            if (targetType.EndsWith('*') && CodeTextScanning.NextNonSpaceCharacter(line, argOpen + 1) == '&')
            {
                int ampersandPos = line.IndexOf('&', argOpen);
                line = line.Remove(ampersandPos, 1);
            }
            targetType = targetType.TrimEnd([' ', '*']);
            int argClose = BracketMatching.ClosingBracketIndex(line, argOpen);
            if (argClose == -1)
            {
                continue;
            }
            string argument = BracketMatching.TrimmedTextInsideBrackets(line, argOpen, argClose);
            // The compound test ignores leading dereference stars, so "*p" loses its parentheses
            // like a plain name.
            if (!ExpressionHelper.IsCompoundExpression(argument.TrimStart(['*', ' '])))
            {
                line = OrdinalStringExtensions.ReplaceCharactersAt(line, argOpen, 1 + argClose - argOpen, argument);
            }
            line = OrdinalStringExtensions.ReplaceCharactersAt(line, keywordPos, angleClose - keywordPos + 1, "(" + targetType + ")");
        }
    }
}

/// <summary>
/// Shared, mutable option fields: the first two strings start empty, the third starts null,
/// DefaultEnabled starts true and the three flags start false.
/// </summary>
public static class ConverterOptions
{
    public static string? StringOption1 = "";
    public static string? StringOption2 = "";
    public static string? StringOption3;
    public static bool DefaultEnabled = true;
    public static bool Flag1;
    public static bool Flag2;
    public static bool Flag3;
}
