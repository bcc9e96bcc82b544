// Helpers of the enum and refactoring rewrites of the main pass.
internal static class ConversionMethods
{
    // An enum member name: C#'s "@" keyword escape is dropped (a name that is a reserved word is escaped again
    // by the caller); a member named "Of", a VB keyword, is written "[Of]".
    public static void ReplaceOfKeyword(ref string member)
    {
        string indent = CodeText.GetLeadingWhitespace(member);
        string text = member.TrimStart();
        if (text.StartsWith('@'))
            text = text.Substring(1);

        string name = IdentifierHelper.ParseIdentifierAt(text, 0);
        if (string.Equals(name, "Of", System.StringComparison.OrdinalIgnoreCase))
            text = "[" + name + "]" + text.Substring(name.Length);

        member = indent + text;
    }

    // Replaces the reference line[startIndex..endIndex) (the text "reference") by variableName, for code moved
    // into another scope; endIndex becomes the end of the replacement.
    public static void UpdateWithVariableRefactoring(ref string line, string reference, string variableName, ref int startIndex, ref int endIndex)
    {
        if (!CodeText.StartsWithAtIndex(line, startIndex, reference, false, true))
            return;

        line = StringUtils.ReplaceRange(line, startIndex, endIndex - startIndex, variableName);
        endIndex = startIndex + variableName.Length;
    }
}
