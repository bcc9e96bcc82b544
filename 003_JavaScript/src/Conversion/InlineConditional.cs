using System.Text;

// Final pass: the conversion notes of the lines it rewrites (written with the ConversionNotes note queue).
internal static class InlineConditional
{
    // A line the final pass failed on is kept as a comment below a TODO TASK note.
    public static void AppendErrorComment(StringBuilder output)
    {
        ConversionState.CurrentLine = ConversionState.VBCode;
        ConversionNotes.HandleError(output, true, null);
    }

    // Puts the note of the given kind above code (if that kind of note is switched on).
    public static void AddComment(ref string code, WarningKind kind)
    {
        if (ConversionNotes.IsEnabled(kind))
            code = ConversionNotes.NoteLine(kind, "") + (code.Length > 0 ? "\r\n" + code : "");
    }
}
