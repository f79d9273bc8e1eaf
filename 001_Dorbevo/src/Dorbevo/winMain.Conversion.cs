/*
 * Handles the main window's snippet commands: sample conversion, snippet conversion, saving, find,
 * and the support page. It also contains the Folder tab's compare and open-folder commands.
 * ConnectConversion, which the constructor calls, builds the samples menu and wires the buttons to
 * the handlers here. Two FindControllers, one per code box, share the search state in
 * SnippetCorePrep; _lastFind records which box Find Next searches.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;

namespace Dorbevo;

// The commands of winMain that run conversions, searches and shell actions.
partial class winMain
{
    /// <summary>
    /// Searches the source box; _findConverted searches the converted box. _lastFind is whichever
    /// one the user opened last, and it stays null until a find button is clicked.
    /// </summary>
    private FindController _findSource;
    private FindController _findConverted;
    private FindController _lastFind;

    partial void ConnectConversion()
    {
        MenuFlyout samplesMenu = new MenuFlyout { Placement = PlacementMode.BottomEdgeAlignedLeft };
        // Adds one menu item per Sample value. Each item's handler converts the sample captured in
        // its own loop iteration.
        foreach (Sample sample in Enum.GetValues<Sample>())
        {
            MenuItem item = new MenuItem { Header = Samples.DisplayedName( sample ) };
            item.Click += async ( sender, e ) => await ConvertSample( sample );
            samplesMenu.Items.Add( item );
        }
        cmdSamples.Flyout = samplesMenu;

        _findSource = new FindController( txtSource, this );
        _findConverted = new FindController( txtConverted, this );

        cmdConvertSnippet.Click += cmdConvertSnippet_Click;
        cmdSave.Click += cmdSave_Click;
        cmdFindSource.Click += cmdFindSource_Click;
        cmdFindConverted.Click += cmdFindConverted_Click;
        cmdFindNext.Click += cmdFindNext_Click;
        cmdCompare.Click += cmdCompare_Click;
        cmdOpenFolder.Click += cmdOpenFolder_Click;
        mnuSnippetHelp.Click += mnuSnippetHelp_Click;
        mnuSupportPage.Click += mnuSupportPage_Click;
    }

    private async Task ConvertSample( Sample sample )
    {
        // Clears the inserted file path so the sample is not linked to a file inserted earlier,
        // which would otherwise give the wrong suggested name on save.
        _insertedFilePath = "";
        await SnippetConverter.ConvertSample( sample );
    }

    private async void cmdConvertSnippet_Click( object sender, RoutedEventArgs e )
    {
        await SnippetConverter.ConvertSnippet( SourceCode, _insertedFilePath, "" );
    }

    private async void cmdSave_Click( object sender, RoutedEventArgs e )
    {
        if (OutputCode.Length == 0)
        {
            await UserInterface.ShowInformation( this, "There is no converted code to save." );
            return;
        }

        // Builds the suggested file name from the inserted file, or uses "converted". For example,
        // an inserted "C:\src\shape.cpp" suggests "shape" followed by the target extension.
        string suggestedName = _insertedFilePath.Length > 0 ? Path.GetFileNameWithoutExtension( _insertedFilePath ) : "converted";
        FilePickerSaveOptions options = new FilePickerSaveOptions
        {
            Title = "Save Converted Code",
            SuggestedFileName = suggestedName + ConverterLanguages.TargetLanguageExtension,
            DefaultExtension = ConverterLanguages.TargetLanguageExtension,
            SuggestedStartLocation = await FolderOrNull( BrowserPersistence.LastSaveSnippetDir )
        };
        IStorageFile file = await StorageProvider.SaveFilePickerAsync( options );
        string path = file?.TryGetLocalPath();
        // The path is null when the user cancels the picker or the chosen file has no local path.
        // In that case nothing is saved.
        if (path != null)
        {
            SnippetConverter.SaveConvertedFile( path, OutputCode );
        }
    }

    private async void cmdFindSource_Click( object sender, RoutedEventArgs e )
    {
        _lastFind = _findSource;
        await _findSource.ShowFindDialog( SearchTarget.OriginalCode );
    }

    private async void cmdFindConverted_Click( object sender, RoutedEventArgs e )
    {
        _lastFind = _findConverted;
        await _findConverted.ShowFindDialog( SearchTarget.ConvertedCode );
    }

    private async void cmdFindNext_Click( object sender, RoutedEventArgs e )
    {
        // with no term to find yet, Find Next asks for one
        _lastFind ??= _findConverted;
        // HasFindText reflects the term last set through the find dialogs, and that term is shared
        // by both boxes.
        if (!SnippetCorePrep.HasFindText)
        {
            // Reopens the dialog for the same box that _lastFind searches. When nothing was
            // searched before, that is the converted box.
            await _lastFind.ShowFindDialog( _lastFind == _findSource ? SearchTarget.OriginalCode : SearchTarget.ConvertedCode );
            return;
        }
        await _lastFind.FindNext();
    }

    private async void mnuSnippetHelp_Click( object sender, RoutedEventArgs e )
    {
        await new winHelp( "Snippet Converter", SnippetConverter.HelpText ).ShowDialog( this );
    }

    private async void mnuSupportPage_Click( object sender, RoutedEventArgs e )
    {
        // An empty support page address produces a message instead of an attempt to open the page.
        if (WebAddresses.SupportPage.Length == 0)
        {
            await UserInterface.ShowInformation( this, "No support page address is set (setting 'support_page_address')." );
            return;
        }
        SnippetCreateMessages.OpenSupportPage();
    }

    private async void cmdCompare_Click( object sender, RoutedEventArgs e )
    {
        // A selected history row takes precedence over the folders typed in the text boxes.
        SelectedFolders( out string source, out string target );
        await UserInput.CompareFolders( source, target );
    }

    private async void cmdOpenFolder_Click( object sender, RoutedEventArgs e )
    {
        SelectedFolders( out string source, out string target );
        // Only the target folder is opened; the source returned by SelectedFolders is not used
        // here.
        await SnippetCreateMessages.OpenFolder( target );
    }
}
