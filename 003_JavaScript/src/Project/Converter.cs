using System;
using System.Collections.Generic;

namespace LorriVik;

// Project-level state shared by the project converters: the kind of project, its referenced
// .NET assemblies and small readers for MSBuild project text.
public abstract class Converter
{
    private readonly List<string> RemovedItemPatterns = [];

    // .NET system assemblies referenced by the project
    internal List<string> SystemAssemblies { get; } = [];

    // the project targets .NET Core / .NET 5+ (assemblies come from the shared framework)
    internal bool TargetsDotNetCore { get; private set; }

    // SDK-style project (implicit compile items)
    internal bool IsSdkStyleProject { get; private set; }

    // a whole project is being converted (not a single file or snippet)
    internal bool IsProjectConversion { get; set; }

    // base names of resource designer files found in the project folders
    internal List<string> ResourceDesignerFileNames { get; } = [];

    // the engine converts C# input only
    internal bool IsVBInput => false;

    internal bool IsWebProject { get; set; }

    internal bool IsWpfProject { get; private set; }

    // the project gets the Windows Forms project-level imports
    internal bool IsWindowsFormsProject { get; private set; }

    internal bool ProjectSettingsLoaded { get; set; }

    public virtual void Clear()
    {
        RemovedItemPatterns.Clear();
        SystemAssemblies.Clear();
        ResourceDesignerFileNames.Clear();
        TargetsDotNetCore = false;
        IsSdkStyleProject = false;
        IsProjectConversion = false;
        IsWebProject = false;
        IsWpfProject = false;
        IsWindowsFormsProject = false;
        ProjectSettingsLoaded = false;
    }

    // Value of the attribute whose name starts at position, e.g. (text, "<Reference Include", i) -> "System.Data".
    internal string GetAttributeValue(string projectText, string attributeName, int position)
    {
        int index = position + attributeName.Length;
        while (index < projectText.Length && (projectText[index] == ' ' || projectText[index] == '='))
            index++;

        if (index >= projectText.Length || (projectText[index] != '"' && projectText[index] != '\''))
            return "";

        int end = projectText.IndexOf(projectText[index], index + 1);
        return end == -1 ? "" : projectText.Substring(index + 1, end - index - 1);
    }

    // Inner text of the element whose start tag (e.g. "<HintPath>") begins at position.
    internal string GetElementText(string projectText, string startTag, int position)
    {
        int start = position + startTag.Length;
        int end = projectText.IndexOf('<', start);
        return end == -1 ? "" : projectText[start..end].Trim();
    }

    // Undoes MSBuild escaping (%20, %3B, ...).
    internal string UnescapeMSBuildValue(string text)
    {
        return Uri.UnescapeDataString(text);
    }

    // Classifies the project; legacy pre-MSBuild projects (no <Project element) are skipped.
    internal void ClassifyProject(string projectText, out bool skipProject)
    {
        RemovedItemPatterns.Clear();
        skipProject = !projectText.Contains("<Project", StringComparison.Ordinal);
        IsSdkStyleProject = projectText.Contains("Sdk=\"", StringComparison.OrdinalIgnoreCase);

        int frameworkTag = projectText.IndexOf("<TargetFramework", StringComparison.Ordinal);
        int frameworkTagEnd = frameworkTag == -1 ? -1 : projectText.IndexOf('>', frameworkTag);
        string framework = frameworkTagEnd == -1 ? "" : GetElementText(projectText, ">", frameworkTagEnd).Split(';')[0];
        TargetsDotNetCore = framework.StartsWith("net", StringComparison.OrdinalIgnoreCase) && (framework.Contains('.') || framework.StartsWith("netcoreapp", StringComparison.OrdinalIgnoreCase));

        IsWebProject = projectText.Contains("{349c5851-65df-11da-9384-00065b846f21}", StringComparison.OrdinalIgnoreCase);
        IsWpfProject = projectText.Contains("<UseWPF>true", StringComparison.OrdinalIgnoreCase) || projectText.Contains("\"PresentationFramework", StringComparison.OrdinalIgnoreCase);
        IsWindowsFormsProject = projectText.Contains("<UseWindowsForms>true", StringComparison.OrdinalIgnoreCase) || projectText.Contains("\"System.Windows.Forms", StringComparison.OrdinalIgnoreCase);

        // folder-level removals such as <Compile Remove="Tests\**" />; single-file removals are usually re-included as another item type
        int remove = -1;
        while ((remove = projectText.IndexOf(" Remove=", remove + 1, StringComparison.Ordinal)) > -1)
            foreach (string pattern in GetAttributeValue(projectText, " Remove", remove).Split(';'))
                if (pattern.Trim().IndexOf('*') > 0)
                    RemovedItemPatterns.Add(pattern.Trim().Replace('/', '\\'));
    }

    // True for an include or file path under a folder the project removes, or one that refers to items, not files.
    internal bool IsExcludedItemPath(string path)
    {
        if (path.Contains("@(", StringComparison.Ordinal))
            return true;

        string normalizedPath = path.Replace('/', '\\');
        foreach (string pattern in RemovedItemPatterns)
        {
            string folder = pattern[..pattern.IndexOf('*')];
            if ((normalizedPath.StartsWith(folder, StringComparison.OrdinalIgnoreCase) || normalizedPath.Contains("\\" + folder, StringComparison.OrdinalIgnoreCase)) &&
                normalizedPath.EndsWith(pattern[(pattern.LastIndexOf('*') + 1)..], StringComparison.OrdinalIgnoreCase))
                return true;
        }
        return false;
    }
}
