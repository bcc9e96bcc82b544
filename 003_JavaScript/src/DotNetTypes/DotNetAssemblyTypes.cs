/*
 * Builds a reflection-based catalog of .NET types for the C#-to-VB converter and answers lookups
 * against it. LoadType sorts each loaded type by kind, and LoadTypeMembers registers constructors,
 * properties, methods, fields and interface shapes into multi-maps keyed by type name, full name
 * or namespace. Extension methods arrive separately through LoadExtensionMethods and share
 * RegisterMethod with ordinary methods. The public query methods read those maps and filter
 * candidates by name and by matching static-ness. They hand the actual rewriting of the line text
 * to KnownMethodMember, CallMatcher and Adjustments. Most lookups return false, null or an empty
 * string for a type that was never registered.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

internal sealed partial class DotNetAssemblyTypes : AssemblyTypeLoader {
    public DotNetAssemblyTypes(string assemblyFile) : base(assemblyFile) {
    }
    public DotNetAssemblyTypes(Assembly assembly, string assemblyFile, bool isCore) : base(assembly, assemblyFile, isCore) {
    }
    /// <summary>
    /// Tries each registered constructor of typeName in turn and returns true at the first whose
    /// TryConvertExtensionArguments accepts the call. A type with no registered constructors gives
    /// false, and so does a type with only parameterless ones, because RegisterConstructors never
    /// registers those.
    /// </summary>
    public bool TryConvertConstructorArguments(ref string line, List<string> arguments, int argumentStart, CSharpToVbConverter context, string typeName, StringBuilder result, string qualifier, int position, PreprocessorContext scope) {
        if (Constructors.TryGetValue(typeName, out var constructors)) {
            foreach (KnownMethodMember constructor in constructors) {
                // The start of the type name is located with StringUtils.LastIndexOfOrdinal from
                // position. It is recomputed for every candidate because each attempt receives the
                // line by reference.
                int index = StringUtils.LastIndexOfOrdinal(line, typeName, position);
                if (constructor.TryConvertExtensionArguments(ref line, index, qualifier, position, result, arguments, argumentStart, context, scope)) {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Candidates come from MethodsWithParameters, which RegisterMethod fills only with members
    /// that take at least one parameter. For extension methods that count excludes the receiver,
    /// and System.Convert's To* methods are never added. The first overload with the right name and
    /// static-ness whose TryConvertArguments succeeds ends the search.
    /// </summary>
    public bool TryConvertMethodArguments(ref string line, TypeNameParts type, bool flag, string qualifier, string memberName, int position, StringBuilder result, List<string> arguments, int argumentStart, CSharpToVbConverter context, PreprocessorContext scope, bool isStatic) {
        if (MethodsWithParameters.TryGetValue(type.TypeName, out var methods)) {
            foreach (KnownMethodMember method in methods) {
                // This condition holds exactly when the member's IsStatic equals isStatic, so a
                // static access never matches an instance member and vice versa.
                if ((isStatic && method.IsStatic) || (!isStatic && !method.IsStatic))
                    if (method.Name == memberName && method.TryConvertArguments(ref line, position, qualifier, flag, result, arguments, argumentStart, IsVisualBasicRuntime, context, scope)) {
                        return true;
                    }
            }
        }
        return false;
    }
    /// <summary>
    /// Uses the events that LoadType recorded per type name and picks the one with the given name
    /// and static-ness. CallMatcher must then match the event's member access in the line, with an
    /// origin telling it whether the event came from the Visual Basic runtime or the framework. The
    /// handler text it reports is what Adjustments.ConvertEventUsage uses to rewrite the line.
    /// </summary>
    public bool TryConvertEventUsage(ref string line, TypeNameParts type, bool flag, List<string> arguments, int argumentStart, string eventName, int position, bool isStatic) {
        if (eventsByType.TryGetValue(type.TypeName, out var events)) {
            foreach (DotNetEventInfo eventEntry in events) {
                if ((isStatic && eventEntry.Member.IsStatic) || (!isStatic && !eventEntry.Member.IsStatic))
                    if (eventEntry._name == eventName) {
                        if (CallMatcher.TryMatchMemberAccess(line, eventName, position, SearchScope.Global, false, eventEntry.DeclaringTypeName, 0, null, out string handler, out int start, out int end, true, ConversionScope.Instance.GetCurrentTypeShortName(), flag, IsVisualBasicRuntime ? MemberOrigin.VisualBasicRuntime : MemberOrigin.Framework, false)) {
                            Adjustments.ConvertEventUsage(ref line, eventName, eventName, handler, ref position, arguments, argumentStart, out _);
                            return true;
                        }
                    }
            }
        }
        return false;
    }
    /// <summary>
    /// Only classes that declare op_Equality and that ReflectionHelper.IsNamedNonDelegateType
    /// accepts are recorded, keyed by full name; only the key is read here.
    /// </summary>
    public bool HasEqualityOperator(string fullName) {
        return typesWithEqualityOperator.ContainsKey(fullName);
    }
    /// <summary>
    /// Records a generic type definition twice. The per-namespace list is used by IsGenericType,
    /// which also checks the type-parameter count. The by-name dictionary is used by
    /// IsGenericTypeName, where TryAdd keeps the first entry registered under a name.
    /// </summary>
    private void RegisterNamedType(string typeName, string namespaceName, int genericCount) {
        var entry = new NamedTypeEntry(typeName, genericCount);
        namedTypesByNamespace.AddValue(namespaceName, entry);
        namedTypesByName.TryAdd(typeName, entry);
    }
    /// <summary>
    /// True only when the namespace is known and TypeAnalysis.FindEntry finds an entry there with
    /// this name and generic count.
    /// </summary>
    public bool IsGenericType(string typeName, string namespaceName, int genericCount) {
        return namedTypesByNamespace.TryGetValue(namespaceName, out var entries) && TypeAnalysis.FindEntry<NamedTypeEntry>(typeName, genericCount, entries) != null;
    }
    public bool IsGenericTypeName(string typeName) {
        return namedTypesByName.ContainsKey(typeName);
    }
    /// <summary>
    /// An unknown delegate gives false, not true; a found delegate counts only when it is not a
    /// function.
    /// </summary>
    public bool IsSubDelegate(string delegateName, int genericCount) {
        var delegateInfo = FindDelegate(delegateName, genericCount);
        return (delegateInfo != null && !delegateInfo.IsFunction);
    }
    /// <summary>
    /// The member's position is taken as its first occurrence outside literals anywhere in the
    /// line. It is computed once before the loop and shared by every candidate's
    /// IsDelegateParameterCall check.
    /// </summary>
    public bool IsDelegateParameterCall(string line, TypeNameParts type, int position, string qualifier, string memberName, bool isStatic) {
        if (Methods.TryGetValue(type.TypeName, out var methods)) {
            int index = CodeText.IndexOfOutsideLiterals(line, memberName, 0, true);
            foreach (KnownMethodMember method in methods) {
                if ((isStatic && method.IsStatic) || (!isStatic && !method.IsStatic))
                    if (method.Name == memberName && method.IsDelegateParameterCall(line, index, position, qualifier)) {
                        return true;
                    }
            }
        }
        return false;
    }
    /// <summary>
    /// Returns the VB-style parameter text that LoadType built from the delegate's Invoke method,
    /// or null when no delegate with that name and generic count is registered.
    /// </summary>
    public string GetDelegateParameterList(string delegateName, int genericCount) {
        var delegateInfo = FindDelegate(delegateName, genericCount);
        if (delegateInfo != null)
            return delegateInfo.ParameterList;
        return null;
    }
    /// <summary>
    /// Resolves the framework type through CallMatcher, which also reports whether the name denotes
    /// an array, and then looks up the field. The result is true only for a field whose type is a
    /// delegate, and false when either lookup fails.
    /// </summary>
    public bool IsDelegateField(string memberName, string typeName, string qualifier) {
        var type = CallMatcher.FindFrameworkType(typeName, out bool isArray, false);
        if (type == null)
            return false;
        var member = FindMember(memberName, MemberKind.Fields, typeName, type, qualifier, false, out _, isArray);
        return member != null && member.Kind == MemberKind.Fields && member.ReturnType.IsDelegate;
    }
    /// <summary>
    /// valueMembersByType holds the non-protected properties, fields and value-returning methods
    /// whose type is a value type, a value-type generic parameter per IsValueTypeParameter, or
    /// System.String. The first candidate with matching name and static-ness whose IsMatch accepts
    /// the line gives true.
    /// </summary>
    public bool MatchesValueTypedMember(string line, TypeNameParts type, string qualifier, string memberName, int position, bool isStatic) {
        if (valueMembersByType.TryGetValue(type.TypeName, out var members)) {
            foreach (KnownMethodMember member in members) {
                if ((isStatic && member.IsStatic) || (!isStatic && !member.IsStatic))
                    if (member.Name == memberName && member.IsMatch(line, qualifier, position)) {
                        return true;
                    }
            }
        }
        return false;
    }
    /// <summary>
    /// Compares the name with every type registered under the namespace, first for exact equality
    /// and then through TypeAnalysis.AreEquivalent; an unknown namespace gives false. LoadType adds
    /// delegates, classes and interfaces other than System.String to this map.
    /// </summary>
    public bool IsTypeInNamespace(string typeName, string namespaceName) {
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
    /// <summary>
    /// Instance method names are checked before property names. Both maps are filled only for
    /// members registered as non-static on non-sealed classes, so members of sealed classes,
    /// structs or interfaces are never found here.
    /// </summary>
    public bool BaseTypeHasMember(string typeName, string memberName, int genericCount) {
        var methods = TypeAnalysis.FindEntry<List<string>>(typeName, instanceMethodsByType.AsDictionary);
        if (methods != null && methods.Contains(memberName))
            return true;
        var properties = TypeAnalysis.FindEntry<List<string>>(typeName, instancePropertiesByType.AsDictionary);
        return (properties != null && properties.Contains(memberName));
    }
    /// <summary>
    /// Returns the type's instance method names minus any that also appear as instance property
    /// names, so methods {Add, Item} with properties {Item} give {Add}. The method list comes back
    /// as it is when the type has no property list, and null when it has no method list.
    /// </summary>
    public List<string> GetInstanceMethodNames(string typeName, int genericCount) {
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
    /// <summary>
    /// Applies the same filtering as GetInstanceMethodNames, but both maps are read with an exact
    /// TryGetValue on the given name instead of TypeAnalysis.FindEntry.
    /// </summary>
    public List<string> GetInstanceMethodNamesByFullName(string typeName, int genericCount) {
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
    /// <summary>
    /// An exact key lookup is tried first; on a miss every key is scanned and the first one
    /// TypeAnalysis.AreEquivalent accepts is used. The result is the handler type name joined with
    /// its converted generic part, or an empty string when the type or the event is not found.
    /// </summary>
    public string GetEventHandlerType(string typeName, string eventName, int genericCount) {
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
    /// <summary>
    /// Works like IsDelegateParameterCall: the first occurrence of the member name outside literals
    /// is located once, and the first overload with matching name and static-ness whose IsSubCall
    /// accepts it decides.
    /// </summary>
    public bool IsSubCall(string line, TypeNameParts type, string qualifier, string memberName, bool isStatic) {
        if (Methods.TryGetValue(type.TypeName, out var methods)) {
            int index = CodeText.IndexOfOutsideLiterals(line, memberName, 0, true);
            foreach (KnownMethodMember method in methods) {
                if ((isStatic && method.IsStatic) || (!isStatic && !method.IsStatic))
                    if (method.Name == memberName && method.IsSubCall(line, index, qualifier)) {
                        return true;
                    }
            }
        }
        return false;
    }
    /// <summary>
    /// Index parameters per PropertyInfo, shared by every loader instance because the cache is
    /// static. RegisterProperties reads it to skip indexers that take parameters.
    /// </summary>
    private readonly static ConcurrentDictionary<PropertyInfo, ParameterInfo[]> indexParametersCache = new();
    /// <summary>
    /// Turns an explicit getter call such as get_Item(k) into Item(k), for properties whose getter
    /// RegisterProperties found to take parameters. The argument text must be non-empty and must
    /// split at top-level commas into exactly the getter's parameter count. Then only the four
    /// characters of get_ at position are removed, so position must point at the start of get_.
    /// </summary>
    public bool TryConvertIndexedGetterCall(ref string line, TypeNameParts type, string methodName, int position) {
        if (indexedGettersByType.TryGetValue(type.TypeName, out var getters)) {
            foreach (IndexedAccessor getter in getters) {
                if (methodName == "get_" + getter.Name) {
                    // The search for the opening parenthesis starts just after the method name.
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
    /// <summary>
    /// Rewrites an explicit setter call into an indexed assignment. All arguments but the last
    /// become the index list and the last becomes the assigned value. With position 2,
    /// a.set_Item(k, v) first becomes a.set_Item(k) = v and then a.Item(k) = v.
    /// </summary>
    public bool TryConvertIndexedSetterCall(ref string line, TypeNameParts type, string methodName, int position) {
        if (indexedSettersByType.TryGetValue(type.TypeName, out var setters)) {
            foreach (IndexedAccessor setter in setters) {
                if (methodName == "set_" + setter.Name) {
                    int openParen = CodeText.IndexOfOutsideLiterals(line, '(', position + methodName.Length);
                    // The rewrite applies only when the call's closing parenthesis is the last
                    // character of the line; a setter call followed by more text is left
                    // unchanged.
                    if (Brackets.FindClosingBracket(line, openParen) == line.Length - 1) {
                        string argumentText = Brackets.GetRawContents(line, openParen);
                        var arguments = CodeText.SplitAtTopLevel(argumentText, ',', false);
                        // ParameterCount includes the value parameter, so a setter with one index
                        // needs two arguments here.
                        if (argumentText.Length > 0 && arguments.Count == setter.ParameterCount) {
                            string indexList = "(";
                            for (int i = 0; i < arguments.Count - 1; i++) {
                                if (i > 0)
                                    indexList += ", ";
                                indexList += arguments[i].Trim();
                            }
                            indexList += ")";
                            string assignedValue = arguments[arguments.Count - 1].Trim();
                
                            // The parenthesised arguments are replaced first, contents plus both
                            // brackets, hence the + 2. The set_ prefix is removed only afterwards,
                            // so openParen still points at the right place during the replacement.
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
    /// <summary>
    /// Finds the interface info for the type, or one in its hierarchy, through
    /// PostConversionAction.FindMethodForTypeInHierarchy, and returns its member table, or null if
    /// none is found.
    /// </summary>
    public IReadOnlyDictionary<string, InterfaceMember> GetInterfaceMembers(string typeName, int genericCount) {
        var interfaceInfo = PostConversionAction.FindMethodForTypeInHierarchy(typeName, genericCount, interfaceInfos.AsDictionary);
        if (interfaceInfo != null)
            return interfaceInfo.Methods;
        return null;
    }
    /// <summary>
    /// Forwards to PostConversionAction together with the interfaces registered by
    /// RegisterInterface; every out value comes straight from that call.
    /// </summary>
    public bool DoesMethodExist(string typeName, string memberName, int genericCount, string qualifier, int position, IReadOnlyList<string> arguments, string context, out bool isProperty, out string returnType, out bool isGeneric, out string arrayPart, out List<string> parameterTypes, out string genericPart, bool flag) {
        return PostConversionAction.DoesMethodExist(false, typeName, memberName, genericCount, qualifier, position, arguments, context, out isProperty, out returnType, out isGeneric, out arrayPart, out parameterTypes, out genericPart, flag, interfaceInfos.AsDictionary);
    }
    public bool DoesPropertyExist(string typeName, string memberName, int genericCount, out string returnType, bool flag) {
        return PostConversionAction.DoesPropertyExist(false, typeName, memberName, genericCount, out returnType, flag, interfaceInfos.AsDictionary);
    }
    /// <summary>
    /// The first overload with matching name and static-ness whose TryConvertGenericCall rewrites
    /// the line ends the search. That call may move position, and the change is handed back to the
    /// caller.
    /// </summary>
    public bool TryConvertMethodCall(ref string line, TypeNameParts type, bool flag, string qualifier, string memberName, ref int position, bool isStatic) {
        if (Methods.TryGetValue(type.TypeName, out var methods)) {
            foreach (KnownMethodMember method in methods) {
                if ((isStatic && method.IsStatic) || (!isStatic && !method.IsStatic))
                    if (method.Name == memberName && method.TryConvertGenericCall(ref line, flag, IsVisualBasicRuntime, qualifier, ref position)) {
                        return true;
                    }
            }
        }
        return false;
    }
    /// <summary>
    /// Works like TryConvertMethodCall, but over Properties, which holds only non-protected
    /// properties keyed by full name, and through TryConvertCall.
    /// </summary>
    public bool TryConvertPropertyAccess(ref string line, TypeNameParts type, bool flag, string qualifier, string memberName, ref int position, bool isStatic) {
        if (Properties.TryGetValue(type.TypeName, out var properties)) {
            foreach (KnownMethodMember property in properties) {
                if ((isStatic && property.IsStatic) || (!isStatic && !property.IsStatic))
                    if (property.Name == memberName && property.TryConvertCall(ref line, flag, IsVisualBasicRuntime, qualifier, ref position)) {
                        return true;
                    }
            }
        }
        return false;
    }
    /// <summary>
    /// Works like TryConvertMethodCall, but over Fields, which holds only non-protected fields, and
    /// through TryConvertPropertyAccess.
    /// </summary>
    public bool TryConvertFieldAccess(ref string line, TypeNameParts type, bool flag, string qualifier, string memberName, ref int position, bool isStatic) {
        if (Fields.TryGetValue(type.TypeName, out var fields)) {
            foreach (KnownMethodMember field in fields) {
                if((isStatic && field.IsStatic) || (!isStatic && !field.IsStatic))
                    if (field.Name == memberName && field.TryConvertPropertyAccess(ref line, flag, IsVisualBasicRuntime, qualifier, ref position)) {
                        return true;
                    }
            }
        }
        return false;
    }
    /// <summary>
    /// Checks the line against the interfaces registered by RegisterInterface, keyed by type name.
    /// </summary>
    public bool IsInterface(string line, int position) {
        return DeclarationParser.ContainsInterface(line, position, interfaceInfos.AsDictionary);
    }
    /// <summary>
    /// Interface shapes built by RegisterInterface, keyed by the interface's type name.
    /// </summary>
    private readonly ConcurrentMultiMap<InterfaceSymbol> interfaceInfos = new();
    /// <summary>
    /// Names of delegates, classes and interfaces per namespace, read by IsTypeInNamespace.
    /// </summary>
    private readonly ConcurrentMultiMap<string> typeNamesByNamespace = new();
    private readonly ConcurrentMultiMap<NamedTypeEntry> namedTypesByNamespace = new();
    private readonly ConcurrentDictionary<string, NamedTypeEntry> namedTypesByName = new();
    /// <summary>
    /// Full names of types that expose a property named Count. LoadExtensionMethods reads it to
    /// skip a Count extension method for those types.
    /// </summary>
    private readonly ConcurrentDictionary<string, int> typesWithCountProperty = new();
    /// <summary>
    /// Events per type name, filled in LoadType for classes and interfaces.
    /// </summary>
    private readonly ConcurrentMultiMap<DotNetEventInfo> eventsByType = new();
    private readonly ConcurrentMultiMap<string> instanceMethodsByType = new();
    private readonly ConcurrentMultiMap<string> instancePropertiesByType = new();
    private readonly ConcurrentDictionary<string, int> typesWithEqualityOperator = new();
    private readonly ConcurrentMultiMap<KnownMethodMember> valueMembersByType = new();
    /// <summary>
    /// Name and type-parameter count of a generic type definition; it implements ITypeReference so
    /// TypeAnalysis.FindEntry can match it on both.
    /// </summary>
    private sealed class NamedTypeEntry : ITypeReference {
        public string TypeName { get; }
        public int TypeParameterCount { get; }
        public NamedTypeEntry(string typeName, int genericCount) {
            TypeName = typeName;
            TypeParameterCount = genericCount;
        }
    }
    /// <summary>
    /// Properties whose getter takes parameters, or whose setter takes more than the value alone,
    /// keyed by full name. Both maps are filled only outside the Visual Basic runtime and outside
    /// core assemblies.
    /// </summary>
    private readonly ConcurrentMultiMap<IndexedAccessor> indexedGettersByType = new();
    private readonly ConcurrentMultiMap<IndexedAccessor> indexedSettersByType = new();
    /// <summary>
    /// A property name paired with its accessor's parameter count; for a setter that count includes
    /// the value parameter.
    /// </summary>
    private sealed class IndexedAccessor {
        public string Name { get; }
        public int ParameterCount { get; }
        public IndexedAccessor(string name, int parameterCount) {
            Name = name;
            ParameterCount = parameterCount;
        }
    }
    /// <summary>
    /// Dispatches on the type's kind. Enums are only recorded as value types, structs also get
    /// their members, and delegates are described from their Invoke method. Classes and interfaces
    /// other than System.String get their names, members and events recorded, and classes also
    /// contribute extension methods and nested type names. Whatever the kind, a generic type
    /// definition is then registered as a named type.
    /// </summary>
    protected override void LoadType(DotNetTypeInfo typeInfo) {
        if (typeInfo.Kind == TypeKind.EnumType) {
            AddValueType(typeInfo.TypeName, typeInfo.Namespace);
        }
        else if (typeInfo.Kind == TypeKind.DotNetStructType) {
            AddValueType(typeInfo.TypeName, typeInfo.Namespace);
            RegisterMembers(typeInfo);
        }
        else if (typeInfo.Kind == TypeKind.DotNetDelegateType) {
            typeNamesByNamespace.AddValue(typeInfo.Namespace, typeInfo.TypeName);
            string parameterList = "";
            bool hasReturnValue = false;
            int parameterCount = 0;
            int requiredParameterCount = 0;
            var parameterDetails = new List<ParameterSymbol>();
            List<string>  parameterTypes = null;
            // Invoke carries the delegate's signature. If it is missing, the delegate is
            // registered with no parameters and no return value.
            var invokeMethod = typeInfo.ClrType.GetMethod("Invoke");
            if (invokeMethod != null) {
                var parameters = invokeMethod.GetParameters();
                parameterCount = parameters?.Length ?? 0;
                if (parameters != null) {
                    parameterTypes = GetParameterTypeDescriptions(parameters, false, null, null);
                    bool hasPrevious = false;
                    foreach (var parameter in parameters) {
                        // The required count covers only non-optional parameters, so Invoke(int a,
                        // int b = 0) gives 2 parameters and 1 required.
                        if (!parameter.IsOptional)
                            requiredParameterCount++;
                        var parameterType = parameter.ParameterType;
                        ReflectionHelper.GetTypeNameParts(parameterType, out string parameterTypeName, out string arrayPart, out string genericPart);
                        // A generic parameter keeps its position among the delegate's type
                        // parameters; any other parameter gets -1.
                        int genericPosition = (parameterType.IsGenericParameter ? parameterType.GenericParameterPosition : -1);
                        parameterDetails.Add(new ParameterSymbol(parameter.Name, PostConversionAction.ToVBTypeName(parameterTypeName), genericPart, arrayPart, "", false, false, new GenericParameterInfo(-1, genericPosition), false));
                        // Builds one VB declaration of the form ByVal name As type, followed by
                        // the converted forms of the two name suffixes when they are non-empty.
                        string declaration = "ByVal " + parameter.Name + " As " + parameterTypeName + (arrayPart.Length > 0 ? GenericsHelper.ConvertGenericArguments(arrayPart) : "") + (genericPart.Length > 0 ? CodeParser.ConvertArrayRank(genericPart) : "");
                        // Declarations are joined with a comma and a space, so two parameters give
                        // ByVal a As X, ByVal b As Y.
                        if (hasPrevious)
                            parameterList += ", " + declaration;
                        else {
                            parameterList += declaration;
                            hasPrevious = true;
                        }
                    }
                }
                // A return type named Void marks a delegate without a return value; any other
                // return type gives it one.
                hasReturnValue = (invokeMethod.ReturnType.Name != "Void");
            }
            AddDelegate(typeInfo.Namespace, new DelegateSymbol(typeInfo.TypeName, hasReturnValue, parameterList, typeInfo.TypeParameterCount, parameterCount, requiredParameterCount, parameterDetails, parameterTypes));
        }
        else if (typeInfo.Kind == TypeKind.InterfaceType || typeInfo.Kind == TypeKind.ClassType) {
            // System.String gets no registration in this branch: no namespace entry, no members
            // and no events.
            if (typeInfo.WellKnownType != WellKnownType.SystemString) {
                typeNamesByNamespace.AddValue(typeInfo.Namespace, typeInfo.TypeName);
                RegisterMembers(typeInfo);
                // Only classes are scanned for extension methods and public nested types;
                // interfaces skip this block.
                if (typeInfo.Kind == TypeKind.ClassType) {
                    ExtensionMethodScanner.RegisterExtensionMethods(this, typeInfo.ClrType, IsVisualBasicRuntime);
                    var nestedTypes = typeInfo.ClrType.GetNestedTypes(BindingFlags.Public);
                    if (nestedTypes != null) {
                        DotNetTypeInfo registeredType;
                        // The class's already-registered entry is looked up with its
                        // type-parameter count when generic and with 0 otherwise. Nested type
                        // names are attached only when that entry exists.
                        if (typeInfo.ClrType.IsGenericType)
                            registeredType = FindRegisteredType(typeInfo.TypeName, typeInfo.TypeParameterCount);
                        else
                            registeredType = FindRegisteredType(typeInfo.TypeName, 0);
                        if (registeredType != null) {
                            foreach (var nestedType in nestedTypes) {
                                registeredType.AddNestedTypeName(nestedType.Name);
                            }
                        }
                    }
                }
                {
                    // Events are recorded for both classes and interfaces. Each entry goes to
                    // AddEvent by namespace and to eventsByType by type name, which
                    // TryConvertEventUsage and GetEventHandlerType read.
                    var events = typeInfo.ClrType.GetEvents(ReflectionHelper.AllMembers);
                    if (events != null && events.Length > 0) {
                        foreach (var eventInfo in events) {
                            string handlerType, rtnType, genericPart;
                            ReflectionHelper.GetTypeNameParts(eventInfo.EventHandlerType, out handlerType, out rtnType, out genericPart);
                            bool isShared = false;
                            int parameterCount = 0;
                            int requiredParameterCount = 0;
                            try {
                                // The event's signature is recorded as non-shared with zero
                                // parameters. An event whose entry throws while being built is
                                // skipped, and the remaining events still register.
                                var memberInfo = new MethodSignature(eventInfo.Name, isShared, false, false, parameterCount, requiredParameterCount, false, false, false);
                                var eventEntry = new DotNetEventInfo(eventInfo.Name, typeInfo.TypeName, handlerType, GenericsHelper.ConvertGenericArguments(rtnType), memberInfo);
                                AddEvent(typeInfo.Namespace, eventEntry);
                                eventsByType.AddValue(typeInfo.TypeName, eventEntry);
                            }
                            catch (Exception) {
                            }
                        }
                    }
                }
            }
        }
        // Only generic type definitions become named types, and under the Visual Basic runtime
        // IEnumerable`1 is left out.
        if (typeInfo.ClrType.IsGenericType && (!IsVisualBasicRuntime || typeInfo.ClrType.FullName == null || typeInfo.ClrType.FullName != "System.Collections.Generic.IEnumerable`1")) {
            if (ReflectionHelper.IsGenericTypeDefinition(typeInfo.ClrType))
                RegisterNamedType(typeInfo.TypeName, typeInfo.Namespace, typeInfo.TypeParameterCount);
        }
    }
    /// <summary>
    /// Chooses which member kinds to register by type kind. Constructors are registered for
    /// everything but interfaces and enums, and properties and methods for everything but enums.
    /// Fields are registered for everything but interfaces, and interface shapes only for
    /// interfaces unless skipInterfaceMembers is set.
    /// </summary>
    protected override void LoadTypeMembers(Type type, DotNetTypeInfo typeInfo, string typeName, string fullName, Type[] genericArguments, int genericCount, bool skipInterfaceMembers) {
        if (typeInfo.Kind != TypeKind.InterfaceType && typeInfo.Kind != TypeKind.EnumType)
            RegisterConstructors(type, fullName, typeName, genericCount, genericArguments);
        if (typeInfo.Kind != TypeKind.EnumType)
            RegisterProperties(type, fullName, typeName, genericCount, typeInfo);
        if (typeInfo.Kind != TypeKind.EnumType)
            RegisterMethods(type, fullName, typeName, genericCount, genericArguments, typeInfo);
        if (typeInfo.Kind != TypeKind.InterfaceType)
            RegisterFields(type, fullName, typeName, genericCount, typeInfo);
        if (typeInfo.Kind == TypeKind.InterfaceType && !skipInterfaceMembers)
            RegisterInterface(fullName, typeName, genericCount, type, genericArguments);
    }
    /// <summary>
    /// Registers every constructor that takes parameters; parameterless ones are skipped. Members
    /// with a positive signature parameter count join a local overload list, where each member
    /// after the first gets an index from SetOverloadIndex. Every member built reaches Constructors
    /// under the type name, and a constructor whose description throws is skipped.
    /// </summary>
    private void RegisterConstructors(Type type, string fullName, string typeName, int genericCount, Type[] genericArguments) {
        List<KnownMethodMember> overloads = null;
        foreach (var constructor in type.GetConstructors()) {
            try {
                ParameterInfo[] parameters = constructor.GetParameters();
                if (parameters.Length == 0)
                    continue;
                IReadOnlyList<ParameterSymbol> parameterDetails;
                int requiredParameterCount;
                bool hasParamArray;
                parameterDetails = ReflectionHelper.CreateParameterSymbols(parameters, genericArguments, null, out requiredParameterCount, out hasParamArray);
                KnownMethodMember member = new(MemberKind.Methods, typeName, typeName, false, constructor.IsStatic, type, typeName, fullName, genericCount, false, false, "", "", parameterDetails, requiredParameterCount, null, false, IsVisualBasicRuntime, GetParameterTypeDescriptions(parameters, false, genericArguments, null), false, false, false, false);
                if (member.Signature.ParameterCount > 0) {
                    if (overloads == null)
                        overloads = new List<KnownMethodMember>();
                    else
                        member.SetOverloadIndex(overloads);
                    overloads.Add(member);
                }
                Constructors.AddValue(typeName, member);
            }
            catch (Exception) {
            }
        }
    }
    /// <summary>
    /// Turns each property into a KnownMethodMember and files it in several maps. Indexers with
    /// index parameters are skipped, and compiler-generated names are dropped outside the Visual
    /// Basic runtime. Properties with neither a readable nor a writable accessor are ignored.
    /// </summary>
    private void RegisterProperties(Type type, string fullName, string typeName, int genericCount, DotNetTypeInfo typeInfo) {
        var indexerNames = ReflectionHelper.GetIndexerNames(type);
        foreach (var property in type.GetProperties(ReflectionHelper.AllMembers)) {
            if (indexerNames.Contains(property.Name)) {
                // Index parameters are cached per PropertyInfo in the static cache, so loading the
                // same property again avoids another reflection call.
                if (!indexParametersCache.TryGetValue(property, out ParameterInfo[] indexParameters)) {
                    indexParameters = property.GetIndexParameters();
                    indexParametersCache.TryAdd(property, indexParameters);
                }
                if (indexParameters.Length != 0)
                    continue;
            }
            if (IsVisualBasicRuntime || !IsCompilerGeneratedName(property.Name)) {
                ReflectionHelper.GetPropertyAccessors(property, out var getter, out var setter, out bool canRead, out bool canWrite, out bool isStatic, out bool isProtected, out bool isAbstract);
                if (canRead || canWrite) {
                    bool hasGetter = false;
                    bool isInherited =  false;
                    string name, propertyTypeName;
                    // A name that is a C# keyword is stored with an @ prefix, so checked becomes
                    // @checked.
                    if (KeywordHelper.IsCSharpKeyword(property.Name))
                        name = "@" + property.Name;
                    else
                        name = property.Name;
                    if (name == "Count")
                        typesWithCountProperty.TryAdd(fullName, 0);
                    if (canRead) {
                        string DeclaringType = getter.DeclaringType.FullName;
                        // A property counts as inherited when its accessor's declaring type has no
                        // full name or a full name other than the type being loaded.
                        isInherited = (DeclaringType == null || DeclaringType != fullName);
                        hasGetter = true;
                        if (!IsVisualBasicRuntime && !IsCoreAssembly) {
                            ParameterInfo[] getterParameters = getter.GetParameters();
                            // A getter with parameters marks a parameterized property, which
                            // TryConvertIndexedGetterCall can later convert.
                            if (getterParameters != null && getterParameters.Length > 0)
                                indexedGettersByType.AddValue(fullName, new(name, getterParameters.Length));
                        }
                    }
                    if (canWrite) {
                        // Under the Visual Basic runtime, a property that already has a getter
                        // keeps the getter's inheritance result and skips the setter checks.
                        if (!hasGetter || !IsVisualBasicRuntime) {
                            string DeclaringType = setter.DeclaringType.FullName;
                            isInherited = (DeclaringType == null || DeclaringType != fullName);
                            if (!IsVisualBasicRuntime && !IsCoreAssembly) {
                                ParameterInfo[] setterParameters = setter.GetParameters();
                                // A setter always takes the value, so more than one parameter
                                // means at least one index; a setter (int index, string value) is
                                // stored with count 2.
                                if (setterParameters != null && setterParameters.Length > 1)
                                    indexedSettersByType.AddValue(fullName, new(name, setterParameters.Length));
                            }
                        }
                    }
                    // Only instance properties of non-sealed classes are listed, for
                    // BaseTypeHasMember and the GetInstanceMethodNames filters.
                    if (typeInfo.Kind == TypeKind.ClassType && !type.IsSealed && !isStatic)
                        instancePropertiesByType.AddValue(fullName, name);
                    Type propertyType = property.PropertyType;
                    ReflectionHelper.GetTypeNameParts(propertyType, out propertyTypeName, out string arrayPart, out string genericPart);
                    var genericPosition = new GenericParameterInfo((propertyType.IsGenericParameter ? propertyType.GenericParameterPosition : -1), -1);
                    var member = new KnownMethodMember(MemberKind.Properties, name, propertyTypeName, isProtected, isStatic, type, typeName, fullName, genericCount, canRead, canWrite, arrayPart, genericPart, null, 0, genericPosition, false, IsVisualBasicRuntime, null, isInherited, isAbstract, false, false);
                    // Abstract properties are kept out of AddProperty, but they still reach the
                    // public maps below unless protected.
                    if (!isAbstract)
                        AddProperty(typeName, member);
                    // Protected properties stop here and are not added by name, to the static
                    // list, to valueMembersByType or to Properties.
                    if (!isProtected) {
                        AddMemberByName(member);
                        if (isStatic)
                            typeInfo.AddStaticProperty(name, genericPart, (IsVisualBasicRuntime ? MemberOrigin.VisualBasicRuntime : MemberOrigin.Framework));
                        // System.String counts as a value-typed member here, as it does in
                        // RegisterFields and RegisterMethod.
                        if (propertyType.IsValueType || IsValueTypeParameter(propertyType) || (propertyType.FullName != null && propertyType.FullName == "System.String")) {
                            valueMembersByType.AddValue(fullName, member);
                        }
                        Properties.AddValue(fullName, member);
                    }
                }
            }
        }

    }
    /// <summary>
    /// Only public, protected and protected-internal methods are registered. System.Convert is
    /// flagged so that RegisterMethod keeps its ToString and keeps its To* methods out of
    /// MethodsWithParameters.
    /// </summary>
    private void RegisterMethods(Type type, string fullName, string typeName, int genericCount, Type[] genericArguments, DotNetTypeInfo typeInfo) {
        var isConvertType = typeInfo.WellKnownType == WellKnownType.SystemConvert;
        foreach (var method in type.GetMethods(ReflectionHelper.AllMembers)){
            if (method.IsPublic || method.IsFamily || method.IsFamilyOrAssembly) {
                RegisterMethod(type, false, method, fullName, typeName, genericCount, typeInfo, genericArguments, false, isConvertType);
            }
        }
    }
    /// <summary>
    /// Registers public, protected and protected-internal fields that are not special names, and
    /// outside the Visual Basic runtime only those without compiler-generated names. Each such
    /// field goes to AddField under the type name. Only fields that are not IsFamily also reach the
    /// by-name, static, value-member and Fields maps.
    /// </summary>
    private void RegisterFields(Type type, string fullName, string typeName, int genericCount, DotNetTypeInfo typeInfo) {
        foreach (var field in type.GetFields(ReflectionHelper.AllMembers)) {
            if (field.IsPublic || field.IsFamily || field.IsFamilyOrAssembly) {
                if (!field.IsSpecialName) {
                    if (IsVisualBasicRuntime || !IsCompilerGeneratedName(field.Name)) {
                        string name;
                        if (KeywordHelper.IsCSharpKeyword(field.Name))
                            name = "@" + field.Name;
                        else
                            name = field.Name;
                        Type fieldType = field.FieldType;
                        ReflectionHelper.GetTypeNameParts(fieldType, out string fieldTypeName, out string arrayPart, out string genericPart);
                        // Only IsFamily counts as protected, so protected-internal fields are
                        // handled as public.
                        bool isProtected = field.IsFamily;
                        var genericPosition = new GenericParameterInfo(fieldType.IsGenericParameter ? fieldType.GenericParameterPosition : -1, -1);
                        var member = new KnownMethodMember(MemberKind.Fields, name, fieldTypeName, isProtected, field.IsStatic, type, typeName, fullName, genericCount, false, false, arrayPart, genericPart, null, 0, genericPosition, false, IsVisualBasicRuntime, null, false, false, false, false);
                        AddField(typeName, member);
                        if (!isProtected) {
                            AddMemberByName(member);
                            if (member.IsStatic)
                                typeInfo.AddStaticField(name, genericPart, (IsVisualBasicRuntime ? MemberOrigin.VisualBasicRuntime : MemberOrigin.Framework));
                            if (fieldType.IsValueType || IsValueTypeParameter(fieldType) || (fieldType.FullName != null && fieldType.FullName == "System.String")) {
                                valueMembersByType.AddValue(fullName, member);
                            }
                            Fields.AddValue(fullName, member);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Builds an InterfaceSymbol from reflection and stores it in interfaceInfos under the type
    /// name. The symbol holds a description of each generic argument, the names of all events, each
    /// accessible method that is not a special name (apart from get_Item), and each property with
    /// an accessor.
    /// </summary>
    private void RegisterInterface(string fullName, string typeName, int genericCount, Type type, Type[] typeGenericArguments) {
        var interfaceArguments = ReflectionHelper.GetGenericArguments(type);
        var typeParameters = new List<TypeArgumentInfo>();
        InterfaceSymbol interfaceInfo;
        for (int i = 0; i < interfaceArguments.Length; i++) {
            ReflectionHelper.GetTypeNameParts(interfaceArguments[i], out var argumentName, out var arrayPart, out var genericPart);
            string arrayDescription;
            if (arrayPart.Length > 0)
                arrayDescription = GenericsHelper.ConvertGenericArgumentSyntax(arrayPart);
            else
                arrayDescription = "";
            string rtnType;
            // A generic argument that is itself generic is reduced through
            // GetSimpleNameWithBacktick.
            if (interfaceArguments[i].IsGenericType)
                rtnType = ReflectionHelper.GetSimpleNameWithBacktick(argumentName);
            else
                rtnType = argumentName;
            int rank = GenericsHelper.CountTypeArguments(arrayPart);
            typeParameters.Add(new TypeArgumentInfo(rtnType, arrayDescription, rank));
        }
        interfaceInfo = new InterfaceSymbol(fullName, typeParameters, genericCount);
        foreach (var eventInfo in type.GetEvents(ReflectionHelper.AllMembers)) {
            interfaceInfo.AddEvent(eventInfo.Name);
        } 
        foreach (var method in type.GetMethods(ReflectionHelper.AllMembers)) {
            if (method.IsPublic || method.IsFamily || method.IsFamilyOrAssembly) {
                // Accessor methods are skipped apart from get_Item, so the indexer getter still
                // shows up as a method.
                if (!method.IsSpecialName || method.Name == "get_Item") {
                    string name;
                    if (KeywordHelper.IsCSharpKeyword(method.Name))
                        name = "@" + method.Name;
                    else
                        name = method.Name;
                    int parameterCount;
                    List<string> parameterTypes = null;
                    var parameters = method.GetParameters();
                    var parameterDetails = new List<ParameterSymbol>();
                    // A null parameter array is recorded as zero parameters with no type
                    // descriptions.
                    if (parameters == null)
                        parameterCount = 0;
                    else {
                        var genericArguments = method.GetGenericArguments();
                        parameterTypes = GetParameterTypeDescriptions(parameters, false, typeGenericArguments, genericArguments);
                        parameterCount = parameters.Length;
                        for (int j = 0; j < parameters.Length; j++) {
                            ReflectionHelper.GetTypeNameParts(parameters[j].ParameterType, out string parameterTypeName, out string arrayPart, out string genericPart);
                            string arrayDescription;
                            if (arrayPart.Length > 0)
                                arrayDescription = GenericsHelper.ConvertGenericArguments(arrayPart);
                            else
                                arrayDescription = "";
                            string passByDesc;
                            if (genericPart.Length > 0)
                                passByDesc = CodeParser.ConvertArrayRank(genericPart);
                            else
                                passByDesc = "";
                            ReflectionHelper.TryGetGenericParameterPositions(parameters[j], parameterTypeName, arrayPart, genericPart, genericArguments, typeGenericArguments, out int methodPosition, out int typePosition, out int methodArrayPosition, out int typeArrayPosition);
                            GenericParameterInfo genericPosition = new(methodPosition, typePosition, methodArrayPosition, typeArrayPosition);
                            bool isParamArray = ReflectionHelper.IsParamArray(parameters[j]);
                            bool isByRef, isOut;
                            ReflectionHelper.GetPassingMode(parameters[j], out isByRef, out isOut);
                            // Optional parameters carry their default-value text; all others carry
                            // an empty string.
                            var parameterDetail = new ParameterSymbol(parameters[j].Name, PostConversionAction.ToVBTypeName(parameterTypeName), passByDesc, arrayDescription, parameters[j].IsOptional ? ReflectionHelper.GetDefaultValueText(parameters[j]) : "", isByRef, isOut, genericPosition, isParamArray);
                            parameterDetails.Add(parameterDetail);
                        }
                    }
                    var returnType = method.ReturnType;
                    string returnTypeName;
                    // A generic return type is written as T plus its position, so the second type
                    // parameter gives T1. Any other return type keeps its reflection name cut
                    // after the backtick, so List`1 becomes List`.
                    if (returnType.IsGenericParameter)
                        returnTypeName = "T" + returnType.GenericParameterPosition.ToString();
                    else {
                        returnTypeName = returnType.Name;
                        int tickIndex = returnTypeName.IndexOf('`');
                        if (tickIndex > -1 && tickIndex != returnTypeName.Length - 1)
                            returnTypeName = returnTypeName.Substring(0, tickIndex).Trim() + "`";
                    }
                    interfaceInfo.AddMember(name, parameterCount, parameterTypes, returnTypeName, parameterDetails, false, false, false, "");
                }
            }
        }
        // Properties are added as members with no parameters and the property flag set, using the
        // same T-position and backtick naming as return types.
        foreach (var property in type.GetProperties(ReflectionHelper.AllMembers)) {
            ReflectionHelper.GetPropertyAccessors(property, out bool canRead, out bool canWrite, out bool isStatic, out bool isProtected, out bool isAbstract);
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
                interfaceInfo.AddMember(name, 0, null, propertyTypeName, null, true, canRead, canWrite, "");
            }
        }
        interfaceInfos.AddValue(typeName, interfaceInfo);
    }
    /// <summary>
    /// Serves both the per-type method pass and the extension-method pass, where isExtension is
    /// true and typeInfo is null. It filters out unwanted methods and builds a KnownMethodMember.
    /// The member is then filed in the overload, instance-name, method, by-name, value-member,
    /// static and with-parameters maps according to whether it is abstract, protected, static,
    /// value-returning or takes parameters.
    /// </summary>
    private void RegisterMethod(Type type, bool isExtension, MethodInfo method, string fullName, string typeName, int genericCount, DotNetTypeInfo typeInfo, Type[] genericArguments, bool extensionFlag, bool isConvertType) {
        bool isObjectMember = KnownNames.ObjectMembers.Contains(method.Name);
        // A member listed in KnownNames.ObjectMembers is skipped unless it is GetType, or ToString
        // on System.Convert; ToString on any other type is skipped.
        if (isObjectMember && (!isConvertType || method.Name != "ToString") && method.Name != "GetType")
            return;
        if (!IsVisualBasicRuntime && IsCompilerGeneratedName(method.Name))
            return;
        // Special-name methods are never registered as methods here; the only trace kept is a
        // class's op_Equality in typesWithEqualityOperator.
        if (method.IsSpecialName) {
            // Check for op_Equality
            if (type.IsClass) {
                if (method.Name == "op_Equality" && ReflectionHelper.IsNamedNonDelegateType(type, typeName))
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
        // A method returning Void gets empty return name, array and generic parts, and below a
        // null generic position.
        bool hasReturnValue = (returnType.Name != "Void");
        string returnTypeName, arrayPart, genericPart;
        if (hasReturnValue)
            ReflectionHelper.GetTypeNameParts(returnType, out returnTypeName, out arrayPart, out genericPart);
        else {
            returnTypeName = "";
            arrayPart = "";
            genericPart = "";
        }
        Type[] methodGenericArguments;
        if (isExtension) {
            // An extension method returning TSource is rewritten to return T. It is described with
            // a null list of method generic arguments in the calls that follow.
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
        GenericParameterInfo genericPosition;
        if (hasReturnValue) {
            genericPosition = ReflectionHelper.GetGenericParameterInfo(genericArguments, methodGenericArguments, returnTypeName, arrayPart, genericPart);
        }
        else
            genericPosition = null;
        var parameters = method.GetParameters();
        List<ParameterSymbol> parameterDetails;
        int requiredParameterCount;
        bool hasParamArray;
        if (parameters == null || parameters.Length == 0) {
            parameterDetails = null;
            requiredParameterCount= 0;
            hasParamArray = false;
        } 
        else
            parameterDetails = ReflectionHelper.CreateParameterSymbols(parameters, methodGenericArguments, genericArguments, out requiredParameterCount, out hasParamArray);
        int parameterCount = ((parameterDetails == null) ? 0 : parameterDetails.Count);
        bool isStatic;
        // An extension method is recorded as an instance member. Its first parameter, the
        // receiver, is removed from the details and from both counts, so an extension taking
        // (source, x) is stored with one parameter.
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
        // The member counts as inherited when the method's declaring type has no full name or one
        // that differs from fullName.
        KnownMethodMember member = new(MemberKind.Methods, name, returnTypeName, isProtected, isStatic, type, typeName, fullName, genericCount, false, false, arrayPart, genericPart, parameterDetails, requiredParameterCount, genericPosition, hasReturnValue, IsVisualBasicRuntime, GetParameterTypeDescriptions(parameters, isExtension, genericArguments, methodGenericArguments), (DeclaringType == null || DeclaringType != fullName), isAbstract, extensionFlag, isGeneric);

        List<KnownMethodMember> overloads;
        // Overload lists are keyed by the reflected Type. The first method seen for a type opens
        // the list whatever its parameters. Later methods join only when they take parameters,
        // each after SetOverloadIndex has seen the existing list.
        if (MethodOverloads.TryGetValue(type, out overloads)) {
            if (member.Signature.ParameterCount > 0) {
                member.SetOverloadIndex(overloads);
                overloads.Add(member);
            }
        }
        else {
            overloads = new List<KnownMethodMember>() { member };
            MethodOverloads.TryAdd(type, overloads);
        }
        // Abstract methods skip AddMethod, but they still reach the public maps below when not
        // protected.
        if (!isAbstract)
            AddMethod(typeName, member);
        // Protected methods go no further than AddMethod.
        if (isProtected)
            return;
        if (hasReturnValue) {
            // Only value-returning methods are added by name, and a ToString that survived as an
            // object member is kept out of that map.
            if (!isObjectMember || name != "ToString")
                AddMemberByName(member);
            if (returnType.IsValueType || IsValueTypeParameter(returnType) || returnType.FullName != null && returnType.FullName == "System.String")
                valueMembersByType.AddValue(fullName, member);
        }
        Methods.AddValue(fullName, member);
        // Static methods are listed on the type info; extension methods pass a null typeInfo and
        // are registered as non-static anyway.
        if (member.IsStatic && typeInfo != null)
            typeInfo.AddStaticMethod(name, hasReturnValue, parameterCount, requiredParameterCount, genericPart, (IsVisualBasicRuntime ? MemberOrigin.VisualBasicRuntime : MemberOrigin.Framework), isGeneric);
        // Methods that take parameters feed TryConvertMethodArguments, except System.Convert's To*
        // methods; for extension methods the count already excludes the receiver.
        if (parameterCount > 0 && (!isConvertType || !StringUtils.StartsWithOrdinal(name, "To")))
            MethodsWithParameters.AddValue(fullName, member);
    }
    /// <summary>
    /// Registers each accessible method of the group as an extension on type, and returns at once
    /// when AppCore.CancelRequested is set. A Count extension is skipped for types already known to
    /// have a Count property. For that skip to apply, the type's properties must be registered
    /// before its extensions.
    /// </summary>
    protected override void LoadExtensionMethods(Type type, ExtensionMethodGroup extensionGroup) {
        bool skipCount = (type.FullName != null && typesWithCountProperty.ContainsKey(type.FullName));
        for(int i = 0; i < extensionGroup.Methods.Length; i++) {
            if (AppCore.CancelRequested)
                return;
            var method = extensionGroup.Methods[i];
            if (skipCount && method.Name == "Count")
                continue;
            if (method.IsPublic || method.IsFamily || method.IsFamilyOrAssembly) {
                // Members are filed under the group's name and full name with the group's generic
                // arguments, and the group's IsVisualBasicRuntime flag is passed as the extension
                // flag.
                RegisterMethod(type, true, method, extensionGroup.FullName, extensionGroup.Name, extensionGroup.TypeParameterCount, null, extensionGroup.GenericArguments, extensionGroup.IsVisualBasicRuntime, false);
            }
        }
    }
    /// <summary>
    /// Produces one signature key per parameter through DeclarationParser.GetSignatureTypeKey,
    /// skipping an extension method's receiver. Because the list is created lazily, the result is
    /// null for null input and also when no parameter is described, such as an extension with only
    /// its receiver.
    /// </summary>
    private List<string> GetParameterTypeDescriptions(ParameterInfo[] parameters, bool isExtension, Type[] typeGenericArguments, Type[] methodGenericArguments) {
        if (parameters == null)
            return null;
        List<string> descriptions = null;
        for (int i = 0; i < parameters.Length; i++) {
            // Skip $this parameter that is first
            if (isExtension && i == 0)
                continue;
            var parameter = parameters[i];
            ReflectionHelper.GetTypeNameParts(parameter.ParameterType, out string parameterTypeName, out string arrayPart, out string genericPart);
            int methodPosition, typePosition, methodArrayPosition, typeArrayPosition;
            bool isGenericParameter = ReflectionHelper.TryGetGenericParameterPositions(parameter, parameterTypeName, arrayPart, genericPart, methodGenericArguments, typeGenericArguments, out methodPosition, out typePosition, out methodArrayPosition, out typeArrayPosition);
            int methodIndex = -1;
            int typeIndex = -1;
            // A generic parameter takes the first available position in this order: method type
            // parameter, declaring type's parameter, method array position, type array position.
            // Only one of methodIndex and typeIndex is set, and the other stays -1.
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
