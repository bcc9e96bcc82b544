using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using System;
using System.IO;
using System.Linq;
using Xunit;
using static UiDriver;

// The Snippet tab as a user drives it: fSnippetConversion's flow joined to the main window.
public class SnippetTests
{
    private static Dorbevo.MainWindow OpenMainWindow()
    {
        var window = new Dorbevo.MainWindow();
        window.Show();
        return window;
    }

    [AvaloniaFact]
    public void ConvertPutsTheVBOfTypedCSharpInTheOutputBox()
    {
        var window = OpenMainWindow();
        window.SourceCode = "void Count()\n{\n\tint total = 0;\n\ttotal++;\n}";

        Click(window, "cmdConvertSnippet");
        RunUntil(() => window.OutputCode.Length > 0);

        Assert.Equal(new[] { "Private Sub Count()", "\tDim total As Integer = 0", "\ttotal += 1", "End Sub" }, Lines(window.OutputCode));
        CloseOwnedWindows(window);
    }

    [AvaloniaFact]
    public void ConvertWithAnEmptySourceShowsTheMessageAndConvertsNothing()
    {
        var window = OpenMainWindow();
        window.SourceCode = "  ";
        window.OutputCode = "earlier output";

        Click(window, "cmdConvertSnippet");
        RunUntil(() => window.OwnedWindows.Count == 1);

        var message = window.OwnedWindows[0].GetVisualDescendants().OfType<TextBlock>().Select(text => text.Text);
        Assert.Contains("Enter some C# code to convert.", message);
        Assert.Equal("earlier output", window.OutputCode);
        CloseOwnedWindows(window);
    }

    [AvaloniaFact]
    public void CodeLongerThanTheFreeEditionLimitIsAnnouncedAndConvertedUpToTheLimit()
    {
        var window = OpenMainWindow();
        window.SourceCode = string.Join("\n", Enumerable.Range(1, 120).Select(number => "int x" + number + " = " + number + ";"));

        Click(window, "cmdConvertSnippet");
        RunUntil(() => window.OwnedWindows.Count == 1 && window.OwnedWindows[0] is not Dorbevo.winWait);
        var message = window.OwnedWindows[0].GetVisualDescendants().OfType<TextBlock>().Select(text => text.Text);
        Assert.Contains(message, text => text.StartsWith("The Free Edition of Instant VB converts up to 100 lines", StringComparison.Ordinal));
        CloseOwnedWindows(window);
        RunUntil(() => window.OutputCode.Length > 0);

        Assert.Contains("Dim x100 As Integer = 100", window.OutputCode);
        Assert.DoesNotContain("x120", window.OutputCode);
        CloseOwnedWindows(window);
    }

    [AvaloniaFact]
    public void ASampleFromTheMenuFillsBothBoxes()
    {
        var window = OpenMainWindow();
        var samplesMenu = window.FindControl<MenuItem>("mnuSamples");
        var whileLoops = samplesMenu.Items.Cast<MenuItem>().Single(item => (string)item.Header == "While Loops");

        whileLoops.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
        RunUntil(() => window.OutputCode.Length > 0);

        Samples.GetSourceAndTarget(Sample.WhileLoops, out string source, out string target);
        Assert.Equal(source, window.SourceCode);
        Assert.Equal(Lines(target), Lines(window.OutputCode));
        CloseOwnedWindows(window);
    }

    [AvaloniaFact]
    public void SaveWritesTheOutputWithCrlfLineBreaks()
    {
        var window = OpenMainWindow();
        window.SourceCode = "int x = 1;\nint y = 2;";
        Click(window, "cmdConvertSnippet");
        RunUntil(() => window.OutputCode.Length > 0);
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".vb");

        fSnippetConversion.SaveConvertedSnippet(path, window.OutputCode);

        string saved = File.ReadAllText(path);
        File.Delete(path);
        Assert.Equal("Dim x As Integer = 1\r\nDim y As Integer = 2", saved);
        CloseOwnedWindows(window);
    }
}
