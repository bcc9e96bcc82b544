// Final pass: VB compares with "=", so a C# "==" left in the converted line (e.g. next to a string literal) becomes "=".
internal static class StringLiteralParser
{
    public static void ReplaceIsEqual(ref string code)
    {
        if (code.IndexOf("==", System.StringComparison.Ordinal) > -1)
            code = CodeText.ReplaceWordOutsideLiterals(code, "==", "=", true, true);
    }
}
