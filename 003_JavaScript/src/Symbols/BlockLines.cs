using System.Collections.Generic;

/// <summary>Blocks of source lines: closing locals by level, finding, skipping and commenting out brace blocks.</summary>
internal static class BlockLines
{
    private static readonly string[] controlKeywords = ["if", "else", "for", "foreach", "while", "using", "lock", "fixed"];

    /// <summary>Mark the locals declared at this block level or deeper as closed.</summary>
    public static void CloseBlock(int blockLevel, List<VariableSymbol> locals)
    {
        foreach (VariableSymbol local in locals)
        {
            if (local.BlockLevel >= blockLevel)
            {
                local.BlockLevel = -1;
            }
        }
    }

    /// <summary>A `{` block follows the line (on it or on the next code line).</summary>
    public static bool IsFollowedByBlock(string line, List<string> lines, int lineIndex)
    {
        if (line.TrimEnd().EndsWith('{'))
        {
            return true;
        }
        int nextLine = CodeParser.NextCodeLine(lines, lineIndex + 1, true);
        return nextLine > -1 && lines[nextLine].TrimStart().StartsWith('{');
    }

    /// <summary>Index of the line with the `}` that closes the `{` on the given line, or -1.</summary>
    public static int FindClosingBrace(List<string> lines, int braceLine)
    {
        int depth = 0;
        for (int index = braceLine; index > -1 && index < lines.Count; index++)
        {
            string code = lines[index];
            int commentIndex = CodeText.IndexOfOutsideLiterals(code, "//", 0);
            if (commentIndex > -1)
            {
                code = code.Substring(0, commentIndex);
            }
            foreach (char current in StripStrings(code))
            {
                depth += current == '{' ? 1 : current == '}' ? -1 : 0;
            }
            if (depth <= 0)
            {
                return index;
            }
        }
        return -1;
    }

    private static string StripStrings(string code)
    {
        System.Text.StringBuilder result = new();
        char quote = '\0';
        for (int index = 0; index < code.Length; index++)
        {
            char current = code[index];
            if (quote != '\0')
            {
                if (current == '\\')
                {
                    index++;
                }
                else if (current == quote)
                {
                    quote = '\0';
                }
            }
            else if (current == '"' || current == '\'')
            {
                quote = current;
            }
            else
            {
                result.Append(current);
            }
        }
        return result.ToString();
    }

    /// <summary>Index of the closing-brace line of the block that follows the line, or -1.</summary>
    public static int FindBlockEnd(List<string> lines, int lineIndex)
    {
        int braceLine = lines[lineIndex].TrimEnd().EndsWith('{') ? lineIndex : CodeParser.NextCodeLine(lines, lineIndex + 1, true);
        return braceLine > -1 && (braceLine == lineIndex || lines[braceLine].TrimStart().StartsWith('{')) ? FindClosingBrace(lines, braceLine) : -1;
    }

    /// <summary>Find the text (as a word) in the lines after lineIndex, up to the end of the enclosing block.</summary>
    public static bool FindInBlock(IReadOnlyList<string> lines, string text, int lineIndex, bool caseSensitive, bool includeNestedTypes, out int foundIndex, string stopText, bool stopAtBlank)
    {
        int depth = 0;
        for (int index = lineIndex + 1; index < lines.Count; index++)
        {
            string line = lines[index];
            if (CodeText.IndexOfWordOutsideLiterals(line, text, 0, true) > -1)
            {
                foundIndex = index;
                return true;
            }
            foreach (char current in StripStrings(line))
            {
                depth += current == '{' ? 1 : current == '}' ? -1 : 0;
            }
            if (depth < 0 || stopText.Length > 0 && CodeText.IndexOfWordOutsideLiterals(line, stopText, 0, true) > -1 || stopAtBlank && line.Trim().Length == 0)
            {
                break;
            }
        }
        foundIndex = -1;
        return false;
    }

    /// <summary>Replace the lines of the block that follows the line with "ignore".</summary>
    public static void SkipMemberBody(List<string> lines, int lineIndex)
    {
        int endLine = FindBlockEnd(lines, lineIndex);
        int startLine = lines[lineIndex].TrimEnd().EndsWith('{') ? lineIndex + 1 : CodeParser.NextCodeLine(lines, lineIndex + 1, true);
        for (int index = startLine; endLine > -1 && index <= endLine; index++)
        {
            lines[index] = "ignore";
        }
    }

    /// <summary>Skip the declaration: the line and its following block are ignored.</summary>
    public static void SkipBlock(ref string line, List<string> lines, int lineIndex)
    {
        SkipMemberBody(lines, lineIndex);
        line = "ignore";
        lines[lineIndex] = line;
    }

    /// <summary>Comment out the line and the block that follows it.</summary>
    public static void CommentOutBlock(ref string line, List<string> lines, int lineIndex)
    {
        CommentOutFollowingBlock(lines, lineIndex);
        line = Comments.CommentOut(line);
    }

    public static void CommentOutFollowingBlock(List<string> lines, int lineIndex)
    {
        int endLine = IsFollowedByBlock(lines[lineIndex], lines, lineIndex) ? FindBlockEnd(lines, lineIndex) : -1;
        for (int index = lineIndex + 1; index <= endLine; index++)
        {
            if (lines[index].Trim().Length > 0)
            {
                lines[index] = Comments.CommentOut(lines[index]);
            }
        }
    }

    /// <summary>`do` block: put the `while (...)` that follows the closing brace on the brace's line.</summary>
    public static void JoinDoWhileCondition(List<string> lines, int lineIndex)
    {
        int endLine = FindBlockEnd(lines, lineIndex);
        if (endLine == -1 || lines[endLine].Trim() != "}")
        {
            return;
        }
        int whileLine = CodeParser.NextCodeLine(lines, endLine + 1, true);
        if (whileLine > -1 && CodeText.StartsWithAtIndex(lines[whileLine].TrimStart(), 0, "while", false, true))
        {
            lines[endLine] = lines[endLine].TrimEnd() + " " + lines[whileLine].Trim();
            lines[whileLine] = "ignore";
        }
    }

    /// <summary>
    /// Give the body of the control statement at lineIndex braces when it has none (a `{` line before and a `}` line
    /// after the single body statement, with the header's indent); nothing when a `{` follows or the body is on the line.
    /// </summary>
    public static void AddMissingBraces(List<string> lines, int lineIndex)
    {
        if (IsFollowedByBlock(lines[lineIndex], lines, lineIndex) || HasInlineBody(lines[lineIndex]))
        {
            return;
        }
        int bodyLine = CodeParser.NextCodeLine(lines, lineIndex + 1, true);
        if (bodyLine == -1)
        {
            return;
        }
        int endLine = StatementEnd(lines, bodyLine);
        string indent = CodeText.GetLeadingWhitespace(lines[lineIndex]);
        lines.Insert(endLine + 1, indent + "}");
        lines.Insert(bodyLine, indent + "{");
    }

    /// <summary>The control statement has its body on the same line (`if (x) return;`).</summary>
    private static bool HasInlineBody(string line)
    {
        string text = line.Trim();
        string keyword = LeadingKeyword(text);
        if (keyword == "else")
        {
            string rest = text.Substring(4).Trim();
            return rest.Length > 0 && (!rest.StartsWith("if", System.StringComparison.Ordinal) || HasInlineBody(rest));
        }
        int openIndex = text.IndexOf('(');
        int closeIndex = openIndex > -1 ? Brackets.FindClosingBracket(text, openIndex) : -1;
        return closeIndex > -1 && text.Substring(closeIndex + 1).Trim().TrimEnd('{').Trim().Length > 0;
    }

    private static string LeadingKeyword(string text)
    {
        foreach (string keyword in controlKeywords)
        {
            if (text.StartsWith(keyword, System.StringComparison.Ordinal) && (text.Length == keyword.Length || !IdentifierHelper.IsIdentifierCharacter(text[keyword.Length])))
            {
                return keyword;
            }
        }
        return "";
    }

    /// <summary>Last line of the statement that starts at the line (a block, a nested control statement, or up to `;`).</summary>
    private static int StatementEnd(List<string> lines, int startLine)
    {
        string text = lines[startLine].Trim();
        if (IsFollowedByBlock(text, lines, startLine))
        {
            int blockEnd = FindBlockEnd(lines, startLine);
            return blockEnd > -1 ? WithElse(lines, blockEnd, text) : startLine;
        }
        if (LeadingKeyword(text).Length > 0 && !HasInlineBody(text))
        {
            int bodyLine = CodeParser.NextCodeLine(lines, startLine + 1, true);
            return bodyLine == -1 ? startLine : WithElse(lines, StatementEnd(lines, bodyLine), text);
        }
        int endLine = startLine;
        while (endLine + 1 < lines.Count && !lines[endLine].TrimEnd().EndsWith(';') && !lines[endLine].TrimEnd().EndsWith('}'))
        {
            endLine++;
        }
        return WithElse(lines, endLine, text);
    }

    /// <summary>An `if` statement (or an `else if` part) continues with its `else` part.</summary>
    private static int WithElse(List<string> lines, int endLine, string statement)
    {
        if (LeadingKeyword(LeadingKeyword(statement) == "else" ? statement.Substring(4).Trim() : statement) != "if")
        {
            return endLine;
        }
        int nextLine = CodeParser.NextCodeLine(lines, endLine + 1, true);
        return nextLine > -1 && LeadingKeyword(lines[nextLine].Trim()) == "else" ? StatementEnd(lines, nextLine) : endLine;
    }
}
