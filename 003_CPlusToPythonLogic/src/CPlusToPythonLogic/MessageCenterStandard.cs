using System.Collections.Generic;

using Message = CPlusToPythonLogic.MessageCenterHelper.Message;

namespace CPlusToPythonLogic;

// The messages of the message table (ConversionNotificationMessages) in the form of the message centre.
internal static class MessageCenterStandard
{
    public static void AddStandardMessages(Dictionary<MessageID, Message> messages)
    {
        Dictionary<MessageID, MessageDetails> details = new Dictionary<MessageID, MessageDetails>();
        ConversionNotificationMessages.SetMessageDetails(details);
        foreach (var entry in details)
            messages.Add(entry.Key, new Message(entry.Value.Text, Category(entry.Value.Severity), entry.Value.AllowMultiple));
    }

    private static MessageCenterHelper.MessageCategory Category(SW.SharedClasses.MessageSeverity severity)
    {
        return severity switch
        {
            SW.SharedClasses.MessageSeverity.Note => MessageCenterHelper.MessageCategory.Note,
            SW.SharedClasses.MessageSeverity.Warning => MessageCenterHelper.MessageCategory.Warning,
            _ => MessageCenterHelper.MessageCategory.Task
        };
    }
}

// The messages of the other converters of the product family; C++ to Python has none beyond the standard ones and its own.
internal static class MessageCenterD
{
    public static void AddMessages(Dictionary<MessageID, Message> messages)
    {
    }
}

internal static class MessageCenterPL1
{
    public static void AddMessages(Dictionary<MessageID, Message> messages)
    {
    }
}
