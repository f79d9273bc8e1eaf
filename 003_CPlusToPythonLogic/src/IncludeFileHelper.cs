
/*
 * Sorts C/C++ include names into system or library headers versus project files, and finds include
 * files on disk. IsIgnorableInclude combines the built-in s_cppFiles list with the process and
 * ignore lists held by ProjConsoleHandling. In all three lists, an entry ending in '*' is a
 * pattern: its star is stripped and the rest is tested with ContainsPC, while other entries need
 * an exact match. FilePathExistsIfJoined first joins the include name to a start path, then falls
 * back to GetFullPathMinusExtraDirectory, which climbs parent folders looking for a named include
 * directory.
 */
using CUtil = CUtilityFunctions;

internal static class IncludeFileHelper
{
    public static bool IsStandardCppFile(string fileName)
    {
        // Exact match first, using List.Contains, which compares case-sensitively; the loop below
        // only handles the starred entries.
        if (s_cppFiles.Contains(fileName))
            return true;

        foreach (var knownFileName in s_cppFiles)
        {
            if (knownFileName.EndsWith('*'))
            {
                // For example, "atl*" becomes "atl", which is tested against a name such as
                // "atlbase".
                var strippedName = knownFileName.Substring(0, knownFileName.Length - 1);

                if (fileName.ContainsPC(strippedName))
                    return true;
            }
        }

        return false;
    }

    public static bool IsHeaderFile(string filePath)
    {
        // Every extension is checked at the same end position, so one test per extension covers
        // the six accepted header suffixes.
        int lastPosition = filePath.Length - 1;

        return StringHelper.EndsWithAt(filePath, lastPosition, ".h", false, false) ||
               StringHelper.EndsWithAt(filePath, lastPosition, ".hpp", false, false) ||
               StringHelper.EndsWithAt(filePath, lastPosition, ".inc", false, false) ||
               StringHelper.EndsWithAt(filePath, lastPosition, ".hh", false, false) ||
               StringHelper.EndsWithAt(filePath, lastPosition, ".hxx", false, false) ||
               StringHelper.EndsWithAt(filePath, lastPosition, ".h++", false, false);
    }

    public static void SplitFileNameAndExtension(string fileName, out string fileNameOnlyNoExt, out string extension)
    {
        // LastIndexOf takes the final dot, so "a.b.h" splits into the name "a.b" and the extension
        // ".h", which keeps its dot; ".h" gives an empty name before cleaning.
        int index = fileName.LastIndexOf('.');
        if (index > -1)
        {
            fileNameOnlyNoExt = CUtil.CleanName(fileName.Substring(0, index), -1);
            extension = fileName.Substring(index);
            return;
        }

        // With no dot, the whole name is cleaned and the extension is empty.
        fileNameOnlyNoExt = CUtil.CleanName(fileName, -1);
        extension = "";
    }

    public static bool FilePathExistsIfJoined(string startPath, string fileNameOrPath,
        bool includePathHasDir,
        string includeDir, string fileNameHasDir, out string filePath)
    {
        // An empty start path skips both attempts and yields false with filePath set to "".
        if (startPath.Length > 0)
        {
            // Trailing slashes of either kind are trimmed first, so "C:\proj\" and "x.h" join as
            // "C:\proj" plus the OS separator plus "x.h".
            string partialPath = startPath.TrimEnd('/', '\\') +
                                 Path.DirectorySeparatorChar +
                                 fileNameOrPath;

            if (File.Exists(partialPath))
            {
                filePath = partialPath;
                return true;
            }

            if (includePathHasDir)
            {
                // Second attempt: the base is a directory ending in includeDir, found by walking
                // up from startPath, and fileNameHasDir is appended to it.
                string basePath = GetFullPathMinusExtraDirectory(startPath, includeDir);
                if (basePath.Length > 0)
                {
                    partialPath = basePath +
                                  Path.DirectorySeparatorChar +
                                  fileNameHasDir;
                    if (File.Exists(partialPath))
                    {
                        filePath = partialPath;
                        return true;
                    }
                }
            }
        }

        filePath = "";
        return false;
    }

    public static bool IsIgnorableInclude(string fileName)
    {
        // Lowercasing happens here, so both the standard list and the configured lists are
        // compared with a lowercase name; a configured entry containing capitals never matches
        // exactly.
        string lowerName = fileName.ToLower();

        // The process list only overrides the standard-header rule; a name on the ignore list is
        // still ignored even if it is also listed for processing.
        if (IsStandardCppFile(lowerName) && !IsIncludeFileToProcess(lowerName))
            return true;

        if (IsIncludeFileToIgnore(lowerName))
            return true;

        return false;
    }

    public static bool IsIncludeFileToProcess(string fileName)
    {
        // The first entry that matches returns true; an empty list returns false.
        foreach (string entry in ProjConsoleHandling.IncludeFilesToProcess)
        {
            if (entry.EndsWith('*'))
            {
                string strippedName = entry.Substring(0, entry.Length - 1);
                if (fileName.ContainsPC(strippedName))
                    return true;

                continue;
            }

            if (entry == fileName)
                return true;
        }

        return false;
    }

    private static bool IsIncludeFileToIgnore(string fileName)
    {
        foreach (string entry in ProjConsoleHandling.IncludeFilesToIgnore)
        {
            if (entry.EndsWith('*'))
            {
                string strippedName = entry.Substring(0, entry.Length - 1);
                if (fileName.ContainsPC(strippedName))
                    return true;

                continue;
            }

            if (entry == fileName)
                return true;
        }

        return false;
    }

    public static bool IsWellKnownIncludeFolder(string path)
    {
        // A case-sensitive substring test on the whole path, so any folder whose path contains one
        // of these three names counts.
        return path.Contains("Microsoft SDKs") ||
               path.Contains("Microsoft Visual Studio") ||
               path.Contains("Microsoft SQL Server");
    }

    private static string GetFullPathMinusExtraDirectory(string startPath, string includeDir)
    {
        char separator = Path.DirectorySeparatorChar;
        string doubleSeparator = separator.ToString() + separator;

        // Both inputs are converted to the OS separator, and doubled separators are collapsed, so
        // the EndsWithPC test and the joined candidates compare like with like.
        startPath = startPath.Replace('/', separator).Replace('\\', separator);
        includeDir = includeDir.Replace('/', separator).Replace('\\', separator);

        startPath = startPath.Replace(doubleSeparator, separator.ToString());
        includeDir = includeDir.Replace(doubleSeparator, separator.ToString());

        // When the start path already ends with the include directory, it is returned as is; every
        // non-empty result ends in includeDir.
        if (startPath.EndsWithPC(includeDir))
            return startPath;

        string currentPath = startPath;
        int separatorIndex = currentPath.Length - 1;
        // Each pass tries currentPath/includeDir and then cuts currentPath back at the separator
        // that LastDirSeparatorIndex finds before the previous cut. For "/a/b/c" with "inc",
        // "/a/b/c/inc" is tried first, then "/a/b/inc" once the cut before "c" is made.
        do
        {
            string candidate = currentPath + separator + includeDir;
            if (Directory.Exists(candidate))
                return candidate;

            separatorIndex = currentPath.LastDirSeparatorIndex(separatorIndex - 1);
            if (separatorIndex > -1)
                currentPath = currentPath.Substring(0, separatorIndex);
        } while (separatorIndex > -1);

        // No existing candidate was found before the separators ran out.
        return "";
    }

    public static string SplitLastDirAndFileName(string path, out string directory)
    {
        int separatorIndex = path.LastDirSeparatorIndex(-1);
        // A separator in the last position is treated like no separator, so "inc/" comes back
        // whole with an empty directory.
        if (separatorIndex > -1 && separatorIndex < path.Length - 1)
        {
            directory = path.Substring(0, separatorIndex);
            // Only the file-name part is trimmed; the directory keeps any spaces.
            return path.Substring(separatorIndex + 1).Trim();
        }

        directory = "";
        return path;
    }

    /// <summary>
    /// Entries carry no extension and are all lowercase, matching the lowercased names that
    /// IsIgnorableInclude passes in; "afx*" and "atl*" are the starred patterns.
    /// </summary>
    public static IReadOnlyList<string> s_cppFiles { get; } = new List<string>
    {
        "afx*", //MFC
        "algorithm",
        "alloc",
        "allocators",
        "any",
        "array",
        "assert",
        "atl*",
        "atomic",
        "barrier",
        "bios",
        "bit",
        "bitset",
        "cassert",
        "ccomplex",
        "cctype",
        "cerrno",
        "cfenv",
        "cfloat",
        "charconv",
        "chrono",
        "cinttypes",
        "ciso646",
        "climits",
        "clocale",
        "cmath",
        "codecvt",
        "compare",
        "complex",
        "concepts",
        "condition_variable",
        "conio",
        "contract",
        "coroutine",
        "csetjmp",
        "csignal",
        "cstdalign",
        "cstdarg",
        "cstdbool",
        "cstddef",
        "cstdint",
        "cstdio",
        "cstdlib",
        "cstring",
        "ctgmath",
        "ctime",
        "ctype",
        "cuchar",
        "cwchar",
        "cwctype",
        "deque",
        "dir",
        "dos",
        "errno",
        "exception",
        "execution",
        "expected",
        "fenv",
        "filesystem",
        "flat_map",
        "flat_set",
        "float",
        "format",
        "forward_list",
        "fstream",
        "functional",
        "future",
        "generator",
        "hash_map",
        "hash_set",
        "initializer_list",
        "inttypes",
        "io",
        "iomanip",
        "ios",
        "iosfwd",
        "iostream",
        "iso646",
        "istream",
        "iterator",
        "latch",
        "limits",
        "list",
        "locale",
        "make_shared",
        "malloc",
        "map",
        "math",
        "mdspan",
        "mem",
        "memory",
        "memory_resource",
        "mutex",
        "new",
        "numbers",
        "numeric",
        "optional",
        "ostream",
        "print",
        "queue",
        "random",
        "ranges",
        "ratio",
        "regex",
        "resource",
        "scoped_allocator",
        "semaphore",
        "set",
        "setjmp",
        "shared_mutex",
        "shared_ptr",
        "signal",
        "source_location",
        "span",
        "spanstream",
        "sstream",
        "stack",
        "stacktrace",
        "stdalign",
        "stdarg",
        "stdatomic",
        "stdbool",
        "stddef",
        "stdexcept",
        "stdfloat",
        "stdint",
        "stdio",
        "stdlib",
        "stdnoreturn",
        "stop_token",
        "streambuf",
        "string",
        "string_view",
        "strstream",
        "syncstream",
        "system_error",
        "tchar",
        "tgmath",
        "thread",
        "threads",
        "time",
        "tuple",
        "type_traits",
        "typeindex",
        "typeinfo",
        "uchar",
        "unordered_map",
        "unordered_set",
        "utility",
        "valarray",
        "variant",
        "vector",
        "version",
        "wchar",
        "wctype",
        "windows",
    };
}
