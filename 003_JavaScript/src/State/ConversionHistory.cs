using System;
using System.Collections.Generic;
using System.IO;

// Conversion history (History.txt in the settings folder: one conversion a line, 4 tab-separated fields:
// source, target, date, messages), the projects converted in the current solution run, and stored settings.
internal static class ConversionHistory
{
    private static readonly List<string> convertedProjects = [];

    // a history row ends a run: the projects of a solution are counted together until its row is written
    private static bool runReported;

    private static string HistoryFile => Path.Combine(OptionsHelper.SettingsFolder, "History.txt");

    // history rows, latest first: source location, target location, date converted, messages
    internal static IEnumerable<string[]> HistoryRows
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
    internal static void AddHistoryRow(string sourcePath, string targetPath, int lineCount, int reusableLineCount, int linesLeft)
    {
        string messages = lineCount + " lines converted: " + reusableLineCount + " complete, " + linesLeft + " with TODO tasks";
        if (convertedProjects.Count > 0)
            messages += " (" + convertedProjects.Count + (convertedProjects.Count == 1 ? " project)" : " projects)");
        Directory.CreateDirectory(OptionsHelper.SettingsFolder);
        File.AppendAllText(HistoryFile, string.Join('\t', sourcePath, targetPath, DateTime.Now.ToString("g"), messages) + Environment.NewLine);
        runReported = true;
    }

    // assembly path the user located for a reference of the project ("" if none); stored with OptionsHelper.SetValue under this key
    internal static string GetResolvedAssembly(string projectFolder, string projectName) => OptionsHelper.GetValue(ResolvedAssemblyKey(projectFolder, projectName), "");

    internal static void SetResolvedAssembly(string projectFolder, string projectName, string assemblyPath) => OptionsHelper.SetValue(ResolvedAssemblyKey(projectFolder, projectName), assemblyPath);

    private static string ResolvedAssemblyKey(string projectFolder, string projectName) => "resolved_assembly:" + Path.Combine(projectFolder, projectName);
}
