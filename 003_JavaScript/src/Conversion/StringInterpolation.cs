using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

internal static class StringInterpolation
{

    public const string InterpolationMarker = @"DorbevoStringInterpolationMarker";

    public static void ReplaceWithFormatCalls(ref string line, List<string> lines, int lineIndex)
    {
        if (line.IndexOf('$') == -1)
            return;
        if (line.IndexOf('"') == -1)
            return;
        int start = -1;
        while ((start = CodeText.IndexOfOutsideLiterals(line, "$\"", start + 1, true)) > -1)
        {
            if (AppCore.CancelRequested)
                return;
            int quote = start + 1;
            int current = lineIndex;
            while (FindClosingQuote(line, quote) == -1)
            {
                if (AppCore.CancelRequested)
                    return;
                if (current + 1 >= lines.Count)
                    return;
                current++;
                line += lines[current].TrimStart();
                lines[current] = @"ignore";
            }
            int argumentNumber = -1;
            List<string> expressions = new List<string>();
            for (int brace = start; (brace = line.IndexOf('{', brace + 1)) > -1 && brace < FindClosingQuote(line, quote); )
            {
                if (AppCore.CancelRequested)
                    return;
                if (line[brace + 1] == '{')
                {
                    brace++;
                }
                else
                {
                    int closeBrace = FindClosingBrace(line, brace);
                    if (closeBrace == -1)
                        return;
                    argumentNumber++;
                    string content = Brackets.GetContents(line, brace, closeBrace);
                    string expression;
                    string placeholder;
                    List<string> colonParts = CodeText.SplitAtTopLevel(content, ':', false);
                    if (colonParts.Count == 1)
                    {
                        List<string> commaParts = CodeText.SplitAtTopLevel(content, ',', false);
                        if (commaParts.Count == 1)
                        {
                            expression = content;
                            placeholder = argumentNumber.ToString();
                        }
                        else
                        {
                            expression = commaParts[0].Trim();
                            placeholder = argumentNumber.ToString() + content.Substring(expression.Length).TrimStart();
                        }
                    }
                    else
                    {
                        expression = colonParts[0].Trim();
                        placeholder = argumentNumber.ToString() + content.Substring(expression.Length).TrimStart();
                    }
                    line = StringUtils.ReplaceRange(line, brace + 1, closeBrace - brace - 1, placeholder);
                    closeBrace = FindClosingBrace(line, brace);
                    brace = closeBrace;
                    expressions.Add(expression);
                }
            }
            string arguments = "";
            foreach (string item in expressions)
                arguments += ", " + item;
            if (InstantVBGlobals.TargetIsCSharp || InstantVBGlobals.TargetIsVB)
                arguments += (", " + InterpolationMarker);
            int endQuote = FindClosingQuote(line, quote);
            line = line.Insert(endQuote + 1, arguments + ")");
            if (InstantVBGlobals.SourceIsCSharp)
                line = line.Insert(quote, @"string.Format(");
            else
                line = line.Insert(quote, @"String.Format(");
            line = line.Remove(start, 1);
        }
    }

    private static int FindClosingQuote(string text, int start)
    {
        int c = start;
        for (; (c = text.IndexOfAny(new char[] {'"', '{'}, c + 1)) > -1; )
        {
            if (AppCore.CancelRequested)
                return -1;
            if (text[c] == '{')
            {
                if (c + 1 >= text.Length || text[c + 1] != '{')
                {
                    while ((c = text.IndexOf('}', c + 1)) > -1)
                    {
                        if (c + 1 >= text.Length || text[c + 1] != '}')
                            break;
                    }
                    if (c == -1)
                        return -1;
                    continue;
                }
                else
                    c++;
            }
            else if (text[c] == '"')
            {
                if (InstantVBGlobals.SourceIsVB)
                {
                    if (c < text.Length - 1 && text[c + 1] == '"')
                        c++;
                    else
                        return c;
                }
                else if (InstantVBGlobals.SourceIsCSharp)
                {
                    if (!CodeText.IsEscaped(text, c))
                        return c;
                }
            }
        }
        return -1;
    }

    public static int FindClosingBrace(string text, int start)
    {
        int c = start;
        while ((c = text.IndexOfAny(new char[] {'{', '}'}, c + 1)) > -1)
        {
            if (AppCore.CancelRequested)
                return -1;
            if (text[c] == '{')
            {
                if (c + 1 >= text.Length || text[c + 1] != '{')
                {
                    while ((c = text.IndexOf('}', c + 1)) > -1)
                    {
                        if (c + 1 >= text.Length || text[c + 1] != '}')
                            break;
                    }
                    continue;
                }
                else
                    c++;
            }
            else if (text[c] == '}')
                return c;
        }
        return -1;
    }

    public static void RestoreInterpolatedStrings(ref string line)
    {
        string formatCall;
        if (InstantVBGlobals.TargetIsCSharp)
            formatCall = @"string.Format";
        else if (InstantVBGlobals.TargetIsVB)
            formatCall = @"String.Format";
        else
            return;
        int index = -1;
        while ((index = StringUtils.IndexOfOrdinal(line, formatCall, index + 1)) > -1)
        {
            if (AppCore.CancelRequested)
                return;
            if (CodeText.NextNonWhitespaceChar(line, index + formatCall.Length) == '(' && (index <= 0 || line[index - 1] != '.'))
            {
                int openParen = line.IndexOf('(', index);
                int closeParen = Brackets.FindClosingBracket(line, openParen);
                if (closeParen == -1)
                    break;
                string argumentText = Brackets.GetContents(line, openParen, closeParen);
                if (!string.IsNullOrWhiteSpace(argumentText))
                {
                    List<string> arguments = CodeText.SplitAtTopLevel(argumentText, ',', false);
                    if (arguments.Count > 1 && arguments[arguments.Count - 1].Trim() == InterpolationMarker)
                    {
                        string format = arguments[0].Trim();
                        if (InstantVBGlobals.TargetIsVB && !CodeText.IsStringLiteral(format))
                        {
                            string rebuilt = "";
                            for (int k = 0; k < arguments.Count - 1; k++)
                            {
                                if (k > 0)
                                    rebuilt += @",";
                                rebuilt += arguments[k].Trim();
                            }
                            line = StringUtils.ReplaceRange(line, openParen + 1, closeParen - openParen - 1, rebuilt);
                        }
                        else
                        {
                            int braceIndex = -1;
                            while ((braceIndex = format.IndexOf('{', braceIndex + 1)) > -1)
                            {
                                if (AppCore.CancelRequested)
                                    return;
                                if (format[braceIndex + 1] == '{')
                                    braceIndex++;
                                else
                                {
                                    int closeBrace = format.IndexOf('}', braceIndex + 1);
                                    if (closeBrace == -1)
                                        break;
                                    string placeholder = Brackets.GetContents(format, braceIndex, closeBrace);
                                    int suffixIndex;
                                    string indexText;
                                    List<string> colonParts = CodeText.SplitAtTopLevel(placeholder, ':', false);
                                    if (colonParts.Count == 1)
                                    {
                                        List<string> commaParts = CodeText.SplitAtTopLevel(placeholder, ',', false);
                                        indexText = commaParts[0].Trim();
                                        if (commaParts.Count > 1)
                                            suffixIndex = placeholder.IndexOf(',' );
                                        else
                                            suffixIndex = -1;
                                    }
                                    else
                                    {
                                        indexText = colonParts[0].Trim();
                                        suffixIndex = placeholder.IndexOf(':');
                                    }
                                    try
                                    {
                                        int argumentNumber = NumericLiteral.ParseInt(indexText);
                                        if (arguments.Count > argumentNumber + 1)
                                        {
                                            string argument = arguments[argumentNumber + 1].Trim();
                                            string replacement;
                                            if (suffixIndex > -1)
                                                replacement = argument + placeholder.Substring(suffixIndex);
                                            else
                                                replacement = argument;
                                            format = StringUtils.ReplaceRange(format, braceIndex + 1, closeBrace - braceIndex - 1, replacement);
                                            braceIndex += replacement.Length;
                                        }
                                    }
                                    catch
                                    {
                                        break;
                                    }
                                }
                            }
                            line = StringUtils.ReplaceRange(line, index, 1 + closeParen - index, @"$" + format);
                        }
                    }
                }
            }
        }
    }
}
