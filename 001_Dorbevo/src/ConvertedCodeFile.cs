/// <summary>
/// Holds converted text together with an encoding and an output path. The constructor sets all
/// three, and code outside the class cannot change them.
/// </summary>
public sealed class ConvertedCodeFile
{
	#region OutputPath
	public string OutputPath {get; private set;}
	#endregion
	#region Encoding
	public System.Text.Encoding Encoding {get; private set;}
	#endregion
	#region ConvertedText
	public string ConvertedText {get; private set;}
	#endregion

	#region ConvertedCodeFile
	public ConvertedCodeFile(string convertedText, System.Text.Encoding encoding, string outputPath)
	{
		ConvertedText = convertedText;
		OutputPath = outputPath;
		Encoding = encoding;
	}
	#endregion
}
