using System;
using System.Linq;

// Plain (not code-aware) string helpers: ordinal and ignore-case comparisons, range replacement, paths.
internal static class StringUtils
{
    // Index of the last '\' or '/' at or before start (start -1: from the end).
    internal static int LastIndexOfPathSeparator(string path, int start)
    {
        int from = start < 0 || start >= path.Length ? path.Length - 1 : start;
        return from < 0 ? -1 : path.LastIndexOfAny(new[] { '\\', '/' }, from);
    }

    internal static bool EqualsIgnoreCase(string text, string value) => string.Equals(text, value, StringComparison.OrdinalIgnoreCase);

    internal static string RemoveWhitespace(string text) => new string(text.Where(c => !char.IsWhiteSpace(c)).ToArray());

    internal static string ReplaceRange(string text, int start, int length, string replacement) => text.Substring(0, start) + replacement + text.Substring(start + length);

    internal static string ReplaceCharAt(string text, int index, char replacement) => ReplaceRange(text, index, 1, replacement.ToString());

    internal static string ReplaceCharAt(string text, int index, string replacement) => ReplaceRange(text, index, 1, replacement);

    internal static bool StartsWithOrdinal(string text, string value) => text.StartsWith(value, StringComparison.Ordinal);

    internal static bool StartsWithIgnoreCase(string text, string value) => text.StartsWith(value, StringComparison.OrdinalIgnoreCase);

    internal static bool EndsWithOrdinal(string text, string value) => text.EndsWith(value, StringComparison.Ordinal);

    internal static bool EndsWithIgnoreCase(string text, string value) => text.EndsWith(value, StringComparison.OrdinalIgnoreCase);

    internal static int IndexOfOrdinal(string text, string value, int start = 0) => start > text.Length ? -1 : text.IndexOf(value, Math.Max(start, 0), StringComparison.Ordinal);

    internal static int IndexOfIgnoreCase(string text, string value, int start = 0) => start > text.Length ? -1 : text.IndexOf(value, Math.Max(start, 0), StringComparison.OrdinalIgnoreCase);

    // Last occurrence lying within text[0..start] (start -1: the whole text).
    internal static int LastIndexOfOrdinal(string text, string value, int start = -1)
    {
        int from = start < 0 || start >= text.Length ? text.Length - 1 : start;
        return from < 0 ? (value.Length == 0 ? 0 : -1) : text.LastIndexOf(value, from, StringComparison.Ordinal);
    }

    internal static bool Contains(string text, string value) => text.Contains(value, StringComparison.Ordinal);

    internal static string TrimWhitespace(string text) => text.Trim();

    internal static string TrimStart(string text) => text.TrimStart();
}
