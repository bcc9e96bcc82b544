// C# keyword texts.
internal static class CSharpKeywords
{
    public const string Abstract = "abstract";
    public const string Base = "base";
    public const string Break = "break";
    public const string Case = "case";
    public const string Catch = "catch";
    public const string Class = "class";
    public const string Const = "const";
    public const string Continue = "continue";
    public const string Default = "default";
    public const string Do = "do";
    public const string Else = "else";
    public const string ElseIf = "else if";
    public const string Extern = "extern";
    public const string False = "false";
    public const string Finally = "finally";
    public const string ForEach = "foreach";
    public const string Get = "get";
    public const string If = "if";
    public const string Internal = "internal";
    public const string New = "new";
    public const string Null = "null";
    public const string Object = "object";
    public const string Operator = "operator";
    public const string Out = "out";
    public const string Override = "override";
    public const string Private = "private";
    public const string Protected = "protected";
    public const string Public = "public";
    public const string Readonly = "readonly";
    public const string Ref = "ref";
    public const string Return = "return";
    public const string Sealed = "sealed";
    public const string Set = "set";
    public const string Static = "static";
    public const string Struct = "struct";
    public const string Switch = "switch";
    public const string This = "this";
    public const string Throw = "throw";
    public const string True = "true";
    public const string Try = "try";
    public const string Unsafe = "unsafe";
    public const string Using = "using";
    public const string Value = "value";
    public const string Var = "var";
    public const string Virtual = "virtual";
    public const string Void = "void";
    public const string Volatile = "volatile";
    public const string While = "while";
}

// SymbolTable (SymbolTable.LocalsAndConflicts.cs) imports this namespace for the keyword tables, which live in the global namespace.
namespace InstantVBLogic.Keywords
{
}
