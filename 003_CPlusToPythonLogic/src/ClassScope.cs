// The class being converted when the main pass runs on the body of one class.
public sealed class ClassScope
{
}
