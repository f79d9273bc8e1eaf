/*
 * Holds every conversion setting once, as a static field, and exposes it through group objects
 * whose properties read the fields and in some groups write them. A change made through one group
 * therefore shows in every other group that names the same field. SetDefaults returns the fields
 * to their declared starting values. ImportsGroup collects the Python imports that a file's
 * converted lines need and renders them as a header. StyleGroup turns leading tabs into the
 * configured indentation, and RenamerGroup applies user renames.
 */
using System.Text;

namespace dorbevoConversionLogic;

// The conversion options. Each setting is stored once; the groups are the names under which the code reads it.
internal static class Options
{
    /// <summary>
    /// Starting values of the extension list and of the three comment prefixes that Message.Prefix
    /// chooses between by category.
    /// </summary>
    internal static class Defaults
    {
        public const string FileExtensions = ".cpp;.h;.c;.cc;.cxx;.hpp;.hh;.hxx";
        public const string NotePrefix = "C++ TO PYTHON CONVERTER NOTE:";
        public const string WarningPrefix = "C++ TO PYTHON CONVERTER WARNING:";
        public const string TaskPrefix = "C++ TO PYTHON CONVERTER TASK:";
    }

    // Python
    internal static bool includeTypeHints, limitOptionalTypeHintsToOuterLevel = true, switchToMatchCase;
    // General
    internal static bool copyNonCodeFiles, keepConsoleOpen;
    /// <summary>
    /// The prefixes start at Defaults and are read-only through GeneralSettings. No group shown
    /// writes them, so only SetDefaults or direct field access changes them.
    /// </summary>
    internal static string notePrefix = Defaults.NotePrefix, warningPrefix = Defaults.WarningPrefix, taskPrefix = Defaults.TaskPrefix;
    internal static string preprocessorSymbols = "", copyWithoutConversionSymbols = "";
    // white space: one indentation level of the converted code, "tab" or a number of spaces
    internal static string indentation = "4";
    // C++
    internal static bool expandMacrosInline = true, includeCommentedDefineMacro = true, detectCopyAssignmentOrConstruction = true,
        trueFalseMacrosToBoolLiterals = true, convertBOOLTypedefToBool = true, convertCharacterPointersToStrings = true,
        convertCharacterArraysToStrings = true, assumeUsingNamespaceStdForSnippets = true, compilableCode;
    internal static string fileExtensions = Defaults.FileExtensions;
    // header files (askForIncludeFilesNotFound: the desktop asks the user to find an #include file that is not found)
    internal static bool flagIncludedFileName, askForIncludeFilesNotFound, processFoundIncludeFiles = true, processIncludeFilesByName;
    // legacy (C# target)
    internal static bool expandStandaloneConstantLists;
    /// <summary>
    /// Five public flags, all false at start and after SetDefaults.
    /// </summary>
    public static bool _bUseCSExceptions, _bUseNativeCSComponents, _bUseVisualCPP, bIgnoreCase, bScopeResolutionFunctions;

    /// <summary>
    /// Must list every field with its declared starting value. A field added above but left out
    /// here keeps its current value when defaults are restored.
    /// </summary>
    internal static void SetDefaults()
    {
        includeTypeHints = switchToMatchCase = copyNonCodeFiles = keepConsoleOpen = compilableCode = false;
        limitOptionalTypeHintsToOuterLevel = true;
        expandMacrosInline = includeCommentedDefineMacro = detectCopyAssignmentOrConstruction = trueFalseMacrosToBoolLiterals = true;
        convertBOOLTypedefToBool = convertCharacterPointersToStrings = convertCharacterArraysToStrings = assumeUsingNamespaceStdForSnippets = true;
        fileExtensions = Defaults.FileExtensions;
        notePrefix = Defaults.NotePrefix; warningPrefix = Defaults.WarningPrefix; taskPrefix = Defaults.TaskPrefix;
        preprocessorSymbols = copyWithoutConversionSymbols = "";
        indentation = "4";
        flagIncludedFileName = askForIncludeFilesNotFound = processIncludeFilesByName = expandStandaloneConstantLists = false;
        processFoundIncludeFiles = true;
        _bUseCSExceptions = _bUseNativeCSComponents = _bUseVisualCPP = bIgnoreCase = bScopeResolutionFunctions = false;
    }

    /// <summary>
    /// Recomputed on every read: entries are split at ';', trimmed, freed of empties and given a
    /// missing dot, so "cpp; h ;" gives [".cpp", ".h"]. An empty setting gives an empty array.
    /// </summary>
    internal static string[] ExtensionList =>
        fileExtensions.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(e => e.StartsWith('.') ? e : "." + e).ToArray();

    public sealed class PythonGroup
    {
        /// <summary>
        /// These setters write the shared fields directly, so CurrentGroup and StyleGroup see a
        /// change at once.
        /// </summary>
        public bool IncludeTypeHints { get => includeTypeHints; set => includeTypeHints = value; }
        public bool LimitOptionalTypeHintsToOuterLevel { get => limitOptionalTypeHintsToOuterLevel; set => limitOptionalTypeHintsToOuterLevel = value; }
        public bool SwitchToMatchCase { get => switchToMatchCase; set => switchToMatchCase = value; }
    }

    public sealed class GeneralGroup
    {
        public bool CopyNonCodeFiles { get => copyNonCodeFiles; set => copyNonCodeFiles = value; }
        public bool KeepConsoleOpenForCommandLineConversions { get => keepConsoleOpen; set => keepConsoleOpen = value; }
    }

    public sealed class CPlusPlusGroup
    {
        public bool ExpandMacrosInline { get => expandMacrosInline; set => expandMacrosInline = value; }
        public bool IncludeCommentedDefineMacro { get => includeCommentedDefineMacro; set => includeCommentedDefineMacro = value; }
        public bool DetectCopyAssignmentOrConstruction { get => detectCopyAssignmentOrConstruction; set => detectCopyAssignmentOrConstruction = value; }
        public bool TrueFalseMacrosToBoolLiterals { get => trueFalseMacrosToBoolLiterals; set => trueFalseMacrosToBoolLiterals = value; }
        public bool ConvertBOOLTypedefToBool { get => convertBOOLTypedefToBool; set => convertBOOLTypedefToBool = value; }
        public bool ConvertCharacterPointersToStrings { get => convertCharacterPointersToStrings; set => convertCharacterPointersToStrings = value; }
        public bool ConvertCharacterArraysToStrings { get => convertCharacterArraysToStrings; set => convertCharacterArraysToStrings = value; }
        public bool AssumeUsingNamespaceStdForSnippets { get => assumeUsingNamespaceStdForSnippets; set => assumeUsingNamespaceStdForSnippets = value; }
        /// <summary>
        /// Null is stored as an empty string, which makes ExtensionList empty rather than failing
        /// on Split.
        /// </summary>
        public string FileExtensions { get => fileExtensions; set => fileExtensions = value ?? ""; }
    }

    // the logic's names for the same settings
    public sealed class CurrentGroup
    {
        /// <summary>
        /// Read-only views in which several names share one field. ConvertBooleanMacros and
        /// RemoveTrueFalseDefines both read one switch, and KeepCharArrays and KeepCharPointers are
        /// the negations of the conversion switches.
        /// </summary>
        public bool AddOriginalFileOptionComments => flagIncludedFileName;
        public bool AssumeStdNamespace => assumeUsingNamespaceStdForSnippets;
        public bool CompilableCode => compilableCode;
        public bool ConvertBooleanMacros => trueFalseMacrosToBoolLiterals;
        public bool RemoveTrueFalseDefines => trueFalseMacrosToBoolLiterals;
        public bool ConvertCharArraysToStrings => convertCharacterArraysToStrings;
        public bool KeepCharArrays => !convertCharacterArraysToStrings;
        public bool KeepCharPointers => !convertCharacterPointersToStrings;
        public bool ConvertCopyConstruction => detectCopyAssignmentOrConstruction;
        public bool ConvertMacroConstants => includeCommentedDefineMacro;
        public bool ExpandFunctionMacros => expandMacrosInline;
        public bool RemoveBoolTypedef => convertBOOLTypedefToBool;
        public bool UseSwitchStatements => switchToMatchCase;
        public string[] SourceFileExtensions => ExtensionList;
    }

    public sealed class GeneralOptions
    {
        public bool KeepConsoleOpen { get => keepConsoleOpen; set => keepConsoleOpen = value; }
        public bool CopyNonCodeFilesToTarget { get => copyNonCodeFiles; set => copyNonCodeFiles = value; }
        public string NoteCommentPrefix => notePrefix;
        public string WarningCommentPrefix => warningPrefix;
        public string TaskCommentPrefix => taskPrefix;
        public string PreprocessorSymbols => preprocessorSymbols;
        public string CopyWithoutConversionSymbols => copyWithoutConversionSymbols;
    }

    public sealed class IncludeOptions
    {
        public bool MarkIncludedFileNames => flagIncludedFileName;
        public bool AskForIncludeFilesNotFound => askForIncludeFilesNotFound;
        public bool ProcessFoundIncludeFiles => processFoundIncludeFiles;
        public bool ProcessIncludesByName => processIncludeFilesByName;
        public string[] CodeFileExtensions => ExtensionList;
    }

    public sealed class TypeHintOptions
    {
        public bool WriteTypeHints => includeTypeHints;
    }

    public sealed class PatternGroup
    {
        /// <summary>
        /// Reads askForIncludeFilesNotFound, the field behind
        /// IncludeOptions.AskForIncludeFilesNotFound.
        /// </summary>
        public bool IncludeFileByNameIfStandardFileUnavailable => askForIncludeFilesNotFound;
        public bool AttemptToProcessFoundIncludeFiles => processFoundIncludeFiles;
        public bool ProcessIncludeFilesByName => processIncludeFilesByName;
        public bool FlagIncludedFileName => flagIncludedFileName;
    }

    public sealed class HeaderGroup
    {
        public bool ProcessIncludes => processFoundIncludeFiles;
        /// <summary>
        /// Reads processIncludeFilesByName, the field behind IncludeOptions.ProcessIncludesByName
        /// and PatternGroup.ProcessIncludeFilesByName.
        /// </summary>
        public bool QuotedIncludesOnly => processIncludeFilesByName;
    }

    public sealed class CPlusToCSharpGroup
    {
        public bool ExpandStandaloneConstantLists => expandStandaloneConstantLists;
    }

    /// <summary>
    /// One shared instance per group. The instances hold no settings of their own, except
    /// ImportsGroup's collected imports and RenamerGroup's rename tables.
    /// </summary>
    public static readonly PythonGroup Python = new();
    public static readonly GeneralGroup General = new();
    public static readonly CPlusPlusGroup CPlusPlus = new();
    public static readonly CurrentGroup Current = new();
    public static readonly GeneralOptions GeneralSettings = new();
    public static readonly IncludeOptions IncludeSettings = new();
    public static readonly TypeHintOptions TypeHintSettings = new();
    public static readonly PatternGroup PatternConversionOptions = new();
    public static readonly HeaderGroup HeaderFileSettings = new();
    public static readonly CPlusToCSharpGroup CPlusToCSharp = new();
    public static readonly ImportsGroup Imports = new();
    public static readonly StyleGroup Style = new();
    public static readonly RenamerGroup Renamer = new();

    // 'Optional' type hints are kept to the outer level of argument lists
    public static bool AlwaysOptionalInArgumentLists => limitOptionalTypeHintsToOuterLevel;

    // the imports that the converted lines need, written at the top of a converted file
    public sealed class ImportsGroup
    {
        /// <summary>
        /// A module is needed when its name followed by a dot appears as a word in the code part of
        /// a line; for example, "math.sqrt(x)" adds "import math".
        /// </summary>
        private static readonly (string Use, string Import)[] modules =
        [
            ("math.", "import math"), ("sys.", "import sys"), ("os.", "import os"), ("re.", "import re"),
            ("random.", "import random"), ("time.", "import time"), ("copy.", "import copy"), ("threading.", "import threading")
        ];
        /// <summary>
        /// Typing names count only when subscripted, as in "List[int]"; Any also counts on its own.
        /// </summary>
        private static readonly string[] typingNames = ["Optional", "List", "Dict", "Set", "Tuple", "Callable", "Any", "ClassVar"];
        /// <summary>
        /// Sorted ordinal sets drop duplicates and fix the header order. "from enum import Enum"
        /// sorts before the "import ..." lines because 'f' precedes 'i'.
        /// </summary>
        private readonly SortedSet<string> imports = new(StringComparer.Ordinal);
        private readonly SortedSet<string> typing = new(StringComparer.Ordinal);
        /// <summary>
        /// The line list last seen. A call with a different list object clears both sets, so a new
        /// file starts empty without an explicit Clear.
        /// </summary>
        private List<string> currentLines;

        public void CollectFromLine(ref string line, List<string> lines, int lineIndex)
        {
            if (!ReferenceEquals(lines, currentLines)) { currentLines = lines; Clear(); }
            // Only code outside literals and before a '#' comment is searched, so a module named
            // in a string or a comment adds nothing.
            string code = CodeOutsideStrings(line);
            foreach (var (use, import) in modules)
                if (ContainsWord(code, use)) imports.Add(import);
            foreach (string name in typingNames)
                if (ContainsWord(code, name + "[") || (name == "Any" && ContainsWord(code, "Any"))) typing.Add(name);
            // "Enum)" matches a class header such as "class Color(Enum):", and "@abstractmethod"
            // adds the abc import.
            if (ContainsWord(code, "Enum)")) imports.Add("from enum import Enum");
            if (ContainsWord(code, "@abstractmethod")) imports.Add("from abc import ABC, abstractmethod");
        }

        public void Clear() { imports.Clear(); typing.Clear(); }

        public string Header
        {
            get
            {
                var sb = new StringBuilder();
                foreach (string i in imports) sb.Append(i + "\r\n");
                if (typing.Count > 0) sb.Append("from typing import " + string.Join(", ", typing) + "\r\n");
                // Example: imports {"import math"} and typing {List, Optional} give "import
                // math\r\nfrom typing import List, Optional\r\n\r\n". With nothing collected the
                // header is empty, so no blank line is added.
                return sb.Length == 0 ? "" : sb + "\r\n";
            }
        }

        private static bool ContainsWord(string code, string word)
        {
            for (int i = code.IndexOf(word, StringComparison.Ordinal); i > -1; i = code.IndexOf(word, i + 1, StringComparison.Ordinal))
            {
                char before = i > 0 ? code[i - 1] : ' ';
                // A match counts only if the character before it is not a letter, digit or
                // underscore and, unless the word starts with '@', not a dot. Under this rule "x =
                // math.pi" counts, while "np.math.pi" and "mymath.pi" do not.
                if (!char.IsLetterOrDigit(before) && before != '_' && (word[0] == '@' || before != '.')) return true;
            }
            return false;
        }

        private static string CodeOutsideStrings(string line)
        {
            var sb = new StringBuilder(line.Length);
            char quote = '\0';
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                // Inside a literal a backslash skips the next character. The literal's characters
                // are dropped and its opening quote becomes one space, keeping the words on either
                // side apart.
                if (quote != '\0') { if (c == '\\') i++; else if (c == quote) quote = '\0'; continue; }
                // A '#' outside a literal starts a Python comment, so the rest of the line is
                // ignored.
                if (c == '#') break;
                if (c == '"' || c == '\'') { quote = c; sb.Append(' '); continue; }
                sb.Append(c);
            }
            return sb.ToString();
        }
    }

    // layout of the converted Python lines
    public sealed class StyleGroup
    {
        public bool UseTypeHints => includeTypeHints;

        /// <summary>
        /// Leading tabs stand for indentation levels: their count is passed to
        /// CodeTextScanning.IndentationOfDepth and the result replaces them. Spaces, and tabs after
        /// the first other character, are left as they are, and trailing white space is removed.
        /// </summary>
        public void Apply(ref string line) => line = Indent(line).TrimEnd();

        public string FormatComment(string comment) => Indent(comment).TrimEnd();

        private static string Indent(string line)
        {
            int tabs = 0;
            while (tabs < line.Length && line[tabs] == '\t') tabs++;
            return tabs == 0 ? line : CodeTextScanning.IndentationOfDepth(tabs) + line.Substring(tabs);
        }
    }

    // the names given to converted members: a user's rename wins over the converted name
    public sealed class RenamerGroup
    {
        public readonly Dictionary<string, string> MethodNames = new(), FieldNames = new(), GlobalVariableNames = new();

        /// <summary>
        /// The user's table is looked up by the original name only; with no entry the converted
        /// name is returned.
        /// </summary>
        public string ResolveMethodName(string name, string convertedName, bool isStatic, bool hasConflict) =>
            MethodNames.TryGetValue(name, out string newName) ? newName : convertedName;

        public string ResolveFieldName(string name, string convertedName, bool isStatic, bool hasConflict) =>
            FieldNames.TryGetValue(name, out string newName) ? newName : convertedName;

        public string ResolveGlobalVariableName(string name, string convertedName, bool hasConflict) =>
            GlobalVariableNames.TryGetValue(name, out string newName) ? newName : convertedName;
    }
}
