/// <summary>
/// Tracks one file through conversion. CurrentText returns the original input text until
/// SetConvertedText is called, and after that it reads the converted text back from a temp file
/// next to the output path. Encoding is only set by reading the input, so CurrentText must be read
/// before SetConvertedText writes the temp file with that encoding. DeleteTempFile removes the temp
/// file if it exists.
/// </summary>
internal sealed class SourceCodeFile
{
	#region _tempFilePath
	private readonly string _tempFilePath;
	#endregion
	#region _fileHasBeenConverted
	/// <summary>
	/// Chooses whether CurrentText reads the input file or the temp file.
	/// </summary>
	private bool _fileHasBeenConverted;
	#endregion
	#region InputPath
	public string InputPath { get; }
	#endregion
	#region OutputPath
	public string OutputPath { get; }
	#endregion
	#region InputFileName
	public string InputFileName { get; }
	#endregion
	#region OutputFileName
	public string OutputFileName { get; }
	#endregion
	#region FullFilePath
	public string FullFilePath { get; }
	#endregion
	#region Encoding
	public System.Text.Encoding Encoding { get; private set; }
	#endregion
	#region CurrentText
	public string CurrentText
	{
		get
		{
			string itr_str;

			// Each read before conversion rereads the input file and refreshes Encoding from it.
			if (!_fileHasBeenConverted)
			{	// pulling original text from input file
				System.Text.Encoding itr_encoding;
				FileOperations.ReadTextFile(this.InputPath, out itr_str, out itr_encoding);
				this.Encoding = itr_encoding; // setting encoding of the original text
			}
			else if (System.IO.File.Exists(_tempFilePath))
			{	// pulling converted text from temp file
				FileOperations.ReadTextFile(_tempFilePath, out itr_str);
			}
			else
			{	// temp file no longer exists
				// If the temp file is gone after conversion, the converted text is lost and an
				// empty string is returned.
				itr_str = "";
			}

			return itr_str;
		}
	}
	#endregion

	#region SourceCodeFile
	public SourceCodeFile(string inputPath, string outputPath)
	{
		this.InputPath = inputPath;
		this.FullFilePath = inputPath;
		this.OutputPath = outputPath;
		this.InputFileName = System.IO.Path.GetFileName(inputPath);
		this.OutputFileName = System.IO.Path.GetFileName(outputPath);
		int itr_i = OrdinalStringExtensions.LastFolderSeparator(outputPath, -1);
		string fileName = outputPath.Substring(itr_i + 1);
		int itr_idx = fileName.LastIndexOf('.');
		// The temp path is set only when the output file name has a dot, e.g. "out\Foo.vb" gives
		// "out\DorbevoTemp_Foo.tmp".
		if (itr_idx > -1)
			this._tempFilePath = outputPath.Substring(0, itr_i + 1) + "DorbevoTemp_" + fileName.Substring(0, itr_idx) + ".tmp";
	}
	#endregion

	#region SetConvertedText
	public void SetConvertedText(string convertedText)
	{
		_fileHasBeenConverted = true;
		FileOperations.WriteTextFile(_tempFilePath, convertedText, Encoding);
	}
	#endregion

	#region DeleteTempFile
	public void DeleteTempFile()
	{
		if (System.IO.File.Exists(this._tempFilePath))
			System.IO.File.Delete(this._tempFilePath);
	}
	#endregion
}
