/*
 * Lets the user edit the custom string replacements in a data grid bound to a view model. The grid
 * works on copies of the stored entries. On OK, the copies replace the contents of
 * OptionsStore.StringReplacements; Cancel leaves the store as it was.
 */
using Avalonia.Interactivity;
using AvaloniaMVVM.ViewModels;

namespace Dorbevo;

// Edits the custom string replacements applied to the converted code.
partial class winCustomStringReplacements : OptionsWindow
{
    private readonly CustomStringReplacementsViewModel _viewModel;

    public winCustomStringReplacements()
    {
        InitializeComponent();
        _viewModel = new CustomStringReplacementsViewModel();
        for (int i = 0; i < _viewModel._stringReplacementList.Count; i++)
        {
            CustomStringReplacement r = _viewModel._stringReplacementList[i];
            _viewModel._stringReplacementList[i] = new CustomStringReplacement( r._textToReplace, r._replacementText, r._matchWholeWord ); // edits stay here until OK
        }
        grdReplacements.DataContext = _viewModel;
    }

    /// <summary>
    /// Adds a blank row, selects it, scrolls it into view and opens it for editing, so the user can
    /// type the text to replace straight away.
    /// </summary>
    void cmdAdd_Click( object sender, RoutedEventArgs e )
    {
        CustomStringReplacement replacement = new CustomStringReplacement();
        _viewModel._stringReplacementList.Add( replacement );
        grdReplacements.SelectedItem = replacement;
        grdReplacements.ScrollIntoView( replacement, null );
        grdReplacements.BeginEdit();
    }

    void cmdDelete_Click( object sender, RoutedEventArgs e )
    {
        // Does nothing when no row is selected.
        if (grdReplacements.SelectedItem is CustomStringReplacement replacement)
        {
            _viewModel._stringReplacementList.Remove( replacement );
        }
    }

    void cmdOK_Click( object sender, RoutedEventArgs e )
    {
        // Commits a cell that is still being edited, so its value is included in the list copied
        // below.
        grdReplacements.CommitEdit();
        OptionsStore.StringReplacements.Clear();
        foreach (CustomStringReplacement replacement in _viewModel._stringReplacementList)
        {
            // Rows whose text to replace is empty are dropped instead of being stored, including
            // rows added and never filled in.
            if (replacement._textToReplace.Length > 0)
            {
                OptionsStore.StringReplacements.Add( replacement );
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
        await new winHelp( Title, "Custom string replacements are made on each line of the converted code, at the end of the conversion. " +
            "Tick 'Match Whole Word' to replace the text only where it is not part of a longer word." ).ShowDialog( this );
    }
}
