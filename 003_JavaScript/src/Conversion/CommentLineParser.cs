// Final pass: comment lines. In XML documentation the C# keywords named by langword become VB keywords.
internal static class CommentLineParser
{
    public static void Process(ref string code, ref string lineComment)
    {
        ConvertLangwords(ref code);
        ConvertLangwords(ref lineComment);
    }

    private static void ConvertLangwords(ref string comment)
    {
        if (comment.IndexOf("langword=", System.StringComparison.Ordinal) == -1)
            return;

        comment = comment.Replace("langword=\"null\"", "langword=\"Nothing\"").Replace("langword=\"true\"", "langword=\"True\"").Replace("langword=\"false\"", "langword=\"False\"");
    }
}
