/*
 * Base class for options dialogs. Opening restores the window's remembered size and position
 * through UiAssistant, and closing saves them. DialogOutcome reports OK only when a subclass
 * closes through CloseWithOK.
 */
using Avalonia.Controls;

namespace Dorbevo;

// What the options dialogs share: OK/Cancel outcome, help text, remembered size.
internal class OptionsWindow : Window, IDialogOutcome
{
    /// <summary>
    /// Starts as Cancel, so closing with the title bar or a Cancel button reads as cancelled.
    /// </summary>
    public DialogOutcome DialogOutcome { get; protected set; } = DialogOutcome.Cancel;

    protected override void OnOpened( System.EventArgs e )
    {
        base.OnOpened( e );
        UiAssistant.WindowSetup( this );
    }

    protected override void OnClosing( WindowClosingEventArgs e )
    {
        base.OnClosing( e );
        UiAssistant.WindowClosing( this );
    }

    protected void CloseWithOK()
    {
        DialogOutcome = DialogOutcome.OK;
        Close();
    }
}
