using System;
using System.Collections.Generic;

internal sealed class InterfaceSymbol : ITypeReference
{
    private readonly Dictionary<string, InterfaceMember> _members = [];
    private List<BaseTypeData> _baseTypes;

    public InterfaceSymbol(string name, List<TypeArgumentInfo> typeArguments, int parameterCount)
    {
        Name = name;
        TypeArguments = typeArguments;
        ParameterCount = parameterCount;
    }

    public string Name { get; }
    public IReadOnlyList<TypeArgumentInfo> TypeArguments { get; }
    public int ParameterCount { get; }
    public string TypeName => Name;
    public int TypeParameterCount => ParameterCount;
    public ICollection<string> PropertyNames { get; } = new HashSet<string>();
    public IReadOnlyDictionary<string, InterfaceMember> Methods => _members;

    public IEnumerable<BaseTypeData> BaseTypes
    {
        get
        {
            if (_baseTypes == null)
            {
                _baseTypes = [];
                DotNetTypeInfo typeInfo = InstantVBLogic.OperationSupport.Instance.FindType(Name, ParameterCount);
                if (typeInfo != null)
                {
                    foreach (Type implemented in typeInfo.ClrType.GetInterfaces())
                    {
                        ReflectionHelper.GetTypeNameParts(implemented, out string typeName, out string genericPart, out _);
                        string typeArguments = genericPart.Length > 0 ? genericPart.Substring(1, genericPart.Length - 2) : "";
                        _baseTypes.Add(new BaseTypeData(typeName, ReflectionHelper.GetArity(implemented), typeArguments));
                    }
                }
            }
            return _baseTypes;
        }
    }

    public void AddEvent(string eventName) => PropertyNames.Add(eventName);

    public void AddMember(string name, int parameterCount, List<string> parameterTypes, string returnTypeName, List<ParameterSymbol> parameters, bool isProperty, bool canRead, bool canWrite, string forTypeName)
    {
        if (isProperty)
            PropertyNames.Add(name);
        string key = PostConversionAction.GetJoinedMethodName(name, parameterCount, parameterTypes, PostConversionAction.ConvertTypeNameToVB(returnTypeName));
        _members.TryAdd(key, new InterfaceMember(name, parameterCount, returnTypeName, parameters, isProperty, canRead, canWrite, forTypeName));
    }
}

internal sealed class InterfaceMember
{
    public InterfaceMember(string name, int argumentCount, string returnTypeName, List<ParameterSymbol> parameters, bool isProperty, bool canRead, bool canWrite, string forTypeName)
    {
        MethodName = name;
        ArgumentCount = argumentCount;
        IsProperty = isProperty;
        IsFunction = !isProperty && returnTypeName != "Void";
        ReturnTypeName = PostConversionAction.ConvertTypeNameToVB(returnTypeName.TrimEnd('`'));
        CanRead = canRead;
        CanWrite = canWrite;
        ForTypeName = forTypeName;
        ParameterList = "";
        ArgumentList = "";
        if (parameters == null)
            return;
        foreach (ParameterSymbol parameter in parameters)
        {
            string separator = ParameterList.Length > 0 ? ", " : "";
            string passing = parameter.IsParamArray ? "ParamArray " : parameter.IsByReference || parameter.IsOut ? "ByRef " : "ByVal ";
            string declaration = passing + parameter._name + " As " + parameter.TypeName + parameter.GenericArguments + parameter.ArraySuffix;
            if (parameter.DefaultValue.Length > 0)
            {
                declaration = "Optional " + declaration + " = " + parameter.DefaultValue;
                TypeParameters ??= [];
                TypeParameters.Add(parameter.DefaultValue);
            }
            ParameterList += separator + declaration;
            ArgumentList += separator + parameter._name;
        }
    }

    public string MethodName { get; }
    public int ArgumentCount { get; }
    public bool IsFunction { get; }
    public bool IsProperty { get; }
    public string ReturnTypeName { get; }
    public bool CanRead { get; }
    public bool CanWrite { get; }
    public bool IsIndexer => IsProperty && MethodName == "Item";
    public string ParameterList { get; }
    public string ArgumentList { get; }
    public List<string> TypeParameters { get; }
    public string ForTypeName { get; }
}

internal sealed class TypeArgumentInfo
{
    public TypeArgumentInfo(string typeName, string arrayDescription, int rank)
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
