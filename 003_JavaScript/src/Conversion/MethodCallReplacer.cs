// Final pass: replaces calls of a qualified method by a VB function, e.g. Convert.ToInt32(x) -> CInt(x).
internal static class MethodCallReplacer
{
    // Replaces each call "qualifiedName(arguments)" having argumentCount arguments by "replacement(arguments)".
    // A match must not be part of a longer name (no identifier character or '.' just before it).
    public static void ReplaceMethodName(ref string code, string qualifiedName, string replacement, int argumentCount)
    {
        if (code.IndexOf(qualifiedName, System.StringComparison.Ordinal) == -1)
            return;

        int index = -1;
        while ((index = CodeText.IndexOfOutsideLiterals(code, qualifiedName + "(", index + 1)) > -1)
        {
            if (AppCore.CancelRequested)
                return;

            if (index > 0 && (IdentifierHelper.IsIdentifierCharacter(code[index - 1]) || code[index - 1] == '.'))
                continue;

            int openIndex = index + qualifiedName.Length;
            int closeIndex = Brackets.FindClosingBracket(code, openIndex);
            if (closeIndex == -1)
                continue;

            string arguments = Brackets.GetContents(code, openIndex, closeIndex);
            int count = arguments.Length == 0 ? 0 : CodeText.SplitAtTopLevel(arguments, ',').Count;
            if (count == argumentCount)
                code = StringUtils.ReplaceRange(code, index, qualifiedName.Length, replacement);
        }
    }
}
