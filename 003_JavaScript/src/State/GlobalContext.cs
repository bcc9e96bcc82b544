using System;
using System.IO;

// Debug trace of the conversion passes: each line a pass reads and the time each pass took per file,
// appended to Trace.log in the settings folder when the "debug_trace" setting is on.
internal static class GlobalContext
{
    private static readonly object Sync = new();

    internal static bool IsEnabled => OptionsHelper.GetValue("debug_trace", false);

    internal static void TraceLine(string line, string passName, string fileName, bool isFragment) =>
        Write(passName + (isFragment ? " (fragment) " : " ") + fileName + ": " + line);

    internal static void RecordTiming(string fileName, int elapsedMilliseconds, string passTag) =>
        Write(passTag + " " + fileName + ": " + elapsedMilliseconds + " ms");

    private static void Write(string text)
    {
        lock (Sync)
        {
            Directory.CreateDirectory(OptionsHelper.SettingsFolder);
            File.AppendAllText(Path.Combine(OptionsHelper.SettingsFolder, "Trace.log"), DateTime.Now.ToString("HH:mm:ss.fff ") + text + Environment.NewLine);
        }
    }
}
