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
            if (_g1465._g1504(line, Modifiers[index, 0] + " ", 0, true) > -1)
                line = _g1465._g1498(line, Modifiers[index, 0] + " ", Modifiers[index, 1] + " ", false, true);
        }
        line = _g1465._g1500(line, "enum", "Enum", false, true);
        int colon = _g1465._g1504(line, ":", 0, true);
        if (colon > -1)
        {
            string baseType = line.Substring(colon + 1).Trim();
            line = line.Substring(0, colon).TrimEnd() + " As " + _g2108._g2123(baseType);
        }
    }
}
