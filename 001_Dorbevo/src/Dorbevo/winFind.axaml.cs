/*
 * Find dialog prefilled with the given term and options. Each Find Next passes the current text
 * and check-box states to the FindController. The dialog stays open for repeated searches until it
 * is closed.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace Dorbevo;

// The find dialog: the search itself is done by its FindController.
partial class winFind : Window
{
    private readonly FindController _controller;

    public winFind()
    {
        InitializeComponent();
    }

    public winFind( string title, string term, bool matchCase, bool matchWholeWord, bool useRegex, FindController controller ) : this()
    {
        Title = title;
        txtTerm.Text = term;
        chkMatchCase.IsChecked = matchCase;
        chkMatchWholeWord.IsChecked = matchWholeWord;
        chkUseRegex.IsChecked = useRegex;
        _controller = controller;
        Opened += ( sender, e ) => txtTerm.Focus();
    }

    async void cmdFindNext_Click( object sender, RoutedEventArgs e )
    {
        // An empty term is not searched; focus goes back to the box instead.
        if (string.IsNullOrEmpty( txtTerm.Text ))
        {
            txtTerm.Focus();
            return;
        }
        // IsChecked is a nullable bool, so == true treats an undetermined box as unticked.
        await _controller.Find( txtTerm.Text, chkMatchCase.IsChecked == true, chkMatchWholeWord.IsChecked == true, chkUseRegex.IsChecked == true );
    }

    void cmdClose_Click( object sender, RoutedEventArgs e )
    {
        Close();
    }
}
