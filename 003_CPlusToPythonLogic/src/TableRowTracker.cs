#nullable disable

/// <summary>
/// Tracks the current row of nested tables using a stack, one entry per table.
/// </summary>
internal sealed class TableRowTracker
{
    /// <summary> Pushes a Table onto the top of the stack. </summary>
    public void PushTable()
    {
        tables.Push(new TableState());
    }

    /// <summary> Removes the Table at the top of the stack. </summary>
    public void PopTable()
    {
        // Stack.Pop throws on an empty stack, so an unmatched PopTable is ignored instead.
        if (tables.Count > 0)
        {
            tables.Pop();
        }
    }

    /// <summary> Increments the current row on the Table at the top of the stack. </summary>
    public void NextRow()
    {
        if (tables.Count > 0)
        {
            // TableState is a class, so Peek returns the stored object and the increment persists;
            // as a struct, this would change only a copy.
            tables.Peek().Row++;
        }
    }

    /// <summary> Decrements the current row on the Table at the top of the stack. </summary>
    public bool PreviousRow()
    {
        if (tables.Count > 0)
        {
            tables.Peek().Row--;
            return true;
        }
        // Unlike NextRow, this reports that no table was open.
        return false;
    }

    /// <summary> Determines whether there is any Table on the stack. </summary>
    public bool HasTables { get { return tables.Count > 0; } }

    /// <summary> 
    /// Returns the current row of the Table at the top of the stack. 
    /// 
    /// Returns -1 if the stack is empty.
    /// </summary>
    public int CurrentRow
    {
        get { return tables.Count > 0 ? tables.Peek().Row : -1; }
    }

    private readonly System.Collections.Generic.Stack<TableState> tables = new System.Collections.Generic.Stack<TableState>();
    /// <summary> Tracks the current row within a Table. </summary>
    private sealed class TableState
    {
        public int Row = 0;
    }
}
