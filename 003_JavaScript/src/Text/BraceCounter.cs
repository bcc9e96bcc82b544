using System.Collections.Generic;

// Brace depth of the innermost type (or namespace) begun with Begin(); nested ones stack.
internal sealed class BraceCounter
{
    private readonly Stack<int> depths = new Stack<int>();

    // Depth inside the innermost begun block; -1 when none is being counted.
    public int Depth => depths.Count > 0 ? depths.Peek() : -1;

    public void Begin() => depths.Push(0);

    public void Open()
    {
        if (depths.Count > 0)
            depths.Push(depths.Pop() + 1);
    }

    public void Close()
    {
        if (depths.Count > 0)
            depths.Push(depths.Pop() - 1);
    }

    // Ends the innermost block.
    public void Reset()
    {
        if (depths.Count > 0)
            depths.Pop();
    }
}
