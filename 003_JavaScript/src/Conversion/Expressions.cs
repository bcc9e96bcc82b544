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
            line = CodeText.GetLeadingWhitespace(line) + "Call " + line.TrimStart();
    }

    /// <summary>
    /// Call arguments lose their `ref`, `out` and `in` modifiers (VB passes ByRef by the parameter).
    /// </summary>
    public void ConvertInvocations(ref string line, List<string> lines, int lineIndex, StringBuilder output, CSharpToVbConverter converter, PreprocessorContext context)
    {
        int open = -1;
        while ((open = CodeText.IndexOfOutsideLiterals(line, '(', open + 1)) > -1)
        {
            int close = Brackets.FindClosingBracket(line, open);
            if (close == -1)
                return;
            List<string> arguments = CodeText.SplitAtTopLevel(line.Substring(open + 1, close - open - 1), ',');
            bool changed = false;
            for (int argumentIndex = 0; argumentIndex < arguments.Count; argumentIndex++)
            {
                string argument = arguments[argumentIndex].Trim();
                foreach (string modifier in new[] { "ref ", "out ", "in " })
                {
                    if (argument.StartsWith(modifier, System.StringComparison.Ordinal) && IdentifierHelper.IsValidQualifiedName(argument.Substring(modifier.Length).Trim()))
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
        line = CodeText.ReplaceWordOutsideLiterals(line, "global::", "Global.", true, true);
    }
}
