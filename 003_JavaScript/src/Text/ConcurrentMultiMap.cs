using System.Collections.Concurrent;
using System.Collections.Generic;

// A thread-safe multi-map: a list of values per string key.
internal sealed class ConcurrentMultiMap<T> : ConcurrentDictionary<string, List<T>>
{
    // The map as a dictionary of lists (for lookups that take a dictionary).
    internal ConcurrentDictionary<string, List<T>> AsDictionary => this;

    // Add value to the list of key.
    internal void AddValue(string key, T value)
    {
        List<T> values = GetOrAdd(key, _ => new List<T>());
        lock (values)
            values.Add(value);
    }
}
