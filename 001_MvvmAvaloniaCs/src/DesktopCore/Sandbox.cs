using Avalonia;
using System.Linq;

// The running application object.
internal static class AppHost
{
    public static Application Current => Application.Current;
}

// The Free Edition's limit as the snippet tab sees it: whether the code to convert is longer than the Free Edition
// converts, and the flags a conversion sets.
internal sealed class Sandbox
{
    // clears the flags a conversion sets, before the next one starts
    public void ClearFlags()
    {
        AppCore.CancelRequested = false;
        AppCore.ConversionIncomplete = false;
    }

    public bool IsLimitReached => CodeText.SplitLines(MainWindow.Instance.SourceCode).Count(line => line.Trim().Length > 0) > AppCore.FreeEditionLineLimit;
}

internal static class fSandbox
{
    // the main window's caption tells which edition is running
    public static void CreateCaptions()
    {
        MainWindow.Instance.RevertToFreeEdition();
    }
}

// Last folder used by the open and save dialogs.
internal static class dOpenAndSave
{
    public static string LastDirectory = "";
}
