global using _g2108 = PostConversionAction;
global using TypeNameConverter = PostConversionAction;
global using TypeConversionOptions = PostConversionAction;
global using TypeDefinitionConverter = PostConversionAction;
global using DelegateTypeTable = PostConversionAction;

using System.Collections.Generic;
using InstantVBLogic;

internal static partial class PostConversionAction
{
    public static void _g2113() => SetDynamicStandardSubstitution();

    public static void ConvertDynamicToObject() => SetDynamicStandardSubstitution();

    public static bool _g2122(string delegateName, int typeArgumentCount) => OperationSupport.Instance.IsSubDelegate(delegateName, typeArgumentCount);

    public static bool IsDelegateType(string delegateName, IReadOnlyList<string> typeArguments) => _g2122(delegateName, typeArguments == null ? 0 : typeArguments.Count);

    public static string _g2123(string typeName) => typeName.EndsWith('?') ? GetDotNetTypeForUnifiedTypeName(typeName.TrimEnd('?')) + "?" : GetDotNetTypeForUnifiedTypeName(typeName);

    public static string Convert(string typeName) => GetDotNetTypeForUnifiedTypeName(typeName);

    public static string ConvertReferencedTypeFromCSharpToVB(string typeName, int arity)
    {
        string converted = GetDotNetTypeForUnifiedTypeName(typeName);
        if (converted != typeName || typeName.IndexOf('.') > -1)
            return converted;
        _g303 typeInfo = OperationSupport.Instance.FindTypeByName(typeName, arity);
        return typeInfo == null ? typeName : typeInfo._g308;
    }

    public static bool _g2124(string typeName) => IsArrayList(typeName) || OperationSupport.Instance.ImplementsEnumerable(typeName, 0);

    public static bool _g224(string delegateName, int arity) => SymbolTable.Instance.IsDelegate(delegateName, arity) || OperationSupport.Instance._g224(delegateName, arity);

    public static bool Copyright_LorriVik_g2126(string typeName, string typeArguments) => IsIntPtrTypeWithArguments(typeName, typeArguments);

    public static bool _g2127(string typeName, string typeArguments) => IsUIntPtrTypeWithArguments(typeName, typeArguments);

    public static MethodData Copyright_LorriVik_g2131(string typeName, int parameterCount, IReadOnlyDictionary<string, List<MethodData>> dataDictionary) => FindMethodForTypeInHierarchy(typeName, parameterCount, dataDictionary);

    public static bool _g2132(bool includeToResourcesTypes, string typeName, string typeArguments, int parameterCount, string methodName, int argumentCount, IReadOnlyList<string> additionalTypeParameters, string continuedTypeParameter, out bool willRequireVbCastDirectiveOfCallingObject, out string possibleOtherTypeName, out bool swapAroundArgmuments, out string possibleConversionToTypeName, out List<string> typeParameters, out string forTypeName, bool fromDefinitionInFiles, IReadOnlyDictionary<string, List<MethodData>> forDictionary)
        => DoesMethodExist(includeToResourcesTypes, typeName, typeArguments, parameterCount, methodName, argumentCount, additionalTypeParameters, continuedTypeParameter, out willRequireVbCastDirectiveOfCallingObject, out possibleOtherTypeName, out swapAroundArgmuments, out possibleConversionToTypeName, out typeParameters, out forTypeName, fromDefinitionInFiles, forDictionary);

    public static bool _g2133(bool includeToResourcesTypes, string typeName, string propertyName, int parameterCount, out string possibleOtherTypeName, bool fromDefinitionInFiles, IReadOnlyDictionary<string, List<MethodData>> forDictionary)
        => DoesPropertyExist(includeToResourcesTypes, typeName, propertyName, parameterCount, out possibleOtherTypeName, fromDefinitionInFiles, forDictionary);

    public static bool IsClrValueType(string typeName) => IsValueTypeName(typeName);

    public static bool IsValueTypeName(string typeName)
    {
        switch (typeName)
        {
            case "Boolean":
            case "Byte":
            case "Char":
            case "Date":
            case "Decimal":
            case "Double":
            case "Integer":
            case "Long":
            case "SByte":
            case "Short":
            case "Single":
            case "UInteger":
            case "ULong":
            case "UShort":
                return true;
            default:
                return typeName != "String" && typeName != "Object" && OperationSupport.Instance.IsValueType(typeName);
        }
    }
}

internal static partial class TypeNames
{
    internal static string ToVB(string typeName) => PostConversionAction.GetDotNetTypeForUnifiedTypeName(typeName);

    internal static string Convert(string line) => PostConversionAction.DoSubstitutions(line);

    internal static bool IsValueTypeName(string typeName) => PostConversionAction.IsValueTypeName(typeName);
}
