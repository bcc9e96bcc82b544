global using TypeNameParser = _g1768;
global using TypeResolver = _g1768;
global using TypeHelper = _g1768;
global using ExpressionTypeInference = _g1768;
global using PrimitiveTypes = _g1768;
global using TypeCatalog = _g1768;
global using TypeAnalysis = _g1768;
using System;
using System.Collections.Generic;

/// <summary>Type names and expression types: primitive kinds, name+arity keys, and the type of an expression from the symbol table.</summary>
internal static class _g1768
{
    private static readonly Dictionary<string, _g377> primitiveTypes = new()
    {
        ["bool"] = _g377.Boolean, ["Boolean"] = _g377.Boolean,
        ["byte"] = _g377.Byte, ["Byte"] = _g377.Byte,
        ["sbyte"] = _g377.SByte, ["SByte"] = _g377.SByte,
        ["char"] = _g377.Char, ["Char"] = _g377.Char,
        ["short"] = _g377.Short, ["Short"] = _g377.Short, ["Int16"] = _g377.Short,
        ["ushort"] = _g377.UnsignedShort, ["UShort"] = _g377.UnsignedShort, ["UInt16"] = _g377.UnsignedShort,
        ["int"] = _g377.Int, ["Integer"] = _g377.Int, ["Int32"] = _g377.Int,
        ["uint"] = _g377.UnsignedInt, ["UInteger"] = _g377.UnsignedInt, ["UInt32"] = _g377.UnsignedInt,
        ["long"] = _g377.Long, ["Long"] = _g377.Long, ["Int64"] = _g377.Long,
        ["ulong"] = _g377.UnsignedLong, ["ULong"] = _g377.UnsignedLong, ["UInt64"] = _g377.UnsignedLong,
        ["float"] = _g377.Float, ["Single"] = _g377.Float,
        ["double"] = _g377.Double, ["Double"] = _g377.Double,
        ["decimal"] = _g377.Decimal, ["Decimal"] = _g377.Decimal,
        ["Date"] = _g377.Date, ["DateTime"] = _g377.Date,
        ["string"] = _g377.String, ["String"] = _g377.String,
        ["object"] = _g377.Object, ["Object"] = _g377.Object,
        ["nint"] = _g377.IntPtr, ["IntPtr"] = _g377.IntPtr,
        ["nuint"] = _g377.UIntPtr, ["UIntPtr"] = _g377.UIntPtr
    };

    private static readonly Dictionary<string, string> aliasedTypeNames = new()
    {
        ["bool"] = "System.Boolean", ["byte"] = "System.Byte", ["sbyte"] = "System.SByte", ["char"] = "System.Char",
        ["short"] = "System.Int16", ["ushort"] = "System.UInt16", ["int"] = "System.Int32", ["uint"] = "System.UInt32",
        ["long"] = "System.Int64", ["ulong"] = "System.UInt64", ["float"] = "System.Single", ["double"] = "System.Double",
        ["decimal"] = "System.Decimal", ["string"] = "System.String", ["object"] = "System.Object"
    };

    // name + arity keys

    /// <summary>Key of a type name with its arity ("List`1"); the name itself when not generic.</summary>
    public static string Copyright_LorriVik_g1866(string name, int arity) => arity > 0 ? name + "`" + arity : name;

    public static string RemoveArity(string name)
    {
        int tickIndex = name.IndexOf('`');
        return tickIndex > -1 ? name.Substring(0, tickIndex) : name;
    }

    /// <summary>Two names of one type: equal, or one is the other qualified ("List" / "System.Collections.Generic.List").</summary>
    public static bool Copyright_LorriVik_g1871(string name, string otherName)
    {
        return name == otherName || otherName.EndsWith("." + name, StringComparison.Ordinal) || name.EndsWith("." + otherName, StringComparison.Ordinal);
    }

    public static bool AreEquivalent(string name, string otherName) => Copyright_LorriVik_g1871(name, otherName);

    /// <summary>Entry of a type keyed by name (exact, else by qualified/short form).</summary>
    public static T _g1867<T>(string name, IReadOnlyDictionary<string, T> entries) where T : class
    {
        if (entries.TryGetValue(name, out T entry))
        {
            return entry;
        }
        foreach (KeyValuePair<string, T> candidate in entries)
        {
            if (Copyright_LorriVik_g1871(name, candidate.Key))
            {
                return candidate.Value;
            }
        }
        return null;
    }

    /// <summary>Entry with this name and arity.</summary>
    public static T _g1867<T>(string name, int arity, IEnumerable<T> entries) where T : class, _g1759
    {
        foreach (T entry in entries)
        {
            if (entry.Copyright_LorriVik_g231 == arity && Copyright_LorriVik_g1871(name, entry._g308))
            {
                return entry;
            }
        }
        return null;
    }

    // primitive kinds

    /// <summary>Primitive kind of a C#, VB or System type name.</summary>
    public static _g377 Copyright_LorriVik_g1831(string typeName)
    {
        string name = typeName.Trim();
        if (name.StartsWith("global::", StringComparison.Ordinal))
        {
            name = name.Substring("global::".Length);
        }
        if (name.StartsWith("System.", StringComparison.Ordinal))
        {
            name = name.Substring("System.".Length);
        }
        return primitiveTypes.GetValueOrDefault(name, _g377.None);
    }

    public static _g377 GetKnownType(string typeName) => Copyright_LorriVik_g1831(typeName);
    public static _g377 GetPrimitiveType(string typeName) => Copyright_LorriVik_g1831(typeName);
    public static _g377 GetPrimitiveTypeFromFullName(string typeName) => Copyright_LorriVik_g1831(typeName);
    public static _g377 SuitableBuiltInType(string typeName) => Copyright_LorriVik_g1831(typeName);

    /// <summary>Full .NET name of a C# type keyword ("int" -> "System.Int32"), else "".</summary>
    public static string GetAliasedTypeName(string name) => aliasedTypeNames.GetValueOrDefault(name, "");

    /// <summary>Integral kind (SByte to ULong).</summary>
    public static bool _g1822(_g377 type)
    {
        return type is _g377.Byte or _g377.SByte or _g377.Short or _g377.UnsignedShort or _g377.Int or _g377.UnsignedInt or _g377.Long or _g377.UnsignedLong;
    }

    public static bool _g1822(string typeName) => _g1822(Copyright_LorriVik_g1831(typeName));

    /// <summary>Numeric kind (integral, floating point or decimal).</summary>
    public static bool Copyright_LorriVik_g1826(_g377 type) => _g1822(type) || type is _g377.Float or _g377.Double or _g377.Decimal;

    public static bool IsNumeric(_g377 type) => Copyright_LorriVik_g1826(type);

    public static bool IsNumericType(string typeName, string genericPart) => genericPart.Length == 0 && Copyright_LorriVik_g1826(Copyright_LorriVik_g1831(typeName));

    /// <summary>Unsigned integral type name.</summary>
    public static bool _g1827(string typeName) => Copyright_LorriVik_g1831(typeName) is _g377.Byte or _g377.UnsignedShort or _g377.UnsignedInt or _g377.UnsignedLong;

    /// <summary>Char, not an array.</summary>
    public static bool _g1884(string typeName, string arraySuffix) => arraySuffix.Length == 0 && Copyright_LorriVik_g1831(typeName) == _g377.Char;

    /// <summary>Integral, not an array.</summary>
    public static bool _g1882(string typeName, string arraySuffix) => arraySuffix.Length == 0 && _g1822(typeName);

    public static bool IsNullable(string typeName) => typeName.TrimEnd().EndsWith('?') || typeName.StartsWith("Nullable<", StringComparison.Ordinal) || typeName.StartsWith("Nullable(Of ", StringComparison.Ordinal);

    /// <summary>Value type: primitive value kinds, nullables, user structures and enums, known .NET value types.</summary>
    public static bool _g1877(string typeName)
    {
        string name = typeName.Trim();
        _g377 kind = Copyright_LorriVik_g1831(name);
        if (kind != _g377.None)
        {
            return kind != _g377.String && kind != _g377.Object;
        }
        if (IsNullable(name))
        {
            return true;
        }
        ClassScope userType = SymbolTable.Instance.FindTypeByName(name);
        if (userType != null)
        {
            return userType.Kind == _g378.DotNetStructType || userType.Kind == _g378.EnumType;
        }
        return PostConversionAction.IsValueTypeName(name);
    }

    public static bool IsValueType(string typeName) => _g1877(typeName);

    // literals

    public static LiteralKind GetLiteralKind(string expression)
    {
        string text = expression.Trim();
        if (CodeText.IsCharLiteral(text))
        {
            return LiteralKind.Char;
        }
        if (text.StartsWith('"') || text.StartsWith("@\"", StringComparison.Ordinal) || text.StartsWith("$\"", StringComparison.Ordinal) || text.StartsWith("$@\"", StringComparison.Ordinal))
        {
            return LiteralKind.String;
        }
        return IsNumericLiteral(text) ? LiteralKind.Numeric : LiteralKind.None;
    }

    public static bool IsNumericLiteral(string text)
    {
        string literal = text.Trim().TrimStart('-', '+');
        return literal.Length > 0 && char.IsDigit(literal[0]) || literal.Length > 1 && literal[0] == '.' && char.IsDigit(literal[1]);
    }

    /// <summary>VB type name of a numeric literal by its suffix and form.</summary>
    private static string NumericLiteralType(string literal)
    {
        string text = literal.Trim().TrimStart('-', '+').ToUpperInvariant();
        bool isHex = text.StartsWith("0X", StringComparison.Ordinal) || text.StartsWith("0B", StringComparison.Ordinal);
        if (text.EndsWith("UL", StringComparison.Ordinal) || text.EndsWith("LU", StringComparison.Ordinal))
        {
            return "ULong";
        }
        if (text.EndsWith('L'))
        {
            return "Long";
        }
        if (text.EndsWith('U'))
        {
            return "UInteger";
        }
        if (!isHex && text.EndsWith('M'))
        {
            return "Decimal";
        }
        if (!isHex && text.EndsWith('F'))
        {
            return "Single";
        }
        if (!isHex && (text.EndsWith('D') || text.Contains('.') || text.Contains('E')))
        {
            return "Double";
        }
        return "Integer";
    }

    // expression types

    /// <summary>
    /// Type of an expression: literals, `new T(...)`, casts, and variables, parameters, fields and properties
    /// registered in the symbol table (also through `this.`/`Me.` and indexing).
    /// </summary>
    public static bool Copyright_LorriVik_g156(string expression, out string typeName, out string typeArguments, out string arraySuffix, bool allowMethodCalls, bool isStrict)
    {
        typeName = "";
        typeArguments = "";
        arraySuffix = "";
        string text = _g1536.StripEnclosingParentheses(expression);
        if (text.Length == 0)
        {
            return false;
        }
        string literalType = GetLiteralKind(text) switch
        {
            LiteralKind.String => CodeText.IsStringLiteral(text) ? "String" : "",
            LiteralKind.Char => "Char",
            LiteralKind.Numeric => KnownNames.IsNumericLiteral(text) ? NumericLiteralType(text) : "",
            _ => text is "true" or "false" or "True" or "False" ? "Boolean" : ""
        };
        if (literalType.Length > 0)
        {
            typeName = literalType;
            return true;
        }
        string createdType = CreatedType(text);
        if (createdType.Length == 0)
        {
            createdType = _g1536.GetCastType(text);
        }
        if (createdType.Length > 0)
        {
            _g1536.SplitTypeName(createdType, out typeName, out typeArguments, out arraySuffix);
            return typeName.Length > 0;
        }
        // a prefix operator keeps the type of its operand; arithmetic on operands of one type has that type
        if ((text[0] == '-' || text[0] == '+' || text[0] == '~') && text.Length > 1 && text[1] != text[0])
        {
            return Copyright_LorriVik_g156(text.Substring(1), out typeName, out typeArguments, out arraySuffix, allowMethodCalls, isStrict);
        }
        if (_g1536.GetOperandAfter(text, -1).Length < text.Length)
        {
            int position = -1;
            while (position < text.Length)
            {
                string operand = _g1536.GetOperandAfter(text, position);
                if (operand.Trim().Length == 0 || !Copyright_LorriVik_g156(operand, out string operandType, out _, out string operandSuffix, allowMethodCalls, isStrict) ||
                    operandSuffix.Length > 0 || typeName.Length > 0 && operandType != typeName)
                {
                    typeName = "";
                    return false;
                }
                typeName = operandType;
                position += 1 + operand.Length;
                if (position >= text.Length)
                    break;
                if (_g1536.OperatorAfter(text, position, out int operatorIndex) is not ("+" or "-" or "*" or "/" or "%"))
                {
                    typeName = "";
                    return false;
                }
                position = operatorIndex;
            }
            return true;
        }
        if (text.EndsWith(']'))
        {
            int openIndex = Brackets.FindOpeningBracket(text, text.Length - 1);
            if (openIndex > 0 && Copyright_LorriVik_g156(text.Substring(0, openIndex), out string containerType, out string containerArguments, out string containerSuffix, allowMethodCalls, isStrict))
            {
                return ElementType(containerType, containerArguments, containerSuffix, out typeName, out typeArguments, out arraySuffix);
            }
            return false;
        }
        string name = text;
        foreach (string prefix in new[] { CSharpKeywords.This + ".", VBKeywords.Me + "." })
        {
            if (name.StartsWith(prefix, StringComparison.Ordinal))
            {
                name = name.Substring(prefix.Length);
            }
        }
        VariableSymbol variable = SymbolTable.Instance.FindVariable(name);
        if (variable == null)
        {
            return false;
        }
        _g1536.SplitTypeName(variable.TypeText, out typeName, out string declaredArguments, out string declaredSuffix);
        typeArguments = variable.TypeArguments.Length > 0 ? variable.TypeArguments : declaredArguments;
        arraySuffix = variable.ArraySuffix.Length > 0 ? variable.ArraySuffix : declaredSuffix;
        return typeName.Length > 0;
    }

    /// <summary>Type created by `new T(...)` / `New T(...)` (with any array brackets), else "".</summary>
    private static string CreatedType(string text)
    {
        if (!text.StartsWith("new ", StringComparison.Ordinal) && !text.StartsWith("New ", StringComparison.Ordinal))
        {
            return "";
        }
        string rest = text.Substring(4).TrimStart();
        int endIndex = 0;
        while (endIndex < rest.Length && (rest[endIndex] != '(' || string.CompareOrdinal(rest, endIndex, "(Of ", 0, 4) == 0) && rest[endIndex] != '{' && rest[endIndex] != ' ')
        {
            if (rest[endIndex] == '<' || rest[endIndex] == '[' || rest[endIndex] == '(')
            {
                int closeIndex = Brackets.FindClosingBracket(rest, endIndex);
                if (closeIndex == -1)
                {
                    break;
                }
                endIndex = closeIndex;
            }
            endIndex++;
        }
        string created = rest.Substring(0, endIndex);
        if (created.EndsWith(']'))
        {
            int openIndex = Brackets.FindOpeningBracket(created, created.Length - 1);
            created = created.Substring(0, openIndex) + "[" + new string(',', created.Substring(openIndex).Split(',').Length - 1) + "]";
        }
        return created;
    }

    /// <summary>Element type of an indexed array, list or dictionary type.</summary>
    private static bool ElementType(string containerType, string containerArguments, string containerSuffix, out string typeName, out string typeArguments, out string arraySuffix)
    {
        typeName = "";
        typeArguments = "";
        arraySuffix = "";
        string suffix = containerSuffix.TrimEnd('?');
        if (suffix.Length > 0)
        {
            int rankStart = suffix.LastIndexOfAny(['(', '[']);
            typeName = containerType;
            typeArguments = containerArguments;
            arraySuffix = suffix.Substring(0, Math.Max(rankStart, 0));
            return true;
        }
        if (Copyright_LorriVik_g1831(containerType) == _g377.String)
        {
            typeName = "Char";
            return true;
        }
        IReadOnlyList<string> arguments = containerArguments.Length > 0 ? GenericsHelper.GetTypeArgumentList(containerArguments) : [];
        if (arguments.Count == 0)
        {
            return false;
        }
        _g1536.SplitTypeName(arguments[^1], out typeName, out typeArguments, out arraySuffix);
        return typeName.Length > 0;
    }

    public static bool TryParse(string expression, out string typeName, out string typeArguments, out string arraySuffix, bool allowMethodCalls, bool isStrict) => Copyright_LorriVik_g156(expression, out typeName, out typeArguments, out arraySuffix, allowMethodCalls, isStrict);

    public static bool ElvaLin_g156(string expression, out string typeName, out string typeArguments, out string arraySuffix, bool allowMethodCalls, bool isStrict) => Copyright_LorriVik_g156(expression, out typeName, out typeArguments, out arraySuffix, allowMethodCalls, isStrict);

    public static bool GetTypeExpressionIsOf(string expression, out string typeName, out string typeArguments, out string arraySuffix, bool allowMethodCalls, bool isStrict) => Copyright_LorriVik_g156(expression, out typeName, out typeArguments, out arraySuffix, allowMethodCalls, isStrict);

    /// <summary>Full type text of an expression, or "".</summary>
    public static string _g1347(string expression, bool allowMethodCalls)
    {
        return Copyright_LorriVik_g156(expression, out string typeName, out string typeArguments, out string arraySuffix, allowMethodCalls, false) ? typeName + typeArguments + arraySuffix : "";
    }

    public static string ExpressionType(string expression) => _g1347(expression, false);

    /// <summary>The text is an expression (literal, variable, call), not a type name.</summary>
    public static bool IsNonTypeExpression(string text)
    {
        string trimmed = text.Trim();
        return GetLiteralKind(trimmed) != LiteralKind.None || trimmed.Contains('(') || SymbolTable.Instance.FindVariable(trimmed) != null;
    }

    /// <summary>The expression is of type String (literal, or a string variable).</summary>
    public static bool _g1813(string expression)
    {
        return Copyright_LorriVik_g156(expression, out string typeName, out _, out string arraySuffix, false, false) && arraySuffix.Length == 0 && Copyright_LorriVik_g1831(typeName) == _g377.String;
    }

    public static bool IsStringExpression(string expression) => _g1813(expression);

    public static bool TryGetPrimitiveType(string expression, out _g377 type) => TryGetPrimitiveType(expression, out type, out _);

    /// <summary>Primitive kind of an expression; unconverted: its type is still written with the C# keyword.</summary>
    public static bool TryGetPrimitiveType(string expression, out _g377 type, out bool isUnconvertedName)
    {
        type = _g377.None;
        isUnconvertedName = false;
        if (!Copyright_LorriVik_g156(expression, out string typeName, out string typeArguments, out string arraySuffix, false, false) || typeArguments.Length > 0 || arraySuffix.Length > 0)
        {
            return false;
        }
        type = Copyright_LorriVik_g1831(typeName);
        isUnconvertedName = aliasedTypeNames.ContainsKey(typeName);
        return type != _g377.None;
    }

    /// <summary>Note comparisons that involve a nullable variable.</summary>
    public static void CheckNullableUsage(string expression, int startIndex, int endIndex)
    {
        if (startIndex < 0 || endIndex > expression.Length || endIndex <= startIndex)
        {
            return;
        }
        VariableSymbol variable = SymbolTable.Instance.FindVariable(expression.Substring(startIndex, endIndex - startIndex).Trim());
        if (variable != null && (IsNullable(variable.TypeText) || variable.ArraySuffix == "?"))
        {
            ConversionNotes.Add(WarningKind.ComparisonInvolvingNullableTypeInstances);
        }
    }

    // helpers other components expose under the TypeHelper name (P5)
}

internal static partial class TypeNames
{
    public static string WithArity(string name, int arity) => _g1768.Copyright_LorriVik_g1866(name, arity);
}
