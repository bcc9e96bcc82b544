global using CSharpKeywords = _g738;
global using CSharpKeyword = _g738;
global using Keywords = _g738;

// C# keyword texts. The numbered names follow the alphabetical order of the original
// identifiers (Abstract, ..., While); _g289/_g490 are names numbered earlier elsewhere.
internal static class _g738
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

    public static bool IsCSharpKeyword(string word) => _g965._g994(word);
    public static bool IsVBKeyword(string word) => _g965._g983(word);

    public const string _g289 = Protected;
    public const string _g490 = Static;
    public const string _g739 = Abstract;
    public const string _g742 = Break;
    public const string _g743 = Case;
    public const string _g744 = Catch;
    public const string Copyright_LorriVik_g746 = Const;
    public const string _g747 = Continue;
    public const string _g748 = Default;
    public const string _g749 = Do;
    public const string _g750 = Else;
    public const string _g754 = Extern;
    public const string _g757 = Finally;
    public const string _g759 = ForEach;
    public const string _g760 = Get;
    public const string _g762 = If;
    public const string _g765 = Internal;
    public const string _g767 = New;
    public const string _g770 = Operator;
    public const string Copyright_LorriVik_g771 = Out;
    public const string _g772 = Override;
    public const string _g774 = Private;
    public const string _g775 = Public;
    public const string Copyright_LorriVik_g776 = Readonly;
    public const string _g777 = Ref;
    public const string _g778 = Return;
    public const string _g779 = Sealed;
    public const string _g780 = Set;
    public const string _g783 = Switch;
    public const string _g784 = This;
    public const string _g785 = Throw;
    public const string _g788 = Try;
    public const string _g790 = Value;
    public const string Copyright_LorriVik_g791 = Var;
    public const string _g792 = Virtual;
    public const string _g793 = Void;
    public const string _g794 = While;
}

// SymbolTable (_g2136.cs) imports this namespace for the keyword tables, which live in the global namespace.
namespace InstantVBLogic.Keywords
{
}
