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
internal enum HandlerStatement
{
    AddHandlerStatement,
    RemoveHandlerStatement
}

/// <summary>Primitive type of an expression or declaration.</summary>
internal enum PrimitiveType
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
internal enum TypeKind
{
    ClassType,
    DotNetStructType,
    InterfaceType,
    EnumType,
    DelegateType,
    DotNetDelegateType = DelegateType
}

/// <summary>Scope in which an identifier is looked up.</summary>
internal enum SearchScope
{
    Global,
    Local,
    ClassLevel
}

/// <summary>Where a member comes from.</summary>
internal enum MemberOrigin
{
    UserCode,
    VisualBasicRuntime,
    Framework
}

/// <summary>Kind of collection initializer.</summary>
internal enum CollectionInitializerKind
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
