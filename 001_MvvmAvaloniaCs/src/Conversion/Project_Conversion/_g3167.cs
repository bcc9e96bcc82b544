global using Copyright_LorriVik_g2851 = _g2851;
using System.Collections.Generic;
using System.IO;

// An assembly of a package, project or COM reference to load for the project's types
// (a COM reference's interop assembly is read like any other).
internal sealed class _g3167
{
    internal _g3167(string path, bool isComReference)
    {
        _g2927 = path;
        _g3168 = Path.GetFileNameWithoutExtension(path);
    }

    internal string _g2927 { get; }

    // the assembly name (the file name without extension)
    internal string _g3168 { get; }

    // the assembly is already covered by another path of the resolver, so it is not loaded from this one
    internal bool _g3169 { get; set; }
}

// A referenced assembly (or referenced project) that was not found and the user may locate.
internal sealed class _g2851
{
    private _g2851(string assemblyName, string projectName, bool isComReference)
    {
        AssemblyName = assemblyName;
        ProjectName = projectName;
        IsComReference = isComReference;
    }

    internal string AssemblyName { get; }

    internal string ProjectName { get; }

    internal bool IsComReference { get; }

    // the name its location is stored under (ConversionHistory.GetResolvedAssembly)
    internal string Name => ProjectName.Length > 0 ? ProjectName : AssemblyName;

    // adds the reference to the list unless it is there already
    internal static void Copyright_LorriVik_g2856(List<_g2851> references, string assemblyName, string projectName, bool isComReference)
    {
        if (!references.Exists(reference => reference.AssemblyName == assemblyName && reference.ProjectName == projectName))
            references.Add(new _g2851(assemblyName, projectName, isComReference));
    }
}

// The core assembly of the MetadataLoadContext that reads referenced assemblies.
internal static class _g258
{
    internal static readonly string Copyright_LorriVik_g271 = typeof(object).Assembly.GetName().Name;
}
