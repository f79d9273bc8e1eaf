using System.Collections.Generic;

namespace Dorbevo
{
    /// <summary>
    /// Typed access to the program's own settings store (AvailableProjects.Settings: a key/value file under the
    /// user's application-data folder).
    /// </summary>
    internal static class RegistryAccess
    {
        private const string ProjectFilesKeyPrefix = "project_files_";

        public static string GetString( string key, string defaultValue )
        {
            return AvailableProjects.Settings.GetSetting( key, defaultValue );
        }

        public static void SetString( string key, string value )
        {
            AvailableProjects.Settings.SetSetting( key, value );
        }

        public static int GetInt( string key, int defaultValue )
        {
            return int.TryParse( GetString( key, "" ), out int value ) ? value : defaultValue;
        }

        public static void SetInt( string key, int value )
        {
            SetString( key, value.ToString() );
        }

        public static bool GetBool( string key, bool defaultValue )
        {
            return bool.TryParse( GetString( key, "" ), out bool value ) ? value : defaultValue;
        }

        public static void SetBool( string key, bool value )
        {
            SetString( key, value.ToString() );
        }

        /// <summary>
        /// The project files remembered for a source folder ('|'-separated under a key made from the folder).
        /// </summary>
        public static IReadOnlyList<string> GetProjectFiles( string folder )
        {
            string value = GetString( ProjectFilesKeyPrefix + StringHelpers.ToSettingsKey( folder ), "" );
            return value.Split( '|', System.StringSplitOptions.RemoveEmptyEntries );
        }
    }
}
