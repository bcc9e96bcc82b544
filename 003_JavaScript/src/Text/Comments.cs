// Comment tokens (C# source and VB target), trailing-comment splitting and commenting a line out.
internal static class Comments
{
    // The VB (target) line-comment token.
    internal const string VBCommentToken = "'";

    // The C# (source) line-comment token.
    internal const string CSharpCommentToken = "//";

    internal const string DocCommentPrefix = "///";

    // Split off a trailing "//" (C#) or "'" (VB) comment found outside literals: line keeps the code
    // (trailing whitespace removed), comment gets the text after the token ("" if none).
    internal static void SplitTrailingComment(ref string line, out string comment)
    {
        int index = CodeText.IndexOfLineComment(line);
        comment = index > -1 ? line.Substring(index + (line[index] == '\'' ? 1 : 2)) : "";
        if (index > -1)
            line = line.Substring(0, index).TrimEnd();
    }

    // The line as a VB comment, keeping its indentation.
    internal static string CommentOut(string line) => CodeText.GetLeadingWhitespace(line) + VBCommentToken + line.TrimStart();

    // A block header line without its "{ ... }" body part.
    internal static string StripBlock(string line)
    {
        int brace = CodeText.IndexOfOutsideLiterals(line, '{', 0);
        return brace > -1 ? line.Substring(0, brace).TrimEnd() : line;
    }

    // a "/* */" comment is still open at the end of the last line StripComment saw
    private static bool inBlockComment;

    internal static void Reset() => inBlockComment = false;

    // Removes the comments of a C# line ("/* */" comments, also spanning lines, and a trailing "//" comment):
    // line keeps the code, comment gets the text of the comments removed.
    internal static void StripComment(ref string line, ref string comment)
    {
        var code = new System.Text.StringBuilder();
        var removed = new System.Text.StringBuilder();
        int i = 0;
        while (i < line.Length)
        {
            if (inBlockComment)
            {
                int close = line.IndexOf("*/", i, System.StringComparison.Ordinal);
                removed.Append(close < 0 ? line.Substring(i) : line.Substring(i, close - i));
                inBlockComment = close < 0;
                i = close < 0 ? line.Length : close + 2;
                continue;
            }
            int open = CodeText.IndexOfOutsideLiterals(line, "/*", i, true);
            string rest = open < 0 ? line.Substring(i) : line.Substring(i, open - i);
            string trailing;
            SplitTrailingComment(ref rest, out trailing);
            code.Append(rest);
            if (trailing.Length > 0 || open < 0)
            {
                removed.Append(trailing);
                break;
            }
            inBlockComment = true;
            i = open + 2;
        }
        line = code.ToString().Trim();
        comment = removed.ToString().Trim();
    }
}
