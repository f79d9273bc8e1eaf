using Avalonia.Controls;

namespace Dorbevo
{
    /// <summary>
    /// Window set-up and closing steps shared by the dialogs: their size and position are remembered by title.
    /// </summary>
    internal static class UiAssistant
    {
        public static void WindowSetup( Window window )
        {
            PersistentWindowSizes.RestoreWindow( window );
        }

        public static void WindowClosing( Window window )
        {
            PersistentWindowSizes.SaveWindow( window );
        }
    }
}
