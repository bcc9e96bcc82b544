using System.Collections.Generic;

// Converts a C# snippet (or the text of one file) to VB:
//   1. interpolated strings are written as String.Format calls (ElvaLin_g906._g908),
//   2. the source-info passes record the snippet's types and members (SourceInfoAcquisition),
//   3. the main pass converts line by line (VBHelper.Execute),
//   4. String.Format calls made from interpolated strings become $"..." again where VB allows (ElvaLin_g906.ElvaLin_g911),
//   5. the final pass tidies the VB text and adds the Imports it needs (DorbevoTempSpecialIfOperator.Convert).
// The result has the line breaks of the source.
public sealed class ConvertCode
{
    private readonly string _sourceCode;
    private readonly bool _isSubconversion;
    private readonly string _fileName;

    // isSubconversion: part of a larger conversion (the Free Edition line limit is not counted);
    // fileName: name of the converted file ("" for a snippet).
    public ConvertCode(string sourceCode, bool isSubconversion, string fileName)
    {
        _sourceCode = sourceCode;
        _isSubconversion = isSubconversion;
        _fileName = fileName ?? "";
    }

    public string ConvertedCode { get; private set; } = "";

    public void Run()
    {
        bool wasSnippet = _g18._g27;
        _g18._g27 = true;
        try
        {
            _g353._g12();
            _g2669.Copyright_LorriVik_g2136.Reset();

            List<string> lines = _g1465._g1480(_sourceCode);
            for (int index = 0; index < lines.Count; index++)
            {
                string line = lines[index];
                if (line == "ignore")
                    continue;
                ElvaLin_g906._g908(ref line, lines, index);
                lines[index] = line;
            }
            string code = string.Join("\r\n", lines);

            bool statementsOnly = SourceInfoAcquisition.IsStatementsOnly(code);
            foreach (SourceInfoPassKind pass in new[] { SourceInfoPassKind.Types, SourceInfoPassKind.BaseClasses, SourceInfoPassKind.UserBaseClassMembers, SourceInfoPassKind.Members })
                SourceInfoAcquisition.AcquireSourceInfoPass(code, pass, statementsOnly, _fileName);

            List<string> vbLines = _g1465._g1480(InstantVBLogic.VBHelper.Execute(code, false, false, statementsOnly, _fileName));
            for (int index = 0; index < vbLines.Count; index++)
            {
                string line = vbLines[index];
                ElvaLin_g906.ElvaLin_g911(ref line);
                vbLines[index] = line;
            }

            if (AppCore._g55)
                return;

            string converted = DorbevoTempSpecialIfOperator.Convert(string.Join("\r\n", vbLines), _fileName, _isSubconversion);
            ConvertedCode = WithLineBreaksOf(_sourceCode, converted);
        }
        finally
        {
            _g18._g27 = wasSnippet;
        }
    }

    // The converted text uses "\r\n"; a source with "\r" or "\n" line breaks gets those back.
    private static string WithLineBreaksOf(string source, string converted)
    {
        if (source.Contains("\r\n"))
            return converted;
        if (source.Contains('\r'))
            return converted.Replace("\r\n", "\r");
        return source.Contains('\n') ? converted.Replace("\r\n", "\n") : converted;
    }
}
