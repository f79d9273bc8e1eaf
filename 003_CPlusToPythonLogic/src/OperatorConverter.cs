using System.Collections.Generic;
using System.Text;

internal static class OperatorConverter
{
    internal static void ConvertOperators(ref string line)
    {
        line = TextUtil.ReplaceAll(line, "&&", "and", false, true);
        line = TextUtil.ReplaceAll(line, "||", "or", false, true);
        line = TextUtil.ReplaceAll(line, "->", ".", false, true);
        line = TextUtil.ReplaceAll(line, "::", ".", false, true);
        line = TextUtil.ReplaceAll(line, "new ", "", true, true);
        int pos = -1;
        while ((pos = TextUtil.IndexOfCode(line, "!", pos + 1, true)) > -1)
        {
            if (pos + 1 < line.Length && line[pos + 1] == '=')
                continue;
            line = line.Remove(pos, 1).Insert(pos, "not ");
        }
        line = line.Replace("and  ", "and ").Replace("or  ", "or ").Replace("not  ", "not ");
    }
}

internal static class OutputCleaner
{
    // no trailing white space, no more than two blank lines in a row, no blank lines at the start or end
    internal static void Clean(ref string result)
    {
        List<string> lines = TextUtil.SplitLines(result);
        StringBuilder cleaned = new StringBuilder(result.Length);
        int blank = 0;
        foreach (string line in lines)
        {
            string trimmed = line.TrimEnd();
            if (trimmed.Length == 0)
            {
                if (cleaned.Length == 0 || ++blank > 2)
                    continue;
            }
            else
                blank = 0;
            if (cleaned.Length > 0)
                cleaned.Append("\r\n");
            cleaned.Append(trimmed);
        }
        result = cleaned.ToString().TrimEnd();
    }
}
