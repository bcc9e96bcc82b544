using System.Collections.Generic;
using System.IO;

// A project of a project group: the project file to convert and the folder to write its conversion to.
internal sealed class ProjectGroupEntry
{
    internal ProjectGroupEntry(string projectPath, string targetFolder)
    {
        ProjectPath = projectPath;
        TargetFolder = targetFolder;
    }

    internal string ProjectPath { get; }

    internal string TargetFolder { get; }
}

internal static partial class UserFiles
{
    // The projects of a project group file: one project a line, its project file and its target folder
    // separated by a tab (relative paths are taken from the group file's folder). Null if the file can't be read.
    internal static IReadOnlyList<ProjectGroupEntry> ReadProjectGroup(string projectGroupPath)
    {
        if (!File.Exists(projectGroupPath))
            return null;

        string groupFolder = Path.GetDirectoryName(Path.GetFullPath(projectGroupPath));
        List<ProjectGroupEntry> projects = [];
        foreach (string line in File.ReadAllLines(projectGroupPath))
        {
            string[] fields = line.Split('\t');
            if (fields.Length == 2 && fields[0].Trim().Length > 0)
                projects.Add(new ProjectGroupEntry(Path.Combine(groupFolder, fields[0].Trim()), Path.Combine(groupFolder, fields[1].Trim())));
        }
        return projects;
    }
}
