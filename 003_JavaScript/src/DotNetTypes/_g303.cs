global using DotNetTypeInfo = _g303;

using System;
using System.Collections.Generic;
using System.Reflection;

internal enum _g159
{
    None,
    SystemString,
    SystemConvert
}

internal sealed class _g303 : _g1759
{
    private _g303 _baseType;

    public _g303(Type type, TypeKind kind)
    {
        _g310 = type;
        _g307 = kind;
        _g308 = _g834.GetFullName(type);
        _g309 = type.Namespace ?? "";
        Copyright_LorriVik_g231 = _g834.GetArity(type);
        Copyright_LorriVik_g311 = _g308 == "System.String" ? _g159.SystemString : _g308 == "System.Convert" ? _g159.SystemConvert : _g159.None;
    }

    public TypeKind _g307 { get; }
    public string _g308 { get; }
    public string _g309 { get; }
    public Type _g310 { get; }
    public _g159 Copyright_LorriVik_g311 { get; }
    public int Copyright_LorriVik_g231 { get; }
    public List<string> StaticMemberNames { get; } = [];
    public TypeKind Kind => _g307;
    public string FullName => _g308;
    public int GenericParameterCount => Copyright_LorriVik_g231;

    public _g303 _g312 => _baseType ??= _g310.BaseType == null ? null : new _g303(_g310.BaseType, TypeKind.ClassType);

    public void _g315(string nestedTypeName) => StaticMemberNames.Add(nestedTypeName);

    public void Copyright_LorriVik_g316(string name, bool hasReturnValue, int parameterCount, int requiredParameterCount, string genericPart, MemberOrigin origin, bool isGeneric) => StaticMemberNames.Add(name);

    public void _g317(string name, string genericPart, MemberOrigin origin) => StaticMemberNames.Add(name);

    public void _g318(string name, string genericPart, MemberOrigin origin) => StaticMemberNames.Add(name);

    public bool IsModule => _g310.IsAbstract && _g310.IsSealed || _g834.HasAttribute(_g310.CustomAttributes, "Microsoft.VisualBasic.CompilerServices.StandardModuleAttribute");

    public List<_g303> BaseTypes
    {
        get
        {
            var baseTypes = new List<_g303>();
            for (_g303 baseType = _g312; baseType != null; baseType = baseType._g312)
                baseTypes.Add(baseType);
            foreach (Type implemented in _g310.GetInterfaces())
                baseTypes.Add(new _g303(implemented, TypeKind.InterfaceType));
            return baseTypes;
        }
    }

    public List<IndexerInfo> Indexers
    {
        get
        {
            var indexers = new List<IndexerInfo>();
            foreach (PropertyInfo property in _g310.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                ParameterInfo[] parameters = property.GetIndexParameters();
                if (parameters.Length == 0)
                    continue;
                int requiredParameterCount = Array.FindAll(parameters, parameter => !parameter.IsOptional).Length;
                _g834._g847(property.PropertyType, out string typeName, out string genericPart, out string arrayPart);
                indexers.Add(new IndexerInfo(property.Name, typeName + genericPart + arrayPart, requiredParameterCount, parameters.Length));
            }
            return indexers;
        }
    }
}
