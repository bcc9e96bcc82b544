/*
 * Keeps per-type records of events, delegates, interfaces, fields, methods and block-scoped
 * locals, and answers whether a new name clashes with an existing one. Most lookups and additions
 * are keyed by ConversionScope.Instance.CurrentTypeName, so the scope must already point at the
 * right type before any Add or Has call. The Add methods record the symbol and also look for names
 * that differ only in letter case. When they find one, they assign a replacement from
 * Options.MiscOptions.Rename to the field, event or method concerned. Lists inside the
 * dictionaries are created lazily on the first addition for a type.
 */
using InstantVBLogic.Conversion;
using InstantVBLogic.Notes;
using InstantVBLogic.Parsing;
using System;
using System.Collections.Generic;
namespace InstantVBLogic.Symbols;
internal sealed partial class SymbolTable : SymbolTableBase
{
    /// <summary>
    /// True only while AddFieldToType runs. AddField reads it to file the field under the given
    /// declaring type with arity 0, instead of under the current type.
    /// </summary>
    private bool _addingFieldToOtherType;
    /// <summary>
    /// Event lists keyed by type name. InheritEvents copies entries from a base type's key to the
    /// current type's key.
    /// </summary>
    private readonly Dictionary<string, List<EventStub>> _events = [];
    private readonly Dictionary<string, List<DelegateSymbol>> _delegates = [];
    private readonly Dictionary<string, List<InterfaceSymbol>> _interfaces = [];
    /// <summary>
    /// Private, so instances can only be created from inside SymbolTable itself.
    /// </summary>
    private SymbolTable()
    {
    }
    /// <summary>
    /// Clears the three dictionaries held in this part before the base reset clears the remaining
    /// shared state.
    /// </summary>
    public override void Reset()
    {
        _delegates.Clear();
        _events.Clear();
        _interfaces.Clear();
        base.Reset();
    }
    /// <summary>
    /// Removes every local whose BlockLevel is -1. Stepping index back after RemoveAt stops the
    /// loop from skipping the element that slides into the freed slot. For example, with levels
    /// [-1, -1, 0], index 0 is removed and the second -1 moves to index 0, so it is checked again
    /// and removed.
    /// </summary>
    public void RemoveClosedLocals()
    {
        for (int index = 0; index < _locals.Count; index++)
        {
            if (_locals[index].BlockLevel == -1)
            {
                _locals.RemoveAt(index);
                index--;
            }
        }
    }
    public void CloseBlock(int blockLevel)
    {
        // Hands the shared local list to the block-closing logic together with the level being
        // closed.
        BlockLines.CloseBlock(blockLevel, _locals);
    }
    /// <summary>
    /// Copies each non-private event recorded for baseTypeName into the list of the current scope
    /// type. Each copy carries the qualified name built from the three name parts and remembers the
    /// base type. Nothing happens when the base type has no recorded events.
    /// </summary>
    public void InheritEvents(string baseTypeName, string namespaceName, string outerTypeName, string typeName)
    {
        if (_events.TryGetValue(baseTypeName, out List<EventStub>? baseEvents))
        {
            string currentTypeName = ConversionScope.Instance.CurrentTypeName;
            foreach (EventStub baseEvent in baseEvents)
            {
                if (!baseEvent.IsPrivate)
                {
                    // Empty parts drop out together with their dot, so ("A", "B", "C") gives
                    // "A.B.C" and ("", "", "C") gives "C".
                    string qualifiedName = (namespaceName.Length > 0 ? namespaceName + "." : "") + (outerTypeName.Length > 0 ? outerTypeName + "." : "") + typeName;
                    EventStub inheritedEvent = EventStub.CopyForClass(baseEvent, qualifiedName, baseTypeName);
                    _events.TryAdd(currentTypeName, []);
                    // Duplicates are judged by EventStub's own equality, so whether a repeated
                    // call adds a second copy depends on that comparison.
                    if (!_events[currentTypeName].Contains(inheritedEvent))
                    {
                        _events[currentTypeName].Add(inheritedEvent);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Exact, case-sensitive name match among the current type's events only. Returns false when
    /// the type has no events recorded.
    /// </summary>
    public bool IsEventInCurrentType(string name)
    {
        string currentTypeName = ConversionScope.Instance.CurrentTypeName;
        if (_events.ContainsKey(currentTypeName))
        {
            IReadOnlyList<EventStub> events = _events[currentTypeName];
            for (int index = 0; index < events.Count; index++)
            {
                if (events[index].Name == name)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Walks each type name in the scope's hierarchy and returns true on the first event with
    /// exactly this name.
    /// </summary>
    public bool IsEventInTypeHierarchy(string name)
    {
        foreach (string typeName in ConversionScope.Instance.TypeHierarchy)
        {
            if (_events.ContainsKey(typeName))
            {
                List<EventStub> events = _events[typeName];
                for (int index = 0; index < events.Count; index++)
                {
                    if (events[index].Name == name)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Scans the methods of every recorded type, not only the current one. Returns true as soon as
    /// any non-abstract, non-private member named get_Item is found.
    /// </summary>
    public bool HasDefaultIndexer
    {
        get
        {
            if (_methods.Count > 0)
            {
                foreach (string typeName in _methods.Keys)
                {
                    foreach (EventConversion method in _methods[typeName])
                    {
                        if (method.Signature.IsAbstract == false && method.IsPrivate == false && method.Signature._name == "get_Item")
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
    /// <summary>
    /// True when the current type has a method with this exact name and parameter count that is not
    /// an explicit interface implementation.
    /// </summary>
    public bool HasImplicitMethod(string name, int parameterCount)
    {
        string currentTypeName = ConversionScope.Instance.CurrentTypeName;
        if (_methods.ContainsKey(currentTypeName))
        {
            List<EventConversion> methods = _methods[currentTypeName];
            for (int index = 0; index < methods.Count; index++)
            {
                if (methods[index].Signature._name == name && methods[index].IsExplicitImplementation == false && methods[index].Signature.ParameterCount == parameterCount)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Matches explicit implementations in the current type on name, parameter count and generic
    /// parameter list. It then also requires a compatible interface name and the same return type
    /// once all whitespace is removed, so "List&lt; int &gt;" matches "List&lt;int&gt;".
    /// </summary>
    public bool HasExplicitInterfaceMethod(string name, string interfaceName, string returnType, int parameterCount, List<string> genericParameters)
    {
        string currentTypeName = ConversionScope.Instance.CurrentTypeName;
        if (_methods.ContainsKey(currentTypeName))
        {
            List<EventConversion> methods = _methods[currentTypeName];
            for (int index = 0; index < methods.Count; index++)
            {
                if (methods[index].Signature._name == name && methods[index].IsExplicitImplementation && methods[index].Signature.ParameterCount == parameterCount && ListComparer.AreEqual<string>(methods[index].GenericParameters, genericParameters))
                {
                    // Interface names match when equal or when either ends with a dot plus the
                    // other, so "IFoo" matches "NS.IFoo" in both directions.
                    if (methods[index].ImplementedInterface == interfaceName || StringUtils.EndsWithOrdinal(methods[index].ImplementedInterface, "." + interfaceName) || StringUtils.EndsWithOrdinal(interfaceName, "." + methods[index].ImplementedInterface))
                    {
                        if (StringUtils.RemoveWhitespace(methods[index].ReturnTypeText) == StringUtils.RemoveWhitespace(returnType))
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Same interface-name matching as for methods, but only the event name and
    /// explicit-implementation flag are compared.
    /// </summary>
    public bool HasExplicitInterfaceEvent(string name, string interfaceName)
    {
        string currentTypeName = ConversionScope.Instance.CurrentTypeName;
        if (_events.ContainsKey(currentTypeName))
        {
            List<EventStub> events = _events[currentTypeName];
            for (int index = 0; index < events.Count; index++)
            {
                if (events[index].Name == name && events[index].IsExplicitImplementation)
                {
                    if (events[index].ImplementedInterface == interfaceName || StringUtils.EndsWithOrdinal(events[index].ImplementedInterface, "." + interfaceName) || StringUtils.EndsWithOrdinal(interfaceName, "." + events[index].ImplementedInterface))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Considers only non-abstract methods of the current type. An identical name does not count,
    /// only one that differs in letter case.
    /// </summary>
    public bool HasMethodDifferingInCase(string name)
    {
        string currentTypeName = ConversionScope.Instance.CurrentTypeName;
        if (_methods.ContainsKey(currentTypeName))
        {
            List<EventConversion> methods = _methods[currentTypeName];
            for (int index = 0; index < methods.Count; index++)
            {
                if (methods[index].Signature.IsAbstract == false && DiffersOnlyInCase(methods[index].Signature._name, name))
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Ordinal comparison. "Foo" and "foo" give true, while "Foo" and "Foo" or "Foo" and "Bar" give
    /// false.
    /// </summary>
    public bool DiffersOnlyInCase(string first, string second)
    {
        return first != second && string.Equals(first, second, StringComparison.OrdinalIgnoreCase);
    }
    /// <summary>
    /// Narrower form that also requires the same parameter count. AddMethod uses it to decide
    /// whether the method just added needs a new name.
    /// </summary>
    private bool HasMethodDifferingInCase(string name, int parameterCount)
    {
        string currentTypeName = ConversionScope.Instance.CurrentTypeName;
        if (_methods.ContainsKey(currentTypeName))
        {
            List<EventConversion> methods = _methods[currentTypeName];
            for (int index = 0; index < methods.Count; index++)
            {
                if (methods[index].Signature.IsAbstract == false && methods[index].Signature.ParameterCount == parameterCount && DiffersOnlyInCase(methods[index].Signature._name, name))
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Unlike the method check, abstract members are not excluded here; only properties of the
    /// current type are considered.
    /// </summary>
    public bool HasPropertyDifferingInCase(string name)
    {
        string currentTypeName = ConversionScope.Instance.CurrentTypeName;
        if (_methods.ContainsKey(currentTypeName))
        {
            List<EventConversion> methods = _methods[currentTypeName];
            for (int index = 0; index < methods.Count; index++)
            {
                if (methods[index].Signature.IsProperty && DiffersOnlyInCase(methods[index].Signature._name, name))
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Returns the first field of the current type whose name differs only in case, so the caller
    /// can rename that field. The out value is null when the result is false.
    /// </summary>
    private bool HasFieldDifferingInCase(string name, out VariableSymbol? field)
    {
        string currentTypeName = ConversionScope.Instance.CurrentTypeName;
        if (_fields.ContainsKey(currentTypeName))
        {
            List<VariableSymbol> fields = _fields[currentTypeName];
            for (int index = 0; index < fields.Count; index++)
            {
                if (DiffersOnlyInCase(fields[index]._name, name))
                {
                    field = fields[index];
                    return true;
                }
            }
        }
        field = null;
        return false;
    }
    /// <summary>
    /// Same search as the private overload, for callers that only need a yes or no.
    /// </summary>
    public bool HasFieldDifferingInCase(string name)
    {
        string currentTypeName = ConversionScope.Instance.CurrentTypeName;
        if (_fields.ContainsKey(currentTypeName))
        {
            List<VariableSymbol> fields = _fields[currentTypeName];
            for (int index = 0; index < fields.Count; index++)
            {
                if (DiffersOnlyInCase(fields[index]._name, name))
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Names that are not valid identifiers return false at once. Locals at every block level are
    /// searched.
    /// </summary>
    public bool HasLocalDifferingInCase(string name)
    {
        if (IdentifierHelper.IsValidIdentifier(name) == false)
        {
            return false;
        }
        for (int index = 0; index < _locals.Count; index++)
        {
            if (DiffersOnlyInCase(_locals[index]._name, name))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Like HasLocalDifferingInCase, but only locals with BlockLevel 0 are compared.
    /// </summary>
    public bool HasTopLevelLocalDifferingInCase(string name)
    {
        if (IdentifierHelper.IsValidIdentifier(name) == false)
        {
            return false;
        }
        for (int index = 0; index < _locals.Count; index++)
        {
            if (_locals[index].BlockLevel == 0 && DiffersOnlyInCase(_locals[index]._name, name))
            {
                return true;
            }
        }
        return false;
    }
    public bool HasEventDifferingInCase(string name)
    {
        string currentTypeName = ConversionScope.Instance.CurrentTypeName;
        if (_events.ContainsKey(currentTypeName))
        {
            IReadOnlyList<EventStub> events = _events[currentTypeName];
            for (int index = 0; index < events.Count; index++)
            {
                if (DiffersOnlyInCase(events[index].Name, name))
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Records an event for the current type. It flags the event for renaming when the declaration
    /// ends with the name written twice, as in "Changed Changed", or when a method differs from it
    /// only in case. It resolves the interface name for explicit implementations and derives a
    /// signature from a known delegate type.
    /// </summary>
    public void AddEvent(string declaration, string name, string typeText, string modifiers, bool isStatic, bool isExplicitImplementation, bool isCustom)
    {
        bool needsRename = false;
        // TrimEnd strips every trailing semicolon before the end test, so the name pair must be
        // the last text of the declaration.
        if (CodeText.EndsWithAtIndex(declaration.TrimEnd(';'), declaration.TrimEnd(';').Length - 1, name + " " + name, false, false))
        {
            needsRename = true;
        }
        else if (HasMethodDifferingInCase(name))
        {
            needsRename = true;
        }
        // A field clashing only by case is renamed rather than the event; only the first such
        // field found is changed.
        if (HasFieldDifferingInCase(name, out VariableSymbol? conflictingField))
        {
            conflictingField.SetRename(RenameReason.FieldSameNameAsOtherClassMember, Options.MiscOptions.Rename(conflictingField._name, RenameStyle.None));
        }
        int qualifiedIndex = StringUtils.IndexOfOrdinal(declaration, "." + name);
        string interfaceName;
        // Counts as explicitly qualified only when the first ".name" sits directly before the
        // first whole-word occurrence of the name outside literals, as in "IFoo.Changed".
        if (isExplicitImplementation && qualifiedIndex > -1 && qualifiedIndex == CodeText.IndexOfWordOutsideLiterals(declaration, name, 0, true) - 1)
        {
            int lastQualifiedIndex = StringUtils.LastIndexOfOrdinal(declaration, "." + name);
            // A ')' just before the last ".name" means the qualifier ended with a bracket. When
            // that bracket opens with "Of ", the interface name is parsed from the text before it.
            // Any other bracketed qualifier leaves the interface name empty.
            if (CodeText.PreviousNonWhitespaceChar(declaration, lastQualifiedIndex - 1) == ')')
            {
                int closeIndex = declaration.LastIndexOf(')', lastQualifiedIndex);
                int openIndex = Brackets.FindOpeningBracket(declaration, closeIndex);
                if (openIndex > -1 && CodeText.StartsWithAtIndex(declaration, openIndex + 1, "Of ", true, true))
                {
                    interfaceName = IdentifierHelper.ParseQualifiedNameBefore(declaration, openIndex - 1);
                }
                else
                {
                    interfaceName = "";
                }
            }
            else
            {
                interfaceName = IdentifierHelper.ParseQualifiedNameBefore(declaration, lastQualifiedIndex - 1);
            }
        }
        else
        {
            interfaceName = "";
        }
        // The arity is the number of type arguments in the event type, or 0 when there are none. A
        // type with two arguments therefore looks up a delegate of arity 2.
        TypeNames.SplitGenericArguments(typeText, out string baseTypeName, out string genericArguments);
        int arity = genericArguments.Length > 0 ? GenericsHelper.CountTypeArguments(genericArguments) : 0;
        // User-declared delegates are tried first, then OperationSupport's delegates. The
        // signature stays null when neither source knows the type, and the event is still
        // recorded.
        DelegateSymbol? delegateSymbol = GetDelegate(baseTypeName, arity);
        MethodSignature? signature;
        if (delegateSymbol != null)
        {
            // Return kind and parameter counts come from the delegate; static comes from the event
            // declaration.
            signature = new MethodSignature(name, delegateSymbol.IsFunction, false, false, delegateSymbol.ParameterCount, delegateSymbol.RequiredParameterCount, false, isStatic, false);
        }
        else
        {
            DelegateSymbol? frameworkDelegate = OperationSupport.Instance.FindDelegate(baseTypeName, arity);
            if (frameworkDelegate != null)
            {
                signature = new MethodSignature(name, frameworkDelegate.IsFunction, false, false, frameworkDelegate.ParameterCount, frameworkDelegate.RequiredParameterCount, false, isStatic, false);
            }
            else
            {
                signature = null;
            }
        }
        EventStub eventSymbol = new(name, typeText, needsRename, modifiers, isStatic, interfaceName, isExplicitImplementation, isCustom, signature);
        string currentTypeName = ConversionScope.Instance.CurrentTypeName;
        _events.TryAdd(currentTypeName, []);
        _events[currentTypeName].Add(eventSymbol);
    }
    /// <summary>
    /// Registers a field under declaringTypeName rather than the current type, as a WithEvents
    /// field with no conflict check. The finally block clears the flag even if AddField throws, so
    /// later fields are not filed under the wrong type.
    /// </summary>
    public void AddFieldToType(string name, string declaringTypeName, string typeText)
    {
        _addingFieldToOtherType = true;
        try
        {
            AddField(name, true, declaringTypeName, typeText, false, false, "", "", false, false);
        }
        finally
        {
            _addingFieldToOtherType = false;
        }
    }
    /// <summary>
    /// Returns null for an empty or reserved name and records nothing. Otherwise the local is
    /// appended to the shared list at the given block level. If a conflict is detected, it also
    /// gets a new name and a rename note.
    /// </summary>
    public VariableSymbol? AddLocal(string name, bool isParameter, string typeText, int blockLevel, bool isConstant, string initialValue, string arraySuffixText, bool checkConflicts, string enclosingMethodName, bool checkEnclosingMethod)
    {
        if (name.Length == 0)
        {
            return null;
        }
        if (IsReservedLocal(name))
        {
            return null;
        }
        string newName = "";
        RenameReason renameReason;
        // Called with isField false and the local's block level, so the conflict rules for locals
        // apply.
        DetermineRenameReason(checkConflicts, name, false, enclosingMethodName, checkEnclosingMethod, blockLevel, out renameReason);
        if (renameReason != RenameReason.None)
        {
            newName = Options.MiscOptions.Rename(name, RenameStyle.None);
            AddRenameNote(name, false, isParameter, renameReason);
        }
        string arraySuffix = CodeParser.ConvertArrayRank(arraySuffixText);
        string matchingTypeName;
        string upperName;
        // Looks for a type whose name matches this one when capitalized. The result and the
        // upper-case form are stored on the local.
        matchingTypeName = FindTypeForCapitalizedName(name, out upperName);
        VariableSymbol local = new(name, false, "", "", typeText, newName, renameReason, blockLevel, false, isConstant, initialValue, arraySuffix, false, false, false, upperName, matchingTypeName);
        if (IsReservedLocal(name))
        {
            LocalRegistry.RemoveLocal(name, _locals);
        }
        // The list that CloseBlock and RemoveClosedLocals later act on.
        _locals.Add(local);
        return local;
    }
    /// <summary>
    /// Records a field or, through AddFieldToType, a field of another type. Returns null only for
    /// an empty name.
    /// </summary>
    public VariableSymbol? AddField(string name, bool isWithEvents, string declaringTypeName, string typeText, bool isStatic, bool isConstant, string initialValue, string arraySuffixText, bool checkConflicts, bool isPropertyBacking)
    {
        if (name.Length == 0)
        {
            return null;
        }
        string newName = "";
        RenameReason renameReason;
        DetermineRenameReason(checkConflicts, name, true, "", false, 0, out renameReason);
        if (renameReason != RenameReason.None)
        {
            newName = Options.MiscOptions.Rename(name, RenameStyle.None);
        }
        string arraySuffix = CodeParser.ConvertArrayRank(arraySuffixText);
        string matchingTypeName;
        string upperName;
        // Only WithEvents and property-backing fields are matched against type names; other fields
        // store empty strings.
        if (isWithEvents || isPropertyBacking)
        {
            matchingTypeName = FindTypeForCapitalizedName(name, out upperName);
        }
        else
        {
            upperName = "";
            matchingTypeName = "";
        }
        VariableSymbol field = new(name, true, declaringTypeName, ConversionScope.Instance.CurrentTypeName, typeText, newName, renameReason, 0, isStatic, isConstant, initialValue, arraySuffix, isWithEvents, isPropertyBacking, false, upperName, matchingTypeName);
        int typeArity = 0;
        string ownerTypeName;
        // Fields added through AddFieldToType are keyed by their declaring type with arity 0.
        // Others use the current scope type and its arity, which FindType needs to pick the right
        // generic type.
        if (_addingFieldToOtherType)
        {
            ownerTypeName = declaringTypeName;
            typeArity = 0;
        }
        else
        {
            ownerTypeName = ConversionScope.Instance.CurrentTypeName;
            typeArity = ConversionScope.Instance.CurrentTypeArity;
        }
        // Appends to the owner's existing list, or starts a new list holding just this field.
        if (_fields.TryGetValue(ownerTypeName, out List<VariableSymbol>? fields))
        {
            fields.Add(field);
        }
        else
        {
            _fields.TryAdd(ownerTypeName, [field]);
        }
        // If FindType returns null, the field is still recorded in the dictionary but no type
        // scope counts it.
        ClassScope? ownerType = FindType(ownerTypeName, typeArity);
        if (ownerType != null)
        {
            ownerType.RegisterField(isConstant, isWithEvents);
        }
        return field;
    }
    /// <summary>
    /// Records an enum member as a static constant field keyed by the enum's name, with the enum as
    /// its type text. If an existing member differs only in case, the new member is renamed. For
    /// example, with "Red" present, adding "RED" is renamed, while adding "Red" is not.
    /// </summary>
    public void AddEnumMember(string name, string declaringTypeName, string enumName)
    {
        if (name.Length == 0)
        {
            return;
        }
        RenameReason renameReason = RenameReason.None;
        string newName = "";
        // When no enum of that name with arity 0 is found, the case check and the scope
        // registration are skipped, but the member is still recorded.
        ClassScope? enumType = FindTypeExact(enumName, 0);
        if (enumType != null)
        {
            foreach (MemberSymbol member in enumType.Members)
            {
                if (DiffersOnlyInCase(member._name, name))
                {
                    renameReason = RenameReason.FieldSameNameAsOtherClassMember;
                    newName = Options.MiscOptions.Rename(name, RenameStyle.None);
                    // One case conflict is enough to decide the rename.
                    break;
                }
            }
            enumType.AddField(name, false, MemberOrigin.UserCode, false);
        }
        VariableSymbol enumMember = new(name, true, declaringTypeName, enumName, enumName, newName, renameReason, 0, true, true, "", "", false, false, false, "", "");
        if (_fields.TryGetValue(enumName, out List<VariableSymbol>? fields))
        {
            fields.Add(enumMember);
        }
        else
        {
            _fields.TryAdd(enumName, [enumMember]);
        }
    }
    /// <summary>
    /// Parses a method, property or indexer header into an EventConversion, stores it under the
    /// current type and returns it. Null is returned only when no member name can be read. After
    /// storing, it handles name clashes with events, fields and other methods, and registers the
    /// member with the current type scope.
    /// </summary>
    public EventConversion? AddMethod(string header, StatementType kind, List<string>? lines, int lineIndex, string ownerTypeName, bool isInterfaceMember, bool hasInlineAccessors, bool isPreprocessed, bool isGenerated)
    {
        // Attributes are removed first so the later keyword and name searches run on the bare
        // header.
        GenericsVB.RemoveAttributes(ref header);
        bool isProperty = kind == StatementType.PropertyMethodHeader;
        if (isProperty && isPreprocessed == false)
        {
            // Unpreprocessed property headers get ".this" replaced by "." plus the VB Me keyword.
            // Indexers are then stored under the name Me.
            header = CodeText.ReplaceWordOutsideLiterals(header, "." + CSharpKeywords.This, "." + VBKeywords.Me, false, true);
        }
        bool isIndexer = isProperty && IsIndexerDeclaration(header);
        // Generic constraints are extracted only from unpreprocessed headers that have a parameter
        // list.
        if (isPreprocessed == false)
        {
            int parameterListIndex = DeclarationParser.IndexOfParameterList(header);
            if (parameterListIndex > -1)
            {
                GenericsVB.ExtractConstraints(ref header, ref parameterListIndex, null, out _);
            }
        }
        string name = DeclarationParser.GetMemberName(header);
        if (name.Length == 0)
        {
            return null;
        }
        // Derived flags: abstract excludes extern and qualified names. Static never applies to
        // interface members. An extension method is a static header containing "(Me ". Override
        // excludes static members, and new excludes overrides.
        bool hasQualifiedName = isInterfaceMember == false && DeclarationParser.HasQualifiedName(header);
        bool isAbstract = hasQualifiedName == false && isInterfaceMember == false && CodeText.IndexOfWordOutsideLiterals(header, CSharpKeywords.Abstract, 0, true) > -1 && CodeText.IndexOfWordOutsideLiterals(header, CSharpKeywords.Extern, 0, true) == -1;
        bool isStatic = isInterfaceMember == false && CodeText.IndexOfWordOutsideLiterals(header, CSharpKeywords.Static, 0, true) > -1;
        bool isExtensionMethod = isStatic && CodeText.IndexOfWordOutsideLiterals(header, "(" + VBKeywords.Me + " ", 0, true) > -1;
        bool isOverride = hasQualifiedName == false && isStatic == false && isInterfaceMember == false && CodeText.IndexOfWordOutsideLiterals(header, CSharpKeywords.Override, 0, true) > -1;
        bool isNew = hasQualifiedName == false && isStatic == false && isOverride == false && CodeText.IndexOfWordOutsideLiterals(header, CSharpKeywords.New, 0, true) > -1;
        List<ParameterSymbol>? extendedParameters = null;
        List<string>? extendedParameterTypes = null;
        string extendedTypeName = "";
        string extendedArraySuffix = "";
        string extendedGenericArguments = "";
        int parameterCount;
        int requiredParameterCount;
        bool hasParamArray;
        List<ParameterSymbol>? parameters;
        List<string>? parameterTypes;
        // Non-indexer properties take no parameters, so counts are zero and both lists are null.
        if (isProperty && isIndexer == false)
        {
            parameterCount = 0;
            requiredParameterCount = 0;
            hasParamArray = false;
            parameters = null;
            parameterTypes = null;
        }
        else
        {
            ParseParameters(header, isIndexer, out parameterCount, out requiredParameterCount, out hasParamArray, out parameterTypes, null, out parameters);
        }
        string ownerName;
        // The full lists are copied before the first (receiver) parameter is removed. The
        // owner-side entry therefore keeps the receiver while the extension entry loses it. For
        // example, 2 parameters become 1 here and 2 again at the owner entry via parameterCount +
        // 1.
        if (isExtensionMethod)
        {
            if (parameters == null)
            {
                extendedParameters = null;
            }
            else
            {
                extendedParameters = new List<ParameterSymbol>(parameters);
            }
            if (parameterTypes == null)
            {
                extendedParameterTypes = parameterTypes;
            }
            else
            {
                extendedParameterTypes = new List<string>(parameterTypes);
            }
            extendedTypeName = parameters![0].TypeName;
            extendedArraySuffix = parameters[0].ArraySuffix;
            extendedGenericArguments = parameters[0].GenericArguments;
            ownerName = extendedTypeName;
            // The extension entry is treated as an instance member of the extended type, whose
            // name becomes its owner.
            isStatic = false;
            parameters.RemoveAt(0);
            parameterTypes!.RemoveAt(0);
            parameterCount--;
            requiredParameterCount--;
        }
        else if (isInterfaceMember)
        {
            ownerName = ownerTypeName;
        }
        else
        {
            ownerName = ConversionScope.Instance.GetCurrentTypeShortName();
        }
        string memberName;
        if (isIndexer)
        {
            memberName = VBKeywords.Me;
        }
        else
        {
            memberName = name;
        }
        int qualifiedIndex = StringUtils.IndexOfOrdinal(header, "." + memberName);
        // Same qualification test as in AddEvent, using the Me name for indexers.
        bool isExplicitImplementation = hasQualifiedName && qualifiedIndex > -1 && qualifiedIndex == CodeText.IndexOfWordOutsideLiterals(header, memberName, 0, true) - 1;
        string qualifierName = "";
        string qualifierTypeArguments = "";
        if (isExplicitImplementation)
        {
            // The search is limited to text before the parameter list so that a ".name" inside a
            // parameter type is not mistaken for the qualifier.
            int parameterListIndex = DeclarationParser.IndexOfParameterList(header);
            int lastQualifiedIndex;
            if (parameterListIndex > -1)
            {
                lastQualifiedIndex = StringUtils.LastIndexOfOrdinal(header[0..parameterListIndex], "." + memberName);
            }
            else
            {
                lastQualifiedIndex = StringUtils.LastIndexOfOrdinal(header, "." + memberName);
            }
            if (CodeText.PreviousNonWhitespaceChar(header, lastQualifiedIndex - 1) == ')')
            {
                int closeIndex = header.LastIndexOf(')', lastQualifiedIndex);
                int openIndex = Brackets.FindOpeningBracket(header, closeIndex);
                // For a generic qualifier, the bracketed type arguments, brackets included, are
                // kept and converted to the target generics syntax. A bracket not starting with
                // "Of " leaves both qualifier values empty.
                if (openIndex > -1 && CodeText.StartsWithAtIndex(header, openIndex + 1, "Of ", true, true))
                {
                    qualifierName = IdentifierHelper.ParseQualifiedNameBefore(header, openIndex - 1);
                    qualifierTypeArguments = header[openIndex..(closeIndex + 1)];
                    GenericsVB.ConvertVBGenericsSyntax(ref qualifierTypeArguments);
                }
            }
            else
            {
                qualifierName = IdentifierHelper.ParseQualifiedNameBefore(header, lastQualifiedIndex - 1);
            }
        }
        // True when the header, without trailing semicolons, ends with ')' and contains no
        // operator keyword, so operators count as having no parameter list.
        bool hasParameterList = header.TrimEnd(';').EndsWith(')') && CodeText.IndexOfWordOutsideLiterals(header, CSharpKeywords.Operator, 0, true) == -1;
        string returnBaseType;
        string returnGenericArguments;
        string returnArraySuffix;
        // Return type parts are read only for headers with a parameter list and for properties;
        // otherwise they stay empty.
        if (hasParameterList || isProperty)
        {
            CodeParser.SplitTypeName(DeclarationParser.GetReturnType(header), out returnBaseType, out returnGenericArguments, out returnArraySuffix);
        }
        else
        {
            returnBaseType = "";
            returnGenericArguments = "";
            returnArraySuffix = "";
        }
        bool hasGetter = false;
        bool hasSetter = false;
        if (isProperty)
        {
            // Accessors written inline are read from the first '{' to its matching '}' in the
            // header. Otherwise they are searched for in the following source lines starting at
            // lineIndex.
            if (hasInlineAccessors || isPreprocessed || (isInterfaceMember && kind == StatementType.PropertyMethodHeader && DeclarationParser.HasInlineAccessors(header)))
            {
                int openBraceIndex = header.IndexOf('{');
                int closeBraceIndex = Brackets.FindClosingBracket(header, openBraceIndex);
                string accessorBlock = header[openBraceIndex..(closeBraceIndex + 1)];
                DeclarationParser.ParseAccessors(accessorBlock, out hasGetter, out hasSetter);
            }
            else
            {
                DeclarationParser.FindAccessors(lines, lineIndex, out hasGetter, out hasSetter, out _, out _);
            }
        }
        string currentTypeName = ConversionScope.Instance.CurrentTypeName;
        string renamedName = "";
        bool conflictsWithType = false;
        string upperName;
        string matchingTypeName;
        // Only qualified or abstract properties are checked against type names. If the matching
        // type differs only in case from "CurrentType.Name", for example "Shape.Area" for a
        // property "area" in Shape, the property gets a conflict name.
        if (isProperty && (hasQualifiedName || isAbstract))
        {
            matchingTypeName = FindTypeForCapitalizedName(name, out upperName);
            if (DiffersOnlyInCase(matchingTypeName, currentTypeName + "." + name))
            {
                conflictsWithType = true;
                renamedName = Options.MemberNaming.GetConflictName(name);
            }
        }
        else
        {
            upperName = "";
            matchingTypeName = "";
        }
        RenameReason renameReason = RenameReason.None;
        string declaringTypeName;
        if (isExtensionMethod)
        {
            declaringTypeName = ownerName;
        }
        else
        {
            declaringTypeName = ConversionScope.Instance.CurrentTypeName;
        }
        EventConversion method = new(memberName, ownerName, declaringTypeName, hasQualifiedName, isAbstract, returnBaseType, returnGenericArguments, returnArraySuffix, hasParameterList, conflictsWithType, isProperty, hasGetter, hasSetter, isIndexer, isStatic, isExplicitImplementation, qualifierName, qualifierTypeArguments, parameterCount, requiredParameterCount, parameterTypes, parameters, hasParamArray, false, isOverride, upperName, matchingTypeName, renamedName, renameReason, isNew, hasInlineAccessors, false, isGenerated);
        // An extension method is stored twice. The owner-side copy, with the receiver parameter
        // and counts plus one, goes under the current type; the stripped copy goes under the
        // extended type's name. Each is registered with OverloadTracker just before being added to
        // its list.
        if (isExtensionMethod)
        {
            method.SetExtendedType(extendedTypeName, extendedArraySuffix, extendedGenericArguments);
            EventConversion ownerMethod = new(memberName, ConversionScope.Instance.GetCurrentTypeShortName(), currentTypeName, hasQualifiedName, isAbstract, returnBaseType, returnGenericArguments, returnArraySuffix, hasParameterList, conflictsWithType, isProperty, hasGetter, hasSetter, isIndexer, isStatic, isExplicitImplementation, qualifierName, qualifierTypeArguments, parameterCount + 1, requiredParameterCount + 1, extendedParameterTypes, extendedParameters, hasParamArray, false, isOverride, upperName, matchingTypeName, renamedName, renameReason, isNew, hasInlineAccessors, false, isGenerated);
            OverloadTracker.RegisterMethod(ownerMethod, _methods, "");
            _methods.TryAdd(currentTypeName, []);
            _methods[currentTypeName].Add(ownerMethod);
            OverloadTracker.RegisterMethod(method, _methods, extendedTypeName);
            _methods.TryAdd(extendedTypeName, []);
            _methods[extendedTypeName].Add(method);
        }
        else
        {
            OverloadTracker.RegisterMethod(method, _methods, "");
            _methods.TryAdd(currentTypeName, []);
            _methods[currentTypeName].Add(method);
        }
        // After the method is stored, events clashing with the name are marked, and the first
        // field differing only in case is renamed.
        EventStub.MarkNameConflict(name, _events);
        if (HasFieldDifferingInCase(name, out VariableSymbol? conflictingField))
        {
            conflictingField.SetRename(RenameReason.FieldSameNameAsOtherClassMember, Options.MiscOptions.Rename(conflictingField._name, RenameStyle.None));
        }
        // The new method is renamed, not the older one. For example, with "run()" present, adding
        // "Run()" renames Run, while "Run(x)" is left alone because the parameter counts differ.
        if (HasMethodDifferingInCase(name, parameterCount))
        {
            method.SetRename(RenameReason.SameSignatureMethods, Options.MiscOptions.Rename(method.Signature._name, RenameStyle.None));
        }
        // Registration with the type scope happens only inside a type and only for standard method
        // and property headers. Interface members are never treated as expression-bodied here.
        if (ConversionScope.Instance.CurrentTypeName.Length > 0)
        {
            ClassScope? currentType = CurrentType;
            if (currentType != null)
            {
                if (kind == StatementType.StandardMethodHeader || kind == StatementType.PropertyMethodHeader)
                {
                    bool isExpressionBodied = isInterfaceMember == false && DeclarationParser.IsExpressionBodied(header, out _);
                    currentType.RegisterMethod(name, isStatic, hasQualifiedName, isExpressionBodied, isExtensionMethod);
                }
            }
        }
        return method;
    }
}
