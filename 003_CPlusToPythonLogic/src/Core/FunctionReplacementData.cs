/*
 * Describes how one C/C++ library function call is rewritten: its name and namespace, the accepted
 * argument counts, and the replacing member. That member is either static on a named class or an
 * instance member on one of the call's arguments. The settable properties and the parameterless
 * constructor let an instance be filled member by member, and the read-only properties below
 * format it for display.
 */
namespace CPlusToPythonLogic;

// One free function replacement: a C/C++ library function call becomes a call of another method.
public class FunctionReplacementData
{
    public string _functionToReplace { get; set; } = "";
    public string _functionNamespace { get; set; } = "";
    public int _minExpectedArguments { get; set; }
    public int _maxExpectedArguments { get; set; }
    public bool _isInstanceMember { get; set; }
    public bool _isMethod { get; set; } = true;
    public string _replacementMember { get; set; } = "";
    public string _staticMemberClassName { get; set; } = "";
    public int _positionOfArgumentBecomingInstance { get; set; } = 1;

    public FunctionReplacementData() { }

    public FunctionReplacementData(string functionToReplace, string functionNamespace, int minExpectedArguments, int maxExpectedArguments,
        bool isInstanceMember, bool isMethod, string replacementMember, string staticMemberClassName, int positionOfArgumentBecomingInstance)
    {
        _functionToReplace = functionToReplace;
        _functionNamespace = functionNamespace;
        _minExpectedArguments = minExpectedArguments;
        _maxExpectedArguments = maxExpectedArguments;
        _isInstanceMember = isInstanceMember;
        _isMethod = isMethod;
        _replacementMember = replacementMember;
        _staticMemberClassName = staticMemberClassName;
        _positionOfArgumentBecomingInstance = positionOfArgumentBecomingInstance;
    }

    // the columns of the replacements grid
    public string FunctionToReplace => _functionToReplace;
    public string FunctionNamespace => _functionNamespace;
    public int MinimumArguments => _minExpectedArguments;
    public int MaximumArguments => _maxExpectedArguments;
    /// <summary>
    /// Example: instance member false and method true give "Static method".
    /// </summary>
    public string ReplacementType => (_isInstanceMember ? "Instance " : "Static ") + (_isMethod ? "method" : "property");
    public string ReplacementMember => _replacementMember;
    /// <summary>
    /// Blank for instance members, so a class name shows only for static replacements; the argument
    /// position below is blank in the opposite case.
    /// </summary>
    public string StaticMemberClass => _isInstanceMember ? "" : _staticMemberClassName;
    public string ArgumentBecomingInstanceVariable => _isInstanceMember ? _positionOfArgumentBecomingInstance.ToString() : "";
}
