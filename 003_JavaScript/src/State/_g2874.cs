using System;

// Status texts shown after or instead of a conversion.
internal static class _g2874
{
    internal static string _g2875 => "Conversion is not available in this edition of " + AppCore.CurrentProductName + ".";
    internal static string Copyright_LorriVik_g2876 => "The conversion was cancelled.";

    internal static string _g2877(int startTickCount, int convertedFileCount)
    {
        double seconds = (Environment.TickCount - startTickCount) / 1000.0;
        return "The conversion is complete: " + convertedFileCount + (convertedFileCount == 1 ? " file" : " files") + " converted in " + seconds.ToString("0.0") + " seconds.";
    }

    internal static string _g2878 => "The conversion is incomplete: the " + AppCore.CurrentProductName + " Free Edition converts at most " + AppCore.FreeEditionLineLimit + " lines per file.";
    internal static string ConversionInProgress => "A conversion is already in progress.";

    internal static string AbortedMessage => Copyright_LorriVik_g2876;
    internal static string ConversionCancelled => Copyright_LorriVik_g2876;
    internal static string IncompleteMessage => _g2878;
    internal static string CompletedMessage(int startTickCount, int convertedFileCount) => _g2877(startTickCount, convertedFileCount);
}
