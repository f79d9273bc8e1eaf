using Avalonia.Platform.Storage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;

static class HeaderPreprocessor
{
/// <summary>
/// Includes the user chose to skip. Later occurrences are commented out without asking again.
/// </summary>
static readonly HashSet<string> skippedIncludes = new HashSet<string>();

/// <summary>
/// Clears every per-conversion table so one conversion's headers do not affect the next.
/// </summary>
public static void Reset()
{
skippedIncludes.Clear();
processOnlyHeaders.Clear();
convertedHeaders.Clear();
includedFiles.Clear();
}

static readonly List<string> processOnlyHeaders = new List<string>();
/// <summary>
/// Upper-case header names already converted once, so a header is converted in only one place.
/// </summary>
static readonly HashSet<string> convertedHeaders = new HashSet<string>();

public static void AddProcessOnlyHeader(string headerName)
{
processOnlyHeaders.Add(headerName);
}

static readonly HashSet<string> userHeaderFolders = new HashSet<string>();

/// <summary>
/// Searches the folders of files the user picked earlier, including all subfolders. The first match
/// wins, and "" means not found.
/// </summary>
static string FindInUserFolders(string fileName)
{
string result="";
foreach (string folder in userHeaderFolders) {
string[] files=Directory.GetFiles(folder.TrimEnd('\\').TrimEnd('/'),fileName,SearchOption.AllDirectories);
if (files!=null&&files.Length!=0)
{
result=files[0];
break;
}
}
return result;
}

/// <summary>
/// Keyed by the top file's base name. Each file it includes is inlined at most once per top file,
/// compared in upper case.
/// </summary>
static readonly Dictionary<string, HashSet<string>> includedFiles = new Dictionary<string, HashSet<string>>();

static void MarkIncluded(string baseFile, string path)
{
includedFiles.TryAdd(baseFile,new HashSet<string>() );
includedFiles[baseFile].Add(path.ToUpper() );
}

static bool IsIncluded(string baseFile, string path)
{
return includedFiles.ContainsKey(baseFile)&&includedFiles[baseFile].Contains(path.ToUpper() );
}

//PreprocessorPass==============
public static async Task<bool> PreprocessFiles(string baseFolder, List<string> files, bool headerPass, Dictionary<string, Encoding> encodings, Dictionary<string, string> preprocessedFiles, List<string> sourceFileNames)
{
// The finally clears the reported file name on every exit, including the early false returns.
try
{
for(int fileIndex=0;fileIndex < files.Count;fileIndex++)
{
string file = files[fileIndex];
Copyright_LorriVik_g31._g35 = file; //used only for exception reporting
string fileName;
string fileFolder;
fileName = IncludeFileHelper.SplitLastDirAndFileName (file,out fileFolder);
//header files are processed in the header pass (once), other files in the normal pass
bool isHeader = IncludeFileHelper.IsHeaderFile(file);
// Headers run only in the header pass and only if not already converted. All other files run only
// in the normal pass.
if (isHeader ? (headerPass && ! convertedHeaders.Contains(fileName.ToUpper())) : ! headerPass)
{
string code;
Encoding encoding;
//read the cpp file
FileOperations.ReadTextFile(file,out code,out encoding);
//save the file encoding in the dictionary
encodings.Add(file,encoding);

FileInfo fileInfo = new FileInfo(file);
Dorbevo.FolderPersistence.LastCppFileDir = fileInfo.DirectoryName;

string cliLine = null;
if (SourcePreparation.ContainsManagedCpp(code,out cliLine))
{
//C++/CLI
await Dorbevo.UserInterface.ShowInformation("C++/CLI code is not handled by this converter.\r\n\r\nC++/CLI is indicated by the line: \r\n\t" + cliLine);
// False stops the whole conversion. Files already added stay in encodings and preprocessedFiles.
return false;
}
StringHelper.PreProcessCodeToIdentifyNextBlockOfIncludesAndNamespaces(ref code);

List<string> lines=CodeTextScanning.SplitIntoLines(code);
SourcePreparation.ConvertBlockComments(lines);

PassResult passResult = await PreprocessLines(lines, fileName, baseFolder, sourceFileNames);
string preprocessedCode = passResult.Code;
if (AppCore.CancelFlag) {
return false;
}
// A file whose output is blank adds no entry.
if (! string.IsNullOrWhiteSpace  (preprocessedCode) )
{
    preprocessedFiles.Add(file,preprocessedCode);
}
}
}
}
finally
{
Copyright_LorriVik_g31._g35 = null;
}
return true;
}

class PassResult
{
public int LineCount;
public bool HasIncludes;
public string Code = "";
}

/// <summary>
/// Same line preparation as PreprocessFiles, for a single text. With no source file list, found
/// includes are never treated as process-only because of a matching source file name.
/// </summary>
public static async Task<PreprocessResult> PreprocessCode (string source, string fileName, string baseFolder)
{
var result = new PreprocessResult ();
string code = source;
StringHelper.PreProcessCodeToIdentifyNextBlockOfIncludesAndNamespaces(ref code);

List<string> lines = CodeTextScanning.SplitIntoLines(code);
SourcePreparation.ConvertBlockComments(lines);

var passResult = await PreprocessLines(lines, fileName, baseFolder , null);
result.HasIncludes = passResult.HasIncludes;
result.Code = passResult.Code;
return result;
}

internal class PreprocessResult {
public bool HasIncludes;
public string Code= "";
}

class IncludeResult
{
public bool Cancel;
public string Line = "";
}

/// <summary>
/// Returns Line = "ignore" to drop the directive, commented text to keep it as a comment, "" for a
/// line that is not an #include, or Cancel to stop the conversion.
/// </summary>
static async Task<IncludeResult> ProcessInclude(string line, List<string> lines, int lineIndex, string fileName, string baseFolder, bool inProcessOnly, Stack<FileInfo> includeStack, bool forceConvert, List<string> sourceFileNames)
{
var result = new IncludeResult ();

if (! CodeTextScanning.HasTokenAt(line,0,"#include",true,true))
{
return result;
}

string include=line.Trim().Substring("#include".Length).Trim();
//skip #include's without a file name
if (include.IndexOf('.')==-1)
{
result.Line = "ignore";
return result;
}
//get base file name
string baseFile;
int extensionIndex=fileName.LastIndexOf('.');
if (extensionIndex > -1)
{
baseFile = fileName.Substring (0, extensionIndex);
}
else
{
baseFile = fileName;
}

// remove double quotes and <>'s from include found
include=include.Substring(1,include.Length - 2).Trim();
string includeBaseName;
string includeExtension;
IncludeFileHelper.SplitFileNameAndExtension(include,out includeBaseName,out includeExtension);

if (IncludeFileHelper.IsIgnorableInclude(includeBaseName))
{
// Ignore STL or Boost libraries since already supported in Python. 
result.Line = "ignore";
return result;
}

if (skippedIncludes.Contains(include))
{
//the user already chose to skip this include file
ConversionProgress.AddConverterComment(ConversionIssueKind.IncludeFileNotFound);
result.Line = CommentHandling.ToCommentedText (line);
return result;
}
// An include that names a file already open on the include stack is dropped, which stops
// self-recursion.
if (includeStack.Count>0)
{
//don't repeat a nested header file
FileInfo[] openFiles = new FileInfo[includeStack.Count];
includeStack.CopyTo(openFiles,0);
for (int fileIndex=0;fileIndex < openFiles.Length;fileIndex++)
{
if (openFiles[fileIndex].Name==include)
{
result.Line = "ignore";
return result;
}
}
}

bool ownHeader = OrdinalStringExtensions.EqualsIgnoringCase(baseFile,includeBaseName);

string headerFolder;
string headerName = IncludeFileHelper.SplitLastDirAndFileName (include,out headerFolder);

bool hasFolder = headerFolder.Length > 0;

string path;
// Lookup order: last C++ file folder, then the includer's folder, last conversion folder, last
// header folder, a literal path, a path relative to baseFolder, the option folders, and finally
// the user's earlier picks.
bool found = IncludeFileHelper.FilePathExistsIfJoined(Dorbevo.FolderPersistence.LastCppFileDir,include,hasFolder,headerFolder,headerName,out path);

if (! (found) && includeStack.Count>0)
found = IncludeFileHelper.FilePathExistsIfJoined(includeStack.Peek().DirectoryName,include,hasFolder,headerFolder,headerName,out path);

if (! (found))
found = IncludeFileHelper.FilePathExistsIfJoined(Dorbevo.FolderPersistence.LastConversionFolder,include,hasFolder,headerFolder,headerName,out path);

if (! (found))
found = IncludeFileHelper.FilePathExistsIfJoined(Dorbevo.FolderPersistence.LastHeaderFileDir,include,hasFolder,headerFolder,headerName,out path);

if (! (found) && (include.Contains('/') || include.Contains('\\')))
{
//ignore system includes
if (IncludeFileHelper.IsWellKnownIncludeFolder(include))
{
result.Line = "ignore";
return result;
}
if (File.Exists(include))
{
path=include;
found=true;
}
}
string relativePath;
if (!(found) && baseFolder.Length > 0 && OrdinalStringExtensions.StartsWithExact(include,@".."))
{
// try path relative to parent file
relativePath = Path.GetFullPath(Path.Combine(baseFolder,include));
if (relativePath.Length > 0 && File.Exists(relativePath))
{
found = true;
path = relativePath;
}
}
if (! (found))
{
foreach (string libraryFolder in OptionsStore.IncludeFolders)
{
string folder=libraryFolder.TrimEnd('\\').TrimEnd('/');
if (OrdinalStringExtensions.StartsWithExact(folder,@".."))
{
//special case to handle #include's like:  #include "..\niu.h" where the working file folder needs to be used
folder = Path.GetFullPath(Path.Combine(baseFolder,folder));
}
if (Directory.Exists(folder))
{
//check for #includes like:  #include "ordinaries/ordinaries.h"
//#include "core/primitives/primitives.h"
if (OrdinalStringExtensions.StartsWithExact(include,@".."))
{
string fullPath=Path.GetFullPath(Path.Combine (folder,include));
if (fullPath.Length > 0 && File.Exists(fullPath))
{
found = true;
path = fullPath;
break;
}
}
if (! (found))
{
string[] files;
// A recursive search, so the first file of that name found under the folder wins.
files = Directory.GetFiles(folder,headerName,SearchOption.AllDirectories);
if (files != null && files.Length != 0)
{
found = true;
path = files[0];
break;
}
else
{
path = "";
}
}
}
}
}
if (! (found))
{
//search the folders the user picked earlier
path = FindInUserFolders(headerName);
if (path.Length > 0)
found=true;
}

// When not asked to search, a missing include stays as a comment and is logged as an issue.
if (! (found) && ! (Options.IncludeSettings.AskForIncludeFilesNotFound))
{
ConversionProgress.AddConverterComment(ConversionIssueKind.IncludeFileNotFound);
result.Line = CommentHandling.ToCommentedText (line);
return result;
}

if (found && IncludeFileHelper.IsWellKnownIncludeFolder(path))
{
result.Line = "ignore";
return result;
}

// let the user locate the include file
if (! (found))
{
bool located = false;
// Repeats until the user picks a file with the right name outside the system folders, or gives up.
do
{
string title;
if (fileName.Length > 0) {

//if from an #include file then show the names of the files from other #includes
//so that the Open File dialog title shows the proper nesting of files for clarity
if (includeStack.Count>0)
{
string nesting=fileName;
FileInfo[] openFiles = new FileInfo[includeStack.Count];
includeStack.CopyTo(openFiles,0);
for (int fileIndex=0;fileIndex < openFiles.Length;fileIndex++) {
nesting+=Path.DirectorySeparatorChar+openFiles[fileIndex].Name;
}
title = "Find the File: " + headerName + " (referenced from " + nesting + ")";
}
else
title = "Find the File: " + headerName + " (referenced from " + fileName + ")";
}
else
{
title = "Find the File: " + headerName;
}

List<FilePickerFileType> fileTypes=new List<FilePickerFileType>();
var patterns=new[] { "*.h" };
fileTypes.Add(new FilePickerFileType("C++ Header Files") { Patterns=patterns });
string selectedPath = await IncludeFilePicker.PickFileAsync(title,fileTypes,Dorbevo.FolderPersistence.LastHeaderFileDir, Dorbevo.UserInterface.MainWindow);
path=selectedPath;
// An empty path means the picker was cancelled.
if (path.Length > 0)
{
FileInfo selectedFile = new FileInfo(path);
if (OrdinalStringExtensions.EqualsIgnoringCase(selectedFile.Name,headerName)) {
if (IncludeFileHelper.IsWellKnownIncludeFolder(path))
{
//an #include in a cpp file has a file name that matches, but the found file is located in a system header file directory
bool keepSearching = await Dorbevo.UserInterface.AskYesNo("The header file selected is located in a system header file folder (" + path + ") and will be ignored.  Would you like to continue searching for a non-system version of " + headerName + "?");
if (!keepSearching)
{
result.Line = "ignore";
return result;
}
}
else
{
located = true;
Dorbevo.FolderPersistence.LastHeaderFileDir = selectedFile.DirectoryName;
// Remembered so that later missing includes are searched for here without asking.
userHeaderFolders.Add(selectedFile.DirectoryName);
}
}
else
{
//notify the user mismatch
await Dorbevo.UserInterface.ShowInformation("The header file selected (" + selectedFile.Name + ") does not match the include file you need to find (" + headerName + ").");
}
}
else
{
// No cancels the conversion. Yes skips this include now and for the rest of the conversion.
bool continueConversion = await Dorbevo.UserInterface.AskYesNo("Continue the conversion?");
if (!continueConversion)
{
result.Cancel = true;
return result;
}
else
{
skippedIncludes.Add(include);
ConversionProgress.AddConverterComment(ConversionIssueKind.IncludeFileNotFound);
result.Line = CommentHandling.ToCommentedText (line);
return result;
}
}
}
while (!located);
}

if (IsIncluded(baseFile,path))
{
result.Line = "ignore";
return result;
}
// Recorded before the header's lines are inlined, so a repeat include inside them is dropped.
MarkIncluded(baseFile,path.ToUpper());

bool processOnly=false;
bool suspend=false;
bool convert=false;
// Inside a process-only block only the includer's own header is converted, in a suspend block. Any
// other header gets no markers and stays inside the enclosing block.
if (inProcessOnly)
{
if (ownHeader)
{
suspend=true;
convert=true;
}
}
else
if (processOnlyHeaders.Contains(headerName))
{
processOnly=true;
}
else
if (ownHeader || forceConvert)
{
convert=true;
}
else
if (Options.IncludeSettings.ProcessFoundIncludeFiles || Options.IncludeSettings.ProcessIncludesByName || fileName.Length==0)
{
if (sourceFileNames != null && sourceFileNames.Contains(includeBaseName.ToUpper()))
{
processOnly=true;
}
else if (convertedHeaders.Contains(headerName.ToUpper()))
{
processOnly=true;
}
else
{
convert=true;
}
}
else
processOnly=true;

// store the converted header files (using the uppercase file name)
if (convert)
convertedHeaders.Add(headerName.ToUpper());

//store the file on the stack
FileInfo includeFile = new FileInfo(path);
includeStack.Push(includeFile);
string includeCode;
FileOperations.ReadTextFile(path,out includeCode);
StringHelper.PreProcessCodeToIdentifyNextBlockOfIncludesAndNamespaces(ref includeCode);
List<string> includeLines=CodeTextScanning.SplitIntoLines(includeCode);
SourcePreparation.ConvertBlockComments(includeLines);
int offset;

// Each insert goes at lineIndex+offset, keeping everything in order right after the #include. With
// process-only and two header lines, the result is Start at +1, the lines at +2 and +3, End at +4,
// and Header File End at +5.
offset=0;
//add the #include file and the file that included it to the list of C++
//files to translate to Python, since #include's are not translated to Python

if (processOnly)
{
offset++;
lines.Insert(lineIndex+offset,CommentHandling.CommentMarker + "Dorbevo Process Only Start");
}
else
if (suspend)
{
offset++;
lines.Insert(lineIndex+offset,CommentHandling.CommentMarker + "Dorbevo Process Only Suspend Start");
}

if (Options.IncludeSettings.MarkIncludedFileNames && ! (processOnly))
{
offset++;
lines.Insert(lineIndex+offset,CommentHandling.CommentMarker + "Dorbevo Original File Option Start:" + include);
}

for (int includeIndex=0;includeIndex < includeLines.Count;includeIndex++)
{
offset++;
lines.Insert(lineIndex+offset,includeLines[includeIndex]);
}

if (processOnly)
{
offset++;
lines.Insert(lineIndex+offset,CommentHandling.CommentMarker + "Dorbevo Process Only End");
}
else
if (suspend)
{
offset++;
lines.Insert(lineIndex+offset,CommentHandling.CommentMarker + "Dorbevo Process Only Suspend End");
}

offset++;
lines.Insert(lineIndex+offset,CommentHandling.CommentMarker + "Dorbevo Header File End");

if (Options.IncludeSettings.MarkIncludedFileNames && ! (processOnly))
{
offset++;
lines.Insert(lineIndex+offset,CommentHandling.CommentMarker + "Dorbevo Original File Option End:" + include);
}

// The #include line itself is dropped; its file's lines follow it.
result.Line = "ignore";
return result;
}

//PreprocessorPass2==============
static async Task<PassResult> PreprocessLines (List<string> lines, string fileName, string baseFolder, List<string> sourceFileNames)
//go through all lines, removing anything irrelevant and storing any defines
//and setting any flags defined there.  Other lines must be actual code and are also stored
{
var result = new PassResult ();
int startTime = Environment.TickCount;

Definitions.DefinitionsClass defines = new Definitions.DefinitionsClass ();

result.LineCount = 0;
//start the #if counter so when use blocks a #define we can see if it's level 0 (or in a #if...#endif)
int ifLevel = 0;
StringBuilder output = new StringBuilder ();
int blankLines = 0;
int markerLines = 0;
//inside a block of header code that is only processed, not converted
bool processOnly = false;
//process only block is suspended for a nested header that is converted
bool suspended = false;
bool processOnlyEnding = false;
int processOnlyLines = 0;
Stack<FileInfo> includeStack = new Stack<FileInfo>();
bool pendingFlag = false;
bool logging = TraceLog.LogPasses;
int index = -1;

// The count is read on every iteration, so lines inserted after index (included headers, split
// defines) are visited next.
while (index < lines.Count - 1)
{
if (AppCore.CancelFlag) {
result.Code = "";
return result;
}

ConversionProgress.CountProcessedLine( );
string comment = ""; //comment portion of the line

try {
index+=1;
string line = lines[index].TrimEnd ('\u200B');
// "ignore" marks a line to drop without output.
if (line == "ignore")
continue;

if (logging)
{
TraceLog.LogConvertedLine(line, "PreprocessorPass", fileName, false);
}
// Set again only by an End marker, so processOnly stays true through the marker line and is
// cleared after it.
processOnlyEnding = false;

if (! processOnly && OrdinalStringExtensions.EndsWithExact(line, "Dorbevo Process Only Start") )
{
processOnly = true;
}
else if (suspended && OrdinalStringExtensions.EndsWithExact(line, "Dorbevo Process Only Suspend End") )
{
suspended = false;
processOnly = true;
}
else
if (processOnly && OrdinalStringExtensions.EndsWithExact(line, "Dorbevo Process Only End") )
{
processOnlyEnding = true;
}
else
if (processOnly && line.EndsWith ("Dorbevo Process Only Suspend Start") )
{
processOnly = false;
suspended = true;
}
else
if (OrdinalStringExtensions.EndsWithExact(line, "Dorbevo Header File End") )
{
if (includeStack.Count > 0)
includeStack.Pop ();
// This marker is not written to the output.
continue; //all done with this file
}

if (processOnly)
processOnlyLines+=1;

if (CodeTextScanning.HasTokenAt(line,0,CommentHandling.CommentMarker,true,true) )
{
markerLines+=1;
}
else
{
Copyright_LorriVik_g31._g34 = line; //used only for exception reporting
CommentHandling.ExtractEndOfLineComment ( ref line, out comment);
if (string.IsNullOrWhiteSpace (line) )
{
//keep a count of blank lines too
if (! processOnly)
blankLines+=1;
}
else if (line.Trim ().Trim ('\0').Length==0)
{
line = "";
if (! processOnly)
blankLines+=1;
}
else
{
// The flag set while handling the previous line applies only to a #define on this line.
bool previousFlag = pendingFlag;
pendingFlag = false;
bool isError = false;

if (CodeTextScanning.HasTokenAt(line,0,'#',true))
{
//substitute "# define" to "#define"
while (CodeTextScanning.HasTokenAt(line,0,"# ",true,true))
{
line = CodeTextScanning.ReplaceOutsideLiterals(line, "# ", "#", false, true);
}
//substitute "_DEBUG"  to "DEBUG" so they are processed identically
line = CodeTextScanning.ReplaceToken(line, "_DEBUG", "DEBUG", true, true);
if (line.Trim() == "#pragma once")
continue;

//move the code at the end of a define to the next line
while (CodeTextScanning.FindInCode(line.TrimStart(),"#define",- 1,true) > 0)
{
int defineIndex = CodeTextScanning.FindInCode(line,"#define",- 1,true);
lines.Insert(index+1,CodeTextScanning.IndentationWithCommentSlashes(line) + line.Substring(defineIndex).Trim());
line = line.Substring(0,defineIndex).TrimEnd();
}

//skip this section of code till #endif if any of the #if conditions are false
bool skipLine = false;
ConditionalCompilation.ProcessDefinedSymbols(line,lines,index,out skipLine);
if (skipLine)
continue;
ConditionalCompilation.ProcessCopyWithoutConversionSymbols(line,lines,index,out skipLine);
if (skipLine)
continue;

if (SourcePreparation.CommentOutDirectiveWithoutMeaning(line,lines,index,ref pendingFlag))
continue;

//check for include
CodeTextScanning.TidyMacroDefinitionSpacing(ref line);
if (CodeTextScanning.HasTokenAt(line,0,"#include",true,true))
{
result.HasIncludes = true;
bool codeEnabled = false;
bool colonExpression = false;
defines.ReplaceDefinedConstants(ref line,null,out codeEnabled); //true=code is enabled, false=code is disabled
defines.ReplaceDefinedMacros(ref line,null,out colonExpression); //colon expression

// The flag prefix is removed so the include file name can be found.
line = line.Replace("DorbevoTempFlag_","");

//process the included file
var includeResult = await ProcessInclude(line,lines,index,fileName,baseFolder,processOnly,includeStack,false,sourceFileNames);

if (includeResult.Cancel)
{
//cancel the conversion!
await Dorbevo.UserInterface.MainWindow.CancelConversion();
result.Code = "";
return result;
}
else
{
line = includeResult.Line;
}

if (line == "ignore")
{
// A blank line after a dropped include is dropped too, so no gap is left.
if ((index+1<lines.Count) && string.IsNullOrWhiteSpace(lines[index+1]))
lines[index+1] = "ignore";
continue;
}

}
else

if (line.Trim () == "#if 0" || line.Trim () == "#elif 0")
{
//convert #if 0 to #if false so it's 100% skipped
CommentHandling.RemoveDisabledBranch (lines,index);
}
else
{
isError = CodeTextScanning.HasTokenAt(line,0,"#error",true,true);
}

// #error lines skip the #if counting and #define handling, and keep their flag prefixes.
if (! isError)
{
if (CodeTextScanning.HasTokenAt(line,0,"#if",true,true))
{
ifLevel+=1;
}
else
if (CodeTextScanning.HasTokenAt(line,0,"#elif",true,true) || line.Trim () == "#else")
{
// #elif and #else end the defines of the current level like #endif, but the depth stays the same.
defines.EndConditionalConstants (ifLevel);
defines.EndConditionalMacros (ifLevel);
}
else
if (CodeTextScanning.HasTokenAt(line,0,"#endif",true,true))
{
defines.EndConditionalConstants (ifLevel);
defines.EndConditionalMacros (ifLevel);
ifLevel-=1;
}

if (CodeTextScanning.HasTokenAt(line,0,"#define ",true,true))
{
int defineIndex = OrdinalStringExtensions.IndexOfExact(line,"#define ");
string definition = line.Substring(defineIndex + "#define ".Length).Trim();
string name = IdentifierScanner.ReadQualifiedIdentifier(definition,0);
if (! (CPlusToPythonLogic.CleanupClass.CheckHash(definition,name,defines,processOnly,ifLevel,true)))
{
if (definition == name)
{
//add an empty item - just defining it
defines.AddDefine (name,"",processOnly,ifLevel,false,previousFlag);
}
else
{
// "#define MAX 10" gives the value "10".
string value = definition.Substring(name.Length).Trim();
if (value.Length > 0)
{
//define with a value
defines.AddDefine (name,value,processOnly,ifLevel,true,previousFlag);
}
}
}
}
}
}

if (! isError)
{
//remove any conversion flags from #includes
line = line.Replace("DorbevoTempFlag_","");
}
}
}

if (processOnly && processOnlyEnding)
{
processOnly = false;
}

//append the new file contents
ConversionProgress.FlushComments (output);
// Lines are joined with CRLF, with no leading line break.
if (output.Length == 0)
output.Append (line);
else
output.Append ("\r\n" + line);

//append any comment flags
if (comment.Length > 0)
{
output.Append (" " + CommentHandling.CommentMarker + comment);
comment = "";
}
} catch {
if (! (processOnly) )
{
ConversionProgress.RecordFailedLine (output, ConversionIssueKind.None);
output.Append ("\r\n" + Copyright_LorriVik_g31._g34);
}
}
}

// Counts inserted header lines too. For example, 10 lines with 2 blank and 1 marker give 7.
result.LineCount = lines.Count - (blankLines + processOnlyLines + markerLines); //summary of code lines (sans comments/blank lines)
Copyright_LorriVik_g31._g34 = "";
if (logging)
{
TraceLog.LogPassTime(fileName, Environment.TickCount - startTime, "PP");
}

result.Code = output.ToString();
return result;

}

}
