namespace CPlusPlusToCSharpConvert;

// Converter comments of the C++ search-and-replace stage.
internal static class Message
{
    public static void WriteConversionError(object error) => ConversionProgress.AddConverterComment(error);

    // a line that is one of the converter's own comments
    public static bool IsConversionMessage(string line)
    {
        string text = line.TrimStart();
        if (!text.StartsWith("//") && !text.StartsWith('#')) return false;
        // Both C++ "//" and Python "#" comments are accepted; any run of either marker is
        // stripped, so "##  Warning" is tested as "Warning".
        text = text.TrimStart('/', '#').TrimStart();
        return text.StartsWith(Options.GeneralSettings.NoteCommentPrefix) || text.StartsWith(Options.GeneralSettings.WarningCommentPrefix) || text.StartsWith(Options.GeneralSettings.TaskCommentPrefix);
    }
}
