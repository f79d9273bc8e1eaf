using System.Text;

// Progress and counters of a conversion, and the converter comments waiting to be written before the next line.
internal static class ConversionProgress
{
    private static readonly List<string> pending = [];
    private static int linesProcessed, commentCount, errorCount;

    public const string FailedLineText = "The following line could not be converted:";

    private static Dictionary<MessageID, MessageCenterHelper.Message> catalogue;
    private static Dictionary<string, MessageCenterHelper.Message> catalogueByText;

    // the message centre's entry for an issue named like a message, or for its text
    private static object Resolve(object issue)
    {
        // Built once, on first use. The catalogue field is assigned last, so a non-null catalogue
        // means the by-text map exists too.
        if (catalogue == null)
        {
            var messages = new Dictionary<MessageID, MessageCenterHelper.Message>();
            MessageCenter.AddMessages(messages);
            // When several messages share a text, the first one wins.
            catalogueByText = messages.Values.GroupBy(m => m.Text).ToDictionary(g => g.Key, g => g.First());
            catalogue = messages;
        }
        // An enum of any type resolves if its name matches a MessageID name.
        if (issue is Enum && Enum.TryParse(issue.ToString(), out MessageID id) && catalogue.TryGetValue(id, out var message)) return message;
        return issue is string text && catalogueByText.TryGetValue(text, out message) ? message : issue;
    }

    // text and comment prefix (NOTE / WARNING / TODO TASK) of an issue: a text, a catalogued message, or a named value
    public static string MessageText(object issue)
    {
        issue = Resolve(issue);
        if (issue == null) return "";
        string name = issue.ToString();
        // Plain texts and names that contain spaces pass through unchanged, without a trailing
        // colon.
        if (issue is not Enum || name.Contains(' ')) return name;
        // "None" yields an empty text, and an empty text means no comment is recorded.
        if (name == "None") return "";
        var sb = new StringBuilder();
        for (int i = 0; i < name.Length; i++)
        {
            char c = name[i];
            // This splits words at case changes and keeps acronyms whole, e.g. "UseOfHTMLTag"
            // becomes "Use of HTML tag:".
            bool wordStart = i > 0 && char.IsUpper(c) && (!char.IsUpper(name[i - 1]) || (i + 1 < name.Length && char.IsLower(name[i + 1])));
            if (wordStart) sb.Append(' ');
            sb.Append(wordStart && (i + 1 >= name.Length || !char.IsUpper(name[i + 1])) ? char.ToLower(c) : c);
        }
        return sb.ToString() + ":";
    }

    public static string MessagePrefix(string text)
    {
        string t = text.ToLowerInvariant();
        string[] taskWords = ["no equivalent", "there is no", "there are no", "has no", "not available", "not converted", "cannot", "could not", "not found", "not handled", "manually"];
        // Task words are checked before warning words, so "moved, cannot ..." gets the task
        // prefix.
        if (taskWords.Any(t.Contains))
            return Options.GeneralSettings.TaskCommentPrefix;
        return t.StartsWith("warning") || t.Contains("moved") ? Options.GeneralSettings.WarningCommentPrefix : Options.GeneralSettings.NoteCommentPrefix;
    }

    public static string CommentLine(object issue, string commentMarker = "//")
    {
        issue = Resolve(issue);
        string text = MessageText(issue);
        // The 8 characters of "warning:" are dropped because the prefix already says so.
        if (text.StartsWith("warning:", StringComparison.OrdinalIgnoreCase)) text = text.Substring(8).TrimStart();
        string prefix = issue is MessageCenterHelper.Message message ? message.Prefix : MessagePrefix(text);
        return commentMarker + " " + prefix + " " + text;
    }

    // record a converter comment for the line being converted
    public static void AddConverterComment(object issue)
    {
        string line = CommentLine(issue);
        // Empty and duplicate comments for the same line are skipped.
        if (MessageText(issue).Length > 0 && !pending.Contains(line)) pending.Add(line);
    }

    // write the recorded comments before the next output line
    public static void FlushComments(StringBuilder output) => Flush(output, "//");

    internal static void Flush(StringBuilder output, string commentMarker)
    {
        foreach (string line in pending)
        {
            // Pending lines are stored with "//". Swapping the first two characters turns "// NOTE
            // x" into "# NOTE x".
            string text = commentMarker == "//" ? line : commentMarker + line.Substring(2);
            // There is no leading line break at the start of the output.
            output.Append(output.Length == 0 ? text : "\r\n" + text);
            commentCount++;
        }
        pending.Clear();
    }

    internal static void ClearPending() => pending.Clear();

    // a scan that reads lines ahead of their conversion leaves their comments to the pass that converts them
    internal static T Unnoted<T>(Func<T> read)
    {
        int count = pending.Count;
        T result = read();
        // read must not shrink pending, or RemoveRange gets a negative count.
        pending.RemoveRange(count, pending.Count - count);
        return result;
    }

    // a line that could not be converted: the comment goes out now, the caller appends the original line
    public static void RecordFailedLine(StringBuilder output, object issue) => AppendFailedLine(output, issue, "//");

    internal static void AppendFailedLine(StringBuilder output, object issue, string commentMarker)
    {
        // The failure comment replaces the line's recorded comments, and it counts as an error,
        // not a comment.
        pending.Clear();
        string text = CommentLine(MessageText(issue).Length > 0 ? issue : FailedLineText, commentMarker);
        output.Append(output.Length == 0 ? text : "\r\n" + text);
        errorCount++;
    }

    // insert a converter comment above the line at index, with that line's indentation
    public static void InsertCommentAbove(List<string> lines, int index, object issue)
    {
        if (MessageText(issue).Length == 0) return;
        string indent = index < lines.Count ? StringHelper.LeadingWhitespace(lines[index]) : "";
        // An index past the end appends with no indent.
        lines.Insert(Math.Min(index, lines.Count), indent + CommentLine(issue));
        commentCount++;
    }

    // progress: one more line processed
    public static void CountProcessedLine() => linesProcessed++;

    // new folder conversion: counters back to zero
    public static void ResetCounters()
    {
        linesProcessed = commentCount = errorCount = 0;
        pending.Clear();
    }

    public static void GetCounts(ref int successCount, ref int commentCount, ref int conversionErrorCount)
    {
        // Clamped so errors beyond the processed lines never give a negative count.
        successCount = Math.Max(0, linesProcessed - errorCount);
        commentCount = ConversionProgress.commentCount;
        conversionErrorCount = errorCount;
    }

    // summary shown after a conversion
    public static string SummaryText =>
        "Conversion complete: " + commentCount + " converter comment" + (commentCount == 1 ? "" : "s") +
        (errorCount > 0 ? ", " + errorCount + " line" + (errorCount == 1 ? "" : "s") + " could not be converted" : "") + ".";
}
