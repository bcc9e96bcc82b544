using System.Collections.Generic;

// Final pass: an object initializer ("With {...}") or an initializer of nested arrays ("{{1, 2}, {3, 4}}")
// written on one line is split into one member or row per line:
//     Dim p = New Person() With {            Dim m = {
//         .Name = s1,                             {1, 2},
//         .Surname = s2                           {3, 4}
//     }                                       }
// The new lines are inserted after the current line and pass through the final pass in turn.
internal static class ObjectInitializerParser
{
    public static void ProcessMembers(ref string code, List<string> lines, int lineIndex)
    {
        int braceIndex = -1;
        while ((braceIndex = CodeText.IndexOfOutsideLiterals(code, '{', braceIndex + 1)) > -1)
        {
            int closeIndex = Brackets.FindClosingBracket(code, braceIndex);
            if (closeIndex == -1)
                return;

            string content = code.Substring(braceIndex + 1, closeIndex - braceIndex - 1);
            bool isObjectInitializer = CodeText.EndsWithAtIndex(code, braceIndex - 1, "With", true, true);
            bool isNestedArray = content.TrimStart().StartsWith('{') && !CodeText.EndsWithAtIndex(code, braceIndex - 1, "From", true, true);
            if (string.IsNullOrWhiteSpace(content) || !isObjectInitializer && !isNestedArray)
                continue;

            string indent = CodeText.GetLeadingWhitespace(code);
            List<string> items = CodeText.SplitAtTopLevel(content, ',');
            List<string> newLines = new List<string>();
            for (int index = 0; index < items.Count; index++)
                newLines.Add(indent + CodeFormatting.IndentString + items[index].Trim() + (index < items.Count - 1 ? "," : ""));
            newLines.Add(indent + "}" + code.Substring(closeIndex + 1));

            code = code.Substring(0, braceIndex + 1);
            lines.InsertRange(lineIndex + 1, newLines);
            return;
        }
    }
}
