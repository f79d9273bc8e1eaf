/*
 * Yes/No question titled with the product name. The caller reads _answeredYes after the dialog
 * closes.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace Dorbevo;

// A question answered with Yes or No; closing the window answers No.
partial class winMessageBoxYesNo : Window
{
    /// <summary>
    /// Stays false when the window is closed without pressing Yes.
    /// </summary>
    public bool _answeredYes;

    public winMessageBoxYesNo()
    {
        InitializeComponent();
    }

    public winMessageBoxYesNo( string message, bool yesIsDefault ) : this()
    {
        Title = AppCore.CurrentProductName;
        txtMessage.Text = message;
        // Exactly one button is the default, so Enter gives the answer the caller chose.
        cmdYes.IsDefault = yesIsDefault;
        cmdNo.IsDefault = !yesIsDefault;
    }

    public string Message => txtMessage.Text;

    void cmdYes_Click( object sender, RoutedEventArgs e )
    {
        _answeredYes = true;
        Close();
    }

    void cmdNo_Click( object sender, RoutedEventArgs e )
    {
        _answeredYes = false;
        Close();
    }
}
