using System;
using System.Collections.Generic;
using System.Linq;

internal static class ListFunctions
{
    internal static bool ContainsIgnoreCase(IEnumerable<string> list, string value) => list.Contains(value, StringComparer.OrdinalIgnoreCase);
}

internal static class ListComparer
{
    // Same items in the same order (null counts as empty).
    internal static bool AreEqual<T>(IEnumerable<T> first, IEnumerable<T> second) => (first ?? Enumerable.Empty<T>()).SequenceEqual(second ?? Enumerable.Empty<T>());
}
