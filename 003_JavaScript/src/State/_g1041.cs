global using ElvaLin_g1041 = _g1041;
global using Issues = _g1041;
global using ConversionNotes = _g1041;
global using ConversionWarnings = _g1041;
global using SubstituteFiles = _g1041;
global using Converter = _g1041;

using System;
using System.Collections.Generic;
using System.Text;

// Notes for the line being converted. The converter adds notes while it converts a line; they are written
// as comment lines above the converted line:
//     ' INSTANT VB NOTE: <text>          (MessageSeverity.Note)
//     ' INSTANT VB WARNING: <text>       (MessageSeverity.Warning)
//     ' INSTANT VB TODO TASK: <text>     (MessageSeverity.Task)
//     ' ORIGINAL LINE: <C# line>         (if the kind shows the original line, or the "keep original lines" option)
// Also the registry of all note kinds (each can be switched off by the user) and the line statistics of a run.
internal static class _g1041
{
    private static readonly List<(WarningKind Kind, string Word)> Pending = [];
    private static bool showOriginalLine;
    private static int lineCount;
    private static int taskLineCount;

    // every note kind with its text (listed by the message-activation dialog)
    internal static Dictionary<WarningKind, WarningMessage> _g1052 { get; } = CreateRegistry();

    private static Dictionary<WarningKind, WarningMessage> CreateRegistry()
    {
        Dictionary<WarningKind, WarningMessage> messages = [];
        WarningMessages.AddMessages(messages);
        return messages;
    }

    // a switched-off kind is no longer written into converted code
    internal static bool _g1060(WarningKind kind) => OptionsHelper.GetValue("show_message_" + kind, true);
    internal static void SetEnabled(WarningKind kind, bool enabled) => OptionsHelper.SetValue("show_message_" + kind, enabled);

    // queue a note for the current line; word replaces the "..." of the text
    internal static void _g1063(WarningKind kind, string word = "")
    {
        if (_g1060(kind) && !Pending.Contains((kind, word)))
            Pending.Add((kind, word));
    }

    internal static void Add(WarningKind kind) => _g1063(kind);
    internal static void Append(WarningKind kind) => _g1063(kind);
    internal static void AddUnconvertedCodeComment(WarningKind kind) => _g1063(kind);

    // a substitution the converted file depends on: 'Object' for 'dynamic' needs Option Strict Off
    internal static void Request(WarningKind kind)
    {
        _g1063(kind);
        if (kind == WarningKind.SubstitutedObjectForDynamic)
            OptionProcessor.ProcessIntegerSlashIntegerIssueOverride = true;
    }

    internal static void ShowOriginalLine() => showOriginalLine = true;

    internal static void StartLine()
    {
        _g1055();
        lineCount++;
    }

    // drop the notes queued so far
    internal static void _g1055()
    {
        Pending.Clear();
        showOriginalLine = false;
    }

    // write the queued notes into output (before the converted line is appended)
    internal static void Copyright_LorriVik_g1056(StringBuilder output)
    {
        bool original = showOriginalLine;
        bool hasTask = false;
        foreach ((WarningKind kind, string word) in Pending)
        {
            AppendLine(output, NoteLine(kind, word));
            original |= _g1052[kind].ShowOriginalLine;
            hasTask |= _g1052[kind].Severity == MessageSeverity.Task;
        }
        if (original)
            AppendLine(output, "' ORIGINAL LINE: " + _g18._g20.Trim());
        if (hasTask)
            taskLineCount++;
        _g1055();
    }

    internal static void Flush(StringBuilder output) => Copyright_LorriVik_g1056(output);

    internal static void AddTo(StringBuilder output, WarningKind kind)
    {
        _g1063(kind);
        Copyright_LorriVik_g1056(output);
    }

    // a line whose conversion failed is kept as a comment below a TODO TASK note
    internal static void HandleError(StringBuilder output, bool convertIndividualLine, Exception exception)
    {
        _g1063(WarningKind.ConversionError);
        Copyright_LorriVik_g1056(output);
        AppendLine(output, "' " + (convertIndividualLine ? _g18.Copyright_LorriVik_g21 : _g18._g20).Trim());
    }

    // the comment line of a note, e.g. "' INSTANT VB NOTE: ..."
    internal static string NoteLine(WarningKind kind, string word)
    {
        WarningMessage message = _g1052[kind];
        string tag = message.Severity == MessageSeverity.Task ? Options._g380.Copyright_LorriVik_g401 : message.Severity == MessageSeverity.Warning ? Options._g380._g399 : Options._g380._g397;
        return "' " + tag + (word.Length > 0 ? message.Text.Replace("...", word) : message.Text);
    }

    private static void AppendLine(StringBuilder output, string line)
    {
        if (output.Length > 0)
            output.Append("\r\n");
        output.Append(line);
    }

    // statistics of a run: lines converted, lines without a TODO TASK note, lines left with one
    internal static void _g1054()
    {
        lineCount = 0;
        taskLineCount = 0;
    }

    internal static void Reset() => _g1054();

    internal static void Copyright_LorriVik_g1051(ref int convertedLines, ref int reusableLines, ref int linesLeft)
    {
        convertedLines = lineCount;
        reusableLines = lineCount - taskLineCount;
        linesLeft = taskLineCount;
    }

    internal static void GetTotals(ref int convertedLines, ref int reusableLines, ref int linesLeft) => Copyright_LorriVik_g1051(ref convertedLines, ref reusableLines, ref linesLeft);
}

namespace InstantVBLogic.Notes
{
}
