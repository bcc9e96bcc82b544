using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

// Code-aware text helpers: searches and replacements skip string literals ("..", @"..", $"..",
// VB "" escapes), char literals ('x', '\n') and comments (//, /* */, and a VB ' comment).
internal static class CodeText
{
    // The indentation of the line being converted (set by the line converter).
    internal static string CurrentIndent { get; set; } = "";

    // Leading whitespace of a line.
    internal static string GetLeadingWhitespace(string line)
    {
        int length = 0;
        while (length < line.Length && char.IsWhiteSpace(line[length]))
            length++;
        return line.Substring(0, length);
    }

    internal static List<string> SplitLines(string text) => new List<string>(text.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None));

    // Does text (from index, optionally after whitespace) start with value?
    internal static bool StartsWithAtIndex(string text, int index, string value, bool skipWhitespace = false, bool caseSensitive = true)
    {
        if (skipWhitespace)
            index = SkipWhitespace(text, index, 1);
        return index >= 0 && index + value.Length <= text.Length && string.Compare(text, index, value, 0, value.Length, Comparison(caseSensitive)) == 0;
    }

    internal static bool StartsWithAtIndex(string text, int index, char value, bool skipWhitespace) => StartsWithAtIndex(text, index, value.ToString(), skipWhitespace);

    // Does the text ending at endIndex (optionally after whitespace, going back) end with value?
    internal static bool EndsWithAtIndex(string text, int endIndex, string value, bool skipWhitespace, bool caseSensitive)
    {
        if (skipWhitespace)
            endIndex = SkipWhitespace(text, Math.Min(endIndex, text.Length - 1), -1);
        return StartsWithAtIndex(text, endIndex - value.Length + 1, value, false, caseSensitive);
    }

    internal static bool EndsWithAtIndex(string text, int endIndex, char value, bool skipWhitespace) => EndsWithAtIndex(text, endIndex, value.ToString(), skipWhitespace, true);

    // Does the quote at the start of text open a literal that begins with an escaped quote ("""...)?
    internal static bool StartsWithEscapedQuote(string text) => text.StartsWith("\"\"\"", StringComparison.Ordinal);

    // Is the (trimmed) text one plain string literal?
    internal static bool IsStringLiteral(string text)
    {
        text = text.Trim();
        return text.Length > 1 && "\"@$".IndexOf(text[0]) > -1 && text[^1] == '"' && LiteralEnd(text, 0) == text.Length - 1;
    }

    // The declaration starting at lines[index], joined with its continuation lines until its parentheses close.
    internal static string JoinDeclarationLines(List<string> lines, int index)
    {
        string declaration = lines[index];
        while (OpenParentheses(declaration) > 0 && ++index < lines.Count)
            declaration += " " + lines[index].Trim();
        return declaration;
    }

    // Is the character at index escaped by an odd number of backslashes?
    internal static bool IsEscaped(string text, int index)
    {
        int backslashes = 0;
        while (index - backslashes - 1 >= 0 && text[index - backslashes - 1] == '\\')
            backslashes++;
        return backslashes % 2 == 1;
    }

    // Index of the closing quote of the string literal opened at quoteIndex, or -1.
    internal static int ClosingQuoteIndex(string text, int quoteIndex)
    {
        int end = quoteIndex >= 0 && quoteIndex < text.Length ? LiteralEnd(text, quoteIndex) : -1;
        return end > quoteIndex && text[end] == '"' ? end : -1;
    }

    // Plain replace (also inside literals).
    internal static string ReplaceText(string text, string find, string replacement, bool replaceAll, bool caseSensitive) => ReplaceMatches(text, find, replacement, replaceAll, caseSensitive, false, false);

    // Replace (first or all) whole-word occurrences outside literals and comments.
    internal static string ReplaceWordOutsideLiterals(string text, string word, string replacement, bool replaceAll = false, bool caseSensitive = true) => ReplaceMatches(text, word, replacement, replaceAll, caseSensitive, true);

    // Split on separator outside brackets, type argument lists, literals and comments (optionally treating any <> as brackets).
    internal static List<string> SplitAtTopLevel(string text, char separator, bool angleBrackets = false)
    {
        List<string> parts = new List<string>();
        int depth = 0;
        int partStart = 0;
        for (int i = 0; i < text.Length; i++)
        {
            int end = LiteralEnd(text, i);
            if (end > -1)
                i = end;
            else if (text[i] == separator && depth == 0)
            {
                parts.Add(text.Substring(partStart, i - partStart));
                partStart = i + 1;
            }
            else if ("([{".IndexOf(text[i]) > -1 || (angleBrackets && text[i] == '<'))
                depth++;
            else if (")]}".IndexOf(text[i]) > -1 || (angleBrackets && text[i] == '>'))
                depth--;
            else if (text[i] == '<' && Brackets.FindGenericOpeningBracket(text, Brackets.FindClosingBracket(text, i)) == i)
                i = Brackets.FindClosingBracket(text, i);
        }
        parts.Add(text.Substring(partStart));
        return parts;
    }

    internal static int IndexOfOutsideLiterals(string text, string value, int start, bool caseSensitive = true) => Search(text, value, start, caseSensitive, false);

    internal static int IndexOfOutsideLiterals(string text, char value, int start) => Search(text, value.ToString(), start, true, false);

    internal static int IndexOfWordOutsideLiterals(string text, string word, int start = 0, bool caseSensitive = true) => Search(text, word, start, caseSensitive, true);

    // Collapse runs of spaces outside literals and comments (the indentation is kept).
    internal static void RemoveDoubleSpaces(ref string line)
    {
        string indent = GetLeadingWhitespace(line);
        StringBuilder result = new StringBuilder(indent);
        for (int i = indent.Length; i < line.Length; i++)
        {
            int end = LiteralEnd(line, i);
            if (end > -1)
            {
                result.Append(line, i, end - i + 1);
                i = end;
            }
            else if (line[i] != ' ' || line[i - 1] != ' ')
                result.Append(line[i]);
        }
        line = result.ToString();
    }

    // Last occurrence lying within text[0..start] (start -1: the whole text), outside literals and comments.
    internal static int LastIndexOfOutsideLiterals(string text, string value, int start, bool caseSensitive) => SearchLast(text, value, start, caseSensitive, false);

    internal static int LastIndexOfOutsideLiterals(string text, char value, int start) => SearchLast(text, value.ToString(), start, true, false);

    internal static int LastIndexOfWordOutsideLiterals(string text, string word, int start, bool caseSensitive) => SearchLast(text, word, start, caseSensitive, true);

    internal static int CountOccurrences(string text, string value)
    {
        int count = 0;
        for (int index = text.IndexOf(value, StringComparison.Ordinal); value.Length > 0 && index > -1; index = text.IndexOf(value, index + value.Length, StringComparison.Ordinal))
            count++;
        return count;
    }

    internal static int CountChar(string text, char value) => text.Count(c => c == value);

    // The first non-whitespace character at or after index ('\0' if none).
    internal static char NextNonWhitespaceChar(string text, int index)
    {
        index = SkipWhitespace(text, Math.Max(index, 0), 1);
        return index < text.Length ? text[index] : '\0';
    }

    // The first non-whitespace character at or before index ('\0' if none).
    internal static char PreviousNonWhitespaceChar(string text, int index)
    {
        index = SkipWhitespace(text, Math.Min(index, text.Length - 1), -1);
        return index >= 0 ? text[index] : '\0';
    }

    // The last token of a declaration header (the member name, possibly dotted or generic).
    internal static string GetLastToken(string header)
    {
        header = header.TrimEnd();
        int depth = 0;
        int index = header.Length - 1;
        for (; index >= 0; index--)
        {
            if (header[index] == '>')
                depth++;
            else if (header[index] == '<')
                depth--;
            else if (depth == 0 && char.IsWhiteSpace(header[index]))
                break;
        }
        if (depth != 0) // an operator token ("operator <", "operator >>") is no type-argument list
            index = header.LastIndexOf(' ');
        return header.Substring(index + 1);
    }

    internal static string Repeat(int count, string text) => string.Concat(Enumerable.Repeat(text, Math.Max(count, 0)));

    internal static bool IsInStringLiteral(string text, int index) => RegionAt(text, index, out int start) && index > start && "\"@$".IndexOf(text[start]) > -1;

    internal static bool IsCommentOrString(string text, int index) => RegionAt(text, index, out _);

    // Index of the first line comment ("//", or a VB "'") outside literals; -1 if none.
    internal static int IndexOfLineComment(string text)
    {
        for (int i = 0; i < text.Length; i++)
        {
            int end = LiteralEnd(text, i);
            if (end > -1 && ((text[i] == '/' && text[i + 1] == '/') || (text[i] == '\'' && CharLiteralEnd(text, i) == -1)))
                return i;
            if (end > -1)
                i = end;
        }
        return -1;
    }

    // Next "!" or "~" used as a unary operator (not the "!=" operator).
    internal static int IndexOfUnaryOperator(string text, string value, int start, bool caseSensitive)
    {
        int index = IndexOfOutsideLiterals(text, value, start, caseSensitive);
        while (index > -1 && index + value.Length < text.Length && text[index + value.Length] == '=')
            index = IndexOfOutsideLiterals(text, value, index + 1, caseSensitive);
        return index;
    }

    // If a string literal starts at index (after whitespace), the index of its closing quote (-1 if unclosed); otherwise index.
    internal static int ParseStringLiteralIfExists(string text, int index)
    {
        int start = SkipWhitespace(text, index, 1);
        if (start >= text.Length || "\"@$".IndexOf(text[start]) == -1 || LiteralEnd(text, start) == -1)
            return index;
        return ClosingQuoteIndex(text, start);
    }

    internal static string CleanWhitespace(string text)
    {
        RemoveDoubleSpaces(ref text);
        return text.TrimEnd();
    }

    internal static string FirstWord(string text)
    {
        text = text.Trim();
        int end = 0;
        while (end < text.Length && !char.IsWhiteSpace(text[end]))
            end++;
        return text.Substring(0, end);
    }

    internal static string TrimTerminators(string text) => text.Trim().TrimEnd(';').TrimEnd();

    internal static bool IsAtTrimmedStart(string text, string value) => text.TrimStart().StartsWith(value, StringComparison.Ordinal);

    // A char literal, C# ('x', '\n') or VB ("x"c).
    internal static bool IsCharLiteral(string text)
    {
        text = text.Trim();
        return (text.Length > 2 && text[0] == '\'' && LiteralEnd(text, 0) == text.Length - 1)
            || (text.Length > 3 && text[0] == '"' && (text[^1] == 'c' || text[^1] == 'C') && LiteralEnd(text, 0) == text.Length - 2);
    }

    // The next code line after lineNumber ("" if none).
    internal static string NextLine(List<string> lines, int lineNumber)
    {
        int index = CodeParser.NextCodeLine(lines, lineNumber + 1);
        return index > -1 ? lines[index] : "";
    }

    internal static int IndexOfString(string text, string value, int start, bool caseSensitive) => start > text.Length ? -1 : text.IndexOf(value, start, Comparison(caseSensitive));

    internal static string GetFirstQuotedString(string text)
    {
        int open = text.IndexOf('"');
        int close = open > -1 ? text.IndexOf('"', open + 1) : -1;
        return close > -1 ? text.Substring(open, close - open + 1) : "";
    }

    internal static string GetLastQuotedString(string text)
    {
        int close = text.LastIndexOf('"');
        int open = close > 0 ? text.LastIndexOf('"', close - 1) : -1;
        return open > -1 ? text.Substring(open, close - open + 1) : "";
    }

    internal static int FindIndex(string text, string value) => IndexOfOutsideLiterals(text, value, 0);

    private static StringComparison Comparison(bool caseSensitive) => caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;

    private static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c == '_';

    private static int SkipWhitespace(string text, int index, int step)
    {
        while (index >= 0 && index < text.Length && char.IsWhiteSpace(text[index]))
            index += step;
        return index;
    }

    // Index of the last character of the literal or comment that starts at index; -1 if none starts there.
    // A regular string that does not close with C# escapes is read as a VB string (no backslash escapes).
    private static int LiteralEnd(string text, int index)
    {
        char next = index + 1 < text.Length ? text[index + 1] : '\0';
        if (text[index] == '/' && next == '*')
        {
            int close = text.IndexOf("*/", index + 2, StringComparison.Ordinal);
            return close > -1 ? close + 1 : text.Length - 1;
        }
        if ((text[index] == '/' && next == '/') || (text[index] == '\'' && CharLiteralEnd(text, index) == -1))
            return LineEnd(text, index);
        if (text[index] == '\'')
            return CharLiteralEnd(text, index);
        int quote = index;
        bool verbatim = false;
        while (quote < text.Length && quote < index + 2 && (text[quote] == '@' || text[quote] == '$'))
            verbatim |= text[quote++] == '@';
        if (quote >= text.Length || text[quote] != '"')
            return -1;
        int end = StringEnd(text, quote, !verbatim, verbatim);
        if (end == -1 && !verbatim)
            end = StringEnd(text, quote, false, false);
        return end > -1 ? end : LineEnd(text, index);
    }

    // Closing quote of the string opened at quote ("" is an escaped quote in C# verbatim and VB strings); -1 if unclosed.
    private static int StringEnd(string text, int quote, bool backslashEscapes, bool multiLine)
    {
        for (int i = quote + 1; i < text.Length; i++)
        {
            if (text[i] == '\\' && backslashEscapes && !Brackets.EndsVBString(text, i + 1))
                i++;
            else if (text[i] == '"' && i + 1 < text.Length && text[i + 1] == '"')
                i++;
            else if (text[i] == '"')
                return i;
            else if (!multiLine && (text[i] == '\r' || text[i] == '\n'))
                return -1;
        }
        return -1;
    }

    // 'x', '\n', '\'', '\u0041': index of the closing quote, or -1.
    private static int CharLiteralEnd(string text, int index)
    {
        if (index + 2 >= text.Length)
            return -1;
        if (text[index + 1] == '\\')
        {
            int close = text.IndexOf('\'', index + 3);
            return close > -1 && close <= index + 10 ? close : -1;
        }
        return text[index + 1] != '\'' && text[index + 2] == '\'' ? index + 2 : -1;
    }

    private static int LineEnd(string text, int index)
    {
        int end = text.IndexOfAny(new[] { '\r', '\n' }, index);
        return end > -1 ? end - 1 : text.Length - 1;
    }

    // Is index inside a literal or comment? start: where that literal or comment begins.
    private static bool RegionAt(string text, int index, out int start)
    {
        for (start = 0; start < text.Length && start <= index; start++)
        {
            int end = LiteralEnd(text, start);
            if (end >= index)
                return true;
            if (end > -1)
                start = end;
        }
        return false;
    }

    private static int OpenParentheses(string text)
    {
        int depth = 0;
        for (int i = 0; i < text.Length; i++)
        {
            int end = LiteralEnd(text, i);
            if (end > -1)
                i = end;
            else if (text[i] == '(')
                depth++;
            else if (text[i] == ')')
                depth--;
        }
        return depth;
    }

    private static bool MatchAt(string text, int index, string value, bool caseSensitive, bool wholeWord)
    {
        if (!StartsWithAtIndex(text, index, value, false, caseSensitive))
            return false;
        if (!wholeWord || value.Length == 0)
            return true;
        int after = index + value.Length;
        return !(IsWordChar(value[0]) && index > 0 && IsWordChar(text[index - 1]))
            && !(IsWordChar(value[^1]) && after < text.Length && IsWordChar(text[after]));
    }

    // First match at or after start; positions inside literals and comments are skipped.
    private static int Search(string text, string value, int start, bool caseSensitive, bool wholeWord)
    {
        for (int i = 0; i < text.Length; i++)
        {
            if (i >= start && MatchAt(text, i, value, caseSensitive, wholeWord))
                return i;
            int end = LiteralEnd(text, i);
            if (end > -1)
                i = end;
        }
        return -1;
    }

    // Last match that lies within text[0..start] (start < 0: the whole text).
    private static int SearchLast(string text, string value, int start, bool caseSensitive, bool wholeWord)
    {
        int limit = (start < 0 || start >= text.Length ? text.Length - 1 : start) - value.Length + 1;
        int found = -1;
        for (int i = 0; i <= limit && i < text.Length; i++)
        {
            if (MatchAt(text, i, value, caseSensitive, wholeWord))
                found = i;
            int end = LiteralEnd(text, i);
            if (end > -1)
                i = end;
        }
        return found;
    }

    private static string ReplaceMatches(string text, string find, string replacement, bool replaceAll, bool caseSensitive, bool wholeWord, bool inCode = true)
    {
        int index = 0;
        while (find.Length > 0 && (index = inCode ? Search(text, find, index, caseSensitive, wholeWord) : text.IndexOf(find, Math.Min(index, text.Length), Comparison(caseSensitive))) > -1)
        {
            text = text.Substring(0, index) + replacement + text.Substring(index + find.Length);
            if (!replaceAll)
                break;
            index += replacement.Length;
        }
        return text;
    }
}
