/// <summary>
/// The first rewrite of a raw C# line, and the C# operators that remain in lines of any kind.
/// </summary>
internal static class LineRewriter
{
    private static readonly string[,] Keywords =
    {
        { "this", "Me" }, { "null", "Nothing" }, { "base", "MyBase" }, { "true", "True" }, { "false", "False" }, { "return", "Return" }
    };

    private static readonly string[,] Operators =
    {
        { "&&", "AndAlso" }, { "||", "OrElse" }, { "!=", "<>" }, { "==", "=" }
    };

    /// <summary>
    /// Directives, doc comments and comment lines get their VB form; this/null/base/true/false/return become VB keywords;
    /// the contextual keywords `not` (pattern) and `when` (catch filter) are marked with '@'.
    /// </summary>
    public static void Prepare(ref string line)
    {
        string trimmed = line.TrimStart();
        if (trimmed.StartsWith('#'))
        {
            Adjustments.ConvertPreprocessorDirective(ref line);
            return;
        }
        if (trimmed.StartsWith("///", System.StringComparison.Ordinal))
        {
            Adjustments.ConvertDocComment(ref line);
            return;
        }
        if (trimmed.StartsWith("//", System.StringComparison.Ordinal))
        {
            line = CodeText.GetLeadingWhitespace(line) + Comments.VBCommentToken + trimmed.Substring(2);
            return;
        }
        for (int index = 0; index < Keywords.GetLength(0); index++)
            line = CodeText.ReplaceWordOutsideLiterals(line, Keywords[index, 0], Keywords[index, 1], true, true);
        MarkContextualKeyword(ref line, " is not ", " is @not ");
        MarkContextualKeyword(ref line, " when (", " @when (");
        MarkContextualKeyword(ref line, " when(", " @when(");
    }

    /// <summary>
    /// C# comparison and logical operators to VB (in #If conditions also `!`).
    /// </summary>
    public static void ConvertOperators(ref string line)
    {
        for (int index = 0; index < Operators.GetLength(0); index++)
        {
            line = CodeText.ReplaceWordOutsideLiterals(line, " " + Operators[index, 0] + " ", " " + Operators[index, 1] + " ", true, true);
            line = CodeText.ReplaceWordOutsideLiterals(line, Operators[index, 0], " " + Operators[index, 1] + " ", true, true);
        }
        if (line.TrimStart().StartsWith('#'))
            line = CodeText.ReplaceWordOutsideLiterals(line, "!", "Not ", true, true);
    }

    private static void MarkContextualKeyword(ref string line, string form, string markedForm)
    {
        if (CodeText.IndexOfOutsideLiterals(line, markedForm, 0, true) == -1)
            line = CodeText.ReplaceWordOutsideLiterals(line, form, markedForm, true, true);
    }
}
