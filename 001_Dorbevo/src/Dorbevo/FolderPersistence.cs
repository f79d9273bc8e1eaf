/*
 * Persists the last folders used for conversions, C++ source files, header files and added include
 * folders. Each folder is stored under its own fixed key, read and written through RegistryAccess
 * on every access. Getters pass an empty-string default for a folder not yet stored, and callers
 * have to treat that as no remembered folder.
 */
namespace Dorbevo
{
    internal static class FolderPersistence
    {
        /// <summary>
        /// The key strings identify the stored values, so renaming one loses whatever was saved
        /// under the old name.
        /// </summary>
        private const	string	LastConversionFolderKey				= "last_conversion_folder";

        private const	string	LastCppFileDirKey				= "last_cpp_file_dir";

        private const	string	LastHeaderFileDirKey				= "last_header_file_dir";

        private const	string	LastAddIncludeFolderKey		= "last_add_include_folder";

        public static string LastConversionFolder
        {
            get
            {
                return RegistryAccess.GetString( LastConversionFolderKey, "" );
            }

            set
            {
                RegistryAccess.SetString( LastConversionFolderKey, value );
            }
        }

        public static string LastCppFileDir
        {
            get
            {
                return RegistryAccess.GetString( LastCppFileDirKey, "" );
            }

            set
            {
                RegistryAccess.SetString( LastCppFileDirKey, value );
            }
        }

        public static string LastHeaderFileDir
        {
            get
            {
                return RegistryAccess.GetString( LastHeaderFileDirKey, "" );
            }

            set
            {
                RegistryAccess.SetString( LastHeaderFileDirKey, value );
            }
        }

        public static string LastAddIncludeFolder
        {
            get
            {
                return RegistryAccess.GetString( LastAddIncludeFolderKey, "" );
            }

            set
            {
                RegistryAccess.SetString( LastAddIncludeFolderKey, value );
            }
        }

    }
}
