/*
 * Scans the given files for comment lines that carry the configured warning, note or task markers,
 * and lists each one as a message with its file and 1-based line number. The comment marker
 * depends on whether the target language is Python. noMessages reports whether nothing was found.
 */
namespace AvaloniaMVVM.ViewModels
{
    public class MessagesViewModel : ViewModelBase
    {
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.All, typeof(Message))]
        public MessagesViewModel(System.Collections.Generic.List<string> files, out bool noMessages)
        {
            _messageList = new System.Collections.ObjectModel.ObservableCollection<Message>();
            for (int i = 0; i < files.Count; ++i)
            {
                string text;
                FileOperations.ReadTextFile(files[i], out text);
                System.Collections.Generic.List<string> list = CodeTextScanning.SplitIntoLines(text);
                for (int j = 0; j < list.Count; ++j)
                {
                    // The comment marker is "#" for Python targets and
                    // CommentHandling.CommentedOutPrefix otherwise.
                    string text2 = ConverterLanguages.TargetIsPython ? "#" : CommentHandling.CommentedOutPrefix;
                    if (CodeTextScanning.HasTokenAt(list[j], 0, text2, true, true))
                    {
                        // A line qualifies when it starts with the comment marker and contains any
                        // of the three markers anywhere in it, not only right after the comment
                        // marker.
                        if (OrdinalStringExtensions.IndexOfExact(list[j], Options.GeneralSettings.WarningCommentPrefix) > -1 || OrdinalStringExtensions.IndexOfExact(list[j], Options.GeneralSettings.NoteCommentPrefix) > -1 || OrdinalStringExtensions.IndexOfExact(list[j], Options.GeneralSettings.TaskCommentPrefix) > -1)
                        {
                            int lineNumber = j + 1;
                            string text3 = list[j].Trim().Substring(text2.Length).TrimStart().TrimEnd(':');
                            // The checks run in the order note, warning, task, so the first
                            // matching prefix picks the label. Text whose marker appears only
                            // later in the line is added without a label.
                            if (OrdinalStringExtensions.StartsWithExact(text3, Options.GeneralSettings.NoteCommentPrefix))
                            {
                                text3 = "Note: " + text3.Substring(Options.GeneralSettings.NoteCommentPrefix.Length);
                            }
                            else if (OrdinalStringExtensions.StartsWithExact(text3, Options.GeneralSettings.WarningCommentPrefix))
                            {
                                text3 = "Warning: " + text3.Substring(Options.GeneralSettings.WarningCommentPrefix.Length);
                            }
                            else if (OrdinalStringExtensions.StartsWithExact(text3, Options.GeneralSettings.TaskCommentPrefix))
                            {
                                text3 = "Task: " + text3.Substring(Options.GeneralSettings.TaskCommentPrefix.Length);
                            }
                            _messageList.Add(new Message(files[i], lineNumber, text3));
                        }
                    }
                }
            }
            // noMessages is true when no file had a qualifying line, which includes the case where
            // files is empty.
            noMessages = _messageList.Count == 0;
        }

        public System.Collections.ObjectModel.ObservableCollection<Message> _messageList { get; }
    }

    public class Message
    {
        public Message(string file, int lineNumber, string lineText)
        {
            _file = file;
            _lineNumber = lineNumber;
            _lineText = lineText;
        }

        public string _file { get; }
        public int _lineNumber { get; }
        public string _lineText { get; }
    }
}
