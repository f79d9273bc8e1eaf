using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;

using dorbevoConversionLogic;
using static dorbevoConversionLogic.Options;

sealed class ConvertedFiles
{
	readonly string directory;
	readonly string directoryWithBackSlash;
	readonly Dictionary<string, string> _initaliClassNameCaseSensitiveDictionary;
	readonly Dictionary<string, Encoding> readEncodingDict;
	readonly Dictionary<string, string> lineEndingsDict;
	
	public List<ConvertedFile> Files { get; } = new List<ConvertedFile>();
	
	public ConvertedFiles(string _directory, string _directoryWithBackSlash, Dictionary<string, string> initaliClassNameCaseSensitiveDictionary,
		Dictionary<string, Encoding> _readEncodingDict, Dictionary<string, string> _LineEndingsDict)
	{
		directory = _directory;
		directoryWithBackSlash = _directoryWithBackSlash;
		_initaliClassNameCaseSensitiveDictionary = initaliClassNameCaseSensitiveDictionary;
		readEncodingDict = _readEncodingDict;
		lineEndingsDict = _LineEndingsDict;
	}
	
	public async Task Convert()
	{
		ConversionState.IsConverting = true;
		
		OutputPostProcessor.Reset();
		
		List<string> assembledHeadersFileNames = new List<string>();
		
		try
		{
			foreach (string fileNameWithPath in _initaliClassNameCaseSensitiveDictionary.Keys)
			{
				if (AppCore.CancelRequested)
					return;
				
				await Task.Delay(5);
				
				ConversionState.CurrentFileName = fileNameWithPath;
				
				PerFileState.Reset();
				
				var currentSnippetOnlyFileName = Path.GetFileName(fileNameWithPath);
			
				var snippet = _initaliClassNameCaseSensitiveDictionary[fileNameWithPath];
				
				var preprocessorOnlyString = ConversionLogic.GetPreprocessorOnlyText(snippet, lineEndingsDict);
				if (preprocessorOnlyString.Length > 0)
					snippet = SourceSyntax.LineCommentPrefix + "Dorbevo Process Only Start\r\n" + preprocessorOnlyString + "\r\n" +
						SourceSyntax.LineCommentPrefix + "Dorbevo Process Only End\r\n" + snippet;
				
				var needsException = false;
				var methodLocations = new MergeSeparateMethodsAndLogFileLocations();
				var errorSettings = new ErrorSettingFields();
				
				snippet = ConversionLogic.PreprocessSource(snippet, false, false, currentSnippetOnlyFileName, ref needsException, methodLocations, errorSettings);
				
				if (AppCore.CancelRequested)
					return;
													
				snippet = ConversionLogic.ResolveTypes(snippet, currentSnippetOnlyFileName);
				
				if (AppCore.CancelRequested)
					return;
				
				WriteToMessageLog.Write(snippet, DestinationLanguage.CS, false, false, currentSnippetOnlyFileName);
				
				if (AppCore.CancelRequested)
					return;
							
				WriteToMessageLog.Write(snippet, DestinationLanguage.Java,  false, false, currentSnippetOnlyFileName);
				
				if (AppCore.CancelRequested)
					return;
							
				WriteToMessageLog.Write(snippet, DestinationLanguage.Python, false, needsException, currentSnippetOnlyFileName);

				if (AppCore.CancelRequested)
					return;
							
				WriteToMessageLog.Write(snippet, DestinationLanguage.VisualBasic, false, false, currentSnippetOnlyFileName);
				
				if (AppCore.CancelRequested)
					return;
				
				bool addMainGuard, mainHasArgs;
				snippet = OutputLogic.Generate(snippet, false, false, false, needsException, currentSnippetOnlyFileName, methodLocations, errorSettings, out addMainGuard, out mainHasArgs);
				
				if (AppCore.CancelRequested)
					return;
				
				// remove any unwanted blank lines at the beginning
				snippet = FinalPass.Execute(snippet, currentSnippetOnlyFileName, false).TrimStart(new char[] {'\n', '\r'});
				
				if (!string.IsNullOrWhiteSpace(snippet))
				{
					var convertedFileName = HeaderCreationUtilities.GetConvertedFileName(fileNameWithPath, directory, directoryWithBackSlash, assembledHeadersFileNames);
					
					assembledHeadersFileNames.Add(convertedFileName);
					
					Files.Add(new ConvertedFile(snippet, GetEncoding(readEncodingDict, fileNameWithPath), convertedFileName));
				}
			}
			
			_initaliClassNameCaseSensitiveDictionary.Clear();
			
			if (ConversionGlobals.HasGlobals)
			{
				var allConversionGlobalDeclarations = "";
				
				foreach (string fileNameWithPath in ConversionGlobals.FileNames)
				{
					var snippet = ConversionGlobals.GetDeclarations(fileNameWithPath);
				
					// remove any unwanted blank lines at the beginning
					snippet = FinalPass.Execute(snippet, "ConversionGlobals", false).TrimStart(new char[] {'\n', '\r'});
									
					if (allConversionGlobalDeclarations.Length > 0)
						allConversionGlobalDeclarations += "\r\n\r\n";
					
					allConversionGlobalDeclarations += snippet;
				}
				
				Files.Add(new ConvertedFile(allConversionGlobalDeclarations, new UTF8Encoding(PreferencesHandling.EmitUtf8Bom),
					directoryWithBackSlash + Path.DirectorySeparatorChar + "ConversionGlobals" + ConversionFunctions.TargetFileExtension));
			}
			
			var snippetDefineConstants = DefineConstantsCollector.Declarations;
			 
			if (snippetDefineConstants.Length > 0)
			{
				// remove any unwanted blank lines at the beginning
				snippetDefineConstants = FinalPass.Execute(snippetDefineConstants, "DefineConstants", false).TrimStart(new char[] {'\n', '\r'});
			
				Files.Add(new ConvertedFile(snippetDefineConstants, new UTF8Encoding(PreferencesHandling.EmitUtf8Bom),
					directoryWithBackSlash + Path.DirectorySeparatorChar + "DefineConstants" + ConversionFunctions.TargetFileExtension));
			}
		}
		finally
		{
			ConversionState.IsConverting = false;
			
			ConversionState.CurrentFileName = null;
		}
	}
	
	static Encoding GetEncoding(Dictionary<string, Encoding> d, string fileName)
	{
		if (d.TryGetValue(fileName, out var encoding))
			return encoding;
		
		return new UTF8Encoding(PreferencesHandling.EmitUtf8Bom);
	}
}
