/*
 * Lists the default system headers in a grid bound to DefaultSystemHeadersViewModel. OK replaces
 * ProjConsoleHandling.IncludeFilesToProcess with the headers left unticked and closes with an OK
 * outcome. Cancel leaves that list unchanged.
 */
using Avalonia.Interactivity;
using AvaloniaMVVM.ViewModels;

namespace Dorbevo;

// Chooses which standard (system) headers are processed like the user's own headers.
partial class winCPlusSourceSystemHeaders : OptionsWindow
{
    private readonly DefaultSystemHeadersViewModel _viewModel = new DefaultSystemHeadersViewModel();

    public winCPlusSourceSystemHeaders()
    {
        InitializeComponent();
        grdHeaders.DataContext = _viewModel;
    }

    void cmdOK_Click( object sender, RoutedEventArgs e )
    {
        // Commits a cell still being edited, so its tick reaches the view model before the headers
        // are read.
        grdHeaders.CommitEdit();
        ProjConsoleHandling.IncludeFilesToProcess.Clear();
        foreach (SystemHeader header in _viewModel._systemHeaders)
        {
            // A ticked header keeps the default handling, while an unticked one is listed to be
            // processed.
            if (!header._selected)
            {
                ProjConsoleHandling.IncludeFilesToProcess.Add( header._text );
            }
        }
        CloseWithOK();
    }

    void cmdCancel_Click( object sender, RoutedEventArgs e )
    {
        Close();
    }

    async void cmdHelp_Click( object sender, RoutedEventArgs e )
    {
        await new winHelp( Title, "System headers (the standard C and C++ library headers) are not converted: their #include lines are removed. " +
            "Untick a header to have its #include processed like the #include of one of your own headers." ).ShowDialog( this );
    }
}
