/// <summary>
/// Supports folder conversion with path and name bookkeeping. GetTargetFileName maps a source path
/// into the target directory and gives it the target-language extension. GetMatchingIncludes scans
/// non-header source files for #include directives whose name part matches the including file's own
/// base name. RemoveNames strips given names from a list. GetMatchingIncludes reads each file from
/// disk and checks the cancel flag before handling each directive it finds.
/// </summary>
internal static class FileNameHelper
{
    public static string GetTargetFileName(string filePath, string sourceDirectory,
        string targetDirectory, List<string> existingNames)
    {
        // The source directory part of the path is swapped for the target directory before the
        // extension is handled.
        var name = CodeTextScanning.ReplaceInPath(filePath, sourceDirectory, targetDirectory, false, true);

        // Only the text after the last dot is replaced. With a ".py" target extension, "out/a.cpp"
        // becomes "out/a.py", or "out/a.cpp.py" when "out/a.py" is already in existingNames; a
        // name without a dot is returned unchanged.
        var dotIndex = name.LastIndexOf('.');
        if (dotIndex > -1)
        {
            var sameName = name.Substring(0, dotIndex) + ConverterLanguages.TargetLanguageExtension;
            if (existingNames.Contains(sameName))
            {
                name += ConverterLanguages.TargetLanguageExtension;
            }
            else
            {
                name = sameName;
            }
        }

        return name;
    }

    public static List<string> GetMatchingIncludes(
        List<string> files)
    {
        List<string> res = new();

        // With both include options off the scan is skipped and an empty list is returned.
        if (Options.IncludeSettings.ProcessFoundIncludeFiles ||
            Options.IncludeSettings.ProcessIncludesByName)
        {
            for (int i = 0; i < files.Count; i++)
            {
                string file = files[i];
                if (!IncludeFileHelper.IsHeaderFile(file))
                {
                    FileOperations.ReadTextFile(file, out string fileCode);

                    int includeIndex = -1;
                    // Searching from includeIndex + 1 moves past the previous match each time; the
                    // first search starts at 0.
                    while ((includeIndex = CodeTextScanning.IndexOfWordInCode(
                               fileCode, "#include", includeIndex + 1,
                               true)) > -1)
                    {
                        if (AppCore.CancelFlag)
                        {
                            return null;
                        }

                        // 8 is the length of "#include", so the search for the opening delimiter
                        // starts right after the directive.
                        int openingQuoteIndex = includeIndex + 8;
                        string include;
                        char quote = CodeTextScanning.NextNonSpaceCharacter(fileCode, openingQuoteIndex);
                        if (quote == '<')
                        {
                            // When includes are processed by name, angle-bracket includes are
                            // skipped and only quoted ones are considered.
                            if (Options.IncludeSettings.ProcessIncludesByName)
                            {
                                continue;
                            }

                            int nextQuote = fileCode.IndexOf('<', openingQuoteIndex);
                            int closingQuoteIndex = fileCode.IndexOf('>', nextQuote + 1);
                            // A directive with no closing delimiter is skipped rather than
                            // yielding a wrongly cut name.
                            if (closingQuoteIndex == -1)
                            {
                                continue;
                            }

                            include = fileCode.Substring(nextQuote + 1, closingQuoteIndex - (nextQuote + 1))
                                .Trim();
                        }
                        else if (quote == '"')
                        {
                            int nextQuote = fileCode.IndexOf('"', openingQuoteIndex);
                            int closingQuoteIndex = fileCode.IndexOf('"', nextQuote + 1);
                            if (closingQuoteIndex == -1)
                            {
                                continue;
                            }

                            include = fileCode.Substring(nextQuote + 1, closingQuoteIndex - (nextQuote + 1))
                                .Trim();
                        }
                        else
                        {
                            continue;
                        }

                        // Includes without a dot, such as <vector>, are skipped.
                        if (include.IndexOf('.') > -1)
                        {
                            IncludeFileHelper
                                .SplitFileNameAndExtension(include, out string path, out string _);
                            var fileName = new FileInfo(file).Name;

                            int index = fileName.LastIndexOf('.');
                            string name;
                            if (index > -1)
                            {
                                name = fileName.Substring(0, index);
                                // Matching ignores case: for foo.cpp, a name part of "Foo" is
                                // added as "FOO", and a file that includes it twice adds it twice.
                                if (OrdinalStringExtensions.EqualsIgnoringCase(name, path))
                                {
                                    res.Add(path.ToUpper());
                                }
                            }
                        }
                    }
                }
            }
        }

        return res;
    }

    /// <summary>
    /// List.Remove drops only the first equal entry, so a name present twice in names and once in
    /// namesToRemove keeps one copy; comparisons are case-sensitive.
    /// </summary>
    public static void RemoveNames(List<string> names,
        IReadOnlyList<string> namesToRemove)
    {
        for (int i = 0; i < namesToRemove.Count; i++)
        {
            string spaceName = namesToRemove[i];
            if (names.Contains(spaceName))
            {
                names.Remove(spaceName);
            }
        }
    }
}
