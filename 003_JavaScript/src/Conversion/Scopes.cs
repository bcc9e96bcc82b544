using System.Collections.Generic;
using System.Text;

/// <summary>
/// Rewrites that depend on what is declared in the current scope (locals, events), for one statement line.
/// </summary>
internal sealed class Scopes
{
    public static Scopes Instance { get; } = new Scopes();

    private Scopes()
    {
    }

    public bool IsLocalVariable(string name) => SymbolTable.Instance.IsLocalVariable(name);

    public bool IsParameter(string name) => SymbolTable.Instance.IsParameter(name);

    /// <summary>
    /// Raising an event of the current type (`E(args)`, `E?.Invoke(args)`, `E.Invoke(args)`) becomes RaiseEvent;
    /// other references to the event (wiring, the null check guarding a raise) go to Adjustments.ConvertEventUsage.
    /// The line becomes "ignore" when it was only a guard around a raise.
    /// </summary>
    public void ConvertEventWiring(ref string line, StatementType statementType, List<string> lines, int lineIndex)
    {
        string indent = CodeText.GetLeadingWhitespace(line);
        string statement = line.Trim();
        if (statement.StartsWith(VBKeywords.Me + ".", System.StringComparison.Ordinal))
            statement = statement.Substring(VBKeywords.Me.Length + 1);
        string name = IdentifierHelper.ParseIdentifierAt(statement, 0);
        if (name.Length > 0 && SymbolTable.Instance.IsEventInTypeHierarchy(name))
        {
            string rest = statement.Substring(name.Length);
            foreach (string invoke in new[] { "?.Invoke(", ".Invoke(", "(" })
            {
                if (rest.StartsWith(invoke, System.StringComparison.Ordinal) && rest.EndsWith(')'))
                {
                    line = indent + VBKeywords.RaiseEvent + " " + name + rest.Substring(invoke.Length - 1);
                    return;
                }
            }
        }

        int index = -1;
        while ((index = FindIdentifier(line, index + 1, out string candidate)) > -1)
        {
            string qualifier = index > 3 && line.Substring(0, index).EndsWith(VBKeywords.Me + ".", System.StringComparison.Ordinal) ? VBKeywords.Me : "";
            if (qualifier.Length == 0 && index > 0 && line[index - 1] == '.' || !SymbolTable.Instance.IsEventInTypeHierarchy(candidate))
            {
                index += candidate.Length - 1;
                continue;
            }
            bool converted;
            Adjustments.ConvertEventUsage(ref line, candidate, candidate, qualifier, ref index, lines, lineIndex, out converted);
            if (line == "ignore" || converted)
                return;
            index += candidate.Length - 1;
        }
    }

    /// <summary>
    /// Compound assignments VB lacks: `x %= y` and `x ??= y`.
    /// </summary>
    public void ConvertAssignments(ref string line, bool isDeclaration, CSharpToVbConverter converter)
    {
        if (isDeclaration)
            return;
        foreach (string op in new[] { "%=", "??=" })
        {
            int index = CodeText.IndexOfOutsideLiterals(line, op, 0, true);
            if (index == -1)
                continue;
            string target = line.Substring(0, index).Trim();
            string value = line.Substring(index + op.Length).Trim();
            string indent = CodeText.GetLeadingWhitespace(line);
            line = op == "%="
                ? indent + target + " = " + target + " Mod " + value
                : indent + target + " = If(" + target + ", " + value + ")";
            return;
        }
    }

    /// <summary>
    /// Each use of a local (or parameter), field or property of the statement gets the rules of its type (MemberTypeInfo):
    /// a char in arithmetic gets AscW, an enum or object concatenated to a string gets ToString(), a string's `+` becomes `&amp;`.
    /// </summary>
    public void ConvertLocalStatement(ref string line, bool isLocalDeclaration, CSharpToVbConverter converter)
    {
        int index = -1;
        while ((index = FindIdentifier(line, index + 1, out string name)) > -1)
        {
            int end = index + name.Length;
            bool unqualified = index == 0 || line[index - 1] != '.';
            VariableSymbol local = unqualified && IsLocalVariable(name) ? SymbolTable.Instance.FindVariable(name) : null;
            string memberType = "";
            if (local != null || unqualified && SymbolTable.Instance.TryGetMemberType(name, ConversionScope.Instance.CurrentTypeName, out memberType))
            {
                CodeParser.SplitTypeName(local?.TypeText ?? memberType, out string typeName, out string typeArguments, out string arraySuffix);
                int tail = line.Length - end;
                MemberTypeInfo.ConvertMemberExpression(new MemberTypeInfo(typeName, local?.TypeArguments.Length > 0 ? local.TypeArguments : typeArguments,
                    local?.ArraySuffix.Length > 0 ? local.ArraySuffix : arraySuffix, new GenericParameterInfo(), false), ref line, ref index, ref end, ConversionScope.Instance.GetCurrentTypeShortName());
                end = System.Math.Max(end, line.Length - tail); // past what the rules wrote (a whole-line rewrite keeps no index)
            }
            index = end - 1;
        }
    }

    /// <summary>
    /// A call of a method of the current type gets the rules of the type it returns (MemberTypeInfo): a string
    /// result's `+` becomes `&amp;`.
    /// </summary>
    public void ConvertCalls(ref string line, List<string> lines, int lineIndex, StringBuilder output, bool isDeclaration, CSharpToVbConverter converter, PreprocessorContext context)
    {
        int index = -1;
        while ((index = FindIdentifier(line, index + 1, out string name)) > -1)
        {
            int open = index + name.Length;
            EventConversion method = (index == 0 || line[index - 1] != '.') && open < line.Length && line[open] == '(' ? SymbolTable.Instance.FindMethods(name).Find(candidate => candidate.HasDelegateSignature) : null;
            int end = method != null ? Brackets.FindClosingBracket(line, open) + 1 : 0;
            if (end > 0)
                MemberTypeInfo.ConvertMemberExpression(method.DelegateSignature, ref line, ref index, ref end, ConversionScope.Instance.GetCurrentTypeShortName());
        }
    }

    /// <summary>
    /// `new` (object and array creation) becomes New, and the type arguments of the created type take their VB form
    /// (`New List(Of Integer)`), as a declaration's do, so that its initializer is converted too.
    /// </summary>
    public void ConvertNewExpressions(ref string line, List<string> lines, int lineIndex, StringBuilder output, bool isDeclaration, CSharpToVbConverter converter, PreprocessorContext context)
    {
        line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.New, VBKeywords.New, true, true);
        int index = -1;
        while ((index = CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.New, index + 1, true)) > -1)
        {
            int open = index + VBKeywords.New.Length;
            while (open < line.Length && (IdentifierHelper.IsIdentifierCharacter(line[open]) || line[open] == '.' || line[open] == ' '))
                open++;
            int close = open < line.Length && line[open] == '<' ? Brackets.FindClosingBracket(line, open) : -1;
            if (close == -1)
                continue;
            string created = line.Substring(index, close + 1 - index);
            GenericsVB.ConvertVBGenericsSyntax(ref created);
            line = line.Substring(0, index) + created + line.Substring(close + 1);
        }
    }

    /// <summary>
    /// Element access `a[i]` becomes `a(i)` (attribute brackets at the start of a line are left alone, and so are
    /// array type suffixes `x[]`/`[,]` and array creation `New T[n]`, which the final pass turns into VB bounds).
    /// </summary>
    public void ConvertIndexing(ref string line, List<string> lines, int lineIndex, StringBuilder output, bool isDeclaration, CSharpToVbConverter converter, PreprocessorContext context)
    {
        int index = -1;
        while ((index = CodeText.IndexOfOutsideLiterals(line, '[', index + 1)) > -1)
        {
            string before = line.Substring(0, index).TrimEnd();
            if (before.Length == 0 || Brackets.GetContents(line, index).Trim(',', ' ').Length == 0 ||
                CodeText.EndsWithAtIndex(before, before.Length - IdentifierHelper.ParseQualifiedNameBefore(before, -1).Length - 1, VBKeywords.New, true, true))
                continue;
            int close = Brackets.FindClosingBracket(line, index);
            if (close == -1)
                return;
            line = line.Substring(0, index) + "(" + line.Substring(index + 1, close - index - 1) + ")" + line.Substring(close + 1);
        }
    }

    /// <summary>
    /// Delegates: a method group of the current type (`BinaryOp f = Plus`, `Run(Plus)`) gets AddressOf (anonymous methods
    /// are lambdas by now: LambdaConverter.ConvertLambdaMultiline).
    /// </summary>
    public void ConvertDelegates(ref string line, List<string> lines, int lineIndex, StringBuilder output, bool isDeclaration, CSharpToVbConverter converter, PreprocessorContext context)
    {
        int index = -1;
        while ((index = FindIdentifier(line, index + 1, out string candidate)) > -1)
        {
            if (SymbolTable.Instance.IsMethod(candidate))
                Adjustments.InsertAddressOf(ref line, ref index, candidate, SearchScope.ClassLevel, true, ConversionScope.Instance.GetCurrentTypeShortName());
            index += candidate.Length - 1;
        }
    }

    private static int FindIdentifier(string line, int start, out string name)
    {
        for (int index = start; index < line.Length; index++)
        {
            int literalEnd = Brackets.LiteralEnd(line, index);
            if (literalEnd > index)
            {
                index = literalEnd;
                continue;
            }
            if (IdentifierHelper.IsLetterOrUnderscore(line[index]) && (index == 0 || !IdentifierHelper.IsIdentifierCharacter(line[index - 1]) && line[index - 1] != '"')) // not the c of "x"c
            {
                name = IdentifierHelper.ParseIdentifierAt(line, index);
                return index;
            }
        }
        name = "";
        return -1;
    }
}
