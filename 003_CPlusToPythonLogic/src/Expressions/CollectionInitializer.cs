// Initializers of collections: a brace list becomes a list literal, pairs become a dictionary literal.
internal static class CollectionInitializer
{
    public static bool ConvertCollectionInitializer(ref string value, string templateArguments, string typeName)
    {
        // A dictionary is assumed for two template arguments, such as <string, int>, or for type
        // name dict.
        string text = value.Trim();
        bool isDictionary = TemplateArgumentText.CountTemplateArguments(templateArguments) == 2 || typeName == "dict";
        // Empty forms such as '{}', 'vector<int>()' or 'vector()' become an empty list or
        // dictionary literal.
        if (text == "{}" || text == typeName + templateArguments + "()" || text == typeName + "()")
        {
            value = isDictionary ? "{}" : "[]";
            return true;
        }
        // The text must be one brace group: '{1}, {2}' fails because its first brace closes early.
        if (!text.StartsWith('{') || BracketMatching.ClosingBracketIndex(text, 0) != text.Length - 1)
            return false;
        List<string> items = CodeTextScanning.SplitAtTopLevel(text.Substring(1, text.Length - 2), ',', false);
        if (!isDictionary)
        {
            value = "[" + string.Join(", ", items.Select(item => item.Trim())) + "]";
            return true;
        }
        var pairs = new List<string>();
        foreach (string item in items.Select(item => item.Trim()))
        {
            // Each dictionary item must be a brace pair of exactly two parts, or value is left
            // unchanged: {{"a", 1}, {"b", 2}} gives {"a": 1, "b": 2}.
            if (!item.StartsWith('{') || !item.EndsWith('}'))
                return false;
            List<string> parts = CodeTextScanning.SplitAtTopLevel(item.Substring(1, item.Length - 2), ',', false);
            if (parts.Count != 2)
                return false;
            pairs.Add(parts[0].Trim() + ": " + parts[1].Trim());
        }
        value = "{" + string.Join(", ", pairs) + "}";
        return true;
    }
}
