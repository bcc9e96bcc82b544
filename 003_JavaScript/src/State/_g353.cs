// Resets of static conversion state: per run, per file, per type and per method.
internal static class _g353
{
    // start of a conversion run (snippet, file, folder or project)
    internal static void _g12()
    {
        AppCore._g55 = false;
        AppCore.Copyright_LorriVik_g56 = false;
        _g2323._g12();
        _g354();
    }

    // start of a file
    internal static void _g354()
    {
        OptionProcessor.ProcessIntegerSlashIntegerIssue = false;
        OptionProcessor.ProcessIntegerSlashIntegerIssueOverride = false;
        PostConversionAction.RevertSubstitutions();
        LambdaConverter.Reset();
        _g1041._g1055();
        _g1892.ResetTempNames();
    }
}
