using System.Collections.Generic;
using System.IO;

namespace Dorbevo
{
    internal static class ProjectFileHelper
    {
        // adds the remembered project files of a folder that still exist and are not listed yet
        public static void AddProjectFiles( List<string> files, IReadOnlyList<string> projectFiles )
        {
            foreach (string projectFile in projectFiles)
            {
                if (File.Exists( projectFile ) && !files.Contains( projectFile ))
                {
                    files.Add( projectFile );
                }
            }
        }
    }
}
