global using _g2629 = LorriVik.GeneralConverter;
global using ProjectConversionContext = LorriVik.GeneralConverter;
using System;
using System.Collections.Generic;
using System.IO;

namespace LorriVik;

// The names the project driver (ProjectConversionContext.Current) and the numbered callers (_g2629) use.
public sealed partial class GeneralConverter
{
    internal static GeneralConverter Current => Instance;

    internal static GeneralConverter Copyright_LorriVik_g2136 => Instance;

    internal static GeneralConverter ElvaLin_g2136 => Instance;

    internal string _g2633 => ClassNamespaceDifference;

    // RootNamespace holds the qualified name of the type with the static Main method (set from its header).
    internal string StartupObject => RootNamespace;

    internal void _g2637(string qualifiedTypeName) => SetRootNamespace(qualifiedTypeName);

    internal void Copyright_LorriVik_g2636(ProjectSpecialFile file) => AddProjectSpecialFileEncountered(file);

    internal HashSet<ProjectSpecialFile> UnhandledFilePatterns => ProjectSpecialFilesEncountered;

    // SDK-style projects regenerate designer files when the resx or settings file is saved
    internal bool DesignerRegeneratedOnSave => _g1304;

    internal List<string> ReferencedAssemblies => _g1302;

    internal void MarkAsWebSiteProject() => IsWebProject = true;

    internal void RegisterXamlFile(string markup) => AddXamlClass(markup);

    internal void ConvertXamlFile(ref string markup, ref string fileName, ref string path) => ConvertXaml(ref markup, ref fileName, ref path);

    // Starts a project conversion.
    internal void ResetProjectState()
    {
        Clear();
        _g1308 = true;
    }

    // Ends a project conversion.
    internal void Reset() => Clear();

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
            string path = Copyright_LorriVik_g1311(projectText, "<ProjectReference Include", reference);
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
