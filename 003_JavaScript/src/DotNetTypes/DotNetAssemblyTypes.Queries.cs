using System.Collections.Generic;
using System.Reflection;
using System.Text;

internal sealed partial class DotNetAssemblyTypes
{
    internal bool IsStaticMethod(string dottedName, string dottedGenericBase)
    {
        int dot = dottedGenericBase.LastIndexOf('.');
        return dot > 0 && EnsureType(dottedGenericBase) && (IsTypeInNamespace(dottedName, dottedGenericBase.Substring(0, dot)) || IsTypeInNamespace(dottedGenericBase, dottedGenericBase.Substring(0, dot)));
    }

    internal bool TryMatchGenericMethod(string dottedName, string dottedGenericBase, out string matchedName)
    {
        matchedName = EnsureType(dottedGenericBase) && IsGenericTypeName(TypeKey(dottedGenericBase)) ? TypeKey(dottedGenericBase) : "";
        return matchedName.Length > 0;
    }

    internal bool TryResolveMethod(string typeName, string memberName, int genericCount, out string declaringType, bool flag)
    {
        EnsureType(typeName);
        return DoesPropertyExist(typeName, memberName, genericCount, out declaringType, flag);
    }

    internal bool IsGenericMethod(string dottedName, string dottedGenericBase, int genericCount)
    {
        int dot = dottedGenericBase.LastIndexOf('.');
        return dot > 0 && EnsureType(dottedGenericBase) && IsGenericType(TypeKey(dottedGenericBase), dottedGenericBase.Substring(0, dot), genericCount);
    }

    internal bool HasGenericMethod(string dottedName) => EnsureType(dottedName) && IsGenericTypeName(TypeKey(dottedName));

    internal bool HasMethod(string dottedName) => GetCustomMethod(dottedName, -1) != null;

    internal List<string> GetMethodParameters(string typeName, int genericCount)
    {
        EnsureType(typeName);
        return GetInstanceMethodNames(typeName, genericCount);
    }

    internal List<string> GetOverloadParameters(string typeName, int genericCount)
    {
        EnsureType(typeName);
        return GetInstanceMethodNamesByFullName(typeName, genericCount);
    }

    internal CustomMethodInfo GetCustomMethod(string dottedName, int parameterCount)
    {
        int dot = dottedName.LastIndexOf('.');
        DotNetTypeInfo typeInfo = dot > 0 ? FindTypeInfo(dottedName.Substring(0, dot), -1) : null;
        if (typeInfo == null)
            return null;
        string memberName = dottedName.Substring(dot + 1);
        foreach (MemberInfo member in typeInfo.ClrType.GetMember(memberName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy))
        {
            CustomMethodInfo found = CustomMethodInfo.Create(member, typeInfo.TypeName, parameterCount);
            if (found != null)
                return found;
        }
        return null;
    }

    internal bool IsCustomMethod(string dottedName, int parameterCount) => GetCustomMethod(dottedName, parameterCount)?.Kind == MemberKind.Methods;

    internal bool IsCustomProperty(string dottedName, int parameterCount) => GetCustomMethod(dottedName, parameterCount)?.Kind == MemberKind.Properties;

    internal bool TryRenameStaticMethod(string callee, ClassInfo foundClass, int argumentIndex, string scope, string typePart, bool isGenericType)
    {
        return IsDelegateParameterCall(callee, foundClass.Reference, argumentIndex, scope, TypeLookup.GetMemberName(callee, typePart), true);
    }

    internal string GetTargetTypeName(string delegateName, int genericCount)
    {
        EnsureType(delegateName);
        return GetDelegateParameterList(delegateName, genericCount);
    }

    internal bool IsCustomMethodCall(string interfaceName, int genericCount) => EnsureType(interfaceName) && IsInterface(interfaceName, genericCount);

    internal IReadOnlyDictionary<string, InterfaceMember> GetParameterTypeInfo(string interfaceName, int genericCount)
    {
        EnsureType(interfaceName);
        return GetInterfaceMembers(interfaceName, genericCount);
    }

    internal bool TryGetStaticMethodInfo(string typeName, string typeArguments, int genericCount, string methodName, int argumentCount, IReadOnlyList<string> parameterTypes, string returnTypeKey, out bool requiresCast, out string matchedTypeName, out bool swapArguments, out string conversionTypeName, out List<string> optionalDefaults, out string forTypeName, bool fromDefinitionInFiles)
    {
        EnsureType(typeName);
        return DoesMethodExist(typeName, typeArguments, genericCount, methodName, argumentCount, parameterTypes, returnTypeKey, out requiresCast, out matchedTypeName, out swapArguments, out conversionTypeName, out optionalDefaults, out forTypeName, fromDefinitionInFiles);
    }

    internal bool IsNonGenericStaticMember(string dottedName, string memberName, string typeName)
    {
        EnsureType(typeName);
        return IsDelegateField(memberName, typeName, dottedName);
    }

    internal bool ContainsStaticMemberCall(string line, ClassInfo foundClass, string qualifier, string memberName, int position, bool isGenericType)
    {
        return MatchesValueTypedMember(line, foundClass.Reference, qualifier, memberName, position, true);
    }

    internal bool IsStaticMemberAccess(string typeName, string memberName, int genericCount)
    {
        EnsureType(typeName);
        return BaseTypeHasMember(typeName, memberName, genericCount);
    }

    internal string GetStaticMemberReplacement(string typeName, string eventName, int genericCount)
    {
        EnsureType(typeName);
        return GetEventHandlerType(typeName, eventName, genericCount);
    }

    internal bool TryConvertStaticReference(string line, ClassInfo foundClass, string scope, string typePart, bool isGenericType)
    {
        return IsSubCall(line, foundClass.Reference, scope, TypeLookup.GetMemberName(line, typePart), true);
    }

    internal bool TryConvertConstructorCall(ref string line, List<string> arguments, int argumentStart, CSharpToVbConverter context, string typeName, StringBuilder result, string qualifier, int position, PreprocessorContext scope)
    {
        EnsureType(typeName);
        return TryConvertConstructorArguments(ref line, arguments, argumentStart, context, typeName, result, qualifier, position, scope);
    }

    internal bool TryConvertStaticMethodCall(ref string line, ClassInfo foundClass, bool flag, string qualifier, string memberName, int position, StringBuilder result, List<string> arguments, int argumentStart, CSharpToVbConverter context, PreprocessorContext scope, bool isGenericType)
    {
        return TryConvertMethodArguments(ref line, foundClass.Reference, flag, qualifier, memberName, position, result, arguments, argumentStart, context, scope, true);
    }

    internal bool TryConvertGetter(ref string line, ClassInfo foundClass, string methodName, int position) => TryConvertIndexedGetterCall(ref line, foundClass.Reference, methodName, position);

    internal bool TryConvertSetter(ref string line, ClassInfo foundClass, string methodName, int position) => TryConvertIndexedSetterCall(ref line, foundClass.Reference, methodName, position);

    internal bool TryConvertStaticFieldReference(ref string line, ClassInfo foundClass, bool flag, List<string> arguments, int argumentStart, string eventName, int position, bool isGenericType)
    {
        return TryConvertEventUsage(ref line, foundClass.Reference, flag, arguments, argumentStart, eventName, position, true);
    }

    internal bool TryConvertStaticProperty(ref string line, ClassInfo foundClass, bool flag, string qualifier, string memberName, ref int position, bool isGenericType)
    {
        return TryConvertPropertyAccess(ref line, foundClass.Reference, flag, qualifier, memberName, ref position, true);
    }

    internal bool TryConvertStaticMethod(ref string line, ClassInfo foundClass, bool flag, string qualifier, string memberName, ref int position, bool isGenericType)
    {
        return TryConvertMethodCall(ref line, foundClass.Reference, flag, qualifier, memberName, ref position, true);
    }

    internal bool TryConvertStaticField(ref string line, ClassInfo foundClass, bool flag, string qualifier, string memberName, ref int position, bool isGenericType)
    {
        return TryConvertFieldAccess(ref line, foundClass.Reference, flag, qualifier, memberName, ref position, true);
    }
}
