// State of the running conversion: the line being converted, the kind of conversion and the edition.
internal static class ConversionState
{
    // the C# line as it was read, before any conversion step
    internal static string OriginalLine = "";

    // the line as converted so far
    internal static string CurrentLine = "";

    // Edition flags: Licensing's
    internal static bool _g23 => Licensing.IsFreeEdition;
    internal static bool IsDemo => Licensing.IsFreeEdition;
    internal static bool Copyright_LorriVik_g26 => Licensing.IsConversionBlocked;

    // a snippet is converted (not a file of a project)
    internal static bool IsSnippet;

    internal static bool _g28 { get => Licensing.ShowFreeEditionNag; set => Licensing.ShowFreeEditionNag = value; }
    internal static bool ShowFreeEditionLimitNag { get => Licensing.ShowFreeEditionNag; set => Licensing.ShowFreeEditionNag = value; }

    internal static bool IsConverting;
    internal static bool IsConvertAttempted;

    // the whole input is converted (the final pass then adds the Option lines); false for a fragment
    internal static bool IsFullConversion = true;

    // the VB code and line the final pass is working on
    internal static string VBCode = "";
    internal static string VBLine = "";
}

