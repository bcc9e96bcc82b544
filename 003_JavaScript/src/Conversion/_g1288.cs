global using ConversionSettings = _g1288;
global using ClsConversionPhase1 = _g1288;
global using MethodBlock = _g1288;

using System.Collections.Generic;

/// <summary>
/// Per-file line context (LanguageConversion): the #If conditions that are open at the current line.
/// Blocks keep a clone so that an End If written under another condition can be wrapped in the right #If.
/// </summary>
internal sealed class _g1288
{
    private List<string> conditions = new List<string>();

    /// <summary>
    /// The condition of the innermost open #If/#ElseIf/#Else section ("" outside any).
    /// </summary>
    public string _g1298 => conditions.Count > 0 ? conditions[conditions.Count - 1] : "";

    public _g1288 _g357
    {
        get
        {
            _g1288 clone = (_g1288)MemberwiseClone();
            clone.conditions = new List<string>(conditions);
            return clone;
        }
    }

    /// <summary>
    /// Updates the open conditions for a preprocessor line (C# or VB spelling).
    /// </summary>
    public void _g1299(string directive)
    {
        string text = directive.Trim();
        string keyword = _g947._g957(text, 1).ToLowerInvariant();
        string condition = ConditionOf(text, keyword.Length + 1);
        switch (keyword)
        {
            case "if":
                conditions.Add(condition);
                break;
            case "elif":
            case "elseif":
                if (conditions.Count > 0)
                    conditions[conditions.Count - 1] = condition;
                break;
            case "else":
                if (conditions.Count > 0)
                    conditions[conditions.Count - 1] = "Not (" + conditions[conditions.Count - 1] + ")";
                break;
            case "endif":
            case "end":
                if (conditions.Count > 0 && (keyword == "endif" || text.EndsWith("If", System.StringComparison.OrdinalIgnoreCase)))
                    conditions.RemoveAt(conditions.Count - 1);
                break;
        }
    }

    public void HandleDirective(string directive) => _g1299(directive);

    private static string ConditionOf(string directive, int start)
    {
        string condition = start < directive.Length ? directive.Substring(start).Trim() : "";
        if (condition.EndsWith(" Then", System.StringComparison.Ordinal))
            condition = condition.Substring(0, condition.Length - " Then".Length).TrimEnd();
        return condition;
    }
}
