/*
 * Rewrites one C++ class, struct or union header or declaration line at a time. The rewriting
 * functions take the line by ref, and conversion notes are written whenever something is dropped
 * or has no C# equivalent. One function removes template specialisation and a self-referencing
 * enable_shared_from_this base. Another splits the inheritance list into CInheritanceInformation
 * entries, ordered so a base class comes first. Forward declarations are either commented out or
 * replaced: the matching implementation found later in the shared Lines list is moved up to sit
 * just after the declaration. This reads ConversionState.Current for the class count and scope,
 * and CPlusClassesData.Current for whether bases are virtual.
 */
using System.Collections.Generic;

internal static class CPlusStatementTypeBase
    {
		//------------------------------------------------------------------------------------------------
        public static void CPlusHandleFriendshipDeclarations(ref string Line, string ElementName, int ItemIndex, string KeywordText, bool IsMemberOfNestedClass, string AlternativeElementName, bool IsTemplate)
        {
            // The type name is assumed to sit one character after the keyword. With "class
            // Foo<int> : Base" and keyword "class" at 0, the index is 0 + 5 + 1 + 3 = 9, the '<'
            // that opens the specialisation.
            int TypeNameIndex = CPlusTypeConversion.CPlusIndexOfWord(Line, KeywordText, 0, true) + KeywordText.Length + 1 + ElementName.Length;
            int AngleBracketStartIndex;
            if (TypeNameIndex < Line.Length && CPlusTypeConversion.CPlusGetChar(Line, TypeNameIndex) == '<')
            {
                AngleBracketStartIndex = Line.IndexOf('<', TypeNameIndex);
                int RightAngleBracketIndex = CSharpTypeConversion.CPlusIndexOfMatchingRightAngleBracket(Line, AngleBracketStartIndex);
                if (RightAngleBracketIndex > -1)
                {
                    // Everything from '<' through its matching '>' is removed, so "Foo<int>"
                    // becomes "Foo".
                    Line = Line.Remove(AngleBracketStartIndex, 1 + RightAngleBracketIndex - AngleBracketStartIndex);

                    CPlusUtilityFunctions.CPlusWriteTypeConversionNote(CPlusConversionNotes.CPlusTemplateSpecializationIsRemoved);
                }
            }

            // Both replacements reduce the base to the bare word "enable_shared_from_this", so a
            // single search covers the std:: and public forms.
            Line = CPlusTypeConversion.CPlus_ReplaceWord(Line, "std::enable_shared_from_this", "enable_shared_from_this", false, true);
            Line = CPlusTypeConversion.CPlus_ReplaceWord(Line, "public enable_shared_from_this", "enable_shared_from_this", false, true);

            int EnableSharedFromThisIndex = CPlusTypeConversion.CPlusIndexOfWord(Line, "enable_shared_from_this", 0, true);
            if (EnableSharedFromThisIndex > -1)
            {
                int TemplateParamIndex = EnableSharedFromThisIndex + "enable_shared_from_this".Length;
                if (TemplateParamIndex < Line.Length && CPlusTypeConversion.CPlusGetChar(Line, TemplateParamIndex) == '<')
                {
                    AngleBracketStartIndex = Line.IndexOf('<', TemplateParamIndex);
                    int RightAngleBracketIndex = CSharpTypeConversion.CPlusIndexOfMatchingRightAngleBracket(Line, AngleBracketStartIndex);
                    // The base is removed only when its template argument equals ElementName, for
                    // example enable_shared_from_this<Foo> inside class Foo. The removal covers
                    // the word through the closing '>'.
                    if (RightAngleBracketIndex > -1 && CSharpTypeConversion.CPlusSubstring(Line, AngleBracketStartIndex, RightAngleBracketIndex) == ElementName)
                    {
                        Line = Line.Remove(EnableSharedFromThisIndex, 1 + RightAngleBracketIndex - EnableSharedFromThisIndex);

                        // The text left after the removal decides the cleanup. If the base was the
                        // only or last entry, a trailing ':' or ',' is trimmed together with
                        // spaces. If other bases followed, the comma now at the removal point is
                        // deleted and repeated spaces are collapsed.
                        if (CPlusTypeConversion.CSharpEndsWith(Line, Line.Length - 1, ':', true))
                        {
                            Line = Line.TrimEnd(':', ' ');
                        }
                        else if (CPlusTypeConversion.CSharpEndsWith(Line, Line.Length - 1, ',', true))
                        {
                            Line = Line.TrimEnd(',', ' ');
                        }
                        else if (EnableSharedFromThisIndex < Line.Length && CPlusTypeConversion.CPlusGetChar(Line, EnableSharedFromThisIndex) == ',')
                        {
                            int NextCommaIndex = Line.IndexOf(',', EnableSharedFromThisIndex);
                            Line = Line.Remove(NextCommaIndex, 1);
                            CPlusTypeConversion.CPlusRemoveMultipleSpaces(ref Line);
                        }
                    }
                }
            }
        }

		//------------------------------------------------------------------------------------------------
        public static void CPlusRemoveStorageClassesAndVirtual(ref string Line)
        {
            // Removes the static and extern keywords, each matched together with its following
            // space, wherever the whole-word replace finds them.
            Line = CPlusTypeConversion.CPlus_ReplaceWord(Line, CPlus.StaticStorageClass + ' ', "", false, true);
            Line = CPlusTypeConversion.CPlus_ReplaceWord(Line, CPlus.ExternStorageClass + ' ', "", false, true);
        }

		//------------------------------------------------------------------------------------------------
        public static void CPlus_FixSpacingAroundIndirectMemberSymbol(ref string Line, string IndirectMemberSymbol, string MembersAccessSpecifierText, out bool WasFixed)
        {
            WasFixed = false;
			
			int IndirectMemberSymbolIndex = CPlusTypeConversion.CPlusIndexOfWord(Line, IndirectMemberSymbol, 0, true);
            // When the text right after the symbol is not MembersAccessSpecifierText, something
            // separates them and WasFixed is set.
            if (CPlusCharacterSupport.CPlusGetCharText(Line, IndirectMemberSymbolIndex + IndirectMemberSymbol.Length) != MembersAccessSpecifierText) //handle spaces between symbol and other side
            {
                WasFixed = true;
                // Start is one past the character that follows the symbol, so that one character
                // is kept. Everything from Start up to the next occurrence of
                // MembersAccessSpecifierText is removed.
                int Start = IndirectMemberSymbolIndex + IndirectMemberSymbol.Length + 1;
                int RightSymbolIndex = CPlusTypeConversion.CSharpIndexOf(Line, MembersAccessSpecifierText, Start, true);
                Line = Line.Remove(Start, RightSymbolIndex - Start);
            }

            // A leading "export " is removed whether or not the spacing was changed.
            if (CPlusTypeConversion.CPlusStartsWithAny(Line, 0, "export ", true, true))
                Line = CPlusTypeConversion.CPlus_ReplaceWord(Line, "export ", "", false, true);
        }

		//------------------------------------------------------------------------------------------------
        public static void CPlus_ExtractInheritanceList(ref string Line, bool UnlessPublic, List<CInheritanceInformation> Info, out CSharpClassAccessType ClassAccessType)
        {
            // If the line has no inheritance list, ClassAccessType stays NotApplicable and Info is
            // left unchanged.
            ClassAccessType = CSharpClassAccessType.NotApplicable;

            int ColonIndex = CPlusTypeConversion.CSharpIndexOf(Line, ':', 0);
            // A colon that begins "::" is a scope qualifier and not the start of a base list, so
            // the line is left as it is.
            if (ColonIndex > -1 && (ColonIndex + 1 >= Line.Length || Line[ColonIndex + 1] != ':'))
            {
                string InheritanceList = Line[(ColonIndex + 1)..];

                InheritanceList = CPlusTypeConversion.CPlus_ReplaceWord(InheritanceList, "::template ", "::", true, true);

                // From here on Line holds only the text before the colon, trimmed, and the bases
                // are handled separately.
                Line = Line.Substring(0, ColonIndex).TrimEnd();

                bool IsFirstOne = false;

                List<string> Results = CPlusTypeConversion.CPlus_Split(InheritanceList, ',', false);
                for (int i = 0; i < Results.Count; ++i)
                {
                    string IndividualInheritance = Results[i].Trim();

                    // The "virtual" keyword is removed here. Whether a base is virtual is taken
                    // later from the stored class data, not from this keyword.
                    IndividualInheritance = CPlusTypeConversion.CPlus_Replace(IndividualInheritance, CPlus.Virtual + ' ', "", false, true);

                    string IndividualInheritanceAccessType = "";

                    // ClassAccessType is overwritten on each pass, so after the loop it reflects
                    // the last base in the list.
                    if (CPlusStringSupport.StartsWithText(IndividualInheritance, CPlus.Private + ' '))
                    {
                        CPlusUtilityFunctions.CPlusWriteTypeConversionNote(CPlusConversionNotes.NoConceptOfPrivateInheritance);
                        ClassAccessType = CSharpClassAccessType.PrivateInheritance;
                        IndividualInheritanceAccessType = CPlus.Private;
                    }
                    else if (CPlusStringSupport.StartsWithText(IndividualInheritance, CPlus.Protected + ' '))
                    {
                        CPlusUtilityFunctions.CPlusWriteTypeConversionNote(CPlusConversionNotes.NoConceptOfProtectedInheritance);
                        ClassAccessType = CSharpClassAccessType.ProtectedInheritance;
                        IndividualInheritanceAccessType = CPlus.Protected;
                    }
                    else if (CPlusStringSupport.StartsWithText(IndividualInheritance, CPlus.Public + ' '))
                    {
                        ClassAccessType = CSharpClassAccessType.PublicInheritance;
                        IndividualInheritanceAccessType = CPlus.Public;
                    }
                    else if (UnlessPublic)
                    {
                        // A base with no access word counts as public when UnlessPublic is set and
                        // as private otherwise.
                        ClassAccessType = CSharpClassAccessType.PublicInheritance;
                    }
                    else
                    {
                        ClassAccessType = CSharpClassAccessType.PrivateInheritance;
                    }

                    // The matched access word and the spaces after it are removed, leaving only
                    // the base type text.
                    if (IndividualInheritanceAccessType.Length > 0)
                        IndividualInheritance = IndividualInheritance[IndividualInheritanceAccessType.Length..].TrimStart();

                    //determine virtual inheritance
                    string BaseClass, GenericTypeArg;
                    CPlusGenericSupport.CPlusSeparateBaseClassFromGenericParameters(IndividualInheritance, out BaseClass, out GenericTypeArg);
                    string BaseClassWithoutSpaces = CPlusGenericSupport.CPlusRemoveSpacesAroundAngleBrackets(BaseClass);
                    int GenericTypeArgCount = CPlusTemplateSupport.CPlusCountTemplateArguments(GenericTypeArg);
                    string SimpleName = CPlusUtilities.CPlusSimpleName(BaseClass, GenericTypeArgCount);
                    // The lookup uses the full entry text and its template argument count. An
                    // unknown base counts as non-virtual.
                    CPlusClassData ExistingData = CPlusClassesData.Current.CPlusGetClassData(IndividualInheritance, GenericTypeArgCount);
                    bool IsVirtual = ExistingData != null && ExistingData.IsVirtual;

                    CInheritanceInformation SubInfo = new(BaseClassWithoutSpaces, BaseClass, SimpleName, GenericTypeArg, IsVirtual);
                    // When the first of several bases is virtual, the first later non-virtual base
                    // is moved to the front of Info. For example, with A virtual and B and C not,
                    // "A, B, C" gives B, A, C. Insert(0) places it before any entries Info already
                    // held.
                    if (i > 0 && IsFirstOne && !SubInfo.IsVirtual)
                    {
                        IsFirstOne = false;
                        Info.Insert(0, SubInfo); //C# requires base class to be first
                    }
                    else
                    {
                        // IsFirstOne is set only from the first entry, and only when the list has
                        // more than one entry.
                        if (i == 0 && Results.Count > 1) //if doing multiple inheritance, check for virtual
                        {
                            IsFirstOne = SubInfo.IsVirtual;
                        }

                        Info.Add(SubInfo);
                    }
                }
            }
        }

		//------------------------------------------------------------------------------------------------
		public static void CPlus_ConvertForwardClassToCSharp(ref string Line, List<string> Lines, int ItemIndex, string Namespace, out bool WasHandled)
        {
            WasHandled = false;

            // When no class implementations have been counted there is nothing to move, so the
            // declaration is commented out and a note is written.
            if (ConversionState.Current.ClassImplementationCount == 0)
            {
                CPlusUtilityFunctions.CPlusWriteTypeConversionNote(CPlusConversionNotes.NoNeedOfForwardClassDeclarations);
                Line = CPlusStatementTypeConversion.CPlusSetElementToComment(Line);
                return;
            }

            // WasHandled is true only when an implementation was moved. In the other paths the
            // line is commented out.
            if (CPlusMoveImplementationToForwardDeclaration(ref Line, Lines, ItemIndex, Namespace))
            {
                WasHandled = true;
                return;
            }

            CPlusUtilityFunctions.CPlusWriteTypeConversionNote(CPlusConversionNotes.ImplementationOfTypeNotFound);
            Line = CPlusStatementTypeConversion.CPlusSetElementToComment(Line);
        }

        //------------------------------------------------------------------------------------------------
        private static bool CPlusMoveImplementationToForwardDeclaration(ref string Line, List<string> Lines, int ItemIndex, string Namespace)
        {
            string OldName;
            // The declared name is read after the class, struct or union keyword. Any other line
            // gives false and nothing changes.
            if (CPlusIdentifierSupport.CPlusIsForwardClassDeclaration(Line))
                OldName = CPlusIdentifierSupport.CPlusIdentifierAtStartOfText(Line.TrimEnd(';'), CPlus.Class);
            else if (CPlusIdentifierSupport.CPlusIsForwardStructDeclaration(Line))
                OldName = CPlusIdentifierSupport.CPlusIdentifierAtStartOfText(Line.TrimEnd(';'), CPlus.Struct);
            else if (CPlusIdentifierSupport.CPlusIsForwardUnionDeclaration(Line))
                OldName = CPlusIdentifierSupport.CPlusIdentifierAtStartOfText(Line.TrimEnd(';'), CPlus.Union);
            else
                return false;

            // The current class scope uses dots and is converted to "::". For example, with
            // namespace "ns" and scope "Outer.Inner", FullMatch is "ns::Outer::Inner::Name" and
            // ScopedMatch is "Outer::Inner::Name". With both empty, each is just Name.
            string ClassScope = ConversionState.Current.CurrentClassScope.Replace(".", "::");
            string FullScope = (Namespace.Length > 0 ? Namespace + "::" : "") + ClassScope;

            string FullMatch;
            if (FullScope.Length > 0)
                FullMatch = FullScope + "::" + OldName;
            else
                FullMatch = OldName;

            string ScopedMatch;
            if (ClassScope.Length > 0)
                ScopedMatch = ClassScope + "::" + OldName;
            else
                ScopedMatch = OldName;

            int InsertIndex;
            string Indentation = CPlusTypeConversion.CPlusIndentation;
            string CurrentNamespace = Namespace;

            // Only lines after the declaration are searched. Full comment lines are skipped, and a
            // namespace line that is code updates CurrentNamespace.
            for (int i = ItemIndex + 1; i < Lines.Count; ++i)
            {
                string NextLine = Lines[i].TrimEnd();
                if (CPlusTypeConversion.CPlusStartsWithAny(NextLine, 0, CPlusStatementTypeConversion.CPlusCommentCharacters, true, true))
                    continue;

                string NextComment;
                CPlusStatementTypeConversion.CPlusExtractEndOfLineComment(ref NextLine, out NextComment);

                if (CPlusTypeConversion.CPlusStartsWithAny(NextLine, 0, "namespace ", true, true) && CPlusLineSupport.CPlusIsCodeLine(NextLine, Lines, i))
                    CurrentNamespace = CPlusIdentifierSupport.CPlusNamespaceName(NextLine);

                string QualifierToRemove = "";
                bool IsMatch = false;
                // A fully qualified match is accepted anywhere. The shorter class-scoped match is
                // accepted only while the scan is still in the declaration's own namespace. The
                // qualifier that matched is the one later removed.
                if (CPlusTypeConversion.CSharpIndexOf(NextLine, FullMatch, 0, true) > -1)
                {
                    QualifierToRemove = FullScope;
                    IsMatch = true;
                }
                else if (CurrentNamespace == Namespace && CPlusTypeConversion.CSharpIndexOf(NextLine, ScopedMatch, 0, true) > -1)
                {
                    QualifierToRemove = ClassScope;
                    IsMatch = true;
                }

                // The matching line must be code and must look like a class, struct or union
                // header to be treated as the implementation.
                if (IsMatch && CPlusLineSupport.CPlusIsCodeLine(NextLine, Lines, i)
                    && (CPlusIdentifierSupport.CPlusIsForwardClassDeclaration(NextLine) || CPlusIdentifierSupport.CPlusIsForwardStructDeclaration(NextLine) || CPlusIdentifierSupport.CPlusIsForwardUnionDeclaration(NextLine)))
                {
                    // The implementation's own indentation is replaced by the standard indentation
                    // on each moved line that starts with it.
                    string OldIndentation = CPlusTypeConversion.CPlusLeadingWhitespace(NextLine);
                    InsertIndex = ItemIndex;
                    CPlusBraceCounter Braces = new();
                    // MoveIndex starts one before the header. The loop stops when the brace
                    // counter reports a complete block, when the list runs out, or on
                    // cancellation, which returns false.
                    int MoveIndex = i - 1;
                    string MovedLine, MovedComment;
                    bool IsComplete;

                    //move the implementation, line by line, to just after the forward declaration
                    do
                    {
                        if (AppCore.IsCancelled)
                            return false;

                        MoveIndex++;
                        if (MoveIndex > Lines.Count - 1)
                            break;

                        MovedLine = Lines[MoveIndex];
                        CPlusStatementTypeConversion.CPlusExtractEndOfLineComment(ref MovedLine, out MovedComment);

                        // The scope qualifier is stripped only from the header line, the first one
                        // moved.
                        if (MoveIndex == i && QualifierToRemove.Length > 0)
                            MovedLine = CPlusTypeConversion.CPlus_Replace(MovedLine, QualifierToRemove + "::", "", false, true);

                        MovedLine = CPlusTypeConversion.CPlusReplaceLeadingText(MovedLine, OldIndentation, Indentation);

                        // Each line is removed from below and inserted just after the previously
                        // moved line. Because the insert point is above MoveIndex, the removal and
                        // the insertion cancel out, and the next source line stays at MoveIndex +
                        // 1. If the header is the very next line, this leaves it in place.
                        Lines.RemoveAt(MoveIndex);
                        InsertIndex++;

                        // End-of-line comments are re-attached after a space with the comment
                        // characters.
                        if (MovedComment.Length > 0)
                            Lines.Insert(InsertIndex, MovedLine + " " + CPlusStatementTypeConversion.CPlusCommentCharacters + MovedComment);
                        else
                            Lines.Insert(InsertIndex, MovedLine);
                    }
                    while (!Braces.CPlusCountBraces(MovedLine.Trim(), out IsComplete) || !IsComplete);

                    return true;
                }
            }

            // No matching implementation header after the declaration gives false, and Lines is
            // left unchanged.
            return false;
        }
    }
