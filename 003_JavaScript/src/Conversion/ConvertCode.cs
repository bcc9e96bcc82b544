using System.Collections.Generic;

// Converts a C# snippet (Run), or one file of a project (ProjectCodeConverter: Start, AcquireSourceInfo over all files, Convert per file), to VB:
//   1. lines that the Additions and Omissions tokens leave out become "ignore", and interpolated strings outside sections
//      copied unconverted are written as String.Format calls (PreprocessorContext.LeavesOutOrCopies, StringInterpolation.ReplaceWithFormatCalls),
//   2. the source-info passes record the code's types and members (SourceInfoAcquisition),
//   3. the main pass converts line by line (VBHelper.Execute),
//   4. String.Format calls made from interpolated strings become $"..." again where VB allows (StringInterpolation.RestoreInterpolatedStrings),
//   5. the final pass tidies the VB text and adds the Imports it needs (DorbevoTempSpecialIfOperator.Convert).
// The result has "\r\n" line breaks.
public sealed class ConvertCode
{
    private readonly string _sourceCode;
    private readonly bool _isSubconversion;
    private readonly string _fileName;
    private string _code = "";
    private bool _statementsOnly;

    // isSubconversion: part of a larger conversion (the Free Edition line limit is not counted);
    // fileName: name of the converted file ("" for a snippet).
    public ConvertCode(string sourceCode, bool isSubconversion, string fileName)
    {
        _sourceCode = sourceCode;
        _isSubconversion = isSubconversion;
        _fileName = fileName ?? "";
    }

    public string ConvertedCode { get; private set; } = "";

    // Converts the code as a snippet.
    public void Run()
    {
        bool wasSnippet = ConversionState.IsSnippet;
        ConversionState.IsSnippet = true;
        ConversionState.IsConverting = true;
        ConversionState.IsConvertAttempted = true;
        try
        {
            Start();
            AcquireSourceInfo([this]);
            Convert();
        }
        finally
        {
            ConversionState.IsSnippet = wasSnippet;
            ConversionState.IsConverting = false;
        }
    }

    // Start of a conversion run: cancel and incomplete flags, converter state and symbol table start afresh.
    internal static void Start()
    {
        StateReset.ResetForConversionRun();
        SymbolTable.Instance.Reset();
    }

    // Steps 1 and 2 for all the conversions of a run: each source-info pass goes over all of them
    // before the next pass, so the types and members of one are known in the others.
    internal static void AcquireSourceInfo(List<ConvertCode> conversions)
    {
        foreach (ConvertCode conversion in conversions)
        {
            List<string> lines = CodeText.SplitLines(conversion._sourceCode);
            PreprocessorContext regionTokens = new PreprocessorContext();
            for (int index = 0; index < lines.Count; index++)
            {
                string line = lines[index];
                if (line == "ignore")
                    continue;
                if (!regionTokens.LeavesOutOrCopies(ref line, null))
                    StringInterpolation.ReplaceWithFormatCalls(ref line, lines, index);
                lines[index] = line;
            }
            conversion._code = string.Join("\r\n", lines);
            conversion._statementsOnly = SourceInfoAcquisition.IsStatementsOnly(conversion._code);
        }

        foreach (SourceInfoPassKind pass in new[] { SourceInfoPassKind.Types, SourceInfoPassKind.BaseClasses, SourceInfoPassKind.UserBaseClassMembers, SourceInfoPassKind.Members })
        {
            foreach (ConvertCode conversion in conversions)
                SourceInfoAcquisition.AcquireSourceInfoPass(conversion._code, pass, conversion._statementsOnly, conversion._fileName);
        }
    }

    // Steps 3 to 5 (after AcquireSourceInfo).
    internal void Convert()
    {
        List<string> vbLines = CodeText.SplitLines(InstantVBLogic.VBHelper.Execute(_code, false, false, _statementsOnly, _fileName));
        for (int index = 0; index < vbLines.Count; index++)
        {
            string line = vbLines[index];
            StringInterpolation.RestoreInterpolatedStrings(ref line);
            vbLines[index] = line;
        }

        if (AppCore.CancelRequested)
            return;

        ConvertedCode = DorbevoTempSpecialIfOperator.Convert(string.Join("\r\n", vbLines), _fileName, _isSubconversion);
    }
}
