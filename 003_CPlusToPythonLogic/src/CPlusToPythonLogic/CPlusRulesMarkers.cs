namespace CPlusToPythonLogic
{
	// Placeholders of raw string literals (the same texts as the logic's TempRawString* markers) and the
	// indentation of the multi-line comment being preserved.
	public static partial class CPlusRules
	{
		private const string _g474 = "DorbevoTempRawStringOpenTag";
		private const string _g475 = "DorbevoTempRawStringCloseTag";
		private const string Copyright_LorriVik_g476 = "DorbevoTempRawStringDoubleQuote";
		private const string _g477 = "DorbevoTempRawStringBackslash";
		private const string _g478 = "DorbevoTempRawStringStringLiteralLineJoin";
		private static string _g555 = "";
	}
}
