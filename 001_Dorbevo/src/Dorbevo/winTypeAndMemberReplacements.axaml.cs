using Avalonia.Interactivity;

namespace Dorbevo;

// The Options menu entry for type and member replacements: this converter reads no separate options for them.
partial class winTypeAndMemberReplacements : OptionsWindow
{
    public winTypeAndMemberReplacements()
    {
        InitializeComponent();
    }

    void cmdOK_Click( object sender, RoutedEventArgs e )
    {
        CloseWithOK();
    }

    void cmdCancel_Click( object sender, RoutedEventArgs e )
    {
        Close();
    }

    async void cmdHelp_Click( object sender, RoutedEventArgs e )
    {
        await new winHelp( Title, "See 'Naming Conventions' and 'Custom String Replacements' in the Options menu." ).ShowDialog( this );
    }
}
