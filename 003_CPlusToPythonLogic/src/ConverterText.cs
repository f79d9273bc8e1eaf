using System.Collections.Generic;

using CPlusToPythonLogic;

// The texts of the conversion messages that the final pass writes into the output (the message centre's catalogue).
internal static class ConverterText
{
    /// <summary>
    /// Filled once by the static constructor before any Text lookup.
    /// </summary>
    private static readonly Dictionary<MessageID, MessageCenterHelper.Message> messages = new Dictionary<MessageID, MessageCenterHelper.Message>();

    static ConverterText()
    {
        MessageCenter.AddMessages(messages);
    }

    /// <summary>
    /// An id missing from the catalogue falls back to ConversionProgress's text for it.
    /// </summary>
    internal static string Text(MessageID id) => messages.TryGetValue(id, out MessageCenterHelper.Message message) ? message.Text : ConversionProgress.MessageText(id);

    internal static string MethodImplementationNotFound => Text(MessageID.MethodImplementationNotFound);

    internal static string NoEquivalentToSizeOf => Text(MessageID.NoEquivalentToSizeOf);
}
