// Formatting of generated code: the indent unit and temporary variable names.
internal static partial class CodeFormatting
{
    // One indentation level of the generated code.
    internal const string IndentString = "\t";

    private static int tempNameCount;

    // A new temporary variable name per get: tempVar, tempVar2, tempVar3...
    internal static string NextTempName
    {
        get
        {
            tempNameCount++;
            return tempNameCount == 1 ? "tempVar" : "tempVar" + tempNameCount;
        }
    }

    // Temporary variable names start again (per method).
    internal static void ResetTempNames() => tempNameCount = 0;
}
