internal enum BracketKind
{
    Round,
    Curly,
    Square,
    Angle
}

// Bracket matching over code text; string and char literals are skipped.
internal static class Brackets
{
    private const string openers = "({[<";
    private const string closers = ")}]>";

    // If a string or char literal starts at index, the index of its last character; otherwise index.
    // Handles C# regular/verbatim/interpolated strings, VB strings ("" escapes) and C# char literals.
    public static int LiteralEnd(string text, int index)
    {
        char c = text[index];
        int quote = index;
        bool verbatim = false;
        while (quote < text.Length && (text[quote] == '@' || text[quote] == '$') && quote - index < 2)
        {
            verbatim |= text[quote] == '@';
            quote++;
        }
        if (quote < text.Length && text[quote] == '"' && (quote == index || c == '@' || c == '$'))
        {
            for (int i = quote + 1; i < text.Length; i++)
            {
                if (text[i] == '\\' && !verbatim && !EndsVBString(text, i + 1))
                    i++;
                else if (text[i] == '"')
                {
                    if (i + 1 < text.Length && text[i + 1] == '"')
                        i++;
                    else
                        return i;
                }
            }
            return text.Length - 1;
        }
        if (c == '\'' && index + 2 < text.Length)
        {
            if (text[index + 1] != '\\' && text[index + 2] == '\'')
                return index + 2;
            if (text[index + 1] == '\\')
            {
                int close = text.IndexOf('\'', index + 3);
                if (close > -1 && close - index <= 11)
                    return close;
            }
        }
        return index;
    }

    // A backslash before a quote that is followed by "&" or by an even number of other quotes closes a VB string
    // ("C:\" & x, F("\", G("a")), "\"c): C# text would need one more quote to close the string.
    internal static bool EndsVBString(string text, int quote)
    {
        if (quote >= text.Length || text[quote] != '"')
            return false;
        int next = quote + 1;
        while (next < text.Length && text[next] == ' ')
            next++;
        int quotes = 0;
        for (int i = quote + 1; i < text.Length; i++)
            if (text[i] == '"' && text[i - 1] != '\\')
                quotes++;
        return quotes % 2 == 0 || text[next] == '&';
    }

    // For each character, whether it lies inside a string or char literal.
    public static bool[] LiteralMask(string text)
    {
        var mask = new bool[text.Length];
        for (int index = 0; index < text.Length; index++)
        {
            int end = LiteralEnd(text, index);
            for (int i = index; i <= end && end > index; i++)
                mask[i] = true;
            index = end;
        }
        return mask;
    }

    private static char OpenerOf(BracketKind kind) => openers[(int)kind];

    // Raw text between the bracket at open and its match (or the given close).
    public static string GetRawContents(string text, int open) => GetRawContents(text, open, FindClosingBracket(text, open));

    public static string GetRawContents(string text, int open, int close)
    {
        if (open < 0 || close <= open || close > text.Length)
            return "";
        return text.Substring(open + 1, close - open - 1);
    }

    // Trimmed text between the bracket at open and its match (or the given close).
    public static string GetContents(string text, int open) => GetRawContents(text, open).Trim();
    public static string GetContents(string text, int open, int close) => GetRawContents(text, open, close).Trim();

    // The unclosed opening bracket of the given kind that encloses index; -1 if none.
    public static int FindEnclosingBracket(string text, int index, BracketKind kind)
    {
        char opener = OpenerOf(kind);
        char closer = closers[(int)kind];
        bool[] mask = LiteralMask(text);
        int depth = 0;
        for (int i = System.Math.Min(index, text.Length) - 1; i >= 0; i--)
        {
            if (mask[i])
                continue;
            if (text[i] == closer)
                depth++;
            else if (text[i] == opener)
            {
                if (depth == 0)
                    return i;
                depth--;
            }
        }
        return -1;
    }

    // The bracket that closes the one at open; -1 if there is none.
    public static int FindClosingBracket(string text, int open)
    {
        if (open < 0 || open >= text.Length || openers.IndexOf(text[open]) < 0)
            return -1;
        char opener = text[open];
        char closer = closers[openers.IndexOf(opener)];
        int depth = 0;
        for (int i = open; i < text.Length; i++)
        {
            int end = LiteralEnd(text, i);
            if (end > i)
            {
                i = end;
                continue;
            }
            if (text[i] == opener)
                depth++;
            else if (text[i] == closer && --depth == 0)
                return i;
        }
        return -1;
    }

    // The bracket that opens the one closing at close; -1 if there is none.
    public static int FindOpeningBracket(string text, int close)
    {
        if (close < 0 || close >= text.Length || closers.IndexOf(text[close]) < 0)
            return -1;
        char closer = text[close];
        char opener = openers[closers.IndexOf(closer)];
        bool[] mask = LiteralMask(text);
        int depth = 0;
        for (int i = close; i >= 0; i--)
        {
            if (mask[i])
                continue;
            if (text[i] == closer)
                depth++;
            else if (text[i] == opener && --depth == 0)
                return i;
        }
        return -1;
    }

    // Start of the trailing array-rank groups ("[]", "[,][]") that end at lastIndex; -1 if unmatched.
    public static int FindArrayBracketsStart(string text, int lastIndex)
    {
        int start = -1;
        int close = lastIndex;
        while (close >= 0 && close < text.Length && text[close] == ']')
        {
            int open = FindOpeningBracket(text, close);
            if (open == -1)
                break;
            start = open;
            close = open - 1;
            while (close >= 0 && text[close] == ' ')
                close--;
        }
        return start;
    }

    // Whether index lies inside a bracket pair of the given kind.
    public static bool IsEnclosed(string text, int index, BracketKind kind) => FindEnclosingBracket(text, index, kind) > -1;

    // Bracket nesting depth at index (all bracket kinds except angle brackets).
    public static int GetDepth(string text, int index)
    {
        int depth = 0;
        for (int i = 0; i < index && i < text.Length; i++)
        {
            int end = LiteralEnd(text, i);
            if (end > i)
            {
                i = end;
                continue;
            }
            if (text[i] == '(' || text[i] == '[' || text[i] == '{')
                depth++;
            else if ((text[i] == ')' || text[i] == ']' || text[i] == '}') && depth > 0)
                depth--;
        }
        return depth;
    }

    // Whether the two positions are in the same bracket group (same level, no bracket closed in between).
    public static bool AreInSameGroup(string text, int first, int second)
    {
        int from = System.Math.Min(first, second);
        int to = System.Math.Min(System.Math.Max(first, second), text.Length);
        int depth = 0;
        for (int i = System.Math.Max(from, 0); i < to; i++)
        {
            int end = LiteralEnd(text, i);
            if (end > i)
            {
                i = end;
                continue;
            }
            if (text[i] == '(' || text[i] == '[' || text[i] == '{')
                depth++;
            else if ((text[i] == ')' || text[i] == ']' || text[i] == '}') && --depth < 0)
                return false;
        }
        return depth == 0;
    }

    // The "]" that ends the adjacent bracket groups ("[2]", "[2][]", "[,][]") starting at the first "[" at or after index; -1 if none.
    public static int FindArrayBracketsEnd(string text, int index)
    {
        if (index < 0 || index >= text.Length)
            return -1;
        int close = FindClosingBracket(text, text.IndexOf('[', index));
        while (close > -1 && close + 1 < text.Length && text[close + 1] == '[' && FindClosingBracket(text, close + 1) is int next && next > -1)
            close = next;
        return close;
    }

    // If the ">" at index closes a generic type argument list, the index of its "<"; otherwise -1.
    public static int FindGenericOpeningBracket(string text, int index)
    {
        int open = FindOpeningBracket(text, index);
        if (open < 1 || !IdentifierHelper.IsIdentifierCharacter(text[open - 1]))
            return -1;
        for (int i = open + 1; i < index; i++)
        {
            char c = text[i];
            if (!IdentifierHelper.IsIdentifierCharacter(c) && c != '.' && c != ',' && c != ' ' && c != '<' && c != '>' && c != '[' && c != ']' && c != '?')
                return -1;
        }
        return open;
    }

    // Closes up to dimensionCount consecutive "[...]" groups starting at open; groupCount tells how many.
    public static int FindClosingArrayBracket(string text, int open, int dimensionCount, out int groupCount)
    {
        groupCount = 0;
        int last = -1;
        int index = open;
        while (groupCount < dimensionCount && index < text.Length && index > -1 && text[index] == '[')
        {
            int close = FindClosingBracket(text, index);
            if (close == -1)
                break;
            groupCount++;
            last = close;
            index = close + 1;
            while (index < text.Length && text[index] == ' ')
                index++;
        }
        return last;
    }

    // First non-whitespace character after index; -1 if none.
    public static int IndexOfFirstNonWhitespaceChar(string text, int index)
    {
        for (int i = index + 1; i < text.Length; i++)
        {
            if (!char.IsWhiteSpace(text[i]))
                return i;
        }
        return -1;
    }
}
