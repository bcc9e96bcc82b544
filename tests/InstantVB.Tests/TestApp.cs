using Avalonia;
using Avalonia.Headless;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: AvaloniaTestApplication(typeof(TestApp))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The desktop program's own App, on Avalonia's headless platform.
public static class TestApp
{
    // The program keeps its settings and history in the user's configuration folder (XDG_CONFIG_HOME on Linux):
    // the tests get an empty one of their own.
    [ModuleInitializer]
    internal static void UseOwnSettingsFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "ivb-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
    }

    public static AppBuilder BuildAvaloniaApp()
    {
        return AppBuilder.Configure<Dorbevo.App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
    }
}
