using System;

// How an operand scan treats operators at its boundary.
[Flags]
internal enum OperandOptions
{
    None = 0,
    // Unary operators belong to the operand.
    UnaryOps = 1
}

// Where a statement hoisted out of a line is inserted, by the kind of the line.
internal enum InsertionPoint
{
    OtherLine,
    IfBlock,
    SwitchBlock,
    DoWhileBlock,
    OtherBlock
}

// The kind of literal an expression is.
internal enum LiteralKind
{
    None,
    String,
    Char,
    Numeric
}

// The kind of a numeric literal (global: callers without "using System;" mean this one, not System.TypeCode).
internal enum TypeCode
{
    Int,
    Long
}
