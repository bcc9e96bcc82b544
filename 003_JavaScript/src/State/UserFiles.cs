using System;
using System.Collections.Generic;
using System.IO;

// (The project-group file parser ReadProjectGroup belongs to the project converter and is declared there.)
// Custom string replacements of the user (StringReplacements.txt in the settings folder: one replacement
// a line, the text to find and its replacement separated by a tab).
internal static partial class UserFiles
{
    private static string ReplacementsFile => Path.Combine(OptionsHelper.SettingsFolder, "StringReplacements.txt");

    internal static IEnumerable<StringReplacement> CustomStringReplacements
    {
        get
        {
            List<StringReplacement> replacements = [];
            if (File.Exists(ReplacementsFile))
            {
                foreach (string line in File.ReadAllLines(ReplacementsFile))
                {
                    int tabIndex = line.IndexOf('\t');
                    if (tabIndex > 0)
                        replacements.Add(new StringReplacement { _find = line.Substring(0, tabIndex), _replacement = line.Substring(tabIndex + 1) });
                }
            }
            return replacements;
        }
    }

    // saves the list of the replacements dialog (a replacement without text to find is dropped)
    internal static void SaveReplacements(IEnumerable<StringReplacement> replacements)
    {
        List<string> lines = [];
        foreach (StringReplacement replacement in replacements)
        {
            if (!string.IsNullOrEmpty(replacement._find))
                lines.Add(replacement._find + "\t" + replacement._replacement);
        }
        Directory.CreateDirectory(OptionsHelper.SettingsFolder);
        File.WriteAllLines(ReplacementsFile, lines);
    }
}

// A custom string replacement (bound by the replacements dialog).
public sealed class StringReplacement
{
    public string _find { get; set; } = "";
    public string _replacement { get; set; } = "";
}

// Options of a snippet or folder conversion targeting .NET (Core): the .NET version and the reference assemblies the user selected
// (saved by the selected-assemblies dialog; no selection means all assemblies of the running .NET).
public sealed class SnippetAndFolderDotNetOptions
{
    private const string SelectedAssembliesKey = "snippet_and_folder_selected_assemblies";

    public string DotNetVersion { get; set; } = "";
    public List<string> SelectedAssemblies { get; } = [];

    internal static SnippetAndFolderDotNetOptions Saved
    {
        get
        {
            SnippetAndFolderDotNetOptions options = new();
            options.SelectedAssemblies.AddRange(OptionsHelper.GetValue(SelectedAssembliesKey, "").Split('\n', StringSplitOptions.RemoveEmptyEntries));
            return options;
        }
    }

    // the next conversion knows the .NET types of the selected assemblies
    internal void Save()
    {
        OptionsHelper.SetValue(SelectedAssembliesKey, string.Join('\n', SelectedAssemblies));
        InstantVBLogic.OperationSupport.Instance.CoreAssemblies.Reload();
    }
}
