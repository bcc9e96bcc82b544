// Identifier scanning: character classes, the identifier at or before an index, dotted names, qualifiers.
internal static class IdentifierHelper
{
    // Can start an identifier.
    public static bool IsIdentifierStartCharacter(char c) => char.IsLetter(c) || c == '_' || c == '@';

    // Can be part of an identifier.
    public static bool IsIdentifierCharacter(char c) => char.IsLetterOrDigit(c) || c == '_';

    // A letter or underscore (identifier character that is not a digit).
    public static bool IsLetterOrUnderscore(char c) => char.IsLetter(c) || c == '_';

    // A simple identifier ("@name" and "[name]" escapes allowed).
    public static bool IsValidIdentifier(string name)
    {
        name = name.Trim();
        if (name.Length > 2 && name[0] == '[' && name[name.Length - 1] == ']')
            name = name.Substring(1, name.Length - 2);
        else if (name.StartsWith('@'))
            name = name.Substring(1);
        if (name.Length == 0 || !IsLetterOrUnderscore(name[0]))
            return false;
        foreach (char c in name)
        {
            if (!IsIdentifierCharacter(c))
                return false;
        }
        return true;
    }

    // A simple or dotted name ("a", "a.b.c").
    public static bool IsValidQualifiedName(string text)
    {
        string[] parts = text.Trim().Split('.');
        foreach (string part in parts)
        {
            if (!IsValidIdentifier(part))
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
            if (IsIdentifierCharacter(c) || c == '@' || (dotted && c == '.'))
                start--;
            else if (c == ']' && text.LastIndexOf('[', start - 1) is int open && open > -1 && IsValidIdentifier(text.Substring(open, start - open)))
                start = open;
            else
                break;
        }
        return start;
    }

    // The simple identifier that ends at index (-1: end of text).
    public static string ParseIdentifierBefore(string text, int index)
    {
        int start = StartBefore(text, index, false, out int end);
        return text.Substring(start, end + 1 - start);
    }

    // The dotted name that ends at index (-1: end of text).
    public static string ParseQualifiedNameBefore(string text, int index)
    {
        int start = StartBefore(text, index, true, out int end);
        return text.Substring(start, end + 1 - start);
    }

    // Whether the name at index is qualified (preceded by a "." member access).
    public static bool HasQualifier(string text, int index)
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
            if (close > -1 && IsValidIdentifier(text.Substring(start, close + 1 - start)))
                return text.Substring(start, close + 1 - start);
        }
        int end = start;
        while (end < text.Length)
        {
            char c = text[end];
            if (IsIdentifierCharacter(c) || (c == '@' && end == start) || (dotted && c == '.' && end > start && end + 1 < text.Length && IsIdentifierStartCharacter(text[end + 1])))
                end++;
            else
                break;
        }
        return text.Substring(start, end - start);
    }

    public static string ParseIdentifierAt(string text, int index) => NameAt(text, index, false);

    // The dotted name that starts at index.
    public static string ParseQualifiedNameAt(string text, int index) => NameAt(text, index, true);

    // Start index of the name that ends just before index.
    public static int GetIdentifierStart(string text, string name, int index)
    {
        if (name.Length == 0 || index <= 0)
            return -1;
        return text.LastIndexOf(name, System.Math.Min(index, text.Length) - 1, System.StringComparison.Ordinal);
    }
}
