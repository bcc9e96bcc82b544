using System;
using System.Reflection;
using InstantVBLogic;

internal static class TypeLookup
{
    internal static void SplitTypeAndMethod(ref string dottedName, out string typePart, out string methodPart, out bool isStaticReference, out bool isGenericType)
    {
        dottedName = dottedName.Trim();
        int end = 0;
        while (end < dottedName.Length)
        {
            if (dottedName[end] == '(')
            {
                int close = dottedName.IndexOf(')', end);
                if (string.CompareOrdinal(dottedName, end, "(Of ", 0, 4) != 0 || close == -1)
                    break;
                end = close;
            }
            end++;
        }
        string head = dottedName.Substring(0, end);
        int dot = head.LastIndexOf('.');
        typePart = dot > 0 ? head.Substring(0, dot) : "";
        methodPart = head.Substring(dot + 1);
        isGenericType = typePart.Contains("(Of ", StringComparison.Ordinal) || typePart.IndexOf('<') > -1;
        isStaticReference = typePart.Length > 0 && (char.IsLetter(typePart[0]) || typePart[0] == '_');
    }

    internal static ClassInfo FindClass(string typeName, out bool isGenericType, bool genericOnly)
    {
        isGenericType = typeName.Contains("(Of ", StringComparison.Ordinal) || typeName.IndexOf('<') > -1;
        DotNetTypeInfo typeInfo = OperationSupport.Instance.FindType(AssemblyTypeLoader.TypeKey(typeName), -1);
        if (typeInfo == null || (genericOnly && typeInfo.TypeParameterCount == 0))
            return null;
        return new ClassInfo(typeInfo.TypeName, "") { Kind = typeInfo.Kind, IsModule = typeInfo.IsModule };
    }

    internal static string GetMemberName(string dottedName, string typePart)
    {
        int start = typePart.Length + 1;
        int end = start;
        while (end < dottedName.Length && (char.IsLetterOrDigit(dottedName[end]) || dottedName[end] == '_'))
            end++;
        return start < end ? dottedName.Substring(start, end - start) : "";
    }
}

public partial class ClassInfo
{
    internal TypeKind Kind { get; init; }
    internal bool IsModule { get; init; }
    internal TypeNameParts Reference => new(ClassName, "", "");
}

internal sealed class CustomMethodInfo
{
    private CustomMethodInfo(MemberKind kind, string name, string declaringTypeName, bool isStatic, Type returnType)
    {
        Kind = kind;
        Name = name;
        DeclaringTypeName = declaringTypeName;
        IsStatic = isStatic;
        IsFunction = returnType.FullName != "System.Void";
        ReflectionHelper.GetTypeNameParts(returnType, out string typeName, out string genericPart, out string arrayPart);
        ReturnTypeName = IsFunction ? PostConversionAction.ToVBTypeName(typeName) + genericPart + arrayPart : "";
    }

    public MemberKind Kind { get; }
    public string Name { get; }
    public string DeclaringTypeName { get; }
    public bool IsStatic { get; }
    public bool IsFunction { get; }
    public string ReturnTypeName { get; }

    internal static CustomMethodInfo Create(MemberInfo member, string declaringTypeName, int parameterCount)
    {
        switch (member)
        {
            case MethodInfo method when !method.IsSpecialName && AcceptsArguments(method.GetParameters(), parameterCount):
                return new CustomMethodInfo(MemberKind.Methods, method.Name, declaringTypeName, method.IsStatic, method.ReturnType);
            case PropertyInfo property when AcceptsArguments(property.GetIndexParameters(), parameterCount):
                MethodInfo accessor = property.GetMethod ?? property.SetMethod;
                return new CustomMethodInfo(MemberKind.Properties, property.Name, declaringTypeName, accessor.IsStatic, property.PropertyType);
            case FieldInfo field when parameterCount <= 0:
                return new CustomMethodInfo(MemberKind.Fields, field.Name, declaringTypeName, field.IsStatic, field.FieldType);
            default:
                return null;
        }
    }

    private static bool AcceptsArguments(ParameterInfo[] parameters, int argumentCount)
    {
        if (argumentCount < 0 || argumentCount == parameters.Length)
            return true;
        int required = 0;
        foreach (ParameterInfo parameter in parameters)
        {
            if (ReflectionHelper.IsParamArray(parameter))
                return argumentCount >= required;
            if (!parameter.IsOptional)
                required++;
        }
        return argumentCount >= required && argumentCount <= parameters.Length;
    }
}
