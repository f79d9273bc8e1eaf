public sealed partial class CSharpFunctionConversion
{
    /// <summary>One argument becomes the instance the replacement is called on.</summary>
    public bool convertToInstanceMethod => ReplacementIsMemberFunction;

    /// <summary>The replacement keeps the other arguments (a method); a property drops the argument list.</summary>
    public bool removeExtraReplacedArgs => ReplacementIsMethod;
}
