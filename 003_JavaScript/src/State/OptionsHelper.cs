using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

// Persisted user settings: a plain text file in the user's configuration folder
// (ApplicationData/InstantVB/Settings.txt), one key=value per line.
// A value set here is written at once and is read back at the next start.
internal static class OptionsHelper
{
    private static readonly object Sync = new();
    private static Dictionary<string, string> values;

    // folder for all files the program keeps between runs (settings, history, replacements)
    internal static string SettingsFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "InstantVB");

    private static string SettingsFile => Path.Combine(SettingsFolder, "Settings.txt");

    internal static bool GetValue(string key, bool defaultValue)
    {
        string text = GetValue(key, defaultValue ? "true" : "false");
        return text == "true" || (text != "false" && defaultValue);
    }

    internal static void SetValue(string key, bool value) => SetValue(key, value ? "true" : "false");

    internal static string GetValue(string key, string defaultValue)
    {
        lock (Sync)
        {
            return Values.TryGetValue(key, out string value) ? value : defaultValue;
        }
    }

    internal static void SetValue(string key, string value)
    {
        lock (Sync)
        {
            Values[key] = value ?? "";
            StringBuilder text = new();
            foreach (KeyValuePair<string, string> pair in values)
                text.Append(pair.Key).Append('=').Append(Escape(pair.Value)).Append('\n');
            Directory.CreateDirectory(SettingsFolder);
            File.WriteAllText(SettingsFile, text.ToString());
        }
    }

    // forget the values read so far; the next read loads the settings file again
    internal static void Reload()
    {
        lock (Sync)
        {
            values = null;
        }
    }

    private static Dictionary<string, string> Values
    {
        get
        {
            if (values is null)
            {
                values = new Dictionary<string, string>(StringComparer.Ordinal);
                if (File.Exists(SettingsFile))
                {
                    foreach (string line in File.ReadAllLines(SettingsFile))
                    {
                        int equalsIndex = line.IndexOf('=');
                        if (equalsIndex > 0)
                            values[line.Substring(0, equalsIndex)] = Unescape(line.Substring(equalsIndex + 1));
                    }
                }
            }
            return values;
        }
    }

    // values may hold line breaks (e.g. text added to the top of converted files)
    private static string Escape(string value) => value.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n");

    private static string Unescape(string value)
    {
        StringBuilder text = new(value.Length);
        for (int index = 0; index < value.Length; index++)
        {
            if (value[index] == '\\' && index + 1 < value.Length)
            {
                index++;
                text.Append(value[index] == 'r' ? '\r' : value[index] == 'n' ? '\n' : value[index]);
            }
            else
                text.Append(value[index]);
        }
        return text.ToString();
    }
}
