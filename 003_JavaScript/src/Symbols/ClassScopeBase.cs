using System.Collections.Generic;

/// <summary>A member registered on a type scope.</summary>
internal sealed class MemberSymbol
{
    public string _name { get; }
    public MemberKind Kind { get; }
    public bool IsShared { get; }
    public MemberOrigin Origin { get; }

    public MemberSymbol(string name, MemberKind kind, bool isShared, MemberOrigin origin)
    {
        _name = name;
        Kind = kind;
        IsShared = isShared;
        Origin = origin;
    }
}

/// <summary>Base of a type scope: the type's names, kind, type parameters and its registered members.</summary>
internal class ClassScopeBase
{
    private readonly List<MemberSymbol> _members = [];

    public string Name { get; }
    public string FullName { get; }
    public TypeKind Kind { get; }
    public IReadOnlyList<string> TypeParameters { get; }

    /// <summary>Number of type parameters.</summary>
    public int TypeParameterCount => TypeParameters == null ? 0 : TypeParameters.Count;

    public IEnumerable<MemberSymbol> Members => _members;

    protected ClassScopeBase(string name, string fullName, TypeKind kind, IReadOnlyList<string> typeParameters)
    {
        Name = name;
        FullName = fullName;
        Kind = kind;
        TypeParameters = typeParameters;
    }

    public bool HasMember(string name)
    {
        return _members.Exists(member => member._name == name);
    }

    /// <summary>Register a method (hasReturnValue, parameter range, returnsArray, origin, shared, generic).</summary>
    public void AddMethodSymbol(string name, bool hasReturnValue, int minParameters, int maxParameters, bool returnsArray, MemberOrigin origin, bool isShared, bool isGeneric)
    {
        _members.Add(new MemberSymbol(name, MemberKind.Methods, isShared, origin));
    }

    public void AddPropertySymbol(string name, bool isArray, MemberOrigin origin, bool isShared)
    {
        _members.Add(new MemberSymbol(name, MemberKind.Properties, isShared, origin));
    }

    public void AddFieldSymbol(string name, bool isArray, MemberOrigin origin, bool isShared)
    {
        _members.Add(new MemberSymbol(name, MemberKind.Fields, isShared, origin));
    }
}
