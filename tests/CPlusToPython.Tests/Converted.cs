// C++ converted as the programs convert it (CppToPythonConverter), after the state of earlier conversions is reset:
// a snippet, as the desktop's snippet window converts it, or a file of the given name, behind the Free Edition's line limit.
internal static class Converted
{
    /// <summary>
    /// An empty file name converts the source as a snippet; any other name converts it as that
    /// file.
    /// </summary>
    internal static string Python(string source, string fileName = "")
    {
        // Earlier conversions leave state behind, so each conversion starts from a reset.
        ConversionReset.ClearPreviousConversion();
        var converter = new CppToPythonConverter(source, fileName.Length == 0, fileName, false);
        converter.Convert();
        return converter.ConvertedCode;
    }
}
