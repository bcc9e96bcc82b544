using Avalonia;
using System;

namespace Dorbevo;

internal static class Program
{
    // Conversion direction, as the dialogs shared with the other Dorbevo converters ask for it: this program converts C# to VB only.
    internal static bool VB_To_Java => false;
    internal static bool VB_To_Rust => false;
    internal static bool VB_To_CPP => false;

    [STAThread]
    public static void Main(string[] args)
    {
        BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);
    }

    public static AppBuilder BuildAvaloniaApp()
    {
        return AppBuilder.Configure<App>().UsePlatformDetect().WithInterFont().LogToTrace();
    }
}
