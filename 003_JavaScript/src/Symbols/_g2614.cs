global using _g2614 = InstantVBLogic.Conversion._g2614;
global using ConversionScope = InstantVBLogic.Conversion._g2614;
global using ConversionContext = InstantVBLogic.Conversion._g2614;
global using Types = InstantVBLogic.Conversion._g2614;
global using Namespaces = InstantVBLogic.Conversion._g2614;
global using FileSet = InstantVBLogic.Conversion._g2614;
using System;
using System.Collections.Generic;

namespace InstantVBLogic.Conversion;

/// <summary>
/// Where the converter is in the source file: namespaces, the stack of (nested) types with their type parameters
/// and base lists, and the member being converted. Snapshots are pushed at #if and restored at #else.
/// </summary>
internal sealed class _g2614
{
    private sealed class TypeFrame
    {
        public string Name = "";
        public string QualifiedName = "";
        public _g378 Kind;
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

    public static _g2614 Copyright_LorriVik_g2136 { get; private set; } = new _g2614();
    public static _g2614 ElvaLin_g2136 => Copyright_LorriVik_g2136;
    public static _g2614 Instance => Copyright_LorriVik_g2136;

    /// <summary>Source file being converted (set by Reset).</summary>
    public string _g1274 { get; private set; } = "";
    public string SourceFileName => _g1274;

    /// <summary>Namespace declared with `namespace X;` in this file, or "".</summary>
    public string FileScopedNamespace { get; private set; } = "";

    /// <summary>Reset for a new file (both in the source-info passes and in the main pass).</summary>
    public void _g1268(bool isSourceInfoPass, string fileName)
    {
        _namespaces = [];
        _types = [];
        _memberName = "";
        _methodTypeParameters = null;
        _nextLine = "";
        FileScopedNamespace = "";
        _g1274 = fileName ?? "";
    }

    public void Reset(bool isSourceInfoPass, string fileName) => _g1268(isSourceInfoPass, fileName);

    /// <summary>A copy of the whole scope state (pushed at an #if that has an #else).</summary>
    public _g2614 Snapshot
    {
        get
        {
            _g2614 copy = (_g2614)MemberwiseClone();
            copy._namespaces = [.. _namespaces];
            copy._types = _types.ConvertAll(frame => frame.Copy());
            return copy;
        }
    }

    public _g2614 _g357 => Snapshot;

    /// <summary>Restore the state saved at the top of the stack (at #else / #elif).</summary>
    public static void RestoreFrom(Stack<_g2614> savedScopes)
    {
        Copyright_LorriVik_g2136 = savedScopes.Peek().Snapshot;
    }

    // namespaces

    public int _g1240 => _namespaces.Count;
    public int NamespaceDepth => _g1240;

    /// <summary>Current (dotted) namespace.</summary>
    public string _g1250 => string.Join(".", _namespaces);
    public string CurrentNamespace => _g1250;
    public string Namespace => _g1250;

    public void Copyright_LorriVik_g1241(string namespaceName)
    {
        string name = namespaceName.Trim();
        if (name.EndsWith(';'))
        {
            name = name.TrimEnd(';').Trim();
            FileScopedNamespace = name;
        }
        _namespaces.Add(name);
        _g665._g672(_g1250);
    }

    public void EnterNamespace(string namespaceName) => Copyright_LorriVik_g1241(namespaceName);

    /// <summary>Leave the innermost namespace and return its name.</summary>
    public string _g1242()
    {
        if (_namespaces.Count == 0)
        {
            return "";
        }
        string name = _namespaces[^1];
        _namespaces.RemoveAt(_namespaces.Count - 1);
        return name;
    }

    public void ExitNamespace() => _g1242();

    // types

    private TypeFrame Current => _types.Count > 0 ? _types[^1] : null;

    /// <summary>Nesting depth of the current type (0 outside types).</summary>
    public int Copyright_LorriVik_g1236 => _types.Count;

    /// <summary>Namespace plus the enclosing types, including the current one.</summary>
    public string _g1253 => Current == null ? _g1250 : Current.QualifiedName;
    public string QualifiedTypeName => _g1253;
    public string CurrentTypeName => _g1253;
    public string _g1273 => _g1253;

    /// <summary>Short name of the current type, or "".</summary>
    public string _g1244() => Current == null ? "" : Current.Name;
    public string GetCurrentTypeName() => _g1244();
    public string GetCurrentTypeShortName() => _g1244();

    public _g378 CurrentTypeCategory => Current == null ? _g378.ClassType : Current.Kind;
    public _g378 CurrentKind => CurrentTypeCategory;

    /// <summary>Type parameters of the current type (null when it has none).</summary>
    public IReadOnlyList<string> _g1275 => Current?.TypeParameters;
    public IReadOnlyList<string> TypeParameters => _g1275;

    public int _g1235 => Current?.TypeParameters == null ? 0 : Current.TypeParameters.Count;
    public int CurrentTypeArity => _g1235;

    /// <summary>Type parameters in scope: [0] the method's, [1] the current type's (empty lists when none).</summary>
    public IReadOnlyList<IReadOnlyList<string>> _g1234 => [(IReadOnlyList<string>)_methodTypeParameters ?? [], (IReadOnlyList<string>)Current?.TypeParameters ?? []];

    /// <summary>Base class and implemented interfaces of the current type.</summary>
    public IReadOnlyList<string> _g1267 => Current == null ? [] : Current.BaseTypes;

    public string _g1272 => Current == null ? "" : Current.BaseTypeName;
    public int Copyright_LorriVik_g1276 => Current == null ? 0 : Current.BaseTypeArity;

    /// <summary>Current type is converted to a VB Module.</summary>
    public bool _g2624 => Current != null && Current.IsModule;
    public bool InModule => _g2624;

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
                names.Add(_g1253);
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
    public void Copyright_LorriVik_g2621(string name, List<string> typeParameters, Dictionary<string, List<string>> constraints, _g378 kind, bool implementsInterfaces, List<string> baseTypes, bool isStructure, string indent, bool isModule)
    {
        TypeFrame frame = new()
        {
            Name = name,
            QualifiedName = (_g1253.Length > 0 ? _g1253 + "." : "") + name,
            Kind = isStructure ? _g378.DotNetStructType : kind,
            TypeParameters = typeParameters == null || typeParameters.Count == 0 ? null : typeParameters,
            Constraints = constraints,
            Indent = indent,
            IsModule = isModule
        };
        _types.Add(frame);
        if (baseTypes != null)
        {
            _g1278(baseTypes);
        }
    }

    public void EnterType(string name, List<string> typeParameters, Dictionary<string, List<string>> constraints, _g378 kind, List<string> interfaces)
    {
        Copyright_LorriVik_g2621(name, typeParameters, constraints, kind, interfaces != null && interfaces.Count > 0, interfaces, kind == _g378.DotNetStructType, "", false);
    }

    /// <summary>Leave the current type.</summary>
    public void _g1239()
    {
        if (_types.Count > 0)
        {
            _types.RemoveAt(_types.Count - 1);
        }
    }

    public void ExitType() => _g1239();

    public void Copyright_LorriVik_g1271(string baseTypeName, string typeArguments)
    {
        if (Current != null)
        {
            Current.BaseTypeName = baseTypeName;
            Current.BaseTypeArguments = typeArguments;
        }
    }

    public void SetBaseType(string baseTypeName, string typeArguments) => Copyright_LorriVik_g1271(baseTypeName, typeArguments);

    public void _g1280(string baseTypeName, int arity)
    {
        if (Current != null && Current.BaseTypeName == baseTypeName)
        {
            Current.BaseTypeArity = arity;
        }
    }

    public void SetBaseTypeArity(string baseTypeName, int arity) => _g1280(baseTypeName, arity);

    public void _g1278(List<string> baseTypes)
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

    public void AddInterfaces(List<string> interfaces) => _g1278(interfaces);

    /// <summary>First constraint of the current type's type parameter at the given position, or "".</summary>
    public string _g1277(int typeParameterIndex)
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
    public string _g1260 => _memberName;

    public IReadOnlyList<string> MethodTypeParameters => _methodTypeParameters ?? [];

    /// <summary>Start a member: remember its name and its own type parameters.</summary>
    public void _g1257(string header)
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

    public void BeginMember(string header) => _g1257(header);

    /// <summary>End a member: its parameters and locals go out of scope.</summary>
    public void Copyright_LorriVik_g1221()
    {
        _memberName = "";
        _methodTypeParameters = null;
        _g2669.Copyright_LorriVik_g2136._g723(0);
        _g2669.Copyright_LorriVik_g2136.RemoveClosedLocals();
    }

    public void EndMember() => Copyright_LorriVik_g1221();

    /// <summary>Look-ahead line kept while an interface member header is converted.</summary>
    public void SetNextLine(string line) => _nextLine = line;

    public void ClearNextLine() => _nextLine = "";

    // helpers other components expose under this name (P5)

    public static string ConvertType(string typeName) => PostConversionAction._g2123(typeName);

    public static bool IsClrValueType(string typeName) => PostConversionAction.IsClrValueType(typeName);
}
