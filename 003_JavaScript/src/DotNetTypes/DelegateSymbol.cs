using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

internal sealed class DelegateSymbol : ITypeReference
{
    public DelegateSymbol(string name, bool isFunction, string parameterList, int genericCount, int parameterCount, int requiredParameterCount, List<ParameterSymbol> parameters, List<string> parameterTypes)
    {
        TypeName = name;
        IsFunction = isFunction;
        ParameterList = parameterList;
        TypeParameterCount = genericCount;
        ParameterCount = parameterCount;
        RequiredParameterCount = requiredParameterCount;
        Parameters = parameters;
        ParameterTypes = parameterTypes;
    }

    public string TypeName { get; }
    public bool IsFunction { get; }
    public string ParameterList { get; }
    public int TypeParameterCount { get; }
    public int ParameterCount { get; }
    public int RequiredParameterCount { get; }
    public IReadOnlyList<ParameterSymbol> Parameters { get; }
    public IReadOnlyList<string> ParameterTypes { get; }
}

internal sealed class ExtensionMethodGroup
{
    public ExtensionMethodGroup(string fullName, string typeName, int genericCount, Type[] genericArguments, bool isVisualBasicRuntime, MethodInfo[] methods)
    {
        FullName = fullName;
        Name = typeName;
        TypeParameterCount = genericCount;
        GenericArguments = genericArguments;
        IsVisualBasicRuntime = isVisualBasicRuntime;
        Methods = methods;
    }

    public string FullName { get; }
    public string Name { get; }
    public int TypeParameterCount { get; }
    public Type[] GenericArguments { get; }
    public bool IsVisualBasicRuntime { get; }
    public MethodInfo[] Methods { get; }
}

internal static class ExtensionMethodScanner
{
    internal static void RegisterExtensionMethods(AssemblyTypeLoader loader, Type type, bool isVisualBasicRuntime)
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
        string declaringTypeName = ReflectionHelper.GetFullName(type);
        foreach (KeyValuePair<Type, List<MethodInfo>> group in groups)
        {
            string fullName = ReflectionHelper.GetFullName(group.Key);
            string typeName = ReflectionHelper.StripArity(group.Key.Name);
            foreach (MethodInfo method in group.Value)
                ExtensionMethodTable.Instance.Add(method.Name, typeName, declaringTypeName);
            loader.AddExtensionGroup(group.Key, new ExtensionMethodGroup(fullName, typeName, ReflectionHelper.GetArity(group.Key), group.Key.GetGenericArguments(), isVisualBasicRuntime, group.Value.ToArray()));
        }
    }

    internal static bool IsExtensionContainer(Type type) => type.IsAbstract && type.IsSealed && ReflectionHelper.HasAttribute(type.CustomAttributes, ExtensionAttributeName);

    internal static Type GetExtendedType(MethodInfo method)
    {
        bool isExtension = method.Module.Assembly.ReflectionOnly ? ReflectionHelper.HasAttribute(method.CustomAttributes, ExtensionAttributeName) : method.IsDefined(typeof(ExtensionAttribute), false);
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
