using System.Collections.Generic;

/// <summary>Slot of a variable in the type inference of its scope: the first assignment that gives its type.</summary>
internal sealed class Number
{
    /// <summary>Number of the inference slot whose type the variable takes, -1 once used or when none.</summary>
    public int Initial { get; private set; }

    public Number(int initial)
    {
        Initial = initial;
    }

    public Number Copy => (Number)MemberwiseClone();

    public void Discard() => Initial = -1;
}

/// <summary>One identifier scope (a method or lambda): its identifier, kind, declared and nested identifiers.</summary>
internal class IdentifierScope
{
    public string Identifier { get; }
    public IReadOnlyList<string> OccurrencesToPreserve { get; }
    public ScopeKind Kind { get; }
    public IReadOnlyList<string> DeclaredIdentifiers { get; }
    public IReadOnlyDictionary<string, List<string>> NestedIdentifiers { get; }

    protected IdentifierScope(string identifier, IReadOnlyList<string> occurrencesToPreserve, ScopeKind kind, IReadOnlyList<string> declaredIdentifiers, IReadOnlyDictionary<string, List<string>> nestedIdentifiers)
    {
        Identifier = identifier;
        OccurrencesToPreserve = occurrencesToPreserve;
        Kind = kind;
        DeclaredIdentifiers = declaredIdentifiers;
        NestedIdentifiers = nestedIdentifiers;
    }

    public IdentifierScope Copy => (IdentifierScope)MemberwiseClone();
}

/// <summary>Stack of identifier scopes with the identifiers visible in them and the inferred types.</summary>
internal class IdentifierScopeStack
{
    private HashSet<string> _identifiers = [];
    private Dictionary<int, string> _inferredTypes = [];

    protected Stack<IdentifierScope> Scopes { get; private set; } = new Stack<IdentifierScope>();

    /// <summary>Identifiers declared in the open scopes.</summary>
    public IReadOnlyCollection<string> Identifiers => _identifiers;

    protected void RebuildIdentifiers()
    {
        _identifiers = [];
        foreach (IdentifierScope scope in Scopes)
        {
            _identifiers.UnionWith(scope.DeclaredIdentifiers ?? []);
        }
    }

    /// <summary>Forget the types inferred for the previous scope stack.</summary>
    protected void RebuildCache() => _inferredTypes = [];

    public void SetInferredType(int number, string typeName) => _inferredTypes[number] = typeName;

    /// <summary>Type inferred for the slot, or "".</summary>
    public string GetInferredType(int number) => _inferredTypes.GetValueOrDefault(number, "");

    public IdentifierScopeStack Copy
    {
        get
        {
            IdentifierScopeStack copy = (IdentifierScopeStack)MemberwiseClone();
            copy._identifiers = [.. _identifiers];
            copy._inferredTypes = new Dictionary<int, string>(_inferredTypes);
            copy.Scopes = CopyHelper.Clone(Scopes, scope => scope.Copy);
            return copy;
        }
    }
}
