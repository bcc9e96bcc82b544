using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using InstantVBLogic;

public abstract class ObjectSupport
{
    internal AssemblyTypeStore ProjectAssemblies { get; } = new(false);
    internal AssemblyTypeStore CoreAssemblies { get; } = new(true);

    private IEnumerable<DotNetAssemblyTypes> AllInstances()
    {
        foreach (DotNetAssemblyTypes instance in CoreAssemblies.Instances)
            yield return instance;
        foreach (DotNetAssemblyTypes instance in ProjectAssemblies.Instances)
            yield return instance;
    }

    internal DotNetTypeInfo FindType(string typeName, int arity)
    {
        foreach (DotNetAssemblyTypes instance in AllInstances())
        {
            DotNetTypeInfo typeInfo = instance.FindType(typeName, arity);
            if (typeInfo != null)
                return typeInfo;
        }
        return null;
    }

    internal bool IsProjectAssemblyType(string typeName, int arity)
    {
        foreach (DotNetAssemblyTypes instance in ProjectAssemblies.Instances)
        {
            if (instance.FindType(typeName, arity) != null)
                return true;
        }
        return false;
    }

    internal bool IsKnownName(string name)
    {
        foreach (DotNetAssemblyTypes instance in AllInstances())
        {
            if (instance.IsKnownName(name))
                return true;
        }
        return false;
    }

    internal bool TryGetMemberType(string memberName, string typeName, out string memberType)
    {
        foreach (DotNetAssemblyTypes instance in AllInstances())
        {
            if (instance.EnsureType(typeName) && instance.TryGetMemberType(memberName, typeName, out memberType))
                return true;
        }
        memberType = "";
        return false;
    }

    internal bool IsDelegate(string delegateName, int genericCount) => FindDelegate(delegateName, genericCount) != null;

    internal DelegateSymbol FindDelegate(string delegateName, int genericCount)
    {
        foreach (DotNetAssemblyTypes instance in AllInstances())
        {
            DelegateSymbol delegateInfo = instance.EnsureType(delegateName) ? instance.FindDelegate(delegateName, genericCount) : null;
            if (delegateInfo != null)
                return delegateInfo;
        }
        return null;
    }

    internal bool IsSubDelegate(string delegateName, int genericCount)
    {
        DelegateSymbol delegateInfo = FindDelegate(delegateName, genericCount);
        return delegateInfo != null && !delegateInfo.IsFunction;
    }

    internal bool IsValueType(string typeName)
    {
        foreach (DotNetAssemblyTypes instance in AllInstances())
        {
            if (instance.IsValueType(typeName))
                return true;
        }
        return false;
    }

    internal DotNetTypeInfo FindTypeByAlias(string typeName, int arity)
    {
        DotNetTypeInfo typeInfo = FindType(typeName, arity);
        return typeInfo != null && (typeInfo.TypeName == typeName || TypeAnalysis.AreEquivalent(typeName, typeInfo.TypeName)) ? typeInfo : null;
    }

    internal bool HasEqualityOperator(string typeName, int arity)
    {
        DotNetTypeInfo typeInfo = FindType(typeName, arity);
        if (typeInfo != null)
        {
            foreach (DotNetAssemblyTypes instance in AllInstances())
            {
                if (instance.HasEqualityOperator(typeInfo.TypeName))
                    return true;
            }
        }
        return false;
    }

    internal List<string> GetStaticMemberNames(string typeName, int arity) => FindType(typeName, arity)?.StaticMemberNames;

    internal List<string> GetStaticMemberNamesByAlias(string typeName, int arity) => FindTypeByAlias(typeName, arity)?.StaticMemberNames;

    internal IReadOnlyList<IndexerInfo> GetIndexers(string typeName, int arity) => FindType(typeName, arity)?.Indexers;

    internal IReadOnlyList<IndexerInfo> GetIndexersByAlias(string typeName, int arity) => FindTypeByAlias(typeName, arity)?.Indexers;

    internal List<DotNetTypeInfo> GetBaseTypes(string typeName, int arity) => FindType(typeName, arity)?.BaseTypes;

    internal bool IsEnumerableType(string typeName) => ImplementsEnumerable(typeName, -1);

    internal bool ImplementsEnumerable(string typeName, int arity)
    {
        DotNetTypeInfo typeInfo = FindType(typeName, arity);
        return typeInfo != null && ReflectionHelper.Implements(typeInfo.ClrType, "System.Collections.IEnumerable");
    }

    internal bool IsKnownType(string typeName)
    {
        DotNetTypeInfo typeInfo = FindType(typeName, -1);
        return typeInfo != null && typeInfo.Kind != TypeKind.DotNetStructType && typeInfo.Kind != TypeKind.EnumType;
    }

    internal bool ContainsType(string typeName) => FindType(typeName, -1) != null;

    internal bool Contains1DimensionalArrayName(string typeName) => (typeName.EndsWith("()", StringComparison.Ordinal) || typeName.EndsWith("[]", StringComparison.Ordinal)) && ContainsType(typeName.Substring(0, typeName.Length - 2));
}

internal sealed class AssemblyTypeStore
{
    private readonly bool _isCore;
    private readonly object _instancesLock = new();
    private List<DotNetAssemblyTypes> _instances;

    internal AssemblyTypeStore(bool isCore)
    {
        _isCore = isCore;
    }

    internal IReadOnlyList<DotNetAssemblyTypes> Instances
    {
        get
        {
            lock (_instancesLock)
            {
                return _instances ??= _isCore ? FrameworkAssemblies() : [];
            }
        }
    }

    internal bool HasLoadFailures { get; private set; }

    // forgets the assemblies read so far: the next use reads them again (after the selection changed)
    internal void Reload()
    {
        lock (_instancesLock)
        {
            _instances = null;
        }
    }

    // adds an assembly read elsewhere (a project's package or project reference) unless one of its name is there
    internal void Add(DotNetAssemblyTypes instance)
    {
        lock (_instancesLock)
        {
            _instances ??= _isCore ? FrameworkAssemblies() : [];
            if (!_instances.Exists(known => string.Equals(known.AssemblyName, instance.AssemblyName, StringComparison.OrdinalIgnoreCase)))
                _instances.Add(instance);
        }
    }

    internal bool ContainsAssembly(string assemblyName)
    {
        foreach (DotNetAssemblyTypes instance in Instances)
        {
            if (string.Equals(instance.AssemblyName, assemblyName, StringComparison.OrdinalIgnoreCase))
                return true;
        }
        return false;
    }

    internal void LoadAll()
    {
        foreach (DotNetAssemblyTypes instance in Instances)
        {
            instance.Load();
            HasLoadFailures |= instance.LoadFailed;
        }
    }

    private static List<DotNetAssemblyTypes> FrameworkAssemblies()
    {
        var instances = new List<DotNetAssemblyTypes>();
        // the assemblies selected for snippet and folder conversions (SnippetAndFolderDotNetOptions), else all those of the running .NET
        List<string> selected = SnippetAndFolderDotNetOptions.Saved.SelectedAssemblies.FindAll(File.Exists);
        IEnumerable<string> files = selected.Count > 0 ? selected : Directory.GetFiles(Path.GetDirectoryName(typeof(object).Assembly.Location), "*.dll");
        foreach (string file in files)
        {
            try
            {
                AssemblyName.GetAssemblyName(file);
                instances.Add(new DotNetAssemblyTypes(file));
            }
            catch (BadImageFormatException)
            {
            }
        }
        return instances;
    }
}

internal static class CoreKeywordSupport
{
    internal static IReadOnlyList<DotNetAssemblyTypes> Instances => OperationSupport.Instance.CoreAssemblies.Instances;
}

internal static class RootKeywordSupport
{
    internal static IReadOnlyList<DotNetAssemblyTypes> Instances => OperationSupport.Instance.ProjectAssemblies.Instances;
}
