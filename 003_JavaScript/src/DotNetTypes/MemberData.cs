using System.Collections.Generic;
using InstantVBLogic.Utilities.SourceObjects;

internal sealed class MethodSignature
{
    public MethodSignature(string name, bool isFunction, bool isExternal, bool isProperty, int maximumArgumentCount, int minimumArgumentCount, bool hasParamArray, bool isShared, bool optionC)
    {
        _name = name;
        IsFunction = isFunction;
        IsAbstract = isExternal;
        IsProperty = isProperty;
        ParameterCount = maximumArgumentCount;
        MinArgumentCount = minimumArgumentCount;
        HasParamArray = hasParamArray;
        IsStatic = isShared;
        IsGenericMethod = optionC;
    }

    public string _name { get; private set; }
    public bool IsFunction { get; }
    public bool IsAbstract { get; }
    public bool IsProperty { get; }
    public bool IsStatic { get; }
    public int ParameterCount { get; }
    public int MinArgumentCount { get; }
    public bool IsGenericMethod { get; }
    public bool HasParamArray { get; }

    public void Rename(string memberName, string ownerName) => _name = memberName;
}

internal sealed class GenericParameterInfo
{
    public GenericParameterInfo() : this(-1, -1, -1, -1)
    {
    }

    public GenericParameterInfo(int typePosition, int methodPosition) : this(methodPosition, typePosition, -1, -1)
    {
    }

    public GenericParameterInfo(int methodPosition, int typePosition, int methodArrayPosition, int typeArrayPosition)
    {
        MethodPosition = methodPosition;
        TypePosition = typePosition;
        MethodArrayPosition = methodArrayPosition;
        TypeArrayPosition = typeArrayPosition;
    }

    public GenericParameterInfo(string typeName, string typeArguments) : this(-1, typeArguments.Length == 0 ? CurrentTypeParameterIndex(typeName) : -1, -1, -1)
    {
    }

    private static int CurrentTypeParameterIndex(string typeName)
    {
        IReadOnlyList<string> typeParameters = ConversionScope.Instance.TypeParameters;
        for (int index = 0; typeParameters != null && index < typeParameters.Count; index++)
        {
            if (typeParameters[index] == typeName)
                return index;
        }
        return -1;
    }

    public int MethodPosition { get; }
    public int TypePosition { get; }
    public int MethodArrayPosition { get; }
    public int TypeArrayPosition { get; }
    public bool IsGenericParameter => MethodPosition > -1 || TypePosition > -1 || MethodArrayPosition > -1 || TypeArrayPosition > -1;
    public string Name => TypePosition > -1 ? "T" + TypePosition : TypeArrayPosition > -1 ? "T" + TypeArrayPosition : "";
}

internal sealed class TypeNameParts
{
    public TypeNameParts(string typeName, string typeArguments, string arraySuffix)
    {
        TypeName = typeName;
        TypeArguments = typeArguments;
        ArraySuffix = arraySuffix;
    }

    public string TypeName { get; }
    public string TypeArguments { get; }
    public string ArraySuffix { get; }
}

internal sealed class ParameterSymbol
{
    private DeclaredTypeInfo _converter;

    public ParameterSymbol(string name, string typeName, string arraySuffix, string genericPart, string defaultValue, bool isByReference, bool isOut, GenericParameterInfo context, bool isParamArray)
    {
        _name = name;
        TypeName = typeName;
        ArraySuffix = arraySuffix;
        GenericArguments = genericPart;
        DefaultValue = defaultValue;
        IsByReference = isByReference;
        IsOut = isOut;
        GenericMap = context;
        IsParamArray = isParamArray;
    }

    public string _name { get; }
    public string TypeName { get; }
    public string ArraySuffix { get; }
    public string GenericArguments { get; }
    public string DefaultValue { get; }
    public bool IsByReference { get; }
    public bool IsOut { get; }
    public GenericParameterInfo GenericMap { get; }
    public bool IsParamArray { get; }
    public DeclaredTypeInfo Converter => _converter ??= new DeclaredTypeInfo(TypeName, GenericArguments, ArraySuffix);
    public ParameterSymbol Clone => (ParameterSymbol)MemberwiseClone();

    public void ResetConverter() => _converter = null;
}
