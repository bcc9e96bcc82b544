// Brace-depth counter over a run of lines.
internal sealed class _g319
{
    public _g319(int initialDepth = 0)
    {
        _g322 = initialDepth;
    }

    // Current brace depth.
    public int _g322 { get; private set; }

    // Counts the braces of a line (outside literals); false when it has none. blockEnded: a closing brace
    // brought the depth back to zero (or below).
    public bool _g323(string line, out bool blockEnded)
    {
        int opened = 0;
        int closed = 0;
        for (int index = 0; index < line.Length; index++)
        {
            int end = _g327.LiteralEnd(line, index);
            if (end > index)
                index = end;
            else if (line[index] == '{')
                opened++;
            else if (line[index] == '}')
                closed++;
        }
        _g322 += opened - closed;
        blockEnded = closed > 0 && _g322 <= 0;
        return opened + closed > 0;
    }
}
