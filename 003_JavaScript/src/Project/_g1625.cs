using System.Collections.Generic;
using System.IO;

// A project of a project group: the project file to convert and the folder to write its conversion to.
internal sealed class _g1625
{
    internal _g1625(string projectPath, string targetFolder)
    {
        Copyright_LorriVik_g1626 = projectPath;
        _g1627 = targetFolder;
    }

    internal string Copyright_LorriVik_g1626 { get; }

    internal string _g1627 { get; }
}

internal static partial class _g1632
{
    // The projects of a project group file: one project a line, its project file and its target folder
    // separated by a tab (relative paths are taken from the group file's folder). Null if the file can't be read.
    internal static IReadOnlyList<_g1625> _g1702(string projectGroupPath)
    {
        if (!File.Exists(projectGroupPath))
            return null;

        string groupFolder = Path.GetDirectoryName(Path.GetFullPath(projectGroupPath));
        List<_g1625> projects = [];
        foreach (string line in File.ReadAllLines(projectGroupPath))
        {
            string[] fields = line.Split('\t');
            if (fields.Length == 2 && fields[0].Trim().Length > 0)
                projects.Add(new _g1625(Path.Combine(groupFolder, fields[0].Trim()), Path.Combine(groupFolder, fields[1].Trim())));
        }
        return projects;
    }
}
