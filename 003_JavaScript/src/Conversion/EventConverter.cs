using System.Collections.Generic;

// Final pass: lines to add after an Event declaration. An event that a nested class raises gets a
// helper method in the declaring class (built by EventStub.BuildRaiseMethod during the main pass).
internal sealed class EventConverter
{
    public static EventConverter Instance { get; } = new EventConverter();

    public bool TryGetEventLines(string eventName, string typeName, out List<string> lines)
    {
        EventStub stub = SymbolTable.Instance.FindEvent(typeName, eventName);
        if (stub != null && stub.HasRaiseMethod && stub.RaiseMethodLines != null)
        {
            lines = new List<string>(stub.RaiseMethodLines);
            return true;
        }

        lines = null;
        return false;
    }
}
