/*
 * An options dialog that loads OutputFormatting.IndentText into a tabs/spaces choice and a space
 * count. It writes the setting back only when OK is pressed, so Cancel leaves it unchanged.
 */
using Avalonia.Interactivity;

namespace Dorbevo;

// Edits the indentation of the converted Python code.
partial class winWhiteSpaceFormatting : OptionsWindow
{
    public winWhiteSpaceFormatting() : this( -1 )
    {
    }

    public winWhiteSpaceFormatting( int tabIndex )
    {
        InitializeComponent();
        bool tabs = OutputFormatting.IndentText == "\t";
        optTabs.IsChecked = tabs;
        optSpaces.IsChecked = !tabs;
        // With tabs selected the count box still shows 4, so switching to spaces starts from a
        // usable number.
        numSpaces.Value = tabs ? 4 : OutputFormatting.IndentText.Length;
        // The parameterless constructor passes -1, and any index outside the tab range also keeps
        // the default page.
        if (tabIndex >= 0 && tabIndex < tabFormatting.ItemCount)
        {
            tabFormatting.SelectedIndex = tabIndex;
        }
    }

    void cmdOK_Click( object sender, RoutedEventArgs e )
    {
        // A cleared count box falls back to 4. For example, a value of 2 stores two spaces, while
        // a tab setting stores a single tab character.
        OutputFormatting.IndentText = optTabs.IsChecked == true ? "\t" : new string( ' ', (int)(numSpaces.Value ?? 4) );
        CloseWithOK();
    }

    void cmdCancel_Click( object sender, RoutedEventArgs e )
    {
        Close();
    }

    async void cmdHelp_Click( object sender, RoutedEventArgs e )
    {
        await new winHelp( Title, "Each indentation level of the converted Python code is written with the number of spaces given, or with one tab." ).ShowDialog( this );
    }
}
