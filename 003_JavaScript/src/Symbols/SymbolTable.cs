global using SymbolTable = InstantVBLogic.Symbols.SymbolTable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace InstantVBLogic.Symbols;

/// <summary>
/// Registration (filled by the source-info passes) and the queries the converter asks about user code.
/// Keys of the per-type dictionaries are the qualified type names (ConversionScope.CurrentTypeName).
/// </summary>
internal sealed partial class SymbolTable
{
    public static SymbolTable Instance { get; } = new SymbolTable();

    private static string CurrentTypeName => ConversionScope.Instance.CurrentTypeName;

    private List<EventConversion> MethodsOf(string typeName) => _methods.GetValueOrDefault(typeName) ?? [];

    private List<VariableSymbol> FieldsOf(string typeName) => _fields.GetValueOrDefault(typeName) ?? [];

    // registration (source-info passes)

    /// <summary>Register a local or parameter (AddLocal) and remember parameters.</summary>
    public VariableSymbol AddVariable(string name, bool isParameter, string typeText, int blockLevel, bool isConstant, string typeArguments, string arraySuffix, bool checkConflicts, string enclosingMethodName, bool checkEnclosingMethod)
    {
        VariableSymbol local = AddLocal(name, isParameter, typeText, blockLevel, isConstant, typeArguments, arraySuffix, checkConflicts, enclosingMethodName, checkEnclosingMethod);
        if (local != null && isParameter)
        {
            _parameters.Add(local);
        }
        return local;
    }

    /// <summary>Register a method, property, indexer or API declaration found in the Members pass.</summary>
    public void ProcessMember(string line, StatementType category, List<string> lines, int lineIndex, string interfaceName, bool inInterface, bool isBodiless, bool isReadonlyProperty, IReadOnlyList<string> methodTypeParameters)
    {
        StatementType kind = category == StatementType.PropertyMethodHeader ? category : StatementType.StandardMethodHeader;
        string header = CodeText.ReplaceWordOutsideLiterals(line, "(" + CSharpKeywords.This + " ", "(" + VBKeywords.Me + " ", false, true);
        if (DeclarationParser.IsExpressionBodied(header, out int arrowIndex) && (kind == StatementType.StandardMethodHeader || header.IndexOf('{') == -1))
        {
            header = header.Substring(0, arrowIndex).TrimEnd() + (kind == StatementType.PropertyMethodHeader ? " { get; }" : "");
        }
        bool hasInlineAccessors = kind == StatementType.PropertyMethodHeader && header.TrimEnd().EndsWith('}');
        AddMethod(header, kind, lines, lineIndex, interfaceName, inInterface, hasInlineAccessors, false, false);
    }

    public void AddConstructor(string line)
    {
        AddMethod(line, StatementType.ConstructorMethodHeader, null, 0, "", false, false, false, false);
    }

    public void AddDelegate(string line, string name)
    {
        string header = line.Trim().TrimEnd(';');
        ParseParameters(header, false, out int parameterCount, out int requiredParameterCount, out _, out List<string> parameterTypes, null, out List<ParameterSymbol> parameters);
        string returnType = DeclarationParser.GetReturnType(header);
        IReadOnlyList<string> typeParameters = ConversionScope.Instance.MethodTypeParameters;
        List<string> vbParameters = [];
        foreach (ParameterSymbol parameter in parameters ?? [])
        {
            string passing = parameter.IsParamArray ? "ParamArray " : parameter.IsByReference || parameter.IsOut ? "ByRef " : "ByVal ";
            string genericPart = parameter.GenericArguments;
            string arraySuffix = parameter.ArraySuffix;
            VbTypeNames.ConvertTypeParts(ref genericPart, ref arraySuffix);
            vbParameters.Add(passing + parameter._name + " As " + PostConversionAction.ToVBTypeName(parameter.TypeName) + genericPart + arraySuffix);
        }
        DelegateSymbol delegateSymbol = new(name, returnType != CSharpKeywords.Void, string.Join(", ", vbParameters), typeParameters.Count, parameterCount, requiredParameterCount, parameters, parameterTypes);
        string key = TypeAnalysis.WithArity(name, typeParameters.Count);
        _delegates.TryAdd(key, []);
        _delegates[key].Add(delegateSymbol);
    }

    public void AddIndexer(int minParameters, int maxParameters, string name, string returnType, bool isStatic)
    {
        _indexers.TryAdd(CurrentTypeName, []);
        _indexers[CurrentTypeName].Add(new IndexerInfo(name, returnType, minParameters, maxParameters));
    }

    public void AddInterface(string line, string name, string fullName, int arity, List<string> typeParameters)
    {
        List<TypeArgumentInfo> typeArguments = [];
        foreach (string typeParameter in typeParameters ?? [])
        {
            typeArguments.Add(new TypeArgumentInfo(typeParameter, "", 0));
        }
        _interfaces.TryAdd(name, []);
        _interfaces[name].Add(new InterfaceSymbol(fullName, typeArguments, arity));
        _interfaceEvents.TryAdd(TypeAnalysis.WithArity(fullName, arity), []);
    }

    private InterfaceSymbol FindInterface(string fullName, int arity)
    {
        foreach (List<InterfaceSymbol> interfaces in _interfaces.Values)
        {
            foreach (InterfaceSymbol candidate in interfaces)
            {
                if (candidate.TypeParameterCount == arity && (candidate.TypeName == fullName || TypeAnalysis.AreEquivalent(fullName, candidate.TypeName)))
                {
                    return candidate;
                }
            }
        }
        return null;
    }

    public void AddInterfaceEvent(string line, string interfaceFullName, int arity)
    {
        DeclarationParser.GetEventTypeAndName(line, out _, out string eventName);
        InterfaceSymbol interfaceSymbol = FindInterface(interfaceFullName, arity);
        if (eventName.Length > 0 && interfaceSymbol != null)
        {
            interfaceSymbol.AddEvent(eventName);
            _interfaceEvents[TypeAnalysis.WithArity(interfaceSymbol.TypeName, arity)].Add(eventName);
        }
    }

    public void AddInterfaceMember(string line, List<string> lines, int lineIndex, string interfaceFullName, bool isProperty, IReadOnlyList<string> typeParameters)
    {
        InterfaceSymbol interfaceSymbol = FindInterface(interfaceFullName, ConversionScope.Instance.CurrentTypeArity);
        string name = DeclarationParser.GetMemberName(line);
        if (interfaceSymbol == null || name.Length == 0)
        {
            return;
        }
        string returnType = DeclarationParser.GetReturnType(line);
        if (returnType == CSharpKeywords.Void)
        {
            returnType = "Void";
        }
        else
        {
            // the member key's return type part, built as ConvertMethodHeader builds it for the lookup
            CodeParser.SplitTypeName(returnType, out string typeName, out string typeArguments, out string arraySuffix);
            bool isTypeParameter = GenericsHelper.TryFindTypeParameter(ConversionScope.Instance.TypeParametersInScope, typeName, typeArguments, out int methodIndex, out int typeIndex);
            returnType = DeclarationParser.GetSignatureTypeKey(typeName, typeArguments, arraySuffix, isTypeParameter, methodIndex, typeIndex);
        }
        bool canRead = true;
        bool canWrite = true;
        int parameterCount = 0;
        List<string> parameterTypes = null;
        List<ParameterSymbol> parameters = null;
        bool isIndexer = isProperty && IsIndexerDeclaration(line);
        if (isProperty)
        {
            int openBraceIndex = line.IndexOf('{');
            if (openBraceIndex > -1)
            {
                DeclarationParser.ParseAccessors(line.Substring(openBraceIndex), out canRead, out canWrite);
            }
            else
            {
                DeclarationParser.FindAccessors(lines, lineIndex, out canRead, out canWrite, out _, out _);
            }
        }
        if (!isProperty || isIndexer)
        {
            ParseParameters(line, isIndexer, out parameterCount, out _, out _, out parameterTypes, null, out parameters);
        }
        interfaceSymbol.AddMember(isIndexer ? "Item" : name, parameterCount, parameterTypes, returnType, parameters, isProperty, canRead, canWrite, "");
    }

    /// <summary>Record the value captured for an argument (member code, argument number, name).</summary>
    public void SetParameterDefault(int code, int position, string name, string value, bool isConstant)
    {
        _parameterDefaults[code + "." + position + "." + name] = value;
    }

    // renames

    private static bool IsReservedLocal(string name)
    {
        return name == "_" || name == CSharpKeywords.This || name == CSharpKeywords.Base;
    }

    /// <summary>Reason a new local/parameter (or field) must get another name in VB, else RenameReason.None.</summary>
    public void DetermineRenameReason(bool checkConflicts, string name, bool isField, string enclosingMethodName, bool checkEnclosingMethod, int blockLevel, out RenameReason renameReason)
    {
        renameReason = RenameReason.None;
        if (!checkConflicts)
        {
            return;
        }
        if (isField)
        {
            if (HasMethodDifferingInCase(name) || HasPropertyDifferingInCase(name) || HasEventDifferingInCase(name))
            {
                renameReason = RenameReason.FieldSameNameAsOtherClassMember;
            }
            else if (ContainsIgnoringCase(ConversionScope.Instance.TypeParameters, name))
            {
                renameReason = RenameReason.SameNameFieldAsClassGenericTypeParameter;
            }
        }
        else if (checkEnclosingMethod && string.Equals(name, enclosingMethodName, StringComparison.OrdinalIgnoreCase))
        {
            renameReason = RenameReason.SameNameAsEnclosingMethod;
        }
        else if (HasLocalDifferingInCase(name))
        {
            renameReason = RenameReason.SameNameOtherLocal;
        }
        else if (ContainsIgnoringCase(ConversionScope.Instance.MethodTypeParameters, name))
        {
            renameReason = RenameReason.SameNameLocalAsMethodGenericTypeParameter;
        }
        // a member named like the local but for case would be read as the local in VB (not a field renamed anyway);
        // a field with the local's own name is reached through Me, as in C#
        else if (HasFieldDifferingInCase(name, out VariableSymbol field) && field.NewName.Length == 0 || HasMethodDifferingInCase(name) || HasPropertyDifferingInCase(name))
        {
            renameReason = RenameReason.Required;
        }
    }

    private static bool ContainsIgnoringCase(IReadOnlyList<string> names, string name)
    {
        return names != null && ((IEnumerable<string>)names).Contains(name, StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>Add the conversion note for a rename.</summary>
    public void AddRenameNote(string name, bool isField, bool isParameter, RenameReason renameReason)
    {
        WarningKind kind;
        switch (renameReason)
        {
            case RenameReason.FieldSameNameAsOtherClassMember:
                kind = WarningKind.RenamedFieldDueToSameNameAsOtherClassMember;
                break;
            case RenameReason.SameNameAsEnclosingMethod:
                kind = WarningKind.RenamedDueToSameNameAsEnclosingMethod;
                break;
            case RenameReason.SameNameOtherLocal:
                kind = WarningKind.RenamedDueToSameNameOtherLocal;
                break;
            case RenameReason.SameNameLocalAsMethodGenericTypeParameter:
                kind = WarningKind.RenamedDueToSameNameLocalAsMethodGenericTypeParameter;
                break;
            case RenameReason.SameNameFieldAsClassGenericTypeParameter:
                kind = WarningKind.RenamedDueToSameNameFieldAsClassGenericTypeParameter;
                break;
            case RenameReason.SameSignatureMethods:
                kind = WarningKind.RenamedDueToSameSignatureMethods;
                break;
            case RenameReason.SameNameProperty:
                kind = WarningKind.RenamedDueToSameNameProperty;
                break;
            case RenameReason.SameNameAsType:
                kind = WarningKind.RenamedDueToSameNameAsType;
                break;
            default:
                return;
        }
        ConversionNotes.Add(kind, name);
    }

    /// <summary>Full name of a user type whose name equals the given one ignoring case, and that type's short name.</summary>
    private string FindTypeForCapitalizedName(string name, out string upperName)
    {
        foreach (ClassScope type in _types.Values)
        {
            if (string.Equals(type.Name, name, StringComparison.OrdinalIgnoreCase))
            {
                upperName = type.Name;
                return type.FullName;
            }
        }
        upperName = "";
        return "";
    }

    /// <summary>Rename computed in the pre-pass for the member being converted.</summary>
    public bool TryGetMemberRename(out string newName, out RenameReason renameReason)
    {
        string memberName = ConversionScope.Instance.MemberName;
        foreach (EventConversion method in MethodsOf(CurrentTypeName))
        {
            if (method.Signature._name == memberName && method.NewName.Length > 0)
            {
                newName = method.NewName;
                renameReason = method.RenameKind;
                return true;
            }
        }
        newName = "";
        renameReason = RenameReason.None;
        return false;
    }

    /// <summary>The open local, else the field of the current type, of this name (the declaration being converted)
    /// if it was renamed: its type and the reason.</summary>
    public bool TryGetRenamedVariable(string name, out string typeText, out RenameReason renameReason)
    {
        VariableSymbol variable = FindVariable(name);
        typeText = variable?.TypeText ?? "";
        renameReason = variable?.RenameReason ?? RenameReason.None;
        return renameReason != RenameReason.None;
    }

    /// <summary>New name of the type-prefixed member (enum or shared member) when the prefix must change, else "".</summary>
    public string GetNewTypePrefix(string name, out string oldPrefix)
    {
        oldPrefix = "";
        foreach (VariableSymbol field in FieldsOf(CurrentTypeName))
        {
            if (field._name == name && field.MatchingTypeName.Length > 0)
            {
                oldPrefix = field.UpperName;
                return field.NewName.Length > 0 ? field.NewName : "";
            }
        }
        return "";
    }

    // parsing helpers

    private static bool IsIndexerDeclaration(string header)
    {
        return CodeText.IndexOfWordOutsideLiterals(header, CSharpKeywords.This + "[", 0, true) > -1 || CodeText.IndexOfWordOutsideLiterals(header, VBKeywords.Me + "[", 0, true) > -1;
    }

    /// <summary>Parameters of a C# member header (the [...] list of an indexer).</summary>
    private static void ParseParameters(string header, bool isIndexer, out int parameterCount, out int requiredParameterCount, out bool hasParamArray, out List<string> parameterTypes, object reserved, out List<ParameterSymbol> parameters)
    {
        parameterCount = 0;
        requiredParameterCount = 0;
        hasParamArray = false;
        parameterTypes = null;
        parameters = null;
        int openIndex = isIndexer ? header.IndexOf('[') : DeclarationParser.IndexOfParameterList(header);
        int closeIndex = openIndex > -1 ? Brackets.FindClosingBracket(header, openIndex) : -1;
        if (closeIndex <= openIndex + 1)
        {
            return;
        }
        parameters = [];
        parameterTypes = [];
        foreach (string item in CodeText.SplitAtTopLevel(header.Substring(openIndex + 1, closeIndex - openIndex - 1), ',', false))
        {
            ParameterSymbol parameter = DeclarationParser.ParseParameter(item);
            if (parameter == null)
            {
                continue;
            }
            parameters.Add(parameter);
            bool isTypeParameter = GenericsHelper.TryFindTypeParameter(ConversionScope.Instance.TypeParametersInScope, parameter.TypeName, parameter.GenericArguments, out int methodIndex, out int typeIndex);
            parameterTypes.Add(DeclarationParser.GetSignatureTypeKey(parameter.TypeName, parameter.GenericArguments, parameter.ArraySuffix, isTypeParameter, methodIndex, typeIndex));
            parameterCount++;
            if (parameter.IsParamArray)
            {
                hasParamArray = true;
            }
            else if (parameter.DefaultValue.Length == 0)
            {
                requiredParameterCount++;
            }
        }
    }

    private DelegateSymbol GetDelegate(string name, int arity)
    {
        if (_delegates.TryGetValue(TypeAnalysis.WithArity(TypeAnalysis.RemoveArity(name), arity), out List<DelegateSymbol> delegates))
        {
            return delegates[0];
        }
        foreach (List<DelegateSymbol> candidates in _delegates.Values)
        {
            if (candidates[0].TypeParameterCount == arity && TypeAnalysis.AreEquivalent(candidates[0].TypeName, name))
            {
                return candidates[0];
            }
        }
        return null;
    }

    // queries about the current type

    /// <summary>The open local, else the field or property of the current type, with this name.</summary>
    public VariableSymbol FindVariable(string name)
    {
        return _locals.FindLast(local => local._name == name && local.BlockLevel != -1) ?? FieldsOf(CurrentTypeName).Find(field => field._name == name);
    }

    public bool IsLocalVariable(string name)
    {
        return _locals.Exists(local => local._name == name && local.BlockLevel != -1);
    }

    public bool IsParameter(string name) => _parameters.Exists(parameter => parameter._name == name && parameter.BlockLevel != -1);

    /// <summary>New name of a renamed field or member of a user type, else "".</summary>
    public string GetRenamedMember(string typeName, string memberName)
    {
        ClassScope type = FindTypeByName(typeName);
        string key = type == null ? typeName : type.FullName;
        VariableSymbol field = FieldsOf(key).Find(candidate => candidate._name == memberName && candidate.NewName.Length > 0);
        EventConversion method = MethodsOf(key).Find(candidate => candidate.Signature._name == memberName && candidate.NewName.Length > 0);
        return field != null ? field.NewName : method != null ? method.NewName : "";
    }

    /// <summary>Give the property being converted the name the pre-pass chose for it (with its note).</summary>
    public void ApplyPropertyRename(ref string line, List<string> lines, int lineIndex, System.Text.StringBuilder output, bool isInterface, CSharpToVbConverter converter, PreprocessorContext parentBlock)
    {
        string propertyName = ConversionScope.Instance.MemberName;
        EventConversion property = FindMethod(CurrentTypeName, propertyName, true);
        if (property != null && property.NewName.Length > 0 && property.NewName != propertyName)
        {
            line = CodeText.ReplaceWordOutsideLiterals(line, propertyName, property.NewName, false, true);
            AddRenameNote(propertyName, false, false, property.RenameKind == RenameReason.None ? RenameReason.SameNameProperty : property.RenameKind);
        }
    }

    /// <summary>An auto-property with only a getter (or only a setter) is ReadOnly (WriteOnly) in VB.</summary>
    public void AddReadOnlyOrWriteOnly(ref string line, bool isInterface, CSharpToVbConverter converter)
    {
        EventConversion property = FindMethod(CurrentTypeName, ConversionScope.Instance.MemberName, true);
        if (property == null || CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.ReadOnly, 0, true) > -1 || CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.WriteOnly, 0, true) > -1)
        {
            return;
        }
        if (property.UsesExtraProperty != property.UsesAccessorProperty)
        {
            line = CodeText.ReplaceWordOutsideLiterals(line, VBKeywords.Property, (property.UsesExtraProperty ? VBKeywords.ReadOnly : VBKeywords.WriteOnly) + " " + VBKeywords.Property, false, true);
        }
    }

    private EventConversion FindMethod(string typeName, string name, bool isProperty)
    {
        return MethodsOf(typeName).Find(method => method.Signature._name == name && method.Signature.IsProperty == isProperty);
    }

    /// <summary>A field (not a property) of the current type.</summary>
    public bool IsField(string name)
    {
        return FieldsOf(CurrentTypeName).Exists(field => field._name == name) && FindMethod(CurrentTypeName, name, true) == null;
    }

    public bool IsProperty(string name) => FindMethod(CurrentTypeName, name, true) != null;

    /// <summary>A method of the current type.</summary>
    public bool IsMethod(string name) => FindMethod(CurrentTypeName, name, false) != null;

    /// <summary>A type nested in the current type.</summary>
    public bool IsNestedType(string name)
    {
        ClassScope type = CurrentType;
        return type != null && ((IEnumerable<string>)type.NestedTypeNames).Contains(name);
    }

    /// <summary>The methods of the current type with this name.</summary>
    public List<EventConversion> FindMethods(string name)
    {
        return MethodsOf(CurrentTypeName).FindAll(method => method.Signature._name == name);
    }

    /// <summary>Two overloads with the same parameter types, so differing only in ByRef (VB can't tell them apart).</summary>
    public bool HasOverloadsDifferingOnlyInByRef(string name, int parameterCount)
    {
        List<EventConversion> overloads = FindMethods(name).FindAll(method => method.Signature.ParameterCount == parameterCount);
        return overloads.Exists(method => overloads.Exists(other => other != method && OverloadTracker.SameParameters(other, method)));
    }

    /// <summary>Number of events with this name in the current type.</summary>
    public int CountEvents(string name)
    {
        return _events.GetValueOrDefault(CurrentTypeName)?.FindAll(symbol => symbol.Name == name).Count ?? 0;
    }

    public EventStub FindEvent(string typeName, string name)
    {
        ClassScope type = FindTypeByName(typeName);
        string key = type == null ? typeName : type.FullName;
        return _events.GetValueOrDefault(key)?.Find(symbol => symbol.Name == name);
    }

    /// <summary>A field of the current type whose type is a delegate.</summary>
    public bool IsDelegateField(string name)
    {
        VariableSymbol field = FieldsOf(CurrentTypeName).Find(candidate => candidate._name == name);
        if (field == null)
        {
            return false;
        }
        int arity = field.TypeArguments.Length > 0 ? GenericsHelper.CountTypeArguments(field.TypeArguments) : 0;
        return GetDelegate(field.TypeText, arity) != null || OperationSupport.Instance.FindDelegate(field.TypeText, arity) != null;
    }

    /// <summary>Another property of the current type whose name differs only in case.</summary>
    public bool HasPropertyDifferingInCase(string name, int parameterCount)
    {
        return MethodsOf(CurrentTypeName).Exists(method => method.Signature.IsProperty && method.Signature.ParameterCount == parameterCount && DiffersOnlyInCase(method.Signature._name, name));
    }

    // delegates

    public bool IsDelegate(string name, int arity) => GetDelegate(name, arity) != null;

    /// <summary>VB parameter list of a user delegate.</summary>
    public string GetDelegateParameterList(string name, int arity) => GetDelegate(name, arity)?.ParameterList;

    /// <summary>The user delegate returns a value.</summary>
    public bool IsFunctionDelegate(string name, int arity)
    {
        DelegateSymbol delegateSymbol = GetDelegate(name, arity);
        return delegateSymbol != null && delegateSymbol.IsFunction;
    }

    /// <summary>The user method's parameter at this position is a delegate without return value (the lambda is a Sub).</summary>
    public bool IsSubDelegateParameter(string methodName, int argumentIndex)
    {
        string name = methodName.Substring(methodName.LastIndexOf('.') + 1);
        foreach (List<EventConversion> methods in _methods.Values)
        {
            foreach (EventConversion method in methods)
            {
                if (method.Signature._name == name && method.Parameters != null && argumentIndex < method.Parameters.Count)
                {
                    ParameterSymbol parameter = method.Parameters[argumentIndex];
                    int arity = parameter.GenericArguments.Length > 0 ? GenericsHelper.CountTypeArguments(parameter.GenericArguments) : 0;
                    DelegateSymbol delegateSymbol = GetDelegate(parameter.TypeName, arity);
                    if (parameter.TypeName == "Action" || (delegateSymbol != null && !delegateSymbol.IsFunction))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>A user method with this name returns nothing.</summary>
    internal bool IsSubMethod(string name)
    {
        foreach (List<EventConversion> methods in _methods.Values)
        {
            if (methods.Exists(method => method.Signature._name == name && !method.Signature.IsProperty && string.Equals(method.ReturnTypeText, CSharpKeywords.Void, StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>A user type declares a method (not a property) with this name.</summary>
    public bool IsUserMethod(string name) => _methods.Values.Any(methods => methods.Exists(method => method.Signature._name == name && !method.Signature.IsProperty));

    /// <summary>The expression is a call of a user method that returns nothing.</summary>
    public bool IsSubCall(string expression)
    {
        string call = expression.Trim();
        int parenIndex = call.IndexOf('(');
        if (parenIndex > -1)
        {
            call = call.Substring(0, parenIndex);
        }
        return IsSubMethod(call.Substring(call.LastIndexOf('.') + 1).Trim());
    }

    // base types and interfaces

    private IEnumerable<ClassScope> SelfAndBaseTypes(ClassScope type)
    {
        List<ClassScope> visited = [];
        while (type != null && !visited.Contains(type))
        {
            visited.Add(type);
            yield return type;
            type = type.BaseType != null ? FindTypeByName(type.BaseType.Name + type.BaseType.Arguments) : null;
        }
    }

    /// <summary>A user type with this name exists (P15: a user "DialogResult").</summary>
    public bool IsUserType(string name) => FindTypeByName(name) != null;

    /// <summary>The user base class (or one of its bases) implements the interface.</summary>
    public bool BaseTypeImplementsInterface(string baseTypeName, int arity, string interfaceName)
    {
        foreach (ClassScope type in SelfAndBaseTypes(FindType(baseTypeName, arity)))
        {
            foreach (BaseTypeReference inherited in type.InheritedTypes)
            {
                if (inherited.Name == interfaceName || inherited.FullName == interfaceName || TypeAnalysis.AreEquivalent(inherited.Name, interfaceName))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>The user base class (or its bases) has this member; the interface it implements explicitly, else "".</summary>
    public bool HasMember(string baseTypeName, string memberName, out string implementedInterface)
    {
        implementedInterface = "";
        foreach (ClassScope type in SelfAndBaseTypes(FindTypeByName(baseTypeName)))
        {
            EventConversion method = MethodsOf(type.FullName).Find(candidate => candidate.Signature._name == memberName);
            if (method != null)
            {
                implementedInterface = method.IsExplicitImplementation ? method.ImplementedInterface : "";
                return true;
            }
        }
        return false;
    }

    /// <summary>The user base class declares a method with this name (the new member needs Overloads/Shadows).</summary>
    public bool BaseTypeHasMethod(string baseTypeName, string methodName)
    {
        foreach (ClassScope type in SelfAndBaseTypes(FindTypeByName(baseTypeName)))
        {
            if (MethodsOf(type.FullName).Exists(method => method.Signature._name == methodName && !method.Signature.IsProperty))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>The current type's user base class has a writable property with this name.</summary>
    public bool BaseTypeHasWritableProperty(string propertyName)
    {
        ClassScope type = CurrentType;
        foreach (ClassScope baseType in SelfAndBaseTypes(type?.BaseType == null ? null : FindTypeByName(type.BaseType.Name + type.BaseType.Arguments)))
        {
            EventConversion property = FindMethod(baseType.FullName, propertyName, true);
            if (property != null)
            {
                return property.UsesAccessorProperty;
            }
        }
        return false;
    }

    /// <summary>Type of a field or property of a user type.</summary>
    public bool TryGetMemberType(string memberName, string typeName, out string memberType)
    {
        ClassScope type = FindTypeByName(typeName);
        VariableSymbol member = type == null ? null : FieldsOf(type.FullName).Find(field => field._name == memberName);
        EventConversion property = type == null || member != null ? null : FindMethod(type.FullName, memberName, true);
        memberType = member != null ? member.TypeText + member.TypeArguments + member.ArraySuffix : property != null ? property.ReturnTypeText : "";
        return memberType.Length > 0;
    }

    public bool IsInterface(string name, int arity) => DeclarationParser.ContainsInterface(name, arity, _interfaces);

    public IReadOnlyDictionary<string, InterfaceMember> GetInterfaceMembers(string name, int arity) => PostConversionAction.FindMethodForTypeInHierarchy(name, arity, _interfaces)?.Methods;

    public HashSet<string> GetInterfaceEvents(string name, int arity)
    {
        InterfaceSymbol interfaceSymbol = PostConversionAction.FindMethodForTypeInHierarchy(name, arity, _interfaces);
        return interfaceSymbol == null ? null : _interfaceEvents.GetValueOrDefault(TypeAnalysis.WithArity(interfaceSymbol.TypeName, arity));
    }

    public bool DoesMethodExist(string interfaceName, string typeArguments, int arity, string memberName, int parameterCount, List<string> parameterTypes, string returnTypeKey, out bool isGenericInterface, out string matchedInterface, out bool hasTypeParameters, out string matchedTypeParameterList, out List<string> optionalDefaults, out string matchedTypeParameters, bool fromDefinitionInFiles)
    {
        return PostConversionAction.DoesMethodExist(false, interfaceName, typeArguments, arity, memberName, parameterCount, parameterTypes, returnTypeKey, out isGenericInterface, out matchedInterface, out hasTypeParameters, out matchedTypeParameterList, out optionalDefaults, out matchedTypeParameters, fromDefinitionInFiles, _interfaces);
    }

    public bool DoesPropertyExist(string interfaceName, string memberName, int arity, out string declaringInterface, bool fromDefinitionInFiles)
    {
        return PostConversionAction.DoesPropertyExist(false, interfaceName, memberName, arity, out declaringInterface, fromDefinitionInFiles, _interfaces);
    }

    // cast and enum helpers

    /// <summary>The expression type (with array rank) derives from or is implemented by the target type: a DirectCast suffices.</summary>
    public bool DerivesFrom(string expressionTypeName, int expressionRank, string targetTypeName, int targetRank)
    {
        if (expressionRank != targetRank)
        {
            return false;
        }
        foreach (ClassScope type in SelfAndBaseTypes(FindTypeByName(expressionTypeName)))
        {
            if (type.Name == targetTypeName || type.FullName == targetTypeName || type.InheritedTypes.Any(inherited => inherited.Name == targetTypeName || inherited.FullName == targetTypeName))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>In an enum member line ("B = A"), qualify a value that is a member of the user enum with the enum's qualified name.</summary>
    public void QualifyIfEnum(ref string value, string qualifiedName)
    {
        ClassScope type = FindTypeExact(qualifiedName, 0);
        int equalsIndex = CodeText.IndexOfOutsideLiterals(value, '=', 0);
        string memberValue = equalsIndex == -1 ? "" : value.Substring(equalsIndex + 1).Trim();
        if (type != null && type.Kind == TypeKind.EnumType && type.HasMember(memberValue))
        {
            value = value.Substring(0, equalsIndex + 1) + " " + qualifiedName + "." + memberValue;
        }
    }

    // type catalog (MemberTypeInfo)

    public IReadOnlyList<IndexerInfo> GetIndexers(string fullName, int arity)
    {
        return _indexers.GetValueOrDefault(fullName);
    }

    public void CollectBaseTypes(string fullName, int arity, HashSet<ITypeReference> baseTypes)
    {
        foreach (ClassScope type in SelfAndBaseTypes(FindTypeExact(fullName, arity)))
        {
            foreach (BaseTypeReference inherited in type.InheritedTypes)
            {
                baseTypes.Add(inherited);
            }
        }
    }

    public void CollectBaseTypesByName(string typeName, int arity, HashSet<ITypeReference> baseTypes) => CollectBaseTypes(FindType(typeName, arity)?.FullName ?? "", arity, baseTypes);

    public bool ImplementsInterface(string fullName, int arity, string interfaceName)
    {
        HashSet<ITypeReference> baseTypes = [];
        CollectBaseTypesByName(fullName, arity, baseTypes);
        foreach (ITypeReference baseType in baseTypes)
        {
            if (baseType.Name == interfaceName || baseType.Name.EndsWith("." + interfaceName, StringComparison.Ordinal))
            {
                return true;
            }
        }
        return false;
    }
}
