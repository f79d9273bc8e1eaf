/// <summary> The program's own settings: a small key/value file in the user's application-data folder. </summary>
internal static class AvailableProjects
{
    /// <summary>
    /// A single shared store backed by settings.txt in FileOperations.SettingsFolder. Nothing is
    /// read from disk until the first get or set.
    /// </summary>
    public static SettingsFile Settings { get; } = new(Path.Combine(FileOperations.SettingsFolder, "settings.txt"));

    internal sealed class SettingsFile
    {
        private readonly string _path;
        private readonly object _lock = new();
        /// <summary>
        /// This is null until Values() first runs. After that it holds every key read from the file
        /// plus any set since.
        /// </summary>
        private Dictionary<string, string> _values;

        public SettingsFile(string path)
        {
            _path = path;
        }

        public string GetSetting(string key, string defaultValue)
        {
            // Every access takes _lock, so the lazy load and the file rewrites cannot interleave
            // across threads.
            lock (_lock)
            {
                return Values().TryGetValue(key, out string value) ? value : defaultValue;
            }
        }

        public void SetSetting(string key, string value)
        {
            lock (_lock)
            {
                Values()[key] = value ?? "";
                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                // The whole file is rewritten on each set, one key=escaped-value line per entry. A
                // failed write throws after the in-memory value has already changed.
                File.WriteAllLines(_path, _values.Select(pair => pair.Key + "=" + Escape(pair.Value)));
            }
        }

        private Dictionary<string, string> Values()
        {
            if (_values == null)
            {
                _values = new Dictionary<string, string>();
                if (File.Exists(_path))
                {
                    foreach (string line in File.ReadAllLines(_path))
                    {
                        // A line splits at its first '=', so values may contain '='. A line with
                        // no '=' or an empty key is skipped, and a repeated key keeps its last
                        // value.
                        int equals = line.IndexOf('=');
                        if (equals > 0)
                        {
                            _values[line.Substring(0, equals)] = Unescape(line.Substring(equals + 1));
                        }
                    }
                }
            }

            return _values;
        }

        private static string Escape(string value)
        {
            // Backslashes are escaped first so the ones added for CR and LF are not doubled. For
            // example, "a" + line feed + "b" is stored as the four characters a\nb.
            return value.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static string Unescape(string value)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                // A backslash before n or r gives LF or CR, and before any other character gives
                // that character. A lone trailing backslash is kept as it is.
                if (value[i] == '\\' && i + 1 < value.Length)
                {
                    i++;
                    sb.Append(value[i] == 'n' ? '\n' : value[i] == 'r' ? '\r' : value[i]);
                }
                else
                {
                    sb.Append(value[i]);
                }
            }

            return sb.ToString();
        }
    }
}
