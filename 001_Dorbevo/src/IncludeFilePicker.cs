/*
 * Opens a single-file dialog through the owner window's storage provider and returns the chosen
 * file's local path. It returns an empty string when the dialog is cancelled or when the chosen
 * file has no local path.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Platform.Storage;

// File picker of the include lookup: the path chosen, or "" when cancelled.
internal static class IncludeFilePicker
{
    public static async Task<string> PickFileAsync( string title, List<FilePickerFileType> fileTypes, string startFolder, Window owner )
    {
        FilePickerOpenOptions options = new FilePickerOpenOptions { Title = title, AllowMultiple = false, FileTypeFilter = fileTypes };
        // A missing or empty start folder is skipped, so the picker opens at its default place.
        if (!string.IsNullOrEmpty( startFolder ) && Directory.Exists( startFolder ))
        {
            options.SuggestedStartLocation = await owner.StorageProvider.TryGetFolderFromPathAsync( startFolder );
        }
        IReadOnlyList<IStorageFile> files = await owner.StorageProvider.OpenFilePickerAsync( options );
        return files.Count > 0 ? files[0].TryGetLocalPath() ?? "" : "";
    }
}
