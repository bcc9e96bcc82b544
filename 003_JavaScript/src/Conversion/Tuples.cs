using System.Collections.Generic;
using System.Text;

/// <summary>
/// Tuple deconstruction, which VB has no syntax for.
/// </summary>
internal static class Tuples
{
    /// <summary>
    /// `var (a, b) = t` / `(x, y) = t` become a temporary tuple and one declaration or assignment per element
    /// (the line then holds several VB lines).
    /// </summary>
    public static void ConvertDeconstruction(ref string line)
    {
        string indent = CodeText.GetLeadingWhitespace(line);
        string statement = line.Trim();
        bool declares = statement.StartsWith("var (", System.StringComparison.Ordinal) || statement.StartsWith("Dim (", System.StringComparison.Ordinal);
        int open = statement.IndexOf('(');
        if (open == -1 || !declares && open != 0)
            return;
        int close = Brackets.FindClosingBracket(statement, open);
        if (close == -1 || CodeText.NextNonWhitespaceChar(statement, close + 1) != '=' || statement.IndexOf("==", close, System.StringComparison.Ordinal) > -1)
            return;
        List<string> targets = CodeText.SplitAtTopLevel(statement.Substring(open + 1, close - open - 1), ',');
        string value = statement.Substring(statement.IndexOf('=', close) + 1).Trim();
        var result = new StringBuilder(indent + "Dim tempTuple = " + value);
        for (int index = 0; index < targets.Count; index++)
        {
            string target = targets[index].Trim();
            if (target == "_" || target == CSharpToVbConverter.UnderscorePlaceholder)
                continue;
            string element = "tempTuple.Item" + (index + 1);
            if (declares || target.IndexOf(' ') > -1)
                result.Append("\r\n" + indent + "Dim " + IdentifierHelper.ParseIdentifierBefore(target, -1) + " = " + element);
            else
                result.Append("\r\n" + indent + target + " = " + element);
        }
        line = result.ToString();
    }
}
