using System.Text;

internal static partial class Definitions
{
    // The #define constants and function-like macros met while preprocessing and cleaning up, with the #if level of each.
    internal class DefinitionsClass
    {
        internal sealed class Define
        {
            public string Name, Value = "";
            public List<string> Parameters; // null for a constant
            public bool ProcessOnly, HasValue, Flagged;
            public int IfLevel;
        }

        public readonly Dictionary<string, Define> Constants = new(StringComparer.Ordinal);
        public readonly Dictionary<string, Define> Macros = new(StringComparer.Ordinal);

        // value is the text after the name: "(a, b) a + b" for a function-like macro
        public void AddDefine(string name, string value, bool processOnly, int ifLevel, bool hasValue, bool flagged)
        {
            var define = new Define { Name = name, Value = value ?? "", ProcessOnly = processOnly, IfLevel = ifLevel, HasValue = hasValue, Flagged = flagged };
            int close = define.Value.StartsWith('(') ? define.Value.IndexOf(')') : -1;
            if (close > 0)
            {
                var parameters = define.Value.Substring(1, close - 1).Split(',').Select(p => p.Trim()).ToList();
                string body = define.Value.Substring(close + 1).Trim();
                if (body.Length > 0 && parameters.All(p => p == "..." || (p.Length > 0 && !char.IsDigit(p[0]) && p.All(c => char.IsLetterOrDigit(c) || c == '_'))))
                {
                    define.Parameters = parameters.Count == 1 && parameters[0].Length == 0 ? [] : parameters;
                    define.Value = body;
                    Constants.Remove(name);
                    Macros[name] = define;
                    return;
                }
            }
            Macros.Remove(name);
            Constants[name] = define;
        }

        // defines made inside an #if block are not known once the block ends (#else, #elif, #endif)
        public void EndConditionalConstants(int ifLevel) => RemoveLevel(Constants, ifLevel);
        public void EndConditionalMacros(int ifLevel) => RemoveLevel(Macros, ifLevel);

        private static void RemoveLevel(Dictionary<string, Define> defines, int ifLevel)
        {
            foreach (string name in defines.Where(d => d.Value.IfLevel >= ifLevel && ifLevel > 0).Select(d => d.Key).ToList())
                defines.Remove(name);
        }

        // replace the names of constants by their values; usedNames collects the names replaced
        public void ReplaceDefinedConstants(ref string line, HashSet<string> usedNames, out bool replaced)
        {
            replaced = false;
            foreach (Define define in Constants.Values)
            {
                if (!define.HasValue || define.Value == define.Name || ContainsWord(define.Value, define.Name)) continue;
                string result = ReplaceWord(line, define.Name, _ => define.Value);
                if (result == line) continue;
                line = result;
                replaced = true;
                usedNames?.Add(define.Name);
            }
        }

        // expand the calls of function-like macros
        public void ReplaceDefinedMacros(ref string line, HashSet<string> usedNames, out bool replaced)
        {
            replaced = false;
            foreach (Define macro in Macros.Values)
            {
                if (ContainsWord(macro.Value, macro.Name)) continue;
                string result = ReplaceWord(line, macro.Name, rest => Expand(macro, rest));
                if (result == line) continue;
                line = result;
                replaced = true;
                usedNames?.Add(macro.Name);
            }
        }

        // the expansion of a macro call; rest starts after the name and is shortened to what follows the call
        private static string Expand(Define macro, Ref rest)
        {
            string text = rest.Text.TrimStart();
            if (!text.StartsWith('(')) return null;
            int depth = 0, i = 0;
            var args = new List<string>();
            int start = 1;
            for (; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '"' || c == '\'') { for (i++; i < text.Length && text[i] != c; i++) if (text[i] == '\\') i++; continue; }
                if (c == '(') depth++;
                else if (c == ')' && --depth == 0) { args.Add(text.Substring(start, i - start).Trim()); break; }
                else if (c == ',' && depth == 1) { args.Add(text.Substring(start, i - start).Trim()); start = i + 1; }
            }
            if (depth != 0) return null;
            rest.Text = text.Substring(i + 1);
            if (args.Count == 1 && args[0].Length == 0) args.Clear();
            string body = macro.Value;
            for (int p = 0; p < macro.Parameters.Count; p++)
            {
                string name = macro.Parameters[p];
                string value = name == "..." ? string.Join(", ", args.Skip(p)) : p < args.Count ? args[p] : "";
                if (name == "...") name = "__VA_ARGS__";
                body = ReplaceWord(body, "#@" + name, _ => "'" + value + "'", true);
                body = ReplaceWord(body, "#" + name, _ => "\"" + value.Replace("\"", "\\\"") + "\"", true);
                body = ReplaceWord(body, name, _ => value);
            }
            return body.Replace(" ## ", "").Replace("##", "");
        }

        private sealed class Ref { public string Text; }

        private static bool ContainsWord(string text, string word) => ReplaceWord(text, word, _ => "\u0001") != text;

        // replace each whole-word occurrence outside literals; the replacer may consume text after the word (returns null to skip)
        private static string ReplaceWord(string text, string word, Func<Ref, string> replacer, bool leadingHash = false)
        {
            var sb = new StringBuilder();
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (c == '"' || c == '\'')
                {
                    int j = i + 1;
                    for (; j < text.Length && text[j] != c; j++) if (text[j] == '\\') j++;
                    j = Math.Min(j + 1, text.Length);
                    sb.Append(text, i, j - i);
                    i = j;
                    continue;
                }
                bool prevHash = i > 0 && text[i - 1] == '#', pasted = prevHash && i > 1 && text[i - 2] == '#';
                bool boundaryBefore = leadingHash ? !prevHash : (i == 0 || !(char.IsLetterOrDigit(text[i - 1]) || text[i - 1] == '_')) && (!prevHash || pasted);
                int end = i + word.Length;
                if (boundaryBefore && end <= text.Length && string.CompareOrdinal(text, i, word, 0, word.Length) == 0 &&
                    (end == text.Length || !(char.IsLetterOrDigit(text[end]) || text[end] == '_')))
                {
                    var rest = new Ref { Text = text.Substring(end) };
                    string replacement = replacer(rest);
                    if (replacement != null)
                    {
                        sb.Append(replacement);
                        string remaining = rest.Text;
                        text = text.Substring(0, end) + remaining;
                        i = end;
                        continue;
                    }
                }
                sb.Append(c);
                i++;
            }
            return sb.ToString();
        }
    }
}
