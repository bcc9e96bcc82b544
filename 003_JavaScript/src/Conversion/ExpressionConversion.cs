// C# "is" patterns and enum member values (main pass, see CSharpToVbConverter.ConvertIsOperators / ConvertEnumMemberLine).
internal static class ExpressionConversion
{
    // "x is not T" -> "x is @not T": the "not" of a negated pattern is marked so that it is not taken for an operand.
    public static void NormalizeIsOperators(ref string line)
    {
        if (CodeText.IndexOfWordOutsideLiterals(line, "is not", 0, true) > -1)
            line = CodeText.ReplaceWordOutsideLiterals(line, "is not", "is @not", true, true);
    }

    // Patterns that are not types: "x is null" -> "x Is Nothing" ("IsNot" when negated), constant patterns
    // "x is 5" -> "x = 5" ("<>"), relational patterns "x is > 5" -> "x > 5". True if the pattern was converted.
    public static bool ConvertPatternIs(ref string line, int isIndex, string pattern, bool isNot)
    {
        pattern = pattern.Trim();
        string replacement;
        if (pattern == "null" || pattern == "Nothing")
            replacement = (isNot ? "IsNot " : "Is ") + "Nothing";
        else if (!isNot && pattern.Length > 1 && "<>".IndexOf(pattern[0]) > -1 && CodeText.IndexOfWordOutsideLiterals(pattern, "and", 0, true) == -1 && CodeText.IndexOfWordOutsideLiterals(pattern, "or", 0, true) == -1)
            replacement = pattern;
        else if (IsConstant(pattern))
            replacement = (isNot ? "<> " : "= ") + pattern;
        else
            return false;

        int patternIndex = line.IndexOf(pattern, isIndex + "is".Length, System.StringComparison.Ordinal);
        if (patternIndex == -1)
            return false;

        line = line.Substring(0, isIndex) + replacement + line.Substring(patternIndex + pattern.Length);
        return true;
    }

    private static bool IsConstant(string pattern)
    {
        char first = pattern[0];
        return char.IsDigit(first) || first == '-' && pattern.Length > 1 && char.IsDigit(pattern[1]) || first == '"' || first == '\'' || pattern == "true" || pattern == "false" || pattern == "True" || pattern == "False";
    }

    // An enum member value: "unchecked(...)" is dropped and C# casts become VB conversions; castAdded tells the
    // caller that a conversion function now wraps the value (then no type suffix is added to a hex literal).
    public static void ConvertEnumValue(ref string line, out bool castAdded)
    {
        castAdded = false;
        int equalsIndex = CodeText.IndexOfOutsideLiterals(line, '=', 0);
        if (equalsIndex == -1)
            return;

        int uncheckedIndex = CodeText.IndexOfWordOutsideLiterals(line, "unchecked", equalsIndex, true);
        if (uncheckedIndex > -1 && CodeText.NextNonWhitespaceChar(line, uncheckedIndex + "unchecked".Length) == '(')
        {
            int openIndex = line.IndexOf('(', uncheckedIndex);
            int closeIndex = Brackets.FindClosingBracket(line, openIndex);
            if (closeIndex > -1)
                line = line.Substring(0, uncheckedIndex) + line.Substring(openIndex + 1, closeIndex - openIndex - 1) + line.Substring(closeIndex + 1);
        }

        string original = line;
        InstantVBLogic.CastConversion.ConvertCasts(ref line, true);
        castAdded = line != original;
    }
}
