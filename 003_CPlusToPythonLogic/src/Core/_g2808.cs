// Licence state. Conversion is blocked only after Copyright_LorriVik_g2816 has run.
internal static class _g2808
{
    public static bool _g2817 { get; private set; }

    public static void Copyright_LorriVik_g2816() => _g2817 = true;

    // install location that is not allowed (a NuGet packages folder); empty when the program runs from anywhere else
    public static void Copyright_LorriVik_g2821(out string packagesLocation)
    {
        string dir = AppContext.BaseDirectory;
        int i = dir.IndexOf(Path.DirectorySeparatorChar + ".nuget" + Path.DirectorySeparatorChar + "packages", StringComparison.OrdinalIgnoreCase);
        packagesLocation = i > -1 ? dir : "";
    }
}
