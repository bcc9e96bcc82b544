using System.Collections.Concurrent;
using System.Collections.Generic;

// A thread-safe multi-map: a list of values per string key.
internal sealed class Copyright_LorriVik_g1886<T> : ConcurrentDictionary<string, List<T>>
{
    // The map as a dictionary of lists (for lookups that take a dictionary).
    internal ConcurrentDictionary<string, List<T>> _g1889 => this;

    // Add value to the list of key.
    internal void _g1890(string key, T value)
    {
        List<T> values = GetOrAdd(key, _ => new List<T>());
        lock (values)
            values.Add(value);
    }
}
