internal static class LineMarkers
{
    // Prefix of a line whose conversion is pending.
    internal const string Pending = "DorbevoTempPending_";
}

internal static class ConstantPrefix
{
    // Prefix of temporary loop flag variables (removed from the final output).
    internal const string LoopFlag = "DorbevoTempFlag_";
}

internal static class CharacterSets
{
    internal const string HexDigits = "0123456789abcdefABCDEF";
}
