using System.Collections.Generic;

// Matches a reference to a known member (a method call or a member access) at a position of a VB-ish line:
// the name, its qualifier (an expression of the member's owner type, the type itself, or none inside the
// owner) and, for calls, the argument count of the member's signature.
internal static class CallMatcher
{
    // A call of a user method or constructor ("Me.New(", "MyBase.New(", "Name(") at position: qualifier = the
    // expression before the name, start..end = the call including the qualifier.
    public static bool TryMatchCall(string code, string name, int position, out string qualifier, out int start, out int end, bool checkArgumentCount, MethodSignature signature, IReadOnlyList<ParameterSymbol> parameters, bool acceptAnyArgumentCount, bool allowWithoutParentheses)
    {
        qualifier = "";
        start = position;
        end = -1;
        if (!IsNameAt(code, position, name))
            return false;

        qualifier = QualifierAt(code, position, ref start);
        if (!TryFindArguments(code, position + name.Length, out _, out int openIndex, out int closeIndex))
        {
            end = position + name.Length;
            return allowWithoutParentheses;
        }

        end = closeIndex + 1;
        return !checkArgumentCount || acceptAnyArgumentCount || signature == null || ArgumentCountMatches(code, openIndex, closeIndex, signature);
    }

    // The qualifier expression before ".name" at index ("" if the name is not qualified).
    public static string GetQualifier(string line, int index)
    {
        int start = index;
        return QualifierAt(line, index, ref start);
    }

    // The .NET type named typeName ("List(Of T)()" allowed; isArray when it has an array suffix); an unqualified
    // name is also looked up in System unless exactName. Null if unknown.
    public static DotNetTypeInfo FindFrameworkType(string typeName, out bool isArray, bool exactName)
    {
        CodeParser.SplitTypeName(typeName, out string baseName, out string typeArguments, out string arraySuffix);
        isArray = arraySuffix.Length > 0;
        int arity = GenericsHelper.CountTypeArguments(typeArguments);
        DotNetTypeInfo typeInfo = InstantVBLogic.OperationSupport.Instance.FindType(baseName, arity);
        if (typeInfo == null && !exactName && baseName.IndexOf('.') == -1)
            typeInfo = InstantVBLogic.OperationSupport.Instance.FindType("System." + baseName, arity);
        return typeInfo;
    }

    // A call (requireCall) or reference of the member name at index: target = its qualifier expression,
    // start..end = the whole expression, typeArguments = explicit "(Of ...)" type arguments.
    public static bool TryMatchMethodCall(string line, string name, int index, SearchScope scope, string ownerTypeName, int ownerTypeParameterCount, List<string> ownerTypeNames, out string target, out int start, out int end, out string typeArguments, bool requireCall, string currentTypeName, MethodSignature signature, bool strictMatch, MemberOrigin origin, IReadOnlyList<ParameterSymbol> parameters, bool isResolved, bool isPending, bool allowUnqualified, bool isExtensionCall)
    {
        target = "";
        start = index;
        end = -1;
        typeArguments = "";
        if (!IsNameAt(line, index, name))
            return false;

        target = QualifierAt(line, index, ref start);
        if (target.Length > 0)
        {
            if (!isExtensionCall && !IsQualifierMatch(scope, ownerTypeName, ownerTypeParameterCount, ownerTypeNames, signature != null && signature.IsStatic, target, currentTypeName, origin, null))
                return false;
        }
        else if (scope == SearchScope.Global && !allowUnqualified && !IsOwner(currentTypeName, ownerTypeName))
            return false;

        if (!TryFindArguments(line, index + name.Length, out typeArguments, out int openIndex, out int closeIndex))
        {
            end = index + name.Length;
            return !requireCall || signature != null && signature.IsProperty;
        }

        end = closeIndex + 1;
        return signature == null || !strictMatch && isPending || ArgumentCountMatches(line, openIndex, closeIndex, signature);
    }

    public static bool TryMatchMethodCall(string code, string name, int position, SearchScope scope, string ownerType, int ownerTypeParameterCount, List<string> ownerTypeNames, out string target, out int start, out int end, out string typeArguments, bool requireCall, string currentTypeName, MethodSignature signature, bool strictMatch, QualifierMode mode, IReadOnlyList<ParameterSymbol> parameters, bool isExtensionMethod, bool isPending, bool allowUnqualified, bool isExtensionCall)
        => TryMatchMethodCall(code, name, position, scope, ownerType, ownerTypeParameterCount, ownerTypeNames, out target, out start, out end, out typeArguments, requireCall, currentTypeName, signature, strictMatch, MemberOrigin.Framework, parameters, isExtensionMethod, isPending, allowUnqualified, isExtensionCall || isExtensionMethod);

    // A member access (no call): target = its qualifier, start..end = the expression, memberEnd = end of the name.
    public static bool TryMatchMemberAccess(string line, string name, int index, SearchScope scope, bool isStatic, string ownerTypeName, int ownerTypeParameterCount, List<string> ownerTypeNames, out string target, out int start, out int memberEnd, bool allowUnqualified, string currentTypeName, bool strictMatch, MemberOrigin origin, bool isExtensionCall)
    {
        target = "";
        start = index;
        memberEnd = -1;
        if (!IsNameAt(line, index, name))
            return false;

        target = QualifierAt(line, index, ref start);
        if (target.Length > 0 ? !IsQualifierMatch(scope, ownerTypeName, ownerTypeParameterCount, ownerTypeNames, isStatic, target, currentTypeName, origin, null) : scope == SearchScope.Global && !allowUnqualified && !IsOwner(currentTypeName, ownerTypeName))
            return false;

        memberEnd = index + name.Length;
        return !strictMatch || CodeText.NextNonWhitespaceChar(line, memberEnd) != '(';
    }

    public static bool TryMatchMemberAccess(string code, string name, int position, SearchScope scope, string qualifier, string ownerType, int ownerTypeParameterCount, List<string> ownerTypeNames, out string target, out int start, out int end, bool allowUnqualified, string currentTypeName, bool isStatement, QualifierMode mode, bool isExtensionCall)
    {
        target = "";
        start = position;
        end = -1;
        if (!IsNameAt(code, position, name))
            return false;

        target = QualifierAt(code, position, ref start);
        if (target.Length > 0 ? !isExtensionCall && !IsQualifierMatch(scope, ownerType, ownerTypeParameterCount, ownerTypeNames, qualifier, target, null, mode, null) : scope == SearchScope.Global && !allowUnqualified && !IsOwner(currentTypeName, ownerType))
            return false;

        end = position + name.Length;
        return true;
    }

    // Is qualifier an expression of the owner type (or one of ownerTypeNames), the owner type itself, or Me/MyBase?
    public static bool IsQualifierMatch(SearchScope scope, string ownerTypeName, int ownerTypeParameterCount, List<string> ownerTypeNames, bool isStatic, string qualifier, string currentTypeName, MemberOrigin origin, ICollection<string> otherQualifiers)
    {
        if (otherQualifiers != null && otherQualifiers.Contains(qualifier))
            return true;

        if (qualifier == "Me" || qualifier == "this" || qualifier == "MyBase" || qualifier == "base" || qualifier == "MyClass")
            return scope != SearchScope.Global || origin != MemberOrigin.UserCode || IsOwner(currentTypeName, ownerTypeName);

        if (IsOwner(qualifier, ownerTypeName) || ownerTypeNames != null && ownerTypeNames.Exists(owner => IsOwner(qualifier, owner)))
            return isStatic || origin != MemberOrigin.UserCode;

        if (!TypeAnalysis.TryGetExpressionType(qualifier, out string typeName, out _, out string arraySuffix, false, false) || typeName.Length == 0 || arraySuffix.Length > 0)
            return false;

        return IsOwner(typeName, ownerTypeName) || ownerTypeNames != null && ownerTypeNames.Exists(owner => IsOwner(typeName, owner));
    }

    public static bool IsQualifierMatch(SearchScope scope, string ownerType, int ownerTypeParameterCount, List<string> ownerTypeNames, string ownerQualifier, string qualifier, ICollection<string> importedNamespaces, QualifierMode mode, ICollection<string> otherQualifiers)
    {
        if (ownerQualifier.Length > 0 && (qualifier == ownerQualifier || mode == QualifierMode.TwoDotsLess && StringUtils.EndsWithOrdinal(ownerQualifier, "." + qualifier)))
            return true;

        if (importedNamespaces != null && ownerType.IndexOf('.') > -1 && importedNamespaces.Contains(ownerType.Substring(0, ownerType.LastIndexOf('.'))) && qualifier == ownerType.Substring(ownerType.LastIndexOf('.') + 1))
            return true;

        return IsQualifierMatch(scope, ownerType, ownerTypeParameterCount, ownerTypeNames, false, qualifier, "", MemberOrigin.Framework, otherQualifiers);
    }

    // A type name (qualified or not) names the owner type.
    private static bool IsOwner(string typeName, string ownerTypeName)
    {
        if (typeName.Length == 0 || ownerTypeName.Length == 0)
            return false;

        string baseName = GenericsVB.SplitTypeArguments(typeName, out _, out _);
        return baseName == ownerTypeName || StringUtils.EndsWithOrdinal(ownerTypeName, "." + baseName) || StringUtils.EndsWithOrdinal(baseName, "." + ownerTypeName);
    }

    private static bool IsNameAt(string line, int index, string name)
    {
        if (index < 0 || !CodeText.StartsWithAtIndex(line, index, name, false, true))
            return false;

        int after = index + name.Length;
        return (index == 0 || !IdentifierHelper.IsIdentifierCharacter(line[index - 1])) && (after == line.Length || !IdentifierHelper.IsIdentifierCharacter(line[after]));
    }

    // The qualifier of the name at index ("" if none); start becomes the start of the qualifier.
    private static string QualifierAt(string line, int index, ref int start)
    {
        int dotIndex = index - 1;
        while (dotIndex >= 0 && char.IsWhiteSpace(line[dotIndex]))
            dotIndex--;
        if (dotIndex < 0 || line[dotIndex] != '.')
            return "";

        int operandEnd = dotIndex > 0 && line[dotIndex - 1] == '?' ? dotIndex - 1 : dotIndex;
        string qualifier = CodeParser.GetOperandBefore(line, operandEnd).Trim();
        if (qualifier.Length > 0)
            start = line.LastIndexOf(qualifier, operandEnd, System.StringComparison.Ordinal);
        return qualifier;
    }

    // After the name: optional type arguments ("(Of ...)" or "<...>") and the argument list "(...)".
    private static bool TryFindArguments(string line, int afterName, out string typeArguments, out int openIndex, out int closeIndex)
    {
        typeArguments = "";
        openIndex = -1;
        closeIndex = -1;
        int index = afterName;
        if (CodeText.StartsWithAtIndex(line, index, "(Of ", true, true) || CodeText.StartsWithAtIndex(line, index, '<', true))
        {
            int typeOpen = line.IndexOfAny(new[] { '(', '<' }, index);
            int typeClose = Brackets.FindClosingBracket(line, typeOpen);
            if (typeClose == -1)
                return false;

            typeArguments = line.Substring(typeOpen, typeClose + 1 - typeOpen);
            index = typeClose + 1;
        }

        if (CodeText.NextNonWhitespaceChar(line, index) != '(')
            return false;

        openIndex = line.IndexOf('(', index);
        closeIndex = Brackets.FindClosingBracket(line, openIndex);
        return closeIndex > -1;
    }

    private static bool ArgumentCountMatches(string line, int openIndex, int closeIndex, MethodSignature signature)
    {
        string arguments = Brackets.GetContents(line, openIndex, closeIndex);
        int count = arguments.Length == 0 ? 0 : CodeText.SplitAtTopLevel(arguments, ',').Count;
        return count >= signature.MinArgumentCount && (count <= signature.ParameterCount || signature.HasParamArray);
    }
}
