using System.Collections.Generic;

namespace CPlusToPythonLogic
{
    // Helpers of OrphanedMethodImplementations: method implementations found before their declarations.

    internal enum MethodHeaderType
    {
        None,
        StandardMethodHeader,
        ConstructorMethodHeader,
        DeclspecProperty
    }

    internal enum TranslationMessageId
    {
        MethodDeclarationNotFound
    }

    internal static class CsKeywords
    {
        public const string Public = "public";
        public const string Void = "void";
        public const string Virtual = "virtual";
    }

    internal static class CodeFormatting
    {
        public static string Tab => OutputFormatting.IndentText;
    }

    internal static class PythonCode
    {
        public const string CommentStart = "#";

        // splits a trailing '#' comment (outside literals) off; the comment is returned without the '#'
        public static void SplitTrailingComment(ref string code, out string comment)
        {
            int index = CPlusTypeConversion.CSharpIndexOf(code, CommentStart, 0, true);
            // No comment found: the code is left untouched and the comment is empty.
            if (index == -1)
            {
                comment = "";
                return;
            }
            // Only the code is trimmed, and the comment keeps its leading spaces: "x = 1  # note"
            // gives code "x = 1" and comment " note".
            comment = code.Substring(index + CommentStart.Length);
            code = code.Substring(0, index).TrimEnd();
        }
    }

    // destructors become close() (as in the samples) or Dispose()
    internal static class DestructorConversionOptions
    {
        /// <summary>
        /// close() is the default; both flags are plain settable values.
        /// </summary>
        public static bool ConvertToClose { get; set; } = true;
        public static bool ConvertToDispose { get; set; }
    }

    internal static class CsToPyLanguageConversionOptions
    {
        public static bool EnableMethodTracing { get; set; }
    }

    internal static class LanguageSpecifics
    {
        public static class CharactersForDefinitions
        {
            public static class CharactersForDefinitionsContainers
            {
                public const string AllBraceOpenings = "{";
            }
        }
    }

    internal static class Finder
    {
        // does 'value' occur from 'start' on (outside literals when asked)?
        public static bool IsMatch(string text, int start, string value, bool skipLiterals, bool wholeWord) => CPlusTypeConversion.Find(text, value, start, skipLiterals, wholeWord) > -1;

        public static string ReplaceBodiesNotFullExpressions(string text, string value, string replacement, bool replaceAll, bool skipLiterals) => CPlusTypeConversion.CPlus_ReplaceWord(text, value, replacement, replaceAll, skipLiterals);

        // the text up to and including the last closing brace ("" without one)
        public static string SubstringPriorToCloseBrace(string text)
        {
            int index = text.LastIndexOf('}');
            // index + 1 keeps the brace itself: "a{b}c" gives "a{b}".
            return index == -1 ? "" : text.Substring(0, index + 1);
        }
    }

    internal static class LanguageSpecificsLogic
    {
        /// <summary>
        /// '~' counts as a name character so a destructor name such as ~Foo is read as one word.
        /// </summary>
        private static bool IsNameChar(char c) => CPlusTypeConversion.IsIdentifierChar(c) || c == '~';

        // the dotted name that ends at 'index' (white space before it skipped)
        public static string PrecedingWord(string text, int index)
        {
            // Steps back over white space; an index outside the text gives "".
            while (index >= 0 && index < text.Length && char.IsWhiteSpace(text[index]))
                index--;
            int start = index;
            // Dots are part of the name, and leading or trailing dots are trimmed: in "x = obj.run
            // " index 12 gives "obj.run".
            while (start >= 0 && start < text.Length && (IsNameChar(text[start]) || text[start] == '.'))
                start--;
            return index < 0 || index >= text.Length ? "" : text.Substring(start + 1, index - start).Trim('.');
        }

        public static string FollowingWord(string text, int index)
        {
            int end = index;
            while (end >= 0 && end < text.Length && IsNameChar(text[end]))
                end++;
            // Reads forward only; gives "" when index is negative or no name character starts
            // there.
            return index < 0 || end <= index ? "" : text.Substring(index, end - index);
        }
    }

    internal static class DefinitionStatementsLogic
    {
        private static readonly string[] statementKeywords = { "if", "else", "for", "while", "do", "switch", "case", "return", "try", "catch", "throw", "break", "continue", "goto", "delete" };

        public static bool IsStatementKeyword(string definition)
        {
            // A definition that starts with any of these keywords is treated as a statement.
            foreach (string keyword in statementKeywords)
                if (CPlusTypeConversion.CPlusStartsWithAny(definition, 0, keyword, true, true))
                    return true;
            return false;
        }

        // the definition already opens a body or an initializer with one of the given characters
        public static bool DeclarationInitializesVariable(string definition, string openings)
        {
            // True as soon as any one of the opening characters is found.
            foreach (char opening in openings)
                if (CPlusTypeConversion.CSharpIndexOf(definition, opening, 0) > -1)
                    return true;
            return false;
        }
    }

    internal static class CsCodeLanguageConversion
    {
        // collects the lines of a method implementation: the definition, then the lines that follow it in 'lines'
        // (from 'lineNumberOffset' + 1) until its braces balance; those lines move out of 'lines'
        public static void HardConvertToBase(ref string definition, List<string> lines, int lineNumberOffset, List<string> allLines)
        {
            var braces = new CPlusBraceCounter();
            bool complete = false;
            // The definition can span lines, and its braces are counted first, so a body that
            // already closes takes no lines from 'lines'.
            foreach (string line in definition.Replace("\r\n", "\n").Split('\n'))
            {
                allLines.Add(line);
                braces.CPlusCountBraces(line, out complete);
            }
            // Each taken line is removed, so the next one is always at lineNumberOffset + 1; the
            // loop also stops at the end of 'lines' when the braces never balance.
            while (!complete && lineNumberOffset + 1 < lines.Count && lineNumberOffset + 1 >= 0)
            {
                string line = lines[lineNumberOffset + 1];
                lines.RemoveAt(lineNumberOffset + 1);
                allLines.Add(line);
                braces.CPlusCountBraces(line, out complete);
            }
        }
    }
}
