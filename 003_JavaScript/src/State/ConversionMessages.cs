using System;

// Status texts shown after or instead of a conversion.
internal static class ConversionMessages
{
    internal static string NotAvailableMessage => "Conversion is not available in this edition of " + AppCore.CurrentProductName + ".";
    internal static string CancelledMessage => "The conversion was cancelled.";

    internal static string CompletedMessage(int startTickCount, int convertedFileCount)
    {
        double seconds = (Environment.TickCount - startTickCount) / 1000.0;
        return "The conversion is complete: " + convertedFileCount + (convertedFileCount == 1 ? " file" : " files") + " converted in " + seconds.ToString("0.0") + " seconds.";
    }

    internal static string IncompleteMessage => "The conversion is incomplete: the " + AppCore.CurrentProductName + " Free Edition converts at most " + AppCore.FreeEditionLineLimit + " lines per file.";
    internal static string ConversionInProgress => "A conversion is already in progress.";
}
