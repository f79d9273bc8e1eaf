using System.Collections.Generic;

// The texts of the conversion messages that the final pass writes into the output.
internal static class ConverterText
{
    private static readonly Dictionary<MessageID, MessageDetails> details = new Dictionary<MessageID, MessageDetails>();

    static ConverterText()
    {
        ConversionNotificationMessages.SetMessageDetails(details);
    }

    internal static string Text(MessageID id) => details.TryGetValue(id, out MessageDetails message) ? message.Text : _g1255.MessageText(id);

    internal static string MethodImplementationNotFound => Text(MessageID.MethodImplementationNotFound);

    internal static string NoEquivalentToSizeOf => "There is no Python equivalent to 'sizeof':";
}
