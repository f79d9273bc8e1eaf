namespace CPlusToPythonLogic
{
	// Placeholders of raw string literals (the same texts as the logic's TempRawString* markers) and the
	// indentation of the multi-line comment being preserved.
	public static partial class CPlusRules
	{
		private const string RawStringOpenTag = "DorbevoTempRawStringOpenTag";
		private const string RawStringCloseTag = "DorbevoTempRawStringCloseTag";
		private const string RawStringDoubleQuote = "DorbevoTempRawStringDoubleQuote";
		private const string RawStringBackslash = "DorbevoTempRawStringBackslash";
		private const string RawStringLineJoin = "DorbevoTempRawStringStringLiteralLineJoin";
		/// <summary>
		/// Static and writable, so the indent set for one comment stays in place for later comments
		/// and files until it is set again.
		/// </summary>
		private static string MultilineCommentIndent = "";
	}
}
