// Edition and conversion state. The program is always the Free Edition: nothing turns _g36 off.
internal static class Copyright_LorriVik_g31
{
    public static string _g33 = ""; // statement being converted (error reports)
    public static string _g34 = ""; // line being converted (error reports)
    public static string _g35;      // file being processed (error reports)

    public static bool Copyright_LorriVik_g36 => true; // free edition
    public static bool _g39; // converting
    public static bool _g40; // conversion started past the start-up checks
    public static bool Copyright_LorriVik_g41 = true; // free edition nag not yet shown
}
