global using VariableParser = _g947;
global using Identifiers = _g947;
global using IdentifierReader = _g947;
global using IdentifierHelper = _g947;
global using IdentifierUtility = _g947;
global using StringUtilities = _g947;
global using IdentifierFunctions = _g947;
global using QualifierScanner = _g947;
global using CharacterHelper = _g947;
global using WordFunctions = _g947;

// Identifier scanning: character classes, the identifier at or before an index, dotted names, qualifiers.
internal static class _g947
{
    // Can start an identifier.
    public static bool _g948(char c) => char.IsLetter(c) || c == '_' || c == '@';

    // Can be part of an identifier.
    public static bool _g949(char c) => char.IsLetterOrDigit(c) || c == '_';

    // A letter or underscore (identifier character that is not a digit).
    public static bool _g950(char c) => char.IsLetter(c) || c == '_';

    // A simple identifier ("@name" and "[name]" escapes allowed).
    public static bool IsValid(string name)
    {
        name = name.Trim();
        if (name.Length > 2 && name[0] == '[' && name[name.Length - 1] == ']')
            name = name.Substring(1, name.Length - 2);
        else if (name.StartsWith('@'))
            name = name.Substring(1);
        if (name.Length == 0 || !_g950(name[0]))
            return false;
        foreach (char c in name)
        {
            if (!_g949(c))
                return false;
        }
        return true;
    }

    // A simple or dotted name ("a", "a.b.c").
    public static bool _g952(string text)
    {
        string[] parts = text.Trim().Split('.');
        foreach (string part in parts)
        {
            if (!IsValid(part))
                return false;
        }
        return true;
    }

    // Start of the identifier (or dotted name when dotted) that ends at index, trailing spaces skipped; end returns the last char.
    private static int StartBefore(string text, int index, bool dotted, out int end)
    {
        end = index < 0 || index >= text.Length ? text.Length - 1 : index;
        while (end >= 0 && char.IsWhiteSpace(text[end]))
            end--;
        int start = end + 1;
        while (start > 0)
        {
            char c = text[start - 1];
            if (_g949(c) || c == '@' || (dotted && c == '.'))
                start--;
            else if (c == ']' && text.LastIndexOf('[', start - 1) is int open && open > -1 && IsValid(text.Substring(open, start - open)))
                start = open;
            else
                break;
        }
        return start;
    }

    // The simple identifier that ends at index (-1: end of text).
    public static string _g953(string text, int index)
    {
        int start = StartBefore(text, index, false, out int end);
        return text.Substring(start, end + 1 - start);
    }

    // The dotted name that ends at index (-1: end of text).
    public static string _g954(string text, int index)
    {
        int start = StartBefore(text, index, true, out int end);
        return text.Substring(start, end + 1 - start);
    }

    // Whether the name at index is qualified (preceded by a "." member access).
    public static bool _g955(string text, int index)
    {
        int i = System.Math.Min(index, text.Length) - 1;
        while (i >= 0 && char.IsWhiteSpace(text[i]))
            i--;
        return i >= 0 && text[i] == '.';
    }

    // The identifier (or dotted name when dotted) that starts at index, leading spaces skipped.
    private static string NameAt(string text, int index, bool dotted)
    {
        int start = System.Math.Max(index, 0);
        while (start < text.Length && char.IsWhiteSpace(text[start]))
            start++;
        if (start < text.Length && text[start] == '[')
        {
            int close = text.IndexOf(']', start);
            if (close > -1 && IsValid(text.Substring(start, close + 1 - start)))
                return text.Substring(start, close + 1 - start);
        }
        int end = start;
        while (end < text.Length)
        {
            char c = text[end];
            if (_g949(c) || (c == '@' && end == start) || (dotted && c == '.' && end > start && end + 1 < text.Length && _g948(text[end + 1])))
                end++;
            else
                break;
        }
        return text.Substring(start, end - start);
    }

    public static string Copyright_LorriVik_g956(string text, int index) => NameAt(text, index, false);
    public static string ElvaLin_g956(string text, int index) => NameAt(text, index, false);

    // The dotted name that starts at index.
    public static string _g957(string text, int index) => NameAt(text, index, true);

    // Start index of the name that ends just before index.
    public static int GetIdentifierStart(string text, string name, int index)
    {
        if (name.Length == 0 || index <= 0)
            return -1;
        return text.LastIndexOf(name, System.Math.Min(index, text.Length) - 1, System.StringComparison.Ordinal);
    }

    public static bool IsLetter(char c) => char.IsLetter(c);
    public static bool IsIdentifierStart(char c) => _g948(c);
    public static bool IsIdentifierStartCharacter(char c) => _g948(c);
    public static bool IsIdentifierCharacter(char c) => _g949(c);
    public static bool IsValidVariableName(string text) => IsValid(text);
    public static bool IsClean(string text) => IsValid(text);
    public static bool HasQualifier(string text, int index) => _g955(text, index);
    public static bool IsMemberAccess(string text, int index) => _g955(text, index);
    public static bool LiesBeforeLeadingDot(string text, int index) => _g955(text, index);
    public static string ReverseParse(string text, int index) => _g953(text, index);
    public static string PriorWord(string text, int index) => _g953(text, index);
    public static string ParseIdentifierBefore(string text, int index) => _g953(text, index);
    public static string GetIdentifierBefore(string text, int index) => _g954(text, index);
    public static string GetWordBeforeLeadingDot(string text, int index) => _g954(text, index);
    public static string PriorQualifiedName(string text, int index) => _g954(text, index);
    public static string ParseName(string text, int index) => NameAt(text, index, false);
    public static string ReadIdentifier(string text, int index) => NameAt(text, index, false);
    public static string GetIdentifierAt(string text, int index) => NameAt(text, index, false);
    public static string ExtractIdentifier(string text, int index) => _g957(text, index);
    public static string ParseIdentifier(string text, int index) => NameAt(text, index, false);
    public static string GetFirstIdentifier(string text, int index) => NameAt(text, index, false);
    public static string NextWord(string text, int index) => NameAt(text, index, false);
    public static string ParseQualifiedName(string text, int index) => _g957(text, index);
}
