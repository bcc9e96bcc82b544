using Avalonia;
using Avalonia.Headless;
using Xunit;

[assembly: AvaloniaTestApplication(typeof(TestApp))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The desktop program's own App, on Avalonia's headless platform.
public static class TestApp
{
    public static AppBuilder BuildAvaloniaApp()
    {
        return AppBuilder.Configure<Dorbevo.App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
    }
}
