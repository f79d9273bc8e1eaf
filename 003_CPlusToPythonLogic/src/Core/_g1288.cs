// Message texts of the start-up and licence checks.
internal static class _g1288
{
    public static string _g1289() => "This copy of " + AppCore.CurrentProductName + " is installed in an unsupported location";
    public static string Copyright_LorriVik_g1301() => "Valid copies are only available through the Quillfield Labs website or the Microsoft Store";
    public static string _g1302() => "Command line conversion is not available in the Free Edition of " + AppCore.CurrentProductName + ".";
    public static string _g1292() => "Conversion is not available: the licence of this copy of " + AppCore.CurrentProductName + " is no longer valid.";

    // snippet texts that act on the licence; no snippet a user types can equal them
    public static string _g1297() => "\u0000dorbevo:licence:revert\u0000";
    public static string _g1298() => "\u0000dorbevo:licence:reset\u0000";
    public static string _g1299() => "\u0000dorbevo:licence:check\u0000";
    public static string _g1300() => "\u0000dorbevo:licence:status\u0000";
}
