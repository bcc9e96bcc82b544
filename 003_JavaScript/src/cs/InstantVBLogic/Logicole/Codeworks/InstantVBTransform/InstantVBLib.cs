using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

internal sealed partial class _g2164 : _g160 {
    public _g2164(string assemblyFile) : base(assemblyFile) {
    }
    public _g2164(Assembly assembly, string assemblyFile, bool isCore) : base(assembly, assemblyFile, isCore) {
    }
    public bool _g2194(ref string line, List<string> arguments, int argumentStart, _g2323 context, string typeName, StringBuilder result, string qualifier, int position, _g1288 scope) {
        if (Copyright_LorriVik_g181.TryGetValue(typeName, out var constructors)) {
            foreach (_g2200 constructor in constructors) {
                int index = StringUtils.LastIndexOfOrdinal(line, typeName, position);
                if (constructor.Copyright_LorriVik_g2211(ref line, index, qualifier, position, result, arguments, argumentStart, context, scope)) {
                    return true;
                }
            }
        }
        return false;
    }
    public bool _g2195(ref string line, _g499 type, bool flag, string qualifier, string memberName, int position, StringBuilder result, List<string> arguments, int argumentStart, _g2323 context, _g1288 scope, bool isStatic) {
        if (_g180.TryGetValue(type._g479, out var methods)) {
            foreach (_g2200 method in methods) {
                if ((isStatic && method._g285) || (!isStatic && !method._g285))
                    if (method._g284 == memberName && method._g2212(ref line, position, qualifier, flag, result, arguments, argumentStart, _g168, context, scope)) {
                        return true;
                    }
            }
        }
        return false;
    }
    public bool Copyright_LorriVik_g2196(ref string line, _g499 type, bool flag, List<string> arguments, int argumentStart, string eventName, int position, bool isStatic) {
        if (eventsByType.TryGetValue(type._g479, out var events)) {
            foreach (DotNetEventInfo eventEntry in events) {
                if ((isStatic && eventEntry.Member._g490) || (!isStatic && !eventEntry.Member._g490))
                    if (eventEntry._name == eventName) {
                        if (_g1009._g1022(line, eventName, position, SearchScope.Global, false, eventEntry.DeclaringTypeName, 0, null, out string handler, out int start, out int end, true, ConversionScope.Instance.GetCurrentTypeShortName(), flag, _g168 ? MemberOrigin.VisualBasicRuntime : MemberOrigin.Framework, false)) {
                            _g2437._g2447(ref line, eventName, eventName, handler, ref position, arguments, argumentStart, out _);
                            return true;
                        }
                    }
            }
        }
        return false;
    }
    public bool _g2197(string fullName) {
        return typesWithEqualityOperator.ContainsKey(fullName);
    }
    private void RegisterNamedType(string typeName, string namespaceName, int genericCount) {
        var entry = new NamedTypeEntry(typeName, genericCount);
        namedTypesByNamespace.AddValue(namespaceName, entry);
        namedTypesByName.TryAdd(typeName, entry);
    }
    public bool _g865(string typeName, string namespaceName, int genericCount) {
        return namedTypesByNamespace.TryGetValue(namespaceName, out var entries) && TypeAnalysis.FindEntry<NamedTypeEntry>(typeName, genericCount, entries) != null;
    }
    public bool _g2199(string typeName) {
        return namedTypesByName.ContainsKey(typeName);
    }
    public bool _g2122(string delegateName, int genericCount) {
        var delegateInfo = _g223(delegateName, genericCount);
        return (delegateInfo != null && !delegateInfo._g487);
    }
    public bool _g2147(string line, _g499 type, int position, string qualifier, string memberName, bool isStatic) {
        if (_g179.TryGetValue(type._g479, out var methods)) {
            int index = CodeText.IndexOfOutsideLiterals(line, memberName, 0, true);
            foreach (_g2200 method in methods) {
                if ((isStatic && method._g285) || (!isStatic && !method._g285))
                    if (method._g284 == memberName && method._g2147(line, index, position, qualifier)) {
                        return true;
                    }
            }
        }
        return false;
    }
    public string _g2148(string delegateName, int genericCount) {
        var delegateInfo = _g223(delegateName, genericCount);
        if (delegateInfo != null)
            return delegateInfo._g2467;
        return null;
    }
    public bool _g2154(string memberName, string typeName, string qualifier) {
        var type = _g1009._g1020(typeName, out bool isArray, false);
        if (type == null)
            return false;
        var member = _g219(memberName, _g375.Fields, typeName, type, qualifier, false, out _, isArray);
        return member != null && member._g282 == _g375.Fields && member._g297._g2510;
    }
    public bool _g2155(string line, _g499 type, string qualifier, string memberName, int position, bool isStatic) {
        if (valueMembersByType.TryGetValue(type._g479, out var members)) {
            foreach (_g2200 member in members) {
                if ((isStatic && member._g285) || (!isStatic && !member._g285))
                    if (member._g284 == memberName && member._g2155(line, qualifier, position)) {
                        return true;
                    }
            }
        }
        return false;
    }
    public bool _g2137(string typeName, string namespaceName) {
        if (typeNamesByNamespace.TryGetValue(namespaceName, out var typeNames)) {
            foreach (string candidate in typeNames) {
                if (typeName == candidate)
                    return true;
                if (TypeAnalysis.AreEquivalent(typeName, candidate))
                    return true;
            }
        }
        return false;
    }
    public bool Copyright_LorriVik_g2156(string typeName, string memberName, int genericCount) {
        var methods = TypeAnalysis.FindEntry<List<string>>(typeName, instanceMethodsByType.AsDictionary);
        if (methods != null && methods.Contains(memberName))
            return true;
        var properties = TypeAnalysis.FindEntry<List<string>>(typeName, instancePropertiesByType.AsDictionary);
        return (properties != null && properties.Contains(memberName));
    }
    public List<string> _g2142(string typeName, int genericCount) {
        var methods = TypeAnalysis.FindEntry<List<string>>(typeName, instanceMethodsByType.AsDictionary);
        if (methods != null) {
            var properties = TypeAnalysis.FindEntry<List<string>>(typeName, instancePropertiesByType.AsDictionary);
            if (properties != null) {
                var result = new List<string>();
                foreach (string name in methods) {
                    if (!properties.Contains(name))
                        result.Add(name);
                }
                return result;
            }
            return methods;
        }
        return null;
    }
    public List<string> Copyright_LorriVik_g2181(string typeName, int genericCount) {
        if (instanceMethodsByType.TryGetValue(typeName, out var methods)) {
            if (instancePropertiesByType.TryGetValue(typeName, out var properties)) {
                var result = new List<string>();
                foreach (string name in methods) {
                    if (!properties.Contains(name))
                        result.Add(name);
                }
                return result;
            }
            return methods;
        }
        return null;
    }
    public string _g2157(string typeName, string eventName, int genericCount) {
        if (!eventsByType.TryGetValue(typeName, out var events)) {
            foreach (string key in eventsByType.Keys) {
                if (TypeAnalysis.AreEquivalent(typeName, key)) {
                    events = eventsByType[key];
                    break;
                }
            }
        }
        if (events != null) {
            foreach (DotNetEventInfo eventEntry in events) {
                if (eventEntry._name == eventName)
                    return (eventEntry.HandlerTypeName + eventEntry.HandlerGenericPart);
            }
        }
        return "";
    }
    public bool _g2158(string line, _g499 type, string qualifier, string memberName, bool isStatic) {
        if (_g179.TryGetValue(type._g479, out var methods)) {
            int index = CodeText.IndexOfOutsideLiterals(line, memberName, 0, true);
            foreach (_g2200 method in methods) {
                if ((isStatic && method._g285) || (!isStatic && !method._g285))
                    if (method._g284 == memberName && method._g2158(line, index, qualifier)) {
                        return true;
                    }
            }
        }
        return false;
    }
    private readonly static ConcurrentDictionary<PropertyInfo, ParameterInfo[]> indexParametersCache = new();
    public bool _g2182(ref string line, _g499 type, string methodName, int position) {
        if (indexedGettersByType.TryGetValue(type._g479, out var getters)) {
            foreach (IndexedAccessor getter in getters) {
                if (methodName == "get_" + getter.Name) {
                    int openParen = CodeText.IndexOfOutsideLiterals(line, '(', position + methodName.Length);
                    string argumentText = Brackets.GetRawContents(line, openParen);
                    if (argumentText.Length > 0 && CodeText.SplitAtTopLevel(argumentText, ',', false).Count == getter.ParameterCount) {
                        line = line.Remove(position, "get_".Length);
                        return true;
                    }
                }
            }
        }
        return false;
    }
    public bool _g2183(ref string line, _g499 type, string methodName, int position) {
        if (indexedSettersByType.TryGetValue(type._g479, out var setters)) {
            foreach (IndexedAccessor setter in setters) {
                if (methodName == "set_" + setter.Name) {
                    int openParen = CodeText.IndexOfOutsideLiterals(line, '(', position + methodName.Length);
                    if (Brackets.FindClosingBracket(line, openParen) == line.Length - 1) {
                        string argumentText = Brackets.GetRawContents(line, openParen);
                        var arguments = CodeText.SplitAtTopLevel(argumentText, ',', false);
                        if (argumentText.Length > 0 && arguments.Count == setter.ParameterCount) {
                            string indexList = "(";
                            for (int i = 0; i < arguments.Count - 1; i++) {
                                if (i > 0)
                                    indexList += ", ";
                                indexList += arguments[i].Trim();
                            }
                            indexList += ")";
                            string assignedValue = arguments[arguments.Count - 1].Trim();
                
                            line = StringUtils.ReplaceRange(line, openParen, argumentText.Length + 2, indexList + " = " + assignedValue);
                
                            line = line.Remove(position, "set_".Length);
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
    public IReadOnlyDictionary<string, _g2468> Copyright_LorriVik_g2151(string typeName, int genericCount) {
        var interfaceInfo = _g2108.Copyright_LorriVik_g2131(typeName, genericCount, interfaceInfos.AsDictionary);
        if (interfaceInfo != null)
            return interfaceInfo._g179;
        return null;
    }
    public bool _g2132(string typeName, string memberName, int genericCount, string qualifier, int position, IReadOnlyList<string> arguments, string context, out bool isProperty, out string returnType, out bool isGeneric, out string arrayPart, out List<string> parameterTypes, out string genericPart, bool flag) {
        return _g2108._g2132(false, typeName, memberName, genericCount, qualifier, position, arguments, context, out isProperty, out returnType, out isGeneric, out arrayPart, out parameterTypes, out genericPart, flag, interfaceInfos.AsDictionary);
    }
    public bool _g2133(string typeName, string memberName, int genericCount, out string returnType, bool flag) {
        return _g2108._g2133(false, typeName, memberName, genericCount, out returnType, flag, interfaceInfos.AsDictionary);
    }
    public bool _g2184(ref string line, _g499 type, bool flag, string qualifier, string memberName, ref int position, bool isStatic) {
        if (_g179.TryGetValue(type._g479, out var methods)) {
            foreach (_g2200 method in methods) {
                if ((isStatic && method._g285) || (!isStatic && !method._g285))
                    if (method._g284 == memberName && method._g2184(ref line, flag, _g168, qualifier, ref position)) {
                        return true;
                    }
            }
        }
        return false;
    }
    public bool _g2185(ref string line, _g499 type, bool flag, string qualifier, string memberName, ref int position, bool isStatic) {
        if (_g178.TryGetValue(type._g479, out var properties)) {
            foreach (_g2200 property in properties) {
                if ((isStatic && property._g285) || (!isStatic && !property._g285))
                    if (property._g284 == memberName && property._g2185(ref line, flag, _g168, qualifier, ref position)) {
                        return true;
                    }
            }
        }
        return false;
    }
    public bool Copyright_LorriVik_g2186(ref string line, _g499 type, bool flag, string qualifier, string memberName, ref int position, bool isStatic) {
        if (_g177.TryGetValue(type._g479, out var fields)) {
            foreach (_g2200 field in fields) {
                if((isStatic && field._g285) || (!isStatic && !field._g285))
                    if (field._g284 == memberName && field.Copyright_LorriVik_g2186(ref line, flag, _g168, qualifier, ref position)) {
                        return true;
                    }
            }
        }
        return false;
    }
    public bool _g654(string line, int position) {
        return DeclarationParser.ContainsInterface(line, position, interfaceInfos.AsDictionary);
    }
    private readonly ConcurrentMultiMap<Copyright_LorriVik_g2481> interfaceInfos = new();
    private readonly ConcurrentMultiMap<string> typeNamesByNamespace = new();
    private readonly ConcurrentMultiMap<NamedTypeEntry> namedTypesByNamespace = new();
    private readonly ConcurrentDictionary<string, NamedTypeEntry> namedTypesByName = new();
    private readonly ConcurrentDictionary<string, int> typesWithCountProperty = new();
    private readonly ConcurrentMultiMap<DotNetEventInfo> eventsByType = new();
    private readonly ConcurrentMultiMap<string> instanceMethodsByType = new();
    private readonly ConcurrentMultiMap<string> instancePropertiesByType = new();
    private readonly ConcurrentDictionary<string, int> typesWithEqualityOperator = new();
    private readonly ConcurrentMultiMap<_g2200> valueMembersByType = new();
    private sealed class NamedTypeEntry : _g1759 {
        public string _g308 { get; }
        public int Copyright_LorriVik_g231 { get; }
        public NamedTypeEntry(string typeName, int genericCount) {
            _g308 = typeName;
            Copyright_LorriVik_g231 = genericCount;
        }
    }
    private readonly ConcurrentMultiMap<IndexedAccessor> indexedGettersByType = new();
    private readonly ConcurrentMultiMap<IndexedAccessor> indexedSettersByType = new();
    private sealed class IndexedAccessor {
        public string Name { get; }
        public int ParameterCount { get; }
        public IndexedAccessor(string name, int parameterCount) {
            Name = name;
            ParameterCount = parameterCount;
        }
    }
    protected override void _g185(_g303 typeInfo) {
        if (typeInfo._g307 == TypeKind.EnumType) {
            _g217(typeInfo._g308, typeInfo._g309);
        }
        else if (typeInfo._g307 == TypeKind.DotNetStructType) {
            Copyright_LorriVik_g216(typeInfo._g308, typeInfo._g309);
            _g213(typeInfo);
        }
        else if (typeInfo._g307 == TypeKind.DotNetDelegateType) {
            typeNamesByNamespace.AddValue(typeInfo._g309, typeInfo._g308);
            string parameterList = "";
            bool hasReturnValue = false;
            int parameterCount = 0;
            int requiredParameterCount = 0;
            var parameterDetails = new List<_g2609>();
            List<string>  parameterTypes = null;
            var invokeMethod = typeInfo._g310.GetMethod("Invoke");
            if (invokeMethod != null) {
                var parameters = invokeMethod.GetParameters();
                parameterCount = parameters?.Length ?? 0;
                if (parameters != null) {
                    parameterTypes = GetParameterTypeDescriptions(parameters, false, null, null);
                    bool hasPrevious = false;
                    foreach (var parameter in parameters) {
                        if (!parameter.IsOptional)
                            requiredParameterCount++;
                        var parameterType = parameter.ParameterType;
                        _g834._g847(parameterType, out string parameterTypeName, out string arrayPart, out string genericPart);
                        int genericPosition = (parameterType.IsGenericParameter ? parameterType.GenericParameterPosition : -1);
                        parameterDetails.Add(new _g2609(parameter.Name, _g2108._g2123(parameterTypeName), genericPart, arrayPart, "", false, false, new _g939(-1, genericPosition), false));
                        string declaration = "ByVal " + parameter.Name + " As " + parameterTypeName + (arrayPart.Length > 0 ? GenericsHelper.ConvertGenericArguments(arrayPart) : "") + (genericPart.Length > 0 ? Copyright_LorriVik_g1536.ConvertArrayRank(genericPart) : "");
                        if (hasPrevious)
                            parameterList += ", " + declaration;
                        else {
                            parameterList += declaration;
                            hasPrevious = true;
                        }
                    }
                }
                hasReturnValue = (invokeMethod.ReturnType.Name != "Void");
            }
            Copyright_LorriVik_g221(typeInfo._g309, new Copyright_LorriVik_g2466(typeInfo._g308, hasReturnValue, parameterList, typeInfo.Copyright_LorriVik_g231, parameterCount, requiredParameterCount, parameterDetails, parameterTypes));
        }
        else if (typeInfo._g307 == TypeKind.InterfaceType || typeInfo._g307 == TypeKind.ClassType) {
            if (typeInfo.Copyright_LorriVik_g311 != _g159.SystemString) {
                typeNamesByNamespace.AddValue(typeInfo._g309, typeInfo._g308);
                _g213(typeInfo);
                if (typeInfo._g307 == TypeKind.ClassType) {
                    _g235._g245(this, typeInfo._g310, _g168);
                    var nestedTypes = typeInfo._g310.GetNestedTypes(BindingFlags.Public);
                    if (nestedTypes != null) {
                        _g303 registeredType;
                        if (typeInfo._g310.IsGenericType)
                            registeredType = _g209(typeInfo._g308, typeInfo.Copyright_LorriVik_g231);
                        else
                            registeredType = _g209(typeInfo._g308, 0);
                        if (registeredType != null) {
                            foreach (var nestedType in nestedTypes) {
                                registeredType._g315(nestedType.Name);
                            }
                        }
                    }
                }
                {
                    var events = typeInfo._g310.GetEvents(_g834._g880);
                    if (events != null && events.Length > 0) {
                        foreach (var eventInfo in events) {
                            string handlerType, rtnType, genericPart;
                            _g834._g847(eventInfo.EventHandlerType, out handlerType, out rtnType, out genericPart);
                            bool isShared = false;
                            int parameterCount = 0;
                            int requiredParameterCount = 0;
                            try {
                                var memberInfo = new Copyright_LorriVik_g486(eventInfo.Name, isShared, false, false, parameterCount, requiredParameterCount, false, false, false);
                                var eventEntry = new DotNetEventInfo(eventInfo.Name, typeInfo._g308, handlerType, GenericsHelper.ConvertGenericArguments(rtnType), memberInfo);
                                _g204(typeInfo._g309, eventEntry);
                                eventsByType.AddValue(typeInfo._g308, eventEntry);
                            }
                            catch (Exception) {
                            }
                        }
                    }
                }
            }
        }
        if (typeInfo._g310.IsGenericType && (!_g168 || typeInfo._g310.FullName == null || typeInfo._g310.FullName != "System.Collections.Generic.IEnumerable`1")) {
            if (_g834._g865(typeInfo._g310))
                RegisterNamedType(typeInfo._g308, typeInfo._g309, typeInfo.Copyright_LorriVik_g231);
        }
    }
    protected override void Copyright_LorriVik_g186(Type type, _g303 typeInfo, string typeName, string fullName, Type[] genericArguments, int genericCount, bool skipInterfaceMembers) {
        if (typeInfo._g307 != TypeKind.InterfaceType && typeInfo._g307 != TypeKind.EnumType)
            RegisterConstructors(type, fullName, typeName, genericCount, genericArguments);
        if (typeInfo._g307 != TypeKind.EnumType)
            RegisterProperties(type, fullName, typeName, genericCount, typeInfo);
        if (typeInfo._g307 != TypeKind.EnumType)
            RegisterMethods(type, fullName, typeName, genericCount, genericArguments, typeInfo);
        if (typeInfo._g307 != TypeKind.InterfaceType)
            RegisterFields(type, fullName, typeName, genericCount, typeInfo);
        if (typeInfo._g307 == TypeKind.InterfaceType && !skipInterfaceMembers)
            RegisterInterface(fullName, typeName, genericCount, type, genericArguments);
    }
    private void RegisterConstructors(Type type, string fullName, string typeName, int genericCount, Type[] genericArguments) {
        List<_g2200> overloads = null;
        foreach (var constructor in type.GetConstructors()) {
            try {
                ParameterInfo[] parameters = constructor.GetParameters();
                if (parameters.Length == 0)
                    continue;
                IReadOnlyList<_g2609> parameterDetails;
                int requiredParameterCount;
                bool hasParamArray;
                parameterDetails = _g834._g879(parameters, genericArguments, null, out requiredParameterCount, out hasParamArray);
                _g2200 member = new(_g375.Methods, typeName, typeName, false, constructor.IsStatic, type, typeName, fullName, genericCount, false, false, "", "", parameterDetails, requiredParameterCount, null, false, _g168, GetParameterTypeDescriptions(parameters, false, genericArguments, null), false, false, false, false);
                if (member._g292._g492 > 0) {
                    if (overloads == null)
                        overloads = new List<_g2200>();
                    else
                        member._g299(overloads);
                    overloads.Add(member);
                }
                Copyright_LorriVik_g181.AddValue(typeName, member);
            }
            catch (Exception) {
            }
        }
    }
    private void RegisterProperties(Type type, string fullName, string typeName, int genericCount, _g303 typeInfo) {
        var indexerNames = _g834._g878(type);
        foreach (var property in type.GetProperties(_g834._g880)) {
            if (indexerNames.Contains(property.Name)) {
                if (!indexParametersCache.TryGetValue(property, out ParameterInfo[] indexParameters)) {
                    indexParameters = property.GetIndexParameters();
                    indexParametersCache.TryAdd(property, indexParameters);
                }
                if (indexParameters.Length != 0)
                    continue;
            }
            if (_g168 || !_g218(property.Name)) {
                _g834._g860(property, out var getter, out var setter, out bool canRead, out bool canWrite, out bool isStatic, out bool isProtected, out bool isAbstract);
                if (canRead || canWrite) {
                    bool hasGetter = false;
                    bool isInherited =  false;
                    string name, propertyTypeName;
                    if (KeywordHelper.IsCSharpKeyword(property.Name))
                        name = "@" + property.Name;
                    else
                        name = property.Name;
                    if (name == "Count")
                        typesWithCountProperty.TryAdd(fullName, 0);
                    if (canRead) {
                        string DeclaringType = getter.DeclaringType.FullName;
                        isInherited = (DeclaringType == null || DeclaringType != fullName);
                        hasGetter = true;
                        if (!_g168 && !_g169) {
                            ParameterInfo[] getterParameters = getter.GetParameters();
                            if (getterParameters != null && getterParameters.Length > 0)
                                indexedGettersByType.AddValue(fullName, new(name, getterParameters.Length));
                        }
                    }
                    if (canWrite) {
                        if (!hasGetter || !_g168) {
                            string DeclaringType = setter.DeclaringType.FullName;
                            isInherited = (DeclaringType == null || DeclaringType != fullName);
                            if (!_g168 && !_g169) {
                                ParameterInfo[] setterParameters = setter.GetParameters();
                                if (setterParameters != null && setterParameters.Length > 1)
                                    indexedSettersByType.AddValue(fullName, new(name, setterParameters.Length));
                            }
                        }
                    }
                    if (typeInfo._g307 == TypeKind.ClassType && !type.IsSealed && !isStatic)
                        instancePropertiesByType.AddValue(fullName, name);
                    Type propertyType = property.PropertyType;
                    _g834._g847(propertyType, out propertyTypeName, out string arrayPart, out string genericPart);
                    var genericPosition = new _g939((propertyType.IsGenericParameter ? propertyType.GenericParameterPosition : -1), -1);
                    var member = new _g2200(_g375.Properties, name, propertyTypeName, isProtected, isStatic, type, typeName, fullName, genericCount, canRead, canWrite, arrayPart, genericPart, null, 0, genericPosition, false, _g168, null, isInherited, isAbstract, false, false);
                    if (!isAbstract)
                        _g200(typeName, member);
                    if (!isProtected) {
                        _g198(member);
                        if (isStatic)
                            typeInfo._g317(name, genericPart, (_g168 ? MemberOrigin.VisualBasicRuntime : MemberOrigin.Framework));
                        if (propertyType.IsValueType || _g190(propertyType) || (propertyType.FullName != null && propertyType.FullName == "System.String")) {
                            valueMembersByType.AddValue(fullName, member);
                        }
                        _g178.AddValue(fullName, member);
                    }
                }
            }
        }

    }
    private void RegisterMethods(Type type, string fullName, string typeName, int genericCount, Type[] genericArguments, _g303 typeInfo) {
        var isConvertType = typeInfo.Copyright_LorriVik_g311 == _g159.SystemConvert;
        foreach (var method in type.GetMethods(_g834._g880)){
            if (method.IsPublic || method.IsFamily || method.IsFamilyOrAssembly) {
                RegisterMethod(type, false, method, fullName, typeName, genericCount, typeInfo, genericArguments, false, isConvertType);
            }
        }
    }
    private void RegisterFields(Type type, string fullName, string typeName, int genericCount, _g303 typeInfo) {
        foreach (var field in type.GetFields(_g834._g880)) {
            if (field.IsPublic || field.IsFamily || field.IsFamilyOrAssembly) {
                if (!field.IsSpecialName) {
                    if (_g168 || !_g218(field.Name)) {
                        string name;
                        if (KeywordHelper.IsCSharpKeyword(field.Name))
                            name = "@" + field.Name;
                        else
                            name = field.Name;
                        Type fieldType = field.FieldType;
                        _g834._g847(fieldType, out string fieldTypeName, out string arrayPart, out string genericPart);
                        bool isProtected = field.IsFamily;
                        var genericPosition = new _g939(fieldType.IsGenericParameter ? fieldType.GenericParameterPosition : -1, -1);
                        var member = new _g2200(_g375.Fields, name, fieldTypeName, isProtected, field.IsStatic, type, typeName, fullName, genericCount, false, false, arrayPart, genericPart, null, 0, genericPosition, false, _g168, null, false, false, false, false);
                        _g199(typeName, member);
                        if (!isProtected) {
                            _g198(member);
                            if (member._g285)
                                typeInfo._g318(name, genericPart, (_g168 ? MemberOrigin.VisualBasicRuntime : MemberOrigin.Framework));
                            if (fieldType.IsValueType || _g190(fieldType) || (fieldType.FullName != null && fieldType.FullName == "System.String")) {
                                valueMembersByType.AddValue(fullName, member);
                            }
                            _g177.AddValue(fullName, member);
                        }
                    }
                }
            }
        }
    }
    private void RegisterInterface(string fullName, string typeName, int genericCount, Type type, Type[] typeGenericArguments) {
        var interfaceArguments = _g834._g868(type);
        var typeParameters = new List<_g2478>();
        Copyright_LorriVik_g2481 interfaceInfo;
        for (int i = 0; i < interfaceArguments.Length; i++) {
            _g834._g847(interfaceArguments[i], out var argumentName, out var arrayPart, out var genericPart);
            string arrayDescription;
            if (arrayPart.Length > 0)
                arrayDescription = GenericsHelper.ConvertGenericArgumentSyntax(arrayPart);
            else
                arrayDescription = "";
            string rtnType;
            if (interfaceArguments[i].IsGenericType)
                rtnType = _g834._g849(argumentName);
            else
                rtnType = argumentName;
            int rank = GenericsHelper.CountTypeArguments(arrayPart);
            typeParameters.Add(new _g2478(rtnType, arrayDescription, rank));
        }
        interfaceInfo = new Copyright_LorriVik_g2481(fullName, typeParameters, genericCount);
        foreach (var eventInfo in type.GetEvents(_g834._g880)) {
            interfaceInfo._g2482(eventInfo.Name);
        } 
        foreach (var method in type.GetMethods(_g834._g880)) {
            if (method.IsPublic || method.IsFamily || method.IsFamilyOrAssembly) {
                if (!method.IsSpecialName || method.Name == "get_Item") {
                    string name;
                    if (KeywordHelper.IsCSharpKeyword(method.Name))
                        name = "@" + method.Name;
                    else
                        name = method.Name;
                    int parameterCount;
                    List<string> parameterTypes = null;
                    var parameters = method.GetParameters();
                    var parameterDetails = new List<_g2609>();
                    if (parameters == null)
                        parameterCount = 0;
                    else {
                        var genericArguments = method.GetGenericArguments();
                        parameterTypes = GetParameterTypeDescriptions(parameters, false, typeGenericArguments, genericArguments);
                        parameterCount = parameters.Length;
                        for (int j = 0; j < parameters.Length; j++) {
                            _g834._g847(parameters[j].ParameterType, out string parameterTypeName, out string arrayPart, out string genericPart);
                            string arrayDescription;
                            if (arrayPart.Length > 0)
                                arrayDescription = GenericsHelper.ConvertGenericArguments(arrayPart);
                            else
                                arrayDescription = "";
                            string passByDesc;
                            if (genericPart.Length > 0)
                                passByDesc = Copyright_LorriVik_g1536.ConvertArrayRank(genericPart);
                            else
                                passByDesc = "";
                            _g834.Copyright_LorriVik_g876(parameters[j], parameterTypeName, arrayPart, genericPart, genericArguments, typeGenericArguments, out int methodPosition, out int typePosition, out int methodArrayPosition, out int typeArrayPosition);
                            _g939 genericPosition = new(methodPosition, typePosition, methodArrayPosition, typeArrayPosition);
                            bool isParamArray = _g834._g843(parameters[j]);
                            bool isByRef, isOut;
                            _g834._g875(parameters[j], out isByRef, out isOut);
                            var parameterDetail = new _g2609(parameters[j].Name, _g2108._g2123(parameterTypeName), passByDesc, arrayDescription, parameters[j].IsOptional ? _g834.Copyright_LorriVik_g851(parameters[j]) : "", isByRef, isOut, genericPosition, isParamArray);
                            parameterDetails.Add(parameterDetail);
                        }
                    }
                    var returnType = method.ReturnType;
                    string returnTypeName;
                    if (returnType.IsGenericParameter)
                        returnTypeName = "T" + returnType.GenericParameterPosition.ToString();
                    else {
                        returnTypeName = returnType.Name;
                        int tickIndex = returnTypeName.IndexOf('`');
                        if (tickIndex > -1 && tickIndex != returnTypeName.Length - 1)
                            returnTypeName = returnTypeName.Substring(0, tickIndex).Trim() + "`";
                    }
                    interfaceInfo._g2483(name, parameterCount, parameterTypes, returnTypeName, parameterDetails, false, false, false, "");
                }
            }
        }
        foreach (var property in type.GetProperties(_g834._g880)) {
            _g834._g860(property, out bool canRead, out bool canWrite, out bool isStatic, out bool isProtected, out bool isAbstract);
            if (canRead || canWrite) {
                string name;
                if (KeywordHelper.IsCSharpKeyword(property.Name))
                    name = "@" + property.Name;
                else
                    name = property.Name;
                string propertyTypeName;
                if (property.PropertyType.IsGenericParameter)
                    propertyTypeName = "T" + property.PropertyType.GenericParameterPosition.ToString();
                else {
                    propertyTypeName = property.PropertyType.Name;
                    int tickIndex = propertyTypeName.IndexOf('`');
                    if (tickIndex > -1 && tickIndex != propertyTypeName.Length - 1)
                        propertyTypeName = propertyTypeName.Substring(0, tickIndex).Trim() + "`";
                }
                interfaceInfo._g2483(name, 0, null, propertyTypeName, null, true, canRead, canWrite, "");
            }
        }
        interfaceInfos.AddValue(typeName, interfaceInfo);
    }
    private void RegisterMethod(Type type, bool isExtension, MethodInfo method, string fullName, string typeName, int genericCount, _g303 typeInfo, Type[] genericArguments, bool extensionFlag, bool isConvertType) {
        bool isObjectMember = KnownNames.ObjectMembers.Contains(method.Name);
        if (isObjectMember && (!isConvertType || method.Name != "ToString") && method.Name != "GetType")
            return;
        if (!_g168 && _g218(method.Name))
            return;
        if (method.IsSpecialName) {
            // Check for op_Equality
            if (type.IsClass) {
                if (method.Name == "op_Equality" && _g834._g844(type, typeName))
                    typesWithEqualityOperator.TryAdd(fullName, 0);
            }
            return;
        }
        string name;
        if (KeywordHelper.IsCSharpKeyword(method.Name))
            name = "@" + method.Name;
        else
            name = method.Name;
        Type returnType = method.ReturnType;
        bool hasReturnValue = (returnType.Name != "Void");
        string returnTypeName, arrayPart, genericPart;
        if (hasReturnValue)
            _g834._g847(returnType, out returnTypeName, out arrayPart, out genericPart);
        else {
            returnTypeName = "";
            arrayPart = "";
            genericPart = "";
        }
        Type[] methodGenericArguments;
        if (isExtension) {
            if (returnTypeName == "TSource") {
                methodGenericArguments = null;
                returnTypeName = CodeText.ReplaceWordOutsideLiterals(returnTypeName, "TSource", "T", true, true);
                arrayPart = CodeText.ReplaceWordOutsideLiterals(arrayPart, "TSource", "T", true, true);
                genericPart = CodeText.ReplaceWordOutsideLiterals(genericPart, "TSource", "T", true, true);
            }
            else
                methodGenericArguments = method.GetGenericArguments();
        } 
        else
            methodGenericArguments = method.GetGenericArguments();
        _g939 genericPosition;
        if (hasReturnValue) {
            genericPosition = _g834._g838(genericArguments, methodGenericArguments, returnTypeName, arrayPart, genericPart);
        }
        else
            genericPosition = null;
        var parameters = method.GetParameters();
        List<_g2609> parameterDetails;
        int requiredParameterCount;
        bool hasParamArray;
        if (parameters == null || parameters.Length == 0) {
            parameterDetails = null;
            requiredParameterCount= 0;
            hasParamArray = false;
        } 
        else
            parameterDetails = _g834._g879(parameters, methodGenericArguments, genericArguments, out requiredParameterCount, out hasParamArray);
        int parameterCount = ((parameterDetails == null) ? 0 : parameterDetails.Count);
        bool isStatic;
        if (isExtension) {
            isStatic = false;
            parameterCount--;
            requiredParameterCount--;
            parameterDetails.RemoveAt(0);
        }
        else
            isStatic = method.IsStatic;
        if (type.IsClass && !type.IsSealed && !isStatic)
            instanceMethodsByType.AddValue(fullName, name);
        bool isGeneric = (methodGenericArguments != null && methodGenericArguments.Length > 0);
        bool isProtected = method.IsFamily;
        bool isAbstract = method.IsAbstract;
        string DeclaringType = method.DeclaringType.FullName;
        _g2200 member = new(_g375.Methods, name, returnTypeName, isProtected, isStatic, type, typeName, fullName, genericCount, false, false, arrayPart, genericPart, parameterDetails, requiredParameterCount, genericPosition, hasReturnValue, _g168, GetParameterTypeDescriptions(parameters, isExtension, genericArguments, methodGenericArguments), (DeclaringType == null || DeclaringType != fullName), isAbstract, extensionFlag, isGeneric);

        List<_g2200> overloads;
        if (Copyright_LorriVik_g176.TryGetValue(type, out overloads)) {
            if (member._g292._g492 > 0) {
                member._g299(overloads);
                overloads.Add(member);
            }
        }
        else {
            overloads = new List<_g2200>() { member };
            Copyright_LorriVik_g176.TryAdd(type, overloads);
        }
        if (!isAbstract)
            Copyright_LorriVik_g201(typeName, member);
        if (isProtected)
            return;
        if (hasReturnValue) {
            if (!isObjectMember || name != "ToString")
                _g198(member);
            if (returnType.IsValueType || _g190(returnType) || returnType.FullName != null && returnType.FullName == "System.String")
                valueMembersByType.AddValue(fullName, member);
        }
        _g179.AddValue(fullName, member);
        if (member._g285 && typeInfo != null)
            typeInfo.Copyright_LorriVik_g316(name, hasReturnValue, parameterCount, requiredParameterCount, genericPart, (_g168 ? MemberOrigin.VisualBasicRuntime : MemberOrigin.Framework), isGeneric);
        if (parameterCount > 0 && (!isConvertType || !StringUtils.StartsWithOrdinal(name, "To")))
            _g180.AddValue(fullName, member);
    }
    protected override void _g187(Type type, _g228 extensionGroup) {
        bool skipCount = (type.FullName != null && typesWithCountProperty.ContainsKey(type.FullName));
        for(int i = 0; i < extensionGroup._g234.Length; i++) {
            if (AppCore.CancelRequested)
                return;
            var method = extensionGroup._g234[i];
            if (skipCount && method.Name == "Count")
                continue;
            if (method.IsPublic || method.IsFamily || method.IsFamilyOrAssembly) {
                RegisterMethod(type, true, method, extensionGroup._g229, extensionGroup._g230, extensionGroup.Copyright_LorriVik_g231, null, extensionGroup._g232, extensionGroup._g233, false);
            }
        }
    }
    private List<string> GetParameterTypeDescriptions(ParameterInfo[] parameters, bool isExtension, Type[] typeGenericArguments, Type[] methodGenericArguments) {
        if (parameters == null)
            return null;
        List<string> descriptions = null;
        for (int i = 0; i < parameters.Length; i++) {
            // Skip $this parameter that is first
            if (isExtension && i == 0)
                continue;
            var parameter = parameters[i];
            _g834._g847(parameter.ParameterType, out string parameterTypeName, out string arrayPart, out string genericPart);
            int methodPosition, typePosition, methodArrayPosition, typeArrayPosition;
            bool isGenericParameter = _g834.Copyright_LorriVik_g876(parameter, parameterTypeName, arrayPart, genericPart, methodGenericArguments, typeGenericArguments, out methodPosition, out typePosition, out methodArrayPosition, out typeArrayPosition);
            int methodIndex = -1;
            int typeIndex = -1;
            if (isGenericParameter) {
                if (methodPosition > -1)
                    methodIndex = methodPosition;
                else if (typePosition > -1)
                    typeIndex = typePosition;
                else if (methodArrayPosition > -1)
                    methodIndex = methodArrayPosition;
                else if (typeArrayPosition > -1)
                    typeIndex = typeArrayPosition;
            }
            if (descriptions == null)
                descriptions = new List<string>();
            descriptions.Add(DeclarationParser.GetSignatureTypeKey(parameterTypeName, arrayPart, genericPart, isGenericParameter, methodIndex, typeIndex));
        }
        return descriptions;
    }
}
