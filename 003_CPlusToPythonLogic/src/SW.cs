// The shared names the message tables use (SW.AppCore, SW.SharedClasses).
internal static class SW
{
    internal static class AppCore
    {
        internal static string CurrentProductName => global::AppCore.CurrentProductName;
    }

    internal static class SharedClasses
    {
        internal enum MessageSeverity
        {
            Note,
            Task,
            Warning
        }
    }
}
