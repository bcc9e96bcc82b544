using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

internal static class ReflectionHelper
{
    internal const BindingFlags AllMembers = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;

    internal static string GetShortAssemblyName(string assemblyReference)
    {
        int comma = assemblyReference.IndexOf(',');
        return (comma == -1 ? assemblyReference : assemblyReference.Substring(0, comma)).Trim();
    }

    internal static GenericParameterInfo GetGenericParameterInfo(Type[] typeGenericArguments, Type[] methodGenericArguments, string typeName, string genericPart, string arrayPart)
    {
        int methodPosition = PositionOf(methodGenericArguments, typeName);
        int typePosition = PositionOf(typeGenericArguments, typeName);
        if (arrayPart.Length > 0)
            return new GenericParameterInfo(-1, -1, methodPosition, typePosition);
        return new GenericParameterInfo(methodPosition, typePosition, -1, -1);
    }

    private static int PositionOf(Type[] genericArguments, string typeName)
    {
        if (genericArguments != null)
        {
            for (int index = 0; index < genericArguments.Length; index++)
            {
                if (genericArguments[index].Name == typeName)
                    return index;
            }
        }
        return -1;
    }

    internal static bool IsParamArray(ParameterInfo parameter) => HasAttribute(parameter.CustomAttributes, "System.ParamArrayAttribute");

    internal static bool IsNamedNonDelegateType(Type type, string typeName) => typeName.Length > 0 && !IsDelegate(type);

    internal static void GetTypeNameParts(Type type, out string typeName, out string genericPart, out string arrayPart)
    {
        arrayPart = "";
        while (type.HasElementType && !type.IsArray)
            type = type.GetElementType();
        while (type.IsArray)
        {
            arrayPart += "[" + new string(',', type.GetArrayRank() - 1) + "]";
            type = type.GetElementType();
        }
        genericPart = "";
        if (type.IsGenericParameter)
        {
            typeName = type.Name;
            return;
        }
        typeName = GetFullName(type);
        if (type.IsGenericType)
        {
            foreach (Type argument in type.GetGenericArguments())
            {
                GetTypeNameParts(argument, out string argumentName, out string argumentGenericPart, out string argumentArrayPart);
                genericPart += (genericPart.Length == 0 ? "<" : ", ") + argumentName + argumentGenericPart + argumentArrayPart;
            }
            genericPart += ">";
        }
    }

    internal static string GetSimpleNameWithBacktick(string typeName) => typeName.Substring(typeName.LastIndexOf('.') + 1) + "`";

    internal static string GetDefaultValueText(ParameterInfo parameter)
    {
        object value = parameter.RawDefaultValue;
        if (value == null || value == DBNull.Value || value == Missing.Value)
            return "Nothing";
        switch (value)
        {
            case string text:
                return "\"" + text.Replace("\"", "\"\"") + "\"";
            case bool flag:
                return flag ? "True" : "False";
            case char character:
                return "\"" + character + "\"c";
            default:
                return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    internal static void GetPropertyAccessors(PropertyInfo property, out MethodInfo getter, out MethodInfo setter, out bool canRead, out bool canWrite, out bool isStatic, out bool isProtected, out bool isAbstract)
    {
        getter = Visible(property.GetMethod);
        setter = Visible(property.SetMethod);
        canRead = getter != null;
        canWrite = setter != null;
        MethodInfo accessor = getter ?? setter;
        isStatic = accessor != null && accessor.IsStatic;
        isProtected = accessor != null && !(getter != null && getter.IsPublic) && !(setter != null && setter.IsPublic);
        isAbstract = accessor != null && accessor.IsAbstract;
    }

    internal static void GetPropertyAccessors(PropertyInfo property, out bool canRead, out bool canWrite, out bool isStatic, out bool isProtected, out bool isAbstract)
    {
        GetPropertyAccessors(property, out _, out _, out canRead, out canWrite, out isStatic, out isProtected, out isAbstract);
    }

    private static MethodInfo Visible(MethodInfo accessor)
    {
        if (accessor != null && (accessor.IsPublic || accessor.IsFamily || accessor.IsFamilyOrAssembly))
            return accessor;
        return null;
    }

    internal static bool IsGenericTypeDefinition(Type type) => type.IsGenericTypeDefinition && !type.IsNested;

    internal static Type[] GetGenericArguments(Type type) => type.GetGenericArguments();

    internal static void GetPassingMode(ParameterInfo parameter, out bool isByRef, out bool isOut)
    {
        isOut = parameter.IsOut && parameter.ParameterType.IsByRef;
        isByRef = parameter.ParameterType.IsByRef && !isOut;
    }

    internal static bool TryGetGenericParameterPositions(ParameterInfo parameter, string typeName, string genericPart, string arrayPart, Type[] methodGenericArguments, Type[] typeGenericArguments, out int methodPosition, out int typePosition, out int methodArrayPosition, out int typeArrayPosition)
    {
        methodPosition = typePosition = methodArrayPosition = typeArrayPosition = -1;
        Type type = parameter.ParameterType;
        while (type.HasElementType)
            type = type.GetElementType();
        if (!type.IsGenericParameter)
            return false;
        bool isMethodParameter = type.DeclaringMethod != null;
        if (arrayPart.Length == 0 && isMethodParameter)
            methodPosition = type.GenericParameterPosition;
        else if (arrayPart.Length == 0)
            typePosition = type.GenericParameterPosition;
        else if (isMethodParameter)
            methodArrayPosition = type.GenericParameterPosition;
        else
            typeArrayPosition = type.GenericParameterPosition;
        return true;
    }

    internal static HashSet<string> GetIndexerNames(Type type)
    {
        var indexerNames = new HashSet<string>();
        foreach (PropertyInfo property in type.GetProperties(AllMembers))
        {
            if (property.GetIndexParameters().Length > 0)
                indexerNames.Add(property.Name);
        }
        return indexerNames;
    }

    internal static List<ParameterSymbol> CreateParameterSymbols(ParameterInfo[] parameters, Type[] methodGenericArguments, Type[] typeGenericArguments, out int requiredParameterCount, out bool hasParamArray)
    {
        var details = new List<ParameterSymbol>();
        requiredParameterCount = 0;
        hasParamArray = false;
        foreach (ParameterInfo parameter in parameters)
        {
            GetTypeNameParts(parameter.ParameterType, out string typeName, out string genericPart, out string arrayPart);
            TryGetGenericParameterPositions(parameter, typeName, genericPart, arrayPart, methodGenericArguments, typeGenericArguments, out int methodPosition, out int typePosition, out int methodArrayPosition, out int typeArrayPosition);
            bool isParamArray = IsParamArray(parameter);
            hasParamArray |= isParamArray;
            if (!parameter.IsOptional && !isParamArray)
                requiredParameterCount++;
            GetPassingMode(parameter, out bool isByRef, out bool isOut);
            details.Add(new ParameterSymbol(parameter.Name, PostConversionAction.ToVBTypeName(typeName), arrayPart.Length > 0 ? CodeParser.ConvertArrayRank(arrayPart) : "", genericPart.Length > 0 ? GenericsHelper.ConvertGenericArguments(genericPart) : "",
                parameter.IsOptional ? GetDefaultValueText(parameter) : "", isByRef, isOut, new GenericParameterInfo(methodPosition, typePosition, methodArrayPosition, typeArrayPosition), isParamArray));
        }
        return details;
    }

    internal static string GetFullName(Type type)
    {
        if (type.IsGenericType && !type.IsGenericTypeDefinition)
            type = type.GetGenericTypeDefinition();
        string name = StripArity(type.Name);
        if (type.DeclaringType != null)
            return GetFullName(type.DeclaringType) + "." + name;
        return string.IsNullOrEmpty(type.Namespace) ? name : type.Namespace + "." + name;
    }

    internal static string StripArity(string name)
    {
        int tick = name.IndexOf('`');
        return tick == -1 ? name : name.Substring(0, tick);
    }

    internal static int GetArity(Type type)
    {
        int tick = type.Name.IndexOf('`');
        return tick == -1 ? 0 : int.Parse(type.Name.Substring(tick + 1), CultureInfo.InvariantCulture);
    }

    internal static bool HasAttribute(IEnumerable<CustomAttributeData> attributes, string attributeName)
    {
        foreach (CustomAttributeData attribute in attributes)
        {
            if (attribute.AttributeType.FullName == attributeName)
                return true;
        }
        return false;
    }

    internal static bool IsDelegate(Type type) => type.BaseType != null && type.BaseType.FullName == "System.MulticastDelegate";

    internal static bool Implements(Type type, string interfaceName)
    {
        if (type.FullName == interfaceName)
            return true;
        foreach (Type implemented in type.GetInterfaces())
        {
            if (GetFullName(implemented) == interfaceName)
                return true;
        }
        return false;
    }

    internal static int CountTypeArguments(string genericPart)
    {
        if (genericPart.Length == 0)
            return 0;
        int count = 1;
        int depth = 0;
        foreach (char character in genericPart)
        {
            if (character == '<' || character == '(')
                depth++;
            else if (character == '>' || character == ')')
                depth--;
            else if (character == ',' && depth == 1)
                count++;
        }
        return count;
    }
}
