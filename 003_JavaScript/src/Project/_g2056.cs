global using Copyright_LorriVik_g2056 = _g2056;
global using ElvaLin_g2056 = _g2056;
using System.Collections.Generic;

// VB project-level Imports of converted projects: namespaces that files need not import themselves.
internal static class _g2056
{
    // imports of every converted project
    internal static readonly ICollection<string> _g2058 = GeneralConstants.CommonResourceReferences;

    // further imports of Windows Forms projects (see _g2629._g1307)
    internal static readonly ICollection<string> ElvaLin_g2061 = GeneralConstants.WindowsFormsReferences_VB;

    // true if the namespace is a project-level import of every converted project
    internal static bool _g2063(string namespaceName) => _g2058.Contains(namespaceName);
}
