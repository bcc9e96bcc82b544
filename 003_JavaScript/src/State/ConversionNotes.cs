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
internal static class ConversionNotes
{
    private static readonly List<(WarningKind Kind, string Word)> Pending = [];
    private static bool showOriginalLine;
    private static int lineCount;
    private static int taskLineCount;

    // every note kind with its text (listed by the message-activation dialog)
    internal static Dictionary<WarningKind, WarningMessage> Messages { get; } = CreateRegistry();

    private static Dictionary<WarningKind, WarningMessage> CreateRegistry()
    {
        Dictionary<WarningKind, WarningMessage> messages = [];
        WarningMessages.AddMessages(messages);
        return messages;
    }

    // a switched-off kind is no longer written into converted code
    internal static bool IsEnabled(WarningKind kind) => OptionsHelper.GetValue("show_message_" + kind, true);
    internal static void SetEnabled(WarningKind kind, bool enabled) => OptionsHelper.SetValue("show_message_" + kind, enabled);

    // queue a note for the current line; word replaces the "..." of the text
    internal static void Add(WarningKind kind, string word = "")
    {
        if (IsEnabled(kind) && !Pending.Contains((kind, word)))
            Pending.Add((kind, word));
    }

    // a substitution the converted file depends on: 'Object' for 'dynamic' needs Option Strict Off
    internal static void Request(WarningKind kind)
    {
        Add(kind);
        if (kind == WarningKind.SubstitutedObjectForDynamic)
            OptionProcessor.ProcessIntegerSlashIntegerIssueOverride = true;
    }

    internal static void ShowOriginalLine() => showOriginalLine = true;

    internal static void StartLine()
    {
        Clear();
        lineCount++;
    }

    // drop the notes queued so far
    internal static void Clear()
    {
        Pending.Clear();
        showOriginalLine = false;
    }

    // write the queued notes into output (before the converted line is appended)
    internal static void Flush(StringBuilder output)
    {
        bool original = showOriginalLine;
        bool hasTask = false;
        foreach ((WarningKind kind, string word) in Pending)
        {
            AppendLine(output, NoteLine(kind, word));
            original |= Messages[kind].ShowOriginalLine;
            hasTask |= Messages[kind].Severity == MessageSeverity.Task;
        }
        if (original)
            AppendLine(output, "' ORIGINAL LINE: " + ConversionState.OriginalLine.Trim());
        if (hasTask)
            taskLineCount++;
        Clear();
    }

    internal static void AddTo(StringBuilder output, WarningKind kind)
    {
        Add(kind);
        Flush(output);
    }

    // a line whose conversion failed is kept as a comment below a TODO TASK note
    internal static void HandleError(StringBuilder output, bool convertIndividualLine, Exception exception)
    {
        Add(WarningKind.ConversionError);
        Flush(output);
        AppendLine(output, "' " + (convertIndividualLine ? ConversionState.CurrentLine : ConversionState.OriginalLine).Trim());
    }

    // the comment line of a note, e.g. "' INSTANT VB NOTE: ..."
    internal static string NoteLine(WarningKind kind, string word)
    {
        WarningMessage message = Messages[kind];
        string tag = message.Severity == MessageSeverity.Task ? Options.MiscOptions.TodoTaskTag : message.Severity == MessageSeverity.Warning ? Options.MiscOptions.WarningTag : Options.MiscOptions.NoteTag;
        return "' " + tag + (word.Length > 0 ? message.Text.Replace("...", word) : message.Text);
    }

    private static void AppendLine(StringBuilder output, string line)
    {
        if (output.Length > 0)
            output.Append("\r\n");
        output.Append(line);
    }

    // statistics of a run: lines converted, lines without a TODO TASK note, lines left with one
    internal static void ResetTotals()
    {
        lineCount = 0;
        taskLineCount = 0;
    }

    internal static void GetTotals(ref int convertedLines, ref int reusableLines, ref int linesLeft)
    {
        convertedLines = lineCount;
        reusableLines = lineCount - taskLineCount;
        linesLeft = taskLineCount;
    }
}

namespace InstantVBLogic.Notes
{
}
