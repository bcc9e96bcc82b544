using System;
using System.Collections.Generic;

internal enum CSharpConversionReferenceType
{
    ClassType,
    InterfaceType,
    StructureType,
    EnumType,
    DelegateType
}

internal enum CSharpConversionUsageType
{
    None,
    String,
    Object,
    Primitive
}

internal sealed class TypeEntry
{
    public TypeEntry(CSharpConversionReferenceType referenceType)
    {
        ReferenceType = referenceType;
    }

    public CSharpConversionReferenceType ReferenceType { get; }
}

internal sealed class ToResourcesXmlTypes
{
    private readonly Dictionary<string, TypeEntry> _types = [];
    private readonly Dictionary<string, List<InterfaceSymbol>> _members = [];

    internal static ToResourcesXmlTypes Instance { get; } = new();

    internal bool ContainsKey(string typeName) => _types.ContainsKey(typeName);

    internal bool ContainsKey(string typeName, out TypeEntry entry) => _types.TryGetValue(typeName, out entry);

    internal bool ContainsType(string typeName) => _types.ContainsKey(AssemblyTypeLoader.TypeKey(typeName));

    internal bool Contains1DimensionalArrayName(string typeName) => (typeName.EndsWith("()", StringComparison.Ordinal) || typeName.EndsWith("[]", StringComparison.Ordinal)) && ContainsType(typeName.Substring(0, typeName.Length - 2));

    internal bool DoesMethodExist(string typeName, string typeArguments, int parameterCount, string methodName, int argumentCount, IReadOnlyList<string> additionalTypeParameters, string continuedTypeParameter, out bool willRequireVbCastDirectiveOfCallingObject, out string possibleOtherTypeName, out bool swapAroundArgmuments, out string possibleConversionToTypeName, out List<string> typeParameters, out string forTypeName, bool fromDefinitionInFiles)
        => PostConversionAction.DoesMethodExist(true, typeName, typeArguments, parameterCount, methodName, argumentCount, additionalTypeParameters, continuedTypeParameter, out willRequireVbCastDirectiveOfCallingObject, out possibleOtherTypeName, out swapAroundArgmuments, out possibleConversionToTypeName, out typeParameters, out forTypeName, fromDefinitionInFiles, _members);

    internal bool DoesPropertyExist(string typeName, string propertyName, int parameterCount, out string possibleOtherTypeName, bool fromDefinitionInFiles)
        => PostConversionAction.DoesPropertyExist(true, typeName, propertyName, parameterCount, out possibleOtherTypeName, fromDefinitionInFiles, _members);

    internal bool HasMethod(string dottedName, int parameterCount) => HasMember(dottedName, parameterCount, false);

    internal bool DoesPropertyExistOnDotNetType(string dottedName, int parameterCount) => HasMember(dottedName, parameterCount, true);

    private bool HasMember(string dottedName, int parameterCount, bool isProperty)
    {
        int dot = dottedName.LastIndexOf('.');
        InterfaceSymbol typeData = dot > 0 ? PostConversionAction.FindMethodForTypeInHierarchy(dottedName.Substring(0, dot), 0, _members) : null;
        if (typeData == null)
            return false;
        string memberName = dottedName.Substring(dot + 1);
        if (isProperty)
            return typeData.PropertyNames.Contains(memberName);
        foreach (InterfaceMember member in typeData.Methods.Values)
        {
            if (member.MethodName == memberName && member.ArgumentCount == parameterCount)
                return true;
        }
        return false;
    }
}

internal static class CommonTypeResolution
{
    internal static CSharpConversionUsageType GetUsageType(string typeName)
    {
        switch (typeName)
        {
            case "string":
            case "String":
            case "System.String":
                return CSharpConversionUsageType.String;
            case "object":
            case "Object":
            case "System.Object":
                return CSharpConversionUsageType.Object;
            default:
                return PostConversionAction.SubstitutionKeyForValue(PostConversionAction.DoSubstitutions(typeName)).Length > 0 ? CSharpConversionUsageType.Primitive : CSharpConversionUsageType.None;
        }
    }

    internal static bool IsKnownCodeType(string typeName)
    {
        string baseName = AssemblyTypeLoader.TypeKey(typeName);
        return SymbolTable.Instance.TypeExists(baseName, ReflectionHelper.CountTypeArguments(typeName.Trim().Substring(baseName.Length)));
    }

    internal static bool IsMemberName(string text, int position, string name, bool allowWhitespace)
    {
        int index = position - 1;
        while (allowWhitespace && index >= 0 && char.IsWhiteSpace(text[index]))
            index--;
        return index >= 0 && text[index] == '.';
    }

    internal static T FindStringInSortedStringList<T>(string name, int count, List<T> list) where T : class, ITypeReference
    {
        foreach (T item in list)
        {
            if (item.TypeParameterCount == count && (item.TypeName == name || item.TypeName.EndsWith("." + name, StringComparison.Ordinal)))
                return item;
        }
        return null;
    }
}

internal static class TypeNameValidation
{
    internal static bool IsValidTypeName(string typeName)
    {
        string baseName = AssemblyTypeLoader.TypeKey(typeName);
        if (baseName.Length == 0 || baseName.StartsWith('.') || baseName.EndsWith('.'))
            return false;
        foreach (char character in baseName)
        {
            if (!char.IsLetterOrDigit(character) && character != '_' && character != '.' && character != '@')
                return false;
        }
        return !char.IsDigit(baseName[0]);
    }
}

internal static class TypeAliases
{
    /// <summary>A type argument as the member keys (DeclarationParser.GetSignatureTypeKey) name it: "Integer", or "T1" for a type parameter of the current type.</summary>
    internal static string GetSimpleName(string typeName)
    {
        if (GenericsHelper.TryFindTypeParameter(ConversionScope.Instance.TypeParametersInScope, typeName, "", out int methodIndex, out int typeIndex))
            return DeclarationParser.GetSignatureTypeKey(typeName, "", "", true, methodIndex, typeIndex);
        string netName = PostConversionAction.ConvertTypeNameToVB(typeName);
        return netName.Substring(netName.LastIndexOf('.') + 1);
    }
}
