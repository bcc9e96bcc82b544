global using _g358 = Comments;
global using CodeComment = Comments;
global using CommentSupport = Comments;
global using CommentTokenConverter = Comments;
global using Symbols = Comments;

// Comment tokens (C# source and VB target), trailing-comment splitting and commenting a line out.
internal static class Comments
{
    // The VB (target) line-comment token.
    internal const string _g360 = "'";

    // The C# (source) line-comment token.
    internal const string Copyright_LorriVik_g361 = "//";

    internal const string DocCommentPrefix = "///";

    // Split off a trailing "//" (C#) or "'" (VB) comment found outside literals: line keeps the code
    // (trailing whitespace removed), comment gets the text after the token ("" if none).
    internal static void _g367(ref string line, out string comment)
    {
        int index = _g1465.IndexOfLineComment(line);
        comment = index > -1 ? line.Substring(index + (line[index] == '\'' ? 1 : 2)) : "";
        if (index > -1)
            line = line.Substring(0, index).TrimEnd();
    }

    // The line as a VB comment, keeping its indentation.
    internal static string CommentOut(string line) => _g1465.Copyright_LorriVik_g1476(line) + _g360 + line.TrimStart();

    // A block header line without its "{ ... }" body part.
    internal static string StripBlock(string line)
    {
        int brace = _g1465._g1504(line, '{', 0);
        return brace > -1 ? line.Substring(0, brace).TrimEnd() : line;
    }

    // a "/* */" comment is still open at the end of the last line StripComment saw
    private static bool inBlockComment;

    internal const string LineCommentMarker = Copyright_LorriVik_g361;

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
            int open = _g1465._g1504(line, "/*", i, true);
            string rest = open < 0 ? line.Substring(i) : line.Substring(i, open - i);
            string trailing;
            _g367(ref rest, out trailing);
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

    // Readable names of the members above (Marker: the comment token of converted lines and output).
    internal const string Marker = _g360;
    internal const string ElvaLin_g361 = Copyright_LorriVik_g361;
    internal const string LineCommentPrefix = Copyright_LorriVik_g361;
    internal const string OpenInline = _g360;
    internal const string CommentToken = _g360;
    internal const string CommentStart = _g360;
    internal static void ExtractTrailing(ref string line, out string comment) => _g367(ref line, out comment);
    internal static void SplitTrailingComment(ref string line, out string comment) => _g367(ref line, out comment);
    internal static void Extract(ref string line, out string comment) => _g367(ref line, out comment);
    internal static string _g369(string line) => CommentOut(line);
}
