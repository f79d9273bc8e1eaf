/*
 * Gathers the files of an original folder and a converted folder and opens a comparison dialog on
 * them. CompareFolders fills two lists through CollectFiles. CollectFiles adds original files for
 * each configured source extension plus the folder's project files, and it collects converted
 * files with the target extension only when originals were found. A missing folder or an empty
 * original set ends with an information message and no dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using Avalonia.Controls;

namespace Dorbevo
{
    /// <summary>
    /// Compares the files of an original source folder with those of a converted folder.
    /// </summary>
    internal static class UserInput
    {
        public static async Task CompareFolders( string originalFolder, string convertedFolder )
        {
            List<string> originalFiles = new List<string>();
            List<string> convertedFiles = new List<string>();
            await CollectFiles( originalFolder, convertedFolder, originalFiles, convertedFiles );
            // The dialog is skipped when nothing was collected, because CollectFiles has already
            // shown the reason.
            if (originalFiles.Count > 0)
            {
                winCompareNonSynced compareWindow = new winCompareNonSynced( originalFiles, convertedFiles );
                await compareWindow.ShowDialog((Avalonia.Controls.Window)UserInterface.MainWindow);
            }
        }

        private static async Task CollectFiles( string originalFolder, string convertedFolder, List<string> originalFiles, List<string> convertedFiles )
        {
            if (Directory.Exists( originalFolder ))
            {
                if (Directory.Exists( convertedFolder ))
                {
                    foreach (string extension in Options.Current.SourceFileExtensions )
                    {
                        // Each extension is turned into a wildcard pattern, so ".cpp" becomes
                        // "*.cpp".
                        FileOperations.AddMatchingFiles( originalFolder, "*" + extension, originalFiles );
                    }

                    IReadOnlyList<string> projectFiles = RegistryAccess.GetProjectFiles( originalFolder );
                    // add the project files
                    ProjectFileHelper.AddProjectFiles( originalFiles, projectFiles );

                    if (originalFiles.Count > 0)
                    {
                        FileOperations.AddMatchingFiles( convertedFolder, "*" + LanguageInfo.TargetExtension, convertedFiles );
                    }
                    else
                    {
                        // These messages use the main-window overload of ShowInformation, which
                        // shows nothing if no main window has been set.
                        await UserInterface.ShowInformation( "The path " + originalFolder + " did not contain any original " +
                            "source code files." );
                    }
                }
                else
                {
                    await UserInterface.ShowInformation( "The path " + convertedFolder + " was not found." );
                }
            }
            else
            {
                await UserInterface.ShowInformation( "The path " + originalFolder + " was not found." );
            }
        }

    }
}
