// Final pass: C# alias-qualified names. "global::X" becomes "Global.X" (VB's global namespace), other
// "alias::X" become "alias.X" (an Imports alias is used with a dot in VB).
internal static class AliasProcessor
{
    public static void ProcessAlias(ref string code)
    {
        if (code.IndexOf("::", System.StringComparison.Ordinal) == -1)
            return;

        code = CodeText.ReplaceWordOutsideLiterals(code, "global::", "Global.", true, true);
        code = CodeText.ReplaceWordOutsideLiterals(code, "::", ".", true, true);
    }
}
