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
        while ((index = _g1465._g1504(code, qualifiedName + "(", index + 1)) > -1)
        {
            if (AppCore._g55)
                return;

            if (index > 0 && (_g947._g949(code[index - 1]) || code[index - 1] == '.'))
                continue;

            int openIndex = index + qualifiedName.Length;
            int closeIndex = _g327._g332(code, openIndex);
            if (closeIndex == -1)
                continue;

            string arguments = _g327._g329(code, openIndex, closeIndex);
            int count = arguments.Length == 0 ? 0 : _g1465.Copyright_LorriVik_g1501(arguments, ',').Count;
            if (count == argumentCount)
                code = _g1432._g1437(code, index, qualifiedName.Length, replacement);
        }
    }
}
