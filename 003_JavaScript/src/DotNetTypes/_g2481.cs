global using Copyright_LorriVik_g2481 = _g2481;
global using MethodData = _g2481;
global using ParameterTypeInfo = _g2468;

using System;
using System.Collections.Generic;

internal sealed class _g2481 : _g1759
{
    private readonly Dictionary<string, _g2468> _members = [];
    private List<BaseTypeData> _baseTypes;

    public _g2481(string name, List<_g2478> typeArguments, int parameterCount)
    {
        Name = name;
        TypeArguments = typeArguments;
        ParameterCount = parameterCount;
    }

    public string Name { get; }
    public IReadOnlyList<_g2478> TypeArguments { get; }
    public int ParameterCount { get; }
    public string _g308 => Name;
    public int Copyright_LorriVik_g231 => ParameterCount;
    public ICollection<string> PropertyNames { get; } = new HashSet<string>();
    public IReadOnlyDictionary<string, _g2468> _g179 => _members;
    public IReadOnlyDictionary<string, _g2468> MethodNameAndParameterCountDictionary => _members;

    public IEnumerable<BaseTypeData> BaseTypes
    {
        get
        {
            if (_baseTypes == null)
            {
                _baseTypes = [];
                _g303 typeInfo = InstantVBLogic.OperationSupport.Instance.FindTypeByFullName(Name, ParameterCount);
                if (typeInfo != null)
                {
                    foreach (Type implemented in typeInfo._g310.GetInterfaces())
                    {
                        _g834._g847(implemented, out string typeName, out string genericPart, out _);
                        string typeArguments = genericPart.Length > 0 ? genericPart.Substring(1, genericPart.Length - 2) : "";
                        _baseTypes.Add(new BaseTypeData(typeName, _g834.GetArity(implemented), typeArguments));
                    }
                }
            }
            return _baseTypes;
        }
    }

    public void _g2482(string eventName) => PropertyNames.Add(eventName);

    public void _g2483(string name, int parameterCount, List<string> parameterTypes, string returnTypeName, List<_g2609> parameters, bool isProperty, bool canRead, bool canWrite, string forTypeName)
    {
        if (isProperty)
            PropertyNames.Add(name);
        string key = PostConversionAction.GetJoinedMethodName(name, parameterCount, parameterTypes, PostConversionAction.GetDotNetTypeForUnifiedTypeName(returnTypeName));
        _members.TryAdd(key, new _g2468(name, parameterCount, returnTypeName, parameters, isProperty, canRead, canWrite, forTypeName));
    }
}

internal sealed class _g2468
{
    public _g2468(string name, int argumentCount, string returnTypeName, List<_g2609> parameters, bool isProperty, bool canRead, bool canWrite, string forTypeName)
    {
        Copyright_LorriVik_g2346 = name;
        ArgumentCount = argumentCount;
        _g489 = isProperty;
        _g487 = !isProperty && returnTypeName != "Void";
        Copyright_LorriVik_g2471 = PostConversionAction.GetDotNetTypeForUnifiedTypeName(returnTypeName.TrimEnd('`'));
        _g2472 = canRead;
        _g2473 = canWrite;
        ForTypeName = forTypeName;
        Copyright_LorriVik_g2476 = "";
        _g2477 = "";
        if (parameters == null)
            return;
        foreach (_g2609 parameter in parameters)
        {
            string separator = Copyright_LorriVik_g2476.Length > 0 ? ", " : "";
            string passing = parameter.IsParamArray ? "ParamArray " : parameter.IsByReference || parameter.IsOut ? "ByRef " : "ByVal ";
            string declaration = passing + parameter._name + " As " + parameter.TypeName + parameter.GenericPart + parameter.ArraySuffix;
            if (parameter.DefaultValue.Length > 0)
            {
                declaration = "Optional " + declaration + " = " + parameter.DefaultValue;
                TypeParameters ??= [];
                TypeParameters.Add(parameter.DefaultValue);
            }
            Copyright_LorriVik_g2476 += separator + declaration;
            _g2477 += separator + parameter._name;
        }
    }

    public string Copyright_LorriVik_g2346 { get; }
    public int ArgumentCount { get; }
    public bool _g487 { get; }
    public bool _g489 { get; }
    public string Copyright_LorriVik_g2471 { get; }
    public bool _g2472 { get; }
    public bool _g2473 { get; }
    public bool _g2474 => _g489 && Copyright_LorriVik_g2346 == "Item";
    public string Copyright_LorriVik_g2476 { get; }
    public string _g2477 { get; }
    public List<string> TypeParameters { get; }
    public string ForTypeName { get; }
    public string MethodName => Copyright_LorriVik_g2346;
}

internal sealed class _g2478
{
    public _g2478(string typeName, string arrayDescription, int rank)
    {
        TypeName = typeName;
        ArrayDescription = arrayDescription;
        Rank = rank;
    }

    public string TypeName { get; }
    public string ArrayDescription { get; }
    public int Rank { get; }
}

internal sealed class BaseTypeData
{
    public BaseTypeData(string typeName, int parameterCount, string genericName)
    {
        TypeName = typeName;
        ParameterCount = parameterCount;
        GenericName = genericName;
    }

    public string TypeName { get; }
    public int ParameterCount { get; }
    public string GenericName { get; }
}
