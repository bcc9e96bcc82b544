using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using InstantVBLogic;

// The .NET assemblies of a project. The standard ones are those of the running .NET's shared frameworks
// (<dotnet>/shared/<framework>/<version>/); the ones a project adds (packages, project and COM references)
// are read with MetadataLoadContext into the type store of the project's own assemblies.
internal static class AssemblyResolution
{
    // what the last resolution has to tell the user ("" = nothing)
    internal static string Messages = "";

    // the folder of the running .NET (<dotnet>/shared/Microsoft.NETCore.App/<version>)
    private static string RuntimeFolder => Path.GetDirectoryName(typeof(object).Assembly.Location);

    // the .NET shared folder (<dotnet>/shared/Microsoft.NETCore.App), "" if not found
    internal static string SharedFrameworkFolder => Path.GetDirectoryName(RuntimeFolder) ?? "";

    // (re)starts a resolution: no messages yet, the resolver knows the running .NET's assemblies
    internal static void Reset()
    {
        Messages = "";
        ResolverPaths = ManagedAssemblies(RuntimeFolder);
    }

    // the assemblies of an installed .NET version ("10.0", "10.0.12"; "" = the newest), null if not installed
    internal static IReadOnlyList<string> GetAssembliesOfVersion(string version)
    {
        if (SharedFrameworkFolder.Length == 0)
            return null;
        string newestFolder = null;
        Version newest = null;
        foreach (string folder in Directory.GetDirectories(SharedFrameworkFolder))
        {
            string name = Path.GetFileName(folder);
            if (Version.TryParse(name, out Version found) && (version.Length == 0 || name == version || name.StartsWith(version + ".", StringComparison.Ordinal)) && (newest == null || found > newest))
            {
                newestFolder = folder;
                newest = found;
            }
        }
        return newestFolder == null ? null : ManagedAssemblies(newestFolder);
    }

    // a standard .NET (Core) assembly: one of the running .NET; name becomes the file's spelling
    internal static bool IsRuntimeAssembly(ref string name) => FindAssembly(RuntimeFolder, ref name);

    // a standard assembly of one of the shared frameworks; sharedFolder is "" for the running .NET's own,
    // else the folder of the other framework (e.g. <dotnet>/shared/Microsoft.AspNetCore.App) whose version folders hold it
    internal static bool IsSharedFrameworkAssembly(ref string name, out string sharedFolder)
    {
        sharedFolder = "";
        if (IsRuntimeAssembly(ref name))
            return true;
        string sharedRoot = Path.GetDirectoryName(SharedFrameworkFolder);
        if (sharedRoot == null)
            return false;
        foreach (string framework in Directory.GetDirectories(sharedRoot))
        {
            foreach (string versionFolder in Directory.GetDirectories(framework))
            {
                if (FindAssembly(versionFolder, ref name))
                {
                    sharedFolder = framework;
                    return true;
                }
            }
        }
        return false;
    }

    // the referenced assembly is already in the type store of the project's assemblies
    internal static bool IsAssemblyLoaded(string assemblyReference) => OperationSupport.Instance.ProjectAssemblies.ContainsAssembly(ReflectionHelper.GetShortAssemblyName(assemblyReference));

    // the path of a strong-named assembly in the Windows global assembly cache, "" if it is not there
    internal static string FindInGlobalAssemblyCache(string name)
    {
        string windowsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
        string cacheFolder = Path.Combine(windowsFolder, "Microsoft.NET", "assembly", "GAC_MSIL", name);
        if (windowsFolder.Length == 0 || !Directory.Exists(cacheFolder))
            return "";
        foreach (string versionFolder in Directory.GetDirectories(cacheFolder))
        {
            string path = Path.Combine(versionFolder, name + ".dll");
            if (File.Exists(path))
                return path;
        }
        return "";
    }

    // the file is a .NET assembly
    internal static bool IsManagedAssembly(string path)
    {
        try
        {
            AssemblyName.GetAssemblyName(path);
            return true;
        }
        catch (Exception exception) when (exception is BadImageFormatException || exception is IOException)
        {
            return false;
        }
    }

    // reads the types of a package's assembly into the type store of the project's assemblies
    internal static void LoadAssemblyTypes(MetadataLoadContext loadContext, ReferencedAssembly packageInfo)
    {
        try
        {
            Assembly assembly = loadContext.LoadFromAssemblyPath(packageInfo.AssemblyPath);
            OperationSupport.Instance.ProjectAssemblies.Add(new DotNetAssemblyTypes(assembly, packageInfo.AssemblyPath, false));
        }
        catch (Exception exception) when (exception is BadImageFormatException || exception is IOException)
        {
            Messages += "The assembly " + packageInfo.AssemblyPath + " could not be read: " + exception.Message + "\n";
        }
    }

    // the assembly paths the MetadataLoadContext resolver knows
    internal static List<string> ResolverPaths { get; private set; } = ManagedAssemblies(RuntimeFolder);

    private static List<string> ManagedAssemblies(string folder)
    {
        List<string> paths = [];
        foreach (string path in Directory.GetFiles(folder, "*.dll"))
        {
            if (IsManagedAssembly(path))
                paths.Add(path);
        }
        paths.Sort(StringComparer.OrdinalIgnoreCase);
        return paths;
    }

    private static bool FindAssembly(string folder, ref string name)
    {
        string fileName = name.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) ? name : name + ".dll";
        foreach (string path in Directory.GetFiles(folder, "*.dll"))
        {
            if (string.Equals(Path.GetFileName(path), fileName, StringComparison.OrdinalIgnoreCase))
            {
                name = Path.GetFileNameWithoutExtension(path);
                return true;
            }
        }
        return false;
    }
}
