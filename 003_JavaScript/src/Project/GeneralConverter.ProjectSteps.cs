using System;
using System.Collections.Generic;
using System.IO;

namespace LorriVik;

// The project conversion steps the project driver of the desktop program calls.
public sealed partial class GeneralConverter
{
    internal void MarkAsWebSiteProject() => IsWebProject = true;

    // Starts a project conversion.
    internal void ResetProjectState()
    {
        Clear();
        IsProjectConversion = true;
    }

    // A project-level import (e.g. from web.config) for the converted project.
    internal void AddImportedNamespace(string importedNamespace) => ImportDefaults[importedNamespace] = true;

    // Takes the project-level imports from the references of the resolved project text.
    internal void LoadProjectSettings(string projectSettings)
    {
        ConvertImportsCS(projectSettings);
        ProjectSettingsLoaded = true;
    }

    // Converts the .csproj text to .vbproj text. References to projects converted along with
    // this one (the solution's projects, including external ones moved into the solution) get the .vbproj extension.
    internal void ConvertProjectFile(string projectName, ref string projectText, bool partOfSolution, List<string> solutionProjectNames, List<string> externalProjects, string rootNamespace)
    {
        ConvertImportsCS(projectText);
        ConvertXmlProject(projectName, ref projectText, false, null, null, rootNamespace);
        if (!partOfSolution)
            return;

        int reference = -1;
        while ((reference = projectText.IndexOf("<ProjectReference Include", reference + 1, StringComparison.Ordinal)) > -1)
        {
            string path = GetAttributeValue(projectText, "<ProjectReference Include", reference);
            bool converted = (solutionProjectNames != null && solutionProjectNames.Contains(Path.GetFileName(path.Replace('\\', '/')))) ||
                             (externalProjects != null && externalProjects.Exists(project => path.EndsWith(project, StringComparison.OrdinalIgnoreCase)));
            if (converted && path.EndsWith(".csproj", StringComparison.OrdinalIgnoreCase))
            {
                int extension = projectText.IndexOf(path, reference, StringComparison.Ordinal) + path.Length - ".csproj".Length;
                projectText = projectText.Remove(extension, ".csproj".Length).Insert(extension, ".vbproj");
            }
        }
    }
}
