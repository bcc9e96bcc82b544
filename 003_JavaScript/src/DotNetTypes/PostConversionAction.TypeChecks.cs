using System.Collections.Generic;
using InstantVBLogic;

internal static partial class PostConversionAction
{
    public static bool IsSubDelegate(string delegateName, int typeArgumentCount) => OperationSupport.Instance.IsSubDelegate(delegateName, typeArgumentCount);

    public static bool IsDelegateType(string delegateName, IReadOnlyList<string> typeArguments) => IsSubDelegate(delegateName, typeArguments == null ? 0 : typeArguments.Count);

    public static string ToVBTypeName(string typeName) => typeName.EndsWith('?') ? ConvertTypeNameToVB(typeName.TrimEnd('?')) + "?" : ConvertTypeNameToVB(typeName);

    public static string ConvertReferencedTypeFromCSharpToVB(string typeName, int arity)
    {
        string converted = ConvertTypeNameToVB(typeName);
        if (converted != typeName || typeName.IndexOf('.') > -1)
            return converted;
        DotNetTypeInfo typeInfo = OperationSupport.Instance.FindType(typeName, arity);
        return typeInfo == null ? typeName : typeInfo.TypeName;
    }

    public static bool IsCollectionType(string typeName) => IsArrayList(typeName) || OperationSupport.Instance.ImplementsEnumerable(typeName, 0);

    public static bool IsDelegate(string delegateName, int arity) => SymbolTable.Instance.IsDelegate(delegateName, arity) || OperationSupport.Instance.IsDelegate(delegateName, arity);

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

