using System.Collections.Generic;

/// <summary>One entry of a type's base list: `Name`, its qualified name and its type arguments.</summary>
internal sealed class BaseTypeReference : ITypeReference
{
    public string FullName { get; }
    public string Name { get; }
    /// <summary>Type arguments as written, e.g. "&lt;int, string&gt;" (or "").</summary>
    public string Arguments { get; }
    public List<string> TypeArguments { get; }
    public int Arity => TypeArguments == null ? 0 : TypeArguments.Count;
    public int GenericParameterCount => Arity;

    public string TypeName => Name;
    /// <summary>The entry as a VB type, e.g. "IComparable(Of Money)" (the type's base list the members' Implements are looked up in).</summary>
    public string VbTypeName => GenericsVB.ConvertBracketsAndParensAndSpacing(Name + Arguments);
    public int TypeParameterCount => Arity;

    public BaseTypeReference(string fullName, string name, string arguments, List<string> typeArguments)
    {
        FullName = fullName;
        Name = name;
        Arguments = arguments;
        TypeArguments = typeArguments;
    }
}
