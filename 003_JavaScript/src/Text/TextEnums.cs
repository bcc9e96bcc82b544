global using ExpressionBoundary = _g1534;
global using GetLValueFlags = _g1534;
global using InsertionPoint = _g1535;
global using OperandFlags = _g1534;
global using OperandOptions = _g1534;
global using StatementLocation = _g1535;
global using SubExpressionOptions = _g1534;

using System;

// How an operand scan treats operators at its boundary.
[Flags]
internal enum _g1534
{
    None = 0,
    // Unary operators belong to the operand.
    UnaryOps = 1
}

// Where a statement hoisted out of a line is inserted, by the kind of the line.
internal enum _g1535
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
