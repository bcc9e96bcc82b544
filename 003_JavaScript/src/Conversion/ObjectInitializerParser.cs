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
        while ((braceIndex = _g1465._g1504(code, '{', braceIndex + 1)) > -1)
        {
            int closeIndex = _g327._g332(code, braceIndex);
            if (closeIndex == -1)
                return;

            string content = code.Substring(braceIndex + 1, closeIndex - braceIndex - 1);
            bool isObjectInitializer = _g1465._g1482(code, braceIndex - 1, "With", true, true);
            bool isNestedArray = content.TrimStart().StartsWith('{') && !_g1465._g1482(code, braceIndex - 1, "From", true, true);
            if (string.IsNullOrWhiteSpace(content) || !isObjectInitializer && !isNestedArray)
                continue;

            string indent = _g1465.Copyright_LorriVik_g1476(code);
            List<string> items = _g1465.Copyright_LorriVik_g1501(content, ',');
            List<string> newLines = new List<string>();
            for (int index = 0; index < items.Count; index++)
                newLines.Add(indent + _g1892._g1907 + items[index].Trim() + (index < items.Count - 1 ? "," : ""));
            newLines.Add(indent + "}" + code.Substring(closeIndex + 1));

            code = code.Substring(0, braceIndex + 1);
            lines.InsertRange(lineIndex + 1, newLines);
            return;
        }
    }
}
