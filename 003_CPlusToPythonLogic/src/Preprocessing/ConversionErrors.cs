using System.Collections.Generic;

// Problems met while replacing macros and typedefs; written as converter comments before the affected line.
internal enum ConversionErrorType
{
    DefineMacroDefinedInPreprocessorConditionalAndCannotBeReplaced,
    TypedefDefinedInMultiplePreprocessorConditionalsAndCannotBeReplaced,
    TypedefsDefinedInConditionalsCanOnlyBeReplacedWithinConditionalScope
}

internal static class ConversionErrors
{
    private static readonly List<string> pending = new List<string>();

    public static void AddError(ConversionErrorType errorType, string name = "")
    {
        // a trailing ':' of the message is dropped before the name is added: "message: name"
        string text = ConversionProgress.MessageText(errorType).TrimEnd(':') + (name.Length > 0 ? ": " + name : "");
        // a message recorded twice is written once
        if (!pending.Contains(text))
            pending.Add(text);
    }

    // writes the recorded errors as comment lines into the output and forgets them
    public static void AppendErrors(List<string> outputLines)
    {
        foreach (string text in pending)
            outputLines.Add(ConversionProgress.CommentLine(text));
        // the list is static, so it must be cleared after each write or the errors repeat before
        // the next line
        pending.Clear();
    }
}
