global using _g2135 = InstantVBLogic.OperationSupport;
global using DotNetTypeCatalog = InstantVBLogic.OperationSupport;
global using FrameworkTypes = InstantVBLogic.OperationSupport;
global using VbNetAssemblyTypes = InstantVBLogic.OperationSupport;

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using InstantVBLogic;

public abstract class ObjectSupport
{
    internal AssemblyTypeStore _g127 { get; } = new(false);
    internal AssemblyTypeStore _g128 { get; } = new(true);
    internal static OperationSupport Copyright_LorriVik_g2136 => OperationSupport.Instance;
    internal static OperationSupport ElvaLin_g2136 => OperationSupport.Instance;

    private IEnumerable<_g2164> AllInstances()
    {
        foreach (_g2164 instance in _g128.Instances)
            yield return instance;
        foreach (_g2164 instance in _g127.Instances)
            yield return instance;
    }

    internal _g303 _g133(string typeName, int arity)
    {
        foreach (_g2164 instance in AllInstances())
        {
            _g303 typeInfo = instance.FindType(typeName, arity);
            if (typeInfo != null)
                return typeInfo;
        }
        return null;
    }

    internal bool _g139(string typeName, int arity)
    {
        foreach (_g2164 instance in _g127.Instances)
        {
            if (instance.FindType(typeName, arity) != null)
                return true;
        }
        return false;
    }

    internal bool _g148(string name)
    {
        foreach (_g2164 instance in AllInstances())
        {
            if (instance.IsKnownName(name))
                return true;
        }
        return false;
    }

    internal bool _g220(string memberName, string typeName, out string memberType)
    {
        foreach (_g2164 instance in AllInstances())
        {
            if (instance.EnsureType(typeName) && instance._g220(memberName, typeName, out memberType))
                return true;
        }
        memberType = "";
        return false;
    }

    internal bool _g224(string delegateName, int genericCount) => FindDelegate(delegateName, genericCount) != null;

    internal _g2466 FindDelegate(string delegateName, int genericCount)
    {
        foreach (_g2164 instance in AllInstances())
        {
            _g2466 delegateInfo = instance.EnsureType(delegateName) ? instance._g223(delegateName, genericCount) : null;
            if (delegateInfo != null)
                return delegateInfo;
        }
        return null;
    }

    internal bool IsSubDelegate(string delegateName, int genericCount)
    {
        _g2466 delegateInfo = FindDelegate(delegateName, genericCount);
        return delegateInfo != null && !delegateInfo._g487;
    }

    internal bool IsValueType(string typeName)
    {
        foreach (_g2164 instance in AllInstances())
        {
            if (instance.IsValueType(typeName))
                return true;
        }
        return false;
    }

    internal _g303 FindTypeByFullName(string typeName, int arity) => _g133(typeName, arity);

    internal _g303 FindTypeByName(string typeName, int arity) => _g133(typeName, arity);

    internal _g303 FindTypeByAlias(string typeName, int arity)
    {
        _g303 typeInfo = _g133(typeName, arity);
        return typeInfo != null && (typeInfo._g308 == typeName || TypeAnalysis.AreEquivalent(typeName, typeInfo._g308)) ? typeInfo : null;
    }

    internal bool HasEqualityOperator(string typeName, int arity)
    {
        _g303 typeInfo = _g133(typeName, arity);
        if (typeInfo != null)
        {
            foreach (_g2164 instance in AllInstances())
            {
                if (instance._g2197(typeInfo._g308))
                    return true;
            }
        }
        return false;
    }

    internal bool HasEqualityOperatorByAlias(string typeName, int arity) => HasEqualityOperator(typeName, arity);

    internal List<string> GetStaticMemberNames(string typeName, int arity) => _g133(typeName, arity)?.StaticMemberNames;

    internal List<string> GetStaticMemberNamesByAlias(string typeName, int arity) => FindTypeByAlias(typeName, arity)?.StaticMemberNames;

    internal List<string> GetStaticMemberNamesByName(string typeName, int arity) => GetStaticMemberNames(typeName, arity);

    internal IReadOnlyList<IndexerInfo> GetIndexers(string typeName, int arity) => _g133(typeName, arity)?.Indexers;

    internal IReadOnlyList<IndexerInfo> GetIndexersByAlias(string typeName, int arity) => FindTypeByAlias(typeName, arity)?.Indexers;

    internal List<_g303> GetBaseTypes(string typeName, int arity) => _g133(typeName, arity)?.BaseTypes;

    internal bool IsEnumerableType(string typeName) => ImplementsEnumerable(typeName, -1);

    internal bool IsEnumerableTypeByAlias(string typeName) => ImplementsEnumerable(typeName, -1);

    internal bool ImplementsEnumerable(string typeName, int arity)
    {
        _g303 typeInfo = _g133(typeName, arity);
        return typeInfo != null && _g834.Implements(typeInfo._g310, "System.Collections.IEnumerable");
    }

    internal bool IsKnownType(string typeName)
    {
        _g303 typeInfo = _g133(typeName, -1);
        return typeInfo != null && typeInfo._g307 != TypeKind.DotNetStructType && typeInfo._g307 != TypeKind.EnumType;
    }

    internal bool ContainsType(string typeName) => _g133(typeName, -1) != null;

    internal bool Contains1DimensionalArrayName(string typeName) => (typeName.EndsWith("()", StringComparison.Ordinal) || typeName.EndsWith("[]", StringComparison.Ordinal)) && ContainsType(typeName.Substring(0, typeName.Length - 2));
}

internal sealed class AssemblyTypeStore
{
    private readonly bool _isCore;
    private readonly object _instancesLock = new();
    private List<_g2164> _instances;

    internal AssemblyTypeStore(bool isCore)
    {
        _isCore = isCore;
    }

    internal IReadOnlyList<_g2164> Instances
    {
        get
        {
            lock (_instancesLock)
            {
                return _instances ??= _isCore ? FrameworkAssemblies() : [];
            }
        }
    }

    internal bool Copyright_LorriVik_g256 { get; private set; }

    // forgets the assemblies read so far: the next use reads them again (after the selection changed)
    internal void Reload()
    {
        lock (_instancesLock)
        {
            _instances = null;
        }
    }

    // adds an assembly read elsewhere (a project's package or project reference) unless one of its name is there
    internal void Add(_g2164 instance)
    {
        lock (_instancesLock)
        {
            _instances ??= _isCore ? FrameworkAssemblies() : [];
            if (!_instances.Exists(known => string.Equals(known.AssemblyName, instance.AssemblyName, StringComparison.OrdinalIgnoreCase)))
                _instances.Add(instance);
        }
    }

    internal bool _g255(string assemblyName)
    {
        foreach (_g2164 instance in Instances)
        {
            if (string.Equals(instance.AssemblyName, assemblyName, StringComparison.OrdinalIgnoreCase))
                return true;
        }
        return false;
    }

    internal void _g278()
    {
        foreach (_g2164 instance in Instances)
        {
            instance.Load();
            Copyright_LorriVik_g256 |= instance.LoadFailed;
        }
    }

    private static List<_g2164> FrameworkAssemblies()
    {
        var instances = new List<_g2164>();
        // the assemblies selected for snippet and folder conversions (SnippetAndFolderDotNetOptions), else all those of the running .NET
        List<string> selected = SnippetAndFolderDotNetOptions.Saved.SelectedAssemblies.FindAll(File.Exists);
        IEnumerable<string> files = selected.Count > 0 ? selected : Directory.GetFiles(Path.GetDirectoryName(typeof(object).Assembly.Location), "*.dll");
        foreach (string file in files)
        {
            try
            {
                AssemblyName.GetAssemblyName(file);
                instances.Add(new _g2164(file));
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
    internal static IReadOnlyList<_g2164> Instances => OperationSupport.Instance._g128.Instances;
}

internal static class RootKeywordSupport
{
    internal static IReadOnlyList<_g2164> Instances => OperationSupport.Instance._g127.Instances;
}
