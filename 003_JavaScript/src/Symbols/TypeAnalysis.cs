using System;
using System.Collections.Generic;

/// <summary>Type names and expression types: primitive kinds, name+arity keys, and the type of an expression from the symbol table.</summary>
internal static class TypeAnalysis
{
    private static readonly Dictionary<string, PrimitiveType> primitiveTypes = new()
    {
        ["bool"] = PrimitiveType.Boolean, ["Boolean"] = PrimitiveType.Boolean,
        ["byte"] = PrimitiveType.Byte, ["Byte"] = PrimitiveType.Byte,
        ["sbyte"] = PrimitiveType.SByte, ["SByte"] = PrimitiveType.SByte,
        ["char"] = PrimitiveType.Char, ["Char"] = PrimitiveType.Char,
        ["short"] = PrimitiveType.Short, ["Short"] = PrimitiveType.Short, ["Int16"] = PrimitiveType.Short,
        ["ushort"] = PrimitiveType.UnsignedShort, ["UShort"] = PrimitiveType.UnsignedShort, ["UInt16"] = PrimitiveType.UnsignedShort,
        ["int"] = PrimitiveType.Int, ["Integer"] = PrimitiveType.Int, ["Int32"] = PrimitiveType.Int,
        ["uint"] = PrimitiveType.UnsignedInt, ["UInteger"] = PrimitiveType.UnsignedInt, ["UInt32"] = PrimitiveType.UnsignedInt,
        ["long"] = PrimitiveType.Long, ["Long"] = PrimitiveType.Long, ["Int64"] = PrimitiveType.Long,
        ["ulong"] = PrimitiveType.UnsignedLong, ["ULong"] = PrimitiveType.UnsignedLong, ["UInt64"] = PrimitiveType.UnsignedLong,
        ["float"] = PrimitiveType.Float, ["Single"] = PrimitiveType.Float,
        ["double"] = PrimitiveType.Double, ["Double"] = PrimitiveType.Double,
        ["decimal"] = PrimitiveType.Decimal, ["Decimal"] = PrimitiveType.Decimal,
        ["Date"] = PrimitiveType.Date, ["DateTime"] = PrimitiveType.Date,
        ["string"] = PrimitiveType.String, ["String"] = PrimitiveType.String,
        ["object"] = PrimitiveType.Object, ["Object"] = PrimitiveType.Object,
        ["nint"] = PrimitiveType.IntPtr, ["IntPtr"] = PrimitiveType.IntPtr,
        ["nuint"] = PrimitiveType.UIntPtr, ["UIntPtr"] = PrimitiveType.UIntPtr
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
    public static string WithArity(string name, int arity) => arity > 0 ? name + "`" + arity : name;

    public static string RemoveArity(string name)
    {
        int tickIndex = name.IndexOf('`');
        return tickIndex > -1 ? name.Substring(0, tickIndex) : name;
    }

    /// <summary>Two names of one type: equal, or one is the other qualified ("List" / "System.Collections.Generic.List").</summary>
    public static bool AreEquivalent(string name, string otherName)
    {
        return name == otherName || otherName.EndsWith("." + name, StringComparison.Ordinal) || name.EndsWith("." + otherName, StringComparison.Ordinal);
    }

    /// <summary>Entry of a type keyed by name (exact, else by qualified/short form).</summary>
    public static T FindEntry<T>(string name, IReadOnlyDictionary<string, T> entries) where T : class
    {
        if (entries.TryGetValue(name, out T entry))
        {
            return entry;
        }
        foreach (KeyValuePair<string, T> candidate in entries)
        {
            if (AreEquivalent(name, candidate.Key))
            {
                return candidate.Value;
            }
        }
        return null;
    }

    /// <summary>Entry with this name and arity.</summary>
    public static T FindEntry<T>(string name, int arity, IEnumerable<T> entries) where T : class, ITypeReference
    {
        foreach (T entry in entries)
        {
            if (entry.TypeParameterCount == arity && AreEquivalent(name, entry.TypeName))
            {
                return entry;
            }
        }
        return null;
    }

    // primitive kinds

    /// <summary>Primitive kind of a C#, VB or System type name.</summary>
    public static PrimitiveType GetPrimitiveType(string typeName)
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
        return primitiveTypes.GetValueOrDefault(name, PrimitiveType.None);
    }

    /// <summary>Full .NET name of a C# type keyword ("int" -> "System.Int32"), else "".</summary>
    public static string GetAliasedTypeName(string name) => aliasedTypeNames.GetValueOrDefault(name, "");

    /// <summary>Integral kind (SByte to ULong).</summary>
    public static bool IsIntegral(PrimitiveType type)
    {
        return type is PrimitiveType.Byte or PrimitiveType.SByte or PrimitiveType.Short or PrimitiveType.UnsignedShort or PrimitiveType.Int or PrimitiveType.UnsignedInt or PrimitiveType.Long or PrimitiveType.UnsignedLong;
    }

    public static bool IsIntegral(string typeName) => IsIntegral(GetPrimitiveType(typeName));

    /// <summary>Numeric kind (integral, floating point or decimal).</summary>
    public static bool IsNumeric(PrimitiveType type) => IsIntegral(type) || type is PrimitiveType.Float or PrimitiveType.Double or PrimitiveType.Decimal;

    public static bool IsNumericType(string typeName, string genericPart) => genericPart.Length == 0 && IsNumeric(GetPrimitiveType(typeName));

    /// <summary>Unsigned integral type name.</summary>
    public static bool IsUnsigned(string typeName) => GetPrimitiveType(typeName) is PrimitiveType.Byte or PrimitiveType.UnsignedShort or PrimitiveType.UnsignedInt or PrimitiveType.UnsignedLong;

    /// <summary>Char, not an array.</summary>
    public static bool IsScalarChar(string typeName, string arraySuffix) => arraySuffix.Length == 0 && GetPrimitiveType(typeName) == PrimitiveType.Char;

    /// <summary>Integral, not an array.</summary>
    public static bool IsScalarIntegral(string typeName, string arraySuffix) => arraySuffix.Length == 0 && IsIntegral(typeName);

    public static bool IsNullable(string typeName) => typeName.TrimEnd().EndsWith('?') || typeName.StartsWith("Nullable<", StringComparison.Ordinal) || typeName.StartsWith("Nullable(Of ", StringComparison.Ordinal);

    /// <summary>Value type: primitive value kinds, nullables, user structures and enums, known .NET value types.</summary>
    public static bool IsValueType(string typeName)
    {
        string name = typeName.Trim();
        PrimitiveType kind = GetPrimitiveType(name);
        if (kind != PrimitiveType.None)
        {
            return kind != PrimitiveType.String && kind != PrimitiveType.Object;
        }
        if (IsNullable(name))
        {
            return true;
        }
        ClassScope userType = SymbolTable.Instance.FindTypeByName(name);
        if (userType != null)
        {
            return userType.Kind == TypeKind.DotNetStructType || userType.Kind == TypeKind.EnumType;
        }
        return PostConversionAction.IsValueTypeName(name);
    }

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
    public static bool TryGetExpressionType(string expression, out string typeName, out string typeArguments, out string arraySuffix, bool allowMethodCalls, bool isStrict)
    {
        typeName = "";
        typeArguments = "";
        arraySuffix = "";
        string text = CodeParser.StripEnclosingParentheses(expression);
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
            createdType = CodeParser.GetCastType(text);
        }
        if (createdType.Length > 0)
        {
            CodeParser.SplitTypeName(createdType, out typeName, out typeArguments, out arraySuffix);
            return typeName.Length > 0;
        }
        // a prefix operator keeps the type of its operand; arithmetic on operands of one type has that type
        if ((text[0] == '-' || text[0] == '+' || text[0] == '~') && text.Length > 1 && text[1] != text[0])
        {
            return TryGetExpressionType(text.Substring(1), out typeName, out typeArguments, out arraySuffix, allowMethodCalls, isStrict);
        }
        if (CodeParser.GetOperandAfter(text, -1).Length < text.Length)
        {
            int position = -1;
            while (position < text.Length)
            {
                string operand = CodeParser.GetOperandAfter(text, position);
                if (operand.Trim().Length == 0 || !TryGetExpressionType(operand, out string operandType, out _, out string operandSuffix, allowMethodCalls, isStrict) ||
                    operandSuffix.Length > 0 || typeName.Length > 0 && operandType != typeName)
                {
                    typeName = "";
                    return false;
                }
                typeName = operandType;
                position += 1 + operand.Length;
                if (position >= text.Length)
                    break;
                if (CodeParser.OperatorAfter(text, position, out int operatorIndex) is not ("+" or "-" or "*" or "/" or "%"))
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
            if (openIndex > 0 && TryGetExpressionType(text.Substring(0, openIndex), out string containerType, out string containerArguments, out string containerSuffix, allowMethodCalls, isStrict))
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
        CodeParser.SplitTypeName(variable.TypeText, out typeName, out string declaredArguments, out string declaredSuffix);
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
        if (GetPrimitiveType(containerType) == PrimitiveType.String)
        {
            typeName = "Char";
            return true;
        }
        IReadOnlyList<string> arguments = containerArguments.Length > 0 ? GenericsHelper.GetTypeArgumentList(containerArguments) : [];
        if (arguments.Count == 0)
        {
            return false;
        }
        CodeParser.SplitTypeName(arguments[^1], out typeName, out typeArguments, out arraySuffix);
        return typeName.Length > 0;
    }

    /// <summary>Full type text of an expression, or "".</summary>
    public static string GetExpressionType(string expression, bool allowMethodCalls)
    {
        return TryGetExpressionType(expression, out string typeName, out string typeArguments, out string arraySuffix, allowMethodCalls, false) ? typeName + typeArguments + arraySuffix : "";
    }

    public static string ExpressionType(string expression) => GetExpressionType(expression, false);

    /// <summary>The text is an expression (literal, variable, call), not a type name.</summary>
    public static bool IsNonTypeExpression(string text)
    {
        string trimmed = text.Trim();
        return GetLiteralKind(trimmed) != LiteralKind.None || trimmed.Contains('(') || SymbolTable.Instance.FindVariable(trimmed) != null;
    }

    /// <summary>The expression is of type String (literal, or a string variable).</summary>
    public static bool IsStringExpression(string expression)
    {
        return TryGetExpressionType(expression, out string typeName, out _, out string arraySuffix, false, false) && arraySuffix.Length == 0 && GetPrimitiveType(typeName) == PrimitiveType.String;
    }

    public static bool TryGetPrimitiveType(string expression, out PrimitiveType type) => TryGetPrimitiveType(expression, out type, out _);

    /// <summary>Primitive kind of an expression; unconverted: its type is still written with the C# keyword.</summary>
    public static bool TryGetPrimitiveType(string expression, out PrimitiveType type, out bool isUnconvertedName)
    {
        type = PrimitiveType.None;
        isUnconvertedName = false;
        if (!TryGetExpressionType(expression, out string typeName, out string typeArguments, out string arraySuffix, false, false) || typeArguments.Length > 0 || arraySuffix.Length > 0)
        {
            return false;
        }
        type = GetPrimitiveType(typeName);
        isUnconvertedName = aliasedTypeNames.ContainsKey(typeName);
        return type != PrimitiveType.None;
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

