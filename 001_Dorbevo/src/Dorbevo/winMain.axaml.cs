/*
 * Sets up the main window and its menus. The constructor builds the Options menu from the visible
 * option categories, applies the saved snippet fonts, restores the Folder tab, and then wires the
 * conversion commands from the other partial parts. A group of public members gives the conversion
 * code access to the snippet text, the enabled state of the buttons and a cancel flag.
 * _insertedFilePath links the snippet to the file it came from: inserting sets it, while Clear and
 * sample conversion empty it. Saving and snippet conversion use it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Platform.Storage;

namespace Dorbevo;

// The main window: the Snippet Converter and Folder Converter tabs and the menus.
partial class winMain : Window
{
    /// <summary>
    /// Empty when the snippet was typed, cleared, or loaded from a sample. Otherwise it holds the
    /// full path of the inserted file.
    /// </summary>
    private string _insertedFilePath = "";

    public winMain()
    {
        InitializeComponent();

        ShowEditionInTitle();

        List<MenuItem> optionItems = new List<MenuItem>();
        // Adds one menu item per category in ExpanderCategories, in that order, skipping hidden
        // ones. Each item captures its own title for ShowOptionsWindow.
        foreach (string title in ConvertCorePrepStatic.ExpanderCategories)
        {
            if (!ConvertCorePrepStatic.IsCategoryVisible( title ))
            {
                continue;
            }
            MenuItem item = new MenuItem { Header = title + "..." };
            item.Click += async ( sender, e ) => await ShowOptionsWindow( title );
            optionItems.Add( item );
        }
        mnuOptions.ItemsSource = optionItems;

        SourceFontChange.GetSnippetSourceFont( out string fontName, out float fontSize );
        SetFont( txtSource, fontName, fontSize );
        SourceFontChange.GetSnippetTargetFont( out fontName, out fontSize );
        SetFont( txtConverted, fontName, fontSize );

        // Runs after the fonts are set. The folder tab is initialized before the commands are
        // wired.
        InitializeFolderTab();
        ConnectConversion();
        ConnectFolderConversion();
    }

    // the conversion commands (winMain.Conversion.cs)
    partial void ConnectConversion();

    // the folder conversion commands (winMain.FolderConversion.cs)
    partial void ConnectFolderConversion();

    #region What the conversion code uses

    public string SourceCode
    {
        // A null Text is read as "", so callers can test Length without checking for null.
        get { return txtSource.Text ?? ""; }
        set { txtSource.Text = value; }
    }

    public string OutputCode
    {
        get { return txtConverted.Text ?? ""; }
        set { txtConverted.Text = value; }
    }

    public void SetConvertedCode( string convertedCode )
    {
        txtConverted.Text = convertedCode;
        // Moves the caret to the start so the box shows the beginning of the new code instead of
        // keeping an old caret position.
        txtConverted.CaretIndex = 0;
    }

    public void FocusOnSnippetSource()
    {
        tabMain.SelectedItem = tabSnippet;
        txtSource.Focus();
    }

    public bool SnippetConversionEnabled
    {
        get { return cmdConvertSnippet.IsEnabled; }
        set
        {
            // Enables or disables the three snippet inputs together. The getter reads only the
            // convert button.
            cmdConvertSnippet.IsEnabled = value;
            cmdInsertFile.IsEnabled = value;
            cmdSamples.IsEnabled = value;
        }
    }

    public void RevertToFreeEdition()
    {
        ShowEditionInTitle();
    }

    public Task CancelConversion()
    {
        // Only sets AppCore.CancelFlag and returns a completed task. The conversion stops only
        // where conversion code reads that flag.
        AppCore.CancelFlag = true;
        return Task.CompletedTask;
    }

    #endregion

    private void ShowEditionInTitle()
    {
        Title = AppCore.CurrentProductName + (Copyright_LorriVik_g31.Copyright_LorriVik_g36 ? " - Free Edition" : "");
    }

    private static void SetFont( TextBox textBox, string fontName, float fontSize )
    {
        textBox.FontFamily = new FontFamily( fontName );
        textBox.FontSize = fontSize;
    }

    #region Snippet Converter tab

    private async void cmdInsertFile_Click( object sender, RoutedEventArgs e )
    {
        List<string> patterns = new List<string>();
        // Turns each configured extension into a picker pattern; for example, ".cpp" becomes
        // "*.cpp". The All filter is offered as a second choice.
        foreach (string extension in Options.IncludeSettings.CodeFileExtensions)
        {
            patterns.Add( "*" + extension );
        }

        FilePickerOpenOptions options = new FilePickerOpenOptions
        {
            Title = "Insert File",
            AllowMultiple = false,
            FileTypeFilter = new[] { new FilePickerFileType( ConverterLanguages.SourceLanguageName + " Files" ) { Patterns = patterns }, FilePickerFileTypes.All },
            SuggestedStartLocation = await FolderOrNull( FolderPersistence.LastCppFileDir )
        };
        IReadOnlyList<IStorageFile> files = await StorageProvider.OpenFilePickerAsync( options );
        string path = files.Count > 0 ? files[0].TryGetLocalPath() : null;
        if (path == null)
        {
            return;
        }

        // Remembers the file's folder so the next insert starts there.
        FolderPersistence.LastCppFileDir = Path.GetDirectoryName( path );
        FileOperations.ReadTextFile( path, out string text );
        _insertedFilePath = path;
        SourceCode = text;
        // Clears the converted box so it does not show output from the previous snippet next to
        // the new source.
        OutputCode = "";
    }

    private void cmdClear_Click( object sender, RoutedEventArgs e )
    {
        _insertedFilePath = "";
        SourceCode = "";
        OutputCode = "";
        txtSource.Focus();
    }

    private async void cmdCopy_Click( object sender, RoutedEventArgs e )
    {
        // Copies the selected converted text if there is any, otherwise all of it. The message is
        // shown only when both are empty.
        string text = string.IsNullOrEmpty( txtConverted.SelectedText ) ? OutputCode : txtConverted.SelectedText;
        if (text.Length == 0)
        {
            await UserInterface.ShowInformation( this, "There is no converted code to copy." );
            return;
        }
        await Clipboard.SetTextAsync( text );
    }

    #endregion

    #region Menus

    private async Task ShowOptionsWindow( string title )
    {
        Window window = UserInterface.GetOptionsWindow( title );
        await window.ShowDialog( this );

        // The options file is saved only when the dialog reports OK, in either of the two outcome
        // forms. Cancel, or closing the window, saves nothing.
        if ((window is IDialogOutcome outcome && outcome.DialogOutcome == DialogOutcome.OK) ||
            (window is IResultWindow result && result.DialogResult == DialogResult.OK))
        {
            OptionsFileManager.SaveOptions();
        }
    }

    private async void mnuImportOptions_Click( object sender, RoutedEventArgs e )
    {
        FilePickerOpenOptions options = new FilePickerOpenOptions
        {
            Title = "Import Options",
            FileTypeFilter = new[] { new FilePickerFileType( "Options Files" ) { Patterns = new[] { "*" + OptionsFileManager.OptionsFileExtension } } },
            SuggestedStartLocation = await FolderOrNull( BrowserPersistence.LastOptionsFolder )
        };
        IReadOnlyList<IStorageFile> files = await StorageProvider.OpenFilePickerAsync( options );
        string path = files.Count > 0 ? files[0].TryGetLocalPath() : null;
        if (path == null)
        {
            return;
        }

        BrowserPersistence.LastOptionsFolder = Path.GetDirectoryName( path );
        // After a successful import, the options are saved at once so that the imported values
        // become the current options file.
        if (OptionsFileManager.ImportOptions( path ))
        {
            OptionsFileManager.SaveOptions();
            await UserInterface.ShowInformation( this, "The options were imported from " + path + "." );
        }
        else
        {
            await UserInterface.ShowError( this, "The options could not be imported from " + path + "." );
        }
    }

    private async void mnuExportOptions_Click( object sender, RoutedEventArgs e )
    {
        FilePickerSaveOptions options = new FilePickerSaveOptions
        {
            Title = "Export Options",
            SuggestedFileName = AppCore.CurrentProductName.Replace( '/', ' ' ) + OptionsFileManager.OptionsFileExtension,
            DefaultExtension = OptionsFileManager.OptionsFileExtension,
            FileTypeChoices = new[] { new FilePickerFileType( "Options Files" ) { Patterns = new[] { "*" + OptionsFileManager.OptionsFileExtension } } },
            SuggestedStartLocation = await FolderOrNull( BrowserPersistence.LastOptionsFolder )
        };
        IStorageFile file = await StorageProvider.SaveFilePickerAsync( options );
        string path = file?.TryGetLocalPath();
        if (path != null)
        {
            BrowserPersistence.LastOptionsFolder = Path.GetDirectoryName( path );
            OptionsFileManager.SaveOptions( path );
        }
    }

    private void mnuExit_Click( object sender, RoutedEventArgs e )
    {
        Close();
    }

    // the font dialog of one of the code boxes: opens on the saved font, and saves and applies the chosen one
    private async Task ChooseFont( string title, string fontName, float fontSize, Action<string, float> apply )
    {
        winFontSelection window = new winFontSelection( title, fontName, fontSize );
        await window.ShowDialog( this );
        // The apply action runs only on OK, so cancelling keeps both the saved font and the font
        // on screen.
        if (window.DialogOutcome == DialogOutcome.OK)
        {
            apply( window.SelectedFontName, window.SelectedFontSize );
        }
    }

    private async void mnuSnippetSourceFont_Click( object sender, RoutedEventArgs e )
    {
        SourceFontChange.GetSnippetSourceFont( out string fontName, out float fontSize );
        await ChooseFont( "Snippet Source Code Font", fontName, fontSize, ( name, size ) => { SourceFontChange.SetSnippetSourceFont( name, size ); SetFont( txtSource, name, size ); } );
    }

    private async void mnuSnippetTargetFont_Click( object sender, RoutedEventArgs e )
    {
        SourceFontChange.GetSnippetTargetFont( out string fontName, out float fontSize );
        await ChooseFont( "Snippet Converted Code Font", fontName, fontSize, ( name, size ) => { SourceFontChange.SetSnippetTargetFont( name, size ); SetFont( txtConverted, name, size ); } );
    }

    private async void mnuOriginalCodeFont_Click( object sender, RoutedEventArgs e )
    {
        SourceFontChange.GetOriginalCodeFont( out string fontName, out float fontSize );
        // Only saves the font. The compare window reads it in its constructor, so the change shows
        // the next time that window opens.
        await ChooseFont( "Compared Original Code Font", fontName, fontSize, SourceFontChange.SetOriginalCodeFont );
    }

    private async void mnuConvertedCodeFont_Click( object sender, RoutedEventArgs e )
    {
        SourceFontChange.GetConvertedCodeFont( out string fontName, out float fontSize );
        await ChooseFont( "Compared Converted Code Font", fontName, fontSize, SourceFontChange.SetConvertedCodeFont );
    }

    private async void mnuLicense_Click( object sender, RoutedEventArgs e )
    {
        await new winHelp( "License Agreement", EUAText.LicenseText( ConverterLanguages.SourceLanguageName, "Python" ) ).ShowDialog( this );
    }

    private async void mnuAbout_Click( object sender, RoutedEventArgs e )
    {
        await UserInterface.ShowInformation( this, AppCore.CurrentProductName + "\r\n\r\nVersion: " + AppCore.CurrentVersion + "\r\nBuild date: " + AppCore.BuildDate.ToString() );
    }

    #endregion

    private async Task<IStorageFolder> FolderOrNull( string path )
    {
        // Returns null for an empty or missing path, so the pickers fall back to their default
        // location instead of getting a folder that does not exist.
        if (string.IsNullOrEmpty( path ) || !Directory.Exists( path ))
        {
            return null;
        }
        return await StorageProvider.TryGetFolderFromPathAsync( path );
    }
}
