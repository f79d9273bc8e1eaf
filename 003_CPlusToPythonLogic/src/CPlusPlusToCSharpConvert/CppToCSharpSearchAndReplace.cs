/*
 * Rewrites fragments of C++ source text into target-language text (C#, Java or Python) through a
 * set of independent string passes. These passes fix ternary conditions, initializer elements,
 * calls through function pointers and member pointers, op_ method calls, scope and arrow
 * operators, const and elaborated type keywords, and using directives. Most methods take the text
 * by ref and rewrite it in place, using loops that resume one character past each match and
 * re-find positions after every edit. Long loops return early when AppCore.StopConverting is set.
 * DetermineIfPreprocessorLineIsImportant buffers held-back lines in cplusplusStatements, and
 * WriteExcludedPreproccessorStatementsToFile flushes that buffer into the converted output and
 * clears it.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace CPlusPlusToCSharpConvert
{
    /// <summary>
    /// Holds no mutable state of its own; its only fields are a constant and a read-only list, and
    /// everything else is read from AppCore, TargetLanguage, TypeRegistry.Current and
    /// ClassBeingConverted.Current.
    /// </summary>
    internal static class CppToCSharpSearchAndReplace
    {
        /// <summary>
        /// DetermineIfPreprocessorLineIsImportant drops a trimmed line equal to the comment prefix
        /// followed by this text, for every target but Java.
        /// </summary>
        public const string AnonymousNamespaceEndMarker = "Dorbevo Anonymous Namespace End";

        /// <summary>
        /// Keywords stripped by RemoveTypeSpecifiers; the read-only wrapper keeps callers from
        /// changing the list.
        /// </summary>
        private static readonly IReadOnlyList<string> ElaboratedTypeKeywords = new ReadOnlyCollection<string>(new string[] { CppKeywords.Struct, CppKeywords.Class, CppKeywords.Enum, "union" });

        /// <summary>
        /// Rewrites the condition in front of each ternary '?' in place. For every '?' that
        /// StatementHelper accepts as a ternary, it takes the statement before it, bounded at
        /// logical-or level, and lets ExpressionCorrector rewrite it. A '?' that is not a ternary,
        /// has an empty condition or needs no change is skipped, and the search resumes one
        /// character later.
        /// </summary>
        public static void CleanUpQuestion(ref string input)
        {
            int signIndex = -1;
            while ((signIndex = CrossPlatform.IndexOf(input, '?', signIndex + 1)) > -1)
            {
                if (StatementHelper.IsTernaryQuestion(input, signIndex))
                {
                    //get the statement that precedes the '?'
                    string preceding = StatementHelper.GetStatementPrecedingIndex(input, signIndex, OperatorKind.LogicalOr).Trim();
                    if (preceding.Length > 0)
                    {
                        var precedingOrig = preceding;
                        if (ExpressionCorrector.CorrectPrimitiveCaseInExpression(ref preceding, false))
                        {
                            // The corrected text is spliced back at the last copy of the original
                            // condition that starts before the '?', so an identical expression
                            // earlier in the line is left alone.
                            int precedingIndex = Strings.LastIndexOf(input, precedingOrig, signIndex);
                            input = Strings.ReplaceAt(input, precedingIndex, precedingOrig.Length, preceding);
                            // Re-finds the same '?', now shifted by the change in length, so the
                            // loop's next search starts just past it; a condition grown from 3 to
                            // 7 characters moves the '?' 4 places right.
                            signIndex = input.IndexOf('?', precedingIndex + preceding.Length);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites each element of the initializer list whose opening bracket is at initEndIndex
        /// and whose closer is at replacementEndIndex. Elements go through a ReplacementStatement
        /// built from init. Nested array initializers are handled by recursion, and dictionary
        /// elements must be "{key, value}" pairs. Any element that cannot be handled abandons the
        /// whole list and leaves x unchanged.
        /// </summary>
        public static void CorrectPrimitiveArrayInitializationCasesInExpression(ref string x, string init, ConvertArrayTypeToTypeHandling handling, int dimensions, bool ternaryCleanedUp, int initEndIndex, ref int replacementEndIndex)
        {
            // Without an element type no replacement statement can be built, so the text is left
            // as it is.
            if (init.Length == 0)
                return;

            // leftSide is the text between the opening bracket at initEndIndex and its matching
            // closer, that is, the element list.
            string leftSide = StringParsingHelper.SubstringWithinOuterMostCharacters(x, initEndIndex);

            if (leftSide.Length > 0)
            {
                string replacementLeftSide = "";

                // One replacement statement, built from the element type with empty left and right
                // parts, is reused for every element at this level.
                ReplacementStatement replacementStatement = new ReplacementStatement(init, replacementLeftSide, "", ternaryCleanedUp);

                // Splits on commas at the top level only, so a nested initializer such as {1, 2}
                // stays in one element.
                var leftSideParams = CrossPlatform.SplitParameterList(leftSide, ',', false);

                // The rebuilt list always uses ", " between elements, so even an unchanged list
                // written as "1,2" differs from leftSide and is written back as "1, 2".
                string leftParamsSoFar = "";
                bool foundNoncorrectableParam = false;
                for (int i = 0; i < leftSideParams.Count; i++)
                {
                    if (i > 0)
                    {
                        leftParamsSoFar += ", ";
                    }

                    string param = leftSideParams[i].Trim();

                    // A nested initializer in a multi-dimensional array is handled by recursion
                    // with one dimension fewer instead of by the replacement statement.
                    if ((handling == ConvertArrayTypeToTypeHandling.ArrayType) && dimensions > 1 && param.EndsWith('}'))
                    {
                        if (TargetLanguage.IsCSharp && (!Strings.StartsWith(param, "new ")))
                        {
                            // For C#, gives the nested initializer its own array creation: "new",
                            // the element type, dimensions-1 copies of "[]", then the braces, so
                            // with init "int" and 3 dimensions it reads "new int[][] {..}".
                            param = "new " + init + CrossPlatform.Duplicate(dimensions - 1, "[]") + " " + param;
                        }
                        int paramEnd = param.Length - 1;
                        // paramEnd is the element's closing '}' and innerParamsStart its matching
                        // '{', so the recursive call sees the element the same way this call sees
                        // x.
                        int innerParamsStart = StringParsingHelper.IndexOfBeginningOfOuterMostCharacters(param, paramEnd);
                        // Returning here happens before x is written, so a cancelled conversion
                        // leaves this level's list unchanged.
                        if (AppCore.StopConverting)
                            return;
                        // The recursive call rewrites param in place, which may include
                        // normalising its separators, before param is appended.
                        CorrectPrimitiveArrayInitializationCasesInExpression(ref param, init, handling, dimensions - 1, ternaryCleanedUp, innerParamsStart, ref paramEnd);
                        leftParamsSoFar += param;
                    }
                    else
                    {
                        // With no array or dictionary handling, a braced element cannot be
                        // rewritten, so the whole list is abandoned.
                        if (handling == ConvertArrayTypeToTypeHandling.None && param.StartsWith('{'))
                        {
                            foundNoncorrectableParam = true;
                            break;
                        }
                        // Dictionary elements must be braced pairs; any other form abandons the
                        // whole list.
                        if (handling == ConvertArrayTypeToTypeHandling.DictionaryType)
                        {
                            if (!param.StartsWith('{') || !param.EndsWith('}'))
                            {
                                foundNoncorrectableParam = true;
                                break;
                            }
                        }

                        // dubs is filled only for dictionary elements and holds the key and value
                        // used when rebuilding the pair.
                        List<string> dubs = null;
                        string replacementParam;

                        if (handling == ConvertArrayTypeToTypeHandling.None || handling == ConvertArrayTypeToTypeHandling.ArrayType)
                            replacementParam = param;
                        else
                        {
                            // Takes the text between the element's first and last characters, that
                            // is, inside its braces.
                            string inBraces = StringParsingHelper.SubstringWithinOuterMostCharacters(param, 0, param.Length - 1);
                            if (inBraces.Length > 0)
                            {
                                dubs = CrossPlatform.SplitParameterList(inBraces, ',', false);
                                // Only a two-part pair is accepted: {1, x} gives key "1" and value
                                // "x", while {1} or {1, 2, 3} abandons the list.
                                if (dubs.Count == 2)
                                    replacementParam = dubs[1].Trim();
                                else
                                {
                                    foundNoncorrectableParam = true;
                                    break;
                                }
                            }
                            else
                            {
                                foundNoncorrectableParam = true;
                                break;
                            }
                        }

                        // Rewrites the element itself, or for dictionaries the value alone.
                        replacementStatement.Apply(ref replacementParam, false);

                        // Array and plain elements are appended as rewritten; a dictionary value
                        // is put back into a rebuilt "{key, value}" pair whose key is only
                        // trimmed.
                        if (handling == ConvertArrayTypeToTypeHandling.None || handling == ConvertArrayTypeToTypeHandling.ArrayType)
                            leftParamsSoFar += replacementParam;
                        else
                            leftParamsSoFar += "{" + dubs[0].Trim() + ", " + replacementParam + "}";
                    }
                }
                // x changes only when every element was handled and the rebuilt list differs from
                // the original.
                if ((!foundNoncorrectableParam) && leftParamsSoFar != leftSide)
                {
                    // Replaces the characters strictly between the brackets: with the opener at 4
                    // and the closer at 10, that is the 5 characters from 5 to 9.
                    x = Strings.ReplaceAt(x, initEndIndex + 1, replacementEndIndex - initEndIndex - 1, leftParamsSoFar);
                    // Moves the caller's end index to the closing bracket's new position, because
                    // the list's length may have changed.
                    replacementEndIndex = StringParsingHelper.IndexOfWithinOuterMostCharacters(x, initEndIndex);
                }
            }
        }

        /// <summary>
        /// Applies when x is a whole parenthesized cast whose text starts with "(",
        /// TargetKeywords.TypeKeyword, a space, toType and "(". It rewrites "x.memberName" in
        /// statement to "toType.memberName", reduces x to toType, and shifts both conversion
        /// indexes by the change in length.
        /// </summary>
        public static void ConvertCastQualifiedStaticAccess(ref string statement, ref string x, string memberName, string toType, ref int leftParenStatementConversionIndex, ref int cplusplusStatementConversionIndex)
        {
            if (Strings.StartsWith(x, "(" + TargetKeywords.TypeKeyword + " " + toType + "("))
            {
                // StartsWith has already put a '(' at index 0, so testIndex is 0.
                int testIndex = x.IndexOf('(');
                // Requires the parenthesis opened at x[0] to close at x's last character, so x is
                // one parenthesized expression and not a cast followed by more text.
                if (StringParsingHelper.IndexOfWithinOuterMostCharacters(x, testIndex) == x.Length - 1)
                {
                    string convertedLeft = toType;
                    // The delta is negative whenever toType is shorter than x: a 20-character x
                    // and a 5-character toType give -15, and both indexes move back 15 places to
                    // stay aligned with the shortened statement.
                    int lengthDelta = convertedLeft.Length - x.Length;
                    statement = CrossPlatform.ReplaceWord(statement, x + "." + memberName, convertedLeft + "." + memberName, true, true);
                    statement = CrossPlatform.ReplaceWord(statement, x + "." + memberName, convertedLeft + "." + memberName, true, true);
                    x = convertedLeft;
                    leftParenStatementConversionIndex += lengthDelta;
                    cplusplusStatementConversionIndex += lengthDelta;
                }
            }
        }

        /// <summary>
        /// Turns calls through a dereferenced function pointer into direct calls: "(*fp)(1)"
        /// becomes "fp(1)", or "fp.invoke(1)" for Java and Python.
        /// </summary>
        public static void RemoveFunctionPointerDereference(ref string x)
        {
            // Normalising "( *" to "(*" lets the single search string below find both spellings.
            x = CrossPlatform.Replace(x, "( *", "(*", true, true);
            int dereferenceIndex = -1;
            while ((dereferenceIndex = CrossPlatform.IndexOf(x, "(*", dereferenceIndex + 1, true)) > -1)
            {
                if (AppCore.StopConverting)
                    return;

                int endParen = StringParsingHelper.IndexOfWithinOuterMostCharacters(x, dereferenceIndex);
                // Rewrites only when the parenthesis has a matching closer, holds more than a bare
                // "*", and is followed, after any whitespace, by '(', that is, when the
                // dereferenced pointer is being called.
                if (endParen != -1 && !(StringParsingHelper.SubstringWithinOuterMostCharacters(x, dereferenceIndex, endParen) == "*") && x.Length > endParen + 1 && CrossPlatform.NextNonWhitespaceChar(x, endParen + 1) == '(')
                {
                    // Edits run right to left so earlier indexes stay valid. For "(*fp)(1)",
                    // ".invoke" goes in at 5, the ')' at 4 is removed, then "(*" at 0, giving
                    // "fp.invoke(1)".
                    if (TargetLanguage.IsJava || TargetLanguage.IsPython)
                        x = x.Insert(endParen + 1, ".invoke");
                    x = x.Remove(endParen, 1);
                    x = x.Remove(dereferenceIndex, 2);
                    // Every "this.*" in x is also collapsed to "this." after each rewrite.
                    x = x.Replace("this.*", "this.");
                }
            }
        }

        /// <summary>
        /// Rewrites calls through pointers to members, first written with "-&gt;*" and then with
        /// ".*", into calls of the member pointer itself; the object expression in front of the
        /// operator is removed.
        /// </summary>
        public static void CorrectPrimitivePointerToMemberDereferenceCasesInExpression(ref string x)
        {
            x = CrossPlatform.Replace(x, "-> *", "->*", true, true);
            int pointerToMemberDeferenceIndex = -1;
            while ((pointerToMemberDeferenceIndex = CrossPlatform.IndexOf(x, "->*", pointerToMemberDeferenceIndex + 1, true)) > -1)
            {
                if (AppCore.StopConverting)
                    return;
                // Only an operator inside round brackets is handled; those brackets must be
                // followed by '(' for the text to be a call.
                if (StringParsingHelper.IsWrappedInCharacters(x, pointerToMemberDeferenceIndex, BracketKind.Round))
                {
                    int left = StringParsingHelper.IndexOfEnclosingOpenCharacter(x, pointerToMemberDeferenceIndex, BracketKind.Round);
                    int endParen = StringParsingHelper.IndexOfWithinOuterMostCharacters(x, left);
                    if (endParen != -1 && x.Length > endParen + 1 && CrossPlatform.NextNonWhitespaceChar(x, endParen + 1) == '(')
                    {
                        if (TargetLanguage.IsJava || TargetLanguage.IsPython)
                            x = x.Insert(endParen + 1, ".invoke");
                        x = x.Remove(endParen, 1);
                        // For "(o->*pm)(1)": the ')' at 7 is removed first, then the 4 characters
                        // "o->*" from 1, then the '(' at 0, leaving "pm(1)"; Java and Python get
                        // "pm.invoke(1)".
                        x = x.Remove(left + 1, pointerToMemberDeferenceIndex + 2 - left);
                        x = x.Remove(left, 1);
                    }
                }
            }

            // Second pass for ".*"; the removed span ends one character earlier because the
            // operator is two characters long, so "(o.*pm)(1)" becomes "pm(1)".
            x = CrossPlatform.Replace(x, ". *", ".*", true, true);
            pointerToMemberDeferenceIndex = -1;
            while ((pointerToMemberDeferenceIndex = CrossPlatform.IndexOf(x, ".*", pointerToMemberDeferenceIndex + 1, true)) > -1)
            {
                if (AppCore.StopConverting)
                    return;
                if (StringParsingHelper.IsWrappedInCharacters(x, pointerToMemberDeferenceIndex, BracketKind.Round))
                {
                    int left = StringParsingHelper.IndexOfEnclosingOpenCharacter(x, pointerToMemberDeferenceIndex, BracketKind.Round);
                    int endParen = StringParsingHelper.IndexOfWithinOuterMostCharacters(x, left);
                    if (endParen != -1 && x.Length > endParen + 1 && CrossPlatform.NextNonWhitespaceChar(x, endParen + 1) == '(')
                    {
                        if (TargetLanguage.IsJava || TargetLanguage.IsPython)
                            x = x.Insert(endParen + 1, ".invoke");
                        x = x.Remove(endParen, 1);
                        x = x.Remove(left + 1, pointerToMemberDeferenceIndex + 1 - left);
                        x = x.Remove(left, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Turns calls of the .NET operator-method names, such as op_Addition, back into operator
        /// syntax. "Vec.op_Addition(a, b)" first becomes "Vec.op_Addition(a + b)", then the
        /// qualifier and name are removed, leaving "(a + b)".
        /// </summary>
        public static void CorrectPrimitiveOperatorCasesInExpression(ref string x)
        {
            int opIndex = -1;
            // x can shrink after each rewrite while the search resumes one past the last match, so
            // the start index is checked against the current length.
            while (x.Length > opIndex && (opIndex = CrossPlatform.IndexOfAfter(x, "op_", opIndex + 1, false)) > -1)
            {
                if (AppCore.StopConverting)
                    return;
                // A match preceded by an identifier character is part of a longer name, such as
                // "myop_x", and is skipped.
                if (opIndex <= 0 || !IdentifierHelper.IsIdentifierChar(x[opIndex - 1]))
                {
                    int left = x.IndexOf('(', opIndex);
                    // A name with no '(' after it ends the whole pass, not just this match.
                    if (left == -1)
                        return;
                    string opName = x.Substring(opIndex, left - opIndex).Trim();
                    // op_Explicit is not rewritten; it is only reported as a conversion error.
                    if (opName == "op_Explicit")
                        Message.WriteConversionError(ConversionError.OpExplicitMustBeConvertedManually);
                    else
                    {
                        // Reads the symbol ending two characters before the name, which is the
                        // type in front of a one-character separator such as the '.' in
                        // "Vec.op_Addition"; when no symbol is found, nothing is rewritten.
                        string typeName = IdentifierHelper.GetSymbolBeforeIndex(x, opIndex - 1 - 1);
                        if (typeName.Length != 0)
                        {
                            // op_Implicit becomes a cast: "T.op_Implicit(v)" turns into "(T)(v)".
                            if (opName == "op_Implicit")
                                x = CrossPlatform.Replace(x, typeName + "." + opName, "(" + typeName + ")", true, true);
                            else
                            {
                                // Contents between the '(' at left and its closer; an empty or
                                // blank list leaves the call unchanged.
                                string paramList = StringParsingHelper.GetContentsWithinBrackets(x, left);
                                if (!string.IsNullOrWhiteSpace(paramList))
                                {
                                    var ps = CrossPlatform.SplitParameterList(paramList, ',', false);
                                    string replacement = "";
                                    // Each name maps to its operator only when the argument count
                                    // matches its arity; an unknown name or a wrong count leaves
                                    // replacement empty and the call untouched.
                                    switch (opName)
                                    {
                                        case "op_Addition":
                                            if (ps.Count == 2)
                                                replacement = ps[0].Trim() + " + " + ps[1].Trim();
                                            break;
                                        case "op_BitwiseAnd":
                                            if (ps.Count == 2)
                                                replacement = ps[0].Trim() + " & " + ps[1].Trim();
                                            break;
                                        case "op_BitwiseOr":
                                            if (ps.Count == 2)
                                                replacement = ps[0].Trim() + " | " + ps[1].Trim();
                                            break;
                                        case "op_Decrement":
                                            if (ps.Count == 1)
                                                replacement = ps[0].Trim() + "--";
                                            break;
                                        case "op_Division":
                                            if (ps.Count == 2)
                                                replacement = ps[0].Trim() + " / " + ps[1].Trim();
                                            break;
                                        case "op_Equality":
                                            if (ps.Count == 2)
                                                replacement = ps[0].Trim() + " == " + ps[1].Trim();
                                            break;
                                        case "op_ExclusiveOr":
                                            if (ps.Count == 2)
                                                replacement = ps[0].Trim() + " ^ " + ps[1].Trim();
                                            break;
                                        case "op_GreaterThan":
                                            if (ps.Count == 2)
                                                replacement = ps[0].Trim() + " > " + ps[1].Trim();
                                            break;
                                        case "op_GreaterThanOrEqual":
                                            if (ps.Count == 2)
                                                replacement = ps[0].Trim() + " >= " + ps[1].Trim();
                                            break;
                                        case "op_Increment":
                                            if (ps.Count == 1)
                                                replacement = ps[0].Trim() + "++";
                                            break;
                                        case "op_Inequality":
                                            if (ps.Count == 2)
                                                replacement = ps[0].Trim() + " != " + ps[1].Trim();
                                            break;
                                        case "op_LeftShift":
                                            if (ps.Count == 2)
                                                replacement = ps[0].Trim() + " << " + ps[1].Trim();
                                            break;
                                        case "op_LessThan":
                                            if (ps.Count == 2)
                                                replacement = ps[0].Trim() + " < " + ps[1].Trim();
                                            break;
                                        case "op_LessThanOrEqual":
                                            if (ps.Count == 2)
                                                replacement = ps[0].Trim() + " <= " + ps[1].Trim();
                                            break;
                                        case "op_Modulus":
                                            if (ps.Count == 2)
                                                replacement = ps[0].Trim() + " % " + ps[1].Trim();
                                            break;
                                        case "op_Multiply":
                                            if (ps.Count == 2)
                                                replacement = ps[0].Trim() + " * " + ps[1].Trim();
                                            break;
                                        case "op_Negation":
                                            if (ps.Count == 1)
                                                replacement = "!" + ps[0].Trim();
                                            break;
                                        case "op_OnesComplement":
                                            if (ps.Count == 1)
                                                replacement = "~" + ps[0].Trim();
                                            break;
                                        case "op_RightShift":
                                            if (ps.Count == 2)
                                                replacement = ps[0].Trim() + " >> " + ps[1].Trim();
                                            break;
                                        case "op_Subtraction":
                                            if (ps.Count == 2)
                                                replacement = ps[0].Trim() + " - " + ps[1].Trim();
                                            break;
                                        case "op_UnaryNegation":
                                            if (ps.Count == 1)
                                                replacement = "-" + ps[0].Trim();
                                            break;
                                        case "op_UnaryPlus":
                                            if (ps.Count == 1)
                                                replacement = "+" + ps[0].Trim();
                                            break;
                                    }
                                    if (replacement.Length > 0)
                                    {
                                        // The argument list is replaced first, at its original
                                        // position, before removing the qualifier shifts the text.
                                        x = Strings.ReplaceAt(x, left + 1, paramList.Length, replacement);
                                        // Removes every "Type.op_Name" with this type and name in
                                        // x, not only this one.
                                        x = CrossPlatform.Replace(x, typeName + "." + opName, "", false, true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks a list of base-class identifiers and rewrites members reached through each
        /// accessor name into access through the base keyword. It then recurses into each class's
        /// own registered base classes.
        /// </summary>
        public static void CorrectPrimitiveInvocationCasesInExpression(ref string x, IReadOnlyList<AlreadyDefinedIdentifer> computedUnknownsFromLogic, bool derivedContainsAssociationToInitializerParam, string associatedPrimitiveFieldWhichMightBeEquivalentToMember, bool mightBeNormalBooleanField)
        {
            // Nothing is done without a list, or when the derived class is tied to an initializer
            // parameter.
            if (computedUnknownsFromLogic == null) return;

            if (derivedContainsAssociationToInitializerParam) return;

            for (int unk = 0; unk < computedUnknownsFromLogic.Count; unk++)
            {
                string accessorName = computedUnknownsFromLogic[unk].accessorName;
                string typeName = computedUnknownsFromLogic[unk].specialization;
                // An entry whose accessor name equals the one passed in is skipped. The parameter
                // is then reused to hold the current accessor, so the recursion below receives it
                // and a base entry listed under the same name is not processed again.
                if (accessorName != associatedPrimitiveFieldWhichMightBeEquivalentToMember)
                {
                    associatedPrimitiveFieldWhichMightBeEquivalentToMember = accessorName;
                    // Scope-qualified access becomes member access: "this->N::f" and "N::f" both
                    // become "N.f", and so do both forms written with N immediately followed by
                    // the specialization text.
                    x = CrossPlatform.Replace(x, "this->" + associatedPrimitiveFieldWhichMightBeEquivalentToMember + "::", associatedPrimitiveFieldWhichMightBeEquivalentToMember + ".", true, true);
                    x = CrossPlatform.Replace(x, associatedPrimitiveFieldWhichMightBeEquivalentToMember + "::", associatedPrimitiveFieldWhichMightBeEquivalentToMember + ".", true, true);
                    if (typeName.Length > 0)
                    {
                        x = CrossPlatform.Replace(x, "this->" + associatedPrimitiveFieldWhichMightBeEquivalentToMember + typeName + "::", associatedPrimitiveFieldWhichMightBeEquivalentToMember + ".", true, true);
                        x = CrossPlatform.Replace(x, associatedPrimitiveFieldWhichMightBeEquivalentToMember + typeName + "::", associatedPrimitiveFieldWhichMightBeEquivalentToMember + ".", true, true);
                    }

                    TypeInfo baseClassInfo;
                    // When N is not a registered type, "N[" becomes the base keyword followed by
                    // "["; for a possible boolean field, only the text after the first '=' is
                    // changed.
                    if (!TypeRegistry.Current.IsKnownType(associatedPrimitiveFieldWhichMightBeEquivalentToMember))
                    {
                        if (mightBeNormalBooleanField)
                        {
                            int equalsIndex = x.IndexOf('=');
                            if (equalsIndex > -1)
                            {
                                string rightSide = x.Substring(equalsIndex + 1);
                                rightSide = CrossPlatform.Replace(rightSide, associatedPrimitiveFieldWhichMightBeEquivalentToMember + "[", TargetKeywords.BaseKeyword + "[", true, true);
                                x = x.Substring(0, equalsIndex + 1) + rightSide;
                            }
                        }
                        else
                            x = CrossPlatform.Replace(x, associatedPrimitiveFieldWhichMightBeEquivalentToMember + "[", TargetKeywords.BaseKeyword + "[", true, true);
                    }

                    // Two passes run, first over "&N." prefixes and then over plain "N." ones. The
                    // first pass strips the '&' from prefixes it does not convert, so the second
                    // pass sees them.
                    for (int i = 1; i <= 2; i++)
                    {
                        string associatedPrimitiveFieldMemberPrefix;
                        if (i == 1)
                            associatedPrimitiveFieldMemberPrefix = "&" + associatedPrimitiveFieldWhichMightBeEquivalentToMember + ".";
                        else
                            associatedPrimitiveFieldMemberPrefix = associatedPrimitiveFieldWhichMightBeEquivalentToMember + ".";
                        int memberIndex = -1;
                        while ((memberIndex = CrossPlatform.IndexOfWord(x, associatedPrimitiveFieldMemberPrefix, memberIndex + 1, true)) > -1)
                        {
                            if (AppCore.StopConverting)
                                return;
                            // afterPrefix is the member name following the prefix, and
                            // afterPrefixEnd the index just past it.
                            string afterPrefix = IdentifierHelper.GetSymbolFollowingIndex(x, memberIndex + associatedPrimitiveFieldMemberPrefix.Length);
                            int afterPrefixEnd = Strings.IndexOf(x, afterPrefix, memberIndex + associatedPrimitiveFieldMemberPrefix.Length) + afterPrefix.Length;
                            // An operator member call becomes an operator expression on the base
                            // keyword: "N.operator+(y)" becomes the base keyword, " + " and "y".
                            if (afterPrefix == CppKeywords.Operator)
                            {
                                if (afterPrefixEnd < x.Length)
                                {
                                    int paramStart;
                                    // A call operator must be written "()", and its arguments
                                    // start at the next '('; any other '(' directly after
                                    // "operator" is skipped.
                                    if (CrossPlatform.NextNonWhitespaceChar(x, afterPrefixEnd) == '(')
                                    {
                                        if (!CrossPlatform.ContainsAt(x, afterPrefixEnd, "()", true, true))
                                            continue;
                                        int operatorParen = Strings.IndexOf(x, "()", afterPrefixEnd);
                                        paramStart = x.IndexOf('(', operatorParen + 1);
                                    }
                                    else
                                        paramStart = x.IndexOf('(', afterPrefixEnd);

                                    // The operator symbol is the text between "operator" and the
                                    // argument list, for example "+".
                                    string parameter = x.Substring(afterPrefixEnd, paramStart - afterPrefixEnd).Trim();

                                    int paramEnd = StringParsingHelper.IndexOfWithinOuterMostCharacters(x, paramStart);
                                    string ps = StringParsingHelper.SubstringWithinOuterMostCharacters(x, paramStart, paramEnd);

                                    // Replaces everything from the prefix through the closing ')'
                                    // of the arguments.
                                    x = Strings.ReplaceAt(x, memberIndex, 1 + paramEnd - memberIndex, TargetKeywords.BaseKeyword + " " + parameter + " " + ps);
                                }
                            }
                            else if (afterPrefixEnd < x.Length && CrossPlatform.NextNonWhitespaceChar(x, afterPrefixEnd) == '(')
                            {
                                int paramsStart = x.IndexOf('(', afterPrefixEnd);
                                string paramList = StringParsingHelper.SubstringWithinOuterMostCharacters(x, paramsStart);

                                int numParams;
                                if (paramList.Length == 0)
                                    numParams = 0;
                                else
                                    numParams = CrossPlatform.SplitParameterList(paramList, ',', false).Count;

                                // The registry decides, using the argument count (2 for "N.f(a,
                                // b)", 0 for "N.f()"), whether the member is an operator of N; if
                                // so, the prefix becomes the base keyword plus '.'.
                                if (TypeRegistry.Current.IsCppOperatorApplicableToType(afterPrefix, numParams, associatedPrimitiveFieldWhichMightBeEquivalentToMember))
                                    x = Strings.ReplaceAt(x, memberIndex, associatedPrimitiveFieldMemberPrefix.Length, TargetKeywords.BaseKeyword + ".");
                            }
                            else if (TypeRegistry.Current.IsCppOperatorApplicableToType(afterPrefix, associatedPrimitiveFieldWhichMightBeEquivalentToMember) || TypeRegistry.Current.IsCppMacroApplicableToType(afterPrefix, associatedPrimitiveFieldWhichMightBeEquivalentToMember))
                                x = Strings.ReplaceAt(x, memberIndex, associatedPrimitiveFieldMemberPrefix.Length, TargetKeywords.BaseKeyword + ".");
                            else
                            {
                                // Unconverted members keep their accessor; on the first pass only
                                // the '&' is removed.
                                if (i == 1)
                                    x = Strings.ReplaceAt(x, memberIndex, associatedPrimitiveFieldMemberPrefix.Length, associatedPrimitiveFieldMemberPrefix.TrimStart('&'));
                            }
                        }
                    }

                    // Looks up N's type info by name and by the signature of its specialization,
                    // so inherited members further up are converted by the recursive call.
                    baseClassInfo = TypeRegistry.Current.GetTypeInfo(associatedPrimitiveFieldWhichMightBeEquivalentToMember, SignatureHelper.ComputeSignature(typeName));
                    if (baseClassInfo != null)
                    {
                        IReadOnlyList<AlreadyDefinedIdentifer> baseClassDerivedToDisplay = baseClassInfo.BaseClasses;
                        if (baseClassDerivedToDisplay != null)
                        {
                            if (AppCore.StopConverting)
                                return;
                            CorrectPrimitiveInvocationCasesInExpression(ref x, baseClassDerivedToDisplay, derivedContainsAssociationToInitializerParam, associatedPrimitiveFieldWhichMightBeEquivalentToMember, mightBeNormalBooleanField);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Performs the same conversion for the class being converted, using the statics keyword.
        /// Its C#-style name qualifying a member is replaced when the registry knows the member as
        /// an operator or macro of that class.
        /// </summary>
        public static void CorrectPrimitiveInvocationCasesInStaticsExpression(ref string x, bool mightBeNormalBooleanField)
        {
            string comPrefix = ClassBeingConverted.Current.GetCsharpifiedName();
            // Nothing happens when the current class has no name, or when the value may be a plain
            // boolean field.
            if (comPrefix.Length == 0)
                return;

            if (mightBeNormalBooleanField)
                return;

            // Class-scope access "C::m" becomes "C.m" first, so the prefix search below finds it.
            x = CrossPlatform.Replace(x, comPrefix + "::", comPrefix + ".", true, true);

            // As in the base-class case, the "&C." pass removes the '&' from prefixes it does not
            // convert, and the "C." pass then sees them again.
            for (int i = 1; i <= 2; i++)
            {
                string comPrefixNoNS;
                if (i == 1)
                    comPrefixNoNS = "&" + comPrefix + ".";
                else
                    comPrefixNoNS = comPrefix + ".";
                int index = -1;
                while ((index = CrossPlatform.IndexOfWord(x, comPrefixNoNS, index + 1, true)) > -1)
                {
                    if (AppCore.StopConverting)
                        return;
                    string afterThisPointer = IdentifierHelper.GetSymbolFollowingIndex(x, index + comPrefixNoNS.Length);
                    int afterThisPointerEnd = Strings.IndexOf(x, afterThisPointer, index + comPrefixNoNS.Length) + afterThisPointer.Length;
                    if (afterThisPointerEnd < x.Length && CrossPlatform.NextNonWhitespaceChar(x, afterThisPointerEnd) == '(')
                    {
                        int paramsStart = x.IndexOf('(', afterThisPointerEnd);
                        string paramList = StringParsingHelper.SubstringWithinOuterMostCharacters(x, paramsStart);

                        int numParams;
                        if (paramList.Length == 0)
                            numParams = 0;
                        else
                            numParams = CrossPlatform.SplitParameterList(paramList, ',', false).Count;

                        // Calls are checked with their argument count, for example 2 for "C.f(a,
                        // b)" and 0 for "C.f()".
                        if (TypeRegistry.Current.IsCppOperatorApplicableToType(afterThisPointer, numParams, comPrefix))
                            x = Strings.ReplaceAt(x, index, comPrefixNoNS.Length, TargetKeywords.StaticsKeyword + ".");
                    }
                    else if (TypeRegistry.Current.IsCppOperatorApplicableToType(afterThisPointer, comPrefix) || TypeRegistry.Current.IsCppMacroApplicableToType(afterThisPointer, comPrefix))
                        x = Strings.ReplaceAt(x, index, comPrefixNoNS.Length, TargetKeywords.StaticsKeyword + ".");
                    else
                    {
                        if (i == 1)
                            x = Strings.ReplaceAt(x, index, comPrefixNoNS.Length, comPrefixNoNS.TrimStart('&'));
                    }
                }
            }
        }

        /// <summary>
        /// Converts C++ scope and arrow syntax to dot syntax: "a::b-&gt;c" becomes "a.b.c", while a
        /// "::" with no name before it, as in "::f()", is removed.
        /// </summary>
        public static void ConvertScopeOperators(ref string x)
        {
            // Dereferences such as "(*p).m" are collapsed to "p.m" before any scope or arrow is
            // replaced.
            RemoveRedundantDereferences(ref x);
            int scopeIndex = -1;
            while ((scopeIndex = CrossPlatform.IndexOf(x, "::", scopeIndex + 1, true)) > -1)
            {
                if (AppCore.StopConverting)
                    return;
                if (scopeIndex > 0)
                {
                    char preceding = x[scopeIndex - 1];
                    // Only a "::" that follows a letter, a digit, '_' or a closing '>', ']' or ')'
                    // becomes '.'; one after a space or an operator is removed.
                    if (IdentifierHelper.IsLetter(preceding) || char.IsDigit(preceding) || preceding == '_' || preceding == '>' || preceding == ']' || preceding == ')')
                    {
                        string beforeScope = x.Substring(0, scopeIndex);
                        // The "::" is left in place when the text before it ends with "std", and,
                        // for Java, when that text contains "java.io.File" anywhere.
                        if ((!TargetLanguage.IsJava || !Strings.Contains(beforeScope, "java.io.File")) && !CrossPlatform.EndsWithAt(beforeScope, beforeScope.Length - 1, "std", false, true))
                            x = Strings.ReplaceAt(x, scopeIndex, 2, ".");
                    }
                    else
                        x = x.Remove(scopeIndex, 2);
                }
                else
                    x = x.Remove(scopeIndex, 2);
            }
            // Every remaining "->" becomes '.'; the next line puts back "operator ->" wherever
            // this produced "operator .".
            x = CrossPlatform.Replace(x, "->", ".", true, true);
            x = CrossPlatform.ReplaceWord(x, CppKeywords.Operator + " .", CppKeywords.Operator + " ->", false, true);
        }

        /// <summary>
        /// Collapses "(*p).m" to "p.m" when the dereferenced text is a plain identifier.
        /// </summary>
        private static void RemoveRedundantDereferences(ref string x)
        {
            // Normalising "( *" and ") ." first lets the search and the '.' check below treat
            // spaced forms alike.
            x = CrossPlatform.Replace(x, "( *", "(*", true, true);
            x = CrossPlatform.Replace(x, ") .", ").", true, true);
            int dereferenceIndex = -1;
            while ((dereferenceIndex = CrossPlatform.IndexOf(x, "(*", dereferenceIndex + 1, true)) > -1)
            {
                if (AppCore.StopConverting)
                    return;
                int endParen = StringParsingHelper.IndexOfWithinOuterMostCharacters(x, dereferenceIndex);
                // Only a dereference directly followed by '.' is considered.
                if (endParen > -1 && x.Length > endParen + 1 && x[endParen + 1] == '.')
                {
                    int innerStart = dereferenceIndex + 2;
                    string inner = x.Substring(innerStart, endParen - innerStart).Trim();
                    // A dereferenced call result such as "(*f()).m" ends the whole pass, leaving
                    // it and any later dereferences as they are.
                    if (inner.EndsWith(')'))
                        break;
                    if (IdentifierHelper.IsIdentifier(inner))
                    {
                        // Removal runs right to left: for "(*p).x", the ')' at 3 is removed first,
                        // then "(*" at 0, giving "p.x".
                        x = x.Remove(endParen, 1);
                        x = x.Remove(dereferenceIndex, 2);
                    }
                }
            }
        }

        /// <summary>
        /// Turns an alias whose text ns contains both '(' and '=' into a typedef line that keeps
        /// x's leading whitespace. It returns false with x unchanged otherwise, or when the first
        /// '(' has no matching closer.
        /// </summary>
        public static bool IsUsingTypeDef(ref string x, string ns)
        {
            int parenIndex = ns.IndexOf('(');
            if (parenIndex == -1)
                return false;
            int equalsIndex = ns.IndexOf('=');
            if (equalsIndex > -1)
            {
                string aliasName = ns.Substring(0, equalsIndex).Trim();
                string aliasedType = ns.Substring(equalsIndex + 1).TrimStart();
                // A bare "function" word is qualified so the check below catches function-object
                // aliases; these are written as "typedef", the aliased type and the alias name.
                aliasedType = CrossPlatform.ReplaceWord(aliasedType, "function", "std::function", true, true);
                if (Strings.StartsWith(aliasedType, "std::function"))
                {
                    x = CrossPlatform.LeadingWhitespace(x) + "typedef " + aliasedType + " " + aliasName + ";";
                    return true;
                }
                // Otherwise the alias name is inserted before the ')' that matches ns's first '(':
                // "Fp = void(*)(int)" becomes "typedef void(*Fp)(int);".
                int closeParen = StringParsingHelper.IndexOfWithinOuterMostCharacters(ns, parenIndex);
                if (closeParen > -1)
                {
                    ns = ns.Insert(closeParen, aliasName);
                    string typedefBody = ns.Substring(equalsIndex + 1).TrimStart();
                    x = CrossPlatform.LeadingWhitespace(x) + "typedef " + typedefBody + ";";
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Handles typedef and using lines. It returns true when the line was handled here and
        /// false when it is neither, leaving x for the caller. lineExcludedFromResults marks a
        /// dropped line, and forceProcessScopeToSkip marks a line turned into a typedef.
        /// </summary>
        public static bool ConvertVariableDeclarationWithCleanup(ref string x, List<string> cplusplusStatements, StringBuilder convertedFile, string leadingTrivialComments, out bool lineExcludedFromResults, out bool forceProcessScopeToSkip, ref int cplusplusStatementConversionIndex, ref string currentCPlusToCSharpConversionIndexedTypedefName)
        {
            lineExcludedFromResults = false;
            forceProcessScopeToSkip = false;

            // A typedef that still holds substitutions is reported, turned into a message-prefixed
            // line, and excluded.
            if (TypedefHelper.TypeDefRemainsWithSubstitutions(x))
            {
                lineExcludedFromResults = true;
                Message.WriteConversionError(ConversionError.ConditionalTypeDef);
                x = CommentHelper.MessagePrefix + x;
                return true;
            }

            if (CrossPlatform.ContainsAt(x, 0, "using ", true, true))
            {
                bool usingNamespace;
                // usingNamespace ends up false for "using namespace X" and true for other using
                // lines; the directive is also rewritten to a plain "using X".
                if (CrossPlatform.ContainsAt(x, 0, "using namespace ", true, true))
                {
                    x = CrossPlatform.Replace(x, "using namespace", "using", true, true);
                    usingNamespace = false;
                }
                else
                    usingNamespace = true;
                // ns is the text after "using" without the trailing ';', so "using A::B;" gives
                // "A::B".
                string ns = x.Trim().Substring("using".Length).Trim().TrimEnd(';').TrimEnd();
                // While an indexed typedef name is pending, a using line with no '(' is dropped
                // and reported, and the pending name is cleared.
                if (currentCPlusToCSharpConversionIndexedTypedefName.Length > 0 && ns.IndexOf('(') == -1)
                {
                    lineExcludedFromResults = true;
                    currentCPlusToCSharpConversionIndexedTypedefName = "";
                    Message.WriteConversionError(ConversionError.NoEquivalentToCPlusTemplatesAliases);
                    return true;
                }
                else if (ns.IndexOf('=') > -1 && ns.IndexOf('(') == -1)
                    return true;
                // Function-type aliases become typedefs; an alias with '=' but no '(' has already
                // returned true above with x unchanged.
                if (IsUsingTypeDef(ref x, ns))
                {
                    forceProcessScopeToSkip = true;
                    return true;
                }
                if (!usingNamespace)
                    UsingDirectives.MarkUsingDeclarationOccurred(ns);
                // A using declaration that names a member of one of the class's C++ base classes,
                // by name or base name, with or without specialization, is reported and excluded.
                if (usingNamespace && ClassBeingConverted.Current.DerivedCPlusBaseClassNames != null)
                {
                    foreach (AlreadyDefinedIdentifer bs in ClassBeingConverted.Current.DerivedCPlusBaseClassNames)
                    {
                        if (Strings.StartsWith(ns, bs.name + "::") || Strings.StartsWith(ns, bs.baseName + "::") || (bs.specialization.Length > 0 && (Strings.StartsWith(ns, bs.name + bs.specialization + "::") || Strings.StartsWith(ns, bs.baseName + bs.specialization + "::"))))
                        {
                            Message.WriteConversionError(ConversionError.NoEquivalentToUsingDeclarationsWhichOperateOnBaseClassMembers);
                            lineExcludedFromResults = true;
                            return true;
                        }
                    }
                }
                // Lines for std or any "std::" namespace produce no output but still count as
                // handled.
                if (ns != "std" && !Strings.StartsWith(ns, "std::"))
                {
                    // Pending buffered lines are written before the import so the output keeps
                    // source order; with preserve false the ref counter is neither read nor
                    // changed.
                    if (cplusplusStatements.Count > 0)
                        WriteExcludedPreproccessorStatementsToFile(cplusplusStatements, convertedFile, false, ref cplusplusStatementConversionIndex);

                    string importStatement = "";
                    if (usingNamespace)
                    {
                        if (TargetLanguage.IsJava)
                            importStatement = "import " + ns + ";";
                        else if (TargetLanguage.IsPython)
                            importStatement = "import " + ns;
                        else if (TargetLanguage.IsCSharp)
                        {
                            // For C#, a declaration "A::B::C" becomes the alias "using C =
                            // A.B.C;", and one without "::" emits nothing.
                            int li = Strings.LastIndexOf(ns, "::");
                            if (li > -1)
                            {
                                string ns2 = ns.Substring(li + 2);
                                if (TargetLanguage.IsCSharp)
                                    importStatement = "using " + ns2 + " = " + ns + ";";
                            }
                            else
                                return true;
                        }
                    }
                    else if (TargetLanguage.IsCSharp)
                        importStatement = "using " + ns + ";";
                    else if (TargetLanguage.IsJava)
                        importStatement = "import " + ns + ".*;";
                    else if (TargetLanguage.IsPython)
                        importStatement = "from " + ns + " import *";
                    // Every "::" becomes '.', so "using namespace A::B" gives "using A.B;" in C#,
                    // "import A.B.*;" in Java and "from A.B import *" in Python.
                    importStatement = importStatement.Replace("::", ".");
                    // An import already present in the output is not added again. Otherwise it
                    // goes on a new "\r\n" line, followed on the same line by any leading
                    // comments.
                    if (CrossPlatform.IndexOf(convertedFile.ToString(), importStatement, 0, true) == -1)
                    {
                        if (convertedFile.Length == 0)
                            convertedFile.Append(importStatement);
                        else
                            convertedFile.Append("\r\n" + importStatement);
                        if (leadingTrivialComments.Length > 0)
                            convertedFile.Append(" " + CommentHelper.CommentPrefix + leadingTrivialComments);
                    }
                }

                return true;
            }

            // Lines that are neither typedefs with substitutions nor using lines are left for the
            // caller.
            return false;
        }

        /// <summary>
        /// The registry corrections run on text that TypeNameConverter has already rewritten.
        /// </summary>
        public static void ConvertTypeNames(ref string x, bool isDeclaration)
        {
            TypeNameConverter.Convert(ref x);
            TypeRegistry.Current.CorrectTypeNames(ref x, isDeclaration);
        }

        /// <summary>
        /// Overload that discards the pointer flags.
        /// </summary>
        public static bool RemoveConst(ref string x)
        {
            bool isConstPointer, isPointerToConst;
            return RemoveConst(ref x, out isConstPointer, out isPointerToConst);
        }

        /// <summary>
        /// Removes const qualifiers from a declaration and reports whether any were removed,
        /// setting flags for a const pointer and for a pointer to const.
        /// </summary>
        public static bool RemoveConst(ref string x, out bool isConstPointer, out bool isPointerToConst)
        {
            int constIndex = CrossPlatform.IndexOfWord(x, CppKeywords.Const, 0, true);
            // Returns false with x unchanged when there is no whole-word const, or when the first
            // one lies inside round brackets.
            if (constIndex == -1 || StringParsingHelper.IsWrappedInCharacters(x, constIndex, BracketKind.Round))
            {
                isConstPointer = false;
                isPointerToConst = false;
                return false;
            }

            string original = x;
            // Removal runs in four stages, each over several spacing variants: const before '&',
            // const before '*', const after '*', then any remaining "const ". A stage's flag is
            // set when that stage shortened x.
            x = CrossPlatform.ReplaceWord(x, CppKeywords.Const + " & ", "& ", false, true);
            x = CrossPlatform.ReplaceWord(x, CppKeywords.Const + "& ", "& ", false, true);
            x = CrossPlatform.ReplaceWord(x, CppKeywords.Const + " &", "&", false, true);
            x = CrossPlatform.ReplaceWord(x, CppKeywords.Const + "&", "&", false, true);

            string beforePointerToConst = x;
            x = CrossPlatform.ReplaceWord(x, CppKeywords.Const + " * ", "* ", false, true);
            x = CrossPlatform.ReplaceWord(x, CppKeywords.Const + "* ", "* ", false, true);
            x = CrossPlatform.ReplaceWord(x, CppKeywords.Const + " *", "*", false, true);
            x = CrossPlatform.ReplaceWord(x, CppKeywords.Const + "*", "*", false, true);
            // A const written immediately before '*', as in "T const *", marks a pointer to const.
            isPointerToConst = x.Length != beforePointerToConst.Length;

            string beforeConstPointer = x;
            x = CrossPlatform.ReplaceWord(x, " * " + CppKeywords.Const, " *", false, true);
            x = CrossPlatform.ReplaceWord(x, "* " + CppKeywords.Const, "*", false, true);
            x = CrossPlatform.ReplaceWord(x, " *" + CppKeywords.Const, " *", false, true);
            x = CrossPlatform.ReplaceWord(x, "*" + CppKeywords.Const, "*", false, true);
            // A const written after '*' marks a const pointer.
            isConstPointer = x.Length != beforeConstPointer.Length;

            x = CrossPlatform.ReplaceWord(x, CppKeywords.Const + " ", "", false, true);
            bool removed = original.Length != x.Length;
            // Without an explicit "const *", a removed const still counts as pointer to const when
            // a '*' appears before any '='. "const int * const p" loses the const after '*' (const
            // pointer), then "const " at the front, leaving "int * p"; it has no '=' and has a
            // '*', so isPointerToConst is true too. "const int x = *q" gives false, because its
            // '*' lies after the '='.
            if (removed && !isPointerToConst)
            {
                int equalsIndex = CrossPlatform.IndexOf(x, '=', 0);
                if (equalsIndex == -1)
                {
                    isPointerToConst = x.IndexOf('*') > -1;
                    return removed;
                }
                isPointerToConst = x.Substring(0, equalsIndex).IndexOf('*') > -1;
            }
            return removed;
        }

        /// <summary>
        /// Strips "typename", elaborated type keywords, and far/near qualifiers.
        /// </summary>
        public static void RemoveTypeSpecifiers(ref string x)
        {
            // Every whole-word "typename " is removed, but only when the text starts with one.
            if (CrossPlatform.ContainsAt(x, 0, "typename ", true, true))
                x = CrossPlatform.ReplaceWord(x, "typename ", "", false, true);

            // Each keyword in ElaboratedTypeKeywords loses only its first whole-word occurrence,
            // and only when that occurrence is not inside round brackets.
            foreach (string keyword in ElaboratedTypeKeywords)
            {
                int keywordIndex = CrossPlatform.IndexOfWord(x, keyword + " ", 0, true);
                if (keywordIndex > -1 && !StringParsingHelper.IsWrappedInCharacters(x, keywordIndex, BracketKind.Round))
                    x = x.Remove(keywordIndex, keyword.Length + 1);
            }

            // far and near are removed only when surrounded by spaces and only in all-lowercase or
            // all-uppercase spelling.
            x = CrossPlatform.Replace(x, " far ", " ", false, true);
            x = CrossPlatform.Replace(x, " FAR ", " ", false, true);
            x = CrossPlatform.Replace(x, " near ", " ", false, true);
            x = CrossPlatform.Replace(x, " NEAR ", " ", false, true);
        }

        /// <summary>
        /// Flushes the buffered statements into convertedFile as "\r\n"-separated lines, then
        /// empties the list.
        /// </summary>
        public static void WriteExcludedPreproccessorStatementsToFile(List<string> cplusplusStatements, StringBuilder convertedFile, bool preserve, ref int numBlocksToFlagForPreservation)
        {
            string ifMarker, endifMarker;
            // Conditional markers depend on the target: "#if"/"#endif" for C#, and the commented
            // "//#if"/"//#endif" for Java and Python. Any other target returns without writing or
            // clearing the buffer.
            if (TargetLanguage.IsCSharp)
            {
                ifMarker = "#if";
                endifMarker = "#endif";
            }
            else if (TargetLanguage.IsJava)
            {
                ifMarker = "//#if";
                endifMarker = "//#endif";
            }
            else if (TargetLanguage.IsPython)
            {
                ifMarker = "//#if";
                endifMarker = "//#endif";
            }
            else
                return;

            // In preserve mode, numBlocksToFlagForPreservation counts open conditional blocks
            // across calls: each line starting with the if marker increments it, and each endif
            // line decrements it while it is above zero.
            foreach (string thisStatement in cplusplusStatements)
            {
                if (thisStatement.Length > 0)
                {
                    // An endif that closes a preserved block is written the same way as the lines
                    // inside it; any other endif is written as is.
                    if (CrossPlatform.ContainsAt(thisStatement, 0, endifMarker, true, true))//preprocessor endif statement
                    {
                        if (preserve && numBlocksToFlagForPreservation > 0)
                        {
                            numBlocksToFlagForPreservation--;
                            // Lines that are already conversion messages are written unchanged;
                            // all others get CannotConvertPrefix.
                            if (Message.IsConversionMessage(thisStatement.TrimStart()))
                            {
                                if (convertedFile.Length == 0)
                                    convertedFile.Append(thisStatement);
                                else
                                    convertedFile.Append("\r\n" + thisStatement);
                            }
                            else
                            {
                                if (convertedFile.Length == 0)
                                    convertedFile.Append(ConversionOutput.CannotConvertPrefix + thisStatement);
                                else
                                    convertedFile.Append("\r\n" + ConversionOutput.CannotConvertPrefix + thisStatement);
                            }
                        }
                        else
                        {
                            if (convertedFile.Length == 0)
                                convertedFile.Append(thisStatement);
                            else
                                convertedFile.Append("\r\n" + thisStatement);
                        }
                    }
                    else if (preserve)
                    {
                        if (CrossPlatform.ContainsAt(thisStatement, 0, ifMarker, true, true))
                            numBlocksToFlagForPreservation++;
                        // Same rule as for preserved endif lines: messages stay as written,
                        // anything else is prefixed as not converted.
                        if (Message.IsConversionMessage(thisStatement.TrimStart()))
                        {
                            if (convertedFile.Length == 0)
                                convertedFile.Append(thisStatement);
                            else
                                convertedFile.Append("\r\n" + thisStatement);
                        }
                        else
                        {
                            if (convertedFile.Length == 0)
                                convertedFile.Append(ConversionOutput.CannotConvertPrefix + thisStatement);
                            else
                                convertedFile.Append("\r\n" + ConversionOutput.CannotConvertPrefix + thisStatement);
                        }
                    }
                    else
                    {
                        if (convertedFile.Length == 0)
                            convertedFile.Append(thisStatement);
                        else
                            convertedFile.Append("\r\n" + thisStatement);
                    }
                }
                else
                {
                    // An empty entry stands for a blank line and adds only a line break, except at
                    // the very start of the output.
                    if (convertedFile.Length > 0)
                        convertedFile.Append("\r\n");
                }
            }
            // Clearing keeps the next flush from writing the same lines again.
            cplusplusStatements.Clear();
        }

        //attempts to leave out unimportant lines: blank lines and comment-only lines
        public static void DetermineIfPreprocessorLineIsImportant(string trimmedCCodeLine, bool retainConsecutiveNewlines, bool preserveCplusplusComments, bool preserveCplusplusInactiveCode, int numOpenConditionalCompilationBlocks, List<string> cplusplusStatements, out bool exclude, out bool finishStatementsAndCheckForConditionalCompilationBlock)
        {
            // exclude asks the caller to drop the line. The other flag is set instead for a blank
            // or comment line when any retain or preserve option is on or a non-replacement
            // function body is open. Other lines leave both flags false.
            exclude = false;
            finishStatementsAndCheckForConditionalCompilationBlock = false;

            if (string.IsNullOrWhiteSpace(trimmedCCodeLine))//blank lines
            {
                if (retainConsecutiveNewlines || ClassBeingConverted.Current.NumNonReplacementFunctionBodiesOpened > 0 || preserveCplusplusComments || preserveCplusplusInactiveCode)
                    finishStatementsAndCheckForConditionalCompilationBlock = true;
                else
                {
                    // Inside an open conditional block, the dropped blank line is buffered as an
                    // empty entry so a later flush still writes its line break; outside one, it is
                    // simply dropped.
                    if (numOpenConditionalCompilationBlocks > 0)
                    {
                        cplusplusStatements.Add("");
                        exclude = true;
                    }
                    else
                        exclude = true;
                }
            }
            else if (!TargetLanguage.IsJava && trimmedCCodeLine == CommentHelper.CommentPrefix + AnonymousNamespaceEndMarker)
            {
                // The anonymous-namespace end marker comment is dropped for every target but Java.
                exclude = true;
            }
            else if (CrossPlatform.ContainsAt(trimmedCCodeLine, 0, CommentHelper.CommentPrefix, true, true))//comments
            {
                if (retainConsecutiveNewlines || ClassBeingConverted.Current.NumNonReplacementFunctionBodiesOpened > 0 || preserveCplusplusComments || preserveCplusplusInactiveCode)
                    finishStatementsAndCheckForConditionalCompilationBlock = true;
                else
                {
                    // The comment line is buffered rather than discarded, so the next flush writes
                    // it back.
                    cplusplusStatements.Add(trimmedCCodeLine);
                    exclude = true;
                }
            }
        }

        /// <summary>
        /// Tracks nesting of original-file option sections marked in comment lines. A start marker
        /// pushes the untrimmed text after its first ':', and an end marker pops when the stack is
        /// not empty. processed is true for either marker and false for other lines or a null
        /// stack.
        /// </summary>
        public static void HandleOriginalFileOptionMembership(string x, Stack<string> originalFileOptionStack, out bool processed)
        {
            processed = false;

            if (CrossPlatform.ContainsAt(x, 0, CommentHelper.CommentPrefix, true, true) && originalFileOptionStack != null)
            {
                if (x.Contains("Dorbevo Original File Option Start"))
                {
                    int ci = x.IndexOf(':');
                    if (ci > -1)
                    {
                        string nss = x.Substring(ci + 1);
                        originalFileOptionStack.Push(nss);
                    }

                    processed = true;
                }
                else if (x.Contains("Dorbevo Original File Option End"))
                {
                    if (originalFileOptionStack.Count > 0)
                        originalFileOptionStack.Pop();
                    processed = true;
                }
            }
        }

        /// <summary>
        /// Recognises a function try block, a try directly after a ')' as in "void f() try {", and
        /// rewrites it when a matching catch is found. Otherwise it returns false with nothing
        /// changed.
        /// </summary>
        public static bool ConvertFunctionTryBlockIfApplicable(ref string x, List<string> cplusplusStatements, int realCPlusplusStatementIndex)
        {
            int tryIndex = CrossPlatform.IndexOfWord(x, CppKeywords.Try, 0, true);

            if (tryIndex > -1 && tryIndex > 0 && CrossPlatform.PreviousNonWhitespaceChar(x, tryIndex - 1) == ')')
            {
                //have to handle a function try block
                int ind = FunctionTryBlockHelper.FindCatchForFunctionTryBlock(cplusplusStatements, realCPlusplusStatementIndex);
                if (ind > -1)
                {
                    Message.WriteConversionError(ConversionError.FunctionTryBlock);
                    // The try is rewritten before any catch, using the same statement list and
                    // index that located the catch.
                    FunctionTryBlockHelper.ReplaceTryForFunctionTryBlock(ref x, cplusplusStatements, realCPlusplusStatementIndex);

                    // Looks for a further catch, starting from the statement after the one found.
                    // If that statement starts with catch, its brace is handled and it is
                    // converted as well.
                    int otherCatchIndex = StatementHelper.GetIndexOfCatchStartingAfterFinishedCatch(cplusplusStatements, ind + 1, true);
                    if (otherCatchIndex > -1 && CrossPlatform.ContainsAt(cplusplusStatements[otherCatchIndex], 0, CppKeywords.Catch, true, true))
                    {
                        cplusplusStatements[otherCatchIndex] = CommentHelper.HandleBrace(cplusplusStatements[otherCatchIndex]);
                        FunctionTryBlockHelper.ReplaceCatchForFunctionTryBlock(cplusplusStatements, otherCatchIndex);
                    }
                    return true;
                }
            }

            return false;
        }
    }
}
