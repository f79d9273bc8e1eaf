using System.Text;

// Drives CaseConverter over one switch statement of the main pass (braces still in place): the labels become an
// if/elif chain, or match cases when the 'switch to match' option is on and every label allows it.
internal static class SwitchStatementConverter
{
    internal static void Convert(List<string> lines, int switchIndex)
    {
        // The brace is trimmed off so that the indent and the '(' test below see only the switch
        // text.
        string header = lines[switchIndex].TrimEnd().TrimEnd('{').TrimEnd();
        // A switch with no closing brace or no '(' is left as it is.
        if (EndStructure.SwitchEndIndex(lines, switchIndex + 1) < 0 || header.IndexOf('(') < 0)
            return;
        var converter = new CaseConverter(header, lines, switchIndex);
        bool useCases = Options.Current.UseSwitchStatements && converter.UseCases;
        int headerIndent = StringHelper.LeadingWhitespace(header).Length, labelIndent = -1, level = 0, bodyIndent = -1;
        // This runs before the loop because it changes the indents that the loop reads.
        if (useCases)
            IndentLabelsUnderMatch(lines, switchIndex, headerIndent);
        // The label conversions may insert lines. end grows by the number of lines added since the
        // last step, so it keeps pointing at the closing brace.
        for (int i = switchIndex + 1, end = EndStructure.SwitchEndIndex(lines, i), count = lines.Count; i <= end; end += lines.Count - count, count = lines.Count, i++)
        {
            string code = lines[i], text = code.Trim();
            int indent = StringHelper.LeadingWhitespace(code).Length;
            // 'ignore' marks lines that are already dropped.
            if (text.Length == 0 || text == "ignore")
                continue;
            // In an if/elif chain the closing brace is dropped, and so is a '{' line that comes
            // before the first label.
            if (!useCases && (i == end || text == "{" && labelIndent < 0))
            {
                lines[i] = "ignore";
                continue;
            }
            // Only labels at the first label's indent count, so the labels of a nested switch are
            // not taken as this switch's.
            bool isLabel = (StringHelper.StartsWithWord(text, 0, "case", false, true) || text == "default:") && (labelIndent < 0 || indent == labelIndent);
            if (isLabel && labelIndent < 0)
            {
                labelIndent = indent;
                // level is how far the labels stand in from the header. For example, a header at 4
                // and labels at 8 give a level of 4.
                level = indent - headerIndent;
            }
            // a statement written on its label's line (split off by the clean-up pass) or the 'pass' of an empty case goes into the case body
            if (!isLabel && labelIndent > -1 && indent <= labelIndent && text != "{" && text != "}")
            {
                code = (bodyIndent < 0 ? new string(' ', labelIndent) + OutputFormatting.IndentText : new string(' ', bodyIndent)) + text;
                indent = StringHelper.LeadingWhitespace(code).Length;
            }
            // The first body line's indent is used for the statements moved in after it.
            if (!isLabel && bodyIndent < 0 && labelIndent > -1 && indent > labelIndent)
                bodyIndent = indent;
            bool exit = false;
            int labelLine = i;
            if (isLabel && text != "default:")
                converter.Case_ProcessCaseLabel(ref code, lines, i, out exit);
            else if (isLabel)
            {
                var notBodyLines = new StringBuilder();
                converter.Case_ProcessDefaultLabel(ref code, lines, ref i, notBodyLines, out exit);
                // When the default label gave lines outside its body and i did not move, an empty
                // line goes in above the label. i and labelLine then follow the label down by one.
                if (notBodyLines.Length > 0 && i == labelLine)
                {
                    lines.Insert(i, "");
                    i = ++labelLine;
                }
            }
            else if (text == "break;" && indent == bodyIndent)
                exit = true;
            if (exit)
            {
                // A line is dropped only when i has not moved. When a conversion moved i, the
                // lines it wrote are kept.
                if (i == labelLine)
                    lines[i] = "ignore";
                continue;
            }
            // in an if/elif chain the bodies move out by one level (two once the default label is removed: its body then stands alone)
            if (!isLabel && !useCases)
                code = code.Substring(Math.Min(indent, converter.BlockRemoved ? level * 2 : level));
            lines[i] = code;
        }
        if (!useCases)
            lines[switchIndex] = "ignore";
    }

    // labels written at the switch's own indent ('switch (c) {' / 'case Red:' one under the other) move in by one level
    // with their statements: Python's case lines stand inside the match
    private static void IndentLabelsUnderMatch(List<string> lines, int switchIndex, int headerIndent)
    {
        int end = EndStructure.SwitchEndIndex(lines, switchIndex + 1);
        // Take(end - switchIndex) covers the lines up to and including the closing brace.
        string firstLabel = lines.Skip(switchIndex + 1).Take(end - switchIndex).FirstOrDefault(l => StringHelper.StartsWithWord(l.Trim(), 0, "case", false, true) || l.Trim() == "default:");
        // Labels already indented further than the header are left as they are.
        if (firstLabel == null || StringHelper.LeadingWhitespace(firstLabel).Length > headerIndent)
            return;
        // i < end leaves the closing brace line unindented.
        for (int i = switchIndex + 1; i < end; i++)
        {
            if (lines[i].Trim() is not ("" or "ignore" or "{" or "}"))
                lines[i] = OutputFormatting.IndentText + lines[i];
        }
    }
}
