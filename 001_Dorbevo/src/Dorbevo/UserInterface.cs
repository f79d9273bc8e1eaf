/*
 * Central place for dialogs: it holds the main window reference, maps options titles to their
 * windows, and shows information, error, startup-error and yes/no message boxes. The overloads
 * without an owner use the stored main window. Until MainWindow has been set, they do nothing or
 * answer no, so it must be assigned during startup before they are relied on.
 */
using Avalonia.Controls;

namespace Dorbevo
{
    internal static class UserInterface
    {
        private static winMain _mainWindow = null;
        public static winMain MainWindow
        {
            get
            {
                return _mainWindow ;
            }

            set
            {
                _mainWindow = value ;
            }
        }

        public static Avalonia.Controls.Window GetOptionsWindow( string title, int tabIndex = -1 )
        {
            // Titles must match these strings exactly, and an unknown title returns null, which
            // callers have to check. Only the naming-conventions and white-space windows receive
            // tabIndex, and its default of -1 is passed through unchanged.
            switch (title)
            {
                case "Custom String Replacements":
                    return new winCustomStringReplacements();

                case "Additions and Omissions":
                    return new winAdditionsAndOmissions();

                case "Type and Member Replacements":
                    return new winTypeAndMemberReplacements();

                case "Naming Conventions":
                    return new winNamingConventions( tabIndex );

                case "White Space Formatting Options":
                    return new winWhiteSpaceFormatting( tabIndex );

                case "Conversion Message Options":
                    return new winMessageActivation();

                case "Library Free Function Replacements":
                    return new winCPlusFreeFunctionReplacements();

                case "Header File Options":
                    return new winCPlusSourceHeaders();

                case "System Headers":
                    return new winCPlusSourceSystemHeaders();

                case "Miscellaneous Options":
                    return new winMiscOptions();

                default:
                    return null;
            }
        }

        public static async System.Threading.Tasks.Task ShowInformation( Avalonia.Controls.Window owner, string message )
        {
            var messageBox = new winMessageBoxSimple( message, IconCache.GetIcon( "icons8-info-48.png" ) );
            await messageBox.ShowDialog( owner );
        }
        public static async System.Threading.Tasks.Task ShowInformation( string message )
        {
            // Without a main window there is no owner, so the message is dropped rather than
            // shown.
            if (_mainWindow == null)
            {
                return;
            }

            var messageBox = new winMessageBoxSimple( message, IconCache.GetIcon( "icons8-info-48.png" ) );
            await messageBox.ShowDialog( _mainWindow );
        }

        public static async System.Threading.Tasks.Task ShowError( Avalonia.Controls.Window owner, string message )
        {
            var messageBox = new winMessageBoxSimple( message, IconCache.GetIcon( "icons8-cancel-48.png" ) );
            // This is the same message box as ShowInformation but with the error icon. An owner is
            // required here, with no main-window fallback.
            await messageBox.ShowDialog( owner );
        }
        public static async System.Threading.Tasks.Task ShowStartupError( Avalonia.Controls.Window owner, System.Exception exception, string startupSequence )
        {
            string message = "Build date: " + AppCore.BuildDate.ToString();

            // A null exception is reported as the word null instead of failing. startupSequence,
            // however, must not be null, because its Length is read.
            message += "\r\n\r\nException: " + ((exception == null) ? ("null") : (exception.Message));

            if (startupSequence.Length > 0)
            {
                message += "\r\n\r\nStartup sequence:\r\n" + startupSequence;
            }

            var messageBox = new winMessageBoxSimple( message, IconCache.GetIcon( "icons8-cancel-48.png" ) );
            await messageBox.ShowDialog( owner );
        }

        public static async System.Threading.Tasks.Task <bool> AskYesNo( Avalonia.Controls.Window owner, string message )
        {
            var messageBox = new winMessageBoxYesNo( message, true );
            await messageBox.ShowDialog( owner );
            // The answer is read from the dialog's _answeredYes field only after the dialog has
            // closed.
            return (messageBox._answeredYes);
        }
        public static async System.Threading.Tasks.Task <bool> AskYesNo( string message )
        {
            if (_mainWindow == null)
            {
                // No main window means no dialog and a false answer, the same result as the user
                // choosing No.
                return false;
            }

            var messageBox = new winMessageBoxYesNo( message, true );
            await messageBox.ShowDialog( _mainWindow );
            return (messageBox._answeredYes);
        }

    }
}
