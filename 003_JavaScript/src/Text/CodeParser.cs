using System;
using System.Collections.Generic;

// Expression and line helpers: operands before/after an index, ternary parts, literals, type-name splitting,
// next/previous code line. (Statement insertion, IdentifyLineCategory to AddStatement, is added by the line converter in its own file.)
internal static partial class CodeParser
{
    private const string operatorChars = "+-*/%&|^<>!=?~:";
    private static readonly string[] binaryOperators =
    {
        "<<=", ">>=", "??", "==", "!=", "<=", ">=", "&&", "||", "<<", ">>", "+", "-", "*", "/", "%", "&", "|", "^", "<", ">"
    };
    private static readonly HashSet<string> prefixWords = new HashSet<string>(StringComparer.Ordinal)
    {
        "New", "new", "Not", "AddressOf", "TypeOf"
    };
    private static readonly HashSet<string> statementWords = new HashSet<string>(StringComparer.Ordinal)
    {
        "Return", "return", "Throw", "throw", "yield", "Yield", "Case", "case", "await", "Await", "If", "While", "ElseIf"
    };
    private static readonly HashSet<string> genericCollectionTypes = new HashSet<string>(StringComparer.Ordinal)
    {
        "List", "IList", "ICollection", "IEnumerable", "IReadOnlyList", "IReadOnlyCollection", "HashSet", "ISet",
        "SortedSet", "Queue", "Stack", "LinkedList", "Collection", "ObservableCollection", "ReadOnlyCollection",
        "BlockingCollection", "ConcurrentBag", "ConcurrentQueue", "ConcurrentStack"
    };

    public static bool IsOperatorChar(char c) => operatorChars.IndexOf(c) > -1;

    // The name (last part before "<...>(") belongs to a generic collection whose type argument is the element type.
    public static bool IsGenericCollectionType(string name) => genericCollectionTypes.Contains(GetSimpleName(GetBaseName(name)));

    internal static string GetBaseName(string typeName)
    {
        SplitTypeName(typeName, out string baseName, out _, out _);
        return baseName;
    }

    // A literal (numeric, string, char, True/False/Nothing/null), so nothing can assign to it.
    public static bool IsLiteral(string text)
    {
        text = text.Trim();
        if (text.Length == 0)
            return false;
        if (text == "True" || text == "False" || text == "Nothing" || text == "true" || text == "false" || text == "null")
            return true;
        if (Brackets.LiteralEnd(text, 0) is int end && end > 0)
            return end >= text.Length - 2 && (end == text.Length - 1 || char.ToLowerInvariant(text[text.Length - 1]) == 'c');
        return KnownNames.IsNumericLiteral(text);
    }

    public static bool IsNumericConstant(string text) => KnownNames.IsNumericLiteral(text.Trim());

    // A literal or nothing at all: not something that can be assigned.
    public static bool IsLiteralOrEmpty(string text) => text.Trim().Length == 0 || IsLiteral(text);

    // Start of the condition of the ternary whose "?" is at questionIndex (first non-blank character when skipBlanks).
    public static void FindTernaryConditionStart(string line, int questionIndex, bool skipBlanks, out int conditionStart)
    {
        bool[] mask = Brackets.LiteralMask(line);
        int depth = 0;
        int start = 0;
        int closeIndex = -1;
        for (int i = questionIndex - 1; i >= 0; i--)
        {
            if (mask[i])
                continue;
            char c = line[i];
            if (c == ')' || c == ']' || c == '}')
            {
                if (depth++ == 0)
                    closeIndex = i;
            }
            else if (c == '(' || c == '[' || c == '{')
            {
                if (depth-- == 0)
                {
                    start = i + 1;
                    break;
                }
                if (depth == 0 && i > 0 && IdentifierHelper.ParseIdentifierBefore(line, i - 1) is "Function" or "Sub") // a lambda's header: the body is the condition
                {
                    start = closeIndex + 1;
                    break;
                }
            }
            else if (depth == 0 && (c == ',' || c == ';' || c == ':' || c == '?' && (i == 0 || line[i - 1] != '?') && (i + 1 >= line.Length || line[i + 1] != '?')))
            {
                start = i + 1;
                break;
            }
            else if (depth == 0 && c == '=' && IsAssignmentAt(line, i))
            {
                start = i + 1;
                break;
            }
            else if (depth == 0 && c == ' ' && statementWords.Contains(IdentifierHelper.ParseIdentifierBefore(line, i - 1)) && !IdentifierHelper.HasQualifier(line, i - IdentifierHelper.ParseIdentifierBefore(line, i - 1).Length))
            {
                start = i + 1;
                break;
            }
        }
        while (skipBlanks && start < questionIndex && char.IsWhiteSpace(line[start]))
            start++;
        conditionStart = start;
    }

    // An "=" that assigns (also "+=", "=>"), not one of "==", "!=", "<=", ">=".
    private static bool IsAssignmentAt(string line, int index)
    {
        char before = index > 0 ? line[index - 1] : ' ';
        char after = index + 1 < line.Length ? line[index + 1] : ' ';
        if (after == '=' || before == '=' || before == '!')
            return false;
        if ((before == '<' || before == '>') && !(index > 1 && line[index - 2] == before))
            return false;
        return true;
    }

    // The ":" that matches the ternary "?" at questionIndex; -1 if none.
    public static int FindTernaryColon(string line, int questionIndex)
    {
        int depth = 0;
        int pending = 1;
        for (int i = questionIndex + 1; i < line.Length; i++)
        {
            int end = Brackets.LiteralEnd(line, i);
            if (end > i)
            {
                i = end;
                continue;
            }
            char c = line[i];
            if (c == '(' || c == '[' || c == '{')
                depth++;
            else if (c == ')' || c == ']' || c == '}')
            {
                if (depth-- == 0)
                    return -1;
            }
            else if (depth == 0 && (c == ',' || c == ';'))
                return -1;
            else if (depth == 0 && c == '?')
            {
                if (i + 1 < line.Length && (line[i + 1] == '?' || line[i + 1] == '.' || line[i + 1] == '['))
                    i++;
                else
                    pending++;
            }
            else if (depth == 0 && c == ':' && !(i + 1 < line.Length && line[i + 1] == ':') && --pending == 0)
                return i;
        }
        return -1;
    }

    // Last character of the "else" operand that follows the ternary ":" at colonIndex.
    public static void FindTernaryElseEnd(string line, int colonIndex, out int operandEnd)
    {
        int depth = 0;
        int nested = 0;
        int stop = line.Length;
        for (int i = colonIndex + 1; i < line.Length; i++)
        {
            int end = Brackets.LiteralEnd(line, i);
            if (end > i)
            {
                i = end;
                continue;
            }
            char c = line[i];
            if (c == '(' || c == '[' || c == '{')
                depth++;
            else if (c == ')' || c == ']' || c == '}')
            {
                if (depth-- == 0)
                {
                    stop = i;
                    break;
                }
            }
            else if (depth == 0 && (c == ',' || c == ';' || (c == ':' && nested-- == 0)))
            {
                stop = i;
                break;
            }
            else if (depth == 0 && c == '?')
            {
                if (i + 1 < line.Length && (line[i + 1] == '?' || line[i + 1] == '.' || line[i + 1] == '['))
                    i++;
                else
                    nested++;
            }
        }
        operandEnd = stop - 1;
        while (operandEnd > colonIndex && char.IsWhiteSpace(line[operandEnd]))
            operandEnd--;
    }

    // The text holds a (not yet converted) ternary "? :".
    public static bool ContainsTernary(string text)
    {
        for (int i = 0; i < text.Length; i++)
        {
            int end = Brackets.LiteralEnd(text, i);
            if (end > i)
            {
                i = end;
                continue;
            }
            if (text[i] == '?' && !IsNullOperatorAt(text, i) && FindTernaryColon(text, i) > -1)
                return true;
        }
        return false;
    }

    // The "?" at index belongs to "??", "?." or "?[".
    private static bool IsNullOperatorAt(string text, int index)
    {
        return index + 1 < text.Length && (text[index + 1] == '?' || text[index + 1] == '.' || text[index + 1] == '[') || index > 0 && text[index - 1] == '?';
    }

    public static bool TryParseTernary(string text, out int whenTruePosition, out string whenTrue, out int whenFalsePosition, out string whenFalse)
    {
        whenTruePosition = whenFalsePosition = -1;
        whenTrue = whenFalse = "";
        for (int i = 0; i < text.Length; i++)
        {
            int end = Brackets.LiteralEnd(text, i);
            if (end > i)
            {
                i = end;
                continue;
            }
            if (text[i] != '?' || IsNullOperatorAt(text, i) || Brackets.GetDepth(text, i) != 0)
                continue;
            int colon = FindTernaryColon(text, i);
            if (colon == -1)
                continue;
            whenTrue = text.Substring(i + 1, colon - i - 1).Trim();
            whenTruePosition = whenTrue.Length > 0 ? text.IndexOf(whenTrue, i + 1, StringComparison.Ordinal) : i + 1;
            whenFalse = text.Substring(colon + 1).Trim();
            whenFalsePosition = whenFalse.Length > 0 ? text.IndexOf(whenFalse, colon + 1, StringComparison.Ordinal) : colon + 1;
            return true;
        }
        return false;
    }

    // Ternary branches that are left alone: empty, null/Nothing/default, throw expressions and nested ternaries.
    public static bool IsExcludedOperand(string operand)
    {
        operand = operand.Trim();
        return operand.Length == 0 || operand == "null" || operand == "Nothing" || operand == "default" ||
            operand.StartsWith("throw ", StringComparison.Ordinal) || ContainsTernary(operand);
    }

    // The binary operator that follows index (blanks skipped); "" if none.
    public static string OperatorAfter(string text, int index, out int operatorIndex)
    {
        operatorIndex = index;
        while (operatorIndex < text.Length && char.IsWhiteSpace(text[operatorIndex]))
            operatorIndex++;
        foreach (string op in binaryOperators)
        {
            if (string.CompareOrdinal(text, operatorIndex, op, 0, op.Length) == 0)
                return op;
        }
        operatorIndex = -1;
        return "";
    }

    // The binary operator that ends just before index (blanks skipped); "" if none.
    public static string OperatorBefore(string text, int index)
    {
        int end = Math.Min(index, text.Length);
        while (end > 0 && char.IsWhiteSpace(text[end - 1]))
            end--;
        foreach (string op in binaryOperators)
        {
            if (end >= op.Length && string.CompareOrdinal(text, end - op.Length, op, 0, op.Length) == 0)
                return op;
        }
        return "";
    }

    // Index of the "{" of the object/collection initializer that follows the "New" at newIndex; -1 if none.
    public static int FindInitializerBrace(string line, int newIndex)
    {
        for (int i = newIndex + 3; i < line.Length; i++)
        {
            char c = line[i];
            if (c == '{')
                return i;
            if (c == '(' || c == '[')
            {
                i = Brackets.FindClosingBracket(line, i);
                if (i == -1)
                    return -1;
            }
            else if (c == ')' || c == ']' || c == '}' || c == ',' || c == ';' || c == '=' || c == '"')
                return -1;
        }
        return -1;
    }

    // Index of the "(" of the argument list after the name at nameIndex; explicit type arguments
    // ("(Of ...)" or "<...>") between the name and the list are returned in typeArguments.
    public static int FindArgumentListStart(string line, int nameIndex, string name, out string typeArguments)
    {
        typeArguments = "";
        int index = nameIndex + name.Length;
        while (index < line.Length && line[index] == ' ')
            index++;
        if (index >= line.Length)
            return -1;
        bool ofList = line[index] == '(' && string.CompareOrdinal(line, index, "(Of ", 0, 4) == 0;
        if (ofList || line[index] == '<')
        {
            int close = Brackets.FindClosingBracket(line, index);
            if (close == -1)
                return -1;
            typeArguments = line.Substring(index, close + 1 - index);
            index = close + 1;
            while (index < line.Length && line[index] == ' ')
                index++;
        }
        return index < line.Length && line[index] == '(' ? index : -1;
    }

    public static int FindArgumentListStart(string line, int nameIndex, string name) => FindArgumentListStart(line, nameIndex, name, out _);

    // Splits a type ("System.List<int>[]", "List(Of Integer)()", "int?") into its name, its generic part
    // (with any nested-type suffix such as ".KeyCollection") and its array/nullable suffix.
    public static void SplitTypeName(string typeName, out string baseName, out string genericPart, out string arraySuffix)
    {
        string text = typeName.Trim();
        int nameEnd = 0;
        while (nameEnd < text.Length && (IdentifierHelper.IsIdentifierCharacter(text[nameEnd]) || text[nameEnd] == '.' || text[nameEnd] == '@' || text[nameEnd] == ':'))
            nameEnd++;
        int genericEnd = nameEnd;
        bool isGeneric = nameEnd < text.Length && (text[nameEnd] == '<' ||
            string.CompareOrdinal(text, nameEnd, "(Of ", 0, 4) == 0);
        if (isGeneric)
        {
            int close = Brackets.FindClosingBracket(text, nameEnd);
            genericEnd = close == -1 ? text.Length : close + 1;
            while (genericEnd < text.Length && text[genericEnd] == '.')
            {
                genericEnd++;
                while (genericEnd < text.Length && IdentifierHelper.IsIdentifierCharacter(text[genericEnd]))
                    genericEnd++;
            }
        }
        baseName = text.Substring(0, nameEnd).Trim();
        genericPart = text.Substring(nameEnd, genericEnd - nameEnd);
        arraySuffix = text.Substring(genericEnd).Trim();
    }

    // The type name without its namespace/qualifier ("System.Collections.IEnumerable" -> "IEnumerable").
    public static string GetSimpleName(string typeName)
    {
        int depth = 0;
        for (int i = typeName.Length - 1; i >= 0; i--)
        {
            char c = typeName[i];
            if (c == ')' || c == '>')
                depth++;
            else if (c == '(' || c == '<')
                depth--;
            else if (c == '.' && depth == 0)
                return typeName.Substring(i + 1);
        }
        return typeName;
    }

    private static bool IsCommentOrBlank(string line, bool skipDirectives)
    {
        string trimmed = line.Trim();
        return trimmed.Length == 0 || trimmed == "ignore" || trimmed.StartsWith("//", StringComparison.Ordinal) ||
            trimmed.StartsWith("/*", StringComparison.Ordinal) || trimmed[0] == '\'' || (skipDirectives && trimmed[0] == '#');
    }

    // Next line at or after start that is not blank; -1 if none.
    public static int NextNonBlankLine(IReadOnlyList<string> lines, int start)
    {
        for (int i = Math.Max(start, 0); i < lines.Count; i++)
        {
            string trimmed = lines[i].Trim();
            if (trimmed.Length > 0 && trimmed != "ignore")
                return i;
        }
        return -1;
    }

    // Next code line (not blank, not a comment; not a # directive either when skipDirectives) at or after start; -1 if none.
    public static int NextCodeLine(IReadOnlyList<string> lines, int start, bool skipDirectives = false)
    {
        for (int i = Math.Max(start, 0); i < lines.Count; i++)
        {
            if (!IsCommentOrBlank(lines[i], skipDirectives))
                return i;
        }
        return -1;
    }

    // Previous code line at or before start; -1 if none.
    public static int PreviousCodeLine(IReadOnlyList<string> lines, int start)
    {
        for (int i = Math.Min(start, lines.Count - 1); i >= 0; i--)
        {
            if (!IsCommentOrBlank(lines[i], false))
                return i;
        }
        return -1;
    }

    // Finds the argument range of the call whose "(" is at argsParen (blanks before the "(" are removed);
    // false when the call has no closing parenthesis or no arguments.
    public static bool TryGetArgumentRange(ref string line, ref int position, ref int argsParen, out int argsStart, out int argsEnd)
    {
        argsStart = argsEnd = -1;
        while (argsParen > position && argsParen > 0 && line[argsParen - 1] == ' ' && argsParen - 1 > 0 && IdentifierHelper.IsIdentifierCharacter(line[argsParen - 2]))
        {
            line = line.Remove(argsParen - 1, 1);
            argsParen--;
        }
        int close = Brackets.FindClosingBracket(line, argsParen);
        if (close == -1 || line.Substring(argsParen + 1, close - argsParen - 1).Trim().Length == 0)
            return false;
        argsStart = argsParen + 1;
        argsEnd = close - 1;
        return true;
    }

    // The operand that ends just before index (a name, literal or bracket group with its member accesses,
    // calls and indexers; "New" and the prefix operators ! and ~ included), with the blanks between it and index
    // (callers trim it; "" when there is no operand). With UnaryOps, prefix - and + are included as well.
    public static string GetOperandBefore(string text, int index, OperandOptions mode = OperandOptions.None)
    {
        int end = Math.Min(index, text.Length);
        while (end > 0 && char.IsWhiteSpace(text[end - 1]))
            end--;
        bool[] mask = Brackets.LiteralMask(text);
        int i = end - 1;
        int start = end;
        while (i >= 0)
        {
            char c = text[i];
            int elementStart;
            if (mask[i])
            {
                elementStart = i;
                while (elementStart > 0 && mask[elementStart - 1])
                    elementStart--;
            }
            else if (c == ')' || c == ']' || c == '}' || (c == '>' && Brackets.FindGenericOpeningBracket(text, i) > -1))
                elementStart = Brackets.FindOpeningBracket(text, i);
            else if (IdentifierHelper.IsIdentifierCharacter(c) || c == '@')
            {
                elementStart = i;
                while (elementStart > 0 && (IdentifierHelper.IsIdentifierCharacter(text[elementStart - 1]) || text[elementStart - 1] == '@'))
                    elementStart--;
            }
            else
                break;
            if (elementStart < 0)
                break;
            start = elementStart;
            i = elementStart - 1;
            bool isGroup = c == ')' || c == ']' || c == '}' || c == '>';
            if (i >= 0 && text[i] == '.')
            {
                i--;
                if (i >= 0 && text[i] == '?')
                    i--;
                continue;
            }
            if (!isGroup && i >= 0 && mask[i] && (text[start] == 'c' || text[start] == 'C') && (start + 1 == text.Length || !IdentifierHelper.IsIdentifierCharacter(text[start + 1])))
                continue;
            if (isGroup && i >= 0 && (IdentifierHelper.IsIdentifierCharacter(text[i]) || text[i] == ')' || text[i] == ']' || text[i] == '>'))
                continue;
            break;
        }
        if (start < end)
        {
            int before = start;
            while (before > 0 && text[before - 1] == ' ')
                before--;
            string word = before > 0 ? IdentifierHelper.ParseIdentifierBefore(text, before - 1) : "";
            if (before < start && prefixWords.Contains(word) && (before - word.Length == 0 || !IdentifierHelper.IsIdentifierCharacter(text[before - word.Length - 1])))
                start = before - word.Length;
            else
            {
                while (before > 0 && (text[before - 1] == '!' || text[before - 1] == '~' || (mode == OperandOptions.UnaryOps && (text[before - 1] == '-' || text[before - 1] == '+'))))
                {
                    start = --before;
                    while (before > 0 && text[before - 1] == ' ')
                        before--;
                }
            }
            // C# multiplies and divides from left to right: the left operand of * / % takes in the ones before it
            if (index < text.Length && "*/%".Contains(text[index]) && OperatorBefore(text, start) is "*" or "/" or "%")
            {
                int operatorIndex = text.LastIndexOfAny(['*', '/', '%'], start - 1);
                string earlier = GetOperandBefore(text, operatorIndex, mode);
                if (earlier.Trim().Length > 0)
                    start = operatorIndex - earlier.Length;
            }
        }
        return start < end ? text.Substring(start, Math.Min(index, text.Length) - start) : "";
    }

    // The operand that starts after index (leading blanks kept), with prefix operators and "New",
    // member accesses, calls, indexers and an initializer that follows "New ..." (prefix operators are
    // always part of a following operand, so both modes read the same).
    public static string GetOperandAfter(string text, int index, OperandOptions mode = OperandOptions.None)
    {
        int start = Math.Max(index + 1, 0);
        if (start >= text.Length)
            return "";
        int i = start;
        bool isNew = false;
        while (true)
        {
            while (i < text.Length && char.IsWhiteSpace(text[i]))
                i++;
            if (i < text.Length && (text[i] == '-' || text[i] == '+' || text[i] == '!' || text[i] == '~'))
            {
                i++;
                continue;
            }
            string word = IdentifierHelper.ParseIdentifierAt(text, i);
            if (prefixWords.Contains(word) && i + word.Length < text.Length && text[i + word.Length] == ' ')
            {
                isNew |= word == "New" || word == "new";
                i += word.Length;
                continue;
            }
            break;
        }
        if (i >= text.Length)
            return text.Substring(start);
        int operandStart = i;
        bool expectElement = true;
        while (i < text.Length)
        {
            char c = text[i];
            int literalEnd = Brackets.LiteralEnd(text, i);
            if (literalEnd > i && expectElement)
                i = literalEnd + 1;
            else if (c == '(' || c == '[' || (c == '{' && i == operandStart))
            {
                if (!expectElement && i > operandStart && text[i - 1] == ' ')
                    break;
                int close = Brackets.FindClosingBracket(text, i);
                if (close == -1)
                    return text.Substring(start);
                i = close + 1;
            }
            else if (c == '<' && !expectElement && Brackets.FindClosingBracket(text, i) is int close && close > -1 && Brackets.FindGenericOpeningBracket(text, close) == i)
                i = close + 1;
            else if ((IdentifierHelper.IsIdentifierCharacter(c) || c == '@') && (expectElement || (i > 0 && text[i - 1] == '"')))
            {
                while (i < text.Length && (IdentifierHelper.IsIdentifierCharacter(text[i]) || text[i] == '@' || (char.IsDigit(text[operandStart]) && text[i] == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1]))))
                    i++;
            }
            else if (c == '.' && !expectElement)
            {
                i++;
                expectElement = true;
                continue;
            }
            else if (c == '?' && !expectElement && i + 1 < text.Length && text[i + 1] == '.')
            {
                i += 2;
                expectElement = true;
                continue;
            }
            else if ((c == '+' || c == '-') && !expectElement && i + 1 < text.Length && text[i + 1] == c)
                i += 2;
            else
                break;
            expectElement = false;
        }
        if (isNew)
        {
            int next = i;
            while (next < text.Length && text[next] == ' ')
                next++;
            foreach (string keyword in new[] { "With ", "From " })
            {
                if (string.CompareOrdinal(text, next, keyword, 0, keyword.Length) == 0)
                    next += keyword.Length;
            }
            while (next < text.Length && text[next] == ' ')
                next++;
            if (next < text.Length && text[next] == '{' && Brackets.FindClosingBracket(text, next) is int braceClose && braceClose > -1)
                i = braceClose + 1;
        }
        return text.Substring(start, i - start);
    }

    // The qualifier expression before the "." that precedes the member at memberIndex.
    public static string GetQualifier(string text, int memberIndex) => GetOperandBefore(text, memberIndex - 1).Trim();

    // The last operand of an expression.
    public static string GetLastOperand(string expression) => GetOperandBefore(expression, expression.Length).Trim();

    // Strips parentheses that enclose the whole expression.
    public static string StripEnclosingParentheses(string expression)
    {
        string result = expression.Trim();
        while (result.Length > 1 && result[0] == '(' && Brackets.FindClosingBracket(result, 0) == result.Length - 1)
            result = result.Substring(1, result.Length - 2).Trim();
        return result;
    }

    // The text is one parenthesized group ("(...)" with the closing one last).
    public static bool RValCoversEntireExpression(string text)
    {
        string trimmed = text.Trim();
        return trimmed.StartsWith('(') && Brackets.FindClosingBracket(trimmed, 0) == trimmed.Length - 1;
    }

    // The range [start, end) is enclosed by a matching pair of parentheses that group it, not those of a call ("f(x)").
    public static bool IsWithinParentheses(string expression, int start, int end)
    {
        if (start <= 0 || end >= expression.Length || expression[start - 1] != '(' || Brackets.FindClosingBracket(expression, start - 1) != end)
            return false;
        string before = expression.Substring(0, start - 1).TrimEnd();
        return before.Length == 0 || !IdentifierHelper.IsIdentifierCharacter(before[^1]) || KeywordHelper.EndsWithVBKeyword(before);
    }

    // Array rank suffix to VB form: "[]" -> "()", "[,][]" -> "(,)()"; blanks are dropped, "?" kept.
    public static string ConvertArrayRank(string suffix)
    {
        var result = new System.Text.StringBuilder();
        foreach (char c in suffix)
        {
            if (c == '[')
                result.Append('(');
            else if (c == ']')
                result.Append(')');
            else if (!char.IsWhiteSpace(c))
                result.Append(c);
        }
        return result.ToString();
    }

    // The type a cast operand is cast to: "(T)x", "CType(x, T)", "DirectCast(x, T)", "TryCast(x, T)"; "" otherwise.
    public static string GetCastType(string operand)
    {
        string text = operand.Trim();
        if (text.StartsWith('('))
        {
            int close = Brackets.FindClosingBracket(text, 0);
            if (close > 0 && close < text.Length - 1)
            {
                string type = text.Substring(1, close - 1).Trim();
                if (IdentifierHelper.IsValidQualifiedName(GetBaseName(type)))
                    return type;
            }
            return "";
        }
        foreach (string function in new[] { "CType(", "DirectCast(", "TryCast(" })
        {
            if (text.StartsWith(function, StringComparison.Ordinal) && Brackets.FindClosingBracket(text, function.Length - 1) == text.Length - 1)
            {
                string arguments = Brackets.GetContents(text, function.Length - 1);
                int comma = arguments.LastIndexOf(',');
                return comma > -1 && Brackets.GetDepth(arguments, comma) == 0 ? arguments.Substring(comma + 1).Trim() : "";
            }
        }
        return "";
    }

    // "# if x" -> "#if x" (indentation kept, trailing blanks dropped).
    public static string TrimDirective(string line)
    {
        string result = line.TrimEnd();
        int hash = result.IndexOf('#');
        if (hash == -1 || result.Substring(0, hash).Trim().Length > 0)
            return result;
        int word = hash + 1;
        while (word < result.Length && char.IsWhiteSpace(result[word]))
            word++;
        return result.Substring(0, hash + 1) + result.Substring(word);
    }

    // A C# local declaration ("Type name = ...;", "var a, b;", "const int x = 1;").
    public static bool IsVariableDeclaration(string line, out bool isConstant)
    {
        string text = line.Trim();
        isConstant = false; // a local const is a local: ConvertLocalDeclaration writes `Const` and records it as a constant
        if (text.StartsWith("const ", StringComparison.Ordinal))
            text = text.Substring("const ".Length).TrimStart();
        int typeEnd = 0;
        while (typeEnd < text.Length)
        {
            char c = text[typeEnd];
            if (IdentifierHelper.IsIdentifierCharacter(c) || c == '.' || c == '?' || c == '@')
                typeEnd++;
            else if (c == '<' || c == '[' || (c == '(' && typeEnd == 0))
            {
                int close = Brackets.FindClosingBracket(text, typeEnd);
                if (close == -1)
                    return false;
                typeEnd = close + 1;
            }
            else
                break;
        }
        string type = text.Substring(0, typeEnd);
        if (type.Length == 0 || typeEnd >= text.Length || text[typeEnd] != ' ')
            return false;
        string firstWord = IdentifierHelper.ParseIdentifierAt(type, 0);
        if (KeywordHelper.IsCSharpKeyword(firstWord) && !IsBuiltInTypeKeyword(firstWord))
            return false;
        if (statementWords.Contains(firstWord) || prefixWords.Contains(firstWord))
            return false;
        string name = IdentifierHelper.ParseIdentifierAt(text, typeEnd);
        if (name.Length == 0 || !IdentifierHelper.IsValidIdentifier(name))
            return false;
        int after = text.IndexOf(name, typeEnd, StringComparison.Ordinal) + name.Length;
        while (after < text.Length && text[after] == ' ')
            after++;
        return after == text.Length || text[after] == '=' && (after + 1 == text.Length || text[after + 1] != '=') || text[after] == ';' || text[after] == ',';
    }

    private static bool IsBuiltInTypeKeyword(string word)
    {
        switch (word)
        {
            case "bool": case "byte": case "sbyte": case "char": case "decimal": case "double": case "float":
            case "int": case "uint": case "long": case "ulong": case "short": case "ushort": case "object": case "string":
                return true;
            default:
                return false;
        }
    }
}

// The type-text part of TypeNames (SymbolTable's name for these helpers).
internal static partial class TypeNames
{
    public static void SplitGenericArguments(string typeName, out string baseName, out string genericPart) => CodeParser.SplitTypeName(typeName, out baseName, out genericPart, out _);
}

namespace InstantVBLogic
{
}
