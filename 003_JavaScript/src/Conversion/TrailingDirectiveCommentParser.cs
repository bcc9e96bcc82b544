using System.Collections.Generic;

// Final pass over the whole converted text: tidies the spacing of preprocessor directive lines.
internal static class TrailingDirectiveCommentParser
{
    // "# If X Then  " -> "#If X Then": no space after '#' and no trailing whitespace on directive lines.
    public static void RemoveDirectiveSpace(ref string wholeText)
    {
        if (wholeText.IndexOf('#') == -1)
            return;

        List<string> lines = CodeText.SplitLines(wholeText);
        for (int index = 0; index < lines.Count; index++)
        {
            string line = lines[index];
            string trimmed = line.TrimStart();
            if (trimmed.Length > 1 && trimmed[0] == '#')
                lines[index] = CodeText.GetLeadingWhitespace(line) + "#" + trimmed.Substring(1).Trim();
        }

        wholeText = string.Join("\r\n", lines);
    }
}
