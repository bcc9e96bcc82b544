using System;
using System.Collections.Generic;
using System.Reflection;

internal enum WellKnownType
{
    None,
    SystemString,
    SystemConvert
}

internal sealed class DotNetTypeInfo : ITypeReference
{
    private DotNetTypeInfo _baseType;

    public DotNetTypeInfo(Type type, TypeKind kind)
    {
        ClrType = type;
        Kind = kind;
        TypeName = ReflectionHelper.GetFullName(type);
        Namespace = type.Namespace ?? "";
        TypeParameterCount = ReflectionHelper.GetArity(type);
        WellKnownType = TypeName == "System.String" ? WellKnownType.SystemString : TypeName == "System.Convert" ? WellKnownType.SystemConvert : WellKnownType.None;
    }

    public TypeKind Kind { get; }
    public string TypeName { get; }
    public string Namespace { get; }
    public Type ClrType { get; }
    public WellKnownType WellKnownType { get; }
    public int TypeParameterCount { get; }
    public List<string> StaticMemberNames { get; } = [];
    public int GenericParameterCount => TypeParameterCount;

    public DotNetTypeInfo BaseType => _baseType ??= ClrType.BaseType == null ? null : new DotNetTypeInfo(ClrType.BaseType, TypeKind.ClassType);

    public void AddNestedTypeName(string nestedTypeName) => StaticMemberNames.Add(nestedTypeName);

    public void AddStaticMethod(string name, bool hasReturnValue, int parameterCount, int requiredParameterCount, string genericPart, MemberOrigin origin, bool isGeneric) => StaticMemberNames.Add(name);

    public void AddStaticProperty(string name, string genericPart, MemberOrigin origin) => StaticMemberNames.Add(name);

    public void AddStaticField(string name, string genericPart, MemberOrigin origin) => StaticMemberNames.Add(name);

    public bool IsModule => ClrType.IsAbstract && ClrType.IsSealed || ReflectionHelper.HasAttribute(ClrType.CustomAttributes, "Microsoft.VisualBasic.CompilerServices.StandardModuleAttribute");

    public List<DotNetTypeInfo> BaseTypes
    {
        get
        {
            var baseTypes = new List<DotNetTypeInfo>();
            for (DotNetTypeInfo baseType = BaseType; baseType != null; baseType = baseType.BaseType)
                baseTypes.Add(baseType);
            foreach (Type implemented in ClrType.GetInterfaces())
                baseTypes.Add(new DotNetTypeInfo(implemented, TypeKind.InterfaceType));
            return baseTypes;
        }
    }

    public List<IndexerInfo> Indexers
    {
        get
        {
            var indexers = new List<IndexerInfo>();
            foreach (PropertyInfo property in ClrType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                ParameterInfo[] parameters = property.GetIndexParameters();
                if (parameters.Length == 0)
                    continue;
                int requiredParameterCount = Array.FindAll(parameters, parameter => !parameter.IsOptional).Length;
                ReflectionHelper.GetTypeNameParts(property.PropertyType, out string typeName, out string genericPart, out string arrayPart);
                indexers.Add(new IndexerInfo(property.Name, typeName + genericPart + arrayPart, requiredParameterCount, parameters.Length));
            }
            return indexers;
        }
    }
}
