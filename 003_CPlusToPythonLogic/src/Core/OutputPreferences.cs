// Output preferences and the folder conversion history (kept in the settings folder).
internal static class OutputPreferences
{
    public static bool WriteUtf8Bom; // emit a UTF-8 byte order mark in converted files

    public static string HistoryFile => Path.Combine(FileOperations.SettingsFolder, "history.txt");

    // source, target, date converted, messages: newest first
    public static List<string[]> HistoryEntries
    {
        get
        {
            if (!File.Exists(HistoryFile)) return [];
            // A missing file gives an empty list. Lines that do not split into exactly four
            // tab-separated fields are skipped.
            return File.ReadAllLines(HistoryFile).Select(l => l.Split('\t')).Where(p => p.Length == 4).ToList();
        }
    }

    public static void AddHistoryEntry(string sourceFolder, string targetFolder, int successCount, int commentCount, int conversionErrorCount)
    {
        // For example, 1 comment and 2 errors give "1 converter comment, 2 lines not converted".
        // With no errors the second part is left out.
        string messages = commentCount + " converter comment" + (commentCount == 1 ? "" : "s") +
                          (conversionErrorCount > 0 ? ", " + conversionErrorCount + " lines not converted" : "");
        var lines = new List<string> { string.Join("\t", sourceFolder, targetFolder, DateTime.Now.ToString("g"), messages) };
        // Older entries for the same source and target pair are dropped, so each pair appears
        // once, at the top with its new date.
        lines.AddRange(HistoryEntries.Where(p => p[0] != sourceFolder || p[1] != targetFolder).Select(p => string.Join("\t", p)));
        // Only the 50 newest entries are kept.
        File.WriteAllLines(HistoryFile, lines.Take(50));
    }
}
