/*
 * Holds the signature of one callable, that is its name, its argument-count range and its
 * parameter types, and converts the argument list of a matching call found in a line. The three
 * entry points recognise a call through the this word, through the base-class word, or by name.
 * Each one checks the match with MemberReferenceChecks.IsCallOfFunction and then hands over to
 * ConvertArguments. That method rewrites the text between the call's parentheses with
 * ArgumentListConversion and the per-parameter types. Updated positions go back to the caller
 * through the ref parameters.
 */
namespace CPlusToPythonLogic;

internal sealed class CallArgumentConverter
{
    private readonly string _ownerName;
    /// <summary>
    /// Starts false, is set by _g2514, and is passed to IsCallOfFunction by all three entry points.
    /// </summary>
    private bool _isMarked;

    public System.Collections.Generic.IReadOnlyList<ParameterTypeInfo> ParameterTypes { get; }
    public bool _g1039 { get; }
    public MemberShape CallSignature { get; }

    public CallArgumentConverter(string name, string ownerName,
        bool flag, int minArgumentCount, int maxArgumentCount, System.Collections.Generic.IReadOnlyList<ParameterTypeInfo> parameters)
    {
        ParameterTypes = parameters;
        // Only the name and the argument-count range come from the caller; the other flags of the
        // signature are fixed constants.
        CallSignature = new MemberShape(name, false, true, false, minArgumentCount, maxArgumentCount, false, false, false);
        _g1039 = flag;
        _ownerName = ownerName;
    }

    public void _g2514()
    {
        _isMarked = true;
    }

    public bool ConvertThisCallArguments(ref string line, int position, System.Text.StringBuilder output,
        System.Collections.Generic.List<string> lines, ref int lineIndex, bool flag, FunctionBodyState context)
    {
        return MemberReferenceChecks.IsCallOfFunction(line, CppKeywordNames.ThisWord, position, out string qualifier, out int qualifierStart, out int end,
            flag, CallSignature, ParameterTypes, _isMarked, false) &&
            ConvertArguments(ref line, CppKeywordNames.ThisWord, ref qualifier, lines, ref lineIndex, output, ref qualifierStart,
            ref position, ref end, context);
    }

    public bool ConvertBaseCallArguments(ref string line, int position, string ownerName,
        System.Text.StringBuilder output, System.Collections.Generic.List<string> lines,
        ref int lineIndex, bool flag, FunctionBodyState context)
    {
        // Base-class calls are matched only when the owner name equals the one given at
        // construction.
        return _ownerName == ownerName &&
            MemberReferenceChecks.IsCallOfFunction(line, CppKeywordNames.SuperWord, position, out string qualifier, out int qualifierStart, out int end,
            flag, CallSignature, ParameterTypes, _isMarked, false) &&
            ConvertArguments(ref line, CppKeywordNames.SuperWord, ref qualifier, lines, ref lineIndex, output, ref qualifierStart,
            ref position, ref end, context);
    }

    public bool ConvertCallArguments(ref string line, string name, int startIndex, System.Text.StringBuilder output,
        System.Collections.Generic.List<string> lines, ref int lineIndex, bool flag,
        FunctionBodyState context)
    {
        // The name is located by exact text search from startIndex before the call check.
        int nameIndex = OrdinalStringExtensions.IndexOfExact(line, name, startIndex);
        return MemberReferenceChecks.IsCallOfFunction(line, name, nameIndex, out string qualifier, out int qualifierStart, out int end,
            flag, CallSignature, ParameterTypes, _isMarked, false) &&
            ConvertArguments(ref line, name, ref qualifier, lines, ref lineIndex, output, ref qualifierStart,
            ref nameIndex, ref end, context);
    }

    /// <summary>
    /// Returns false when no call parenthesis is found or it has no match. Otherwise it returns
    /// true, even when the argument text is empty or ParameterTypes is null and nothing is
    /// rewritten.
    /// </summary>
    private bool ConvertArguments(ref string line, string name, ref string qualifier,
        System.Collections.Generic.List<string> lines, ref int lineIndex, System.Text.StringBuilder output,
        ref int qualifierStart, ref int nameStart, ref int end, FunctionBodyState context)
    {
        int openIndex = ExpressionHelper.IndexOfCallOpenParenthesis(line, nameStart,
            name, out string genericArguments);
        if (openIndex == -1)
        {
            return false;
        }

        int closeIndex = BracketMatching.ClosingBracketIndex(line, openIndex);
        if (closeIndex == -1)
        {
            return false;
        }

        string arguments = BracketMatching.TextInsideBrackets(line, openIndex, closeIndex);

        if (arguments.Length > 0 && ParameterTypes != null)
        {
            string converted = ArgumentListConversion.ConvertArgumentList(ref line, arguments, ParameterTypes, qualifier, genericArguments, context, lines, ref lineIndex,
                output, out bool lineChanged, "");
            // When ArgumentListConversion also changed the line itself, every position is found
            // again. The name is searched from the start of the code, and the qualifier is taken
            // to sit just before it with one separator, so qualifier "obj" with the name at 10
            // gives qualifierStart 6.
            if (lineChanged)
            {
                nameStart = CodeTextScanning.IndexOfInCode(line, name, 0, true);
                if (nameStart == -1)
                {
                    return false;
                }

                if (qualifier.Length > 0)
                {
                    qualifierStart = nameStart - qualifier.Length - 1;
                }
                else
                {
                    qualifierStart = nameStart;
                }

                openIndex = ExpressionHelper.IndexOfCallOpenParenthesis(line, nameStart,
                    name, out genericArguments);
                closeIndex = BracketMatching.ClosingBracketIndex(line, openIndex);
                end = closeIndex + 1;
            }
            // Only the text inside the parentheses is replaced. The closing parenthesis is then
            // found again and end moves by the same amount, so arguments shrinking from 10 to 7
            // characters move end back by 3.
            line = OrdinalStringExtensions.ReplaceCharactersAt(line, openIndex + 1, closeIndex - openIndex - 1, converted);
            int previousCloseIndex = closeIndex;
            closeIndex = BracketMatching.ClosingBracketIndex(line, openIndex);
            if (closeIndex < previousCloseIndex)
            {
                end = end - (previousCloseIndex - closeIndex);
            }
            else if (closeIndex > previousCloseIndex)
            {
                end = end + (closeIndex - previousCloseIndex);
            }
        }
        return true;
    }
}
