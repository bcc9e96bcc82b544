using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Per-file line context (LanguageConversion): the #If conditions that are open at the current line.
/// Blocks keep a clone so that an End If written under another condition can be wrapped in the right #If.
/// </summary>
internal sealed class PreprocessorContext
{
    private List<string> conditions = new List<string>();

    /// <summary>
    /// The condition of the innermost open #If/#ElseIf/#Else section ("" outside any).
    /// </summary>
    public string CurrentCondition => conditions.Count > 0 ? conditions[conditions.Count - 1] : "";

    public PreprocessorContext Clone
    {
        get
        {
            PreprocessorContext clone = (PreprocessorContext)MemberwiseClone();
            clone.conditions = new List<string>(conditions);
            return clone;
        }
    }

    /// <summary>
    /// Updates the open conditions for a preprocessor line (C# or VB spelling).
    /// </summary>
    public void HandleDirective(string directive)
    {
        string text = directive.Trim();
        string keyword = IdentifierHelper.ParseQualifiedNameAt(text, 1).ToLowerInvariant();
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

    // Additions and Omissions: the tokens whose '#if' sections are left out of the output, or copied to it unconverted
    private readonly string[] omitTokens = Options.SavedOptions.OmitCodeRegionsTokens.Split(';', System.StringSplitOptions.TrimEntries | System.StringSplitOptions.RemoveEmptyEntries);
    private readonly string[] copyTokens = Options.SavedOptions.CopyCodeUnconvertedTokens.Split(';', System.StringSplitOptions.TrimEntries | System.StringSplitOptions.RemoveEmptyEntries);
    private Section section;
    private int nestedIfs; // #if blocks opened inside the omitted, copied or dropped section
    private readonly Stack<bool> endIfsLeftOut = new Stack<bool>(); // per open converted #if: whether its #endif is left out (an omitted #if section followed by #else)

    private enum Section { Converted, Omitted, Copied, Dropped }

    /// <summary>
    /// Applies the Additions and Omissions tokens to the next line of a file (C# source, or the main pass's VB output in the final
    /// pass): true if the line is left out (it becomes "ignore") or is in a copied section (appended to the output as it is,
    /// where an output is given); false if it is converted.
    /// </summary>
    public bool LeavesOutOrCopies(ref string line, StringBuilder output)
    {
        Section lineSection = SectionOf(ref line);
        if (lineSection == Section.Copied)
            output?.Append("\r\n" + line);
        else if (lineSection != Section.Converted)
            line = "ignore";
        return lineSection != Section.Converted;
    }

    /// <summary>
    /// An #if section is omitted or copied if its condition is one of the tokens or an || of conditions one of which is.
    /// An omitted section goes with its #if: a following #elif becomes #if, a following #else and the #endif go too.
    /// A copied section's #if and #endif are converted, the block's #elif/#else sections after it are dropped.
    /// </summary>
    private Section SectionOf(ref string line)
    {
        string text = line.Trim();
        string keyword = text.StartsWith('#') ? IdentifierHelper.ParseQualifiedNameAt(text, 1).ToLowerInvariant() : "";
        if (keyword == "end")
            keyword = "endif"; // the VB #End If that the main pass wrote for a copied section's #endif
        if (section != Section.Converted)
        {
            if (nestedIfs > 0 || (section == Section.Dropped ? keyword != "endif" : keyword is not ("elif" or "else" or "endif")))
            {
                nestedIfs += keyword == "if" ? 1 : keyword == "endif" ? -1 : 0;
                return section;
            }
            Section ended = section;
            section = ended == Section.Copied && keyword != "endif" ? Section.Dropped : Section.Converted;
            if (ended != Section.Omitted)
                return section;
            if (keyword == "else")
                endIfsLeftOut.Push(true);
            if (keyword != "elif")
                return Section.Omitted;
            line = line.Remove(line.IndexOf('#') + 1, 2);
            text = line.Trim();
            keyword = "if";
        }
        if (keyword == "if")
        {
            string[] conditions = ConditionOf(text, keyword.Length + 1).Split(["||", " OrElse "], System.StringSplitOptions.TrimEntries);
            section = conditions.Any(omitTokens.Contains) ? Section.Omitted : conditions.Any(copyTokens.Contains) ? Section.Copied : Section.Converted;
            if (section == Section.Converted)
                endIfsLeftOut.Push(false);
            return section == Section.Omitted ? Section.Omitted : Section.Converted;
        }
        return keyword == "endif" && endIfsLeftOut.Count > 0 && endIfsLeftOut.Pop() ? Section.Omitted : Section.Converted;
    }

    private static string ConditionOf(string directive, int start)
    {
        string condition = start < directive.Length ? directive.Substring(start).Trim() : "";
        if (condition.EndsWith(" Then", System.StringComparison.Ordinal))
            condition = condition.Substring(0, condition.Length - " Then".Length).TrimEnd();
        return condition;
    }
}
