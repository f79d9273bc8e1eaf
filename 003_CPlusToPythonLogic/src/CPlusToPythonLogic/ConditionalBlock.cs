/*
 * Tracks one conditional block during conversion: its kind, its header or closing-brace state, its
 * condition, and text held back until the next line is written. AppendLine writes any held-back
 * text, then the line, then the trailing comment passed in by reference.
 */
using System.Text;

namespace CPlusToPythonLogic;

internal sealed class ConditionalBlock
{
    public BlockType Kind { get; private set; }

    public BlockState State { get; private set; }

    public string Condition { get; } = "";

    public string PendingText { get; private set; } = "";

    public ConditionalBlock(BlockType kind)
    {
        Kind = kind;
        State = BlockState.HeaderState;
    }

    public ConditionalBlock(BlockType kind, string condition)
    {
        Kind = kind;
        State = BlockState.HeaderState;
        Condition = condition;
    }

    public ConditionalBlock(BlockType kind, BlockState state)
    {
        Kind = kind;
        State = state;
    }

    /// <summary>
    /// MemberwiseClone makes a shallow copy; all fields are enums or strings, so later setter calls
    /// on either object do not change the other.
    /// </summary>
    public ConditionalBlock Copy => (ConditionalBlock)MemberwiseClone();

    public void SetPendingText(string pendingText) => PendingText = pendingText;

    public void SetWaitingForClosingBrace() => State = BlockState.WaitingForClosingBrace;

    public void ConvertElseIfToElse()
    {
        if (Kind == BlockType.ElseIfBlock)
            Kind = BlockType.ElseBlock;
    }

    public void AppendLine(string line, StringBuilder output, ref string trailingComment, bool keepSemicolon)
    {
        if (PendingText.Length > 0)
            output.Append(PendingText);

        // A line that is only "}" or "};" adds nothing, but pending text and the trailing comment
        // are still written.
        if (line.Trim() != "}" && line.Trim() != "};")
        {
            if (keepSemicolon)
                output.Append("\r\n" + line);
            else
                output.Append("\r\n" + line.TrimEnd(';'));
        }

        if (trailingComment.Length > 0)
        {
            output.Append(" " + Snippets.CommentPrefix + trailingComment);
            trailingComment = "";
        }
    }
}
