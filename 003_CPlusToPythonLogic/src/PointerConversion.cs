/*
 * Rewrites pointer-related C-style source lines into managed-language text, one line at a time. It
 * turns malloc/calloc assignments into array allocations, instance-qualified static member access
 * into type-qualified access, and dereferences into method calls. It also rewrites object
 * assignment and copy construction into construction or copy calls, char array declarations into
 * strings, and array dereferences into index access. Most methods take the line by ref and edit it
 * with StringHelper.ReplaceRange; several also take start/end by ref, so the caller's span for the
 * identifier follows it after the edit. Type facts come from CodeModel.Current, and rewrites that
 * may not be exact are recorded through ConversionNotes.AddAssumption.
 */
using System;
using System.Collections.Generic;

internal static class PointerConversion
{
    /// <summary>
    /// The functor method name is snake_case for Python and camelCase otherwise. As a static
    /// auto-property initializer it is evaluated once when the type initializes, so a later change
    /// of target language is not reflected here.
    /// </summary>
    public static string FunctorMethodName { get; } = TargetLanguage.IsPython ? "functor_method" : "functorMethod";

    /// <summary>
    /// Replaces `var = malloc(...)` or `var = calloc(...)`, with or without a `(T)` or `(T*)` cast,
    /// by `var = &lt;NewKeyword&gt; T[count]`. Returns true only when it rewrote the line; on false
    /// the line is untouched. startIndex must be where the replaced text begins, normally the
    /// variable name, because the replacement starts with variableName.
    /// </summary>
    public static bool ConvertAllocation(ref string line, string variableName, string typeName, int startIndex)
    {
        // The whitespace-free copy is used only to detect the pattern, so `p = (int *) malloc`
        // matches `p=(int*)malloc`; every position used for editing is taken from the original
        // line.
        string compactLine = StringHelper.RemoveWhitespace(line);


        // The three spellings are tried in turn: no cast, a value cast and a pointer cast to
        // typeName.
        int allocationIndex = StringHelper.IndexOfOrdinal(compactLine, variableName + "=malloc");

        if (allocationIndex == -1)
        {
            allocationIndex = StringHelper.IndexOfOrdinal(compactLine, variableName + "=(" + typeName + ")malloc");
        }



        if (allocationIndex == -1)
        {
            allocationIndex = StringHelper.IndexOfOrdinal(compactLine, variableName + "=(" + typeName + "*)malloc");
        }

        if (allocationIndex > -1)
        {
            // The position of malloc is searched in the real line from startIndex, because indices
            // in compactLine do not map back to the line.
            int afterMalloc = StringHelper.IndexOfOrdinal(line, "malloc", startIndex) + "malloc".Length;

            if (afterMalloc < line.Length && CodeText.NextNonSpaceChar(line, afterMalloc) == '(')
            {
                int openParen = line.IndexOf('(', afterMalloc);
                string argumentText = Brackets.GetContents(line, openParen);

                // Only a single top-level argument is accepted; text with a top-level comma is not
                // treated as a size expression.
                if (argumentText.Length > 0 && CodeText.SplitTopLevel(argumentText, ',', false).Count == 1)
                {
                    int sizeofIndex = CodeText.IndexOfWord(argumentText, "sizeof", 0, true);

                    if (sizeofIndex > -1)
                    {
                        int afterSizeof = sizeofIndex + "sizeof".Length;

                        if (afterSizeof < argumentText.Length && CodeText.NextNonSpaceChar(argumentText, afterSizeof) == '(')
                        {
                            int sizeofOpen = argumentText.IndexOf('(', afterSizeof);
                            int sizeofClose = Brackets.FindClosing(argumentText, sizeofOpen);

                            if (sizeofClose > -1)
                            {
                                string countText;

                                // The element count is whatever multiplies sizeof. For
                                // `sizeof(int) * n` the text after the sizeof parens gives "n";
                                // for `n * sizeof(int)` the text before sizeof gives "n". When
                                // sizeof sits in the middle, as in `a * sizeof(int) * b`, the
                                // method returns false at once and the calloc forms are never
                                // tried.
                                if (sizeofIndex == 0)
                                {
                                    countText = argumentText.Substring(sizeofClose + 1).TrimStart();
                                    countText = countText.TrimStart('*', ' ');
                                }
                                else if (sizeofClose == argumentText.Length - 1)
                                {
                                    countText = argumentText.Substring(0, sizeofIndex).TrimEnd();
                                    countText = countText.TrimEnd('*', ' ');
                                }
                                else
                                {
                                    return false;
                                }


                                string elementCount = countText;

                                // A bare `malloc(sizeof(T))` leaves no count text, so it becomes a
                                // one-element array, `T[1]`.
                                if (elementCount.Length == 0)
                                {
                                    elementCount = "1";
                                }

                                int closeParen = Brackets.FindClosing(line, openParen);

                                if (closeParen > -1)
                                {
                                    // The span runs from startIndex through malloc's closing
                                    // paren, so anything after the call, such as the `;`, is kept.
                                    // Example: `p = (int*)malloc(n * sizeof(int));` becomes `p =
                                    // <NewKeyword> int[n];`.
                                    line = StringHelper.ReplaceRange(line, startIndex, 1 + closeParen - startIndex, variableName + " = " + Syntax.NewKeyword + " " + typeName + "[" + elementCount + "]");

                                    return true;
                                }
                            }
                        }
                    }
                }
            }
        }




        // The calloc branch is reached when no malloc form matched, or when a malloc form matched
        // but could not be rewritten.
        allocationIndex = StringHelper.IndexOfOrdinal(compactLine, variableName + "=calloc");

        if (allocationIndex == -1)
        {
            allocationIndex = StringHelper.IndexOfOrdinal(compactLine, variableName + "=(" + typeName + ")calloc");
        }

        if (allocationIndex == -1)
        {
            allocationIndex = StringHelper.IndexOfOrdinal(compactLine, variableName + "=(" + typeName + "*)calloc");
        }

        if (allocationIndex > -1)
        {
            int afterCalloc = StringHelper.IndexOfOrdinal(line, "calloc", startIndex) + "calloc".Length;

            if (afterCalloc < line.Length && CodeText.NextNonSpaceChar(line, afterCalloc) == '(')
            {
                int openParen = line.IndexOf('(', afterCalloc);
                string argumentText = Brackets.GetContents(line, openParen);

                if (argumentText.Length > 0)
                {
                    List<string> arguments = CodeText.SplitTopLevel(argumentText, ',', false);

                    // calloc must have exactly two top-level arguments. The first is the element
                    // count and the element size argument is dropped, so `calloc(n, sizeof(int))`
                    // gives `int[n]`.
                    if (arguments.Count == 2)
                    {
                        int closeParen = Brackets.FindClosing(line, openParen);

                        if (closeParen > -1)
                        {
                            string elementCount = arguments[0].Trim();
                            line = StringHelper.ReplaceRange(line, startIndex, 1 + closeParen - startIndex, variableName + " = " + Syntax.NewKeyword + " " + typeName + "[" + elementCount + "]");

                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Resolves the concrete type of an identifier whose declared type is templated or nested,
    /// using the expression it appears in. On success the three outs hold the resolved name, type
    /// arguments and array suffix; otherwise they are all empty and the result is false.
    /// </summary>
    public static bool TryResolveTemplateType(Identifier identifier, string expression, out string typeName, out string typeArguments, out string arraySuffix)
    {
        if (identifier.DeclaredType.IsTemplated || identifier.DeclaredType.IsNestedType)
        {
            string templateArguments = "";
            string qualifier = "";

            // For a nested type, a dotted expression supplies the qualifier, and template
            // arguments are then not read even if the type is also templated. Otherwise a
            // templated type takes its arguments from the expression.
            if (identifier.DeclaredType.IsNestedType && expression.IndexOf('.') > -1)
            {
                qualifier = TypeName.GetQualifier(expression);
            }
            else if (identifier.DeclaredType.IsTemplated)
            {
                templateArguments = TypeHelper.GetTemplateArguments(expression);
            }

            // Resolution starts from the identifier's own type parts, and
            // TypeHelper.ResolveTemplateType rewrites these copies through ref. They reach the
            // outs only when it reports success.
            string resolvedName = identifier.TypeName;
            string resolvedArguments = identifier.TypeArguments;
            string resolvedArraySuffix = identifier.ArraySuffix;

            if (TypeHelper.ResolveTemplateType(templateArguments, identifier.DeclaredType, qualifier, ref resolvedName, ref resolvedArguments, ref resolvedArraySuffix, false))
            {
                typeName = resolvedName;
                typeArguments = resolvedArguments;
                arraySuffix = resolvedArraySuffix;

                return true;
            }
        }
        typeName = "";
        typeArguments = "";
        arraySuffix = "";

        return false;
    }

    /// <summary>
    /// When an instance name is followed by `.member` and the member is a static method or field of
    /// the identifier's type, the instance name is replaced by the type name. For example,
    /// `obj.count` becomes `Foo.count` when count is a static field of Foo. The replaced length is
    /// instanceName.Length from start, so that span must be the instance name in the line.
    /// </summary>
    public static bool ConvertStaticMemberAccess(Identifier identifier, ref string line, string instanceName, int start, int end)
    {
        if (end < line.Length && CodeText.NextTextIs(line, end, '.', true))
        {
            string memberName = Identifiers.GetIdentifierAt(line, end + 1);

            if (memberName.Length > 0)
            {
                // The first match after the dot is the member that GetIdentifierAt just read
                // there.
                int memberIndex = StringHelper.IndexOfOrdinal(line, memberName, end + 1);

                if (CodeText.NextNonSpaceChar(line, memberIndex + memberName.Length) == '(')
                {
                    int openParen = line.IndexOf('(', memberIndex + memberName.Length);
                    int closeParen = Brackets.FindClosing(line, openParen);
                    if (closeParen > -1)
                    {
                        // The whole call text, arguments included, is passed to FindMethod
                        // qualified by the type name; only a method whose declaration is static
                        // causes a rewrite.
                        string call = line.Substring(memberIndex, 1 + closeParen - memberIndex);
                        MethodDefinition method = CodeModel.Current.FindMethod(identifier.TypeName + "." + call, true);

                        if (method != null && method.Declaration.IsStatic)
                        {
                            line = StringHelper.ReplaceRange(line, start, instanceName.Length, identifier.TypeName);

                            return true;
                        }
                    }
                }
                else
                {
                    // Without a following `(` the member is looked up as a field instead.
                    FieldDefinition field = CodeModel.Current.FindField(identifier.TypeName + "." + memberName);

                    if (field != null && field.IsStatic)
                    {
                        line = StringHelper.ReplaceRange(line, start, instanceName.Length, identifier.TypeName);

                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Finds the type that an indexing expression yields for an array or container identifier.
    /// Returns false with empty outs when the identifier is neither an array nor a container with
    /// type arguments.
    /// </summary>
    public static bool TryGetElementType(Identifier identifier, string expression, bool nested, out string typeName, out string typeArguments, out string arraySuffix)
    {
        // The depth is the number of trailing indexers. For `a[i][j]` the chain "[i][j]" holds one
        // "][", so depth is 2; an expression without a trailing `]` keeps depth 1.
        int depth = 1;

        if (expression.EndsWith(']'))
        {
            int chainStart = Brackets.FindChainStart(expression, expression.Length - 1);

            if (chainStart > -1)
            {
                string indexers = expression.Substring(chainStart);
                depth = 1 + CodeText.CountOccurrences(indexers, "][");
            }
        }

        if (identifier.ArraySuffix.Length > 0)
        {
            // The rank is counted the same way from the declared suffix, so "[10][20]" gives 2.
            int rank = 1 + CodeText.CountOccurrences(identifier.ArraySuffix, "][");

            // Indexing deeper than the array's rank reaches into the element type. The last rank
            // indexers are stripped and the call recurses on InnerIdentifier; for rank 1,
            // `m[i][j]` becomes `m[i]`.
            if (depth > rank)
            {
                string innerExpression = expression;
                bool failed = false;

                for (int level = 1; level <= rank; level++)
                {
                    int lastIndex = innerExpression.Length - 1;
                    int openBracket = Brackets.FindOpening(innerExpression, lastIndex);

                    if (openBracket == -1)
                    {
                        failed = true;
                        break;
                    }
                    innerExpression = innerExpression.Substring(0, openBracket).TrimEnd();
                }

                if (!failed && TryGetElementType(identifier.InnerIdentifier, innerExpression, true, out typeName, out typeArguments, out arraySuffix))
                {
                    return true;
                }
            }

            // When the recursion is not needed or fails, the result is the identifier's base type
            // with the array suffix dropped.
            typeName = identifier.TypeName;
            typeArguments = identifier.TypeArguments;
            arraySuffix = "";
            return true;
        }

        if (identifier.IsContainer && identifier.TypeArguments.Length > 0)
        {
            // The element type is the identifier's type arguments without the outer angle
            // brackets, so `<vector<int>>` becomes `vector<int>`.
            string elementType = TypeHelper.StripAngleBrackets(identifier.TypeArguments);

            if (elementType.Length > 0)
            {
                try
                {
                    if (depth == 1)
                    {
                        TypeName.Split(elementType, out typeName, out typeArguments, out arraySuffix);
                    }
                    else
                    {
                        typeName = "";
                        typeArguments = "";
                        arraySuffix = "";
                        string currentType = elementType;

                        // Each extra level steps into the element type: through an array suffix to
                        // the base type, or else into the type arguments. It stops early when
                        // neither is left. For `v[i][j]` on `vector<vector<int>>`, level 1 gives
                        // vector with `<int>`, which leads to "int"; level 2 then splits "int".
                        for (int level = 1; level <= depth; level++)
                        {
                            TypeName.Split(currentType, out typeName, out typeArguments, out arraySuffix);

                            if (level < depth)
                            {
                                if (arraySuffix.Length > 0)
                                {
                                    currentType = typeName + typeArguments;
                                }
                                else if (typeArguments.Length > 0)
                                {
                                    currentType = TypeHelper.StripAngleBrackets(typeArguments);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                    return true;
                }
                catch
                {
                    // If splitting throws, the unsplit element type text is returned as the name,
                    // and the method still reports success.
                    typeName = elementType;
                    typeArguments = "";
                    arraySuffix = "";
                    return true;
                }
            }
        }

        typeName = "";
        typeArguments = "";
        arraySuffix = "";

        return false;
    }

    /// <summary>
    /// Parses the arguments of the call that the expression targets. Type arguments written on the
    /// resolved target take precedence over the typeArguments passed in.
    /// </summary>
    public static IReadOnlyList<Argument> GetCallArguments(string expression, string typeArguments, IReadOnlyList<LocalVariable> localVariables)
    {
        string target;
        bool ignoreTypeArguments;

        target = Expression.ResolveCallTarget(expression, typeArguments, out ignoreTypeArguments);

        // A target such as `make<int>` is split at its first `<` into "make" and "<int>". A target
        // ending in `>` that has no `<` gives null instead of a list.
        if (target.EndsWith('>'))
        {
            int openAngle = target.IndexOf('<');
            if (openAngle > -1)
            {
                string targetName = target.Substring(0, openAngle).TrimEnd();
                string targetArguments = target.Substring(openAngle);

                return ArgumentParser.Parse(targetName, targetArguments, localVariables);
            }
            return null;
        }

        // When ResolveCallTarget says the caller's type arguments do not apply, the target is
        // parsed with none.
        if (ignoreTypeArguments)
        {
            return ArgumentParser.Parse(target, "", localVariables);
        }

        return ArgumentParser.Parse(target, typeArguments, localVariables);
    }

    /// <summary>
    /// Turns a functor use into an explicit call of FunctorMethodName; end is the index just past
    /// the functor expression and must be at least 1. A call `f(x)` becomes `f.functorMethod(x)`,
    /// with the name inserted before the paren that matches the final `)`.
    /// </summary>
    public static void InsertFunctorCall(ref string line, int end)
    {
        if (line[end - 1] == ')')
        {
            int openParen = Brackets.FindOpening(line, end - 1);
            if (openParen > -1)
            {
                line = line.Insert(openParen, "." + FunctorMethodName);
            }
        }
        else if (end < line.Length && line[end] != '.' && CodeText.NextNonSpaceChar(line, end) != '=')
        {
            line = line.Insert(end, "." + FunctorMethodName);
        }
    }

    /// <summary>
    /// Rewrites assignment to a ClassicUserDefinedType variable as construction or copying when the
    /// source is of the same type or a derived one. Declarations are affected only when forceCopy
    /// is set; other kinds, and sources that already contain NewKeyword, leave the line unchanged.
    /// </summary>
    public static void ConvertObjectAssignment(ref string line, string variableName, VariableKind kind, bool isDeclaration, string typeName, string typeArguments, bool forceCopy)
    {
        if (kind == VariableKind.ClassicUserDefinedType)
        {
            // Everything before the first `=` is taken as the assignment target and kept as
            // written.
            int equalsIndex = line.IndexOf('=');

            if (!isDeclaration || forceCopy)
            {
                // The source is the text after `=`, without a trailing `;`, trailing spaces or
                // leading `*`, so `a = *b;` gives "b".
                string source = line.Substring(equalsIndex + 1).TrimStart().TrimEnd(';', ' ').TrimStart('*', ' ');

                if (!StringHelper.ContainsOrdinal(source, Syntax.NewKeyword + " "))
                {
                    bool isDereference = false;
                    bool isArithmetic = false;

                    if (source.StartsWith('*') || StringHelper.ContainsOrdinal(source, "(*"))
                    {
                        isDereference = true;
                    }
                    else if (source.Length > variableName.Length && CodeText.NextTextIs(source, 0, variableName, false, true))
                    {
                        string rest = source.Substring(variableName.Length).TrimStart();

                        if (rest.StartsWith('*') || rest.StartsWith('+') || rest.StartsWith('-') || rest.StartsWith('/') || rest.StartsWith('&') || rest.StartsWith('|'))
                        {
                            isArithmetic = true;
                        }
                    }

                    string sourceTypeName;
                    string sourceTypeArguments;
                    string sourceArraySuffix;

                    // For dereferences and arithmetic the source type is assumed to be the target
                    // type; only other sources are parsed for their type.
                    if (isDereference || isArithmetic)
                    {
                        sourceTypeName = typeName;
                        sourceTypeArguments = "";
                        sourceArraySuffix = "";
                    }
                    else
                    {
                        ExpressionTypes.ParseType(source, out sourceTypeName, out sourceTypeArguments, out sourceArraySuffix, false, false);
                    }

                    // The source's type argument count is passed so the class lookup matches a
                    // generic class of the same arity.
                    int argumentCount = sourceTypeArguments.Length > 0 ? TypeHelper.CountTypeArguments(sourceTypeArguments) : 0;
                    ClassDefinition sourceClass = CodeModel.Current.FindClass(sourceTypeName, argumentCount);

                    if (sourceTypeName == typeName || CodeModel.Current.InheritsFrom(sourceClass, typeName, TypeHelper.CountTypeArguments(typeArguments)))
                    {
                        if (TypeRules.RequiresNewInstance(typeName))
                        {
                            // Example: for a type that needs a new instance, `x = y;` becomes `x =
                            // <NewKeyword> T(y);`, with the semicolon omitted for Python.
                            line = line.Substring(0, equalsIndex).TrimEnd() + " = " + Syntax.NewKeyword + " " + typeName + typeArguments + "(" + source + ")";

                            if (!TargetLanguage.IsPython)
                            {
                                line = line + ";";
                            }
                        }
                        else
                        {
                            // Otherwise the target copies from the source through
                            // Expression.CopyFromMethodName, giving `x.<CopyFrom>(y)`.
                            line = line.Substring(0, equalsIndex).TrimEnd() + "." + Expression.CopyFromMethodName + "(" + source + ")";

                            if (!TargetLanguage.IsPython)
                            {
                                line = line + ";";
                            }
                            ClassDefinition targetClass = CodeModel.Current.FindClass(typeName);

                            // An assumption is recorded when the target class is unknown or
                            // defines no assignment operator.
                            if (targetClass == null || !targetClass.DefinesAssignmentOperator)
                            {
                                ConversionNotes.AddAssumption(AssumptionKind.CopyAssignment);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The member name is first converted for typeName. Then the first `-&gt;` at or after end
    /// becomes `.member().`, so `it-&gt;first` turns into `it.M().first`, where M is the converted
    /// name.
    /// </summary>
    public static void ConvertArrowAccess(ref string line, string typeName, string memberName, int end)
    {
        memberName = Expression.ConvertMemberName(memberName, typeName);

        if (end < line.Length && CodeText.NextTextIs(line, end, "->", false, true))
        {
            int arrowIndex = StringHelper.IndexOfOrdinal(line, "->", end);
            line = StringHelper.ReplaceRange(line, arrowIndex, "->".Length, "." + memberName + "().");
        }
    }

    /// <summary>
    /// Turns `*var` and `*(expr)` into calls of methodName, either as a static call on typeName
    /// taking the operand (passAsArgument) or as an instance call on the operand. After a rewrite,
    /// start and end are moved to the variable's new position.
    /// </summary>
    public static void ConvertDereference(ref string line, string variableName, string typeName, string methodName, bool passAsArgument, ref int start, ref int end)
    {
        methodName = Expression.ConvertMemberName(methodName, typeName);

        // At position 0 there is no room for a preceding `*`, so nothing is done.
        if (start == 0)
        {
            return;
        }

        string before = line.Substring(0, start);

        // The parenthesized form is recognised only as `*(` or `* (` directly before the variable.
        bool isParenthesized = StringHelper.EndsWithOrdinal(before.TrimEnd(), "*(") || StringHelper.EndsWithOrdinal(before.TrimEnd(), "* (");

        if (isParenthesized || before.TrimEnd().EndsWith('*'))
        {
            if (before.TrimEnd().EndsWith('*'))
            {
                // For `*var`, a following `.`, `[` or `->` means the star applies to a larger
                // expression, so the line is left alone.
                char next = CodeText.NextNonSpaceChar(line, end);

                if (next == '.' || next == '[' || (next == '-' && CodeText.NextTextIs(line, end, "->", true, true)))
                {
                    return;
                }
            }

            int starIndex = line.LastIndexOf('*', start);

            if (starIndex > 0)
            {
                char previous = CodeText.PreviousNonSpaceChar(line, starIndex - 1);

                // A star that follows an identifier, a digit, `)` or `]` is a multiplication, not
                // a dereference.
                if (Identifiers.IsLetter(previous) || char.IsDigit(previous) || previous == '_' || previous == ')' || previous == ']')
                {
                    return;
                }
            }

            if (isParenthesized)
            {
                // The whole parenthesized operand is replaced together with its star. With
                // passAsArgument false, `*(p + 1)` becomes `(p + 1).m()`; with it true, `T.m(p +
                // 1)`.
                int openParen = line.LastIndexOf('(', start);
                int closeParen = Brackets.FindClosing(line, openParen);
                if (closeParen == -1)
                {
                    return;
                }
                string inner = line.Substring(openParen, 1 + closeParen - openParen);

                if (passAsArgument)
                {
                    line = StringHelper.ReplaceRange(line, starIndex, closeParen + 1 - starIndex, typeName + "." + methodName + inner);
                }
                else
                {
                    line = StringHelper.ReplaceRange(line, starIndex, closeParen + 1 - starIndex, inner + "." + methodName + "()");
                }
            }
            else
            {
                if (passAsArgument)
                {
                    // For the plain form the span runs from the star to end, so `x = *p;` becomes
                    // `x = p.m();` or `x = T.m(p);`.
                    line = StringHelper.ReplaceRange(line, starIndex, end - starIndex, typeName + "." + methodName + "(" + variableName + ")");
                }
                else
                {
                    line = StringHelper.ReplaceRange(line, starIndex, end - starIndex, variableName + "." + methodName + "()");
                }
            }

            // The variable is searched again from the star's old index, because the rewrite moved
            // it.
            start = CodeText.IndexOfWord(line, variableName, starIndex, true);
            end = start + variableName.Length;
        }
    }

    /// <summary>
    /// When copy construction conversion is enabled and the identifier is an object type, the whole
    /// line is rebuilt as the statement prefix, the local keyword and `&lt;NewKeyword&gt;
    /// T&lt;args&gt;(source)`. The semicolon is added except for Python.
    /// </summary>
    public static void ConvertCopyConstruction(ref string line, string sourceName, Identifier identifier, ref int start, ref int end)
    {
        if (Options.Current.ConvertCopyConstruction && identifier.IsObjectType)
        {
            string construction = Syntax.NewKeyword + " " + identifier.TypeName + identifier.TypeArguments;
            line = CodeText.GetStatementPrefix(line) + Declarations.LocalKeyword + " " + construction + "(" + sourceName + ")";

            if (!TargetLanguage.IsPython)
            {
                line = line + ";";
            }
            // start and end now cover the source name inside the new parentheses.
            start = StringHelper.IndexOfOrdinal(line, "(" + sourceName + ")") + 1;
            end = start + sourceName.Length;
            ClassDefinition typeClass = CodeModel.Current.FindClass(identifier.TypeName);

            // The copy constructor assumption is recorded only when the class is known and lacks a
            // copy constructor; an unknown class records nothing.
            if (typeClass != null && !typeClass.DefinesCopyConstructor)
            {
                ConversionNotes.AddAssumption(AssumptionKind.CopyConstructor);
            }
        }
    }

    /// <summary>
    /// Rewrites an initialized char array declaration as a string when the option is on and `=`
    /// follows the name. The right side must start with `&lt;NewKeyword&gt; char[`; other
    /// initializers are left as they are.
    /// </summary>
    public static void ConvertCharArrayDeclaration(ref string line, ref int start, ref int end)
    {
        if (end < line.Length && CodeText.NextNonSpaceChar(line, end) == '=' && Options.Current.ConvertCharArraysToStrings)
        {
            // `char [` is normalised to `char[` so the following pattern check matches either
            // spacing.
            line = CodeText.ReplaceCode(line, Expression.CharKeyword + " [", Expression.CharKeyword + "[", true, true);

            int equalsIndex = line.IndexOf('=', end);

            if (CodeText.NextTextIs(line, equalsIndex + 1, Syntax.NewKeyword + " " + Expression.CharKeyword + "[", true, true))
            {
                int openBracket = line.IndexOf('[', equalsIndex);
                int closeBracket = Brackets.FindClosing(line, openBracket);

                if (closeBracket > -1)
                {
                    if (closeBracket < line.Length && CodeText.NextNonSpaceChar(line, closeBracket + 1) == '{')
                    {
                        int openBrace = line.IndexOf('{', closeBracket + 1);
                        int closeBrace = Brackets.FindClosing(line, openBrace);

                        if (closeBrace > -1)
                        {
                            // A brace initializer becomes a string literal. Each element's first
                            // and last characters, its quotes, are dropped, and collection stops
                            // at `'\0'` or `0`. So `{'h','i','\0'}` becomes `"hi"`, while escapes
                            // such as `'\n'` keep their backslash form.
                            List<string> characters = CodeText.SplitTopLevel(Brackets.GetContents(line, openBrace, closeBrace), ',', false);
                            string literal = "\"";

                            for (int index = 0; index < characters.Count; index++)
                            {
                                if (characters[index].Trim() == "'\\0'" || characters[index].Trim() == "0")
                                {
                                    break;
                                }
                                literal = literal + characters[index].Trim().Substring(1, characters[index].AsSpan().Trim().Length - 2);
                            }
                            literal = literal + "\"";

                            // The text from `=` through the closing brace is replaced, and the
                            // method returns so the size branch is not applied.
                            line = StringHelper.ReplaceRange(line, equalsIndex, 1 + closeBrace - equalsIndex, "= " + literal);
                            return;
                        }
                    }
                    else
                    {
                        string size = Brackets.GetContents(line, openBracket, closeBracket);
                        string length;

                        // The declared size counts the terminator, so the string length is one
                        // less. "10" gives "9", "n + 1" gives "n", and any other size s gives "s -
                        // 1".
                        if (Numbers.IsInteger(size))
                        {
                            length = (Numbers.ToInteger(size) - 1).ToString();
                        }
                        else if (StringHelper.EndsWithOrdinal(size, "+ 1") || StringHelper.EndsWithOrdinal(size, "+1"))
                        {
                            int plusIndex = size.LastIndexOf('+');
                            length = size.Substring(0, plusIndex).TrimEnd();
                        }
                        else
                        {
                            length = size + " - 1";
                        }

                        // C# gets `new string(...)`, while Java and Python both get `new
                        // String(...)`; other targets leave the line as it was.
                        if (TargetLanguage.IsCSharp)
                        {
                            line = StringHelper.ReplaceRange(line, equalsIndex, 1 + closeBracket - equalsIndex, "= new string(new char[" + length + "])");
                        }
                        else if (TargetLanguage.IsJava)
                        {
                            line = StringHelper.ReplaceRange(line, equalsIndex, 1 + closeBracket - equalsIndex, "= new String(new char[" + length + "])");
                        }
                        else if (TargetLanguage.IsPython)
                        {
                            line = StringHelper.ReplaceRange(line, equalsIndex, 1 + closeBracket - equalsIndex, "= new String(new char[" + length + "])");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles an array variable used with pointer syntax, at the span start..end. A following `[`
    /// leaves it alone. Plain dereferences and `*(a + k)` become index access, while increments,
    /// decrements and compound steps of the pointer only record a PointerArithmeticOnArray
    /// assumption and leave the line unchanged.
    /// </summary>
    public static void ConvertArrayPointerDereference(ref string line, string variableName, ref int start, ref int end)
    {
        if (start > 0)
        {
            char previous = CodeText.PreviousNonSpaceChar(line, start - 1);
            char next = CodeText.NextNonSpaceChar(line, end);

            if (next != '[')
            {
                if (previous == '*')
                {
                    int starIndex = line.LastIndexOf('*', start - 1);

                    if (starIndex > 0)
                    {
                        char beforeStar = CodeText.PreviousNonSpaceChar(line, starIndex - 1);

                        // A dereference wrapped as `(*a)` is handled in two ways. When the text
                        // before the `(` is a call target, as in `f(*a)`, the `(` is the argument
                        // list and `*a` becomes `a[0]`. Otherwise the parentheses and star are
                        // removed, leaving `a`.
                        if (beforeStar == '(' && next == ')')
                        {
                            int openParen = line.LastIndexOf('(', starIndex - 1);
                            // next is `)`, so the first `)` after end is the one directly after
                            // the variable.
                            int closeParen = line.IndexOf(')', end);

                            if (Syntax.IsCallTarget(line.Substring(0, openParen).Trim()))
                            {
                                string firstElement = TypeName.ConvertIdentifier(variableName) + "[0]";
                                line = StringHelper.ReplaceRange(line, starIndex, end - starIndex, firstElement);
                                start = starIndex;
                                end = start + variableName.Length;
                                return;
                            }

                            // Characters are removed from right to left so that openParen and
                            // starIndex still point at the right characters.
                            line = line.Remove(closeParen, 1);
                            line = line.Remove(starIndex, 1);
                            line = line.Remove(openParen, 1);
                            start = StringHelper.IndexOfOrdinal(line, variableName, openParen);
                            end = start + variableName.Length;
                            return;
                        }
                    }

                    // `*a++` and `*a--` step the pointer, which has no direct array form, so only
                    // the assumption is recorded.
                    if (CodeText.NextTextIs(line, end, "++", false, true) || CodeText.NextTextIs(line, end, "--", false, true))
                    {
                        ConversionNotes.AddAssumption(AssumptionKind.PointerArithmeticOnArray);
                        return;
                    }

                    // Any other `*a` reads the first element, `a[0]`, and the span is moved to
                    // start at the old star position.
                    string elementAccess = TypeName.ConvertIdentifier(variableName) + "[0]";
                    line = StringHelper.ReplaceRange(line, starIndex, end - starIndex, elementAccess);
                    start = starIndex;
                    end = start + variableName.Length;
                    return;
                }

                if (previous == '+' && CodeText.PreviousTextIs(line, start - 1, "++", true, true))
                {
                    ConversionNotes.AddAssumption(AssumptionKind.PointerArithmeticOnArray);
                    return;
                }

                if (previous == '-' && CodeText.PreviousTextIs(line, start - 1, "--", true, true))
                {
                    ConversionNotes.AddAssumption(AssumptionKind.PointerArithmeticOnArray);
                    return;
                }

                if (next == '+' && CodeText.NextTextIs(line, end, "++", true, true))
                {
                    ConversionNotes.AddAssumption(AssumptionKind.PointerArithmeticOnArray);
                    return;
                }

                if (next == '-' && CodeText.NextTextIs(line, end, "--", true, true))
                {
                    ConversionNotes.AddAssumption(AssumptionKind.PointerArithmeticOnArray);
                    return;
                }

                if (next == '+' && CodeText.NextTextIs(line, end, "+=", true, true))
                {
                    ConversionNotes.AddAssumption(AssumptionKind.PointerArithmeticOnArray);
                    return;
                }

                if (next == '-' && CodeText.NextTextIs(line, end, "-=", true, true))
                {
                    ConversionNotes.AddAssumption(AssumptionKind.PointerArithmeticOnArray);
                    return;
                }

                // `a = a + k` and `a = a - k` reassign the pointer and are noted rather than
                // rewritten; the check uses a whitespace-free copy of the line.
                if (next == '=')
                {
                    string compactLine = StringHelper.RemoveWhitespace(line);

                    if (StringHelper.ContainsOrdinal(compactLine, variableName + "=" + variableName + "+"))
                    {
                        ConversionNotes.AddAssumption(AssumptionKind.PointerArithmeticOnArray);
                        return;
                    }

                    if (StringHelper.ContainsOrdinal(compactLine, variableName + "=" + variableName + "-"))
                    {
                        ConversionNotes.AddAssumption(AssumptionKind.PointerArithmeticOnArray);
                        return;
                    }
                }
                else if (previous == '(')
                {
                    int openParen = line.LastIndexOf('(', start - 1);

                    // For `*(a + k)` the variable sits right after a `(` that follows a star.
                    if (openParen > 0 && CodeText.PreviousNonSpaceChar(line, openParen - 1) == '*')
                    {
                        int starIndex = line.LastIndexOf('*', openParen - 1);
                        int closeParen = Brackets.FindClosing(line, openParen);

                        if (closeParen > -1 && next == '+')
                        {
                            int plusIndex = line.IndexOf('+', end);
                            // The offset is the text between the `+` and the closing paren, so
                            // `*(a + i)` becomes `a[i]`. Only `+` is handled; `*(a - 1)` is left
                            // unchanged.
                            string offset = line.Substring(plusIndex + 1, closeParen - plusIndex - 1).Trim();
                            line = StringHelper.ReplaceRange(line, starIndex, 1 + closeParen - starIndex, variableName + "[" + offset + "]");
                            start = starIndex;
                            end = start + variableName.Length;
                        }
                    }
                }
            }
        }
    }
}
