/*
 * Part of winMain that attaches the folder conversion button and its help menu entry. The handlers
 * are attached only when ConnectFolderConversion is called.
 */
using Avalonia.Interactivity;

namespace Dorbevo;

// The folder conversion commands of winMain.
partial class winMain
{
    partial void ConnectFolderConversion()
    {
        cmdConvertFolder.Click += cmdConvertFolder_Click;
        mnuFolderHelp.Click += mnuFolderHelp_Click;
    }

    private async void mnuFolderHelp_Click( object sender, RoutedEventArgs e )
    {
        await new winHelp( "Folder Converter", FolderConversion.FolderConversionComment ).ShowDialog( this );
    }

    private async void cmdConvertFolder_Click( object sender, RoutedEventArgs e )
    {
        // The folders are stored before converting, so they are remembered even when the
        // conversion does not succeed.
        BrowserPersistence.LastSourceFolder = SourceFolder;
        BrowserPersistence.LastTargetFolder = TargetFolder;

        // The history is reloaded only when the conversion reports success.
        if (await FolderConversion.ConvertFolderAsync( SourceFolder, TargetFolder, false ))
        {
            LoadHistory();
        }
    }
}
