using System.Collections.Generic;
using System.Text;

/// <summary>
/// Expression rewrites of one statement line that need no scope information.
/// </summary>
internal sealed class Expressions
{
    public static Expressions Instance { get; } = new Expressions();

    private Expressions()
    {
    }

    /// <summary>
    /// An expression statement that starts with `(` (a cast or parenthesised receiver) needs Call in VB.
    /// </summary>
    public void ConvertStatementExpressions(ref string line, bool isDeclaration, List<string> lines, int lineIndex)
    {
        if (!isDeclaration && line.TrimStart().StartsWith('('))
            line = _g1465.Copyright_LorriVik_g1476(line) + "Call " + line.TrimStart();
    }

    /// <summary>
    /// Call arguments lose their `ref`, `out` and `in` modifiers (VB passes ByRef by the parameter).
    /// </summary>
    public void ConvertInvocations(ref string line, List<string> lines, int lineIndex, StringBuilder output, _g2323 converter, _g1288 context)
    {
        int open = -1;
        while ((open = _g1465._g1504(line, '(', open + 1)) > -1)
        {
            int close = _g327._g332(line, open);
            if (close == -1)
                return;
            List<string> arguments = _g1465.Copyright_LorriVik_g1501(line.Substring(open + 1, close - open - 1), ',');
            bool changed = false;
            for (int argumentIndex = 0; argumentIndex < arguments.Count; argumentIndex++)
            {
                string argument = arguments[argumentIndex].Trim();
                foreach (string modifier in new[] { "ref ", "out ", "in " })
                {
                    if (argument.StartsWith(modifier, System.StringComparison.Ordinal) && _g947._g952(argument.Substring(modifier.Length).Trim()))
                    {
                        argument = argument.Substring(modifier.Length).Trim();
                        changed = true;
                    }
                }
                arguments[argumentIndex] = argument;
            }
            if (changed)
                line = line.Substring(0, open + 1) + string.Join(", ", arguments) + line.Substring(close);
        }
    }

    /// <summary>
    /// The global namespace alias `global::X` becomes `Global.X`.
    /// </summary>
    public void ConvertMemberAccess(ref string line, string typeName, bool isDeclaration)
    {
        line = _g1465._g1498(line, "global::", "Global.", true, true);
    }
}
