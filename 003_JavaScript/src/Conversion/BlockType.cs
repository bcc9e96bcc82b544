/// <summary>
/// Kinds of open blocks on the converter's block stack (BlockType).
/// </summary>
internal enum BlockType
{
    UnknownBlock,
    NamespaceBlock,
    ClassBlock,
    ModuleBlock,
    StructBlock,
    InterfaceBlock,
    EnumBlock,
    SubBlock,
    FunctionBlock,
    PropertyBlock,
    OperatorBlock,
    GetBlock,
    SetBlock,
    CustomEventBlock,
    EventAddHandlerBlock,
    EventRemoveHandlerBlock,
    IfBlock,
    ElseIfBlock,
    ElseBlock,
    SwitchBlock,
    ForBlock,
    ForEachBlock,
    WhileBlock,
    DoWhileBlock,
    TryBlock,
    CatchBlock,
    FinallyBlock,
    LockBlock,
    UsingBlock,
    CheckedBlock,
    UncheckedBlock,
    FixedBlock,
    FunctionLambdaBlock,
    SubLambdaBlock
}

/// <summary>
/// State of an open block: its header was seen, or its opening brace was seen and it waits for the closing one.
/// </summary>
internal enum BlockState
{
    HeaderState,
    WaitingForClosingBrace
}
