// One conversion message: its text, how serious it is, and whether it may be written more than once.
internal sealed class MessageDetails
{
    public string Text { get; }
    public SW.SharedClasses.MessageSeverity Severity { get; }
    public bool AllowMultiple { get; }

    public MessageDetails(string text, SW.SharedClasses.MessageSeverity severity, bool allowMultiple)
    {
        Text = text;
        Severity = severity;
        AllowMultiple = allowMultiple;
    }
}
