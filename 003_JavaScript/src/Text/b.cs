using System.Collections.ObjectModel;

// A read-only list built from a collection expression.
internal sealed class b<T> : ReadOnlyCollection<T>
{
    internal b(T[] items) : base(items)
    {
    }
}
