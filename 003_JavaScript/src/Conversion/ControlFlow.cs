using System;

/// <summary>
/// Recognises the control statements that the line converter writes itself.
/// </summary>
internal static class ControlFlow
{
    public static bool IsIf(string line) => StartsWithKeyword(line.TrimStart(), _g738.If);

    public static bool IsElseIf(string line)
    {
        string trimmed = line.TrimStart();
        return StartsWithKeyword(trimmed, _g738.Else) && StartsWithKeyword(trimmed.Substring(_g738.Else.Length).TrimStart(), _g738.If);
    }

    /// <summary>
    /// A `for (init; condition; iterator)` loop header (not foreach).
    /// </summary>
    public static bool IsFor(string line) => StartsWithKeyword(line.TrimStart(), "for");

    /// <summary>
    /// `while (c)` starts a loop; `} while (c)` ends a do-while loop.
    /// </summary>
    public static bool IsWhile(string line, out bool isWhileLoop, out bool isDoWhileEnd)
    {
        string trimmed = line.TrimStart();
        isWhileLoop = StartsWithKeyword(trimmed, _g738.While);
        isDoWhileEnd = trimmed.StartsWith('}') && StartsWithKeyword(trimmed.Substring(1).TrimStart(), _g738.While);
        return isWhileLoop || isDoWhileEnd;
    }

    /// <summary>
    /// A block brace at the end of a statement line ("x => {", "if (a) {") goes on a line of its own; so do the braces
    /// and statements of a block written on its header's line ("int Get() { return x; }", "if (a) { b(); } else { c(); }").
    /// </summary>
    public static void SplitBraces(ref string line, System.Collections.Generic.List<string> lines, int lineIndex)
    {
        string text = line.TrimEnd();
        if (text.EndsWith('{') && text.Trim().Length > 1 && _g514.IsBlockHeader(text.Substring(0, text.Length - 1).Trim()))
        {
            line = text.Substring(0, text.Length - 1).TrimEnd();
            lines.Insert(lineIndex + 1, _g1465.Copyright_LorriVik_g1476(line) + "{");
            return;
        }

        int open = -1;
        while ((open = _g1465._g1504(text, '{', open + 1)) > -1 && _g327._g339(text, open, _g325.Round))
        {
        }
        string header = open > 0 ? text.Substring(0, open).Trim() : "";
        if (header.Length == 0 || !text.EndsWith('}') || !_g514.IsBlockHeader(header) && !IsMemberHeader(header, text.IndexOf('{', open + 1) > -1))
            return;
        line = text.Substring(0, open).TrimEnd();
        lines.InsertRange(lineIndex + 1, _g1465._g1480(_g514._g533(text.Substring(open), out _, false, false, _g1465.Copyright_LorriVik_g1476(line), true)));
    }

    // The header of a method, constructor or operator ("int Get()") or of a property whose accessors have bodies
    // (hasInnerBlock); not a call, object creation or auto-property.
    private static bool IsMemberHeader(string header, bool hasInnerBlock)
    {
        StatementType kind = DeclarationParser.Categorize(header, true, Types.Instance.GetCurrentTypeName(), false, out _);
        return kind is StatementType.StandardMethodHeader or StatementType.ConstructorMethodHeader or StatementType.OperatorMethodHeader
            || kind == StatementType.PropertyMethodHeader && hasInnerBlock;
    }

    private static bool StartsWithKeyword(string text, string keyword)
    {
        if (!text.StartsWith(keyword, StringComparison.Ordinal))
            return false;
        string rest = text.Substring(keyword.Length);
        if (rest.Length == 0 || !char.IsWhiteSpace(rest[0]) && rest[0] != '(')
            return false;
        return keyword == _g738.Else || rest.TrimStart().StartsWith('(');
    }
}
