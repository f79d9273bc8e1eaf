
/// <summary>
/// Keeps the last folders the user picked for conversion output, C++ sources, headers and
/// additional includes in AvailableProjects.Settings, each stored under its own fixed key. Each
/// getter passes "" as the default to GetSetting, and each setter writes straight through
/// SetSetting. Nothing is cached in this class, so every read asks the settings store again.
/// </summary>
internal static class RecentFolders
{
    private const string ConversionFolderKey = "last_conversion_folder";

    private const string CppFileFolderKey = "last_cpp_file_dir";

    private const string HeaderFolderKey = "last_header_file_dir";

    private const string AdditionalIncludeFolderKey = "last_add_include_folder";

    public static string LastConversionFolder
    {
        get { return AvailableProjects.Settings.GetSetting(ConversionFolderKey, ""); }
        set { AvailableProjects.Settings.SetSetting(ConversionFolderKey, value); }
    }

    public static string LastCppFileFolder
    {
        get { return AvailableProjects.Settings.GetSetting(CppFileFolderKey, ""); }
        set { AvailableProjects.Settings.SetSetting(CppFileFolderKey, value); }
    }

    public static string LastHeaderSourceFolder
    {
        get { return AvailableProjects.Settings.GetSetting(HeaderFolderKey, ""); }
        set { AvailableProjects.Settings.SetSetting(HeaderFolderKey, value); }
    }

    public static string LastAdditionalHeaderFolder
    {
        get { return AvailableProjects.Settings.GetSetting(AdditionalIncludeFolderKey, ""); }
        set { AvailableProjects.Settings.SetSetting(AdditionalIncludeFolderKey, value); }
    }
}
