/*
 * Hands URLs, folders and programs to the operating system shell so that whatever is registered
 * for them opens them. OpenHomePage and RunApplication let any launch exception reach the caller.
 * The async methods check that the path exists, or catch the failure, and report it through
 * MainWindow.ShowMessage instead.
 */
using Avalonia.Media;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

internal static class fLaunch
{
    // Opens the home page in the default browser.
    public static void OpenHomePage()
    {
        // UseShellExecute lets the shell pick the registered browser for the URL; nothing is
        // caught here, so a launch failure propagates to the caller.
        Process.Start(new ProcessStartInfo(Sites.HomePageUrl) { UseShellExecute = true });
    }

    // Launches an application.
    public static void RunApplication(String fileName)
    {
        using var app = new Process() { StartInfo = { FileName = fileName, UseShellExecute = true, CreateNoWindow = true } };
        app.Start();
        // Blocks the calling thread until the launched program exits; the using then disposes the
        // Process object.
        app.WaitForExit();
    }

    // Launches a URL.
    public static async Task OpenUrl(String url)
    {
        try
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
        catch
        {
            // The bare catch turns any exception from the launch into this one message and
            // discards the exception itself.
            await MainWindow.ShowMessage("A default browser was not found.");
        }
    }

    // Opens a folder.
    public static async Task OpenFolder(String path)
    {
        if (Directory.Exists(path))
        {
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }
        else
        {
            await MainWindow.ShowMessage("The path " + path + " was not found.");
        }
    }

    // Opens the folder containing a file.
    public static async Task OpenFileFolder(String filePath)
    {
        if (File.Exists(filePath))
        {
            var directory = Path.GetDirectoryName(filePath);

            // GetDirectoryName yields null or an empty string for a bare file name such as
            // "a.txt"; Directory.Exists is false for both, so that case ends in the message below.
            if (Directory.Exists(directory))
            {
                Process.Start(new ProcessStartInfo(directory) { UseShellExecute = true });
            }
            else
            {
                await MainWindow.ShowMessage("The path " + directory + " was not found.");
            }
        }
        else
        {
            await MainWindow.ShowMessage("The file " + filePath + " was not found.");
        }
    }
}
