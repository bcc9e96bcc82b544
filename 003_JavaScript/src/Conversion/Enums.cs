/// <summary>
/// Enum declarations.
/// </summary>
internal static class Enums
{
    private static readonly string[,] Modifiers =
    {
        { "protected internal", "Protected Friend" }, { "private protected", "Private Protected" }, { "public", "Public" },
        { "internal", "Friend" }, { "protected", "Protected" }, { "private", "Private" }, { "new", "Shadows" }
    };

    /// <summary>
    /// `public enum E : byte` becomes `Public Enum E As Byte`.
    /// </summary>
    public static void ConvertHeader(ref string line)
    {
        for (int index = 0; index < Modifiers.GetLength(0); index++)
        {
            if (CodeText.IndexOfOutsideLiterals(line, Modifiers[index, 0] + " ", 0, true) > -1)
                line = CodeText.ReplaceWordOutsideLiterals(line, Modifiers[index, 0] + " ", Modifiers[index, 1] + " ", false, true);
        }
        line = CodeText.ReplaceWordOutsideLiterals(line, "enum", "Enum", false, true);
        int colon = CodeText.IndexOfOutsideLiterals(line, ":", 0, true);
        if (colon > -1)
        {
            string baseType = line.Substring(colon + 1).Trim();
            line = line.Substring(0, colon).TrimEnd() + " As " + PostConversionAction.ToVBTypeName(baseType);
        }
    }
}
