/*
 * Represents one global-level C++ variable or function and rewrites references to it in converted
 * lines. The constructor records the current file and block depth and builds a TypeDescriptor for
 * the declared type. CreateScopedCopy clones a member for another scope or using-namespace. During
 * conversion, ConvertReferenceAt handles one match at a known position, while
 * ConvertClassLevelReferences and ConvertReferences scan a whole line through
 * ConvertAllReferences. Each match goes to ConvertReference, which qualifies static members,
 * converts call arguments and type usage, applies a new name or a self prefix, and strips explicit
 * template arguments, keeping the by-ref positions in step with the edited line.
 */
using System;
using System.Collections.Generic;

internal sealed class GlobalMember
{
    public bool IsInline {get;}
    public bool IsExternC {get;}
    public string SourceFile {get;}
    public MemberSignature Signature {get;}

    /// <summary>
    /// Reads ConversionContext.CurrentFileName and ScopeTracker.Current, so it must run while the
    /// declaring file and scope are current. A MemberType is built only for declarations with a
    /// return type, or for variables with a non-empty type name; otherwise it stays null and
    /// HasMemberType is false.
    /// </summary>
    public GlobalMember(string name, string declarationScope, string ownerName, bool isStatic, bool isExtern, bool isConst, int firstLine, int lastLine, IReadOnlyList<CPlusToPythonLogic.ParameterTypeInfo> parameters, bool isConstType, string typeName, string elementTypeName, string modifiers, bool hasReturnType, bool isTemplate, bool isPointer, bool isReference, TypeCategory typeCategory, DeclarationOrigin origin, string newName, bool isInline, bool isExternC)
    {
        Parameters = parameters;

        TypeSpecifier typeSpecifier = new TypeSpecifier(typeName, elementTypeName);

        Signature = new MemberSignature(name, hasReturnType, false, isTemplate, firstLine, lastLine, false, isConst,
            typeSpecifier.IsArray);

        SourceFile = ConversionContext.CurrentFileName.Trim();

        IsStatic = isStatic;
        IsExtern = isExtern;
        BlockDepth = ScopeTracker.Current.BlockDepth;

        DeclarationScope = declarationScope;
        OwnerName = ownerName;

        Origin = origin;
        NewName = newName;

        IsInline = isInline;
        IsExternC = isExternC;

        if (hasReturnType || (Signature.IsVariable && typeName.Length > 0))
        {
            MemberType = new TypeDescriptor(typeName, isPointer, isReference, typeCategory, isConstType, elementTypeName, modifiers);
        }
    }

    public GlobalMember Clone
    {
        get
        {
            // MemberwiseClone is shallow, so Signature and MemberType stay shared with the source.
            // Parameters and UsingNamespaces are reassigned from CollectionCopies.DeepCopy, so the
            // copy holds the lists that DeepCopy returns.
            GlobalMember copy = (GlobalMember)MemberwiseClone();
            copy.Parameters = CollectionCopies.DeepCopy<CPlusToPythonLogic.ParameterTypeInfo>(Parameters, p => p.DeepCopy);
            copy.UsingNamespaces = CollectionCopies.DeepCopy<string>(UsingNamespaces, null);
            return copy;
        }
    }

    public List<string> UsingNamespaces {get;private set;} = new List<string>();
    public IReadOnlyList<CPlusToPythonLogic.ParameterTypeInfo> Parameters {get;private set;}
    public bool IsDefined {get; private set;}
    public bool IsForwardDeclared {get; private set;}
    public bool IsStatic {get; private set;}
    public bool IsExtern {get; private set;}
    public TypeDescriptor MemberType {get; private set;}
    public string DeclarationScope {get; private set;}
    public string OwnerName {get; private set;}
    public int BlockDepth {get; private set;}
    public DeclarationOrigin Origin {get;private set;}
    public string NewName {get; private set;}

    public bool HasMemberType => MemberType is not null;

    /// <summary>
    /// Defining a member clears its forward-declared flag, while MarkForwardDeclared leaves
    /// IsDefined as it is.
    /// </summary>
    public void MarkDefined()
    {
        IsDefined = true;
        IsForwardDeclared = false;
    }

    public void MarkForwardDeclared()
    {
        IsForwardDeclared = true;
    }

    /// <summary>
    /// Returns a clone placed in another scope: the namespace is appended to the clone's
    /// UsingNamespaces, and its scope, owner, depth and static and extern flags are overwritten.
    /// </summary>
    public static GlobalMember CreateScopedCopy(GlobalMember member, string declarationScope, int blockDepth, string ownerName, string usingNamespace, bool isStatic, bool isExtern)
    {
        GlobalMember copy = member.Clone;

        copy.UsingNamespaces.Add(usingNamespace);
        copy.DeclarationScope = declarationScope;
        copy.OwnerName = ownerName;
        copy.BlockDepth = blockDepth;
        copy.IsStatic = isStatic;
        copy.IsExtern = isExtern;
        
        return copy;
    }

    /// <summary>
    /// Only pointer or reference members need work in a type-conversion-only pass, and the scanning
    /// paths return early when this is false.
    /// </summary>
    private bool RequiresTypeConversion =>
         MemberType is not null && (MemberType.IsPointer || MemberType.IsReference);

    /// <summary>
    /// Converts the single reference that starts at position instead of scanning the line, and
    /// reports whether ConvertReference made the change. A member with an empty DeclarationScope is
    /// never matched here.
    /// </summary>
    public bool ConvertReferenceAt(ref string line, ref int position, string scopeName, System.Text.StringBuilder output, List<string> addedLines,
        ref int lineIndex, bool isDeclaration, bool typeConversionOnly, ConversionSettings settings)
    {
        if (Signature.IsExcluded)
        {
            return false;
        }

        bool converted = false;

        if (DeclarationScope.Length > 0)
        {
            if (typeConversionOnly && !RequiresTypeConversion)
            {
                return false;
            }

            string qualifier;
            int qualifierStart;
            int referenceEnd;
            string templateArguments;

            if (ReferenceMatcher.IsMatch(line, Signature.Name, position, ReferenceScope.Global, OwnerName, BlockDepth,
                UsingNamespaces, out qualifier, out qualifierStart, out referenceEnd, out templateArguments, true,
                scopeName, Signature, isDeclaration, DeclarationSource.UserCode,
                Parameters, IsDefined, IsForwardDeclared, false, false))
            {
                // A static class member goes through StaticMemberQualifier first, which may edit
                // line and move qualifier, referenceEnd and position before the conversion.
                if (Signature.IsStaticClassMember)
                {
                    StaticMemberQualifier.Qualify(ref line, ref qualifier, Signature.Name, OwnerName,
                        ref referenceEnd, ref position);
                }

                if (ConvertReference(ref line, Signature.Name, ref qualifier, typeConversionOnly, templateArguments, addedLines, ref lineIndex, output, ref qualifierStart, ref position,
                    ref referenceEnd, settings, isDeclaration))
                {
                    converted = true;
                }
            }
        }

        return converted;
    }

    public void ConvertClassLevelReferences(ref string line, string scopeName, System.Text.StringBuilder output, List<string> addedLines,
        ref int lineIndex, bool isDeclaration, bool typeConversionOnly, ConversionSettings settings)
    {
        if (Signature.IsExcluded)
        {
            return;
        }

        // The whole-word check skips the scan when the name does not occur in the line.
        if (WordSearch.IndexOfWord(line, Signature.Name, 0, true) > -1)
        {
            ConvertAllReferences(ref line, Signature.Name, ReferenceScope.ClassLevel, scopeName, addedLines, ref lineIndex, output, isDeclaration, typeConversionOnly, settings);
        }
    }

    public void ConvertReferences(ref string line, string classScopeName, string globalScopeName, System.Text.StringBuilder output, List<string> addedLines,
        ref int lineIndex, bool isDeclaration, bool typeConversionOnly, ConversionSettings settings)
    {
        if (Signature.IsExcluded)
        {
            return;
        }
        
        // A static class member is matched at class level against classScopeName. Any other member
        // is handled only when it is static or extern, at global scope against globalScopeName.
        if (Signature.IsStaticClassMember)
        {
            if (WordSearch.IndexOfWord(line, Signature.Name, 0, true) > -1)
            {
                ConvertAllReferences(ref line, Signature.Name, ReferenceScope.ClassLevel, classScopeName, addedLines, ref lineIndex, output, isDeclaration, typeConversionOnly, settings);
                return;
            }
        }
        else
        {
            if (IsStatic || IsExtern)
            {
                if (WordSearch.IndexOfWord(line, Signature.Name, 0, true) > -1)
                {
                    ConvertAllReferences(ref line, Signature.Name, ReferenceScope.Global, globalScopeName, addedLines, ref lineIndex, output, isDeclaration, typeConversionOnly, settings);
                }
            }
        }
    }

    private void ConvertAllReferences(ref string line, string name, ReferenceScope scope, string scopeName, List<string> addedLines,
        ref int lineIndex, System.Text.StringBuilder output, bool isDeclaration, bool typeConversionOnly, ConversionSettings settings)
    {
        if (typeConversionOnly && !RequiresTypeConversion)
        {
            return;
        }

        // Starting at -1 makes the first search begin at index 0. ConvertReference takes position
        // by ref and moves it past text it inserts before the name: inserting the five-character
        // "self." before a name at index 0 moves position to 5, so the next search starts at 6 and
        // the same name is not matched again.
        int position = -1;

        while ((position = WordSearch.IndexOfWord(line, name, position + 1, true)) > -1)
        {
            // Cancellation is checked once per match, so work on a long line can stop partway
            // through.
            if (AppCore.IsCancelled)
            {
                return;
            }

            string qualifier;
            int qualifierStart;
            int referenceEnd;
            string templateArguments;

            if (ReferenceMatcher.IsMatch(line, name, position, scope, OwnerName, BlockDepth, UsingNamespaces, out qualifier, out qualifierStart, out referenceEnd,
                out templateArguments, false, scopeName, Signature, isDeclaration, DeclarationSource.UserCode,
                Parameters, IsDefined, IsForwardDeclared, false, false))
            {
                ConvertReference(ref line, name, ref qualifier, typeConversionOnly, templateArguments, addedLines, ref lineIndex, output, ref qualifierStart, ref position,
                    ref referenceEnd, settings, isDeclaration);
            }
        }
    }

    /// <summary>
    /// Rewrites one matched reference in place. qualifierStart, nameStart and referenceEnd must
    /// follow every edit to line, because later steps and the caller's scan rely on them. Returns
    /// false when a variable is followed by '(' or a function's argument list cannot be found, and
    /// true otherwise.
    /// </summary>
    private bool ConvertReference(ref string line, string name, ref string qualifier, bool typeConversionOnly, string templateArguments, List<string> addedLines,
        ref int lineIndex, System.Text.StringBuilder output, ref int qualifierStart, ref int nameStart, ref int referenceEnd,
        ConversionSettings settings, bool isDeclaration)
    {
        if (settings.QualifyStaticMembers)
        {
            
            if (qualifier.Length == 0)
            {
                // With QualifyStaticMembers on, an unqualified static class member inside a class
                // or a namespace, or any member owned by Globals when a globals class is used,
                // gets its owner prefixed. For owner Foo and name count at index 10, the line gets
                // "Foo.count", and nameStart and referenceEnd each move by 4.
                if ((Signature.IsStaticClassMember && (ScopeTracker.Current.ClassDepth > 0 || OutputState.IsInClassBody(output))) ||
                    ((Signature.IsStaticClassMember && ScopeTracker.Current.NamespaceDepth > 0) ||
                    (settings.UseGlobalsClass && OwnerName == "Globals")))
                {
                    qualifier = OwnerName;
                    string prefix = OwnerName + ".";
                    line = line.Insert(nameStart, prefix);

                    nameStart += prefix.Length;
                    referenceEnd += prefix.Length;
                }
            }
            else if (Signature.IsStaticClassMember && OwnerName.Length > qualifier.Length && WordSearch.EndsWithAt(OwnerName,
                OwnerName.Length - 1, qualifier, false, true) && ScopeTracker.Current.ClassDepth == 0 && ScopeTracker.Current.NamespaceDepth > 0)
            {
                // At namespace level outside any class, a qualifier that is a shorter ending of
                // OwnerName is widened to the full owner. A 5-character qualifier replaced by an
                // 11-character owner moves nameStart and referenceEnd by 6.
                line = StringEdit.Replace(line, qualifierStart, qualifier.Length, OwnerName);

                nameStart += (OwnerName.Length - qualifier.Length);
                referenceEnd += (OwnerName.Length - qualifier.Length);
                qualifier = OwnerName;
            }
        }

        TypeDescriptor conversionType = null;

        if (MemberType is not null)
        {
            // Explicit template arguments are read from the line only when the match supplied none
            // and the member declares template parameters.
            if (Signature.IsTemplate && templateArguments.Length == 0 && Signature.TemplateParameterCount > 0)
            {
                templateArguments = TemplateArgumentHelper.GetTemplateArguments(line, nameStart, referenceEnd, Parameters);
            }

            string substitutedTypeName = MemberType.TypeName;
            string substitutedElementTypeName = MemberType.ElementTypeName;
            string substitutedModifiers = MemberType.Modifiers;

            // When the arguments substitute into the declared type, a new descriptor is built with
            // pointer, reference and const cleared and the category looked up for the new name;
            // otherwise MemberType is used unchanged.
            if (TemplateArgumentHelper.TrySubstitute(templateArguments, MemberType.TemplateParameters, qualifier, ref substitutedTypeName, ref substitutedElementTypeName,
                ref substitutedModifiers, false))
            {
                TypeCategory category = TypeCatalog.Current.GetCategory(substitutedTypeName);
                conversionType = new TypeDescriptor(substitutedTypeName, false, false, category, false, substitutedElementTypeName, substitutedModifiers);
            }
            else
            {
                conversionType = MemberType;
            }
        }

        // A type-only pass converts the type usage and returns true even when there is no type to
        // convert, skipping renaming and argument handling.
        if (typeConversionOnly)
        {
            if (conversionType is not null)
            {
                int previousQualifierStart = qualifierStart;

                TypeDescriptor.ConvertUsage(conversionType, ref line, true, addedLines, ref lineIndex, ref qualifierStart, ref referenceEnd, true, isDeclaration);

                nameStart += (qualifierStart - previousQualifierStart);
            }

            return true;
        }
        
        if (Signature.IsVariable)
        {
            // A variable name followed by '(' is left as it is and the match is reported as not
            // converted.
            if (WordSearch.NextNonBlankChar(line, nameStart + Signature.Name.Length) == '(')
            {
                return false;
            }

            IdentifierReplacer.Replace(ref line, Signature.Name, NameParser.GetQualifier(Signature.Name), NameParser.GetSimpleName(Signature.Name), nameStart);
        }
        
        if (!Signature.IsVariable)
        {
            int argumentsStart = CallParser.FindArgumentList(line, nameStart, name,
                out templateArguments);

            if (argumentsStart == -1)
            {
                return false;
            }

            int argumentsEnd = ParenthesisMatcher.FindClosing(line, argumentsStart);
            
            if (argumentsEnd == -1)
            {
                return false;
            }

            string arguments = ParenthesisMatcher.GetContents(line, argumentsStart, argumentsEnd);
            
            // ArgumentConverter can edit line outside the argument text. When it reports a change,
            // the name is searched again from qualifierStart, and the argument bounds and
            // referenceEnd are worked out again. qualifierStart assumes one separator character
            // between the qualifier and the name.
            if (arguments.Length > 0 && Parameters is not null)
            {
                bool lineChanged;
                string convertedArguments = ArgumentConverter.Convert(ref line, arguments, Parameters, qualifier, templateArguments, settings, addedLines, ref lineIndex, output,
                    out lineChanged, name);

                if (lineChanged)
                {
                    nameStart = WordSearch.IndexOfWord(line, name, qualifierStart, true);

                    if (nameStart == -1)
                    {
                        return false;
                    }

                    qualifierStart = qualifier.Length > 0 ? nameStart - qualifier.Length - 1 : nameStart;

                    argumentsStart = CallParser.FindArgumentList(line, nameStart, name,
                        out templateArguments);

                    if (argumentsStart == -1)
                    {
                        return false;
                    }

                    argumentsEnd = ParenthesisMatcher.FindClosing(line, argumentsStart);

                    if (argumentsEnd == -1)
                    {
                        return false;
                    }

                    referenceEnd = argumentsEnd + 1;
                }
                
                // After the argument text is replaced, referenceEnd moves by however far the
                // closing parenthesis moved: "f(a, b)" rewritten to "f(a, b, c)" moves it 3 places
                // right, so referenceEnd grows by 3.
                line = StringEdit.Replace(line, argumentsStart + 1, argumentsEnd - argumentsStart - 1, convertedArguments);

                int previousArgumentsEnd = argumentsEnd;

                argumentsEnd = ParenthesisMatcher.FindClosing(line, argumentsStart);

               if (argumentsEnd < previousArgumentsEnd)
                {
                    referenceEnd -= (previousArgumentsEnd - argumentsEnd);
                }
                else if (argumentsEnd > previousArgumentsEnd)
                {
                    referenceEnd += (argumentsEnd - previousArgumentsEnd);
                }
            }
        }

        // A reference wrapped as "((ref))" loses one pair of parentheses. Only the removed opening
        // one lies before the tracked positions, so each moves left by exactly one.
        if (qualifierStart > 0 && referenceEnd < line.Length && WordSearch.EndsWithAt(
            line, qualifierStart - 1, "((", true, true) && WordSearch.StartsWithAt(line, referenceEnd, "))", true, true))
        {
            int closingIndex = line.IndexOf(')', referenceEnd);
            line = line.Remove(closingIndex, 1);
            int openingIndex = line.LastIndexOf('(', qualifierStart - 1);
            line = line.Remove(openingIndex, 1);
            qualifierStart--; nameStart--; referenceEnd--;
        }
        
        // Type usage is converted only while the name still sits at nameStart, which depends on
        // the earlier edits keeping the positions accurate.
        if (conversionType is not null && nameStart < line.Length && WordSearch.StartsWithAt(line, nameStart, name, false, true))
        {
            int previousQualifierStart = qualifierStart;

            TypeDescriptor.ConvertUsage(conversionType, ref line, true, addedLines, ref lineIndex, ref qualifierStart, ref referenceEnd, false, isDeclaration);

            nameStart += (qualifierStart - previousQualifierStart);
        }
        
        if (nameStart < line.Length && WordSearch.StartsWithAt(line, nameStart, name, false, true))
        {
            string selfPrefix = "";

            if (NewName.Length > 0)
            {
                // An unqualified reference to a member that is not a static class member gets a
                // self prefix, whether or not NewName replaces the name first.
                if (qualifier.Length == 0 && !Signature.IsStaticClassMember)
                {
                    selfPrefix = Keywords.Self;
                }

                line = StringEdit.Replace(line, nameStart, name.Length, NewName);
            }
            else
            {
                if (qualifier.Length == 0 && !Signature.IsStaticClassMember)
                {
                    selfPrefix = Keywords.Self;
                }
            }

            if (selfPrefix.Length > 0)
            {
                line = line.Insert(nameStart, selfPrefix + ".");

                nameStart += (selfPrefix + ".").Length;
            }
        }
        
        // Explicit template arguments are removed only when found between qualifierStart and
        // referenceEnd, and referenceEnd then shrinks by their length.
        if (templateArguments.Length > 0)
        {
            int templateArgumentsIndex = StringEdit.FindWord(line, templateArguments, qualifierStart);

            if (templateArgumentsIndex > -1 && templateArgumentsIndex < referenceEnd)
            {
                line = line.Remove(templateArgumentsIndex, templateArguments.Length);
                referenceEnd -= templateArguments.Length;
            }
        }

        return true;
    }
    
    /// <summary>
    /// Does nothing unless both name lists are given with equal counts; each parameter then applies
    /// the whole mapping itself.
    /// </summary>
    public void ReplaceParameterTypeNames(IReadOnlyList<string> oldNames, IReadOnlyList<string> newNames)
    {
        if (Parameters is null || Parameters.Count == 0)
        {
            return;
        }

        if (oldNames is not null && newNames is not null && oldNames.Count == newNames.Count)
        {
            for (int index = 0; index < Parameters.Count; index++)
            {
                Parameters[index].ReplaceTypeName(oldNames, newNames);
            }
        }
    }

    /// <summary>
    /// Only the first old name equal to the member's type name is applied. The new descriptor is
    /// built from the split replacement text, with pointer, reference and const cleared.
    /// </summary>
    public void ReplaceMemberTypeName(IReadOnlyList<string> oldNames, IReadOnlyList<string> newNames)
    {
        if (oldNames is not null && newNames is not null && oldNames.Count == newNames.Count)
        {
            for (int index = 0; index < oldNames.Count; index++)
            {
                if (MemberType is not null && MemberType.TypeName == oldNames[index])
                {
                    CallParser.SplitType(newNames[index], out string typeName, out string elementTypeName, out string modifiers);
                    MemberType = new TypeDescriptor(typeName, false, false, TypeCatalog.Current.GetCategory(typeName), 
                        false, elementTypeName, modifiers);
                    break;
                }
            }
        }
    }
}
