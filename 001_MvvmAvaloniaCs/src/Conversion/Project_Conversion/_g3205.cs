global using ReferenceConversion = _g3205;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using InstantVBLogic;

// The .NET assemblies of a project. The standard ones are those of the running .NET's shared frameworks
// (<dotnet>/shared/<framework>/<version>/); the ones a project adds (packages, project and COM references)
// are read with MetadataLoadContext into the type store of the project's own assemblies.
internal static class _g3205
{
    // what the last resolution has to tell the user ("" = nothing)
    internal static string Copyright_LorriVik_g3206 = "";

    // the folder of the running .NET (<dotnet>/shared/Microsoft.NETCore.App/<version>)
    private static string RuntimeFolder => Path.GetDirectoryName(typeof(object).Assembly.Location);

    // the .NET shared folder (<dotnet>/shared/Microsoft.NETCore.App), "" if not found
    internal static string _g1657 => Path.GetDirectoryName(RuntimeFolder) ?? "";

    // (re)starts a resolution: no messages yet, the resolver knows the running .NET's assemblies
    internal static void _g3218()
    {
        Copyright_LorriVik_g3206 = "";
        Copyright_LorriVik_g3236 = ManagedAssemblies(RuntimeFolder);
    }

    // the assemblies of an installed .NET version ("10.0", "10.0.12"; "" = the newest), null if not installed
    internal static IReadOnlyList<string> Copyright_LorriVik_g3221(string version)
    {
        if (_g1657.Length == 0)
            return null;
        string newestFolder = null;
        Version newest = null;
        foreach (string folder in Directory.GetDirectories(_g1657))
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
    internal static bool _g3225(ref string name) => FindAssembly(RuntimeFolder, ref name);

    // a standard assembly of one of the shared frameworks; sharedFolder is "" for the running .NET's own,
    // else the folder of the other framework (e.g. <dotnet>/shared/Microsoft.AspNetCore.App) whose version folders hold it
    internal static bool Copyright_LorriVik_g3226(ref string name, out string sharedFolder)
    {
        sharedFolder = "";
        if (_g3225(ref name))
            return true;
        string sharedRoot = Path.GetDirectoryName(_g1657);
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

    internal static bool TryGetReplacement(ref string name, out string sharedFolder) => Copyright_LorriVik_g3226(ref name, out sharedFolder);

    internal static bool IsKnownAssembly(ref string name) => _g3225(ref name);

    // the referenced assembly is already in the type store of the project's assemblies
    internal static bool _g3229(string assemblyReference) => OperationSupport.Instance.ProjectAssemblies.ContainsAssembly(ReflectionHelper.GetShortAssemblyName(assemblyReference));

    // the path of a strong-named assembly in the Windows global assembly cache, "" if it is not there
    internal static string Copyright_LorriVik_g3231(string name)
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
    internal static bool _g3232(string path)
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
    internal static void _g3235(MetadataLoadContext loadContext, _g3167 packageInfo)
    {
        try
        {
            Assembly assembly = loadContext.LoadFromAssemblyPath(packageInfo._g2927);
            OperationSupport.Instance.ProjectAssemblies.Add(new DotNetAssemblyTypes(assembly, packageInfo._g2927, false));
        }
        catch (Exception exception) when (exception is BadImageFormatException || exception is IOException)
        {
            Copyright_LorriVik_g3206 += "The assembly " + packageInfo._g2927 + " could not be read: " + exception.Message + "\n";
        }
    }

    // the assembly paths the MetadataLoadContext resolver knows
    internal static List<string> Copyright_LorriVik_g3236 { get; private set; } = ManagedAssemblies(RuntimeFolder);

    private static List<string> ManagedAssemblies(string folder)
    {
        List<string> paths = [];
        foreach (string path in Directory.GetFiles(folder, "*.dll"))
        {
            if (_g3232(path))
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
