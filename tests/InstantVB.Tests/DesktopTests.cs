using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using System.Linq;
using Xunit;

public class DesktopTests
{
    [AvaloniaFact]
    public void MainWindowOpensWithItsTabsAndSamplesMenu()
    {
        var window = new Dorbevo.MainWindow();
        window.Show();

        Assert.True(window.IsVisible);
        var tabs = window.FindControl<TabControl>("tabMain");
        Assert.Equal(new[] { "Snippet", "Project" }, tabs.Items.Cast<TabItem>().Select(tab => (string)tab.Header));
        var samples = window.FindControl<MenuItem>("mnuSamples");
        Assert.Equal(20, samples.Items.Count);
        Assert.Contains(samples.Items.Cast<MenuItem>(), item => (string)item.Header == "Try-Catch-Finally");
    }
}
