// Web addresses of the product: held in the settings (key "support_page_address"), none is written into the program.
internal static class WebAddresses
{
    public static string SupportPage => Dorbevo.RegistryAccess.GetString( "support_page_address", "" );
}
