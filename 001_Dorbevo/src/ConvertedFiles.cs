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
	
	public List<ConvertedCodeFile> Files { get; } = new List<ConvertedCodeFile>();
	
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
		
		HelperClassRegistry.ResetAll();
		
		List<string> assembledHeadersFileNames = new List<string>();
		
		try
		{
			foreach (string fileNameWithPath in _initaliClassNameCaseSensitiveDictionary.Keys)
			{
				if (AppCore.CancelRequested)
					return;
				
				await Task.Delay(5);
				
				ConversionState.CurrentFileName = fileNameWithPath;
				
				ConversionState.Current = new ConversionState.FileState();
				
				var currentSnippetOnlyFileName = Path.GetFileName(fileNameWithPath);
			
				var snippet = _initaliClassNameCaseSensitiveDictionary[fileNameWithPath];
				
#if PREPROCESSOR_ONLY_TEXT // the include preprocessor (HeaderPreprocessor) already writes the process-only blocks
				var preprocessorOnlyString = ConversionLogic.GetPreprocessorOnlyText(snippet, lineEndingsDict);
				if (preprocessorOnlyString.Length > 0)
					snippet = SourceSyntax.LineCommentPrefix + "Dorbevo Process Only Start\r\n" + preprocessorOnlyString + "\r\n" +
						SourceSyntax.LineCommentPrefix + "Dorbevo Process Only End\r\n" + snippet;
#endif
				
				var needsException = false;
				var methodLocations = SymbolTable.Current.Typedefs = new TypedefReplacer();
				var errorSettings = new Definitions.DefinitionsClass();
				
				snippet = CPlusToPythonLogic.CleanupClass.CleanupPassOne(snippet, true, false, currentSnippetOnlyFileName, ref needsException, methodLocations, errorSettings);
				
				if (AppCore.CancelRequested)
					return;
													
				snippet = SourcePreparation.PrepareSourceCode(snippet, currentSnippetOnlyFileName);
				
				if (AppCore.CancelRequested)
					return;
				
				DeclarationScanner.RegisterDeclarations(snippet, DeclarationScanKind.Types, false, false, currentSnippetOnlyFileName);
				
				if (AppCore.CancelRequested)
					return;
							
				DeclarationScanner.RegisterDeclarations(snippet, DeclarationScanKind.Enums,  false, false, currentSnippetOnlyFileName);
				
				if (AppCore.CancelRequested)
					return;
							
				DeclarationScanner.RegisterDeclarations(snippet, DeclarationScanKind.Methods, false, needsException, currentSnippetOnlyFileName);

				if (AppCore.CancelRequested)
					return;
							
				DeclarationScanner.RegisterDeclarations(snippet, DeclarationScanKind.Variables, false, false, currentSnippetOnlyFileName);
				
				if (AppCore.CancelRequested)
					return;
				
				bool addMainGuard, mainHasArgs;
				snippet = MainPass.Execute(snippet, false, false, true, false, currentSnippetOnlyFileName, SymbolTable.Current, null, out addMainGuard, out mainHasArgs);
				
				if (AppCore.CancelRequested)
					return;
				
				// remove any unwanted blank lines at the beginning
				snippet = FinalPass.Execute(snippet, currentSnippetOnlyFileName, false).TrimStart(new char[] {'\n', '\r'});
				
				if (!string.IsNullOrWhiteSpace(snippet))
				{
					var convertedFileName = FileNameHelper.GetTargetFileName(fileNameWithPath, directory, directoryWithBackSlash, assembledHeadersFileNames);
					
					assembledHeadersFileNames.Add(convertedFileName);
					
					Files.Add(new ConvertedCodeFile(snippet, GetEncoding(readEncodingDict, fileNameWithPath), convertedFileName));
				}
			}
			
			_initaliClassNameCaseSensitiveDictionary.Clear();
			
			// method implementations whose class an earlier file converted stand, with their note, after that file's code
			// (after the last file's code when no file converted the class)
			foreach (string container in CPlusToPythonLogic.OrphanedMethodImplementations.ContainersWithMethodImplementations)
			{
				var index = Files.FindIndex(file => file.ConvertedText.Contains("class " + container + ":") || file.ConvertedText.Contains("class " + container + "("));
				if (index == -1)
					index = Files.Count - 1;
				if (index == -1)
					continue;
				var text = Files[index].ConvertedText;
				CPlusToPythonLogic.OrphanedMethodImplementations.AppendMethodImplementations(ref text, container, "");
				Files[index] = new ConvertedCodeFile(text, Files[index].Encoding, Files[index].OutputPath);
			}
			
			if (GlobalScopeVariables.HasGlobalVariables)
			{
				var allConversionGlobalDeclarations = "";
				
				foreach (string fileNameWithPath in GlobalScopeVariables.GlobalVariableFiles)
				{
					var snippet = GlobalScopeVariables.GlobalsClassCode(fileNameWithPath);
				
					// remove any unwanted blank lines at the beginning
					snippet = FinalPass.Execute(snippet, "ConversionGlobals", false).TrimStart(new char[] {'\n', '\r'});
									
					if (allConversionGlobalDeclarations.Length > 0)
						allConversionGlobalDeclarations += "\r\n\r\n";
					
					allConversionGlobalDeclarations += snippet;
				}
				
				Files.Add(new ConvertedCodeFile(allConversionGlobalDeclarations, new UTF8Encoding(PreferencesHandling.EmitUtf8Bom),
					directoryWithBackSlash + Path.DirectorySeparatorChar + "ConversionGlobals" + ConversionFunctions.TargetFileExtension));
			}
			
			var snippetDefineConstants = DefineConstantManager.DefineConstantsClassCode;
			 
			if (snippetDefineConstants.Length > 0)
			{
				// remove any unwanted blank lines at the beginning
				snippetDefineConstants = FinalPass.Execute(snippetDefineConstants, "DefineConstants", false).TrimStart(new char[] {'\n', '\r'});
			
				Files.Add(new ConvertedCodeFile(snippetDefineConstants, new UTF8Encoding(PreferencesHandling.EmitUtf8Bom),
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
