using System;
using System.Collections.Generic;

namespace CPlusToPythonLogic
{
    public static class OrphanedMethodImplementations
    {
        /// <summary>
        /// Exclude orphaned method implementations after clearing conversion units, because they won't be removed by the next batch in that case.
        /// </summary>
        public static void ClearMethodImplementations()
        {
            methodImplementationsByContainer.Clear();
        }

        // IMPORTANT: DO NOT USE THE CONSTANT STRING VALUES BELOW ANYWHERE ELSE IN THE SOLUTION.  USE ONLY THE SYMBOLIC CONSTANTS.
        internal const string OrphanedMethodImplementation = "Quorvex Orphaned Method Implementation";
        internal const string MethodImplementationNotFound = "Quorvex Method Implementation Not Found";

        internal static bool ContainsMethodImplementations
        {
            get => methodImplementationsByContainer.Count > 0;
        }

        public static IReadOnlyList<string> ContainersWithMethodImplementations
        {
            get
            {
                // Returns a copy of the keys, so callers can remove entries while looping over the
                // result.
                List<string> list = new List<string>();

                foreach (KeyValuePair<string, List<MethodImplementation>> methodImplementations in methodImplementationsByContainer)
                {
                    list.Add(methodImplementations.Key);
                }

                return list;
            }
        }

        public static void AppendMethodImplementations(ref string output, string container, string indent)
        {
            bool first = true;

            // Print any added method implementations of the container.
            foreach (MethodImplementation methodImplementation in methodImplementationsByContainer[container])
            {
                // Puts a blank line between implementations, but not before the first.
                if (!first)
                    output += "\r\n";

                string message = "";
                Translator.TranslationMessages.MessageText(ref message, TranslationMessageId.MethodDeclarationNotFound);

                output += "\r\n" + message;
                methodImplementation.AppendTo(ref output, indent);

                first = false;
            }
        }

        private sealed class MethodImplementation
        {
            private readonly string name;
            private readonly List<string> lines = new List<string>();

            public MethodImplementation(string name, List<string> lines)
            {
                this.name = name;
                // Keeps the caller's list by reference, replacing the empty list from the field
                // initializer.
                this.lines = lines;
            }

            public bool InsertIfNameMatches(string name, List<string> allLines, ref int lineNumberOffset)
            {
                if (this.name == name)
                {
                    // Only the first line is tested, but the result puts an extra Tab before every
                    // line. The stored line list must not be empty, or indexing it throws.
                    bool first = !lines[0].StartsWith(' ');

                    foreach (string line in lines)
                    {
                        // Pre-increment inserts each line just after the previous one, keeping
                        // their order. The caller's offset ends on the last inserted line.
                        ++lineNumberOffset;
                        allLines.Insert(lineNumberOffset, (first ? CodeFormatting.Tab : "") + line);
                    }

                    return true;
                }

                return false;
            }
            public void InsertLines(string indent, List<string> allLines, ref int lineNumberOffset)
            {
                bool first = !lines[0].StartsWith(' ');

                foreach (string line in lines)
                {
                    ++lineNumberOffset;
                    allLines.Insert(lineNumberOffset, indent + (first ? CodeFormatting.Tab : "") + line);
                }
            }

            public void AppendTo(ref string allMethodImplementations, string indent)
            {
                foreach (string line in lines)
                {
                    allMethodImplementations += "\r\n" + indent + CodeFormatting.Tab + line;
                }
            }
        }

        /// <summary>
        /// Don't go searching for method definitions if we're already past the first open brace in the implementation.
        /// </summary>
        internal static bool PastFirstOpenBrace(MethodHeaderType headerType, string definition)
        {
            // A statement keyword never counts as being past the first open brace.
            if (DefinitionStatementsLogic.IsStatementKeyword(definition))
                return false;

            switch (headerType)
            {
                case MethodHeaderType.DeclspecProperty:
                case MethodHeaderType.StandardMethodHeader:
                case MethodHeaderType.ConstructorMethodHeader:
                    if (DefinitionStatementsLogic.DeclarationInitializesVariable(definition, LanguageSpecifics.CharactersForDefinitions.CharactersForDefinitionsContainers.AllBraceOpenings))
                    {
                        if (CsToPyLanguageConversionOptions.EnableMethodTracing)
                            Translator.TranslationMessages.ErrorMessage(TranslationMessageId.MethodDeclarationNotFound);

                        return true;
                    }

                    break;
            }

            return false;
        }

        /// <summary>
        /// When a line carries the marker of a method implementation whose declaration was not found yet, insert the
        /// stored implementation after that line.  When no stored implementation matches, the marker is reported as not found.
        /// </summary>
        internal static bool InsertMethodImplementation(ref string lineConversion, List<string> codeLineForComparisonsAdded, ref int lineNumberOffset, out bool implementationNotFound)
        {
            implementationNotFound = false;

            if (Finder.IsMatch(lineConversion, 0, PythonCode.CommentStart, true, true) && lineConversion.Contains(MethodImplementationNotFound))
            {
                int loc = Functions.IndexOf(lineConversion, MethodImplementationNotFound);
                string afterCode = lineConversion.Substring(loc + MethodImplementationNotFound.Length);
                PythonCode.SplitTrailingComment(ref afterCode, out string comment);
                // Splits at the first '-', so the container part cannot hold a '-' but the name
                // can. For example, "A-b-c" gives container "A" and name "b-c".
                int first = afterCode.IndexOf('-');

                if (first > -1)
                {
                    string container = afterCode.Substring(0, first);
                    string name = afterCode.Substring(first + 1);
                    // The marker and everything after it are cut from the line. The trailing
                    // comment is put back only on the not-found path below.
                    lineConversion = lineConversion.Substring(0, loc);

                    if (methodImplementationsByContainer.ContainsKey(container))
                    {
                        bool match = false;

                        for (int i = 0; i < methodImplementationsByContainer[container].Count; i++)
                        {
                            // Only the first stored implementation with a matching name is
                            // inserted. Duplicate names under one container are consumed one
                            // marker at a time, in storage order.
                            if (methodImplementationsByContainer[container][i].InsertIfNameMatches(name, codeLineForComparisonsAdded, ref lineNumberOffset))
                            {
                                // Removing inside the for loop is sound only because the loop
                                // breaks right after.
                                methodImplementationsByContainer[container].RemoveAt(i);

                                // Dropping the emptied container keeps
                                // ContainsMethodImplementations and
                                // ContainersWithMethodImplementations limited to implementations
                                // still unplaced.
                                if (methodImplementationsByContainer[container].Count == 0)
                                    methodImplementationsByContainer.Remove(container);

                                match = true;

                                break;
                            }
                        }

                        if (match)
                        {
                            return true;
                        }
                    }
                }

                // Reached both when the marker text has no '-' and when no stored implementation
                // under that container matches the name.
                implementationNotFound = true;

                if (comment.Length > 0)
                {
                    lineConversion += " " + PythonCode.CommentStart + comment;
                }
            }

            return false;
        }

        /// <summary>
        /// Pending implementations keyed by container text, in the order they were stored. A key is
        /// removed once its list empties, so a key never maps to an empty list. This static state
        /// outlives a conversion until ClearMethodImplementations runs.
        /// </summary>
        private static readonly Dictionary<string, List<MethodImplementation>> methodImplementationsByContainer = new Dictionary<string, List<MethodImplementation>>();

        /// <summary>
        /// When a method implementation precedes it's declaration in the converted source file and the code in
        /// the implementation is removed from the InitialAndIntermediateSteps list leaving only the code that was in the 
        /// declaration, store the implementation separately so that it can be added again when the method declaration
        /// is found later in the source file.
        /// </summary>
        internal static bool StoreOrphanedMethodImplementation(ref string definition, ref string codeNeedingPriorConvert, List<string> lines, int lineNumberOffset)
        {
            string body;
            string containerPrefix;
            // The caller must pass text that holds the OrphanedMethodImplementation marker. The
            // text after it is the body, then an optional ':' and a container prefix.
            int methodImplementationNotFoundLoc = Functions.IndexOf(codeNeedingPriorConvert, OrphanedMethodImplementation);
            string afterCode1 = codeNeedingPriorConvert.Substring(methodImplementationNotFoundLoc + OrphanedMethodImplementation.Length);
            int codeLoc = afterCode1.IndexOf(':');

            if (codeLoc > -1)
            {
                body = afterCode1.Substring(0, codeLoc).Trim();
                containerPrefix = afterCode1.Substring(codeLoc + 1);
            }
            else
            {
                // Without a ':', the whole remainder is the body, untrimmed, and there is no
                // prefix.
                body = afterCode1;
                containerPrefix = "";
            }

            // Only the text before the marker is kept for further conversion.
            if (methodImplementationNotFoundLoc == 0)
            {
                codeNeedingPriorConvert = "";
            }
            else
            {
                codeNeedingPriorConvert = codeNeedingPriorConvert.Substring(0, methodImplementationNotFoundLoc);
            }

            int lineOfDeclarationParticle = Functions.IndexOf(definition, "." + body);

            if (lineOfDeclarationParticle > -1)
            {
                string declarationPart1 = LanguageSpecificsLogic.PrecedingWord(definition, lineOfDeclarationParticle - 1);

                if (declarationPart1.Length > 0)
                {
                    if (declarationPart1.IndexOf('.') > -1)
                    {
                        // When the container is a property and the member is get or set, specify the directly preceding container instead.

                        if (body == "get" || body == "set")
                        {
                            lineOfDeclarationParticle = definition.LastIndexOf('.', lineOfDeclarationParticle - 1);
                            declarationPart1 = LanguageSpecificsLogic.PrecedingWord(definition, lineOfDeclarationParticle - 1);
                            body = LanguageSpecificsLogic.FollowingWord(definition, lineOfDeclarationParticle + 1);
                        }
                    }

                    // This key must equal the container text later read from a
                    // MethodImplementationNotFound marker, or the implementation is never
                    // inserted.
                    string single = (containerPrefix.Length > 0 ? containerPrefix + "." : "") + declarationPart1;

                    // Replace the function declaration with the implementation.
                    // Strip away any syntax that appears between the body for the method and the method name.
                    definition = Finder.ReplaceBodiesNotFullExpressions(definition, declarationPart1 + "." + body, body, false, true);

                    // When a destructor like "~a(){}" has been "declared", change it to either the close method or the
                    //  C# Dispose method, depending on conversion options.
                    if (body.StartsWith('~'))
                    {
                        // When both destructor options are set, close takes priority over Dispose.
                        if (DestructorConversionOptions.ConvertToClose)
                        {
                            definition = Finder.SubstringPriorToCloseBrace(definition) + CsKeywords.Public + " " + CsKeywords.Void + " close()";
                        }
                        else if (DestructorConversionOptions.ConvertToDispose)
                        {
                            bool isVirtual = Finder.IsMatch(definition, 0, CsKeywords.Virtual, true, true);
                            definition = Finder.SubstringPriorToCloseBrace(definition) + CsKeywords.Public + " " + (isVirtual ? CsKeywords.Virtual + " " : "") + CsKeywords.Void + " Dispose()";
                        }
                    }

                    List<string> allLines = new List<string>();
                    CsCodeLanguageConversion.HardConvertToBase(ref definition, lines, lineNumberOffset, allLines);

                    if (!methodImplementationsByContainer.ContainsKey(single))
                    {
                        methodImplementationsByContainer.Add(single, new List<MethodImplementation>());
                    }
                    methodImplementationsByContainer[single].Add(new MethodImplementation(body, allLines));

                    return true;
                }
            }

            // Also returned when ".body" is absent or has no preceding word. By then
            // codeNeedingPriorConvert has already been cut back, and nothing is stored.
            return false;
        }
    }
}
