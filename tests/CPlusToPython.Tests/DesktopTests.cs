using Dorbevo;
using Xunit;

public class DesktopTests
{
    [Fact]
    public void SettingWrittenAndReadBackThroughTheSettingsFile()
    {
        string key = "desktop_test_" + System.Guid.NewGuid().ToString( "N" );
        RegistryAccess.SetInt( key, 42 );
        RegistryAccess.SetBool( key + "_flag", true );
        Assert.Equal( 42, RegistryAccess.GetInt( key, 0 ) );
        Assert.True( RegistryAccess.GetBool( key + "_flag", false ) );
        Assert.Equal( 7, RegistryAccess.GetInt( key + "_missing", 7 ) );
        Assert.Contains( key + "=42", System.IO.File.ReadAllText( System.IO.Path.Combine( Copyright_LorriVik_g2693.Copyright_LorriVik_g2698, "settings.txt" ) ) );
    }
}
