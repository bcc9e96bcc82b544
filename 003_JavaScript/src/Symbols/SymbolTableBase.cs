using System.Collections.Generic;

namespace InstantVBLogic.Symbols;

/// <summary>Storage of the symbol table: locals, fields and methods per type, and the user types.</summary>
internal abstract class SymbolTableBase
{
    protected readonly List<VariableSymbol> _locals = [];
    protected readonly Dictionary<string, List<VariableSymbol>> _fields = [];
    protected readonly Dictionary<string, List<EventConversion>> _methods = [];
    /// <summary>User types keyed by full name with arity (TypeNames.WithArity).</summary>
    protected readonly Dictionary<string, ClassScope> _types = [];
    protected readonly List<VariableSymbol> _parameters = [];
    protected readonly Dictionary<string, HashSet<string>> _interfaceEvents = [];
    protected readonly Dictionary<string, List<IndexerInfo>> _indexers = [];
    protected readonly Dictionary<string, string> _parameterDefaults = [];

    public bool HasTypes => _types.Count > 0;

    public virtual void Reset()
    {
        _locals.Clear();
        _fields.Clear();
        _methods.Clear();
        _types.Clear();
        _parameters.Clear();
        _interfaceEvents.Clear();
        _indexers.Clear();
        _parameterDefaults.Clear();
    }

    public void AddType(string name, ClassScope type)
    {
        _types[TypeAnalysis.WithArity(type.FullName, type.TypeParameterCount)] = type;
    }

    /// <summary>User type with exactly this full name and arity.</summary>
    public ClassScope FindTypeExact(string fullName, int arity)
    {
        return _types.GetValueOrDefault(TypeAnalysis.WithArity(TypeAnalysis.RemoveArity(fullName), arity));
    }

    /// <summary>User type by full name, else by a name relative to the current scope, else by its short name.</summary>
    public ClassScope FindType(string name, int arity)
    {
        string typeName = TypeAnalysis.RemoveArity(name);
        ClassScope type = FindTypeExact(typeName, arity);
        string scope = ConversionScope.Instance.CurrentTypeName;
        while (type == null && scope.Length > 0)
        {
            type = FindTypeExact(scope + "." + typeName, arity);
            int dotIndex = scope.LastIndexOf('.');
            scope = dotIndex > -1 ? scope.Substring(0, dotIndex) : "";
        }
        if (type == null)
        {
            string suffix = "." + TypeAnalysis.WithArity(typeName, arity);
            foreach (KeyValuePair<string, ClassScope> entry in _types)
            {
                if (entry.Key.EndsWith(suffix, System.StringComparison.Ordinal))
                {
                    return entry.Value;
                }
            }
        }
        return type;
    }

    /// <summary>User type by name, where the name may carry type arguments ("List&lt;T&gt;").</summary>
    public ClassScope FindTypeByName(string name)
    {
        string typeName = name;
        int arity = 0;
        int openIndex = name.IndexOf('<');
        if (openIndex > 0)
        {
            typeName = name.Substring(0, openIndex);
            arity = GenericsHelper.CountTypeArguments(name.Substring(openIndex));
        }
        ClassScope type = FindType(typeName.Trim(), arity);
        if (type == null && openIndex == -1)
        {
            foreach (ClassScope candidate in _types.Values)
            {
                if (candidate.Name == name || candidate.FullName == name)
                {
                    return candidate;
                }
            }
        }
        return type;
    }

    public bool TypeExists(string name, int arity) => FindType(name, arity) != null;

    public bool TryGetType(string name, int arity, out ClassScope type)
    {
        type = FindType(name, arity);
        return type != null;
    }

    /// <summary>Symbol of the type being converted.</summary>
    public ClassScope CurrentType => FindTypeExact(ConversionScope.Instance.CurrentTypeName, ConversionScope.Instance.CurrentTypeArity);
}
