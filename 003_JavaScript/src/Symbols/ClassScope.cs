using System.Collections.Generic;

/// <summary>The pre-pass side of a type scope: nested types, base types, equality operator, lazy base loading.</summary>
internal sealed partial class ClassScope
{
    private readonly List<string> _nestedTypeNames = [];
    private readonly List<BaseTypeReference> _inheritedTypes = [];

    /// <summary>Base class as written in the source (set in the BaseClasses pass), or null.</summary>
    public BaseTypeReference BaseType { get; private set; }
    public BaseTypeState BaseState { get; private set; }
    public IReadOnlyList<BaseTypeReference> InheritedTypes => _inheritedTypes;
    public IReadOnlyList<string> NestedTypeNames => _nestedTypeNames;

    /// <summary>The (static) class is converted to a VB Module.</summary>
    public bool IsModule => SupportsSpecialMembers && (Options.CSharpConversionOptions.ConvertStaticClassesToModules && !IsInheritable || UsesSpecialMembers);

    public void RegisterField(bool isConstant, bool isWithEvents) => UpdateInstanceState(!isConstant, false);

    public void RegisterMethod(string name, bool isStatic, bool hasQualifiedName, bool isExpressionBodied, bool isExtensionMethod)
    {
        AddMember(name, true, isStatic, hasQualifiedName, isExtensionMethod);
    }

    /// <summary>Static method found in the Types pass (isExplicitImplementation only for the record).</summary>
    public void AddMethod(string name, bool hasReturnValue, int minParameters, int maxParameters, bool returnsArray, MemberOrigin origin, bool isExplicitImplementation, IReadOnlyList<string> typeParameters)
    {
        AddMethod(name, hasReturnValue, minParameters, maxParameters, returnsArray, origin, true, typeParameters != null && typeParameters.Count > 0);
    }

    public void AddNestedTypeName(string name)
    {
        if (!_nestedTypeNames.Contains(name))
        {
            _nestedTypeNames.Add(name);
        }
    }

    public void SetBaseType(string name, string nameWithArity, string typeArguments)
    {
        List<string> arguments = typeArguments.Length > 0 ? [.. GenericsHelper.GetTypeArgumentList(typeArguments)] : [];
        BaseType = new BaseTypeReference(CodeHelper.QualifyTypeName(name), name, typeArguments, arguments);
    }

    public void AddInheritedType(BaseTypeReference baseType)
    {
        if (!_inheritedTypes.Exists(existing => existing.FullName == baseType.FullName && existing.Arity == baseType.Arity))
        {
            _inheritedTypes.Add(baseType);
        }
    }

    public void MarkBaseLoaded() => BaseState = BaseTypeState.Loaded;
}
