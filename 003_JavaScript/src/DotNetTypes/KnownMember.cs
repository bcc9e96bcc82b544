global using _g2200 = KnownMethodMember;
global using MemberKind = _g375;

using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;

internal enum _g375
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
    protected KnownMember(MemberKind kind, string name, bool isProtected, bool isStatic, string ownerType, string qualifier, int genericCount, bool canRead, bool canWrite, IReadOnlyList<KnownParameter> parameters, int requiredParameterCount, GenericTypeMap genericMap, bool isFunction, bool isAbstract, bool isGeneric)
    {
        Kind = kind;
        Name = name;
        IsProtected = isProtected;
        _g285 = isStatic;
        OwnerType = ownerType;
        Qualifier = qualifier;
        ArgumentCount = genericCount;
        AllowsCallWithoutParentheses = canRead;
        IsExtensionMethod = canWrite;
        Parameters = parameters;
        GenericMap = genericMap;
        HasReturnType = kind != MemberKind.Methods || isFunction;
        bool hasParamArray = parameters != null && parameters.Count > 0 && parameters[parameters.Count - 1].IsParamArray;
        Signature = new _g486(name, isFunction, isAbstract, kind == MemberKind.Properties, parameters?.Count ?? 0, requiredParameterCount, hasParamArray, isStatic, isGeneric);
    }

    public MemberKind Kind { get; }
    public string Name { get; }
    public bool IsProtected { get; }
    public bool _g285 { get; }
    public string OwnerType { get; }
    public string Qualifier { get; }
    public int ArgumentCount { get; }
    public bool AllowsCallWithoutParentheses { get; }
    public bool IsExtensionMethod { get; }
    public IReadOnlyList<KnownParameter> Parameters { get; }
    public GenericTypeMap GenericMap { get; }
    public _g486 Signature { get; }
    public bool HasReturnType { get; }
    public int OverloadIndex { get; private set; }
    public string AlternateName => OwnerType;
    public abstract ResolvedType ReturnType { get; }
    public MemberKind _g282 => Kind;
    public string _g284 => Name;
    public string _g287 => Qualifier;
    public _g486 _g292 => Signature;
    public IReadOnlyList<KnownParameter> _g293 => Parameters;
    public bool _g294 => AllowsCallWithoutParentheses;
    public bool _g295 => IsExtensionMethod;
    public ResolvedType _g297 => ReturnType;

    public void _g299(List<_g2200> overloads) => OverloadIndex = overloads.Count;
}

internal sealed partial class KnownMethodMember
{
    public bool _g289 => _useShortQualifier;
    public bool _g772 => IsReadOnly;
    public IReadOnlyList<string> Copyright_LorriVik_g2206 => Aliases;

    public string TypeText => _g2108._g2123(_returnTypeName) + (_returnGenericPart.Length > 0 ? GenericsHelper.ConvertGenericArguments(_returnGenericPart) : "") + (_returnArraySuffix.Length > 0 ? Copyright_LorriVik_g1536.ConvertArrayRank(_returnArraySuffix) : "");

    public void Copyright_LorriVik_g301(out string delegateTypeText, out string genericPart, out string arraySuffix, out bool disablesDelegateOption)
    {
        delegateTypeText = _returnTypeName;
        genericPart = _returnGenericPart;
        arraySuffix = _returnArraySuffix;
        disablesDelegateOption = !InstantVBLogic.OperationSupport.Instance._g224(_returnTypeName, _g834.CountTypeArguments(_returnGenericPart));
    }

    public bool Copyright_LorriVik_g2211(ref string line, int index, string qualifier, int position, StringBuilder result, List<string> arguments, int argumentStart, _g2323 context, _g1288 scope)
        => TryConvertExtensionArguments(ref line, index, qualifier, position, result, arguments, argumentStart, context, scope);

    public bool _g2212(ref string line, int position, string qualifier, bool isStatement, StringBuilder result, List<string> arguments, int argumentStart, bool useShortQualifier, _g2323 context, _g1288 scope)
        => TryConvertArguments(ref line, position, qualifier, isStatement, result, arguments, argumentStart, useShortQualifier, context, scope);

    public bool _g2147(string line, int index, int parameterIndex, string qualifier) => IsDelegateParameterCall(line, index, parameterIndex, qualifier);

    public bool _g2155(string line, string qualifier, int position) => IsMatch(line, qualifier, position);

    public bool _g2158(string line, int index, string qualifier) => IsSubCall(line, index, qualifier);

    public bool _g2184(ref string line, bool isStatement, bool useShortQualifier, string qualifier, ref int position) => TryConvertGenericCall(ref line, isStatement, useShortQualifier, qualifier, ref position);

    public bool _g2185(ref string line, bool isStatement, bool useShortQualifier, string qualifier, ref int position) => TryConvertCall(ref line, isStatement, useShortQualifier, qualifier, ref position);

    public bool Copyright_LorriVik_g2186(ref string line, bool isStatement, bool useShortQualifier, string qualifier, ref int position) => TryConvertPropertyAccess(ref line, isStatement, useShortQualifier, qualifier, ref position);
}

internal sealed class ExtensionMethodTable
{
    private readonly ConcurrentDictionary<string, string> _declaringTypes = new();

    internal static ExtensionMethodTable Instance { get; } = new();

    internal void Add(string methodName, string extendedTypeName, string declaringTypeName) => _declaringTypes.TryAdd(extendedTypeName + "." + methodName, declaringTypeName);

    internal bool TryGetExtensionMethod(string methodName, string extendedTypeName, out string declaringTypeName) => _declaringTypes.TryGetValue(extendedTypeName + "." + methodName, out declaringTypeName);
}
