using System.Text;

// Final pass: the conversion notes of the lines it rewrites (written with the _g1041 note queue).
internal static class InlineConditional
{
    // Start of a final-pass line: notes still queued by the main pass belong to no line of this pass.
    public static void AddTupleCustomTypeNames() => _g1041._g1055();

    // Writes the notes queued while the current line was processed (above the line).
    public static void AppendPendingLines(StringBuilder output) => _g1041.Copyright_LorriVik_g1056(output);

    // A line the final pass failed on is kept as a comment below a TODO TASK note.
    public static void AppendErrorComment(StringBuilder output)
    {
        _g18.Copyright_LorriVik_g21 = _g18.CSCode;
        _g1041.HandleError(output, true, null);
    }

    // Puts the note of the given kind above code (if that kind of note is switched on).
    public static void AddComment(ref string code, WarningKind kind)
    {
        if (_g1041._g1060(kind))
            code = _g1041.NoteLine(kind, "") + (code.Length > 0 ? "\r\n" + code : "");
    }
}
