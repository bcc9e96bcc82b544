/*
 * Converts C# generic syntax into VB.NET form: angle-bracket type argument lists become "(Of ...)"
 * groups, tuple elements, array brackets, variance keywords and dynamic are reshaped, and "where"
 * constraint clauses are folded into "As" clauses. ExtractConstraints rewrites a method header's
 * type parameter list, then ExtractGenerictCodeToConvertSeparatelyLater cuts that group and any
 * trailing where clauses out of the declaration. It runs ConvertGenericAssignments on them and
 * hands them back separately, keeping the caller's paren index in step. Single-constraint
 * parameters are recorded in the caller's assignmentSimplifications dictionary.
 * ConvertVBGenericsSyntax works separately on whole code text.
 */
using System.Collections.Generic;

internal static class GenericsVB
{
    /// <summary>
    /// Wrapper that returns the text after ConvertVBGenericsSyntax has rewritten it in place.
    /// </summary>
    public static string ConvertBracketsAndParensAndSpacing(string code) { ConvertVBGenericsSyntax(ref code); return code; }
    // The C# header's type parameter list ("Name<T>(") is cut in its VB form ("Name(Of T)(").
    public static void ExtractConstraints(ref string declaration, ref int methodEndParenIndex, Dictionary<string, string> assignmentSimplifications, out string extractedGenericsCode)
    {
        // A type parameter list exists only when a '>' sits directly before methodEndParenIndex;
        // its matching '<' is searched so nested arguments such as Name<Dictionary<K, V>>( are
        // taken whole. Otherwise -1 leaves the header as it is.
        int typeParametersStart = methodEndParenIndex > 0 && declaration[methodEndParenIndex - 1] == '>' ? Brackets.FindGenericOpeningBracket(declaration, methodEndParenIndex - 1) : -1;
        if (typeParametersStart > -1)
        {
            // Trace: "Foo<T>(int x)" with '<' at 3 and methodEndParenIndex 6 keeps "Foo", takes
            // the 1 character between the brackets and yields "Foo(Of T)(int x)".
            declaration = declaration.Substring(0, typeParametersStart) + "(Of " + declaration.Substring(typeParametersStart + 1, methodEndParenIndex - typeParametersStart - 2) + ")" + declaration.Substring(methodEndParenIndex);
            // The rewrite adds 3 characters, so the index moves from 6 to 9 and still points at
            // the parameter list's '(' for the extraction step.
            methodEndParenIndex += "(Of )".Length - "<>".Length;
        }
        // Runs even when no list was rewritten; the called method checks for itself whether a ')'
        // precedes the index.
        ExtractGenerictCodeToConvertSeparatelyLater(ref declaration, ref methodEndParenIndex, assignmentSimplifications, out extractedGenericsCode);
    }
    /// <summary>
    /// Attribute sections are taken out and discarded; only the stripped declaration is kept.
    /// </summary>
    public static void RemoveAttributes(ref string declaration) => DeclarationHelper.ExtractAttributeSections(ref declaration, out _);

    /// <summary>
    /// Splits a VB-form name at its first "(Of" outside literals: "List(Of T)" returns "List", sets
    /// the flag and gives "(Of T)" as the rest. Without "(Of" the identifier comes back untouched,
    /// with the flag false and the rest empty.
    /// </summary>
    public static string SplitTypeArguments(string identifier, out bool isVBUnescapedEscaped, out string vbUnescapedEscaped_StringRemoved)
    {
        int vbUnescapedIndex = CodeText.IndexOfOutsideLiterals(identifier, "(Of", 0, true);
        if (vbUnescapedIndex > -1)
        {
            isVBUnescapedEscaped = true;
            vbUnescapedEscaped_StringRemoved = identifier.Substring(vbUnescapedIndex).Trim();
            return identifier.Substring(0, vbUnescapedIndex).Trim();
        }
        else
        {
            isVBUnescapedEscaped = false;
            vbUnescapedEscaped_StringRemoved = "";
            return identifier;
        }
    }

    /// <summary>
    /// Scans left to right and, after each '&lt;', searches again from the next character, so
    /// nested lists are converted on later passes. If cancellation is requested it returns early,
    /// leaving the text partly converted.
    /// </summary>
    public static void ConvertVBGenericsSyntax(ref string code)
    {
        int genericsIndex = -1;
        while ((genericsIndex = CodeText.IndexOfOutsideLiterals(code, '<', genericsIndex + 1)) > -1)
        {
            if (AppCore.CancelRequested)
                return;
            // A '<' at the very end has nothing after it to inspect and cannot open a list.
            if (genericsIndex + 1 == code.Length)
                break;
            string priorWord = IdentifierHelper.ParseIdentifierBefore(code.Substring(0, genericsIndex), -1);
            // Skips a '<' that looks like an operator: a shift "<<", a "<>" preceded by a space,
            // or one with no identifier before it or with As before it. The extra increment plus
            // the loop's +1 restarts the search two characters on, so the second '<' of "<<" is
            // never examined.
            if (code[genericsIndex + 1] == '<' || code[genericsIndex + 1] == '>' && genericsIndex > 0 && code[genericsIndex - 1] == ' ' || genericsIndex > 0 && (priorWord.Length == 0 || priorWord == VBKeywords.As))
            {
                ++genericsIndex;
                continue;
            }
            int endBracketIndex;
            // With no matching closing bracket the '<' is left as it is and scanning continues.
            if ((endBracketIndex = Brackets.FindClosingBracket(code, genericsIndex)) > -1)
            {
                string bracketString = Brackets.GetRawContents(code, genericsIndex);

                string sourceString = bracketString;
                if (!string.IsNullOrWhiteSpace(bracketString))
                {
                    // A parenthesized argument is a tuple type; each top-level element is split at
                    // its first space and flipped to VB order, e.g. "(int a, string b)" becomes
                    // "(a As int, b As string)". Elements without a space are kept unchanged.
                    if (sourceString.StartsWith('(') && sourceString.EndsWith(')'))
                    {
                        string vbUnescapedEscaped_StringRemoved2 = Brackets.GetRawContents(sourceString, 0, sourceString.Length - 1);
                        if (vbUnescapedEscaped_StringRemoved2.Length > 0)
                        {
                            List<string> inParamsSplitter = CodeText.SplitAtTopLevel(vbUnescapedEscaped_StringRemoved2, ',', false);
                            sourceString = "(";
                            for (int i = 0; i < inParamsSplitter.Count; i++)
                            {
                                if (i > 0)
                                    sourceString += ", ";
                                string param = inParamsSplitter[i].Trim();
                                int subIndex = param.IndexOf(' ');
                                if (param.IndexOf(' ') > -1)
                                {
                                    string paramType = param.Substring(0, subIndex).TrimEnd();
                                    string paramName = param.Substring(subIndex).TrimStart();
                                    sourceString = sourceString + (paramName + " As " + paramType);
                                }
                                else
                                    sourceString += param;
                            }
                            sourceString += ")";
                        }
                    }
                    // Array brackets become VB parentheses, so "int[]" turns into "int()".
                    sourceString = CodeText.ReplaceWordOutsideLiterals(sourceString, "[", "(", true, true);
                    sourceString = CodeText.ReplaceWordOutsideLiterals(sourceString, "]", ")", true, true);
                    if (CodeText.IndexOfWordOutsideLiterals(sourceString, "dynamic", 0, true) > -1)
                    {
                        // The substitution is recorded before dynamic is replaced by Object.
                        PostConversionAction.RecordDynamicSubstitution();
                        sourceString = CodeText.ReplaceWordOutsideLiterals(sourceString, "dynamic", "Object", true, true);
                    }
                    Adjustments.ConvertTypeNames(ref sourceString);

                    // The contents are written back before validation, and the closing bracket is
                    // searched again because the rewrite can change the length.
                    code = StringUtils.ReplaceRange(code, genericsIndex + 1, bracketString.Length, sourceString);
                    endBracketIndex = Brackets.FindClosingBracket(code, genericsIndex);

                    bool bad = false;
                    List<string> sourceStringParams = CodeText.SplitAtTopLevel(sourceString, ',', false);
                    bool isOutIn = false;
                    // Each top-level argument must be a qualified name, optionally followed by a
                    // nested '<' or by an empty "()" left from an array; anything else sets bad. A
                    // leading "out " or "in " variance prefix is stripped first and remembered.
                    for (int i = 0; i < sourceStringParams.Count; i++)
                    {
                        string sourceStringParam = sourceStringParams[i].Trim();
                        string strippedToParamExecptOutIn;
                        if (StringUtils.StartsWithOrdinal(sourceStringParam, "out "))
                        {
                            strippedToParamExecptOutIn = sourceStringParam.Substring("out ".Length);
                            isOutIn = true;
                        }
                        else if (StringUtils.StartsWithOrdinal(sourceStringParam, "in "))
                        {
                            strippedToParamExecptOutIn = sourceStringParam.Substring("in ".Length);
                            isOutIn = true;
                        }
                        else
                            strippedToParamExecptOutIn = sourceStringParam;
                        string leadingIdentifier = IdentifierHelper.ParseQualifiedNameAt(strippedToParamExecptOutIn, 0);
                        if (leadingIdentifier != strippedToParamExecptOutIn)
                        {
                            if (StringUtils.StartsWithOrdinal(StringUtils.TrimStart(strippedToParamExecptOutIn), leadingIdentifier + "("))
                            {
                                int openParenIndex = sourceStringParams[i].IndexOf('(');
                                if (Brackets.IndexOfFirstNonWhitespaceChar(sourceStringParams[i], openParenIndex) == sourceStringParams[i].TrimEnd().Length - 1) // () -> none.
                                    continue;
                                else
                                {
                                    bad = true;
                                    break;
                                }
                            }
                            else if (!StringUtils.StartsWithOrdinal(StringUtils.TrimStart(strippedToParamExecptOutIn), leadingIdentifier + "<"))
                            {
                                bad = true;
                                break;
                            }
                        }
                    }
                    // A rejected list keeps its angle brackets, and scanning resumes after this
                    // '<'.
                    if (bad)
                        continue;

                    // "out " and "in " are capitalized inside the whole bracketed phrase. These
                    // swaps keep the length, so endBracketIndex stays valid.
                    if (isOutIn)
                    {
                        string extractedVBEscapedPhrase = code.Substring(genericsIndex, 1 + endBracketIndex - genericsIndex);
                        extractedVBEscapedPhrase = CodeText.ReplaceWordOutsideLiterals(extractedVBEscapedPhrase, "out ", "Out ", true, true);
                        extractedVBEscapedPhrase = CodeText.ReplaceWordOutsideLiterals(extractedVBEscapedPhrase, "in ", "In ", true, true);
                        code = StringUtils.ReplaceRange(code, genericsIndex, 1 + endBracketIndex - genericsIndex, extractedVBEscapedPhrase);
                    }
                }

                // The closing bracket is replaced before the '<', because turning '<' into four
                // characters would shift endBracketIndex. Blank lists skip straight to this step,
                // so "List<>" becomes "List(Of )".
                code = StringUtils.ReplaceCharAt(code, endBracketIndex, ')');
                code = StringUtils.ReplaceCharAt(code, genericsIndex, "(Of ");
            }
        }
    }

    /// <summary>
    /// Rewrites the first "(Of ...)" group in code. Each type parameter's "where T: ..." clause is
    /// cut from the text, and its constraints are appended to that parameter as "T As ...". Callers
    /// pass the group followed by its where clauses.
    /// </summary>
    public static void ConvertGenericAssignments(ref string code, Dictionary<string, string> assignmentSimplifications)
    {
        int ofIndex = CodeText.IndexOfOutsideLiterals(code, "(Of", 0, true);
        if (ofIndex > -1)
        {
            string matchHere = Brackets.GetRawContents(code, ofIndex);
            int endMatch = matchHere.Length;
            // The group's contents start with "Of ", which is skipped before the parameter names
            // are split at top-level commas.
            List<string> ofParams = CodeText.SplitAtTopLevel(matchHere.Substring("Of ".Length), ',', false);
            string match = "";
            for (int i = 0; i < ofParams.Count; i++)
            {
                ofParams[i] = ofParams[i].Trim();
                // "T :" is normalized to "T:" so that the "where T:" search below matches either
                // spacing.
                code = CodeText.ReplaceWordOutsideLiterals(code, ofParams[i] + " :", ofParams[i] + ":", false, true);
                string where = "where " + ofParams[i] + ":";
                int whereIndex = CodeText.IndexOfOutsideLiterals(code, where, 0, true);
                string genericConstraints;
                if (whereIndex > -1)
                {
                    int colonIndex = code.IndexOf(':', whereIndex);
                    string genericConstraintsAndRemainingText;
                    // A parameter's constraint text runs up to the next where word, or to the end
                    // of the text.
                    int nextWhereIndex = CodeText.IndexOfWordOutsideLiterals(code, "where ", colonIndex, true);
                    if (nextWhereIndex == -1)
                        genericConstraintsAndRemainingText = code.Substring(colonIndex + 1);
                    else
                        genericConstraintsAndRemainingText = code.Substring(colonIndex + 1, nextWhereIndex - colonIndex - 1);
                    // The clause is cut out so that later parameters, and the final rewrite, see
                    // only the text that is left.
                    code = code.Remove(whereIndex, where.Length + genericConstraintsAndRemainingText.Length);
                    List<string> constraints = CodeText.SplitAtTopLevel(genericConstraintsAndRemainingText, ',', false);
                    string constraintsWithoutUnconvertable = "";
                    foreach (string constraint in constraints)
                    {
                        // "allows ref struct" is dropped with a conversion note; if it was the
                        // only constraint, the parameter stays bare.
                        if (constraint.Trim() == "allows ref struct")
                            ConversionNotes.Add(WarningKind.UnconvertedConstraint);
                        else
                        {
                            if (constraintsWithoutUnconvertable.Length > 0)
                                constraintsWithoutUnconvertable += ", ";
                            constraintsWithoutUnconvertable += constraint;
                        }
                    }
                    if (constraintsWithoutUnconvertable.Length == 0)
                        genericConstraints = ofParams[i];
                    else
                    {
                        string genericConstraintsListTypeBrackets = "";
                        // Several constraints need VB braces. A single constraint is also recorded
                        // in assignmentSimplifications, where TryAdd keeps the first entry for a
                        // repeated name and a null dictionary skips recording.
                        if (constraintsWithoutUnconvertable.IndexOf(',') > -1) // As {New, IInterface}
                            genericConstraintsListTypeBrackets = "{" + constraintsWithoutUnconvertable.Trim() + "}";
                        else
                        {
                            genericConstraintsListTypeBrackets = constraintsWithoutUnconvertable.Trim();
                            if (assignmentSimplifications != null)
                                assignmentSimplifications.TryAdd(ofParams[i], genericConstraintsListTypeBrackets);
                        }
                        // The parameterless-constructor constraint loses its "()", in either case
                        // spelling.
                        genericConstraintsListTypeBrackets = CodeText.ReplaceWordOutsideLiterals(genericConstraintsListTypeBrackets, VBKeywords.NewLowerCase + "()", VBKeywords.New, true, true);
                        genericConstraintsListTypeBrackets = CodeText.ReplaceWordOutsideLiterals(genericConstraintsListTypeBrackets, VBKeywords.New + "()", VBKeywords.New, true, true);
                        // Trace: "(Of T) where T : IComparable" becomes "(Of T) where T:
                        // IComparable"; the clause is removed, and this parameter becomes "T As
                        // IComparable", with T mapped to IComparable in the dictionary.
                        genericConstraints = ofParams[i] + " " + VBKeywords.As + " " + genericConstraintsListTypeBrackets.Trim();
                    }
                }
                else
                    genericConstraints = ofParams[i];
                if (i == 0)
                    match = "Of " + genericConstraints;
                else
                    match = match + ", " + genericConstraints;
            }
            // Class and struct constraint keywords are mapped only inside the rebuilt group, not
            // in the rest of code.
            match = CodeText.ReplaceWordOutsideLiterals(match, CSharpKeywords.Class, VBKeywords.Class, true, true);
            match = CodeText.ReplaceWordOutsideLiterals(match, CSharpKeywords.Struct, VBKeywords.Structure, true, true);
            // Replaces the original "Of ..." contents just after the '('. TrimEnd removes
            // whitespace left at the end where the clauses were cut, giving "(Of T As
            // IComparable)" in the trace above.
            code = StringUtils.ReplaceRange(code, ofIndex + 1, endMatch, match);
            code = code.TrimEnd();
        }
    }

    /// <summary>
    /// Moves the "(...)" group that ends just before methodEndParenIndex, together with any where
    /// clauses, out of the declaration into extractedGenericsCode. The paren index is then
    /// recomputed for the shortened text. If no ')' precedes the index, the output stays empty and
    /// nothing changes.
    /// </summary>
    public static void ExtractGenerictCodeToConvertSeparatelyLater(ref string upperCaseMemberDeclaration, ref int methodEndParenIndex, Dictionary<string, string> assignmentSimplifications, out string extractedGenericsCode)
    {
        extractedGenericsCode = "";
        if (methodEndParenIndex > -1 && CodeText.PreviousNonWhitespaceChar(upperCaseMemberDeclaration, methodEndParenIndex - 1) == ')')
        {
            int genericEndParenIndex = upperCaseMemberDeclaration.LastIndexOf(')', methodEndParenIndex - 1);
            int genericStartParenIndex = Brackets.FindOpeningBracket(upperCaseMemberDeclaration, genericEndParenIndex);
            if (genericStartParenIndex > -1)
            {
                // Declarations containing "implicit operator" return here, untouched and with
                // nothing extracted.
                if (StringUtils.IndexOfOrdinal(upperCaseMemberDeclaration, "implicit operator") > -1)
                    return;
                extractedGenericsCode = upperCaseMemberDeclaration.Substring(genericStartParenIndex, 1 + genericEndParenIndex - genericStartParenIndex);
                upperCaseMemberDeclaration = upperCaseMemberDeclaration.Substring(0, genericStartParenIndex) + upperCaseMemberDeclaration.Substring(genericEndParenIndex + 1);

                // Trace: "Foo(Of T)(int x) where T : IComparable" with index 9 leaves "Foo(int x)
                // where T : IComparable" here. From "where" to the end is moved, giving "(Of T)
                // where T : IComparable" to convert and "Foo(int x)" as the declaration.
                int wordIndex = CodeText.IndexOfWordOutsideLiterals(upperCaseMemberDeclaration, "where", 0, true);
                if (wordIndex > -1)
                {
                    extractedGenericsCode = extractedGenericsCode + " " + upperCaseMemberDeclaration.Substring(wordIndex);
                    ConvertGenericAssignments(ref extractedGenericsCode, assignmentSimplifications);
                    upperCaseMemberDeclaration = upperCaseMemberDeclaration.Substring(0, wordIndex).TrimEnd();
                }

                // Removing text invalidates the old index, so it is found again in what remains.
                methodEndParenIndex = DeclarationParser.IndexOfMethodEndParen(upperCaseMemberDeclaration);
            }
        }
    }
}
