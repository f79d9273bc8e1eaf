// The built-in C++ samples of the snippet converter (captions: Samples.DisplayedName).
public enum Sample
{
    Arrays,
    Collections,
    ConstructorsAndDestructors,
    DeclspecProperties,
    DefaultParameterValues,
    DefinesSample,
    ExceptionHandling,
    FunctionPointers,
    Indexers,
    Inheritance,
    Loops,
    OperatorOverloading,
    PureVirtualMethods,
    Switch
}
