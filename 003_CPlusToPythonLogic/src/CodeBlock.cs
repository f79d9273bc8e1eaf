/*
 * Follows preprocessor conditionals while lines are converted. On #if, #ifdef or #ifndef,
 * DirectiveHandler pushes a block and a snapshot of the conversion context together. #elif and
 * #else restart from that snapshot, and #endif pops both stacks, so they stay the same depth. The
 * static Tracker shared by every caller counts opened blocks and records #endif lines that had no
 * open block.
 */
using System.Collections.Generic;

// A preprocessor conditional block (#if ... #endif) met in the main pass.
internal sealed class CodeBlock
{
    /// <summary>
    /// This is one tracker for all callers. Reset(true) clears the count but keeps the recorded
    /// unmatched #endif lines.
    /// </summary>
    internal static readonly CodeBlockTracker Tracker = new CodeBlockTracker();

    internal string Directive { get; }
    internal int StartLine { get; }

    internal CodeBlock(string directive, int startLine)
    {
        Directive = directive;
        StartLine = startLine;
    }
}

internal sealed class CodeBlockTracker
{
    // the #endif lines without an open block
    internal List<int> UnmatchedEnds { get; } = new List<int>();
    /// <summary>
    /// The count is only raised, by Opened, and lowered to 0 by Reset. An #endif does not decrease
    /// it.
    /// </summary>
    internal int OpenedBlocks { get; private set; }

    internal void Opened() => OpenedBlocks++;

    internal void Reset(bool keepUnmatched)
    {
        OpenedBlocks = 0;
        if (!keepUnmatched)
            UnmatchedEnds.Clear();
    }
}

internal static class DirectiveHandler
{
    // each branch of a preprocessor conditional is converted from the state the conversion had at its #if
    internal static void HandleCommentLine(string line, List<string> lines, int lineIndex, Stack<ConversionContext> contextStack, ref ConversionContext context, Stack<CodeBlock> blockStack)
    {
        // The first character, the '#', is skipped and blanks after it are allowed, so "#  ifdef
        // X" gives "ifdef". Any other directive falls through the switch unchanged.
        string directive = IdentifierParser.ReadIdentifier(line.Substring(1).TrimStart(), 0);
        switch (directive)
        {
            case "if":
            case "ifdef":
            case "ifndef":
                blockStack.Push(new CodeBlock(directive, lineIndex));
                // This snapshot is pushed with the block, so each open conditional has exactly one
                // stored context on contextStack.
                contextStack.Push(context.Snapshot);
                CodeBlock.Tracker.Opened();
                break;
            case "elif":
            case "else":
                if (contextStack.Count > 0)
                    context = contextStack.Peek().Snapshot;
                break;
            case "endif":
                if (blockStack.Count > 0)
                {
                    blockStack.Pop();
                    // Popping does not restore the context, so the state of the last branch
                    // converted carries on after #endif.
                    contextStack.Pop();
                }
                else
                    CodeBlock.Tracker.UnmatchedEnds.Add(lineIndex);
                break;
        }
    }
}
