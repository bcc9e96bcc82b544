// Final pass: finds the "Loop While ..." line that closes a "Do" line.
internal static class LoopCloseStatement
{
    // Index of the line closing the Do at doLineIndex (nested Do/Loop pairs are skipped),
    // or -1 if there is none or it is not a "Loop While" line.
    public static int FindEnd(System.Collections.Generic.List<string> lines, int doLineIndex)
    {
        int depth = 0;
        for (int index = doLineIndex; index < lines.Count; index++)
        {
            string line = lines[index].Trim();
            if (line == "Do" || StringUtils.StartsWithOrdinal(line, "Do "))
                depth++;
            else if (line == "Loop" || StringUtils.StartsWithOrdinal(line, "Loop "))
            {
                depth--;
                if (depth == 0)
                    return StringUtils.StartsWithOrdinal(line, "Loop While ") ? index : -1;
            }
        }

        return -1;
    }
}
