/*
 * Runs the Folder Converter tab: the source and target folder boxes, the folder pickers, the
 * conversion history grid and the converter comments viewer. The constructor calls
 * InitializeFolderTab to restore the last folders and the history. SelectedFolders gives the
 * compare, open-folder and comments commands their folders: a selected history row comes first,
 * otherwise the typed folders. The history grid's sort column and direction are saved as the user
 * sorts and restored when the history loads.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using AvaloniaMVVM.ViewModels;

namespace Dorbevo;

// The Folder Converter tab: folders, conversion, history, comments, compare, open folder.
partial class winMain
{
    private void InitializeFolderTab()
    {
        txtSourceFolder.Text = BrowserPersistence.LastSourceFolder;
        txtTargetFolder.Text = BrowserPersistence.LastTargetFolder;
        LoadHistory();
    }

    public void FocusOnFolderSource()
    {
        tabMain.SelectedItem = tabFolder;
        txtSourceFolder.Focus();
    }

    public void FocusOnTarget()
    {
        tabMain.SelectedItem = tabFolder;
        txtTargetFolder.Focus();
    }

    /// <summary>
    /// The getter reads only the convert button; the setter enables or disables all three buttons
    /// together, so the user cannot change folders during a run.
    /// </summary>
    public bool FolderConversionEnabled
    {
        get { return cmdConvertFolder.IsEnabled; }
        set
        {
            cmdConvertFolder.IsEnabled = value;
            cmdBrowseSource.IsEnabled = value;
            cmdBrowseTarget.IsEnabled = value;
        }
    }

    private void LoadHistory()
    {
        grdHistory.DataContext = new MainWindowHistoryViewModel();

        int column = BrowserPersistence.PreferredHistorySortColumn;
        // A saved column index that is out of range is ignored and the grid stays unsorted. For
        // example, -1, or 5 when the grid has 4 columns.
        if (column >= 0 && column < grdHistory.Columns.Count)
        {
            grdHistory.Columns[column].Sort( BrowserPersistence.PreferHistorySortDescending ? System.ComponentModel.ListSortDirection.Descending : System.ComponentModel.ListSortDirection.Ascending );
        }
    }

    private void grdHistory_Sorting( object sender, DataGridColumnEventArgs e )
    {
        // the grid sorts ascending first, then toggles
        BrowserPersistence.PreferHistorySortDescending = e.Column.Tag is System.ComponentModel.ListSortDirection direction && direction == System.ComponentModel.ListSortDirection.Ascending;
        // The column's Tag holds the direction chosen for that column last time. A column that has
        // never been sorted has no Tag, so it goes to ascending. The next click on the same column
        // goes to descending, then back to ascending. Because each column keeps its own Tag,
        // switching columns continues from that column's last direction.
        e.Column.Tag = BrowserPersistence.PreferHistorySortDescending ? System.ComponentModel.ListSortDirection.Descending : System.ComponentModel.ListSortDirection.Ascending;
        // Saves the index of the sorted column so that LoadHistory can sort the same column next
        // time.
        BrowserPersistence.PreferredHistorySortColumn = grdHistory.Columns.IndexOf( e.Column );
    }

    private void grdHistory_DoubleTapped( object sender, TappedEventArgs e )
    {
        // Copies the double-clicked entry's folders into the boxes so it can be converted again.
        if (grdHistory.SelectedItem is HistoryItem item)
        {
            txtSourceFolder.Text = item._sourceLocation;
            txtTargetFolder.Text = item._targetLocation;
        }
    }

    /// <summary>
    /// A null box text becomes "" and surrounding spaces are trimmed, so paths typed with stray
    /// spaces still match folders on disk.
    /// </summary>
    private string SourceFolder => (txtSourceFolder.Text ?? "").Trim();

    private string TargetFolder => (txtTargetFolder.Text ?? "").Trim();

    // the selected history entry, otherwise the folders typed above
    private void SelectedFolders( out string source, out string target )
    {
        // A selected history row wins even when the user has since typed other folders into the
        // boxes.
        if (grdHistory.SelectedItem is HistoryItem item)
        {
            source = item._sourceLocation;
            target = item._targetLocation;
        }
        else
        {
            source = SourceFolder;
            target = TargetFolder;
        }
    }

    private async void cmdBrowseSource_Click( object sender, RoutedEventArgs e )
    {
        string folder = await PickFolder( "Select the " + ConverterLanguages.SourceLanguageName + " Source Folder", SourceFolder );
        if (folder != null)
        {
            txtSourceFolder.Text = folder;
        }
    }

    private async void cmdBrowseTarget_Click( object sender, RoutedEventArgs e )
    {
        string folder = await PickFolder( "Select the Target Folder", TargetFolder );
        if (folder != null)
        {
            txtTargetFolder.Text = folder;
        }
    }

    private async Task<string> PickFolder( string title, string startFolder )
    {
        IReadOnlyList<IStorageFolder> folders = await StorageProvider.OpenFolderPickerAsync( new FolderPickerOpenOptions
        {
            Title = title,
            SuggestedStartLocation = await FolderOrNull( startFolder )
        } );
        // Returns null when the user cancels, which gives an empty list, or when the folder has no
        // local path. Callers then leave their box unchanged.
        return folders.Count > 0 ? folders[0].TryGetLocalPath() : null;
    }

    private async void cmdViewComments_Click( object sender, RoutedEventArgs e )
    {
        SelectedFolders( out string source, out string target );
        // Checks only the target folder, because the comments are read from the converted files.
        if (!Directory.Exists( target ))
        {
            await UserInterface.ShowInformation( this, "The path " + target + " was not found." );
            return;
        }

        // Collects the files with the target extension in the target folder and all of its
        // subfolders.
        List<string> files = new List<string>( Directory.GetFiles( target, "*" + ConverterLanguages.TargetLanguageExtension, SearchOption.AllDirectories ) );
        MessagesViewModel viewModel = new MessagesViewModel( files, out bool noMessages );
        if (noMessages)
        {
            await UserInterface.ShowInformation( this, "There are no converter comments in the converted files." );
            return;
        }
        // Opens the viewer only when the view model found at least one comment; otherwise the
        // message above is shown.
        await new winConverterComments( target, viewModel ).ShowDialog( this );
    }

}
