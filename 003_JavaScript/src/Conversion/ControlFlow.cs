using System;

/// <summary>
/// Recognises the control statements that the line converter writes itself.
/// </summary>
internal static class ControlFlow
{
    public static bool IsIf(string line) => StartsWithKeyword(line.TrimStart(), CSharpKeywords.If);

    public static bool IsElseIf(string line)
    {
        string trimmed = line.TrimStart();
        return StartsWithKeyword(trimmed, CSharpKeywords.Else) && StartsWithKeyword(trimmed.Substring(CSharpKeywords.Else.Length).TrimStart(), CSharpKeywords.If);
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
        isWhileLoop = StartsWithKeyword(trimmed, CSharpKeywords.While);
        isDoWhileEnd = trimmed.StartsWith('}') && StartsWithKeyword(trimmed.Substring(1).TrimStart(), CSharpKeywords.While);
        return isWhileLoop || isDoWhileEnd;
    }

    /// <summary>
    /// The braces of a block and the statements written on one line get lines of their own ("class A {", "} else {",
    /// "if (a) return b;", "a(); b();", "case 1: a(); break;", "int Get() { return x; }", "enum E { A, B }"): line becomes
    /// the laid-out lines and split is set. Initializer braces and the accessors of an auto-property stay on their line;
    /// a block brace at the line end goes on a line of its own also inside brackets ("Foo(x => {").
    /// </summary>
    public static void SplitBraces(ref string line, out bool split)
    {
        string text = line.TrimEnd();
        string indent = CodeText.GetLeadingWhitespace(line);
        string laidOut = text.EndsWith('{') && text.Trim().Length > 1 && StatementLayout.IsBlockHeader(text.Substring(0, text.Length - 1).Trim(), "{") // a property's accessors follow on the next lines
            ? text.Substring(0, text.Length - 1).TrimEnd() + "\r\n" + indent + "{"
            : StatementLayout.LayOutStatements(line, out _, true, false, indent, true);
        split = laidOut.IndexOf('\n') > -1;
        if (split)
            line = laidOut;
    }

    private static bool StartsWithKeyword(string text, string keyword)
    {
        if (!text.StartsWith(keyword, StringComparison.Ordinal))
            return false;
        string rest = text.Substring(keyword.Length);
        if (rest.Length == 0 || !char.IsWhiteSpace(rest[0]) && rest[0] != '(')
            return false;
        return keyword == CSharpKeywords.Else || rest.TrimStart().StartsWith('(');
    }
}
