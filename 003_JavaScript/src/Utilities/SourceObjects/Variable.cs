/*
 * Holds one declared variable: its name, flags, initializer, Number and declared type parts,
 * together with a DeclaredTypeInfo built from those parts. The constructor maps the type name.
 * ApplyTypeInference may later replace the type with an inferred one, and each change rebuilds
 * TypeInfo through UpdateTypeInfo.
 */
using System.Collections.Generic;

namespace InstantVBLogic.Utilities.SourceObjects;

using Core;

/// <summary>
/// Represents a variable instance.
/// </summary>
internal sealed class Variable
{
    public Variable(string name, string typeName, string arraySuffix, string typeArguments, string initializer, bool isConstant, bool isReadOnly, Number number, bool requiresCache)
    {
        // Names go through TypeMappings only when they are neither preserved nor empty. The lookup
        // uses the name together with its generic argument count, and an unmapped name is kept.
        if (TypeSettings.PreserveTypeNames)
        {
            TypeName = typeName;
        }
        else if (typeName.Length == 0)
        {
            TypeName = typeName;
        }
        else
        {
            var typeArgumentCount = typeArguments.Length > 0 ? GenericsHelper.CountTypeArguments(typeArguments) : 0;

            if (TypeMappings.Current.TryGetMapping(typeName, typeArgumentCount, out var mapping))
            {
                TypeName = mapping.Name;
            }
            else
            {
                TypeName = typeName;
            }
        }

        ArraySuffix = arraySuffix;
        TypeArguments = typeArguments;
        Number = number;
        Name = name;
        IsConstant = isConstant;
        IsReadOnly = isReadOnly;
        Initializer = initializer;
        HasInitializer = initializer.Length > 0;
        RequiresCache = requiresCache;

        // Must run after the type parts are assigned, since DeclaredTypeInfo is built from them.
        UpdateTypeInfo();
    }

    public string Name { get; }

    public bool HasInitializer { get; }

    public string Initializer { get; }

    public bool IsConstant { get; }

    public bool IsReadOnly { get; }

    public bool RequiresCache { get; }

    public Number Number { get; private set; }

    public string TypeName { get; private set; }

    public string TypeArguments { get; private set; }

    public string ArraySuffix { get; private set; }

    public DeclaredTypeInfo TypeInfo { get; private set; }

    public HashSet<PrimitiveType> AssignedTypes { get; private set; } = new HashSet<PrimitiveType>();

    public Variable Copy
    {
        get
        {
            // MemberwiseClone shares references, so AssignedTypes and Number get their own copies.
            // TypeInfo can stay shared because UpdateTypeInfo replaces it rather than changing it.
            var copy = (Variable)MemberwiseClone();

            if (AssignedTypes != null)
            {
                copy.AssignedTypes = CopyHelper.Clone<PrimitiveType>(AssignedTypes, null);
            }

            if (Number != null)
            {
                copy.Number = Number.Copy;
            }

            return copy;
        }
    }

    public void ApplyTypeInference()
    {
        // Only a Number whose Initial is 0 or more can take an inferred type; an empty inferred
        // type leaves the declared type in place.
        if (Number.Initial > -1)
        {
            var variableType = VariableScopes.Current.GetInferredType(Number.Initial);

            if (variableType.Length > 0)
            {
                Number.Discard();

                // The inferred type is split into parts and used without the name mapping that the
                // constructor applies.
                CodeParser.SplitTypeName(variableType, out var typeName, out var typeArguments, out var arraySuffix);

                TypeName = typeName;
                TypeArguments = typeArguments;
                ArraySuffix = arraySuffix;

                UpdateTypeInfo();
            }
        }
    }

    private void UpdateTypeInfo()
    {
        TypeInfo = new DeclaredTypeInfo(TypeName, TypeArguments, ArraySuffix);
    }
}
