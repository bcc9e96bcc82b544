global using Copyright_LorriVik_g486 = _g486;
global using ElvaLin_g486 = _g486;
global using MethodSignature = _g486;
global using GenericTypeMap = _g939;
global using KnownParameter = _g2609;
global using ParameterDefinition = _g2609;

using System.Collections.Generic;
using InstantVBLogic.Utilities.SourceObjects;

internal sealed class _g486
{
    public _g486(string name, bool isFunction, bool isExternal, bool isProperty, int maximumArgumentCount, int minimumArgumentCount, bool hasParamArray, bool isShared, bool optionC)
    {
        _name = name;
        _g487 = isFunction;
        _g488 = isExternal;
        _g489 = isProperty;
        _g492 = maximumArgumentCount;
        _g493 = minimumArgumentCount;
        HasParamArray = hasParamArray;
        _g490 = isShared;
        _g495 = optionC;
    }

    public string _name { get; private set; }
    public bool _g487 { get; }
    public bool _g488 { get; }
    public bool _g489 { get; }
    public bool _g490 { get; }
    public int _g492 { get; }
    public int _g493 { get; }
    public bool _g495 { get; }
    public bool HasParamArray { get; }
    public bool IsGeneric => _g487;
    public bool IsExternal => _g488;
    public bool IsProperty => _g489;
    public int MaxArgumentCount => _g492;
    public int ParameterCount => _g492;
    public int MinArgumentCount => _g493;
    public int ParamArrayIndex => _g493;

    public void _g498(string memberName, string ownerName) => _name = memberName;
}

internal sealed class _g939
{
    public _g939() : this(-1, -1, -1, -1)
    {
    }

    public _g939(int typePosition, int methodPosition) : this(methodPosition, typePosition, -1, -1)
    {
    }

    public _g939(int methodPosition, int typePosition, int methodArrayPosition, int typeArrayPosition)
    {
        MethodPosition = methodPosition;
        TypePosition = typePosition;
        MethodArrayPosition = methodArrayPosition;
        TypeArrayPosition = typeArrayPosition;
    }

    public _g939(string typeName, string typeArguments) : this(-1, typeArguments.Length == 0 ? CurrentTypeParameterIndex(typeName) : -1, -1, -1)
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
    public int _g884 => TypePosition;
    public bool IsGenericParameter => MethodPosition > -1 || TypePosition > -1 || MethodArrayPosition > -1 || TypeArrayPosition > -1;
    public string Name => TypePosition > -1 ? "T" + TypePosition : TypeArrayPosition > -1 ? "T" + TypeArrayPosition : "";
}

internal sealed class _g499
{
    public _g499(string typeName, string typeArguments, string arraySuffix)
    {
        _g479 = typeName;
        _g480 = typeArguments;
        _g500 = arraySuffix;
    }

    public string _g479 { get; }
    public string _g480 { get; }
    public string _g500 { get; }
}

internal sealed class _g2609
{
    private DeclaredTypeInfo _converter;

    public _g2609(string name, string typeName, string arraySuffix, string genericPart, string defaultValue, bool isByReference, bool isOut, _g939 context, bool isParamArray)
    {
        _name = name;
        TypeName = typeName;
        ArraySuffix = arraySuffix;
        GenericPart = genericPart;
        DefaultValue = defaultValue;
        IsByReference = isByReference;
        IsOut = isOut;
        Context = context;
        IsParamArray = isParamArray;
    }

    public string _name { get; }
    public string TypeName { get; }
    public string ArraySuffix { get; }
    public string GenericPart { get; }
    public string DefaultValue { get; }
    public bool IsByReference { get; }
    public bool IsOut { get; }
    public _g939 Context { get; }
    public bool IsParamArray { get; }
    public string DataType => TypeName;
    public string GenericArguments => GenericPart;
    public _g939 GenericParameterName => Context;
    public DeclaredTypeInfo Converter => _converter ??= new DeclaredTypeInfo(TypeName, GenericPart, ArraySuffix);
    public _g2609 _g357 => (_g2609)MemberwiseClone();

    public void _g2612() => _converter = null;
}
