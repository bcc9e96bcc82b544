using System.Collections.Generic;
using System.IO;

// An assembly of a package, project or COM reference to load for the project's types
// (a COM reference's interop assembly is read like any other).
internal sealed class ReferencedAssembly
{
    internal ReferencedAssembly(string path, bool isComReference)
    {
        AssemblyPath = path;
        AssemblyName = Path.GetFileNameWithoutExtension(path);
    }

    internal string AssemblyPath { get; }

    // the assembly name (the file name without extension)
    internal string AssemblyName { get; }

    // the assembly is already covered by another path of the resolver, so it is not loaded from this one
    internal bool IsDuplicate { get; set; }
}

// A referenced assembly (or referenced project) that was not found and the user may locate.
internal sealed class UnresolvedReference
{
    private UnresolvedReference(string assemblyName, string projectName, bool isComReference)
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
    internal static void AddIfNew(List<UnresolvedReference> references, string assemblyName, string projectName, bool isComReference)
    {
        if (!references.Exists(reference => reference.AssemblyName == assemblyName && reference.ProjectName == projectName))
            references.Add(new UnresolvedReference(assemblyName, projectName, isComReference));
    }
}

// The core assembly of the MetadataLoadContext that reads referenced assemblies.
internal static class CoreAssembly
{
    internal static readonly string Name = typeof(object).Assembly.GetName().Name;
}
