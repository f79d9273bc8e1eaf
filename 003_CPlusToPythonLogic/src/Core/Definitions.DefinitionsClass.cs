internal static partial class Definitions
{
    // The #define constants and function-like macros met while preprocessing and cleaning up, with the #if level of each;
    // the macros are kept, replaced and ended by the product's MacroReplacer.
    internal class DefinitionsClass
    {
        private readonly MacroReplacer macros = new();

        // value is the text after the name: "(a, b) a + b" for a function-like macro
        public void AddDefine(string name, string value, bool processOnly, int ifLevel, bool hasValue, bool flagged)
        {
            value ??= "";
            int close = value.StartsWith('(') ? value.IndexOf(')') : -1;
            if (close > 0)
            {
                var parameters = value.Substring(1, close - 1).Split(',').Select(p => p.Trim()).ToList();
                if (parameters.All(p => p == "..." || (p.Length > 0 && !char.IsDigit(p[0]) && p.All(c => char.IsLetterOrDigit(c) || c == '_'))) || value.Substring(1, close - 1).Trim().Length == 0)
                {
                    bool noParameters = parameters.Count == 1 && parameters[0].Length == 0;
                    macros.AddFunctionMacro(name, noParameters ? null : parameters, value.Substring(close + 1).Trim(), parameters.Contains("..."), false, ifLevel, false);
                    return;
                }
            }
            macros.AddObjectMacro(name, value, false, ifLevel, flagged, false);
        }

        // defines made inside an #if block are not known once the block ends (#else, #elif, #endif)
        public void EndConditionalConstants(int ifLevel) => macros.DeactivateObjectMacros(ifLevel);
        public void EndConditionalMacros(int ifLevel) => macros.DeactivateFunctionMacros(ifLevel);

        // replace the names of constants by their values; usedNames collects the names replaced
        public void ReplaceDefinedConstants(ref string line, HashSet<string> usedNames, out bool replaced) => macros.ReplaceObjectMacros(ref line, usedNames, out replaced);

        // expand the calls of function-like macros; the pasting operator joins the tokens it stands between
        public void ReplaceDefinedMacros(ref string line, HashSet<string> usedNames, out bool replaced)
        {
            macros.ReplaceFunctionMacros(ref line, usedNames, out replaced);
            if (replaced) line = Conversion.ReplaceRepeatedly(line, "##", "", false, true);
        }
    }
}
