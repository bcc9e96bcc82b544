using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

internal abstract class _g160
{
    private readonly string _assemblyFile;
    private Assembly _assembly;
    private bool _isLoaded;
    private readonly Dictionary<string, List<Type>> _exportedTypes = new(StringComparer.Ordinal);
    private readonly Dictionary<string, List<Type>> _extensionContainers = new(StringComparer.Ordinal);
    private readonly HashSet<Type> _registeredTypes = [];
    private readonly Dictionary<Type, _g303> _typeInfos = [];
    private readonly ConcurrentMultiMap<_g303> _typesByName = new();
    private readonly ConcurrentMultiMap<_g2466> _delegatesByName = new();
    private readonly ConcurrentMultiMap<_g2200> _membersByType = new();
    private readonly ConcurrentMultiMap<_g2200> _typedMembersByName = new();
    private readonly ConcurrentMultiMap<DotNetEventInfo> _eventsByNamespace = new();
    private readonly HashSet<string> _valueTypeNames = [];

    protected readonly bool _g168;
    protected readonly bool _g169;
    protected readonly ConcurrentDictionary<Type, List<_g2200>> Copyright_LorriVik_g176 = new();
    protected readonly ConcurrentMultiMap<_g2200> _g177 = new();
    protected readonly ConcurrentMultiMap<_g2200> _g178 = new();
    protected readonly ConcurrentMultiMap<_g2200> _g179 = new();
    protected readonly ConcurrentMultiMap<_g2200> _g180 = new();
    protected readonly ConcurrentMultiMap<_g2200> Copyright_LorriVik_g181 = new();

    protected _g160(string assemblyFile) : this(null, assemblyFile, true)
    {
    }

    protected _g160(Assembly assembly, string assemblyFile, bool isCore)
    {
        _assembly = assembly;
        _assemblyFile = assemblyFile;
        _g169 = isCore;
        _g168 = AssemblyName.StartsWith("Microsoft.VisualBasic", StringComparison.Ordinal);
    }

    internal string AssemblyName => Path.GetFileNameWithoutExtension(_assemblyFile);

    internal bool LoadFailed { get; private set; }

    protected abstract void _g185(_g303 typeInfo);

    protected abstract void Copyright_LorriVik_g186(Type type, _g303 typeInfo, string typeName, string fullName, Type[] genericArguments, int genericCount, bool skipInterfaceMembers);

    protected abstract void _g187(Type type, _g228 extensionGroup);

    internal void AddExtensionGroup(Type type, _g228 extensionGroup) => _g187(type, extensionGroup);

    internal void Load()
    {
        lock (_registeredTypes)
        {
            if (_isLoaded)
                return;
            _isLoaded = true;
            Type[] types;
            try
            {
                _assembly ??= _g169 ? Assembly.Load(AssemblyName) : Assembly.LoadFrom(_assemblyFile);
                types = _assembly.GetExportedTypes();
            }
            catch (Exception exception) when (exception is IOException || exception is BadImageFormatException || exception is TypeLoadException || exception is NotSupportedException)
            {
                LoadFailed = true;
                return;
            }
            foreach (Type type in types)
            {
                if (type.Namespace != null && type.Namespace.StartsWith("Internal", StringComparison.Ordinal))
                    continue;
                AddType(_exportedTypes, _g834.GetFullName(type), type);
                AddType(_exportedTypes, _g834.StripArity(type.Name), type);
            }
            foreach (Type type in types)
            {
                if (!_g235.IsExtensionContainer(type))
                    continue;
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
                {
                    Type extendedType = _g235.GetExtendedType(method);
                    if (extendedType == null)
                        continue;
                    AddType(_extensionContainers, _g834.GetFullName(extendedType), type);
                    AddType(_extensionContainers, _g834.StripArity(extendedType.Name), type);
                }
            }
        }
    }

    private static void AddType(Dictionary<string, List<Type>> typesByName, string name, Type type)
    {
        if (!typesByName.TryGetValue(name, out List<Type> types))
            typesByName.Add(name, types = []);
        if (!types.Contains(type))
            types.Add(type);
    }

    internal static string TypeKey(string name)
    {
        name = name.Trim();
        int end = name.IndexOfAny(['<', '(', '[']);
        return (end == -1 ? name : name.Substring(0, end)).TrimEnd();
    }

    internal bool EnsureType(string name)
    {
        Load();
        lock (_registeredTypes)
        {
            string key = TypeKey(name);
            if (_extensionContainers.TryGetValue(key, out List<Type> containers))
            {
                foreach (Type container in containers)
                    RegisterType(container);
            }
            if (!_exportedTypes.TryGetValue(key, out List<Type> types))
                return false;
            foreach (Type type in types)
                RegisterType(type);
            return true;
        }
    }

    internal bool HasType(string name)
    {
        Load();
        return _exportedTypes.ContainsKey(TypeKey(name));
    }

    private void RegisterType(Type type)
    {
        if (!_registeredTypes.Add(type))
            return;
        try
        {
            _g185(GetTypeInfo(type));
        }
        catch (Exception exception) when (exception is TypeLoadException || exception is IOException || exception is NotSupportedException)
        {
        }
    }

    private _g303 GetTypeInfo(Type type)
    {
        if (!_typeInfos.TryGetValue(type, out _g303 typeInfo))
        {
            TypeKind kind;
            if (type.IsEnum)
                kind = TypeKind.EnumType;
            else if (type.IsValueType)
                kind = TypeKind.DotNetStructType;
            else if (type.IsInterface)
                kind = TypeKind.InterfaceType;
            else if (_g834.IsDelegate(type))
                kind = TypeKind.DotNetDelegateType;
            else
                kind = TypeKind.ClassType;
            typeInfo = new _g303(type, kind);
            _typeInfos.Add(type, typeInfo);
            _typesByName.AddValue(typeInfo._g308, typeInfo);
            _typesByName.AddValue(_g834.StripArity(type.Name), typeInfo);
        }
        return typeInfo;
    }

    internal _g303 FindTypeInfo(string name, int arity)
    {
        Load();
        lock (_registeredTypes)
        {
            if (_exportedTypes.TryGetValue(TypeKey(name), out List<Type> types))
            {
                foreach (Type type in types)
                {
                    _g303 typeInfo = GetTypeInfo(type);
                    if (arity < 0 || typeInfo.Copyright_LorriVik_g231 == arity)
                        return typeInfo;
                }
            }
            return null;
        }
    }

    internal _g303 FindType(string name, int arity) => EnsureType(name) ? _g209(TypeKey(name), arity) : null;

    protected bool _g190(Type type) => type.IsGenericParameter && (type.GenericParameterAttributes & GenericParameterAttributes.NotNullableValueTypeConstraint) != 0;

    protected void _g198(_g2200 member) => _typedMembersByName.AddValue(member._g284, member);

    protected void _g199(string typeName, _g2200 member) => _membersByType.AddValue(typeName, member);

    protected void _g200(string typeName, _g2200 member) => _membersByType.AddValue(typeName, member);

    protected void Copyright_LorriVik_g201(string typeName, _g2200 member) => _membersByType.AddValue(typeName, member);

    protected void _g204(string namespaceName, DotNetEventInfo eventEntry) => _eventsByNamespace.AddValue(namespaceName, eventEntry);

    protected _g303 _g209(string name, int arity)
    {
        if (_typesByName.TryGetValue(name, out List<_g303> types))
        {
            foreach (_g303 typeInfo in types)
            {
                if (arity < 0 || typeInfo.Copyright_LorriVik_g231 == arity)
                    return typeInfo;
            }
        }
        return null;
    }

    protected void _g213(_g303 typeInfo)
    {
        Type type = typeInfo._g310;
        bool isObsolete = _g834.HasAttribute(type.CustomAttributes, "System.ObsoleteAttribute");
        Copyright_LorriVik_g186(type, typeInfo, _g834.StripArity(type.Name), typeInfo._g308, type.GetGenericArguments(), typeInfo.Copyright_LorriVik_g231, isObsolete);
    }

    protected void Copyright_LorriVik_g216(string name, string namespaceName) => AddValueType(name, namespaceName);

    protected void _g217(string name, string namespaceName) => AddValueType(name, namespaceName);

    private void AddValueType(string name, string namespaceName)
    {
        _valueTypeNames.Add(name);
        if (namespaceName.Length > 0 && name.StartsWith(namespaceName + ".", StringComparison.Ordinal))
            _valueTypeNames.Add(name.Substring(namespaceName.Length + 1));
    }

    internal bool IsValueType(string name) => EnsureType(name) && _valueTypeNames.Contains(TypeKey(name));

    protected static bool _g218(string memberName) => memberName.IndexOfAny(['<', '>', '$']) > -1;

    internal _g2200 _g219(string memberName, _g375 kind, string typeName, _g303 typeInfo, string qualifier, bool isStatic, out string ownerTypeName, bool isArray)
    {
        string key = isArray ? "Array" : _g834.StripArity(typeInfo == null ? TypeKey(typeName) : typeInfo._g310.Name);
        if (_membersByType.TryGetValue(key, out List<_g2200> members))
        {
            foreach (_g2200 member in members)
            {
                if (member._g284 == memberName && member._g282 == kind && member._g285 == isStatic)
                {
                    ownerTypeName = member._g287;
                    return member;
                }
            }
        }
        ownerTypeName = "";
        return null;
    }

    internal bool _g220(string memberName, string typeName, out string memberType)
    {
        if (_typedMembersByName.TryGetValue(memberName, out List<_g2200> members))
        {
            string key = TypeKey(typeName);
            foreach (_g2200 member in members)
            {
                if (member.Kind != _g375.Methods && (member._g287 == key || member.OwnerType == key))
                {
                    memberType = member.TypeText;
                    return true;
                }
            }
        }
        memberType = "";
        return false;
    }

    protected void Copyright_LorriVik_g221(string namespaceName, _g2466 delegateInfo)
    {
        _delegatesByName.AddValue(delegateInfo._g308, delegateInfo);
        if (namespaceName.Length > 0 && delegateInfo._g308.StartsWith(namespaceName + ".", StringComparison.Ordinal))
            _delegatesByName.AddValue(delegateInfo._g308.Substring(namespaceName.Length + 1), delegateInfo);
    }

    internal _g2466 _g223(string name, int genericCount)
    {
        if (_delegatesByName.TryGetValue(TypeKey(name), out List<_g2466> delegates))
        {
            foreach (_g2466 delegateInfo in delegates)
            {
                if (delegateInfo.Copyright_LorriVik_g231 == genericCount)
                    return delegateInfo;
            }
        }
        return null;
    }

    internal bool _g224(string name, int genericCount) => _g223(name, genericCount) != null;

    internal bool IsKnownName(string name)
    {
        if (HasType(name))
            return true;
        foreach (List<DotNetEventInfo> events in _eventsByNamespace.AsDictionary.Values)
        {
            if (events.Exists(eventEntry => eventEntry._name == name))
                return true;
        }
        return false;
    }
}
