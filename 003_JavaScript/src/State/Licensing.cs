// The edition. There is no registration in this code base: it always runs as the Free Edition,
// whose limit (AppCore.FreeEditionLineLimit) is in force for every converted file.
internal static class Licensing
{
    internal const bool IsFreeEdition = true;

    // the Free Edition limits conversions; it never blocks them
    internal const bool IsConversionBlocked = false;

    // the Free Edition notice is still to be shown once after a conversion
    internal static bool ShowFreeEditionNag = true;

    internal static string FreeEditionMessage = "";

    internal static string FreeEditionNagText => "You are using the Free Edition of " + AppCore.CurrentProductName + ". The Free Edition converts up to " +
        AppCore.FreeEditionLineLimit + " lines of code per converted file (a snippet, or each file of a project or folder); a longer file is converted up to that limit.";

    // the message for a snippet longer than the Free Edition converts
    internal static void UpdateFreeEditionMessage()
    {
        FreeEditionMessage = "The Free Edition of " + AppCore.CurrentProductName + " converts up to " + AppCore.FreeEditionLineLimit +
            " lines of code per converted file: only the first " + AppCore.FreeEditionLineLimit + " lines of this code are converted.";
    }

    // a sample that only the licensed editions convert was tried: the notice is shown again
    internal static void RegisterLicensedOnlySample()
    {
        ShowFreeEditionNag = true;
    }
}
