public sealed partial class CSharpFunctionConversion
{
    public string _functionToReplace { get; }
    public string _functionNamespace { get; }
    public int _minExpectedArguments { get; }
    public int _maxExpectedArguments { get; }
    public bool ReplacementIsMemberFunction { get; }
    public bool ReplacementIsMethod { get; }
    public string _replacementMember { get; }
    public string _staticMemberClassName { get; }
    public int _positionOfArgumentBecomingInstance { get; }
    /// <summary>
    /// Always one of four fixed labels, chosen in the constructor from ReplacementIsMemberFunction
    /// and ReplacementIsMethod; no constructor parameter sets it directly.
    /// </summary>
    public string _replacementType { get; }

    public CSharpFunctionConversion(string functionToReplace, string functionNamespace, int minExpectedArguments,
        int maxExpectedArguments, bool replacementIsMemberFunction, bool replacementIsMethod,
        string replacementMember, string staticMemberClassName, int positionOfArgumentBecomingInstance)
    {
        _functionToReplace = functionToReplace;
        _functionNamespace = functionNamespace;
        _minExpectedArguments = minExpectedArguments;
        _maxExpectedArguments = maxExpectedArguments;
        ReplacementIsMemberFunction = replacementIsMemberFunction;
        ReplacementIsMethod = replacementIsMethod;
        _replacementMember = replacementMember;
        _staticMemberClassName = staticMemberClassName;
        _positionOfArgumentBecomingInstance = positionOfArgumentBecomingInstance;
        // The member flag picks instance versus static and the method flag picks method versus
        // property; for example, false and true yields "Static method", and true and false yields
        // "Instance property".
        if (ReplacementIsMemberFunction)
        {
            if (ReplacementIsMethod)
                _replacementType = "Instance method";
            else
                _replacementType = "Instance property";
        }
        else
        {
            if (ReplacementIsMethod)
                _replacementType = "Static method";
            else
                _replacementType = "Static property";
        }
    }

    /// <summary>
    /// Clone passes every stored value back through the constructor, so _replacementType is
    /// recomputed from the two flags rather than copied. Each read of this property builds a new
    /// instance, and the string references are shared with the source.
    /// </summary>
    public CSharpFunctionConversion Clone =>
        new(_functionToReplace, _functionNamespace, _minExpectedArguments, _maxExpectedArguments,
            ReplacementIsMemberFunction, ReplacementIsMethod, _replacementMember,
            _staticMemberClassName, _positionOfArgumentBecomingInstance);
}
