using System;
using System.Collections.Generic;
using System.Linq;

// Copies of collections; elements are copied with cloner when one is given (order is kept).
internal static class CopyHelper
{
    internal static Dictionary<TKey, TValue> Clone<TKey, TValue>(Dictionary<TKey, TValue> source) => source == null ? null : new Dictionary<TKey, TValue>(source, source.Comparer);

    internal static List<T> Clone<T>(IEnumerable<T> source, Func<T, T> cloner = null) => source?.Select(cloner ?? (item => item)).ToList();

    internal static HashSet<T> Clone<T>(HashSet<T> source, Func<T, T> cloner = null) => source == null ? null : new HashSet<T>(source.Select(cloner ?? (item => item)), source.Comparer);

    // The stack enumerates from the top, so the copy is built from the reversed sequence.
    internal static Stack<T> Clone<T>(Stack<T> source, Func<T, T> cloner) => source == null ? null : new Stack<T>(source.Reverse().Select(cloner ?? (item => item)));
}
