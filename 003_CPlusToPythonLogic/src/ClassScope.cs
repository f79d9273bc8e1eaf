// The class being converted when the main pass runs on the body of one class.
internal sealed class ClassScope
{
}
