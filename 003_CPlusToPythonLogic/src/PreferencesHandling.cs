using System.Collections.Generic;
using System.Globalization;
using Dorbevo;

// The user's preferences (fonts, byte order mark, files omitted from folder conversions), kept in the settings store.
internal static class PreferencesHandling
{
    public static bool EmitUtf8Bom => OutputPreferences.WriteUtf8Bom;

    public static string GetString( string key, string defaultValue ) => RegistryAccess.GetString( key, defaultValue );

    public static void SetString( string key, string value ) => RegistryAccess.SetString( key, value );

    public static float GetFloat( string key, float defaultValue )
    {
        // invariant culture, so a value written on one locale reads back the same on another; a
        // missing or unparsable value gives the default
        return float.TryParse( RegistryAccess.GetString( key, "" ), NumberStyles.Float, CultureInfo.InvariantCulture, out float value ) ? value : defaultValue;
    }

    public static void SetFloat( string key, float value ) => RegistryAccess.SetString( key, value.ToString( CultureInfo.InvariantCulture ) );

    // the files (full paths) left out of the conversion of a source folder
    public static List<string> GetFilesToOmit( string sourceFolder )
    {
        // the list is stored as one '|'-separated string; empty entries are dropped, so a missing
        // key gives an empty list
        return new List<string>( RegistryAccess.GetString( FilesToOmitKey( sourceFolder ), "" ).Split( '|', System.StringSplitOptions.RemoveEmptyEntries ) );
    }

    public static void SetFilesToOmit( string sourceFolder, List<string> files ) => RegistryAccess.SetString( FilesToOmitKey( sourceFolder ), string.Join( "|", files ) );

    /// <summary>
    /// one key per source folder
    /// </summary>
    private static string FilesToOmitKey( string sourceFolder ) => "files_to_omit_" + StringHelpers.ToSettingsKey( sourceFolder );
}
