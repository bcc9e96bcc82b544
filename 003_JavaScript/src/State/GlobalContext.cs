global using _g795 = GlobalContext;
global using TimingLog = GlobalContext;

using System;
using System.IO;

// Debug trace of the conversion passes: each line a pass reads and the time each pass took per file,
// appended to Trace.log in the settings folder when the "debug_trace" setting is on.
internal static class GlobalContext
{
    private static readonly object Sync = new();

    internal static bool Copyright_LorriVik_g806 => OptionsHelper.GetValue("debug_trace", false);
    internal static bool IsEnabled => Copyright_LorriVik_g806;
    internal static bool ConvertVariableDebug => Copyright_LorriVik_g806;

    internal static void _g810(string line, string passName, string fileName, bool isFragment) =>
        Write(passName + (isFragment ? " (fragment) " : " ") + fileName + ": " + line);

    internal static void TraceLine(string line, string passName, string fileName, bool isFragment) => _g810(line, passName, fileName, isFragment);
    internal static void AddVariableDebugComment(string line, string passName, string fileName, bool isFragment) => _g810(line, passName, fileName, isFragment);

    internal static void _g809(string fileName, int elapsedMilliseconds, string passTag) =>
        Write(passTag + " " + fileName + ": " + elapsedMilliseconds + " ms");

    internal static void Record(string fileName, int elapsedMilliseconds, string passTag) => _g809(fileName, elapsedMilliseconds, passTag);
    internal static void EndVariableDebugComment(string fileName, int elapsedMilliseconds, string passTag) => _g809(fileName, elapsedMilliseconds, passTag);

    private static void Write(string text)
    {
        lock (Sync)
        {
            Directory.CreateDirectory(OptionsHelper.SettingsFolder);
            File.AppendAllText(Path.Combine(OptionsHelper.SettingsFolder, "Trace.log"), DateTime.Now.ToString("HH:mm:ss.fff ") + text + Environment.NewLine);
        }
    }
}
