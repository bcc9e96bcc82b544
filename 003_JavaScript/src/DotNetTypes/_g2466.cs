global using Copyright_LorriVik_g2466 = _g2466;

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

internal sealed class _g2466 : _g1759
{
    public _g2466(string name, bool isFunction, string parameterList, int genericCount, int parameterCount, int requiredParameterCount, List<_g2609> parameters, List<string> parameterTypes)
    {
        _g308 = name;
        _g487 = isFunction;
        _g2467 = parameterList;
        Copyright_LorriVik_g231 = genericCount;
        ParameterCount = parameterCount;
        RequiredParameterCount = requiredParameterCount;
        Parameters = parameters;
        ParameterTypes = parameterTypes;
    }

    public string _g308 { get; }
    public bool _g487 { get; }
    public string _g2467 { get; }
    public int Copyright_LorriVik_g231 { get; }
    public int ParameterCount { get; }
    public int RequiredParameterCount { get; }
    public IReadOnlyList<_g2609> Parameters { get; }
    public IReadOnlyList<string> ParameterTypes { get; }
    public bool IsFunction => _g487;
}

internal sealed class _g228
{
    public _g228(string fullName, string typeName, int genericCount, Type[] genericArguments, bool isVisualBasicRuntime, MethodInfo[] methods)
    {
        _g229 = fullName;
        _g230 = typeName;
        Copyright_LorriVik_g231 = genericCount;
        _g232 = genericArguments;
        _g233 = isVisualBasicRuntime;
        _g234 = methods;
    }

    public string _g229 { get; }
    public string _g230 { get; }
    public int Copyright_LorriVik_g231 { get; }
    public Type[] _g232 { get; }
    public bool _g233 { get; }
    public MethodInfo[] _g234 { get; }
}

internal static class _g235
{
    internal static void _g245(_g160 loader, Type type, bool isVisualBasicRuntime)
    {
        if (!IsExtensionContainer(type))
            return;
        var groups = new Dictionary<Type, List<MethodInfo>>();
        foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
        {
            Type extendedType = GetExtendedType(method);
            if (extendedType == null)
                continue;
            if (!groups.TryGetValue(extendedType, out List<MethodInfo> methods))
                groups.Add(extendedType, methods = []);
            methods.Add(method);
        }
        string declaringTypeName = _g834.GetFullName(type);
        foreach (KeyValuePair<Type, List<MethodInfo>> group in groups)
        {
            string fullName = _g834.GetFullName(group.Key);
            string typeName = _g834.StripArity(group.Key.Name);
            foreach (MethodInfo method in group.Value)
                ExtensionMethodTable.Instance.Add(method.Name, typeName, declaringTypeName);
            loader.AddExtensionGroup(group.Key, new _g228(fullName, typeName, _g834.GetArity(group.Key), group.Key.GetGenericArguments(), isVisualBasicRuntime, group.Value.ToArray()));
        }
    }

    internal static bool IsExtensionContainer(Type type) => type.IsAbstract && type.IsSealed && _g834.HasAttribute(type.CustomAttributes, ExtensionAttributeName);

    internal static Type GetExtendedType(MethodInfo method)
    {
        bool isExtension = method.Module.Assembly.ReflectionOnly ? _g834.HasAttribute(method.CustomAttributes, ExtensionAttributeName) : method.IsDefined(typeof(ExtensionAttribute), false);
        ParameterInfo[] parameters = isExtension ? method.GetParameters() : [];
        if (parameters.Length == 0)
            return null;
        Type extendedType = parameters[0].ParameterType;
        if (extendedType.IsByRef)
            extendedType = extendedType.GetElementType();
        if (extendedType.IsGenericParameter || extendedType.IsArray || extendedType.IsPointer)
            return null;
        return extendedType.IsGenericType ? extendedType.GetGenericTypeDefinition() : extendedType;
    }

    private const string ExtensionAttributeName = "System.Runtime.CompilerServices.ExtensionAttribute";
}
