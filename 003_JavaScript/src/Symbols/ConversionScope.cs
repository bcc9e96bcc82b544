global using ConversionScope = InstantVBLogic.Conversion.ConversionScope;
using System;
using System.Collections.Generic;

namespace InstantVBLogic.Conversion;

/// <summary>
/// Where the converter is in the source file: namespaces, the stack of (nested) types with their type parameters
/// and base lists, and the member being converted. Snapshots are pushed at #if and restored at #else.
/// </summary>
internal sealed class ConversionScope
{
    private sealed class TypeFrame
    {
        public string Name = "";
        public string QualifiedName = "";
        public TypeKind Kind;
        public List<string> TypeParameters;
        public Dictionary<string, List<string>> Constraints;
        public List<string> BaseTypes = [];
        public string BaseTypeName = "";
        public string BaseTypeArguments = "";
        public int BaseTypeArity;
        public string Indent = "";
        public bool IsModule;
        public bool BodyStarted;

        public TypeFrame Copy()
        {
            TypeFrame copy = (TypeFrame)MemberwiseClone();
            copy.BaseTypes = [.. BaseTypes];
            return copy;
        }
    }

    private List<string> _namespaces = [];
    private List<TypeFrame> _types = [];
    private string _memberName = "";
    private List<string> _methodTypeParameters;
    private string _nextLine = "";

    public static ConversionScope Instance { get; private set; } = new ConversionScope();

    /// <summary>Source file being converted (set by Reset).</summary>
    public string SourceFileName { get; private set; } = "";

    /// <summary>Namespace declared with `namespace X;` in this file, or "".</summary>
    public string FileScopedNamespace { get; private set; } = "";

    /// <summary>Reset for a new file (both in the source-info passes and in the main pass).</summary>
    public void Reset(bool isSourceInfoPass, string fileName)
    {
        _namespaces = [];
        _types = [];
        _memberName = "";
        _methodTypeParameters = null;
        _nextLine = "";
        FileScopedNamespace = "";
        SourceFileName = fileName ?? "";
    }

    /// <summary>A copy of the whole scope state (pushed at an #if that has an #else).</summary>
    public ConversionScope Snapshot
    {
        get
        {
            ConversionScope copy = (ConversionScope)MemberwiseClone();
            copy._namespaces = [.. _namespaces];
            copy._types = _types.ConvertAll(frame => frame.Copy());
            return copy;
        }
    }

    /// <summary>Restore the state saved at the top of the stack (at #else / #elif).</summary>
    public static void RestoreFrom(Stack<ConversionScope> savedScopes)
    {
        Instance = savedScopes.Peek().Snapshot;
    }

    // namespaces

    public int NamespaceDepth => _namespaces.Count;

    /// <summary>Current (dotted) namespace.</summary>
    public string CurrentNamespace => string.Join(".", _namespaces);

    public void EnterNamespace(string namespaceName)
    {
        string name = namespaceName.Trim();
        if (name.EndsWith(';'))
        {
            name = name.TrimEnd(';').Trim();
            FileScopedNamespace = name;
        }
        _namespaces.Add(name);
        KnownNamespaces.Add(CurrentNamespace);
    }

    /// <summary>Leave the innermost namespace and return its name.</summary>
    public string PopNamespace()
    {
        if (_namespaces.Count == 0)
        {
            return "";
        }
        string name = _namespaces[^1];
        _namespaces.RemoveAt(_namespaces.Count - 1);
        return name;
    }

    public void ExitNamespace() => PopNamespace();

    // types

    private TypeFrame Current => _types.Count > 0 ? _types[^1] : null;

    /// <summary>Nesting depth of the current type (0 outside types).</summary>
    public int TypeNestingDepth => _types.Count;

    /// <summary>Namespace plus the enclosing types, including the current one.</summary>
    public string CurrentTypeName => Current == null ? CurrentNamespace : Current.QualifiedName;

    /// <summary>Short name of the current type, or "".</summary>
    public string GetCurrentTypeShortName() => Current == null ? "" : Current.Name;

    public TypeKind CurrentTypeCategory => Current == null ? TypeKind.ClassType : Current.Kind;

    /// <summary>Type parameters of the current type (null when it has none).</summary>
    public IReadOnlyList<string> TypeParameters => Current?.TypeParameters;

    public int CurrentTypeArity => Current?.TypeParameters == null ? 0 : Current.TypeParameters.Count;

    /// <summary>Type parameters in scope: [0] the method's, [1] the current type's (empty lists when none).</summary>
    public IReadOnlyList<IReadOnlyList<string>> TypeParametersInScope => [(IReadOnlyList<string>)_methodTypeParameters ?? [], (IReadOnlyList<string>)Current?.TypeParameters ?? []];

    /// <summary>Base class and implemented interfaces of the current type.</summary>
    public IReadOnlyList<string> CurrentBaseTypes => Current == null ? [] : Current.BaseTypes;

    public string CurrentBaseTypeName => Current == null ? "" : Current.BaseTypeName;
    public int CurrentBaseTypeArity => Current == null ? 0 : Current.BaseTypeArity;

    /// <summary>Current type is converted to a VB Module.</summary>
    public bool InModule => Current != null && Current.IsModule;

    public string TypeIndent => Current == null ? "" : Current.Indent;
    public bool BodyStarted => Current == null || Current.BodyStarted;

    public bool IsStaticClass
    {
        get
        {
            ClassScope type = SymbolTable.Instance.CurrentType;
            return type != null && type.SupportsSpecialMembers;
        }
    }

    public void StartBody()
    {
        if (Current != null)
        {
            Current.BodyStarted = true;
        }
    }

    /// <summary>The current type followed by its base classes (as far as they are user types).</summary>
    public IEnumerable<string> TypeHierarchy
    {
        get
        {
            List<string> names = [];
            ClassScope type = SymbolTable.Instance.CurrentType;
            if (type == null)
            {
                names.Add(CurrentTypeName);
            }
            while (type != null && !names.Contains(type.FullName))
            {
                names.Add(type.FullName);
                type = type.BaseType != null ? SymbolTable.Instance.FindTypeByName(type.BaseType.Name + type.BaseType.Arguments) : null;
            }
            return names;
        }
    }

    /// <summary>Enter a type (VB-side form used while converting headers).</summary>
    public void EnterType(string name, List<string> typeParameters, Dictionary<string, List<string>> constraints, TypeKind kind, bool implementsInterfaces, List<string> baseTypes, bool isStructure, string indent, bool isModule)
    {
        TypeFrame frame = new()
        {
            Name = name,
            QualifiedName = (CurrentTypeName.Length > 0 ? CurrentTypeName + "." : "") + name,
            Kind = isStructure ? TypeKind.DotNetStructType : kind,
            TypeParameters = typeParameters == null || typeParameters.Count == 0 ? null : typeParameters,
            Constraints = constraints,
            Indent = indent,
            IsModule = isModule
        };
        _types.Add(frame);
        if (baseTypes != null)
        {
            AddBaseTypes(baseTypes);
        }
    }

    public void EnterType(string name, List<string> typeParameters, Dictionary<string, List<string>> constraints, TypeKind kind, List<string> interfaces)
    {
        EnterType(name, typeParameters, constraints, kind, interfaces != null && interfaces.Count > 0, interfaces, kind == TypeKind.DotNetStructType, "", false);
    }

    /// <summary>Leave the current type.</summary>
    public void ExitType()
    {
        if (_types.Count > 0)
        {
            _types.RemoveAt(_types.Count - 1);
        }
    }

    public void SetBaseType(string baseTypeName, string typeArguments)
    {
        if (Current != null)
        {
            Current.BaseTypeName = baseTypeName;
            Current.BaseTypeArguments = typeArguments;
        }
    }

    public void SetBaseTypeArity(string baseTypeName, int arity)
    {
        if (Current != null && Current.BaseTypeName == baseTypeName)
        {
            Current.BaseTypeArity = arity;
        }
    }

    public void AddBaseTypes(List<string> baseTypes)
    {
        if (Current == null)
        {
            return;
        }
        foreach (string baseType in baseTypes)
        {
            if (!Current.BaseTypes.Contains(baseType))
            {
                Current.BaseTypes.Add(baseType);
            }
        }
    }

    /// <summary>First constraint of the current type's type parameter at the given position, or "".</summary>
    public string GetTypeParameterConstraint(int typeParameterIndex)
    {
        TypeFrame frame = Current;
        if (frame?.TypeParameters == null || frame.Constraints == null || typeParameterIndex >= frame.TypeParameters.Count)
        {
            return "";
        }
        if (frame.Constraints.TryGetValue(frame.TypeParameters[typeParameterIndex], out List<string> constraints) && constraints.Count > 0)
        {
            return constraints[0];
        }
        return "";
    }

    // members

    /// <summary>Name of the member being converted, or "".</summary>
    public string MemberName => _memberName;

    public IReadOnlyList<string> MethodTypeParameters => _methodTypeParameters ?? [];

    /// <summary>Start a member: remember its name and its own type parameters.</summary>
    public void BeginMember(string header)
    {
        string declaration = header;
        int parenIndex = DeclarationParser.IndexOfParameterList(declaration);
        if (parenIndex > -1)
        {
            declaration = declaration.Substring(0, parenIndex);
        }
        _memberName = DeclarationParser.GetMemberName(header);
        _methodTypeParameters = null;
        int closeIndex = declaration.TrimEnd().Length - 1;
        if (closeIndex > 0 && declaration[closeIndex] == '>')
        {
            int openIndex = Brackets.FindOpeningBracket(declaration, closeIndex);
            if (openIndex > -1)
            {
                _methodTypeParameters = DeclarationParser.SplitTypeParameters(declaration.Substring(openIndex + 1, closeIndex - openIndex - 1));
            }
        }
    }

    /// <summary>End a member: its parameters and locals go out of scope.</summary>
    public void EndMember()
    {
        _memberName = "";
        _methodTypeParameters = null;
        SymbolTable.Instance.CloseBlock(0);
        SymbolTable.Instance.RemoveClosedLocals();
    }

    /// <summary>Look-ahead line kept while an interface member header is converted.</summary>
    public void SetNextLine(string line) => _nextLine = line;

    public void ClearNextLine() => _nextLine = "";

    // helpers other components expose under this name (P5)
}
