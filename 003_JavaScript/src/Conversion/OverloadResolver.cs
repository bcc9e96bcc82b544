using System.Collections.Generic;

// Whether an argument list may belong to another overload than the given signature (then the call is not
// converted with this signature's parameters).
internal static class OverloadResolver
{
    // True if the argument count is outside the signature's range, or an argument of known type does not have
    // its parameter's type (generic and Object parameters accept anything).
    public static bool IsAmbiguous(List<string> arguments, _g486 signature, IReadOnlyList<_g2609> parameters)
    {
        if (arguments.Count > signature.MaxArgumentCount && !signature.HasParamArray || arguments.Count < signature.MinArgumentCount)
            return true;

        for (int index = 0; index < arguments.Count && index < parameters.Count; index++)
        {
            _g2609 parameter = parameters[index];
            if (parameter.Context.IsGenericParameter || parameter.IsParamArray)
                continue;

            string parameterType = _g2108._g2123(parameter.TypeName);
            if (parameterType == "Object")
                continue;

            if (TypeAnalysis.TryGetExpressionType(arguments[index], out string argumentType, out _, out string argumentSuffix, false, false) && argumentType.Length > 0
                && (_g2108._g2123(argumentType) != parameterType || argumentSuffix != parameter.ArraySuffix))
                return true;
        }

        return false;
    }
}
