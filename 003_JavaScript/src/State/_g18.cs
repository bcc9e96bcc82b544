global using LineInfo = _g18;
global using CurrentLine = _g18;
global using ConversionState = _g18;
global using SpecialIfOperatorsContext = _g18;
global using LineState = LineFlags;

// State of the running conversion: the line being converted, the kind of conversion and the edition.
internal static class _g18
{
    // the C# line as it was read, before any conversion step
    internal static string _g20 = "";
    internal static string OriginalLine { get => _g20; set => _g20 = value; }
    internal static string Original { get => _g20; set => _g20 = value; }

    // the line as converted so far
    internal static string Copyright_LorriVik_g21 = "";
    internal static string CurrentLine { get => Copyright_LorriVik_g21; set => Copyright_LorriVik_g21 = value; }
    internal static string Text { get => Copyright_LorriVik_g21; set => Copyright_LorriVik_g21 = value; }

    // Edition flags: Licensing's
    internal static bool _g23 => Licensing.IsFreeEdition;
    internal static bool IsDemo => Licensing.IsFreeEdition;
    internal static bool Copyright_LorriVik_g26 => Licensing.IsConversionBlocked;

    // a snippet is converted (not a file of a project)
    internal static bool _g27;
    internal static bool IsSnippet { get => _g27; set => _g27 = value; }
    internal static bool IsSnippetConversion { get => _g27; set => _g27 = value; }

    internal static bool _g28 { get => Licensing.ShowFreeEditionNag; set => Licensing.ShowFreeEditionNag = value; }
    internal static bool ShowFreeEditionLimitNag { get => Licensing.ShowFreeEditionNag; set => Licensing.ShowFreeEditionNag = value; }

    internal static bool IsConverting;
    internal static bool IsConvertAttempted;

    // the whole input is converted (the final pass then adds the Option lines); false for a fragment
    internal static bool IsFullConversion = true;

    // the VB code and line the final pass is working on
    internal static string CSCode = "";
    internal static string CSLine = "";
}

// Per-line state reset at the start of each line.
internal static class LineFlags
{
    // notes queued by an earlier pass must not be written above this line
    internal static void Reset() => _g1041._g1055();
}
