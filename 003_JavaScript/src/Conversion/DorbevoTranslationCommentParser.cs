using System.Collections.Generic;

// Final pass: lines that produce no VB code, the user's custom string replacements, and expression helpers.
internal static class DorbevoTranslationCommentParser
{
    // True if the line is fully handled and produces no output: a C# empty statement (";") has no VB counterpart.
    public static bool ProcessLine(string code, List<string> lines, ref int lineIndex, string lineComment)
    {
        return code.Trim() == ";" && lineComment.Length == 0;
    }

    // Applies the user's custom string replacements (text to find, replacement) to the converted line.
    public static void ProcessPatternRuleMatch(ref string code)
    {
        foreach (StringReplacement replacement in UserFiles.CustomStringReplacements)
        {
            if (replacement._find.Length > 0)
                code = code.Replace(replacement._find, replacement._replacement);
        }
    }

    public static int FindNextCodeLine(List<string> lines, int startIndex) => CodeParser.NextCodeLine(lines, startIndex);
}
