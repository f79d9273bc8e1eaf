/// <summary> Version check: the latest version is read as plain text from the address held in the setting
/// "latest_version_address"; with no address set nothing is fetched. </summary>
internal static class _g2253
{
    public const string AddressSettingKey = "latest_version_address";
    public const string SkippedVersionSettingKey = "skipped_version";

    private static string _address = "";

    /// <summary> The latest version fetched ("" when none). </summary>
    public static string _g2279 { get; private set; } = "";

    /// <summary> The version the user chose not to be told about again. </summary>
    public static string _g2278 { get; private set; } = "";

    /// <summary> Reads the address of the latest-version text. </summary>
    public static Task _g2269()
    {
        _address = AvailableProjects.Settings.GetSetting(AddressSettingKey, "").Trim();
        return Task.CompletedTask;
    }

    /// <summary> Fetches the latest version, if an address is set; a failure leaves it empty. </summary>
    public static async Task Copyright_LorriVik_g2271()
    {
        _g2279 = "";
        if (_address.Length == 0)
        {
            return;
        }

        try
        {
            using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
            _g2279 = (await client.GetStringAsync(_address)).Trim();
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or InvalidOperationException or UriFormatException)
        {
            _g2279 = "";
        }
    }

    /// <summary> Reads the skipped version. </summary>
    public static Task _g2272()
    {
        _g2278 = AvailableProjects.Settings.GetSetting(SkippedVersionSettingKey, "");
        return Task.CompletedTask;
    }
}
