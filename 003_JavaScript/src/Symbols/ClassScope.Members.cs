/*
 * Keeps member bookkeeping for a class being converted: flagged member names, whether any
 * non-shared member exists, whether an equality operator or special member was seen, and which
 * handler names are attached to which event references. RegisterAddHandler parses an add-handler
 * statement and records the handler-to-event mapping. For a dotted reference it also records the
 * variable raising the event, both here and on the type found for the conversion's current base
 * type name and type-parameter count. The query and remove methods let later passes read and
 * consume these records.
 */
using System;
using System.Collections.Generic;

internal sealed partial class ClassScope : ClassScopeBase {

    /// <summary>
    /// Filled only by AddMember when isFlagged is set; read by IsFlaggedMember.
    /// </summary>
    private readonly HashSet<string> flaggedMembers = new HashSet<string>();
    /// <summary>
    /// Maps a handler name to each event reference it was added to, in registration order;
    /// duplicates are kept, so registering the same pair twice lists it twice.
    /// </summary>
    private readonly Dictionary<string, List<string>> handlerAssignments = new Dictionary<string, List<string>>();
    /// <summary>
    /// Identifiers parsed from the start of dotted event references.
    /// </summary>
    private readonly HashSet<string> eventSourceVariables = new HashSet<string>();
    /// <summary>
    /// Set by AddMember when isSpecial is true and never cleared; exposed only through
    /// UsesSpecialMembers.
    /// </summary>
    private bool hasSpecialMember;

    public bool SupportsSpecialMembers { get; }

    public bool IsInheritable { get; }

    public string BaseTypeName { get; private set; }

    public bool HasInstanceMembers { get; private set; }

    /// <summary>The type declares operator ==.</summary>
    public bool HasEqualityOperator { get; private set; }

    public ClassScope(string name, string fullName, TypeKind kind,
        bool isInheritable, string baseTypeName, bool supportsSpecialMembers, IReadOnlyList<string> typeParameters)
        : base(name, fullName, kind, typeParameters) {
        IsInheritable = isInheritable;
        BaseTypeName = baseTypeName;
        SupportsSpecialMembers = supportsSpecialMembers;
    }

    public bool HasHandlers(string name) {
        return handlerAssignments.ContainsKey(name);
    }

    public IReadOnlyList<string> GetHandlers(string name) {
        // Returns the stored list itself, so callers see later additions; an unknown name gets an
        // empty array rather than null.
        if (handlerAssignments.ContainsKey(name)) {
            return handlerAssignments[name];
        }

        return Array.Empty<string>();
    }

    public void RemoveHandlers(string name) {
        if (handlerAssignments.ContainsKey(name)) {
            handlerAssignments.Remove(name);
        }
    }

    public bool HasEventSourceVariable(string name) {
        return eventSourceVariables.Contains(name);
    }

    /// <summary>
    /// Removing an absent name does nothing.
    /// </summary>
    public void RemoveEventSourceVariable(string name) {
        if (eventSourceVariables.Contains(name)) {
            eventSourceVariables.Remove(name);
        }
    }

    public void RegisterAddHandler(string statement) { //we only receive event add handler assignments that are added to the class' scope
                                    //or are added to a private instance variable in the class scope

        EventHandlers.SplitHandlerStatement(statement, HandlerStatement.AddHandlerStatement,
            out string eventReference, out string handlerName, out bool isExcluded, out int start, out int end);

        // Null or empty handler names and excluded statements leave all state unchanged; the start
        // and end outputs are not used here.
        if (handlerName != null && handlerName.Length > 0 && isExcluded == false) {
            // The first assignment for a handler creates a one-element list, and later ones append
            // to it.
            if (handlerAssignments.ContainsKey(handlerName))
                handlerAssignments[handlerName].Add(eventReference);
            else
                handlerAssignments.TryAdd(handlerName, [eventReference]);

            // Only a reference containing a dot names a source variable; a bare event name records
            // none.
            if (eventReference.IndexOf('.') > -1) {
                string variableName = IdentifierHelper.ParseIdentifierAt(eventReference, 0);

                if (eventSourceVariables.Contains(variableName) == false) {
                    eventSourceVariables.Add(variableName);
                }

                // An empty current base type name skips recording the variable on another scope.
                string currentTypeName = ConversionScope.Instance.CurrentBaseTypeName;
                if (currentTypeName.Length > 0) {
                    ClassScope scope;
                    // The key and arity come from the conversion's type-parameter count, or 0 when
                    // there are none, so a base with two type parameters is looked up under its
                    // arity-2 key.
                    if (ConversionScope.Instance.TypeParameters != null) {
                        string scopeKey = TypeAnalysis.WithArity(currentTypeName,
                            ConversionScope.Instance.TypeParameters.Count);

                        scope = SymbolTable.Instance.FindType(scopeKey,
                            ConversionScope.Instance.TypeParameters.Count);
                    } else {
                        string scopeKey = TypeAnalysis.WithArity(currentTypeName, 0);
                        scope = SymbolTable.Instance.FindType(scopeKey, 0);
                    }

                    if (scope != null) {
                        // Writes into the found scope's private set, which may be this same scope;
                        // HashSet.Add ignores duplicates.
                        scope.eventSourceVariables.Add(variableName);
                    }
                }
            }
        }
    }

    /// <summary>Access modifier from another part of the type (kept in the slot the constructor fills).</summary>
    public void UpdateAccess(string baseTypeName) {
        // Fills BaseTypeName only while it is empty, so the first non-empty value wins and later
        // ones are ignored.
        if (baseTypeName.Length > 0 && BaseTypeName.Length == 0)
            BaseTypeName = baseTypeName;
    }

    public void AddMethod(string name, bool option,
        int startIndex, int endIndex, bool secondOption, MemberOrigin origin, bool isShared, bool thirdOption) {

        AddMethodSymbol(name, option, startIndex, endIndex, secondOption, origin, isShared, thirdOption);

        // Shared members never affect HasInstanceMembers, and once it is true nothing resets it.
        if (isShared == false)
            HasInstanceMembers = true;   
    }

    public void AddProperty(string name, bool option, MemberOrigin origin,
        bool isShared) {

        AddPropertySymbol(name, option, origin, isShared);

        if (isShared == false)
            HasInstanceMembers = true;
    }

    public void AddField(string name, bool option, MemberOrigin origin,
        bool isShared) {
     
        AddFieldSymbol(name, option, origin, isShared);

        if (isShared == false)
            HasInstanceMembers = true;
    }

    public void AddMember(string name, bool isMember, bool isShared, bool isFlagged, bool isSpecial) {
        // Instance state depends on isMember, while flagging and the special marker are recorded
        // regardless of it.
        if (isMember && isShared == false)
            HasInstanceMembers = true;

        if (isFlagged && flaggedMembers.Contains(name) == false) {
            flaggedMembers.Add(name);
        }

        if (isSpecial)
            hasSpecialMember = true;
    }

    /// <summary>
    /// Applies the same instance rule as AddMember without touching flagged or special state.
    /// </summary>
    public void UpdateInstanceState(bool isMember, bool isShared) {
        if (isMember && isShared == false)
            HasInstanceMembers = true;
    }

    public void MarkEqualityOperator() {
        HasEqualityOperator = true;
    }

    public bool UsesSpecialMembers {
        get {
            // True only when the type supports special members and at least one was added.
            return SupportsSpecialMembers && hasSpecialMember;
        }
    }

    public bool IsFlaggedMember(string name) {
        return flaggedMembers.Contains(name);
    }
}
