// The folders last used for saving and for folder conversions.
internal static class LastFolders
{
    public static string LastSaveFolder = "";                   // last folder a converted file was saved to
    public static string LastFolderConversionSource = ""; // last source folder of a folder conversion
    public static string LastFolderConversionTarget = ""; // last target folder of a folder conversion
}
