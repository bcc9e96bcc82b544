using Avalonia;

// The application object as the first-commit code reaches it.
internal static class AppHost
{
    public static Application Current => Application.Current;
}

// The Free Edition's per-conversion state: whether the last conversion stopped at the Free Edition limit.
internal sealed class Sandbox
{
    // clears the flags a conversion sets, before the next one starts
    public void ClearFlags()
    {
        AppCore.IsConversionCancelled = false;
    }

    public bool IsLimitReached => AppCore.ConversionIncomplete;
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
