using Avalonia.Controls;
using Avalonia.Interactivity;

namespace Dorbevo;

// Shows a help text under the title of the window it belongs to.
partial class winHelp : Window
{
    public winHelp()
    {
        InitializeComponent();
    }

    public winHelp( string title, string text ) : this()
    {
        Title = title;
        txtHelp.Text = text;
    }

    void cmdOK_Click( object sender, RoutedEventArgs e )
    {
        Close();
    }
}
