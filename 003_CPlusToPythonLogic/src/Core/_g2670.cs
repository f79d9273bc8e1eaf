// The folders last used for saving and for folder conversions.
internal static class _g2670
{
    public static string _g2672 = "";                   // last folder a converted file was saved to
    public static string Copyright_LorriVik_g2678 = ""; // last source folder of a folder conversion
    public static string Copyright_LorriVik_g2680 = ""; // last target folder of a folder conversion
}
