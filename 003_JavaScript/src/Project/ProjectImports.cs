using System.Collections.Generic;

// VB project-level Imports of converted projects: namespaces that files need not import themselves.
internal static class ProjectImports
{
    // imports of every converted project
    internal static readonly ICollection<string> CommonImports = GeneralConstants.CommonResourceReferences;

    // further imports of Windows Forms projects (see Converter.IsWindowsFormsProject)
    internal static readonly ICollection<string> WindowsFormsImports = GeneralConstants.WindowsFormsReferences_VB;

    // true if the namespace is a project-level import of every converted project
    internal static bool IsCommonImport(string namespaceName) => CommonImports.Contains(namespaceName);
}
