global using _g585 = StatementType;
global using StatementKind = StatementType;
global using LineCategory = StatementType;
global using HandlerStatement = _g584;
global using BuiltInType = _g377;
global using KnownType = _g377;
global using PrimitiveType = _g377;
global using TypeCategory = _g378;
global using DeclaredTypeKind = _g378;
global using TypeKind = _g378;
global using SearchScope = _g376;
global using VariableScope = _g376;
global using Copyright_LorriVik_g376 = _g376;
global using MemberOrigin = _g374;
global using CodeOrigin = _g374;

/// <summary>Category of a C# source line (declaration headers, fields, method logic...).</summary>
internal enum StatementType
{
    None,
    MethodLogic,
    StandardMethodHeader,
    PropertyMethodHeader,
    ConstructorMethodHeader,
    OperatorMethodHeader,
    APIDeclaration,
    PartialConstructorDefinition,
    EventDeclaration,
    CustomEventHeader,
    FieldDeclaration,
    DelegateDeclaration,
    ExtensionBlock,
    ClassHeader,
    StructureHeader,
    InterfaceHeader,
    RecordHeader,
    EnumHeader,
    UsingDirective,
    NamespaceStatement
}

/// <summary>Event handler statement kind (`x.E += h` / `x.E -= h`).</summary>
internal enum _g584
{
    AddHandlerStatement,
    RemoveHandlerStatement
}

/// <summary>Primitive type of an expression or declaration.</summary>
internal enum _g377
{
    None,
    Boolean,
    Byte,
    SByte,
    Char,
    Short,
    UnsignedShort,
    Int,
    UnsignedInt,
    Long,
    UnsignedLong,
    Float,
    Double,
    Decimal,
    Date,
    String,
    Object,
    IntPtr,
    UIntPtr
}

/// <summary>Kind of a declared type.</summary>
internal enum _g378
{
    ClassType,
    DotNetStructType,
    InterfaceType,
    EnumType,
    DelegateType,
    _g844 = DelegateType
}

/// <summary>Scope in which an identifier is looked up.</summary>
internal enum _g376
{
    Global,
    Local,
    ClassLevel
}

/// <summary>Where a member comes from.</summary>
internal enum _g374
{
    UserCode,
    VisualBasicRuntime,
    Framework
}

/// <summary>Kind of collection initializer.</summary>
internal enum _g373
{
    ListType,
    DictionaryType,
    ArrayType
}

/// <summary>The four source-info passes, run in this order over all files.</summary>
public enum SourceInfoPassKind
{
    Types,
    BaseClasses,
    UserBaseClassMembers,
    Members
}

/// <summary>Whether the members of a type's base class were loaded.</summary>
internal enum BaseTypeState
{
    Unresolved,
    Loaded
}

/// <summary>Kind of an identifier scope.</summary>
internal enum ScopeKind
{
    Method,
    Lambda
}
