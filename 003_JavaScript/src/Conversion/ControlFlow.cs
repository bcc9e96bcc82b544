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
