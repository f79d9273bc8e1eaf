namespace CPlusToPythonLogic;

// A converter message of the message catalogue: its text, its kind of comment, and whether it may repeat on one line.
internal static class MessageCenterHelper
{
    public enum MessageCategory { Note, Warning, Task }

    public sealed class Message
    {
        public string Text { get; }
        public MessageCategory Category { get; }
        public bool AllowMultiple { get; }

        public Message(string text, MessageCategory category = MessageCategory.Task, bool allowMultiple = false)
        {
            Text = text;
            Category = category;
            AllowMultiple = allowMultiple;
        }

        public Message(string text, bool allowMultiple) : this(text, MessageCategory.Task, allowMultiple) { }

        public string Prefix => Category switch
        {
            MessageCategory.Note => Options.GeneralSettings.NoteCommentPrefix,
            MessageCategory.Warning => Options.GeneralSettings.WarningCommentPrefix,
            _ => Options.GeneralSettings.TaskCommentPrefix
        };

        public override string ToString() => Text;
    }
}
