// The years of the copyright notices (licence text, helper classes): up to the year the program was built.
internal static class CopyrightInfo
{
    internal static string CopyrightYearRange(AppCore.Product product)
    {
        return AppCore.BuildDate.Year.ToString();
    }
}
