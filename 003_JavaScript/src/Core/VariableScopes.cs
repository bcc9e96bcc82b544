/*
 * Tracks a process-wide stack of variable scopes, each recording the return type and the shared,
 * async and iterator flags of the code it was pushed for. Callers push scopes through the static
 * Current instance and query the innermost scope's flags. RestoreFrom can replace Current with a
 * copy taken from a saved stack.
 */
using System.Collections.Generic;

namespace InstantVBLogic.Core;

/// <summary>
/// Keeps the stack of scopes in which variables are declared.
/// </summary>
internal sealed class VariableScopes : IdentifierScopeStack
{
    private VariableScopes()
    {
    }

    /// <summary>
    /// Current becomes the Copy of the top saved instance, and Peek leaves the saved stack
    /// unchanged. An empty saved stack makes Peek throw.
    /// </summary>
    public static void RestoreFrom(Stack<VariableScopes> savedScopes)
    {
        Current = savedScopes.Peek().Copy;
    }

    public new VariableScopes Copy => (VariableScopes)base.Copy;

    public void PushScope(string identifier, IReadOnlyList<string> occurrencesToPreserve, IReadOnlyDictionary<string, List<string>> nestedIdentifiers, ScopeKind kind, bool isShared, IReadOnlyList<string> declaredIdentifiers, bool isIterator, string returnType, bool isAsync)
    {
        // A push is ignored when its identifier equals the innermost scope's identifier, so
        // pushing "Foo" twice in a row leaves one "Foo" scope.
        if (Scopes.Count > 0 && Scopes.Peek().Identifier == identifier)
        {
            return;
        }

        var scope = new VariableScope(identifier, occurrencesToPreserve, kind, isShared, declaredIdentifiers, isIterator, returnType, isAsync, nestedIdentifiers);

        Scopes.Push(scope);

        // Identifiers and then the cache are rebuilt only after a real push; a skipped duplicate
        // rebuilds nothing.
        RebuildIdentifiers();
        RebuildCache();
    }

    /// <summary>
    /// With no scope on the stack, the return type is the empty string.
    /// </summary>
    public string CurrentReturnType
    {
        get
        {
            if (Scopes.Count > 0)
            {
                return ((VariableScope)Scopes.Peek()).ReturnType;
            }

            return "";
        }
    }

    /// <summary>
    /// This flag and the next three read only the innermost scope and are false when no scope
    /// exists.
    /// </summary>
    public bool IsSharedScope => Scopes.Count > 0 && ((VariableScope)Scopes.Peek()).IsShared;

    public bool IsAsyncScope => Scopes.Count > 0 && ((VariableScope)Scopes.Peek()).IsAsync;

    public bool IsIteratorScope => Scopes.Count > 0 && ((VariableScope)Scopes.Peek()).IsIterator;

    public bool ReturnValueUsed => Scopes.Count > 0 && ((VariableScope)Scopes.Peek()).ReturnValueUsed;

    /// <summary>
    /// Only the innermost scope is marked; with no scopes, nothing happens.
    /// </summary>
    public void MarkReturnValueUsed()
    {
        if (Scopes.Count > 0)
        {
            ((VariableScope)Scopes.Peek()).ReturnValueUsed = true;
        }
    }

    public static VariableScopes Current { get; private set; } = new VariableScopes();

    private sealed class VariableScope : IdentifierScope
    {
        /// <summary>
        /// A mutable field that starts false on construction; MarkReturnValueUsed sets it.
        /// </summary>
        public bool ReturnValueUsed;

        public bool IsShared { get; }

        public bool IsIterator { get; }

        public string ReturnType { get; }

        public bool IsAsync { get; }

        public VariableScope(string identifier, IReadOnlyList<string> occurrencesToPreserve, ScopeKind kind, bool isShared, IReadOnlyList<string> declaredIdentifiers, bool isIterator, string returnType, bool isAsync, IReadOnlyDictionary<string, List<string>> nestedIdentifiers)
            : base(identifier, occurrencesToPreserve, kind, declaredIdentifiers, nestedIdentifiers)
        {
            IsShared = isShared;
            IsIterator = isIterator;
            ReturnValueUsed = false;
            ReturnType = returnType;
            IsAsync = isAsync;
        }

        public new VariableScope Copy => (VariableScope)base.Copy;
    }
}
