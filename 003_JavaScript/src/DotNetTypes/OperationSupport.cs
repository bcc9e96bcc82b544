using System.Collections.Generic;

namespace InstantVBLogic;

public sealed partial class OperationSupport
{
    internal bool _g2138(string typeName, string memberName, int genericCount, out string declaringType, bool flag) => TryResolveCoreMethod(typeName, memberName, genericCount, out declaringType, flag);

    internal bool _g2139(string typeName, string memberName, int genericCount, out string declaringType, bool flag) => TryResolveRootMethod(typeName, memberName, genericCount, out declaringType, flag);

    internal bool _g2147(string callee, int argumentIndex, string scope) => TryRenameStaticMethod(callee, argumentIndex, scope);

    internal string _g2148(string delegateName, int genericCount) => GetTargetTypeName(delegateName, genericCount);

    internal bool _g2149(string interfaceName, int genericCount) => IsRootCustomMethodCall(interfaceName, genericCount);

    internal bool _g2150(string interfaceName, int genericCount) => IsCoreCustomMethodCall(interfaceName, genericCount);

    internal IReadOnlyDictionary<string, _g2468> Copyright_LorriVik_g2151(string interfaceName, int genericCount) => GetParameterTypeInfo(interfaceName, genericCount);

    internal bool _g2152(string typeName, string typeArguments, int genericCount, string methodName, int argumentCount, IReadOnlyList<string> parameterTypes, string returnTypeKey, out bool requiresCast, out string matchedTypeName, out bool swapArguments, out string conversionTypeName, out List<string> optionalDefaults, out string forTypeName, bool fromDefinitionInFiles)
        => TryGetRootStaticMethodInfo(typeName, typeArguments, genericCount, methodName, argumentCount, parameterTypes, returnTypeKey, out requiresCast, out matchedTypeName, out swapArguments, out conversionTypeName, out optionalDefaults, out forTypeName, fromDefinitionInFiles);

    internal bool _g2153(string typeName, string typeArguments, int genericCount, string methodName, int argumentCount, IReadOnlyList<string> parameterTypes, string returnTypeKey, out bool requiresCast, out string matchedTypeName, out bool swapArguments, out string conversionTypeName, out List<string> optionalDefaults, out string forTypeName, bool fromDefinitionInFiles)
        => TryGetCoreStaticMethodInfo(typeName, typeArguments, genericCount, methodName, argumentCount, parameterTypes, returnTypeKey, out requiresCast, out matchedTypeName, out swapArguments, out conversionTypeName, out optionalDefaults, out forTypeName, fromDefinitionInFiles);

    internal bool Copyright_LorriVik_g2156(string typeName, string memberName, int genericCount) => IsStaticMemberAccess(typeName, memberName, genericCount);

    internal string _g2157(string typeName, string eventName, int genericCount) => GetStaticMemberReplacement(typeName, eventName, genericCount);

    internal bool _g2158(string expression, string scope) => TryConvertStaticReference(expression, scope);

    internal bool DoesMethodExistInMetadata(string typeName, string typeArguments, int genericCount, string methodName, int argumentCount, IReadOnlyList<string> parameterTypes, string returnTypeKey, out bool requiresCast, out string matchedTypeName, out bool swapArguments, out string conversionTypeName, out List<string> optionalDefaults, out string forTypeName, bool fromDefinitionInFiles)
        => TryGetCoreStaticMethodInfo(typeName, typeArguments, genericCount, methodName, argumentCount, parameterTypes, returnTypeKey, out requiresCast, out matchedTypeName, out swapArguments, out conversionTypeName, out optionalDefaults, out forTypeName, fromDefinitionInFiles);

    internal bool DoesMethodExistInAdditionalMetadata(string typeName, string typeArguments, int genericCount, string methodName, int argumentCount, IReadOnlyList<string> parameterTypes, string returnTypeKey, out bool requiresCast, out string matchedTypeName, out bool swapArguments, out string conversionTypeName, out List<string> optionalDefaults, out string forTypeName, bool fromDefinitionInFiles)
        => TryGetRootStaticMethodInfo(typeName, typeArguments, genericCount, methodName, argumentCount, parameterTypes, returnTypeKey, out requiresCast, out matchedTypeName, out swapArguments, out conversionTypeName, out optionalDefaults, out forTypeName, fromDefinitionInFiles);

    internal bool DoesPropertyExistInMetadata(string typeName, string propertyName, int genericCount, out string declaringType, bool fromDefinitionInFiles) => TryResolveCoreMethod(typeName, propertyName, genericCount, out declaringType, fromDefinitionInFiles);

    internal bool DoesPropertyExistInAdditionalMetadata(string typeName, string propertyName, int genericCount, out string declaringType, bool fromDefinitionInFiles) => TryResolveRootMethod(typeName, propertyName, genericCount, out declaringType, fromDefinitionInFiles);

    internal bool DoesMethodExistOnDotNetType(string dottedName, int parameterCount) => IsCustomMethod(dottedName, parameterCount);

    internal bool DoesPropertyExistOnDotNetType(string dottedName, int parameterCount) => IsCustomProperty(dottedName, parameterCount);
}
