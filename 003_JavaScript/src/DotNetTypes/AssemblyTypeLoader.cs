using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

internal abstract class AssemblyTypeLoader
{
    private readonly string _assemblyFile;
    private Assembly _assembly;
    private bool _isLoaded;
    private readonly Dictionary<string, List<Type>> _exportedTypes = new(StringComparer.Ordinal);
    private readonly Dictionary<string, List<Type>> _extensionContainers = new(StringComparer.Ordinal);
    private readonly HashSet<Type> _registeredTypes = [];
    private readonly Dictionary<Type, DotNetTypeInfo> _typeInfos = [];
    private readonly ConcurrentMultiMap<DotNetTypeInfo> _typesByName = new();
    private readonly ConcurrentMultiMap<DelegateSymbol> _delegatesByName = new();
    private readonly ConcurrentMultiMap<KnownMethodMember> _membersByType = new();
    private readonly ConcurrentMultiMap<KnownMethodMember> _typedMembersByName = new();
    private readonly ConcurrentMultiMap<DotNetEventInfo> _eventsByNamespace = new();
    private readonly HashSet<string> _valueTypeNames = [];

    protected readonly bool IsVisualBasicRuntime;
    protected readonly bool IsCoreAssembly;
    protected readonly ConcurrentDictionary<Type, List<KnownMethodMember>> MethodOverloads = new();
    protected readonly ConcurrentMultiMap<KnownMethodMember> Fields = new();
    protected readonly ConcurrentMultiMap<KnownMethodMember> Properties = new();
    protected readonly ConcurrentMultiMap<KnownMethodMember> Methods = new();
    protected readonly ConcurrentMultiMap<KnownMethodMember> MethodsWithParameters = new();
    protected readonly ConcurrentMultiMap<KnownMethodMember> Constructors = new();

    protected AssemblyTypeLoader(string assemblyFile) : this(null, assemblyFile, true)
    {
    }

    protected AssemblyTypeLoader(Assembly assembly, string assemblyFile, bool isCore)
    {
        _assembly = assembly;
        _assemblyFile = assemblyFile;
        IsCoreAssembly = isCore;
        IsVisualBasicRuntime = AssemblyName.StartsWith("Microsoft.VisualBasic", StringComparison.Ordinal);
    }

    internal string AssemblyName => Path.GetFileNameWithoutExtension(_assemblyFile);

    internal bool LoadFailed { get; private set; }

    protected abstract void LoadType(DotNetTypeInfo typeInfo);

    protected abstract void LoadTypeMembers(Type type, DotNetTypeInfo typeInfo, string typeName, string fullName, Type[] genericArguments, int genericCount, bool skipInterfaceMembers);

    protected abstract void LoadExtensionMethods(Type type, ExtensionMethodGroup extensionGroup);

    internal void AddExtensionGroup(Type type, ExtensionMethodGroup extensionGroup) => LoadExtensionMethods(type, extensionGroup);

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
                _assembly ??= IsCoreAssembly ? Assembly.Load(AssemblyName) : Assembly.LoadFrom(_assemblyFile);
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
                AddType(_exportedTypes, ReflectionHelper.GetFullName(type), type);
                AddType(_exportedTypes, ReflectionHelper.StripArity(type.Name), type);
            }
            foreach (Type type in types)
            {
                if (!ExtensionMethodScanner.IsExtensionContainer(type))
                    continue;
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
                {
                    Type extendedType = ExtensionMethodScanner.GetExtendedType(method);
                    if (extendedType == null)
                        continue;
                    AddType(_extensionContainers, ReflectionHelper.GetFullName(extendedType), type);
                    AddType(_extensionContainers, ReflectionHelper.StripArity(extendedType.Name), type);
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
            LoadType(GetTypeInfo(type));
        }
        catch (Exception exception) when (exception is TypeLoadException || exception is IOException || exception is NotSupportedException)
        {
        }
    }

    private DotNetTypeInfo GetTypeInfo(Type type)
    {
        if (!_typeInfos.TryGetValue(type, out DotNetTypeInfo typeInfo))
        {
            TypeKind kind;
            if (type.IsEnum)
                kind = TypeKind.EnumType;
            else if (type.IsValueType)
                kind = TypeKind.DotNetStructType;
            else if (type.IsInterface)
                kind = TypeKind.InterfaceType;
            else if (ReflectionHelper.IsDelegate(type))
                kind = TypeKind.DotNetDelegateType;
            else
                kind = TypeKind.ClassType;
            typeInfo = new DotNetTypeInfo(type, kind);
            _typeInfos.Add(type, typeInfo);
            _typesByName.AddValue(typeInfo.TypeName, typeInfo);
            _typesByName.AddValue(ReflectionHelper.StripArity(type.Name), typeInfo);
        }
        return typeInfo;
    }

    internal DotNetTypeInfo FindTypeInfo(string name, int arity)
    {
        Load();
        lock (_registeredTypes)
        {
            if (_exportedTypes.TryGetValue(TypeKey(name), out List<Type> types))
            {
                foreach (Type type in types)
                {
                    DotNetTypeInfo typeInfo = GetTypeInfo(type);
                    if (arity < 0 || typeInfo.TypeParameterCount == arity)
                        return typeInfo;
                }
            }
            return null;
        }
    }

    internal DotNetTypeInfo FindType(string name, int arity) => EnsureType(name) ? FindRegisteredType(TypeKey(name), arity) : null;

    protected bool IsValueTypeParameter(Type type) => type.IsGenericParameter && (type.GenericParameterAttributes & GenericParameterAttributes.NotNullableValueTypeConstraint) != 0;

    protected void AddMemberByName(KnownMethodMember member) => _typedMembersByName.AddValue(member.Name, member);

    protected void AddField(string typeName, KnownMethodMember member) => _membersByType.AddValue(typeName, member);

    protected void AddProperty(string typeName, KnownMethodMember member) => _membersByType.AddValue(typeName, member);

    protected void AddMethod(string typeName, KnownMethodMember member) => _membersByType.AddValue(typeName, member);

    protected void AddEvent(string namespaceName, DotNetEventInfo eventEntry) => _eventsByNamespace.AddValue(namespaceName, eventEntry);

    protected DotNetTypeInfo FindRegisteredType(string name, int arity)
    {
        if (_typesByName.TryGetValue(name, out List<DotNetTypeInfo> types))
        {
            foreach (DotNetTypeInfo typeInfo in types)
            {
                if (arity < 0 || typeInfo.TypeParameterCount == arity)
                    return typeInfo;
            }
        }
        return null;
    }

    protected void RegisterMembers(DotNetTypeInfo typeInfo)
    {
        Type type = typeInfo.ClrType;
        bool isObsolete = ReflectionHelper.HasAttribute(type.CustomAttributes, "System.ObsoleteAttribute");
        LoadTypeMembers(type, typeInfo, ReflectionHelper.StripArity(type.Name), typeInfo.TypeName, type.GetGenericArguments(), typeInfo.TypeParameterCount, isObsolete);
    }

    protected void AddValueType(string name, string namespaceName)
    {
        _valueTypeNames.Add(name);
        if (namespaceName.Length > 0 && name.StartsWith(namespaceName + ".", StringComparison.Ordinal))
            _valueTypeNames.Add(name.Substring(namespaceName.Length + 1));
    }

    internal bool IsValueType(string name) => EnsureType(name) && _valueTypeNames.Contains(TypeKey(name));

    protected static bool IsCompilerGeneratedName(string memberName) => memberName.IndexOfAny(['<', '>', '$']) > -1;

    internal KnownMethodMember FindMember(string memberName, MemberKind kind, string typeName, DotNetTypeInfo typeInfo, string qualifier, bool isStatic, out string ownerTypeName, bool isArray)
    {
        string key = isArray ? "Array" : ReflectionHelper.StripArity(typeInfo == null ? TypeKey(typeName) : typeInfo.ClrType.Name);
        if (_membersByType.TryGetValue(key, out List<KnownMethodMember> members))
        {
            foreach (KnownMethodMember member in members)
            {
                if (member.Name == memberName && member.Kind == kind && member.IsStatic == isStatic)
                {
                    ownerTypeName = member.Qualifier;
                    return member;
                }
            }
        }
        ownerTypeName = "";
        return null;
    }

    internal bool TryGetMemberType(string memberName, string typeName, out string memberType)
    {
        if (_typedMembersByName.TryGetValue(memberName, out List<KnownMethodMember> members))
        {
            string key = TypeKey(typeName);
            foreach (KnownMethodMember member in members)
            {
                if (member.Kind != MemberKind.Methods && (member.Qualifier == key || member.OwnerType == key))
                {
                    memberType = member.TypeText;
                    return true;
                }
            }
        }
        memberType = "";
        return false;
    }

    protected void AddDelegate(string namespaceName, DelegateSymbol delegateInfo)
    {
        _delegatesByName.AddValue(delegateInfo.TypeName, delegateInfo);
        if (namespaceName.Length > 0 && delegateInfo.TypeName.StartsWith(namespaceName + ".", StringComparison.Ordinal))
            _delegatesByName.AddValue(delegateInfo.TypeName.Substring(namespaceName.Length + 1), delegateInfo);
    }

    internal DelegateSymbol FindDelegate(string name, int genericCount)
    {
        if (_delegatesByName.TryGetValue(TypeKey(name), out List<DelegateSymbol> delegates))
        {
            foreach (DelegateSymbol delegateInfo in delegates)
            {
                if (delegateInfo.TypeParameterCount == genericCount)
                    return delegateInfo;
            }
        }
        return null;
    }

    internal bool IsDelegate(string name, int genericCount) => FindDelegate(name, genericCount) != null;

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
