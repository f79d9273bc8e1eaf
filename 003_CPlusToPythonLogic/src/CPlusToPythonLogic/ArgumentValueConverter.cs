/*
 * Rewrites the text of one C++ argument or initializer value into target-language text that suits
 * the parameter type it is passed to. The constructor classifies that type once into a basic value
 * category and the pointer, optional, pair, collection and integral-numeric flags. ConvertValue
 * then tries a chain of rewrites in a fixed order and returns true at the first one that applies.
 * A conditional expression is split so that each branch goes through ConvertValue again.
 * ConvertAdjacentExpression finds the operand next to a span of a line, either after a following
 * operator or before a preceding comparison, and converts it in place with the same chain.
 */
namespace CPlusToPythonLogic;

internal sealed class ArgumentValueConverter
{
    private readonly string _typeName;
    private readonly string _pointerSuffix;
    private readonly string _templateArguments;
    /// <summary>
    /// Taken from the caller's flag, separately from _pointerSuffix, and used by ConvertValue to
    /// choose between stripping '&amp;' and stripping '*'.
    /// </summary>
    private readonly bool _isPointer;
    private readonly bool _isCollection;
    private readonly bool _isPair;
    private readonly bool _isNumeric;
    private readonly bool _isOptional;

    /// <summary>
    /// None for compound types. For an optional whose first template argument is a basic type, it
    /// holds the category of that inner type.
    /// </summary>
    public BasicValueType ValueCategory { get; }

    public ArgumentValueConverter(string typeName, string templateArguments, string pointerSuffix, bool isPointer)
    {
        _typeName = typeName;
        _templateArguments = templateArguments;
        _pointerSuffix = pointerSuffix;
        // A pointer suffix, any template arguments, or a name ending in '>' or ']' marks a
        // compound type, so no basic category is looked up; "int" with suffix "*" gives None.
        if (_pointerSuffix.Length > 0 || _templateArguments.Length > 0 ||
            _typeName.EndsWith('>') || _typeName.EndsWith(']'))
        {
            ValueCategory = BasicValueType.None;
        }
        else
        {
            ValueCategory = BasicTypeRules.GetBasicType(_typeName);
        }
        // Optional detection runs only for non-pointer types that carry template arguments.
        if (_pointerSuffix.Length == 0 && ValueCategory == BasicValueType.None &&
            _templateArguments.Length > 0)
        {
            _isOptional = Common.IsOptionalType(_typeName);
        }
        // For an optional of a basic type, such as optional with argument "int", the converter
        // continues as that inner type with no template arguments, so the numeric, float and bool
        // rewrites apply to the wrapped value; otherwise the name and arguments stay as they were.
        if (_isOptional)
        {
            string innerType = TemplateArgumentText.FirstTemplateArgument(_templateArguments);
            ValueCategory = BasicTypeRules.GetBasicType(innerType);
            if (ValueCategory != BasicValueType.None)
            {
                _typeName = innerType;
                _templateArguments = "";
            }
        }

        _isPointer = isPointer;

        // Flags are set only for types without a pointer suffix, and at most one of pair,
        // collection and numeric can be set.
        if (_pointerSuffix.Length == 0)
        {
            if (ValueCategory == BasicValueType.None)
            {
                if (_templateArguments.Length > 0)
                {
                    if (_typeName == "std::pair")
                    {
                        _isPair = true;
                    }
                    else if (_typeName == ContainerTypes.GetTargetName(StlContainerType.STLVector) ||
                        _typeName == ContainerTypes.GetTargetName(StlContainerType.STLMap) ||
                        _typeName == ContainerTypes.GetTargetName(StlContainerType.STLUnorderedMap))
                    {
                        _isCollection = true;
                    }
                }
            }
            else if (BasicTypeRules.IsIntegralType(ValueCategory))
            {
                _isNumeric = true;
            }
        }
    }

    /// <summary>
    /// Returns true after the first rewrite that applies and false if none does; inExpression means
    /// the value sits inside a larger expression, which changes casting and parenthesizing.
    /// </summary>
    public bool ConvertValue(ref string value, bool inExpression)
    {
        // Conditionals are tried first; if either branch was rewritten, the whole value counts as
        // handled and no later step sees the full text.
        if (ConvertTernaryBranches(ref value))
        {
            return true;
        }

        // Pointer parameters drop a leading address-of ("&buf" gives "buf"); other parameters drop
        // a leading dereference ("*p" gives "p").
        if (_isPointer)
        {
            if (value.StartsWith('&'))
            {
                value = value.Remove(0, 1);
                return true;
            }
        }
        else if (value.StartsWith('*'))
        {
            value = value.Remove(0, 1);
            return true;
        }

        if (_isPointer || ValueCategory == BasicValueType.String)
        {
            // A literal 0 passed to a pointer or string parameter becomes null.
            if (value == "0")
            {
                value = "null";
                return true;
            }

            if (value.StartsWith('('))
            {
                // The value is wrapped as a statement so IsCStyleCast can parse it; "(char*)&buf"
                // then passes the '&' check.
                string statement = "x = " + value + ";";
                int parenIndex = statement.IndexOf('(');
                if (StatementBlocks.IsCStyleCast(ref statement, parenIndex, out int closeIndex, out _, out _) &&
                    closeIndex + 1 < statement.Length && CodeTextScanning.NextNonSpaceCharacter(statement, closeIndex + 1) == '&')
                {
                    // Indexes are found again on value itself because those in statement are
                    // shifted by the "x = " prefix.
                    closeIndex = BracketMatching.ClosingBracketIndex(value, 0);
                    int ampersandIndex = value.IndexOf('&', closeIndex + 1);
                    // Only a single '&' is removed, so "(char*)&buf" becomes "(char*)buf" while a
                    // following "&&" operator is left alone.
                    if (CodeTextScanning.NextNonSpaceCharacter(value, ampersandIndex + 1) != '&')
                    {
                        value = value.Remove(ampersandIndex, 1);
                        return true;
                    }
                }
            }
        }

        if (_isNumeric)
        {
            if (CastNumeric(ref value, _typeName, ValueCategory, inExpression))
            {
                return true;
            }
        }
        else if (ValueCategory == BasicValueType.Float)
        {
            // A plain decimal literal gets a float suffix, e.g. "1.5" becomes "1.5F".
            if (NumericLiterals.IsPlainDecimalLiteral(value))
            {
                value = value + "F";
                return true;
            }
        }
        else if (ValueCategory == BasicValueType.Boolean)
        {
            if (InitialValueConverter.ConvertNumberToBool(ref value, inExpression))
            {
                return true;
            }
        }
        else if (_isCollection)
        {
            if (CollectionInitializer.ConvertCollectionInitializer(ref value, _templateArguments, _typeName))
            {
                return true;
            }
        }
        else if (_isPair)
        {
            // An empty pair, "std::pair()" or "{}", becomes "()".
            if (value == "std::pair()" || value == "{}")
            {
                value = "()";
                return true;
            }
            // "new X(a, b)" becomes "(a, b)"; when no opening bracket matches the final ')', the
            // value falls through to the later steps.
            if (OrdinalStringExtensions.StartsWithExact(value, "new ") && value.EndsWith(')'))
            {
                int openIndex = BracketMatching.OpeningBracketIndex(value, value.Length - 1);
                if (openIndex > -1)
                {
                    string arguments = BracketMatching.TextInsideBrackets(value, openIndex, value.Length - 1);
                    if (arguments.Length == 0)
                    {
                        value = "()";
                    }
                    else
                    {
                        value = "(" + arguments + ")";
                    }
                    return true;
                }
            }
        }

        if (_isOptional)
        {
            // The unqualified "nullopt" is accepted only when std is imported.
            if (value == "std::nullopt" || (UsingDirectives.IsStdImported("") && value == "nullopt"))
            {
                value = "null";
                return true;
            }
            if (OrdinalStringExtensions.StartsWithExact(value, "std::make_optional(") || (UsingDirectives.IsStdImported("") &&
                OrdinalStringExtensions.StartsWithExact(value, "make_optional")))
            {
                // The call is unwrapped to its argument, which is parenthesized when compound so
                // surrounding operators keep binding to it; "std::make_optional(a + b)" gives "(a
                // + b)".
                int openIndex = value.IndexOf('(');
                int closeIndex = BracketMatching.ClosingBracketIndex(value, openIndex);
                if (closeIndex > -1)
                {
                    string argument = BracketMatching.TextInsideBrackets(value, openIndex, closeIndex);
                    if (ExpressionHelper.IsCompoundExpression(argument))
                    {
                        value = "(" + argument + ")";
                    }
                    else
                    {
                        value = argument;
                    }
                    return true;
                }
            }
        }

        // compactValue has its whitespace removed, so "( Point ) {" still matches the cast prefix;
        // shortTypeName is a simple identifier taken from _typeName and is checked alongside the
        // full name.
        string compactValue = OrdinalStringExtensions.WithoutWhitespace(value), shortTypeName = IdentifierScanner.ReadSimpleIdentifierBefore(_typeName, -1);
        if (value.EndsWith('}'))
        {
            if (value.StartsWith('{') ||
                OrdinalStringExtensions.StartsWithExact(compactValue, "(" + _typeName + "){") ||
                OrdinalStringExtensions.StartsWithExact(compactValue, "(" + shortTypeName + "){"))
            {
                // ConvertBraceInitializer works on assignment text, so the value is prefixed with
                // "= " and the text after the first '=' is taken back out afterwards.
                string assignment = "= " + value;
                // For a dotted type name, the short name is passed only when BasicTypeRules
                // accepts it as the short name of that user type.
                if (_typeName.IndexOf('.') > -1)
                {
                    if (BasicTypeRules.IsShortNameOfUserType(shortTypeName, _typeName))
                    {
                        InitialValueConverter.ConvertBraceInitializer(ref assignment, 0, shortTypeName,
                            _templateArguments, _pointerSuffix);
                    }
                    else
                    {
                        InitialValueConverter.ConvertBraceInitializer(ref assignment, 0, _typeName,
                            _templateArguments, _pointerSuffix);
                    }
                }
                else
                {
                    InitialValueConverter.ConvertBraceInitializer(ref assignment, 0, _typeName,
                        _templateArguments, _pointerSuffix);
                }
                string initializer = assignment.Substring(assignment.IndexOf('=') + 1).TrimStart();
                // A change is reported only if the text really differs, so a brace list the
                // converter left as it was falls through.
                if (initializer != value)
                {
                    value = initializer;
                    return true;
                }
            }
        }

        // Outside expressions, "new T*[n]" gets one "[]" for each '*' in the run starting at the
        // first star: "new int*[n]" gives "new int*[n][]", and "new int**[n]" gives "new
        // int**[n][][]".
        if (_pointerSuffix.Length > 0 && !inExpression &&
            value.EndsWith(']') &&
            OrdinalStringExtensions.StartsWithExact(value, CppReservedWords.NewReservedWord + " " + _typeName + "*"))
        {
            int starIndex = value.IndexOf('*');
            int starCount = CodeTextScanning.CharacterRunLength(value.Substring(starIndex), '*', 0);
            value = value + CodeTextScanning.RepeatText(starCount, "[]");
            return true;
        }

        return false;
    }

    /// <summary>
    /// Branches that start with an assignment are skipped, and each branch is converted with
    /// inExpression false.
    /// </summary>
    private bool ConvertTernaryBranches(ref string value)
    {
        if (ExpressionHelper.TryGetConditionalOperands(value,
            out int firstPosition, out string firstBranch, out int secondPosition, out string secondBranch))
        {
            bool secondChanged = false;

            // The second branch is spliced in first because it lies later in the text, so
            // firstPosition is still valid when the first branch is replaced.
            if (!ExpressionHelper.StartsWithAssignment(secondBranch))
            {
                int secondLength = secondBranch.Length;
                if (ConvertValue(ref secondBranch, false))
                {
                    secondChanged = true;
                    value = OrdinalStringExtensions.ReplaceCharactersAt(value, secondPosition, secondLength, secondBranch);
                }
            }

            bool firstChanged = false;

            if (!ExpressionHelper.StartsWithAssignment(firstBranch))
            {
                int firstLength = firstBranch.Length;
                if (ConvertValue(ref firstBranch, false))
                {
                    firstChanged = true;
                    value = OrdinalStringExtensions.ReplaceCharactersAt(value, firstPosition, firstLength, firstBranch);
                }
            }

            if (firstChanged || secondChanged)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// start and end delimit a span of line. Only one neighbouring operand is converted: the one
    /// after a following operator if there is one, otherwise the one before a preceding comparison.
    /// </summary>
    public void ConvertAdjacentExpression(ref string line, ref int start,
        ref int end)
    {
        // Nothing is done when the span directly follows ')'.
        if (start > 0 && CodeTextScanning.PreviousNonSpaceCharacter(line, start - 1) == ')')
        {
            return;
        }

        if (end < line.Length)
        {
            string followingToken;
            bool inExpression;
            followingToken = ExpressionHelper.GetOperatorAfter(line, end, out inExpression);
            if (followingToken.Length > 0)
            {
                // expressionStart is just past the operator, and GetRightOperand is given the
                // index just before it.
                int expressionStart = OrdinalStringExtensions.IndexOfExact(line, followingToken, end) + followingToken.Length;
                string expression = ExpressionHelper.GetRightOperand(line, expressionStart - 1, PrecedenceGroup.None).Trim();
                int originalLength = expression.Length;
                if (originalLength == 0)
                {
                    return;
                }
                // The trimmed operand is found again by text search, because trimming may have
                // dropped leading spaces.
                int expressionIndex = OrdinalStringExtensions.IndexOfExact(line, expression, expressionStart);

                if (ConvertValue(ref expression, inExpression))
                {
                    // The replaced text lies after end, so start and end need no adjustment.
                    line = OrdinalStringExtensions.ReplaceCharactersAt(line, expressionIndex, originalLength, expression);
                }

                // This branch always returns, so the left-operand branch runs only when no
                // operator follows the span.
                return;
            }
        }

        if (start > 0)
        {
            // A span followed by '.' is a member access, and the operand before it is left alone.
            if (end < line.Length && CodeTextScanning.NextNonSpaceCharacter(line, end) == '.')
            {
                return;
            }

            string precedingToken = ExpressionHelper.GetComparisonOperatorBefore(line, start);
            if (precedingToken.Length > 0)
            {
                int tokenIndex = OrdinalStringExtensions.LastIndexOfText(line, precedingToken, start - 1);
                string expression = ExpressionHelper.GetLeftOperand(line, tokenIndex, PrecedenceGroup.None).Trim();
                int originalLength = expression.Length;
                if (originalLength == 0)
                {
                    return;
                }
                int expressionIndex = OrdinalStringExtensions.LastIndexOfText(line, expression, tokenIndex);

                if (ConvertValue(ref expression, true))
                {
                    line = OrdinalStringExtensions.ReplaceCharactersAt(line, expressionIndex, originalLength, expression);
                    // The operand lies before the span, so start and end both shift by the change
                    // in length; "0" becoming "null" moves both right by 3.
                    start = start + (expression.Length - originalLength);
                    end = end + (expression.Length - originalLength);
                }
            }
        }
    }

    /// <summary>
    /// Function-style casts are left as they are. A floating literal is wrapped as typeName(value)
    /// only outside expressions, so an int target with "2.5" gives "int(2.5)".
    /// </summary>
    private static bool CastNumeric(ref string value, string typeName, BasicValueType targetType, bool inExpression)
    {
        if (NumericLiterals.IsFunctionStyleCast(value,
            out _, out _))
        {
            return false;
        }

        BasicValueType valueType = BasicTypeRules.GetLiteralValueType(value);

        if (valueType == BasicValueType.Double || valueType == BasicValueType.Float)
        {
            if (!inExpression)
            {
                value = typeName + "(" + value + ")";
                return true;
            }
        }
        else if (BasicTypeRules.IsIntegralType(valueType))
        {
            if (targetType == BasicValueType.None)
            {
                return false;
            }

            bool needsCast = false;

            // Inside expressions, only a mix of UnsignedLong with Char, Short or Int in either
            // direction forces a cast; outside, FitsWithoutCast decides.
            if (inExpression)
            {
                if (targetType == BasicValueType.UnsignedLong)
                {
                    if (valueType == BasicValueType.Char || valueType == BasicValueType.Short || valueType == BasicValueType.Int)
                    {
                        needsCast = true;
                    }
                }
                else if (valueType == BasicValueType.UnsignedLong && (targetType == BasicValueType.Char || targetType == BasicValueType.Short || targetType == BasicValueType.Int))
                {
                    needsCast = true;
                }
            }
            else if (!BasicTypeRules.FitsWithoutCast(valueType, targetType))
            {
                needsCast = true;
            }

            if (needsCast)
            {
                value = typeName + "(" + value + ")";
                return true;
            }
        }
        else if (valueType == BasicValueType.Boolean)
        {
            // A bool literal becomes a conditional that yields 1 or 0, parenthesized inside
            // expressions: "true" gives "(true ? 1 : 0)".
            if (inExpression)
            {
                value = "(" + value + " ? 1 : 0)";
            }
            else
            {
                value = value + " ? 1 : 0";
            }
            return true;
        }

        return false;
    }
}
