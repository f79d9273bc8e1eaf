/*
 * Stores and reads the font family and size for four code panes (snippet source, snippet target,
 * original code and converted code) through PreferencesHandling, with a separate pair of keys for
 * each pane. Each getter falls back to a per-platform default family and a size of 14 when nothing
 * has been saved. Each setter writes both values for its pane.
 */
using dorbevoConversionLogic;

static class SourceFontChange
{
	/// <summary>
	/// Evaluated once, when the class is first used: Linux gets Noto Mono and every other operating
	/// system gets Consolas.
	/// </summary>
	readonly static string defaultFontName =
		AppCore.CurrentOperatingSystem == OperatingSystemKind.Linux ? "Noto Mono" : "Consolas";
	
	/// <summary>
	/// Default size for all four panes, not only the snippet source pane, because every getter
	/// passes it.
	/// </summary>
	const float snippetSourceFontSize = 14.0f;
	
	/// <summary>
	/// A pane's getter and setter share these key strings. Renaming one leaves earlier saved values
	/// unread, so that pane returns to its defaults.
	/// </summary>
	const string SnippetSourceFontKey = "snippet_source_font_family_name";
	const string SnippetSourceFontSizeKey = "snippet_source_font_size_avalonia";
	
	const string SnippetTargetFontKey = "snippet_target_font_family_name";
	const string SnippetTargetFontSizeKey = "snippet_target_font_size_avalonia";
	
	const string OriginalCodeFontKey = "original_code_font_family_name";
	const string OriginalCodeFontSizeKey = "original_code_font_size_avalonia";
	
	const string ConvertedCodeFontKey = "converted_code_font_family_name";
	const string ConvertedCodeFontSizeKey = "converted_code_font_size_avalonia";
	
	public static void GetSnippetSourceFont(out string fontName, out float fontSize)
	{
		fontName = PreferencesHandling.GetString(SnippetSourceFontKey, defaultFontName);
		fontSize = PreferencesHandling.GetFloat(SnippetSourceFontSizeKey, snippetSourceFontSize);
	}
	
	public static void GetSnippetTargetFont(out string fontName, out float fontSize)
	{
		fontName = PreferencesHandling.GetString(SnippetTargetFontKey, defaultFontName);
		fontSize = PreferencesHandling.GetFloat(SnippetTargetFontSizeKey, snippetSourceFontSize);
	}
	
	public static void GetOriginalCodeFont(out string fontName, out float fontSize)
	{
		fontName = PreferencesHandling.GetString(OriginalCodeFontKey, defaultFontName);
		fontSize = PreferencesHandling.GetFloat(OriginalCodeFontSizeKey, snippetSourceFontSize);
	}
	
	public static void GetConvertedCodeFont(out string fontName, out float fontSize)
	{
		fontName = PreferencesHandling.GetString(ConvertedCodeFontKey, defaultFontName);
		fontSize = PreferencesHandling.GetFloat(ConvertedCodeFontSizeKey, snippetSourceFontSize);
	}
	
	/// <summary>
	/// Saves the name and size as two separate entries, so a later GetSnippetSourceFont returns
	/// these values instead of the defaults.
	/// </summary>
	public static void SetSnippetSourceFont(string fontName, float fontSize)
	{
		PreferencesHandling.SetString(SnippetSourceFontKey, fontName);
		PreferencesHandling.SetFloat(SnippetSourceFontSizeKey, fontSize);
	}
	
	public static void SetSnippetTargetFont(string fontName, float fontSize)
	{
		PreferencesHandling.SetString(SnippetTargetFontKey, fontName);
		PreferencesHandling.SetFloat(SnippetTargetFontSizeKey, fontSize);
	}
	
	public static void SetOriginalCodeFont(string fontName, float fontSize)
	{
		PreferencesHandling.SetString(OriginalCodeFontKey, fontName);
		PreferencesHandling.SetFloat(OriginalCodeFontSizeKey, fontSize);
	}
	
	public static void SetConvertedCodeFont(string fontName, float fontSize)
	{
		PreferencesHandling.SetString(ConvertedCodeFontKey, fontName);
		PreferencesHandling.SetFloat(ConvertedCodeFontSizeKey, fontSize);
	}
}
