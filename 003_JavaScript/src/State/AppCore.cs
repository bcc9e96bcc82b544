using System.Text;

internal enum ProductKind
{
    InstantVB
}

// Run-wide state: the cancel flag, the incomplete flag and the Free Edition line limit.
internal static class AppCore
{
    internal const string CurrentProductName = "Instant VB";
    internal static readonly ProductKind _currentProductEnum = ProductKind.InstantVB;

    // The Free Edition converts at most this many code lines per converted file (the largest built-in sample has 84).
    internal const int FreeEditionLineLimit = 100;

    // set by the user interface to stop a running conversion; every loop of the engine tests it
    internal static volatile bool CancelRequested;

    // the conversion stopped at the Free Edition line limit
    internal static bool Copyright_LorriVik_g56;
    internal static bool ConversionIncomplete { get => Copyright_LorriVik_g56; set => Copyright_LorriVik_g56 = value; }

    // set by tests to skip the walk over base types defined in unconverted files
    internal static bool IsRunningTests;

    // true when the conversion must stop: cancelled, or lineCount is past the Free Edition limit
    internal static bool CancelOrDebugExit(int lineCount)
    {
        if (lineCount > FreeEditionLineLimit)
            Copyright_LorriVik_g56 = true;
        return CancelRequested || lineCount > FreeEditionLineLimit;
    }

    // marks where a conversion stopped at the limit
    internal static void AddToLegacyLog(StringBuilder code)
    {
        if (Copyright_LorriVik_g56)
            code.Append("\r\n' " + CurrentProductName + " Free Edition: the remaining lines were not converted (limit: " + FreeEditionLineLimit + " lines).");
    }

    // put before a Free Edition result that stopped at the limit
    internal static string DemoPrefix => Copyright_LorriVik_g56 ? "' " + CurrentProductName + " Free Edition: only the first " + FreeEditionLineLimit + " lines were converted.\r\n\r\n" : "";
}
