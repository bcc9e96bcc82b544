using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;

internal enum MemberKind
{
    Methods,
    Properties,
    Fields
}

internal enum QualifierMode
{
    Global,
    TwoDotsLess
}

internal abstract class KnownMember
{
    protected KnownMember(MemberKind kind, string name, bool isProtected, bool isStatic, string ownerType, string qualifier, int genericCount, bool canRead, bool canWrite, IReadOnlyList<ParameterSymbol> parameters, int requiredParameterCount, GenericParameterInfo genericMap, bool isFunction, bool isAbstract, bool isGeneric)
    {
        Kind = kind;
        Name = name;
        IsProtected = isProtected;
        IsStatic = isStatic;
        OwnerType = ownerType;
        Qualifier = qualifier;
        ArgumentCount = genericCount;
        AllowsCallWithoutParentheses = canRead;
        IsExtensionMethod = canWrite;
        Parameters = parameters;
        GenericMap = genericMap;
        HasReturnType = kind != MemberKind.Methods || isFunction;
        bool hasParamArray = parameters != null && parameters.Count > 0 && parameters[parameters.Count - 1].IsParamArray;
        Signature = new MethodSignature(name, isFunction, isAbstract, kind == MemberKind.Properties, parameters?.Count ?? 0, requiredParameterCount, hasParamArray, isStatic, isGeneric);
    }

    public MemberKind Kind { get; }
    public string Name { get; }
    public bool IsProtected { get; }
    public bool IsStatic { get; }
    public string OwnerType { get; }
    public string Qualifier { get; }
    public int ArgumentCount { get; }
    public bool AllowsCallWithoutParentheses { get; }
    public bool IsExtensionMethod { get; }
    public IReadOnlyList<ParameterSymbol> Parameters { get; }
    public GenericParameterInfo GenericMap { get; }
    public MethodSignature Signature { get; }
    public bool HasReturnType { get; }
    public int OverloadIndex { get; private set; }
    public abstract MemberTypeInfo ReturnType { get; }

    public void SetOverloadIndex(List<KnownMethodMember> overloads) => OverloadIndex = overloads.Count;
}

internal sealed partial class KnownMethodMember
{
    public bool UseShortQualifier => _useShortQualifier;

    public string TypeText => PostConversionAction.ToVBTypeName(_returnTypeName) + (_returnGenericPart.Length > 0 ? GenericsHelper.ConvertGenericArguments(_returnGenericPart) : "") + (_returnArraySuffix.Length > 0 ? CodeParser.ConvertArrayRank(_returnArraySuffix) : "");

    public void GetReturnTypeParts(out string delegateTypeText, out string genericPart, out string arraySuffix, out bool disablesDelegateOption)
    {
        delegateTypeText = _returnTypeName;
        genericPart = _returnGenericPart;
        arraySuffix = _returnArraySuffix;
        disablesDelegateOption = !InstantVBLogic.OperationSupport.Instance.IsDelegate(_returnTypeName, ReflectionHelper.CountTypeArguments(_returnGenericPart));
    }
}

internal sealed class ExtensionMethodTable
{
    private readonly ConcurrentDictionary<string, string> _declaringTypes = new();

    internal static ExtensionMethodTable Instance { get; } = new();

    internal void Add(string methodName, string extendedTypeName, string declaringTypeName) => _declaringTypes.TryAdd(extendedTypeName + "." + methodName, declaringTypeName);

    internal bool TryGetExtensionMethod(string methodName, string extendedTypeName, out string declaringTypeName) => _declaringTypes.TryGetValue(extendedTypeName + "." + methodName, out declaringTypeName);
}
