// Counts the curly braces of a block line by line.
internal sealed class BraceCounter
{
    public int Count { get; private set; }

    public BraceCounter(int count) => Count = count;

    // counts the braces of the line; true when the count falls to zero (notInString: the closing brace is code)
    public bool ReachedEnd(string line, out bool notInString)
    {
        notInString = false;
        char quote = '\0';
        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];
            if (quote != '\0')
            {
                if (c == '\\')
                    i++;
                else if (c == quote)
                    quote = '\0';
            }
            else if (c == '"' || c == '\'')
                quote = c;
            else if (c == '{')
                Count++;
            else if (c == '}' && --Count == 0)
            {
                notInString = true;
                return true;
            }
        }
        return false;
    }
}
