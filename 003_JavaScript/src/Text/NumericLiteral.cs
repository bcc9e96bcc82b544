using System.Globalization;
using System.Text;

// Numeric literals and simple numeric expressions: n - 1 / n + 1, parsing, integer and char-code tests.
internal static class NumericLiteral
{
    // An integer literal ("12", "-3", "5L", "10u").
    public static bool IsInteger(string expression)
    {
        string text = expression.Trim();
        return KnownNames.IsNumericLiteral(text) && text.IndexOf('.') == -1 && text.IndexOfAny(new[] { 'e', 'E', 'f', 'F', 'm', 'M', 'x', 'X', 'h', 'H' }) == -1 &&
            !text.EndsWith('d') && !text.EndsWith('D') && !text.EndsWith('R');
    }

    // A hexadecimal, binary or octal literal ("0x41", "&H41").
    public static bool IsHexBinaryOrOctalLiteral(string expression)
    {
        string text = expression.Trim();
        return text.Length > 2 && (text[0] == '0' || text[0] == '&') && "xXbBhHoO".IndexOf(text[1]) > -1 && KnownNames.IsNumericLiteral(text);
    }

    // Arithmetic with an integer literal operand ("c + 1", "x - 32").
    public static bool IsIntegerArithmetic(string expression)
    {
        string text = expression.Trim();
        foreach (char op in new[] { '+', '-', '*', '/', '%' })
        {
            int index = text.LastIndexOf(op);
            if (index > 0 && Brackets.GetDepth(text, index) == 0 && (IsInteger(text.Substring(index + 1)) || IsInteger(text.Substring(0, index))))
                return true;
        }
        return false;
    }

    // The result of an integral conversion ("CInt(x)", "(int)x", "Convert.ToInt32(x)").
    public static bool IsIntegralConversion(string expression)
    {
        string text = expression.Trim();
        foreach (string prefix in new[] { "CInt(", "CShort(", "CUShort(", "CLng(", "CULng(", "CUInt(", "CByte(", "CSByte(", "Convert.ToInt", "Convert.ToUInt",
            "(int)", "(short)", "(ushort)", "(long)", "(ulong)", "(uint)", "(byte)", "(sbyte)" })
        {
            if (text.StartsWith(prefix, System.StringComparison.Ordinal))
                return true;
        }
        return false;
    }

    // Parses a number ("12", "-3", "5L"); throws when the text is not one.
    public static int ParseInt(string text) => int.Parse(Digits(text), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
    public static long ParseLong(string text) => long.Parse(Digits(text), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);

    public static ulong ToUnsignedLong(string value)
    {
        return ulong.TryParse(Digits(value), NumberStyles.None, CultureInfo.InvariantCulture, out ulong result) ? result : 0UL;
    }

    // The literal without blanks, digit separators and type suffix.
    private static string Digits(string text)
    {
        string trimmed = text.Trim().Replace("_", "");
        int end = trimmed.Length;
        while (end > 0 && char.IsLetter(trimmed[end - 1]))
            end--;
        return trimmed.Substring(0, end);
    }

    // Whether the text is an integer literal that fits Int or Long.
    public static bool TryParseByTypeCode(string text, out TypeCode type)
    {
        type = TypeCode.Int;
        if (!IsInteger(text) || IsHexBinaryOrOctalLiteral(text))
            return false;
        if (int.TryParse(Digits(text), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out _))
            return true;
        type = TypeCode.Long;
        return long.TryParse(Digits(text), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out _);
    }

    // "n - 1" for an expression: computed for integer literals, "x + 1" gives "x".
    public static string SubtractOne(string expression)
    {
        string text = expression.Trim();
        if (IsInteger(text) && !IsHexBinaryOrOctalLiteral(text) && long.TryParse(Digits(text), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out long value))
            return (value - 1).ToString(CultureInfo.InvariantCulture);
        if (text.EndsWith("+ 1", System.StringComparison.Ordinal) && Brackets.GetDepth(text, text.Length - 3) == 0)
            return text.Substring(0, text.Length - 3).TrimEnd();
        return text + " - 1";
    }

    // "n + 1" for an expression: computed for integer literals, "x - 1" gives "x".
    public static string AddOne(string expression)
    {
        string text = expression.Trim();
        if (IsInteger(text) && !IsHexBinaryOrOctalLiteral(text) && long.TryParse(Digits(text), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out long value))
            return (value + 1).ToString(CultureInfo.InvariantCulture);
        if (text.EndsWith("- 1", System.StringComparison.Ordinal) && Brackets.GetDepth(text, text.Length - 3) == 0)
            return text.Substring(0, text.Length - 3).TrimEnd();
        return text + " + 1";
    }

    // Length of the "&H..." constant at the start of the text (prefix included).
    public static int HexConstantLength(string text)
    {
        if (!text.StartsWith("&H", System.StringComparison.OrdinalIgnoreCase))
            return 0;
        int end = 2;
        while (end < text.Length && System.Uri.IsHexDigit(text[end]))
            end++;
        return end;
    }

    // The smallest integral type that holds the "&H..." constant.
    public static PrimitiveType HexIntegerType(string constant, out bool isInvalid)
    {
        isInvalid = !ulong.TryParse(constant.Substring(System.Math.Min(2, constant.Length)), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out ulong value);
        if (isInvalid || value <= int.MaxValue)
            return PrimitiveType.Int;
        if (value <= uint.MaxValue)
            return PrimitiveType.UnsignedInt;
        return value <= long.MaxValue ? PrimitiveType.Long : PrimitiveType.UnsignedLong;
    }

    // C# numeric type suffixes in VB form: 10u -> 10UI, 10ul -> 10UL, 10l -> 10L, 1.5m -> 1.5D, 1.5d -> 1.5R, 1.5f -> 1.5F;
    // on hex and binary constants (&HFFu -> &HFFUI) only u and l are suffixes.
    public static void ProcessLiterals(ref string code)
    {
        var result = new StringBuilder();
        for (int index = 0; index < code.Length; index++)
        {
            int literalEnd = Brackets.LiteralEnd(code, index);
            bool startsNumber = char.IsDigit(code[index]) && (index == 0 || !IdentifierHelper.IsIdentifierCharacter(code[index - 1]) && code[index - 1] != '.' && code[index - 1] != '&');
            bool startsHex = code[index] == '&' && index + 2 < code.Length && (code[index + 1] == 'H' || code[index + 1] == 'B') && System.Uri.IsHexDigit(code[index + 2]) && (index == 0 || !IdentifierHelper.IsIdentifierCharacter(code[index - 1]));
            if (literalEnd > index || !startsNumber && !startsHex)
            {
                result.Append(code, index, literalEnd + 1 - index);
                index = literalEnd;
                continue;
            }
            int end = startsHex ? index + 2 : index;
            while (end < code.Length && (char.IsLetterOrDigit(code[end]) || code[end] == '_' || (code[end] == '.' && end + 1 < code.Length && char.IsDigit(code[end + 1]))))
                end++;
            string token = code.Substring(index, end - index);
            result.Append(token.StartsWith("0x", System.StringComparison.OrdinalIgnoreCase) || token.StartsWith("0b", System.StringComparison.OrdinalIgnoreCase) ? token : WithVBSuffix(token));
            index = end - 1;
        }
        code = result.ToString();
    }

    private static string WithVBSuffix(string token)
    {
        int digitsEnd = token.Length;
        while (digitsEnd > 0 && char.IsLetter(token[digitsEnd - 1]) && (!token.StartsWith('&') || "uUlL".IndexOf(token[digitsEnd - 1]) > -1))
            digitsEnd--;
        string number = token.Substring(0, digitsEnd);
        switch (token.Substring(digitsEnd))
        {
            case "u": case "U":
                return number + "UI";
            case "ul": case "uL": case "Ul": case "UL": case "lu": case "lU": case "Lu": case "LU":
                return number + "UL";
            case "l":
                return number + "L";
            case "m": case "M":
                return number + "D";
            case "d":
                return number + "R";
            case "f":
                return number + "F";
            default:
                return token;
        }
    }
}
