using System;
using System.Collections.Generic;
using System.Text;

// Keyword and reserved-word tests, VB escaping of keyword identifiers, lambda-body normalising.
internal static class KeywordHelper
{
    // The C# array-creation keyword ("new[" / "new [").
    public const string NewKeyword = "new";

    private static readonly HashSet<string> csharpKeywords = new HashSet<string>(StringComparer.Ordinal)
    {
        "abstract", "as", "base", "bool", "break", "byte", "case", "catch", "char", "checked", "class", "const",
        "continue", "decimal", "default", "delegate", "do", "double", "else", "enum", "event", "explicit", "extern",
        "false", "finally", "fixed", "float", "for", "foreach", "goto", "if", "implicit", "in", "int", "interface",
        "internal", "is", "lock", "long", "namespace", "new", "null", "object", "operator", "out", "override",
        "params", "private", "protected", "public", "readonly", "ref", "return", "sbyte", "sealed", "short",
        "sizeof", "stackalloc", "static", "string", "struct", "switch", "this", "throw", "true", "try", "typeof",
        "uint", "ulong", "unchecked", "unsafe", "ushort", "using", "virtual", "void", "volatile", "while"
    };

    private static readonly HashSet<string> vbKeywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
    {
        "AddHandler", "AddressOf", "Alias", "And", "AndAlso", "As", "Boolean", "ByRef", "Byte", "ByVal", "Call",
        "Case", "Catch", "CBool", "CByte", "CChar", "CDate", "CDbl", "CDec", "Char", "CInt", "Class", "CLng", "CObj",
        "Const", "Continue", "CSByte", "CShort", "CSng", "CStr", "CType", "CUInt", "CULng", "CUShort", "Date",
        "Decimal", "Declare", "Default", "Delegate", "Dim", "DirectCast", "Do", "Double", "Each", "Else", "ElseIf",
        "End", "EndIf", "Enum", "Erase", "Error", "Event", "Exit", "False", "Finally", "For", "Friend", "Function",
        "Get", "GetType", "GetXMLNamespace", "Global", "GoSub", "GoTo", "Handles", "If", "Implements", "Imports",
        "In", "Inherits", "Integer", "Interface", "Is", "IsNot", "Let", "Lib", "Like", "Long", "Loop", "Me", "Mod",
        "Module", "MustInherit", "MustOverride", "MyBase", "MyClass", "NameOf", "Namespace", "Narrowing", "New",
        "Next", "Not", "Nothing", "NotInheritable", "NotOverridable", "Object", "Of", "On", "Operator", "Option",
        "Optional", "Or", "OrElse", "Overloads", "Overridable", "Overrides", "ParamArray", "Partial", "Private",
        "Property", "Protected", "Public", "RaiseEvent", "ReadOnly", "ReDim", "REM", "RemoveHandler", "Resume",
        "Return", "SByte", "Select", "Set", "Shadows", "Shared", "Short", "Single", "Static", "Step", "Stop",
        "String", "Structure", "Sub", "SyncLock", "Then", "Throw", "To", "True", "Try", "TryCast", "TypeOf",
        "UInteger", "ULong", "UShort", "Using", "Variant", "Wend", "When", "While", "Widening", "With",
        "WithEvents", "WriteOnly", "Xor"
    };

    // VB keyword (case-insensitive, as VB is).
    public static bool IsVBKeyword(string word) => vbKeywords.Contains(word.Trim());

    // The text ends with a VB keyword (so a following "(" groups an expression and is not a call).
    public static bool EndsWithVBKeyword(string text)
    {
        int end = text.Length;
        while (end > 0 && char.IsWhiteSpace(text[end - 1]))
            end--;
        int start = end;
        while (start > 0 && IdentifierHelper.IsLetterOrUnderscore(text[start - 1]))
            start--;
        return start < end && IsVBKeyword(text.Substring(start, end - start));
    }

    // C# reserved word (needs "@" to be used as an identifier).
    public static bool IsCSharpKeyword(string name) => csharpKeywords.Contains(name);

    // Normalises a one-line lambda block body before it is formatted into lines:
    // drops empty statements and makes sure the last statement is terminated.
    public static void NormalizeLambdaBody(ref string body)
    {
        var result = new StringBuilder();
        int depth = 0;
        for (int index = 0; index < body.Length; index++)
        {
            int literalEnd = Brackets.LiteralEnd(body, index);
            if (literalEnd > index)
            {
                result.Append(body, index, literalEnd + 1 - index);
                index = literalEnd;
                continue;
            }
            char c = body[index];
            if (c == '(' || c == '[')
                depth++;
            else if (c == ')' || c == ']')
                depth--;
            else if (c == ';' && depth == 0)
            {
                string soFar = result.ToString().TrimEnd();
                if (soFar.Length == 0 || soFar.EndsWith(';'))
                    continue;
            }
            result.Append(c);
        }
        body = result.ToString().Trim();
        if (body.Length > 0 && !body.EndsWith(';') && !body.EndsWith('}'))
            body += ";";
    }

    // Turns C# verbatim identifiers ("@name") into VB escaped identifiers ("[name]" for VB keywords, else "name"),
    // and escapes the other C# identifiers that are VB keywords: those not written as the keyword is (the converter
    // writes VB keywords in their own case, but a name after Sub, Function or Namespace is the user's, and so is a user
    // method's name before its arguments, which a setter's "Set(ByVal" is not, a declared name before " As ", and a
    // qualifier before "." other than Me, MyBase, MyClass, Global and the type keywords) and no C# keyword
    // either (not a C# keyword left for VB); after "." a keyword is a member name and stays.
    public static void Process(ref string code)
    {
        for (int index = 0; index < code.Length; index++)
        {
            int literalEnd = Brackets.LiteralEnd(code, index);
            if (literalEnd > index)
            {
                index = literalEnd;
                continue;
            }
            if (IdentifierHelper.IsLetterOrUnderscore(code[index]) && (index == 0 || !IdentifierHelper.IsIdentifierCharacter(code[index - 1]) && code[index - 1] != '.' && code[index - 1] != '['))
            {
                string word = IdentifierHelper.ParseIdentifierAt(code, index);
                if (vbKeywords.TryGetValue(word, out string keyword) && !IsCSharpKeyword(word)
                    && (keyword != word || index > 0 && word != "New" && IdentifierHelper.ParseIdentifierBefore(code, index - 1) is "Sub" or "Function" or "Namespace"
                        || CodeText.StartsWithAtIndex(code, index + word.Length, " As ")
                        || CodeText.StartsWithAtIndex(code, index + word.Length, ".") && word is not ("Me" or "MyBase" or "MyClass" or "Global") && TypeAnalysis.GetPrimitiveType(word) == PrimitiveType.None
                        || CodeText.StartsWithAtIndex(code, index + word.Length, "(") && !CodeText.StartsWithAtIndex(code, index + word.Length, "(ByVal ") && SymbolTable.Instance.IsUserMethod(word)))
                {
                    code = code.Substring(0, index) + "[" + word + "]" + code.Substring(index + word.Length);
                    index += 2;
                }
                index += word.Length - 1;
                continue;
            }
            if (code[index] != '@' || index + 1 >= code.Length || !IdentifierHelper.IsIdentifierCharacter(code[index + 1]))
                continue;
            string name = IdentifierHelper.ParseQualifiedNameAt(code, index + 1);
            string escaped = IsVBKeyword(name) ? "[" + name + "]" : name;
            code = code.Substring(0, index) + escaped + code.Substring(index + 1 + name.Length);
            index += escaped.Length - 1;
        }
    }
}

namespace ClassTranslator
{
    // The keyword part of TypeHelper as seen from ClsConversionPhase5 (namespace ClassTranslator).
    internal static class TypeHelper
    {
        public const string Nothing = VBKeywords.Nothing;
        // Words that end an expression, so an identifier equal to one of them cannot be a pattern variable.
        private static readonly HashSet<string> closingDelimiters = new HashSet<string>(StringComparer.Ordinal)
        {
            "and", "or", "not", "when", "And", "Or", "Xor", "AndAlso", "OrElse", "Then", "When", "Is", "IsNot"
        };

        public static bool IsClosingDelimiter(string word) => closingDelimiters.Contains(word.Trim());
    }
}
