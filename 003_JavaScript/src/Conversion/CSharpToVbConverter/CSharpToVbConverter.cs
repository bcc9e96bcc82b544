using System.Collections.Generic;
using System.Text;
using InstantVBLogic;

/// <summary>
/// The per-line C#-to-VB converter: state used by ConvertLine and by the other passes, and line rewrites.
/// </summary>
internal sealed partial class CSharpToVbConverter
{
    // inline comments of the line being converted (fresh per line: clones made for nested conversions must not share it)
    private List<string> protectedComments = new List<string>();

    // set while the lines of a file-scoped namespace are converted that the source already indents
    private bool closingFileScopedNamespace;

    private bool firstEnumMember;

    public void ConvertSourceLine(ref string line, List<string> lines, ref int lineIndex, StringBuilder output, bool isFragment, bool ignoreAppend, PreprocessorContext lineContext)
    {
        protectedComments = new List<string>();
        ConvertLine(ref line, lines, ref lineIndex, output, isFragment, ignoreAppend, lineContext);
    }

    // the members of a file-scoped namespace get one indent level more (VB has only block namespaces)
    private bool inFileScopedNamespace => ConversionScope.Instance.CurrentNamespace == ConversionScope.Instance.FileScopedNamespace;

    /// <summary>
    /// `default(T)` and the `default` literal become Nothing (a `default:` label is left to the switch handling).
    /// </summary>
    private void ConvertDefaultValues(ref string line)
    {
        int index = -1;
        while ((index = CodeText.IndexOfWordOutsideLiterals(line, "default", index + 1, true)) > -1)
        {
            int next = index + "default".Length;
            char following = CodeText.NextNonWhitespaceChar(line, next);
            if (following == ':')
                continue;
            int end = next;
            if (following == '(')
            {
                int open = line.IndexOf('(', next);
                int close = Brackets.FindClosingBracket(line, open);
                if (close == -1)
                    return;
                end = close + 1;
            }
            line = line.Substring(0, index) + VBKeywords.Nothing + line.Substring(end);
        }
    }

    /// <summary>
    /// Indexer arguments: `.ToString()[i]` gets `.Chars`, char literals used as indexes become numbers.
    /// </summary>
    private void ConvertIndexers(ref string line)
    {
        ConvertToStringIndexers(ref line);
        ConvertCharIndexes(ref line);
    }

    /// <summary>
    /// `is null` / `is not null` patterns become Is Nothing / IsNot Nothing.
    /// </summary>
    private void ConvertPatternMatching(ref string line)
    {
        foreach (string notKeyword in new[] { "not", "@not" })
        {
            line = CodeText.ReplaceWordOutsideLiterals(line, " is " + notKeyword + " " + VBKeywords.Nothing, " IsNot " + VBKeywords.Nothing, true, true);
            line = CodeText.ReplaceWordOutsideLiterals(line, " is " + notKeyword + " null", " IsNot " + VBKeywords.Nothing, true, true);
        }
        line = CodeText.ReplaceWordOutsideLiterals(line, " is " + VBKeywords.Nothing, " Is " + VBKeywords.Nothing, true, true);
        line = CodeText.ReplaceWordOutsideLiterals(line, " is null", " Is " + VBKeywords.Nothing, true, true);
    }

    /// <summary>
    /// `a?.b` becomes DorbevoTempSpecialIfOperator(a Is Nothing, Nothing, a.b), which the final pass
    /// (DorbevoTempSpecialIfOperator.Convert) turns back into VB's `a?.b`; it keeps the `?` away from the ternary handling.
    /// </summary>
    private void ConvertNullConditional(ref string line)
    {
        int index = 0;
        while ((index = CodeText.IndexOfOutsideLiterals(line, "?.", index + 1, true)) > 0)
        {
            // the target is the whole operand before, an earlier ?. of the chain (already converted) included
            string target = CodeParser.GetOperandBefore(line, index).Trim().TrimStart('!', '~');
            if (target.Length == 0)
                continue;
            int targetStart = index - target.Length;
            int memberEnd = index + 2;
            while (memberEnd < line.Length && IdentifierHelper.IsIdentifierCharacter(line[memberEnd]))
                memberEnd++;
            if (memberEnd < line.Length && line[memberEnd] == '(')
            {
                int close = Brackets.FindClosingBracket(line, memberEnd);
                if (close == -1)
                    return;
                memberEnd = close + 1;
            }
            string access = target + "." + line.Substring(index + 2, memberEnd - index - 2);
            line = line.Substring(0, targetStart) + "DorbevoTempSpecialIfOperator(" + target + " Is " + VBKeywords.Nothing + ", " +
                   VBKeywords.Nothing + ", " + access + ")" + line.Substring(memberEnd);
            index = targetStart;
        }
    }

    /// <summary>
    /// `c ? a : b` becomes If(c, a, b), nested ones included.
    /// </summary>
    private void ConvertTernaries(ref string line)
    {
        List<string> unused = null;
        ConvertTernaries(ref line, ref unused, true);
    }

    /// <summary>
    /// Verbatim strings (`@"..."`, `$@"..."`) are written as regular C# strings (backslashes and doubled quotes escaped),
    /// so the escape conversion that follows reads their text as it is.
    /// </summary>
    private void PrepareStringLiterals(ref string line)
    {
        for (int index = 0; index < line.Length; index++)
        {
            int end = Brackets.LiteralEnd(line, index);
            int quote = end > index ? line.IndexOf('"', index) : -1;
            if (quote > index && end > quote && line[end] == '"' && line.Substring(index, quote - index).IndexOf('@') > -1)
            {
                string literal = line.Substring(index, quote - index).Replace("@", "") + "\"" +
                    line.Substring(quote + 1, end - quote - 1).Replace("\\", "\\\\").Replace("\"\"", "\\\"") + "\"";
                line = line.Substring(0, index) + literal + line.Substring(end + 1);
                end = index + literal.Length - 1;
            }
            index = end;
        }
    }

    private void ConvertNameOf(ref string line)
    {
        line = CodeText.ReplaceWordOutsideLiterals(line, "nameof", "NameOf", true, true);
    }

    /// <summary>
    /// `x.GetType() == GetType(T)` compares types: VB writes Is / IsNot.
    /// </summary>
    private void ConvertTypeComparisons(ref string line, string typeName)
    {
        if (CodeText.IndexOfOutsideLiterals(line, "GetType(", 0, true) == -1)
            return;
        line = CodeText.ReplaceWordOutsideLiterals(line, ") == GetType(", ") Is GetType(", true, true);
        line = CodeText.ReplaceWordOutsideLiterals(line, ") != GetType(", ") IsNot GetType(", true, true);
    }

    /// <summary>
    /// Comparisons with null become Is Nothing / IsNot Nothing.
    /// </summary>
    private void ConvertEqualityChecks(ref string line, string typeName)
    {
        string nothing = VBKeywords.Nothing;
        line = CodeText.ReplaceWordOutsideLiterals(line, " != " + nothing, " IsNot " + nothing, true, true);
        line = CodeText.ReplaceWordOutsideLiterals(line, " == " + nothing, " Is " + nothing, true, true);
        line = CodeText.ReplaceWordOutsideLiterals(line, nothing + " != ", nothing + " IsNot ", true, true);
        line = CodeText.ReplaceWordOutsideLiterals(line, nothing + " == ", nothing + " Is ", true, true);
    }

    /// <summary>
    /// `+` next to a string literal concatenates: VB uses `&amp;` (and `&amp;=`), and so does each `+` that adds to a
    /// concatenation (C# adds from the left: `"n=" + n + 1` is `"n=" &amp; n &amp; 1`). It is written as the placeholder that
    /// the logical-operator conversion (`&amp;` to And) leaves alone; LineConversions.Restore turns it into `&amp;`.
    /// </summary>
    private void ConvertStringConcatenation(ref string line)
    {
        int index = -1;
        while ((index = CodeText.IndexOfOutsideLiterals(line, "+", index + 1, true)) > -1)
        {
            bool isCompound = index + 1 < line.Length && line[index + 1] == '=';
            if (index + 1 < line.Length && line[index + 1] == '+' || index > 0 && line[index - 1] == '+')
                continue;
            string before = line.Substring(0, index).TrimEnd();
            string after = line.Substring(index + (isCompound ? 2 : 1)).TrimStart();
            string leftOperand = CodeParser.GetOperandBefore(line, index);
            bool stringBefore = (before.EndsWith('"') || line.Substring(0, index - leftOperand.Length).TrimEnd().EndsWith(MemberTypeInfo.TempAmpersand) || TypeAnalysis.IsStringExpression(leftOperand.Trim())) && !isCompound;
            bool stringAfter = after.StartsWith('"') || after.StartsWith("$\"", System.StringComparison.Ordinal) || TypeAnalysis.IsStringExpression(CodeParser.GetOperandAfter(line, index + 1).Trim());
            if (!stringBefore && !stringAfter)
                continue;
            if (isCompound)
                line = line.Substring(0, index) + MemberTypeInfo.TempAmpersand + "=" + line.Substring(index + 2);
            else
                line = line.Substring(0, index) + MemberTypeInfo.TempAmpersand + line.Substring(index + 1);
        }
    }

    /// <summary>
    /// Integral division becomes `\`; hex constants that don't fit an Integer get their type suffix
    /// (not inside an unchecked cast).
    /// </summary>
    private void ConvertArithmetic(ref string line, bool isUnchecked)
    {
        if (CodeText.IndexOfWordOutsideLiterals(line, "Operator", 0, true) == -1) // "Operator /(" names an overloaded operator, no division
            ConvertIntegerDivision(ref line);
        Adjustments.ConvertHexLiterals(ref line);
        ConvertHexConstants(ref line, isUnchecked);
    }

    /// <summary>
    /// The remaining expression rewrites of a statement or field line: sizeof, char-array Convert.ToString,
    /// resource and settings access (My.Resources / My.Settings), DialogResult in forms, delegate creation
    /// (AddressOf), object and collection initializers (With / From), members of created objects,
    /// the spacing around escaped quotes, and LINQ query expressions (while `==` is still C#).
    /// </summary>
    private void ConvertRemainingExpressions(ref string line)
    {
        ConvertSizeOf(ref line);
        ConvertCharArrayToString(ref line);
        ConvertResourceManagerConstructor(ref line);
        ConvertResourceAndSettingsAccess(ref line);
        QualifyDialogResult(ref line);
        ConvertDelegateCreations(ref line);
        ConvertObjectInitializers(ref line);
        ConvertCreatedObjectMembers(ref line, MethodName);
        SpaceEscapedQuotes(ref line);
        QueryExpression.ConvertQueryExpression(ref line);
    }

    /// <summary>
    /// Locals, parameters and fields of the current type the symbol table renamed for VB (its notes say so) are written
    /// under their new names; a name after '.' is a member, not the local (after "Me." a renamed member of the current type).
    /// </summary>
    private void ConvertIdentifiers(ref string line)
    {
        for (int index = 0; index < line.Length; index++)
        {
            int literalEnd = Brackets.LiteralEnd(line, index);
            if (literalEnd > index)
                index = literalEnd;
            else if (IdentifierHelper.IsLetterOrUnderscore(line[index]) && (index == 0 || !IdentifierHelper.IsIdentifierCharacter(line[index - 1]) && line[index - 1] != '.'))
            {
                string name = IdentifierHelper.ParseIdentifierAt(line, index);
                VariableSymbol local = SymbolTable.Instance.FindVariable(name);
                string newName = local != null && local.NewName.Length > 0 ? local.NewName : name;
                line = line.Substring(0, index) + newName + line.Substring(index + name.Length);
                int end = index + name.Length;
                if (name == VBKeywords.Me)
                    new MemberNameAdjuster(ConversionScope.Instance.CurrentTypeName, "", "").Adjust(ref line, ref index, ref end);
                index += newName.Length - 1;
            }
        }
    }

    /// <summary>
    /// Calls of the object's own methods whose names are VB keywords or operators (`GetType()`, `End(`, `Error(`,
    /// `Erase(`, `Stop(`) need a qualifier (Me / MyClass); calls on another object (`x.Error(`) are left alone.
    /// </summary>
    private void QualifyUnqualifiedCalls(ref string line, string call, string qualifier)
    {
        int index = -1;
        while ((index = CodeText.IndexOfWordOutsideLiterals(line, call, index + 1, true)) > -1)
        {
            if (CodeText.PreviousNonWhitespaceChar(line, index - 1) == '.')
                continue;
            line = line.Insert(index, qualifier + ".");
            index += qualifier.Length + 1;
        }
    }
}
