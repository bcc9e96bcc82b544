using InstantVBLogic;

internal static class TypeConversionRules
{
    internal static bool UsesAdditionOperator(string typeName)
    {
        DotNetTypeInfo typeInfo = OperationSupport.Instance.FindType(typeName, -1);
        return typeInfo != null && typeInfo.ClrType.GetMember("op_Addition").Length > 0;
    }

    internal static bool RequiresEqualsComparison(string typeName)
    {
        DotNetTypeInfo typeInfo = OperationSupport.Instance.FindType(typeName, -1);
        return typeInfo != null && typeInfo.Kind == TypeKind.DotNetStructType && typeInfo.ClrType.GetMember("op_Equality").Length == 0;
    }

    internal static bool RequiresToStringForConcatenation(string typeName)
    {
        DotNetTypeInfo typeInfo = OperationSupport.Instance.FindType(typeName, -1);
        if (typeInfo == null)
        {
            // a class or interface of the converted code, or a type parameter of the current type or method
            ClassScope userType = SymbolTable.Instance.FindTypeByName(typeName);
            return userType != null ? userType.Kind == TypeKind.ClassType : SymbolTable.Instance.IsInterface(typeName, 0) || GenericsHelper.TryFindTypeParameter(ConversionScope.Instance.TypeParametersInScope, typeName, "", out _, out _);
        }
        return (typeInfo.Kind == TypeKind.ClassType || typeInfo.Kind == TypeKind.InterfaceType) && typeInfo.TypeName != "System.String" && typeInfo.TypeName != "System.Object";
    }

    internal static string ToUnconvertedTypeName(string typeName)
    {
        switch (typeName)
        {
            case "Integer":
                return "System.Int32";
            case "Long":
                return "System.Int64";
            case "Short":
                return "System.Int16";
            case "UInteger":
                return "System.UInt32";
            case "ULong":
                return "System.UInt64";
            case "UShort":
                return "System.UInt16";
            case "Date":
                return "System.DateTime";
            case "Boolean":
            case "Byte":
            case "SByte":
            case "Char":
            case "Decimal":
            case "Double":
            case "Single":
            case "String":
            case "Object":
                return "System." + typeName;
            default:
                return typeName;
        }
    }
}
