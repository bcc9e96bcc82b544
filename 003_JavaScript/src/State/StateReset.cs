// Resets of static conversion state: per run, per file, per type and per method.
internal static class StateReset
{
    // start of a conversion run (snippet, file, folder or project)
    internal static void ResetForConversionRun()
    {
        AppCore.CancelRequested = false;
        AppCore.Copyright_LorriVik_g56 = false;
        CSharpToVbConverter.ResetForConversionRun();
        ResetForFile();
    }

    // start of a file
    internal static void ResetForFile()
    {
        OptionProcessor.ProcessIntegerSlashIntegerIssue = false;
        OptionProcessor.ProcessIntegerSlashIntegerIssueOverride = false;
        PostConversionAction.RevertSubstitutions();
        LambdaConverter.Reset();
        ConversionNotes.Clear();
        CodeFormatting.ResetTempNames();
    }
}
