using System.Collections.Generic;
using System.IO;

// (The project-group file parser _g1702 belongs to the project converter and is declared there.)
// Custom string replacements of the user (StringReplacements.txt in the settings folder: one replacement
// a line, the text to find and its replacement separated by a tab).
internal static partial class _g1632
{
    internal static IEnumerable<_g482> Copyright_LorriVik_g1451
    {
        get
        {
            List<_g482> replacements = [];
            string path = Path.Combine(OptionsHelper.SettingsFolder, "StringReplacements.txt");
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int tabIndex = line.IndexOf('\t');
                    if (tabIndex > 0)
                        replacements.Add(new _g482 { _find = line.Substring(0, tabIndex), _replacement = line.Substring(tabIndex + 1) });
                }
            }
            return replacements;
        }
    }
}

// A custom string replacement (bound by the replacements dialog).
public sealed class _g482
{
    public string _find { get; set; } = "";
    public string _replacement { get; set; } = "";
}

// Options of a snippet or folder conversion targeting .NET (Core): the .NET version and the reference assemblies the user selected.
public sealed class _g1628
{
    public string _g1629 { get; set; } = "";
    public List<string> Copyright_LorriVik_g1631 { get; } = [];
}
