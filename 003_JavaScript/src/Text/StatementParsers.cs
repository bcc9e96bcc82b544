using System;

// Small C# statement parsers: for(;;) header, declarator, trailing type of a modifier list, casts, catch filters.
internal static class StatementParsers
{
    // Splits "for (initializer; condition; iterator)" into its three parts ("" for a missing part).
    public static void SplitForHeader(string line, out string initializer, out string condition, out string iterator)
    {
        initializer = condition = iterator = "";
        int open = line.IndexOf('(');
        System.Collections.Generic.List<string> parts = SplitStatements(Brackets.GetRawContents(line, open));
        if (parts.Count > 0)
            initializer = parts[0];
        if (parts.Count > 1)
            condition = parts[1];
        if (parts.Count > 2)
            iterator = parts[2];
    }

    private static System.Collections.Generic.List<string> SplitStatements(string text)
    {
        var parts = new System.Collections.Generic.List<string>();
        int start = 0;
        for (int index = 0; index < text.Length; index++)
        {
            int end = Brackets.LiteralEnd(text, index);
            if (end > index)
                index = end;
            else if (text[index] == ';' && Brackets.GetDepth(text, index) == 0)
            {
                parts.Add(text.Substring(start, index - start).Trim());
                start = index + 1;
            }
        }
        parts.Add(text.Substring(start).Trim());
        return parts;
    }

    // Splits a declarator ("int i = 0", "j = 10", "var x") into name, type ("" when none) and value.
    public static void SplitDeclarator(string declarator, bool mayHaveType, out string name, out string typeName, out string value)
    {
        string left = declarator.Trim();
        value = "";
        for (int index = 0; index < left.Length; index++)
        {
            if (left[index] == '=' && Brackets.GetDepth(left, index) == 0 && (index + 1 == left.Length || left[index + 1] != '='))
            {
                value = left.Substring(index + 1).Trim();
                left = left.Substring(0, index).Trim();
                break;
            }
        }
        name = IdentifierHelper.ParseIdentifierBefore(left, -1);
        typeName = mayHaveType ? left.Substring(0, left.Length - name.Length).Trim() : "";
    }

    // The type at the end of a member's modifier list ("public static List<int>" -> "List<int>").
    public static string GetTrailingType(string modifiersAndType)
    {
        int start = modifiersAndType.Length;
        while (start > 0 && modifiersAndType[start - 1] == ' ')
            start--;
        while (start > 0)
        {
            char c = modifiersAndType[start - 1];
            if (c == ']' || c == ')' || c == '>')
            {
                int open = Brackets.FindOpeningBracket(modifiersAndType, start - 1);
                if (open == -1)
                    break;
                start = open;
            }
            else if (IdentifierHelper.IsIdentifierCharacter(c) || c == '.' || c == '?' || c == '@' || c == ':')
                start--;
            else
                break;
        }
        return modifiersAndType.Substring(start);
    }

    // A catch filter written as "if (condition)".
    public static bool IsIfCatchFilter(string line)
    {
        string text = line.Trim();
        if (!text.StartsWith(CSharpKeywords.If, StringComparison.Ordinal))
            return false;
        int open = 2;
        while (open < text.Length && text[open] == ' ')
            open++;
        return open < text.Length && text[open] == '(' && Brackets.FindClosingBracket(text, open) == text.Length - 1;
    }

    // A C# cast "(Type)operand" at open: closeParenIndex is its ")", castType the type and operand the raw text
    // after the ")" that the cast applies to. A parenthesized name followed by "=>" (a lambda parameter) also
    // matches, with an empty operand.
    public static bool TryParseCast(ref string line, int open, out int closeParenIndex, out string castType, out string operand)
    {
        castType = operand = "";
        closeParenIndex = Brackets.FindClosingBracket(line, open);
        if (open < 0 || closeParenIndex == -1 || (open > 0 && (IdentifierHelper.IsIdentifierCharacter(line[open - 1]) || line[open - 1] == ')' || line[open - 1] == ']')))
            return false;
        string type = line.Substring(open + 1, closeParenIndex - open - 1).Trim();
        CodeParser.SplitTypeName(type, out string baseName, out _, out string suffix);
        if (baseName.Length == 0 || !IdentifierHelper.IsValidQualifiedName(baseName) || suffix.Trim('[', ']', ',', '?', ' ').Length > 0)
            return false;
        string after = line.Substring(closeParenIndex + 1).TrimStart();
        if (after.StartsWith("=>", StringComparison.Ordinal))
        {
            castType = type;
            operand = line.Substring(closeParenIndex + 1, line.Length - closeParenIndex - 1 - after.Length);
            return true;
        }
        bool builtIn = KeywordHelper.IsCSharpKeyword(baseName);
        if (after.Length == 0 || !(IdentifierHelper.IsIdentifierStartCharacter(after[0]) || after[0] == '(' || after[0] == '"' || after[0] == '\'' || char.IsDigit(after[0]) ||
            (builtIn && (after[0] == '-' || after[0] == '+' || after[0] == '!' || after[0] == '~'))))
            return false;
        string firstWord = IdentifierHelper.ParseIdentifierAt(after, 0);
        if (!builtIn && KeywordHelper.IsCSharpKeyword(firstWord) && firstWord != "new" && firstWord != "this" && firstWord != "base" && firstWord != "typeof" && firstWord != "default")
            return false;
        castType = type;
        operand = CodeParser.GetOperandAfter(line, closeParenIndex);
        return operand.Trim().Length > 0;
    }
}
