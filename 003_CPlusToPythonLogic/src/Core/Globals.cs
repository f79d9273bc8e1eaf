// The console preprocessor's names for the conversion state of Copyright_LorriVik_g31.
internal static class Globals
{
    public static string CurrentLine { get => Copyright_LorriVik_g31._g34; set => Copyright_LorriVik_g31._g34 = value; }
    public static string CurrentlyProcessingFile { get => Copyright_LorriVik_g31._g35; set => Copyright_LorriVik_g31._g35 = value; }
}
