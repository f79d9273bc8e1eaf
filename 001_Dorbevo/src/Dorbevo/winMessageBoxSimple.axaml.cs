/*
 * Message window titled with the product name. It shows the given text and icon bitmap, for
 * example one from IconCache. Message returns the shown text.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media.Imaging;

namespace Dorbevo;

// A message with an icon and an OK button.
partial class winMessageBoxSimple : Window
{
    public winMessageBoxSimple()
    {
        InitializeComponent();
    }

    public winMessageBoxSimple( string message, Bitmap icon ) : this()
    {
        Title = AppCore.CurrentProductName;
        txtMessage.Text = message;
        imgIcon.Source = icon;
    }

    public string Message => txtMessage.Text;

    void cmdOK_Click( object sender, RoutedEventArgs e )
    {
        Close();
    }
}
