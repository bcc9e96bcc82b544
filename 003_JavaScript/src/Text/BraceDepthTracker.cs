// Brace-depth counter over a run of lines.
internal sealed class BraceDepthTracker
{
    public BraceDepthTracker(int initialDepth = 0)
    {
        Depth = initialDepth;
    }

    // Current brace depth.
    public int Depth { get; private set; }

    // Counts the braces of a line (outside literals); false when it has none. blockEnded: a closing brace
    // brought the depth back to zero (or below).
    public bool CountBraces(string line, out bool blockEnded)
    {
        int opened = 0;
        int closed = 0;
        for (int index = 0; index < line.Length; index++)
        {
            int end = Brackets.LiteralEnd(line, index);
            if (end > index)
                index = end;
            else if (line[index] == '{')
                opened++;
            else if (line[index] == '}')
                closed++;
        }
        Depth += opened - closed;
        blockEnded = closed > 0 && Depth <= 0;
        return opened + closed > 0;
    }
}
