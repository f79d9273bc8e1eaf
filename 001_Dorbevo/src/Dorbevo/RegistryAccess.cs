using System.Collections.Generic;
using System.IO;

namespace Dorbevo
{
    /// <summary>
    /// The program's own settings store: one "key=value" line per setting in a file under the user's
    /// application-data folder.
    /// </summary>
    internal static class RegistryAccess
    {
        private const string ProjectFilesKeyPrefix = "project_files_";

        public static string SettingsFilePath
        {
            get
            {
                return Path.Combine( System.Environment.GetFolderPath( System.Environment.SpecialFolder.ApplicationData ), "Dorbevo", "settings.txt" );
            }
        }

        private static readonly object _lock = new object();

        private static Dictionary<string, string> ReadAll()
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            if (File.Exists( SettingsFilePath ))
            {
                foreach (string line in File.ReadAllLines( SettingsFilePath ))
                {
                    int i = line.IndexOf( '=' );
                    if (i > 0)
                    {
                        values[line.Substring( 0, i )] = line.Substring( i + 1 );
                    }
                }
            }
            return values;
        }

        public static string GetString( string key, string defaultValue )
        {
            lock (_lock)
            {
                return ReadAll().TryGetValue( key, out string value ) ? value : defaultValue;
            }
        }

        public static void SetString( string key, string value )
        {
            lock (_lock)
            {
                Dictionary<string, string> values = ReadAll();
                values[key] = (value ?? "").Replace( "\r", " " ).Replace( "\n", " " );
                Directory.CreateDirectory( Path.GetDirectoryName( SettingsFilePath ) );
                List<string> lines = new List<string>();
                foreach (KeyValuePair<string, string> pair in values)
                {
                    lines.Add( pair.Key + "=" + pair.Value );
                }
                File.WriteAllLines( SettingsFilePath, lines );
            }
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
