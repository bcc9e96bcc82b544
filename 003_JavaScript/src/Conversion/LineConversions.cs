using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Line-level steps of the line converter: inline comments, joined lines, declaration keywords, literals.
/// </summary>
internal static class LineConversions
{
    /// <summary>
    /// Takes the inline comments (`/* ... */`) out of the line; Restore writes them back as a trailing VB comment.
    /// </summary>
    public static void Protect(ref string line, List<string> store)
    {
        int start;
        while ((start = CodeText.IndexOfOutsideLiterals(line, "/*", 0, true)) > -1)
        {
            int end = line.IndexOf("*/", start + 2, StringComparison.Ordinal);
            if (end == -1)
                return;
            store.Add(line.Substring(start + 2, end - start - 2).Trim());
            line = line.Substring(0, start).TrimEnd() + (end + 2 < line.Length ? " " + line.Substring(end + 2).TrimStart() : "");
        }
    }

    /// <summary>
    /// Appends the comments taken out by Protect and restores the placeholders of string escapes and of `&amp;`.
    /// </summary>
    public static void Restore(ref string line, List<string> store)
    {
        foreach (string comment in store)
        {
            if (comment.Length > 0)
                line += " " + Comments.VBCommentToken + " " + comment;
        }
        store.Clear();
        Adjustments.RestoreTempEscapes(ref line);
        line = line.Replace(MemberTypeInfo.TempAmpersand, "&");
    }

    /// <summary>
    /// A statement whose parentheses or brackets are still open, or (other than a type's header) whose next line
    /// starts with `:` (a constructor initializer, a conditional's else part), continues on the next lines: they are joined
    /// (and become "ignore"); their trailing comments are kept. Lines that open a brace block (lambdas,
    /// initializers) are left to the lambda and initializer handling.
    /// </summary>
    public static void JoinContinuedLines(ref string line, List<string> lines, int lineIndex, ref string trailingComment)
    {
        JoinAttributeLines(ref line, lines, lineIndex);
        int depth = OpenBracketCount(line);
        int next = lineIndex + 1;
        while (next < lines.Count && (depth > 0 || lines[next].TrimStart().StartsWith(':') && !DeclarationParser.IsTypeDeclaration(line)) && line.IndexOf('{') == -1)
        {
            if (lines[next].IndexOf('{') > -1 || !JoinLine(ref line, lines, next, ref trailingComment))
                return;
            depth = OpenBracketCount(line);
            next++;
        }
        if (IsContinuedStatement(line, next < lines.Count ? lines[next] : ""))
            JoinUpToStatementEnd(ref line, lines, next, ref trailingComment);
    }

    /// <summary>
    /// A statement that goes on after its line although its brackets are closed: a LINQ query, an object or
    /// collection initializer whose brace opens at the line end or on the next line, a line that ends with `=`,
    /// or one that the next line continues.
    /// </summary>
    private static bool IsContinuedStatement(string line, string nextLine)
    {
        string trimmed = line.Trim();
        if (trimmed.Length == 0 || trimmed.EndsWith(';'))
            return false;
        if (trimmed.EndsWith('='))
            return true;
        if (trimmed.EndsWith('{'))
        {
            string before = trimmed.Substring(0, trimmed.Length - 1).TrimEnd();
            return !StatementLayout.IsBlockHeader(before) && (before.EndsWith('=') || CodeText.IndexOfWordOutsideLiterals(before, "new", 0, true) > -1);
        }
        string following = nextLine.TrimStart();
        if (following.StartsWith('{')) // after a statement or a variable declaration, not after a header
            return CodeText.IndexOfWordOutsideLiterals(trimmed, "new", 0, true) > -1 && !StatementLayout.IsBlockHeader(trimmed)
                && DeclarationParser.Categorize(trimmed, true, ConversionScope.Instance.GetCurrentTypeShortName(), false, out _) is StatementType.None or StatementType.FieldDeclaration;
        // the next line goes on with `.Member` or a binary operator (not a comment, ++ or --)
        if (following.StartsWith('.') || CodeParser.OperatorAfter(following, 0, out _).Length > 0 && !(following.StartsWith("//") || following.StartsWith("/*") || following.StartsWith("++") || following.StartsWith("--")))
            return true;
        int from = CodeText.IndexOfWordOutsideLiterals(trimmed, "from", 0, true);
        if (from == -1 || CodeText.IndexOfWordOutsideLiterals(trimmed, "in", from, true) == -1)
            return false;
        string beforeQuery = trimmed.Substring(0, from).TrimEnd();
        return beforeQuery.Length == 0 || beforeQuery.EndsWith('=') || beforeQuery == VBKeywords.Return;
    }

    /// <summary>
    /// The following lines are joined to the statement up to the one that ends it with `;` (they become "ignore";
    /// their trailing comments are kept).
    /// </summary>
    private static void JoinUpToStatementEnd(ref string line, List<string> lines, int next, ref string trailingComment)
    {
        for (; next < lines.Count && !line.TrimEnd().EndsWith(';'); next++)
        {
            if (!JoinLine(ref line, lines, next, ref trailingComment))
                return;
        }
    }

    /// <summary>
    /// Appends lines[next] to the statement (it becomes "ignore"; its trailing comment is kept); false, and nothing
    /// joined, for a line that can't go on a statement (already consumed, or a directive).
    /// </summary>
    private static bool JoinLine(ref string line, List<string> lines, int next, ref string trailingComment)
    {
        string continuation = lines[next];
        if (continuation == "ignore" || continuation.TrimStart().StartsWith('#'))
            return false;
        string comment;
        Comments.SplitTrailingComment(ref continuation, out comment);
        if (comment.Length > 0)
            trailingComment = trailingComment.Length > 0 ? trailingComment + " " + comment.TrimStart() : comment;
        continuation = continuation.Trim();
        line = line.TrimEnd() + (continuation.StartsWith('.') ? "" : " ") + continuation;
        lines[next] = "ignore";
        return true;
    }

    /// <summary>
    /// An attribute line (`[Obsolete]`, `[return: X]`) belongs to the declaration on the next code line: they are
    /// joined, so the attributes are converted with the declaration they apply to.
    /// </summary>
    private static void JoinAttributeLines(ref string line, List<string> lines, int lineIndex)
    {
        int next = lineIndex + 1;
        while (IsAttributeOnly(line) && next < lines.Count)
        {
            string nextLine = lines[next].Trim();
            if (nextLine.Length == 0)
            {
                next++;
                continue;
            }
            if (nextLine == "ignore" || nextLine.StartsWith('#') || nextLine.StartsWith("//", StringComparison.Ordinal))
                return;
            line = line.TrimEnd() + " " + nextLine;
            lines[next] = "ignore";
            next++;
        }
    }

    private static bool IsAttributeOnly(string line)
    {
        string trimmed = line.Trim();
        int index = 0;
        while (index < trimmed.Length && trimmed[index] == '[')
        {
            int close = Brackets.FindClosingBracket(trimmed, index);
            if (close == -1)
                return false;
            index = close + 1;
            while (index < trimmed.Length && char.IsWhiteSpace(trimmed[index]))
                index++;
        }
        return index > 0 && index == trimmed.Length;
    }

    /// <summary>
    /// A declaration that is not finished on its line (it ends with `=`, `,` or an operator, or has open
    /// brackets: an event with its initializer on the next lines) is joined with the following lines.
    /// </summary>
    public static void JoinDeclaration(ref string line, List<string> lines, int lineIndex)
    {
        for (int next = lineIndex + 1; IsUnfinished(line) && next < lines.Count && lines[next] != "ignore"; next++)
        {
            line = line.TrimEnd() + " " + lines[next].Trim();
            lines[next] = "ignore";
        }
    }

    /// <summary>
    /// A `using (...)` statement whose resource list continues on the next lines is joined into one line.
    /// </summary>
    public static void JoinUsingStatement(ref string line, List<string> lines, int lineIndex)
    {
        string unused = "";
        JoinContinuedLines(ref line, lines, lineIndex, ref unused);
    }

    /// <summary>
    /// Line preparation: trailing blanks go, and `};` (end of an initializer or type) becomes `}`.
    /// </summary>
    public static void PrepareLine(ref string line)
    {
        line = line.TrimEnd();
        if (line.TrimStart() == "};")
            line = line.Substring(0, line.Length - 1);
    }

    /// <summary>
    /// Statement preparation: a `with` expression (record copy) is marked for the WithExpressions note.
    /// </summary>
    public static void PrepareStatement(ref string line)
    {
        if (CodeText.IndexOfOutsideLiterals(line, " @with", 0, true) == -1)
        {
            line = CodeText.ReplaceWordOutsideLiterals(line, " with {", " @with {", true, true);
            line = CodeText.ReplaceWordOutsideLiterals(line, " with{", " @with{", true, true);
        }
    }

    /// <summary>
    /// Declaration modifiers without a VB counterpart are dropped (volatile, required, scoped).
    /// </summary>
    public static void ConvertDeclarationKeywords(ref string line)
    {
        foreach (string modifier in new[] { "volatile ", "required ", "scoped " })
        {
            if (CodeText.IndexOfWordOutsideLiterals(line, modifier.Trim(), 0, true) > -1)
                line = CodeText.ReplaceWordOutsideLiterals(line, modifier, "", false, true);
        }
    }

    /// <summary>
    /// C# type names in a declaration become VB type names; a nullable value type (`int? x`, `List&lt;int?&gt;`) is written
    /// Nullable&lt;int&gt;, which the final pass (ProcessNullable) writes in VB's short form.
    /// </summary>
    public static void ConvertDeclarationTypes(ref string line)
    {
        int index = 0;
        while ((index = CodeText.IndexOfOutsideLiterals(line, '?', index + 1)) > 0)
        {
            int start = index;
            while (start > 0 && (IdentifierHelper.IsIdentifierCharacter(line[start - 1]) || line[start - 1] == '.'))
                start--;
            string after = line.Substring(index + 1);
            string declarator = IdentifierHelper.ParseQualifiedNameAt(after.TrimStart(), 0);
            char next = CodeText.NextNonWhitespaceChar(after.TrimStart(), declarator.Length);
            if (start < index && (after.StartsWith('>') || after.StartsWith(',') || after.StartsWith(' ') && declarator.Length > 0 && next is '=' or ';' or ',' or ')' or '\0'))
                line = line.Substring(0, start) + "Nullable<" + line.Substring(start, index - start) + ">" + after;
        }
        Adjustments.ConvertTypeNames(ref line);
    }

    /// <summary>
    /// Binary literals and numeric literal suffixes: f to F, m to D (Decimal), d to R (Double); L, U, UL stay.
    /// </summary>
    public static void ConvertLiterals(ref string line)
    {
        Adjustments.ConvertBinaryLiterals(ref line);
        var result = new StringBuilder(line.Length);
        for (int index = 0; index < line.Length; index++)
        {
            int literalEnd = Brackets.LiteralEnd(line, index);
            if (literalEnd > index)
            {
                result.Append(line, index, literalEnd + 1 - index);
                index = literalEnd;
                continue;
            }
            char c = line[index];
            bool numberStart = char.IsDigit(c) && (index == 0 || !IdentifierHelper.IsIdentifierCharacter(line[index - 1]) && line[index - 1] != '.' && line[index - 1] != '&');
            if (!numberStart)
            {
                result.Append(c);
                continue;
            }
            int end = index;
            while (end < line.Length && (char.IsDigit(line[end]) || line[end] == '.' || line[end] == '_'))
                end++;
            result.Append(line, index, end - index);
            if (end < line.Length && !(end + 1 < line.Length && IdentifierHelper.IsIdentifierCharacter(line[end + 1])))
            {
                switch (line[end])
                {
                    case 'f':
                    case 'F':
                        result.Append('F');
                        end++;
                        break;
                    case 'm':
                    case 'M':
                        result.Append('D');
                        end++;
                        break;
                    case 'd':
                    case 'D':
                        result.Append('R');
                        end++;
                        break;
                }
            }
            index = end - 1;
        }
        line = result.ToString();
    }

    /// <summary>
    /// Final clean-up of a statement: a leftover empty statement `;` and trailing blanks go.
    /// </summary>
    public static void FinishStatement(ref string line)
    {
        line = line.TrimEnd();
        if (line.EndsWith(';') && CodeText.IndexOfOutsideLiterals(line, ";", 0, true) == line.Length - 1)
            line = line.Substring(0, line.Length - 1).TrimEnd();
    }

    /// <summary>
    /// Interface members: the access and inheritance modifiers VB doesn't allow there are dropped;
    /// a member with an implementation (static, sealed) can't be declared and is skipped (commented out).
    /// </summary>
    public static void CheckInterfaceMember(ref string line, out bool skip)
    {
        skip = CodeText.IndexOfWordOutsideLiterals(line, "sealed", 0, true) > -1 || CodeText.IndexOfWordOutsideLiterals(line, "static", 0, true) > -1;
        foreach (string modifier in new[] { "public ", "internal ", "abstract ", "virtual " })
            line = CodeText.ReplaceWordOutsideLiterals(line, modifier, "", false, true);
        if (skip)
            line = Comments.CommentOut(line);
    }

    /// <summary>
    /// A property's `init` accessor (C# 9) becomes a `set` accessor, VB's nearest counterpart.
    /// </summary>
    public static void CheckPropertyHeader(string line, List<string> lines, int lineIndex, StringBuilder output)
    {
        int depth = 0;
        for (int next = lineIndex + 1; next < lines.Count; next++)
        {
            string trimmed = lines[next].Trim();
            if (trimmed == "{")
                depth++;
            else if (trimmed == "}" && --depth <= 0)
                return;
            else if (depth == 1 && (trimmed == "init" || trimmed == "init;" || trimmed.StartsWith("init ", StringComparison.Ordinal) || trimmed.EndsWith(" init;", StringComparison.Ordinal)))
                lines[next] = CodeText.ReplaceWordOutsideLiterals(lines[next], "init", "set", false, true);
            else if (depth == 0 && trimmed.Length > 0)
                return;
        }
    }

    /// <summary>
    /// `unchecked(expr)` and `checked(expr)` keep only the expression; isUnchecked tells an unchecked one was found.
    /// </summary>
    public static void ExtractUnchecked(ref string line, out bool isUnchecked)
    {
        isUnchecked = false;
        foreach (string keyword in new[] { "unchecked", "checked" })
        {
            int index;
            while ((index = CodeText.IndexOfWordOutsideLiterals(line, keyword, 0, true)) > -1)
            {
                int open = index + keyword.Length;
                if (CodeText.NextNonWhitespaceChar(line, open) != '(')
                    break;
                open = line.IndexOf('(', open);
                int close = Brackets.FindClosingBracket(line, open);
                if (close == -1)
                    break;
                line = line.Substring(0, index) + "(" + line.Substring(open + 1, close - open - 1) + ")" + line.Substring(close + 1);
                isUnchecked |= keyword == "unchecked";
            }
        }
    }

    /// <summary>
    /// The number of `case` labels directly in the body of the switch that starts at lineIndex.
    /// </summary>
    public static void CountCases(List<string> lines, int lineIndex, ref int caseCount)
    {
        caseCount = 0;
        int depth = 0;
        for (int next = lineIndex + 1; next < lines.Count; next++)
        {
            string trimmed = lines[next].Trim();
            if (trimmed == "{")
                depth++;
            else if (trimmed == "}" && --depth == 0)
                return;
            else if (depth == 1 && trimmed.StartsWith(CSharpKeywords.Case + " ", StringComparison.Ordinal))
                caseCount++;
        }
    }

    private static bool IsUnfinished(string line)
    {
        string trimmed = line.TrimEnd();
        return trimmed.Length > 0 && !trimmed.EndsWith(';') && ("=,+-*/.(<".IndexOf(trimmed[trimmed.Length - 1]) > -1 || OpenBracketCount(trimmed) > 0);
    }

    private static int OpenBracketCount(string line)
    {
        int depth = 0;
        for (int index = 0; index < line.Length; index++)
        {
            int literalEnd = Brackets.LiteralEnd(line, index);
            if (literalEnd > index)
            {
                index = literalEnd;
                continue;
            }
            if (line[index] == '/' && index + 1 < line.Length && line[index + 1] == '/')
                break;
            if (line[index] == '(' || line[index] == '[')
                depth++;
            else if (line[index] == ')' || line[index] == ']')
                depth--;
        }
        return depth;
    }
}
