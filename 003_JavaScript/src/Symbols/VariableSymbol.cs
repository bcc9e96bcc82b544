global using VariableSymbol = InstantVBLogic.Symbols.VariableSymbol;

namespace InstantVBLogic.Symbols;

/// <summary>A local variable, parameter, field, enum member or property registered in the symbol table.</summary>
internal sealed class VariableSymbol
{
    public string _name { get; }
    public bool IsField { get; }
    public string DeclaringTypeName { get; }
    public string OwnerTypeName { get; }
    public string TypeText { get; }
    /// <summary>New (VB) name when the variable has to be renamed, else "".</summary>
    public string NewName { get; private set; }
    public RenameReason RenameReason { get; private set; }
    /// <summary>Block nesting level of a local; -1 once its block is closed.</summary>
    public int BlockLevel { get; set; }
    public bool IsStatic { get; }
    public bool IsConstant { get; }
    public string TypeArguments { get; }
    public string ArraySuffix { get; }
    public bool IsWithEvents { get; }
    public bool IsProperty { get; }
    public bool IsReadOnly { get; }
    /// <summary>Name with the first letter upper case (when a type of that name exists), and that type.</summary>
    public string UpperName { get; }
    public string MatchingTypeName { get; }

    public VariableSymbol(string name, bool isField, string declaringTypeName, string ownerTypeName, string typeText, string newName, RenameReason renameReason, int blockLevel, bool isStatic, bool isConstant, string typeArguments, string arraySuffix, bool isWithEvents, bool isProperty, bool isReadOnly, string upperName, string matchingTypeName)
    {
        _name = name;
        IsField = isField;
        DeclaringTypeName = declaringTypeName;
        OwnerTypeName = ownerTypeName;
        TypeText = typeText;
        NewName = newName;
        RenameReason = renameReason;
        BlockLevel = blockLevel;
        IsStatic = isStatic;
        IsConstant = isConstant;
        TypeArguments = typeArguments;
        ArraySuffix = arraySuffix;
        IsWithEvents = isWithEvents;
        IsProperty = isProperty;
        IsReadOnly = isReadOnly;
        UpperName = upperName;
        MatchingTypeName = matchingTypeName;
    }

    public void SetRename(RenameReason renameReason, string newName)
    {
        RenameReason = renameReason;
        NewName = newName;
    }
}
