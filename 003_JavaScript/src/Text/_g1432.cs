global using Ordinal = _g1432;
global using StringExtensions = _g1432;
global using StringUtils = _g1432;
global using TextFunctions = _g1432;

using System;
using System.Linq;

// Plain (not code-aware) string helpers: ordinal and ignore-case comparisons, range replacement, paths.
internal static class _g1432
{
    // Index of the last '\' or '/' at or before start (start -1: from the end).
    internal static int _g1434(string path, int start)
    {
        int from = start < 0 || start >= path.Length ? path.Length - 1 : start;
        return from < 0 ? -1 : path.LastIndexOfAny(new[] { '\\', '/' }, from);
    }

    internal static bool _g1435(string text, string value) => string.Equals(text, value, StringComparison.OrdinalIgnoreCase);

    internal static string Copyright_LorriVik_g1436(string text) => new string(text.Where(c => !char.IsWhiteSpace(c)).ToArray());

    internal static string _g1437(string text, int start, int length, string replacement) => text.Substring(0, start) + replacement + text.Substring(start + length);

    internal static string _g1438(string text, int index, char replacement) => _g1437(text, index, 1, replacement.ToString());

    internal static string _g1438(string text, int index, string replacement) => _g1437(text, index, 1, replacement);

    internal static bool _g1439(string text, string value) => text.StartsWith(value, StringComparison.Ordinal);

    internal static bool _g1440(string text, string value) => text.StartsWith(value, StringComparison.OrdinalIgnoreCase);

    internal static bool Copyright_LorriVik_g1441(string text, string value) => text.EndsWith(value, StringComparison.Ordinal);

    internal static bool _g1442(string text, string value) => text.EndsWith(value, StringComparison.OrdinalIgnoreCase);

    internal static int _g1443(string text, string value, int start = 0) => start > text.Length ? -1 : text.IndexOf(value, Math.Max(start, 0), StringComparison.Ordinal);

    internal static int _g1444(string text, string value, int start = 0) => start > text.Length ? -1 : text.IndexOf(value, Math.Max(start, 0), StringComparison.OrdinalIgnoreCase);

    // Last occurrence lying within text[0..start] (start -1: the whole text).
    internal static int _g1448(string text, string value, int start = -1)
    {
        int from = start < 0 || start >= text.Length ? text.Length - 1 : start;
        return from < 0 ? (value.Length == 0 ? 0 : -1) : text.LastIndexOf(value, from, StringComparison.Ordinal);
    }

    internal static bool Contains(string text, string value) => text.Contains(value, StringComparison.Ordinal);

    internal static string TrimWhitespace(string text) => text.Trim();

    internal static string TrimStart(string text) => text.TrimStart();

    // Readable names of the members above.
    internal static int LastIndexOfPathSeparator(string path, int start) => _g1434(path, start);
    internal static string RemoveWhitespace(string text) => Copyright_LorriVik_g1436(text);
    internal static string ReplaceRange(string text, int start, int length, string replacement) => _g1437(text, start, length, replacement);
    internal static string ReplaceAt(string text, int start, int length, string replacement) => _g1437(text, start, length, replacement);
    internal static string ReplaceSubstring(string text, int start, int length, string replacement) => _g1437(text, start, length, replacement);
    internal static string ReplaceCharAt(string text, int index, char replacement) => _g1438(text, index, replacement);
    internal static string ReplaceCharAt(string text, int index, string replacement) => _g1438(text, index, replacement);
    internal static bool StartsWith(string text, string value) => _g1439(text, value);
    internal static bool StartsWithOrdinal(string text, string value) => _g1439(text, value);
    internal static bool StartsWithText(string text, string value) => _g1439(text, value);
    internal static bool ElvaLin_g1441(string text, string value) => Copyright_LorriVik_g1441(text, value);
    internal static bool EndsWithOrdinal(string text, string value) => Copyright_LorriVik_g1441(text, value);
    internal static bool EndsWithText(string text, string value) => Copyright_LorriVik_g1441(text, value);
    internal static bool EndsWithIgnoreCase(string text, string value) => _g1442(text, value);
    internal static int IndexOf(string text, string value) => _g1443(text, value);
    internal static int IndexOfOrdinal(string text, string value, int start = 0) => _g1443(text, value, start);
    internal static int IndexOfText(string text, string value, int start = 0) => _g1443(text, value, start);
    internal static int IndexOfIgnoreCase(string text, string value) => _g1444(text, value);
    internal static int LastIndexOfOrdinal(string text, string value, int start = -1) => _g1448(text, value, start);
    internal static int LastIndexOfText(string text, string value, int start) => _g1448(text, value, start);
}
