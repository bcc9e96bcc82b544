/*
 * Classifies a declared variable type once, from its name, generic argument text and array suffix,
 * then rewrites initializer and operand expressions so they fit that type in VB syntax. The
 * constructor settles the primitive kind, unwraps a nullable primitive, and sets at most one of
 * the list, dictionary, enumerable, span or numeric flags. These readonly fields then steer
 * TryConvertValue. TryConvertValue and TryConvertConditionalValue call each other, so each branch
 * of a ternary, If or IIf is converted by the same rules. ConvertAdjacentOperand applies
 * TryConvertValue to the operand on one side of an operator next to the variable.
 */
namespace InstantVBLogic.Utilities.SourceObjects;

using Core;

/// <summary>
/// Describes the declared type of a variable and adapts values assigned to it.
/// </summary>
internal sealed class DeclaredTypeInfo
{
    /// <summary>
    /// These start as the constructor arguments. For a nullable primitive, the name becomes the
    /// underlying type and the arguments are cleared, so later New and collection rewrites use the
    /// plain type.
    /// </summary>
    private readonly string _typeName;
    private readonly string _arraySuffix;
    private readonly string _typeArguments;
    private readonly bool _isNumeric;
    private readonly bool _isListType;
    private readonly bool _isDictionaryType;
    private readonly bool _isEnumerable;
    private readonly bool _isSpan;
    /// <summary>
    /// Count of '(' in the array suffix, or 0 when there is no suffix; the bracket rewrites only
    /// tell rank 1 apart from ranks above 1.
    /// </summary>
    private readonly int _arrayRank;
    /// <summary>
    /// Stays true after a primitive is unwrapped, so default becomes Nothing rather than the
    /// primitive's zero literal.
    /// </summary>
    private readonly bool _isNullable;

    public PrimitiveType Kind { get; }

    public DeclaredTypeInfo(string typeName, string typeArguments, string arraySuffix)
    {
        _typeName = typeName;
        _typeArguments = typeArguments;
        _arraySuffix = arraySuffix;

        // Arrays, generic instantiations and names closed by ')' never count as primitives and are
        // not looked up.
        if (_arraySuffix.Length > 0 || _typeArguments.Length > 0 || _typeName.EndsWith(')'))
        {
            Kind = PrimitiveType.None;
        }
        else
        {
            Kind = TypeAnalysis.GetPrimitiveType(_typeName);
        }

        // Kind is always None here when type arguments exist, because the branch above forces it,
        // so this test covers every non-array generic type.
        if (_arraySuffix.Length == 0 && Kind == PrimitiveType.None && _typeArguments.Length > 0)
        {
            _isNullable = TypeAnalysis.IsNullable(_typeName);
        }

        if (_isNullable)
        {
            // If the argument maps to a primitive, Kind takes that primitive, the name becomes the
            // argument and the arguments are cleared. Otherwise Kind stays None and the generic
            // form is kept for the collection checks below.
            var underlyingType = GenericsHelper.GetFirstGenericArgument(_typeArguments);

            Kind = TypeAnalysis.GetPrimitiveType(underlyingType);

            if (Kind != PrimitiveType.None)
            {
                _typeName = underlyingType;
                _typeArguments = "";
            }
        }

        if (_arraySuffix.Length > 0)
        {
            // Counts each '(' in the suffix, so a suffix of two empty pairs gives rank 2 and a
            // single pair gives rank 1.
            _arrayRank = CodeText.CountChar(_arraySuffix, '(');
        }
        else if (Kind == PrimitiveType.None)
        {
            // Collection flags apply only to generic types; the checks run in order and set at
            // most one flag.
            if (_typeArguments.Length > 0)
            {
                if (TypeSettings.ListTypes.Contains(_typeName))
                {
                    _isListType = true;
                }
                else if (TypeSettings.DictionaryTypes.Contains(_typeName))
                {
                    _isDictionaryType = true;
                }
                else if (_typeName == "System.Collections.Generic.IEnumerable" || _typeName == "IEnumerable")
                {
                    _isEnumerable = true;
                }
                else if (_typeName == "System.Span" || _typeName == "Span")
                {
                    _isSpan = true;
                }
            }
        }
        else if (TypeAnalysis.IsNumeric(Kind))
        {
            _isNumeric = true;
        }
    }

    /// <summary>
    /// Rewrites value in place for this declared type and reports whether anything changed. Rules
    /// run in a fixed order and the first match returns, so conditional branches are handled before
    /// everything else. A bracket literal that no collection rule handles falls through to the
    /// default, numeric and JSON checks.
    /// </summary>
    public bool TryConvertValue(ref string value)
    {
        if (TryConvertConditionalValue(ref value))
        {
            return true;
        }

        // A target-typed New() gets the full declared type spelled out; for example, a type named
        // Foo with no arguments or suffix gives New Foo().
        if (value == VBKeywords.New + "()")
        {
            value = $"{VBKeywords.New} {_typeName}{_typeArguments}{_arraySuffix}()";

            return true;
        }

        // For bracket literals the target type picks the rewrite; a dictionary literal with
        // entries, or a type with no flag and no array suffix, is left to the later checks.
        if (value.StartsWith('[') && value.EndsWith(']'))
        {
            if (_isListType)
            {
                if (value == "[]")
                {
                    value = $"New {_typeName}{_typeArguments}()";
                }
                else
                {
                    // Elements are kept as written, e.g. [1, 2] becomes New T(...)() From { 1, 2 }
                    // with the declared name and arguments.
                    value = $"New {_typeName}{_typeArguments}() From {{ {Brackets.GetContents(value, 0)} }}";
                }

                return true;
            }

            if (_isDictionaryType)
            {
                if (value == "[]")
                {
                    value = $"New {_typeName}{_typeArguments}()";

                    return true;
                }
            }
            else if (_isEnumerable || _isSpan)
            {
                // Enumerable and span targets get an array of their first type argument, e.g. [1,
                // 2] with argument E becomes New E[] { 1, 2 }.
                var elementType = GenericsHelper.GetFirstGenericArgument(_typeArguments);

                value = $"New {elementType}[] {{ {Brackets.GetContents(value, 0)} }}";

                return true;
            }
            else if (_arraySuffix.Length > 0)
            {
                if (_arrayRank == 1)
                {
                    // A rank-1 array takes a brace literal, so every bracket outside literals is
                    // swapped, nested ones included.
                    value = CodeText.ReplaceWordOutsideLiterals(value, "[", "{", true, true);
                    value = CodeText.ReplaceWordOutsideLiterals(value, "]", "}", true, true);

                    return true;
                }

                if (_arrayRank > 1)
                {
                    // An empty literal needs no element type, so it becomes {}.
                    if (value == "[]")
                    {
                        value = "{}";

                        return true;
                    }

                    var converted = false;
                    var text = value;
                    var openPosition = -1;

                    // Each pass searches from just past the last opening bracket. Bracket pairs
                    // written by an earlier pass are skipped by the following-']' test, and so is
                    // an empty [] inside the literal.
                    while ((openPosition = CodeText.IndexOfOutsideLiterals(text, "[", openPosition + 1, true)) > -1)
                    {
                        if (CodeText.NextNonWhitespaceChar(text, openPosition + 1) != ']')
                        {
                            var closePosition = Brackets.FindClosingBracket(text, openPosition);

                            if (closePosition > -1)
                            {
                                converted = true;

                                var index = openPosition + "[".Length;
                                var depth = 1;

                                // Counts the opening brackets that directly follow. For [[1, 2],
                                // [3, 4]], the first bracket gets depth 2 and becomes New T[][] {.
                                // Each inner bracket then gets depth 1 and becomes New T[] {.
                                for (; index < text.Length - 1 && text.Substring(index, "[".Length) == "["; index += "[".Length)
                                {
                                    depth++;
                                }

                                // The closing bracket is replaced before the opening one so
                                // closePosition stays valid; inserting the longer opening text
                                // first would shift it.
                                text = StringUtils.ReplaceCharAt(text, closePosition, "}");
                                text = StringUtils.ReplaceRange(text, openPosition, 1, $"New {_typeName}{_typeArguments}{CodeText.Repeat(depth, "[]")} {{");
                            }
                        }
                    }

                    // When no non-empty bracket pair found its closing match, value stays as it
                    // was and the later checks run.
                    if (converted)
                    {
                        value = text;

                        return true;
                    }
                }
            }
        }

        // default becomes Nothing for a nullable, and otherwise the literal from GetDefaultValue;
        // only a non-empty literal replaces the keyword.
        if (value == CSharpKeywords.Default)
        {
            string defaultValue;

            if (_isNullable)
            {
                defaultValue = VBKeywords.Nothing;
            }
            else
            {
                defaultValue = GetDefaultValue(Kind);
            }

            if (defaultValue.Length > 0)
            {
                value = defaultValue;

                return true;
            }
        }

        if (_isNumeric)
        {
            // A numeric target given a char literal takes the character's code through AscW.
            if (TryConvertCharLiteral(ref value))
            {
                return true;
            }

            // An integer literal above the bound in this check gets a UL suffix, e.g.
            // 18446744073709551615 becomes 18446744073709551615UL; smaller values are left
            // unchanged.
            if (Kind == PrimitiveType.UnsignedLong && NumericLiteral.IsInteger(value) && NumericLiteral.ToUnsignedLong(value) > 9223372036854775807UL)
            {
                value += "UL";

                return true;
            }
        }
        else if (Kind == PrimitiveType.Object && StringUtils.StartsWithOrdinal(value, "JsonConvert.DeserializeObject(") && !StringUtils.StartsWithOrdinal(value, "JsonConvert.DeserializeObject(Of "))
        {
            // A DeserializeObject call with no type argument, on an Object variable, gets one
            // inserted before its first parenthesis, e.g. JsonConvert.DeserializeObject(s) becomes
            // JsonConvert.DeserializeObject(Of System.Dynamic.ExpandoObject)(s).
            var openParenthesis = value.IndexOf('(');

            value = value.Insert(openParenthesis, "(Of System.Dynamic.ExpandoObject)");

            return true;
        }

        return false;
    }

    /// <summary>
    /// Maps a primitive kind to the VB literal for its zero value; unlisted kinds, including None
    /// and Object, take the fallback literal.
    /// </summary>
    private static string GetDefaultValue(PrimitiveType type)
    {
        switch (type)
        {
            case PrimitiveType.Boolean:
                return "False";
            case PrimitiveType.Char:
                return "Microsoft.VisualBasic.ControlChars.NullChar";
            case PrimitiveType.Int:
            case PrimitiveType.Long:
            case PrimitiveType.Short:
            case PrimitiveType.Byte:
            case PrimitiveType.SByte:
            case PrimitiveType.UnsignedInt:
            case PrimitiveType.UnsignedLong:
            case PrimitiveType.UnsignedShort:
                return "0";
            case PrimitiveType.Decimal:
                return "0D";
            case PrimitiveType.Double:
                return "0R";
            case PrimitiveType.Float:
                return "0F";
            case PrimitiveType.Date:
                return "System.DateTime.MinValue";
            default:
                return DefaultLiterals.Fallback;
        }
    }

    /// <summary>
    /// Converts each branch of a conditional through TryConvertValue, so nested conditionals are
    /// handled recursively. Operands that CodeParser excludes are left alone. Returns true when at
    /// least one branch changed.
    /// </summary>
    private bool TryConvertConditionalValue(ref string value)
    {
        if (CodeParser.TryParseTernary(value, out var whenTruePosition, out var whenTrue, out var whenFalsePosition, out var whenFalse))
        {
            // The false branch follows the true branch in the text, so it is spliced in first;
            // that keeps whenTruePosition pointing at the right place.
            var whenFalseConverted = false;

            if (!CodeParser.IsExcludedOperand(whenFalse))
            {
                var originalLength = whenFalse.Length;

                if (TryConvertValue(ref whenFalse))
                {
                    whenFalseConverted = true;
                    value = StringUtils.ReplaceRange(value, whenFalsePosition, originalLength, whenFalse);
                }
            }

            var whenTrueConverted = false;

            if (!CodeParser.IsExcludedOperand(whenTrue))
            {
                var originalLength = whenTrue.Length;

                if (TryConvertValue(ref whenTrue))
                {
                    whenTrueConverted = true;
                    value = StringUtils.ReplaceRange(value, whenTruePosition, originalLength, whenTrue);
                }
            }

            if (whenTrueConverted || whenFalseConverted)
            {
                return true;
            }
        }
        else if (StringUtils.StartsWithOrdinal(value, "If(") || StringUtils.StartsWithOrdinal(value, "IIf("))
        {
            var openParenthesis = value.IndexOf('(');
            var closeParenthesis = Brackets.FindClosingBracket(value, openParenthesis);

            // Only a value that is entirely one If or IIf call is handled; a call followed by more
            // text is left alone.
            if (closeParenthesis > -1 && closeParenthesis == value.Length - 1)
            {
                var arguments = Brackets.GetContents(value, openParenthesis, closeParenthesis);

                if (arguments.Length > 0)
                {
                    var parts = CodeText.SplitAtTopLevel(arguments, ',', false);

                    // Both arguments are tried. The argument list is then rebuilt with ', '
                    // between the parts, even when only one of them changed.
                    if (parts.Count == 2)
                    {
                        whenTrue = parts[0].Trim();
                        whenFalse = parts[1].Trim();

                        var whenTrueConverted = !CodeParser.IsExcludedOperand(whenTrue) && TryConvertValue(ref whenTrue);
                        var whenFalseConverted = !CodeParser.IsExcludedOperand(whenFalse) && TryConvertValue(ref whenFalse);

                        if (whenTrueConverted || whenFalseConverted)
                        {
                            value = StringUtils.ReplaceRange(value, openParenthesis + 1, closeParenthesis - openParenthesis - 1, whenTrue + ", " + whenFalse);

                            return true;
                        }
                    }
                    else if (parts.Count == 3)
                    {
                        // The condition is kept as written; only the two result arguments are
                        // converted.
                        var condition = parts[0].Trim();
                        whenTrue = parts[1].Trim();
                        whenFalse = parts[2].Trim();

                        var whenTrueConverted = !CodeParser.IsExcludedOperand(whenTrue) && TryConvertValue(ref whenTrue);
                        var whenFalseConverted = !CodeParser.IsExcludedOperand(whenFalse) && TryConvertValue(ref whenFalse);

                        if (whenTrueConverted || whenFalseConverted)
                        {
                            value = StringUtils.ReplaceRange(value, openParenthesis + 1, closeParenthesis - openParenthesis - 1, condition + ", " + whenTrue + ", " + whenFalse);

                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Converts the operand on the other side of an operator next to the span from start to end, as
    /// a value of this type. A following operator is tried first, and a preceding one only when
    /// none follows. start and end move only when text before the span changes length.
    /// </summary>
    public void ConvertAdjacentOperand(ref string text, ref int start, ref int end)
    {
        // A ')' just before the span stops all conversion.
        if (start > 0 && CodeText.PreviousNonWhitespaceChar(text, start - 1) == ')')
        {
            return;
        }

        if (end < text.Length)
        {
            var followingOperator = CodeParser.OperatorAfter(text, end, out _);

            if (followingOperator.Length > 0)
            {
                // operandStart points just past the operator. The operand is read from one
                // character earlier, then found again so that its position marks the trimmed text.
                var operandStart = StringUtils.IndexOfOrdinal(text, followingOperator, end) + followingOperator.Length;
                var operand = CodeParser.GetOperandAfter(text, operandStart - 1, OperandOptions.None).Trim();
                var originalLength = operand.Length;

                if (originalLength == 0)
                {
                    return;
                }

                var operandPosition = StringUtils.IndexOfOrdinal(text, operand, operandStart);

                if (TryConvertValue(ref operand))
                {
                    text = StringUtils.ReplaceRange(text, operandPosition, originalLength, operand);
                }

                // Returns whether or not the operand changed, so a preceding operator is never
                // also tried; edits after the span need no shift of start or end.
                return;
            }
        }

        if (start > 0)
        {
            // A span followed by '.' is left alone when looking backwards.
            if (end < text.Length && CodeText.NextNonWhitespaceChar(text, end) == '.')
            {
                return;
            }

            var precedingOperator = CodeParser.OperatorBefore(text, start);

            if (precedingOperator.Length > 0)
            {
                var operatorPosition = StringUtils.LastIndexOfOrdinal(text, precedingOperator, start - 1);
                var operand = CodeParser.GetOperandBefore(text, operatorPosition, OperandOptions.None).Trim();
                var originalLength = operand.Length;

                if (originalLength == 0)
                {
                    return;
                }

                var operandPosition = StringUtils.LastIndexOfOrdinal(text, operand, operatorPosition);

                if (TryConvertValue(ref operand))
                {
                    text = StringUtils.ReplaceRange(text, operandPosition, originalLength, operand);
                    // The edit lies before the span, so both ends shift by the change in length;
                    // e.g. an operand of 3 characters becoming 9 moves start and end forward by 6.
                    start += operand.Length - originalLength;
                    end += operand.Length - originalLength;
                }
            }
        }
    }

    /// <summary>
    /// Wraps a char literal x as AscW(x) so a numeric target gets its code; an empty value never
    /// counts as a literal.
    /// </summary>
    public static bool TryConvertCharLiteral(ref string value)
    {
        if (value.Length > 0 && CodeText.IsCharLiteral(value))
        {
            value = $"AscW({value})";

            return true;
        }

        return false;
    }
}
