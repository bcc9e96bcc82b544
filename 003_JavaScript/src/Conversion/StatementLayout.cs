using System.Collections.Generic;
using System.Text;

// Formats C# statements written on one line (e.g. a lambda body) as one statement or block brace per line:
//     if (a) { if (b) return true; } return false;
// becomes
//     if (a)
//     {
//         if (b)
//             return true;
//     }
//     return false;
// Braces of initializers and everything inside parentheses stay on their line.
internal static class StatementLayout
{
    private static readonly string[] ControlKeywords = { "if", "else if", "for", "foreach", "while", "using", "lock", "fixed", "catch", "@when", "switch" };
    private static readonly string[] BlockKeywords = { "else", "do", "try", "finally", "checked", "unchecked", "unsafe" };
    private static readonly string[] AccessorKeywords = { "get", "set", "init", "add", "remove" };

    // splitEmbeddedStatements: a control statement's body without braces goes on its own (indented) line;
    // keepBracesOnHeaderLine: "{" stays at the end of its header line; indentation: put before every line;
    // indentBlocks: block contents are indented by one unit per level. lineCount: the number of lines.
    public static string LayOutStatements(string code, out int lineCount, bool splitEmbeddedStatements, bool keepBracesOnHeaderLine, string indentation, bool indentBlocks)
    {
        List<string> lines = new List<string>();
        StringBuilder current = new StringBuilder();
        Stack<bool> braces = new Stack<bool>();
        int parens = 0;
        int depth = 0;
        int embedded = 0;
        int section = int.MaxValue; // the statements of a case section (from this depth on) go one unit deeper than its label

        void Emit(string text)
        {
            if (text.Trim().Length > 0)
                lines.Add(indentation + CodeText.Repeat(indentBlocks ? depth + embedded + (depth >= section ? 1 : 0) : 0, CodeFormatting.IndentString) + text.Trim());
        }

        void EmitCurrent()
        {
            Emit(current.ToString());
            current.Clear();
        }

        for (int index = 0; index < code.Length; index++)
        {
            int literalEnd = Brackets.LiteralEnd(code, index);
            if (literalEnd > index)
            {
                current.Append(code, index, literalEnd + 1 - index);
                index = literalEnd;
                continue;
            }

            char c = code[index];
            if (c == '/' && index + 1 < code.Length && code[index + 1] == '/')
            {
                current.Append(code.Substring(index));
                break;
            }

            char next = CodeText.NextNonWhitespaceChar(code, index + 1);
            if (c == '(' || c == ')')
            {
                parens += c == '(' ? 1 : -1;
                current.Append(c);
                if (c == ')' && parens == 0 && !braces.Contains(false) && splitEmbeddedStatements && IsControlHeader(current.ToString().Trim()) && next != '{' && next != ';' && next != '\0')
                {
                    EmitCurrent();
                    embedded++;
                }
                continue;
            }

            if (parens > 0 || braces.Contains(false))
            {
                if (c == '{')
                    braces.Push(false);
                else if (c == '}' && braces.Count > 0)
                    braces.Pop();
                current.Append(c);
                continue;
            }

            string pending = current.ToString().Trim();
            switch (c)
            {
                case '{':
                    if (IsBlockHeader(pending, Brackets.GetRawContents(code, index)))
                    {
                        if (keepBracesOnHeaderLine && pending.Length > 0)
                            current.Append(" {");
                        EmitCurrent();
                        if (!keepBracesOnHeaderLine || pending.Length == 0)
                            Emit("{");
                        braces.Push(true);
                        depth++;
                        embedded = 0;
                    }
                    else
                    {
                        braces.Push(false);
                        current.Append(c);
                    }
                    break;
                case '}':
                    EmitCurrent();
                    if (braces.Count > 0)
                        braces.Pop();
                    depth = System.Math.Max(depth - 1, 0);
                    embedded = 0;
                    if (depth < section)
                        section = int.MaxValue;
                    string closing = "}";
                    while (index + 1 < code.Length && ");,".IndexOf(code[index + 1]) > -1)
                        closing += code[++index];
                    int open = code.IndexOf('(', index + 1);
                    int conditionEnd = open > -1 && code.Substring(index + 1, open - index - 1).Trim() == CSharpKeywords.While ? Brackets.FindClosingBracket(code, open) : -1;
                    if (conditionEnd > -1 && CodeText.NextNonWhitespaceChar(code, conditionEnd + 1) == ';') // "} while (c);" ends a do loop; "} while (c) ..." starts one
                        current.Append(closing + " ");
                    else
                        Emit(closing);
                    break;
                case ':':
                    current.Append(c);
                    if ((StringUtils.StartsWithOrdinal(pending, CSharpKeywords.Case + " ") || pending == CSharpKeywords.Default) && next != ':' && code[index - 1] != ':')
                    {
                        section = int.MaxValue;
                        EmitCurrent();
                        section = depth;
                    }
                    break;
                case ';':
                    current.Append(c);
                    EmitCurrent();
                    embedded = 0;
                    break;
                case ' ':
                    current.Append(c);
                    if (splitEmbeddedStatements && System.Array.IndexOf(BlockKeywords, pending) > -1 && next != '{' && !CodeText.StartsWithAtIndex(code, index + 1, "if", true, true))
                    {
                        EmitCurrent();
                        embedded++;
                    }
                    break;
                default:
                    current.Append(c);
                    break;
            }
        }

        EmitCurrent();
        lineCount = lines.Count;
        return string.Join("\r\n", lines);
    }

    // The lines between the braces of a lambda body go one unit deeper than the line holding the lambda (indentation),
    // keeping their indentation relative to each other.
    internal static void Reindent(List<string> lines, string indentation)
    {
        int least = int.MaxValue;
        for (int index = 1; index < lines.Count - 1; index++)
        {
            if (lines[index].Trim().Length > 0)
                least = System.Math.Min(least, lines[index].Length - lines[index].TrimStart().Length);
        }
        for (int index = 1; index < lines.Count - 1; index++)
        {
            if (lines[index].Trim().Length > 0)
                lines[index] = indentation + CodeFormatting.IndentString + lines[index].Substring(least);
        }
    }

    private static bool IsControlHeader(string text)
    {
        if (!text.EndsWith(')'))
            return false;

        foreach (string keyword in ControlKeywords)
        {
            if (StringUtils.StartsWithOrdinal(text, keyword) && text.Length > keyword.Length && (text[keyword.Length] == ' ' || text[keyword.Length] == '('))
                return true;
        }

        return false;
    }

    // A "{" after this text opens a block (not an initializer): statement start, control header, block keyword, lambda arrow,
    // accessor ("get", "private set"), type, namespace, method, constructor or operator header, or the header of a property
    // or event whose accessors have bodies (braces: the text between the "{" and its "}").
    internal static bool IsBlockHeader(string text, string braces = "")
    {
        return text.Length == 0 || IsControlHeader(text) || System.Array.IndexOf(BlockKeywords, text) > -1 || text.EndsWith("=>") || StringUtils.StartsWithOrdinal(text, "catch")
            || System.Array.IndexOf(AccessorKeywords, text.Substring(text.LastIndexOf(' ') + 1)) > -1
            || DeclarationParser.Categorize(text, true, ConversionScope.Instance.GetCurrentTypeShortName(), false, out _) is StatementType kind
                && (kind is StatementType.ClassHeader or StatementType.StructureHeader or StatementType.InterfaceHeader or StatementType.EnumHeader or StatementType.NamespaceStatement
                    or StatementType.StandardMethodHeader or StatementType.ConstructorMethodHeader or StatementType.OperatorMethodHeader
                    || kind is StatementType.PropertyMethodHeader or StatementType.CustomEventHeader && braces.IndexOf('{') > -1);
    }
}
