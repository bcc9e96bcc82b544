global using _g2539 = InstantVBLogic.Utilities.SourceObjects.DeclaredTypeInfo;
global using ArgumentConverter = InstantVBLogic.Utilities.SourceObjects.DeclaredTypeInfo;
namespace InstantVBLogic.Utilities.SourceObjects;

using Core;

/// <summary>
/// Describes the declared type of a variable and adapts values assigned to it.
/// </summary>
internal sealed class DeclaredTypeInfo
{
    public bool _g2547(ref string value) => TryConvertValue(ref value);
    public bool TryConvert(ref string value) => TryConvertValue(ref value);
    public bool Convert(ref string value) => TryConvertValue(ref value);
    public static bool Copyright_LorriVik_g2551(ref string value) => TryConvertCharLiteral(ref value);

    private readonly string _typeName;
    private readonly string _arraySuffix;
    private readonly string _typeArguments;
    private readonly bool _isNumeric;
    private readonly bool _isListType;
    private readonly bool _isDictionaryType;
    private readonly bool _isEnumerable;
    private readonly bool _isSpan;
    private readonly int _arrayRank;
    private readonly bool _isNullable;

    public KnownType Kind { get; }

    public DeclaredTypeInfo(string typeName, string typeArguments, string arraySuffix)
    {
        _typeName = typeName;
        _typeArguments = typeArguments;
        _arraySuffix = arraySuffix;

        if (_arraySuffix.Length > 0 || _typeArguments.Length > 0 || _typeName.EndsWith(')'))
        {
            Kind = KnownType.None;
        }
        else
        {
            Kind = TypeHelper.GetKnownType(_typeName);
        }

        if (_arraySuffix.Length == 0 && Kind == KnownType.None && _typeArguments.Length > 0)
        {
            _isNullable = TypeHelper.IsNullable(_typeName);
        }

        if (_isNullable)
        {
            var underlyingType = GenericsHelper.GetFirstGenericArgument(_typeArguments);

            Kind = TypeHelper.GetKnownType(underlyingType);

            if (Kind != KnownType.None)
            {
                _typeName = underlyingType;
                _typeArguments = "";
            }
        }

        if (_arraySuffix.Length > 0)
        {
            _arrayRank = CodeText.CountChar(_arraySuffix, '(');
        }
        else if (Kind == KnownType.None)
        {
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
        else if (TypeHelper.IsNumeric(Kind))
        {
            _isNumeric = true;
        }
    }

    public bool TryConvertValue(ref string value)
    {
        if (TryConvertConditionalValue(ref value))
        {
            return true;
        }

        if (value == VBKeywords.New + "()")
        {
            value = $"{VBKeywords.New} {_typeName}{_typeArguments}{_arraySuffix}()";

            return true;
        }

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
                var elementType = GenericsHelper.GetFirstGenericArgument(_typeArguments);

                value = $"New {elementType}[] {{ {Brackets.GetContents(value, 0)} }}";

                return true;
            }
            else if (_arraySuffix.Length > 0)
            {
                if (_arrayRank == 1)
                {
                    value = CodeText.ReplaceWordOutsideLiterals(value, "[", "{", true, true);
                    value = CodeText.ReplaceWordOutsideLiterals(value, "]", "}", true, true);

                    return true;
                }

                if (_arrayRank > 1)
                {
                    if (value == "[]")
                    {
                        value = "{}";

                        return true;
                    }

                    var converted = false;
                    var text = value;
                    var openPosition = -1;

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

                                for (; index < text.Length - 1 && text.Substring(index, "[".Length) == "["; index += "[".Length)
                                {
                                    depth++;
                                }

                                text = StringUtils.ReplaceCharAt(text, closePosition, "}");
                                text = StringUtils.ReplaceRange(text, openPosition, 1, $"New {_typeName}{_typeArguments}{CodeText.Repeat(depth, "[]")} {{");
                            }
                        }
                    }

                    if (converted)
                    {
                        value = text;

                        return true;
                    }
                }
            }
        }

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
            if (TryConvertCharLiteral(ref value))
            {
                return true;
            }

            if (Kind == KnownType.UnsignedLong && NumericLiteral.IsInteger(value) && NumericLiteral.ToUnsignedLong(value) > 9223372036854775807UL)
            {
                value += "UL";

                return true;
            }
        }
        else if (Kind == KnownType.Object && StringUtils.StartsWithOrdinal(value, "JsonConvert.DeserializeObject(") && !StringUtils.StartsWithOrdinal(value, "JsonConvert.DeserializeObject(Of "))
        {
            var openParenthesis = value.IndexOf('(');

            value = value.Insert(openParenthesis, "(Of System.Dynamic.ExpandoObject)");

            return true;
        }

        return false;
    }

    private static string GetDefaultValue(KnownType type)
    {
        switch (type)
        {
            case KnownType.Boolean:
                return "False";
            case KnownType.Char:
                return "Microsoft.VisualBasic.ControlChars.NullChar";
            case KnownType.Int:
            case KnownType.Long:
            case KnownType.Short:
            case KnownType.Byte:
            case KnownType.SByte:
            case KnownType.UnsignedInt:
            case KnownType.UnsignedLong:
            case KnownType.UnsignedShort:
                return "0";
            case KnownType.Decimal:
                return "0D";
            case KnownType.Double:
                return "0R";
            case KnownType.Float:
                return "0F";
            case KnownType.Date:
                return "System.DateTime.MinValue";
            default:
                return DefaultLiterals.Fallback;
        }
    }

    private bool TryConvertConditionalValue(ref string value)
    {
        if (CodeParser.TryParseTernary(value, out var whenTruePosition, out var whenTrue, out var whenFalsePosition, out var whenFalse))
        {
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

            if (closeParenthesis > -1 && closeParenthesis == value.Length - 1)
            {
                var arguments = Brackets.GetContents(value, openParenthesis, closeParenthesis);

                if (arguments.Length > 0)
                {
                    var parts = CodeText.SplitAtTopLevel(arguments, ',', false);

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

    public void ConvertAdjacentOperand(ref string text, ref int start, ref int end)
    {
        if (start > 0 && CodeText.PreviousNonWhitespaceChar(text, start - 1) == ')')
        {
            return;
        }

        if (end < text.Length)
        {
            var followingOperator = CodeParser.OperatorAfter(text, end, out _);

            if (followingOperator.Length > 0)
            {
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

                return;
            }
        }

        if (start > 0)
        {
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
                    start += operand.Length - originalLength;
                    end += operand.Length - originalLength;
                }
            }
        }
    }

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
