/*
 * Shows a converted folder's messages in a grid bound to the given MessagesViewModel, with the
 * folder in the title. Like OptionsWindow, it restores its remembered size when opened and saves
 * it when closing, through UiAssistant.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using AvaloniaMVVM.ViewModels;

namespace Dorbevo;

// Lists the NOTE / WARNING / TASK comments left in the converted files of a folder.
partial class winConverterComments : Window
{
    public winConverterComments()
    {
        InitializeComponent();
    }

    public winConverterComments( string convertedFolder, MessagesViewModel viewModel ) : this()
    {
        Title = "Converter Comments - " + convertedFolder;
        grdMessages.DataContext = viewModel;
    }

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

    void cmdClose_Click( object sender, RoutedEventArgs e )
    {
        Close();
    }
}
