using System.Collections.Generic;
using System.Collections.ObjectModel;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;

namespace Dorbevo;

// Edits how #include files are found and processed, and the additional folders searched for them.
partial class winCPlusSourceHeaders : OptionsWindow
{
    /// <summary>
    /// A copy of the stored folders. Adds and removes happen here and reach OptionsStore only on
    /// OK, so Cancel discards them.
    /// </summary>
    private readonly ObservableCollection<string> _folders = new ObservableCollection<string>( OptionsStore.IncludeFolders );

    public winCPlusSourceHeaders()
    {
        InitializeComponent();
        chkProcessFoundIncludeFiles.IsChecked = Options.IncludeSettings.ProcessFoundIncludeFiles;
        chkProcessIncludeFilesByName.IsChecked = Options.IncludeSettings.ProcessIncludesByName;
        chkAskForIncludeFilesNotFound.IsChecked = Options.IncludeSettings.AskForIncludeFilesNotFound;
        chkFlagIncludedFileName.IsChecked = Options.IncludeSettings.MarkIncludedFileNames;
        lstFolders.ItemsSource = _folders;
    }

    async void cmdAddFolder_Click( object sender, RoutedEventArgs e )
    {
        // Only a remembered folder that still exists is offered as the start; otherwise the picker
        // picks its own.
        IStorageFolder start = System.IO.Directory.Exists( FolderPersistence.LastAddIncludeFolder ) ? await StorageProvider.TryGetFolderFromPathAsync( FolderPersistence.LastAddIncludeFolder ) : null;
        IReadOnlyList<IStorageFolder> folders = await StorageProvider.OpenFolderPickerAsync( new FolderPickerOpenOptions { Title = "Add an #include Folder", SuggestedStartLocation = start } );
        // An empty result means the picker was cancelled. A folder with no local path gives null
        // and is ignored too.
        string path = folders.Count > 0 ? folders[0].TryGetLocalPath() : null;
        // Duplicates are skipped by case-sensitive string equality, so paths differing only in
        // case are both kept.
        if (path != null && !_folders.Contains( path ))
        {
            // The last folder is remembered only when one is actually added.
            FolderPersistence.LastAddIncludeFolder = path;
            _folders.Add( path );
        }
    }

    void cmdRemoveFolder_Click( object sender, RoutedEventArgs e )
    {
        if (lstFolders.SelectedItem is string folder)
        {
            _folders.Remove( folder );
        }
    }

    void cmdOK_Click( object sender, RoutedEventArgs e )
    {
        // A null (indeterminate) check state counts as unchecked.
        Options.processFoundIncludeFiles = chkProcessFoundIncludeFiles.IsChecked == true;
        Options.processIncludeFilesByName = chkProcessIncludeFilesByName.IsChecked == true;
        Options.askForIncludeFilesNotFound = chkAskForIncludeFilesNotFound.IsChecked == true;
        Options.flagIncludedFileName = chkFlagIncludedFileName.IsChecked == true;
        OptionsStore.IncludeFolders.Clear();
        OptionsStore.IncludeFolders.AddRange( _folders );
        CloseWithOK();
    }

    void cmdCancel_Click( object sender, RoutedEventArgs e )
    {
        Close();
    }

    async void cmdHelp_Click( object sender, RoutedEventArgs e )
    {
        await new winHelp( Title, "• Process the #include files that are found: the declarations of included files are taken into account in the conversion." +
            "\n\n• Process #include files by name: only quoted #include files are looked up." +
            "\n\n• Ask for #include files that are not found: you are asked to find each #include file that is not in the source folders or the additional #include folders; otherwise its #include is commented out with a note." +
            "\n\n• Mark the code of each included file with its file name." +
            "\n\n• Additional #include folders are searched (with their subfolders) for #include files." ).ShowDialog( this );
    }
}
