/*
 * Remembers a handful of browser-window choices between sessions: the last folders used for saving
 * snippets, options, source and target, plus the history list's sort column and direction. Each
 * property reads or writes its own fixed key through RegistryAccess on every access, with no
 * caching, so each get goes back to the store for the value last set.
 */
namespace Dorbevo
{
    internal static class BrowserPersistence
    {
        /// <summary>
        /// Each key string is what identifies a stored value, so changing one means values saved
        /// under the old key are no longer read.
        /// </summary>
        private const	string	LastSaveSnippetDirKey		= "last_save_snippet_dir";

        private const	string	LastOptionsFolderKey		= "last_options_folder";

        private const	string	LastSourceFolderKey		= "last_source_folder";

        private const	string	LastTargetFolderKey		= "last_target_folder";

        private const	string	PreferredHistorySortColumnKey		= "preferred_history_sort_column";

        private const	string	PreferHistorySortDescendingKey		= "prefer_history_sort_descending";

        public static string LastSaveSnippetDir
        {
            get
            {
                return RegistryAccess.GetString( LastSaveSnippetDirKey, "" );
            }

            set
            {
                RegistryAccess.SetString( LastSaveSnippetDirKey, value );
            }
        }

        public static string LastOptionsFolder
        {
            get
            {
                return RegistryAccess.GetString( LastOptionsFolderKey, "" );
            }

            set
            {
                RegistryAccess.SetString( LastOptionsFolderKey, value );
            }
        }

        public static string LastSourceFolder
        {
            get
            {
                return RegistryAccess.GetString( LastSourceFolderKey, "" );
            }

            set
            {
                RegistryAccess.SetString( LastSourceFolderKey, value );
            }
        }

        public static string LastTargetFolder
        {
            get
            {
                return RegistryAccess.GetString( LastTargetFolderKey, "" );
            }

            set
            {
                RegistryAccess.SetString( LastTargetFolderKey, value );
            }
        }

        public static int PreferredHistorySortColumn
        {
            get
            {
                // Defaults to column 0 when nothing has been stored; the number is returned as
                // stored, with no check against how many columns the history list has.
                return RegistryAccess.GetInt( PreferredHistorySortColumnKey, 0 );
            }

            set
            {
                RegistryAccess.SetInt( PreferredHistorySortColumnKey, value );
            }
        }

        public static bool PreferHistorySortDescending
        {
            get
            {
                // Defaults to false, meaning ascending, until a descending preference has been
                // saved.
                return RegistryAccess.GetBool( PreferHistorySortDescendingKey, false );
            }

            set
            {
                RegistryAccess.SetBool( PreferHistorySortDescendingKey, value );
            }
        }

    }
}
