using System.Collections.Generic;

// Whether an argument list may belong to another overload than the given signature (then the call is not
// converted with this signature's parameters).
internal static class OverloadResolver
{
    // True if the argument count is outside the signature's range, or an argument of known type does not have
    // its parameter's type (generic and Object parameters accept anything).
    public static bool IsAmbiguous(List<string> arguments, MethodSignature signature, IReadOnlyList<ParameterSymbol> parameters)
    {
        if (arguments.Count > signature.ParameterCount && !signature.HasParamArray || arguments.Count < signature.MinArgumentCount)
            return true;

        for (int index = 0; index < arguments.Count && index < parameters.Count; index++)
        {
            ParameterSymbol parameter = parameters[index];
            if (parameter.GenericMap.IsGenericParameter || parameter.IsParamArray)
                continue;

            string parameterType = PostConversionAction.ToVBTypeName(parameter.TypeName);
            if (parameterType == "Object")
                continue;

            if (TypeAnalysis.TryGetExpressionType(arguments[index], out string argumentType, out _, out string argumentSuffix, false, false) && argumentType.Length > 0
                && (PostConversionAction.ToVBTypeName(argumentType) != parameterType || argumentSuffix != parameter.ArraySuffix))
                return true;
        }

        return false;
    }
}
