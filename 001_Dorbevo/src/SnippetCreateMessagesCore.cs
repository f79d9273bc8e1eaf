using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Avalonia.Controls;

using dorbevoConversionLogic;
using static dorbevoConversionLogic.Options;

#if READABLE_SNIPPET_PIPELINE // the pipeline driver that builds is CppToPythonConverter (SnippetConverter.cs reaches it)
sealed class SnippetConverter
{
	readonly bool _keepFormatting;
	readonly bool _needsException;
	readonly string _fileName = "";
	readonly string _source = "";
	
	public string ConvertedText { get; private set; } = "";
	
	public SnippetConverter(string trimmedSnippet, bool keepFormatting, string fileName, bool needsException)
	{
		_source = trimmedSnippet;
		_keepFormatting = keepFormatting;
		_fileName = fileName;
		_needsException = needsException;
	}
	
	public void Convert()
	{
		ConversionState.IsConverting = true;
		
		try
		{
			var isStatementsOnly = false;
			var needsException = _needsException;
			var methodLocations = new MergeSeparateMethodsAndLogFileLocations();
			var errorSettings = new ErrorSettingFields();
			
			var snippet = _source;
			
			if (snippet.Length > 0)
			{
				snippet = ConversionLogic.PreprocessSource(snippet, true, _keepFormatting, _fileName, ref needsException, methodLocations, errorSettings);
				
				if (AppCore.CancelRequested)
					return;
				
				snippet = ConversionLogic.ResolveTypes(snippet, _fileName);
				
				if (AppCore.CancelRequested)
					return;
				
				isStatementsOnly = WriteToMessageLog.ContainsOnlyStatements(snippet);
				
				WriteToMessageLog.Write(snippet, DestinationLanguage.CS, isStatementsOnly, false, _fileName);
				
				if (AppCore.CancelRequested)
					return;
				
				WriteToMessageLog.Write(snippet, DestinationLanguage.Java, isStatementsOnly, false, _fileName);
				
				if (AppCore.CancelRequested)
					return;
				
				WriteToMessageLog.Write(snippet, DestinationLanguage.Python, isStatementsOnly, needsException, _fileName);
				
				if (AppCore.CancelRequested)
					return;
				
				WriteToMessageLog.Write(snippet, DestinationLanguage.VisualBasic, isStatementsOnly, false, _fileName);
				
				if (AppCore.CancelRequested)
					return;
			}
			
			bool addMainGuard, mainHasArgs;
			snippet = OutputLogic.Generate(snippet, false, false, isStatementsOnly, needsException, _fileName, methodLocations, errorSettings, out addMainGuard, out mainHasArgs);
			
			if (AppCore.CancelRequested)
				return;
			
			if (ConversionGlobals.HasGlobals)
			{
				var allConversionGlobalDeclarations = "";
				
				foreach (string fileNameWithPath in ConversionGlobals.FileNames)
				{
					if (allConversionGlobalDeclarations.Length > 0)
						allConversionGlobalDeclarations += "\r\n\r\n";
					
					allConversionGlobalDeclarations += ConversionGlobals.GetDeclarations(fileNameWithPath);
				}
				
				snippet = snippet + "\r\n\r\n" + allConversionGlobalDeclarations;
			}
			
			snippet += DefineConstantsCollector.Declarations;
			
			if (addMainGuard)
			{
				snippet = snippet.TrimEnd();
				snippet += "\r\n";
				snippet += "\r\nif __name__ == \"__main__\":";
				
				if (mainHasArgs)
					snippet = snippet + "\r\n" + IndentationSettings.IndentString + "main([])";
				else
					snippet = snippet + "\r\n" + IndentationSettings.IndentString + "main()";
			}
			
			var result = FinalPass.Execute(snippet, _fileName, _keepFormatting);
			
			if (AppCore.CancelRequested)
				return;
			
			OutputPostProcessor.Process(ref result);
			
			ConvertedText = result;
		}
		finally
		{
			ConversionState.IsConverting = false;
		}
	}
}
#endif

class SnippetCorePrep
{
	protected static bool UseRegex { get; private set; }
	
	protected static Regex FindRegex { get; private set; }
	
	protected static bool MatchCase { get; private set; }
	
	protected static bool WholeWord { get; private set; }
	
	protected static string FindText { get; private set; } = "";
	
	protected static void SetFindRegex(string findText, bool caseSensitive, bool wholeWord, bool findWhilst)
	{
		FindText = findText;
		MatchCase = caseSensitive;
		WholeWord = wholeWord;
		UseRegex = findWhilst;
		
		if (findWhilst)
			FindRegex = new Regex(FindText, caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
	}
	
	public static bool HasFindText
	{
		get
		{
			return FindText.Length > 0;
		}
	}
	
	protected static int FindIndex(string sourceString, int startLocation, out Match FoundMatch, out bool regexExceptionOccurred)
	{
		FoundMatch = null;
		regexExceptionOccurred = false;
		
		if (UseRegex)
		{
			try
			{
				FoundMatch = FindRegex.Match(sourceString, startLocation);
				if (FoundMatch.Success)
					return FoundMatch.Index;
				else
					return -1;
			}
			catch
			{
				regexExceptionOccurred = true;
				
				return -1;
			}
		}
		else
		{
			if (MatchCase && WholeWord)
				return StringFunctions.IndexOfWholeWord(sourceString, FindText, startLocation, false, true);
			
			if (MatchCase)
				return sourceString.IndexOf(FindText, startLocation);
			
			if (WholeWord)
				return StringFunctions.IndexOfWholeWord(sourceString, FindText, startLocation, false, false);
			
			return StringHelper.Search(sourceString, FindText, startLocation, false, false, false);
		}
	}
}

#if READABLE_SNIPPET_PIPELINE // unused here: the logic keeps its own conversion messages
sealed class ConversionMessage
{
	public OutputWarningLevels WarningLevel { get; }
	
	public string Category { get; }
	
	public string Subcategory { get; }
	
	public List<string> Lines { get; }
	
	public string Condition { get; }
	
	public string Message { get; }
	
	public string ConditionTranslated { get; }
	
	public ConversionMessage(OutputWarningLevels warningLevel, string category,
				string subcategory, List<string> lines, string condition, string message,
				string conditionTranslated)
	{
		WarningLevel = warningLevel;
		Category = category;
		Subcategory = subcategory;
		Lines = lines;
		Condition = condition;
		Message = message;
		ConditionTranslated = conditionTranslated;
	}
}
#endif

static class ConvertCorePrepStatic
{
	public const string CustomStringCategory = "Custom String Replacements";
	public const string WhiteSpaceFormattingOptions = "White Space Formatting Options";
	public const string ConversionMessageOptions = "Conversion Message Options";
	public const string WhatToConvert = "Additions and Omissions";
	public const string TypeAndMemberReplacements = "Type and Member Replacements";
	public const string NamingConventions = "Naming Conventions";
	public const string PackageAndFileOptions = "Package and File Options";
	public const string FreeFunctionReplacements = "Library Free Function Replacements";
	public const string HeaderFileOptions = "Header File Options";
	public const string SystemHeaders = "System Headers";
	public const string AdditionalStackAllocationTypes = "Additional Stack Allocation Types";
	public const string HeaderFileOptions2 = "Header File Options";
	public const string MemoryManagement = "Memory Management";
	public const string TheStandardLibrary = "Standard Library Options";
	
	public const string ProjectConversionGroups = "Project Conversion Groups";
	public const string AssemblyOptions = "Snippet and Folder Conversion Assemblies";
	public const string ProjectImports = "Assumed Imported Namespaces for Snippets";
	public const string AssembliesNotToConvert = "Ignored Assemblies for Project Conversion";
	public const string ProjectConversion = "Project Conversion Options";
	public const string OmitTypesCategory = "Omit Types from Conversion";
	public const string Miscellaneous = "Miscellaneous Options";
	public const string TypesToConvertAsStructs = "C++ Types to Convert to C# Structs";
	public const string DotNetConversion = ".NET to Java Class Library Options";
	public const string JavaConversion = "Java Class Library to .NET Options";
	public const string VBSyntax = "VB Syntax Options";
	public const string PreprocessorRegionOptions = "Preprocessor #region Options";
	public const string EnhancementOptions = "Enhancement Options";
	public const string VB = "Microsoft.VisualBasic Namespace Options";
	
	public static IReadOnlyList<string> ExpanderCategories
	{
		get
		{
			return new List<string>(new string [] {"Additions and Omissions", "Conversion Message Options",
				"Custom String Replacements", "Header File Options", "Library Free Function Replacements",
				"Miscellaneous Options", "Naming Conventions", "System Headers", "Type and Member Replacements",
				"White Space Formatting Options"});
		}
	}
		
	public static bool IsCategoryVisible(string category)
	{
		if (ConversionFunctions.HidesPackageAndFileOptions && category == ConvertCorePrepStatic.PackageAndFileOptions)
			return false;
		
		if (ConversionFunctions.HidesSystemHeaders && category == ConvertCorePrepStatic.SystemHeaders)
			return false;
		
		if (ConversionFunctions.IsJavaEdition || ConversionFunctions.IsPythonEdition)
		{
			if (category == ConvertCorePrepStatic.ProjectConversionGroups)
				return false;
		}
		
		if (ConversionFunctions.IsFreeEdition || ConversionFunctions.IsSnippetEdition)
		{
			if (category == ConvertCorePrepStatic.ProjectConversion)
				return false;
		}
		
		if (ConversionFunctions.IsJavaEdition || ConversionFunctions.IsPythonEdition)
		{
			if (category == ConvertCorePrepStatic.AssembliesNotToConvert)
				return false;
		}

		return true;
	}
}

static class HeaderCreationUtilities
{
	public static string GetConvertedFileName(string stringToConvert, string directory, string directoryWithBackSlash, List<string> fileNamesWithPathCreatedSoFar)
	{
		var result = StringFunctions.BuildOutputPath(stringToConvert, directory, directoryWithBackSlash, false, true);
	
		var index = result.LastIndexOf('.');
		if (index > -1)
		{
			// The following is to avoid collisions that can occur when
			// an assembled file has the same name as a current file.
			var newFileName1 = result.Substring(0, index) + ConversionFunctions.TargetFileExtension;
			
			if (fileNamesWithPathCreatedSoFar.Contains(newFileName1))
				result += ConversionFunctions.TargetFileExtension;
			else
				result = newFileName1;
		}
		
		return result;
	}
	
	public static List<string> GetMatchingHeaderBaseNames(List<string> inclusionExclusionsList)
	{
		var result = new List<string>();
		
		if (Options.HeaderFileSettings.ProcessIncludes || Options.HeaderFileSettings.QuotedIncludesOnly)
		{
			for (var j = 0; j < inclusionExclusionsList.Count; j++)
			{
				var file = inclusionExclusionsList[j];
				
				if (IncludeFileHelper.IsHeaderFile(file))
					continue;
				
				string sourceProjectFile;
				FileOperations.ReadTextFile(file, out sourceProjectFile);
				
				int charLocation = -1;
				while ((charLocation = StringFunctions.IndexOfIgnoringComments(sourceProjectFile, "#include", charLocation + 1, true)) > -1)
				{
					if (AppCore.CancelRequested)
						return null;
					
					var fileCharLocation = charLocation + "#include".Length;
					
					string flexibleIncludeFileNameTest;
					
					var ch = StringFunctions.NextNonWhiteSpaceChar(sourceProjectFile, fileCharLocation);
					
					if (ch == '<')
					{
						if (Options.HeaderFileSettings.QuotedIncludesOnly)
							continue;
							
						var firstProjectFileAngleBracket = sourceProjectFile.IndexOf('<', fileCharLocation);
						var closingAngleBracket = sourceProjectFile.IndexOf('>', firstProjectFileAngleBracket + 1);
						if (closingAngleBracket == -1)
							continue;
						flexibleIncludeFileNameTest =
							sourceProjectFile.Substring(firstProjectFileAngleBracket + 1, closingAngleBracket - firstProjectFileAngleBracket - 1).Trim();
					}
					else
					{
						if (ch != '"')
							continue;
						var firstProjectFileQuotation = sourceProjectFile.IndexOf('"', fileCharLocation);
						var secondProjectFileQuotation = sourceProjectFile.IndexOf('"', firstProjectFileQuotation + 1);
						if (secondProjectFileQuotation == -1)
							continue;
						flexibleIncludeFileNameTest =
							sourceProjectFile.Substring(firstProjectFileQuotation + 1, secondProjectFileQuotation - firstProjectFileQuotation - 1).Trim();
					}
					
					if (flexibleIncludeFileNameTest.IndexOf('.') > -1)
					{
						string base1, extension;
						IncludeFileHelper.SplitFileNameAndExtension(flexibleIncludeFileNameTest, out base1, out extension);
						var parsedFileName = new FileInfo(file).Name;
						var id = parsedFileName.LastIndexOf('.');
						if (id > -1)
						{
							var parsedFileNameWithoutExtensionInLowerCase = parsedFileName.Substring(0, id);
							if (OrdinalStringExtensions.EqualsIgnoringCase(parsedFileNameWithoutExtensionInLowerCase, base1))
								result.Add(base1.ToUpper());
						}
					}
				}
			}
		}

		return result;
	}
	
	public static void RemoveOmittedFiles(List<string> fileNamesList, IReadOnlyList<string> listOfFilesToOmit)
	{
		foreach (string removeFromProject in listOfFilesToOmit)
			if (fileNamesList.Contains(removeFromProject))
				fileNamesList.Remove(removeFromProject);
	}
	
	public static async Task<bool> ListOfFilesToOmitFromSourceFileList(string projectFileName, List<string> sortedFilenamesInclExcl, bool returnForSnippet)
	{
		var filesToOmit = PreferencesHandling.GetFilesToOmit(projectFileName);
		
		if (returnForSnippet)
			RemoveOmittedFiles(sortedFilenamesInclExcl, filesToOmit);
		else
		{
			var winCPlusSourceFileSelection = new Dorbevo.winCPlusSourceFileSelection(projectFileName, filesToOmit);
			await winCPlusSourceFileSelection.ShowDialog((Window)Dorbevo.UserInterface.MainWindow);
			
			if (winCPlusSourceFileSelection.ContinueConversion)
			{
				RemoveOmittedFiles(sortedFilenamesInclExcl, filesToOmit);
				
				PreferencesHandling.SetFilesToOmit(projectFileName, filesToOmit); // make the next time default to the previous
			}
			else
				return false;
		}
		
		foreach (string header in filesToOmit)
		{
			if (IncludeFileHelper.IsHeaderFile(header))
			{
				var i = OrdinalStringExtensions.LastFolderSeparator(header, -1);
				if (i > -1)
					HeaderPreprocessor.AddProcessOnlyHeader(header.Substring(i + 1).Trim());
			}
		}
		
		return true;
	}
}

static class SnippetCreateMessages
{
	public static void OpenSupportPage()
	{
		System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(WebAddresses.SupportPage) { UseShellExecute = true } );
	}
	
	public static void StartAndWait(string fileName)
	{
		var process = new System.Diagnostics.Process()
		{
			StartInfo = new System.Diagnostics.ProcessStartInfo
			{
				FileName = fileName,
				UseShellExecute = true,
				CreateNoWindow = true
			}
		};
		
		if (!process.Start())
			return;
		
		process.WaitForExit();
	}

	public static async Task OpenInBrowser(string filePath)
	{
		try
		{
			System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(filePath) { UseShellExecute = true } );
		}
		catch
		{
			await Dorbevo.UserInterface.ShowInformation("A default browser was not found.");
		}
	}
	
	public static async Task OpenFolder(string fullPath)
	{
		if (Directory.Exists(fullPath))
			System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(fullPath) { UseShellExecute = true });
		else
			await Dorbevo.UserInterface.ShowInformation("The path " + fullPath + " was not found.");
	}
	
	public static async Task OpenContainingFolder(string fileNameWithPath)
	{
		if (File.Exists(fileNameWithPath))
		{
			var directory = Path.GetDirectoryName(fileNameWithPath);

			if (Directory.Exists(directory))
				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(directory) { UseShellExecute = true });
			else
				await Dorbevo.UserInterface.ShowInformation("The path " + directory + " was not found.");
		}
		else
			await Dorbevo.UserInterface.ShowInformation("The file " + fileNameWithPath + " was not found.");
	}
}
