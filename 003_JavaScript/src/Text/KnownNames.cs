using System;
using System.Collections.Generic;

// Name sets: dictionary-like collection types, System.Object members; numeric-literal test.
internal static class KnownNames
{
    // Types whose elements are key/value pairs.
    public static readonly HashSet<string> DictionaryTypes = new HashSet<string>(StringComparer.Ordinal)
    {
        "Dictionary", "IDictionary", "SortedDictionary", "SortedList", "ConcurrentDictionary",
        "IReadOnlyDictionary", "ReadOnlyDictionary", "ImmutableDictionary", "ImmutableSortedDictionary"
    };

    // Members every type inherits from System.Object.
    public static readonly HashSet<string> ObjectMembers = new HashSet<string>(StringComparer.Ordinal)
    {
        "Equals", "GetHashCode", "GetType", "ToString", "ReferenceEquals", "MemberwiseClone", "Finalize"
    };

    public static bool IsObjectMember(string methodName) => ObjectMembers.Contains(methodName);

    // A numeric literal: optional sign, decimal/hex/binary digits, fraction, exponent and C# or VB type suffix.
    public static bool IsNumericLiteral(string text)
    {
        string literal = text.Trim();
        if (literal.StartsWith('-') || literal.StartsWith('+'))
            literal = literal.Substring(1).TrimStart();
        if (literal.Length == 0)
            return false;
        string prefix = literal.Length > 2 ? literal.Substring(0, 2).ToUpperInvariant() : "";
        if (prefix == "0X" || prefix == "&H" || prefix == "0B" || prefix == "&B" || prefix == "&O")
        {
            int digits = 2;
            while (digits < literal.Length && (Uri.IsHexDigit(literal[digits]) || literal[digits] == '_'))
                digits++;
            return digits > 2 && IsSuffix(literal.Substring(digits));
        }
        int index = 0;
        bool hasDigit = false;
        while (index < literal.Length && (char.IsDigit(literal[index]) || literal[index] == '_'))
            hasDigit |= char.IsDigit(literal[index++]);
        if (index < literal.Length && literal[index] == '.' && index + 1 < literal.Length && char.IsDigit(literal[index + 1]))
        {
            index++;
            while (index < literal.Length && (char.IsDigit(literal[index]) || literal[index] == '_'))
                hasDigit |= char.IsDigit(literal[index++]);
        }
        if (hasDigit && index < literal.Length && (literal[index] == 'e' || literal[index] == 'E'))
        {
            int exponent = index + 1;
            if (exponent < literal.Length && (literal[exponent] == '+' || literal[exponent] == '-'))
                exponent++;
            if (exponent < literal.Length && char.IsDigit(literal[exponent]))
            {
                index = exponent;
                while (index < literal.Length && char.IsDigit(literal[index]))
                    index++;
            }
        }
        return hasDigit && IsSuffix(literal.Substring(index));
    }

    private static bool IsSuffix(string suffix)
    {
        switch (suffix.ToUpperInvariant())
        {
            case "": case "U": case "L": case "UL": case "LU": case "F": case "D": case "M": case "R":
            case "S": case "US": case "I": case "UI": case "@": case "!": case "#": case "%": case "&":
                return true;
            default:
                return false;
        }
    }
}
