using System;
using System.Collections.Generic;
using System.Text;
using InstantVBLogic;

internal static partial class CodeParser
{
    /// <summary>
    /// Where a statement extracted from this line can go: before a plain statement (OtherLine), before an If
    /// (IfBlock), a Select Case (SwitchBlock) or another block header (OtherBlock); a loop condition
    /// (DoWhileBlock) is evaluated on every pass.
    /// </summary>
    public static InsertionPoint IdentifyLineCategory(string line)
    {
        string trimmed = line.TrimStart();
        if (StartsWithWord(trimmed, "If") || StartsWithWord(trimmed, "ElseIf") || StartsWithWord(trimmed, "if") || StartsWithWord(trimmed, "else"))
            return InsertionPoint.IfBlock;
        if (trimmed.StartsWith("Select Case ", StringComparison.Ordinal) || StartsWithWord(trimmed, "switch"))
            return InsertionPoint.SwitchBlock;
        if (StartsWithWord(trimmed, "While") || StartsWithWord(trimmed, "while") || StartsWithWord(trimmed, "Loop") || trimmed.StartsWith("Do ", StringComparison.Ordinal) || trimmed.StartsWith('}'))
            return InsertionPoint.DoWhileBlock;
        foreach (string header in new[] { "For", "for", "foreach", "Using", "using", "SyncLock", "lock", "With", "Case", "case", "Catch", "catch" })
        {
            if (StartsWithWord(trimmed, header))
                return InsertionPoint.OtherBlock;
        }
        return InsertionPoint.OtherLine;
    }

    /// <summary>
    /// Writes the (converted) statement before the line being converted. Nothing can precede an ElseIf, and a
    /// statement before a loop condition would run only once: inserted is false there. For a While loop the
    /// statement given as repeatedStatement is also run at the end of each pass.
    /// </summary>
    public static void InsertPrecedingLine(ref string line, InsertionPoint category, StringBuilder output, string statement, List<string> lines, int lineIndex, out bool inserted, CSharpToVbConverter converter, string repeatedStatement, PreprocessorContext context)
    {
        inserted = false;
        string trimmed = line.TrimStart();
        bool isWhileLoop = StartsWithWord(trimmed, "While") || StartsWithWord(trimmed, "while") || trimmed.StartsWith("Do While ", StringComparison.Ordinal);
        if (output == null || statement.Trim().Length == 0 || StartsWithWord(trimmed, "ElseIf") || StartsWithWord(trimmed, "else") ||
            category == InsertionPoint.DoWhileBlock && !isWhileLoop)
            return;
        string indent = CodeText.GetLeadingWhitespace(line);
        foreach (string statementLine in CodeText.SplitLines(statement.Trim()))
            output.Append((output.Length == 0 ? "" : "\r\n") + indent + statementLine.Trim());
        inserted = true;
        if (isWhileLoop && repeatedStatement.Trim().Length > 0 && converter != null && converter.OpenBlocks.Count > 0 && converter.OpenBlocks.Peek().BlockType == BlockType.WhileBlock)
            converter.OpenBlocks.Peek().SetForLoopEnd("", "", "\r\n" + indent + CodeFormatting.IndentString + repeatedStatement.Trim());
    }

    /// <summary>
    /// Adds a C# statement to the source: after the current line (it is converted when its turn comes), or,
    /// for a statement that must run first, converted and placed before the line being converted.
    /// Only plain statements take a statement after them.
    /// </summary>
    public static void AddStatement(ref string line, InsertionPoint category, List<string> lines, int lineIndex, string statement, ref bool added, bool afterLine)
    {
        if (lines == null || statement.Trim().Length == 0)
            return;
        string indent = CodeText.GetLeadingWhitespace(line);
        if (afterLine)
        {
            if (category != InsertionPoint.OtherLine)
                return;
            lines.Insert(lineIndex + 1, indent + statement.Trim());
        }
        else
        {
            if (category == InsertionPoint.DoWhileBlock || StartsWithWord(line.TrimStart(), "ElseIf") || StartsWithWord(line.TrimStart(), "else"))
                return;
            line = indent + VBHelper.TranslateCode(statement.Trim(), true, null, false).Trim() + "\r\n" + line;
        }
        added = true;
    }

    private static bool StartsWithWord(string text, string word)
    {
        return text.StartsWith(word, StringComparison.Ordinal) && (text.Length == word.Length || !IdentifierHelper.IsIdentifierCharacter(text[word.Length]));
    }
}
