using System;
using System.Collections.Generic;
using System.IO;

// Conversion history (History.txt in the settings folder: one conversion a line, 4 tab-separated fields:
// source, target, date, messages), the projects converted in the current solution run, and stored settings.
internal static class _g2920
{
    private static readonly List<string> convertedProjects = [];

    // a history row ends a run: the projects of a solution are counted together until its row is written
    private static bool runReported;

    private static string HistoryFile => Path.Combine(OptionsHelper.SettingsFolder, "History.txt");

    // history rows, latest first: source location, target location, date converted, messages
    internal static IEnumerable<string[]> _g2993
    {
        get
        {
            List<string[]> rows = [];
            if (File.Exists(HistoryFile))
            {
                foreach (string line in File.ReadAllLines(HistoryFile))
                {
                    string[] fields = line.Split('\t');
                    if (fields.Length == 4)
                        rows.Insert(0, fields);
                }
            }
            return rows;
        }
    }

    // a project conversion starts (for each project of a solution too)
    internal static void Reset()
    {
        if (runReported)
            convertedProjects.Clear();
        runReported = false;
    }

    internal static void ProjectConverted(string targetProjectPath) => convertedProjects.Add(targetProjectPath);

    // add a history row for a converted project or solution
    internal static void _g2990(string sourcePath, string targetPath, int lineCount, int reusableLineCount, int linesLeft)
    {
        string messages = lineCount + " lines converted: " + reusableLineCount + " complete, " + linesLeft + " with TODO tasks";
        if (convertedProjects.Count > 0)
            messages += " (" + convertedProjects.Count + (convertedProjects.Count == 1 ? " project)" : " projects)");
        Directory.CreateDirectory(OptionsHelper.SettingsFolder);
        File.AppendAllText(HistoryFile, string.Join('\t', sourcePath, targetPath, DateTime.Now.ToString("g"), messages) + Environment.NewLine);
        runReported = true;
    }

    internal static void SolutionConverted(string sourcePath, string targetPath, int lineCount, int reusableLineCount, int linesLeft) => _g2990(sourcePath, targetPath, lineCount, reusableLineCount, linesLeft);

    // assembly path the user located for a reference of the project ("" if none); stored with _g1672 under this key
    internal static string Copyright_LorriVik_g2971(string projectFolder, string projectName) => _g1668(ResolvedAssemblyKey(projectFolder, projectName), "");

    internal static void SetResolvedAssembly(string projectFolder, string projectName, string assemblyPath) => _g1672(ResolvedAssemblyKey(projectFolder, projectName), assemblyPath);

    private static string ResolvedAssemblyKey(string projectFolder, string projectName) => "resolved_assembly:" + Path.Combine(projectFolder, projectName);

    internal static string _g1668(string key, string defaultValue) => OptionsHelper.GetValue(key, defaultValue);

    internal static void _g1672(string key, string value) => OptionsHelper.SetValue(key, value);
}
