using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;
using System;
using System.Linq;
using System.Threading;
using Xunit;

// Driving the desktop program's windows as a user does, on the headless platform.
internal static class UiDriver
{
    internal static void RunUntil(Func<bool> condition)
    {
        var until = DateTime.Now.AddSeconds(30);
        while (!condition() && DateTime.Now < until)
        {
            Dispatcher.UIThread.RunJobs();
            Thread.Sleep(10);
        }
        Assert.True(condition());
    }

    // A headless test that ends with a dialog open does not finish: close them all (a message box is owned by its dialog).
    internal static void CloseOwnedWindows(Window owner)
    {
        foreach (var window in owner.OwnedWindows.ToList())
        {
            CloseOwnedWindows(window);
            window.Close();
        }
        Dispatcher.UIThread.RunJobs();
    }

    internal static void Click(Window window, string buttonName)
    {
        window.FindControl<Button>(buttonName).RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        Dispatcher.UIThread.RunJobs();
    }

    // The VB that the converter writes for C# code converted as a snippet, as lines.
    internal static string[] Converted(string source)
    {
        var conversion = new ConvertCode(source, false, "");
        conversion.Run();
        return Lines(conversion.ConvertedCode);
    }

    // Code as lines, whatever its line breaks.
    internal static string[] Lines(string code)
    {
        return code.Replace("\r\n", "\n").Replace('\r', '\n').TrimEnd().Split('\n');
    }
}
