/*
 * Rewrites C# LINQ query-expression syntax inside a piece of code text into Visual Basic query
 * syntax, and can then split the converted query across continuation lines. ConvertQueryExpression
 * first folds "select expr into name" through ConvertSelectInto. It then walks each qualifying
 * from clause, reshaping typed range variables, extra from clauses, into clauses, group keys and
 * joins, and uses FindSelectKeyword to bound each query at its select within the same bracket
 * group. The lowercase C# keywords are swapped for their VB spellings only if at least one query
 * was reshaped. SplitQueryIntoLines is a separate entry point that searches for the capitalised VB
 * keywords, inserts line breaks before clause keywords and moves the resulting pieces into the
 * caller's list. The loops check AppCore.CancelRequested and return early, leaving the code as
 * modified so far.
 */
using System.Collections.Generic;

internal static class QueryExpression
{
    /// <summary>
    /// Each C# keyword is paired with its VB spelling; the pairs feed the final whole-word
    /// replacement in ConvertQueryExpression, and orderby becomes the two-word Order By.
    /// </summary>
    private static readonly string CSharpAscending = "ascending";
    private static readonly string VBAscending = "Ascending";
    private static readonly string CSharpBy = "by";
    private static readonly string VBBy = "By";
    private static readonly string CSharpDescending = "descending";
    private static readonly string VBDescending = "Descending";
    private static readonly string CSharpEquals = "equals";
    private static readonly string VBEquals = "Equals";
    private static readonly string CSharpFrom = "from";
    private static readonly string VBFrom = "From";
    private static readonly string CSharpGroup = "group";
    private static readonly string VBGroup = "Group";
    private static readonly string CSharpIn = "in";
    private static readonly string VBIn = "In";
    private static readonly string CSharpInto = "into";
    private static readonly string VBInto = "Into";
    private static readonly string CSharpJoin = "join";
    private static readonly string VBJoin = "Join";
    private static readonly string CSharpLet = "let";
    private static readonly string VBLet = "Let";
    private static readonly string CSharpOn = "on";
    private static readonly string VBOn = "On";
    private static readonly string CSharpOrderBy = "orderby";
    private static readonly string VBOrderBy = "Order By";
    private static readonly string CSharpSelect = "select";
    private static readonly string VBSelect = "Select";
    private static readonly string CSharpWhere = "where";
    private static readonly string VBWhere = "Where";

    /// <summary>
    /// Clause keywords, in VB spelling, that SplitQueryIntoLines breaks before, processed in this
    /// list order; Skip and Take appear only here, so they are split but never converted.
    /// </summary>
    private static readonly IReadOnlyList<string> LineBreakKeywords = new List<string> { VBWhere, VBFrom, VBSelect, VBGroup, VBJoin, VBOrderBy, VBLet, "Skip", "Take" };

    /// <summary>
    /// Rewrites the code in place through the ref parameter; if no qualifying from clause is found,
    /// only the select-into folding is applied and the keywords stay lowercase.
    /// </summary>
    public static void ConvertQueryExpression(ref string code)
    {
        // Runs first so that an into following a select is already folded into an assignment
        // before the group-into handling below looks for into keywords.
        ConvertSelectInto(ref code);

        bool replacedLanguageKeywords = false;

        // Shared across all queries in the text, so the second generated group key anywhere
        // becomes GroupKey2, the third GroupKey3.
        int numberOfIntoKeywordsApplyingToQuery = 0;

        int fromKeywordPosition;
        // When the code begins with from, the start is set one past it, so the outer search begins
        // after that leading keyword rather than at index 0.
        if (CodeText.StartsWithAtIndex(code, 0, CSharpFrom, true, true))
            fromKeywordPosition = CodeText.IndexOfWordOutsideLiterals(code, CSharpFrom, 0, true) + 1;
        else
            fromKeywordPosition = -1;
        int fromKeywordPosition2 = -1;
        // Outer loop: one pass per candidate from keyword, with fromKeywordPosition as the search
        // start.
        while ((fromKeywordPosition2 = CodeText.IndexOfWordOutsideLiterals(code, CSharpFrom, fromKeywordPosition + 1, true)) > -1)
        {
            if (AppCore.CancelRequested)
                return;

            int endOfFromKeywordPosition = fromKeywordPosition2 + CSharpFrom.Length;
            // A from at the very end of the text ends the whole method, so the final keyword
            // replacement is not reached.
            if (code.Length == endOfFromKeywordPosition)
            {
                return;
            }

            // A from already followed by As is in VB form; the search start moves forward one
            // character and the search is retried.
            if (CodeText.StartsWithAtIndex(code, endOfFromKeywordPosition, " As ", false, true))
            {
                fromKeywordPosition++;
                continue;
            }

            char charAfterFromKeywordPosition = CodeText.NextNonWhitespaceChar(code, endOfFromKeywordPosition);

            // A from that is not followed by an identifier, such as one followed by a member
            // access or an operator, is not treated as a query clause.
            if (!IdentifierHelper.IsIdentifierStartCharacter(charAfterFromKeywordPosition))
            {
                fromKeywordPosition++;
                continue;
            }

            // From this point the text counts as containing a query, which enables the keyword
            // replacement at the end.
            replacedLanguageKeywords = true;

            // The first select in the same bracket group closes this query; the next outer pass
            // resumes there, so later from clauses of this query do not start a new pass.
            int sortKeywordPosition = FindSelectKeyword(code, fromKeywordPosition2);
            if (sortKeywordPosition > -1)
                fromKeywordPosition = sortKeywordPosition;
            else
                fromKeywordPosition = fromKeywordPosition2;

            int restOfQueryPosition = fromKeywordPosition2 + 1;
            // Inner loop over further from clauses before the select; when no select was found,
            // sortKeywordPosition is -1 and the loop body never runs.
            while ((restOfQueryPosition = CodeText.IndexOfWordOutsideLiterals(code, CSharpFrom, restOfQueryPosition + 1, true)) > -1 && restOfQueryPosition < sortKeywordPosition)
            {
                if (AppCore.CancelRequested)
                    return;

                // from keywords inside nested brackets belong to subqueries and are left alone
                // here.
                if (!Brackets.AreInSameGroup(code, fromKeywordPosition2, restOfQueryPosition))
                    continue;

                int startOfSecondLambdaParameterType = restOfQueryPosition + CSharpFrom.Length;

                // Holds the position of the next in, so the text between from and in is the range
                // variable declaration.
                int periodAfterNamespaceNameInSecondLambdaParameterType = CodeText.IndexOfWordOutsideLiterals(code, CSharpIn, startOfSecondLambdaParameterType, true);
                if (periodAfterNamespaceNameInSecondLambdaParameterType > -1)
                {
                    string namespaceNameInSecondLambdaParameterType = code.Substring(startOfSecondLambdaParameterType, periodAfterNamespaceNameInSecondLambdaParameterType - startOfSecondLambdaParameterType).Trim();
                    // Exactly one space means a typed range variable: "from Order o in" becomes
                    // "from o As Order in".
                    if (CodeText.CountChar(namespaceNameInSecondLambdaParameterType, ' ') == 1)
                    {
                        int indexOfFirstSpaceInSecondLambdaParameterType = CodeText.IndexOfOutsideLiterals(namespaceNameInSecondLambdaParameterType, ' ', 0);
                        string firstWordInSecondLambdaParameterType = namespaceNameInSecondLambdaParameterType.Substring(0, indexOfFirstSpaceInSecondLambdaParameterType);
                        string secondWordInSecondLambdaParameterType = namespaceNameInSecondLambdaParameterType.Substring(indexOfFirstSpaceInSecondLambdaParameterType + 1);
                        code = StringUtils.ReplaceRange(code, startOfSecondLambdaParameterType, periodAfterNamespaceNameInSecondLambdaParameterType - startOfSecondLambdaParameterType, " " + secondWordInSecondLambdaParameterType + " " + VBKeywords.As + " " + firstWordInSecondLambdaParameterType + " ");
                    }
                }

                int joinPosition = CodeText.IndexOfWordOutsideLiterals(code, CSharpJoin, fromKeywordPosition2, true);
                int wherePosition = CodeText.IndexOfWordOutsideLiterals(code, CSharpWhere, fromKeywordPosition2, true);
                int letPosition = CodeText.IndexOfWordOutsideLiterals(code, CSharpLet, fromKeywordPosition2, true);

                // A from is merged into the previous source list only when no join, where or let
                // lies between the first from and it, and it does not directly follow an opening
                // parenthesis; "from a in xs from b in ys" becomes "from a in xs, b in ys".
                if ((joinPosition == -1 || joinPosition > restOfQueryPosition) && ((wherePosition == -1 || wherePosition > restOfQueryPosition) && ((letPosition == -1 || letPosition > restOfQueryPosition) && CodeText.PreviousNonWhitespaceChar(code, restOfQueryPosition - 1) != '(')))
                {
                    code = StringUtils.ReplaceRange(code, restOfQueryPosition, CSharpFrom.Length, ",");
                    // The space before the replaced from would leave " ," behind, so it is removed
                    // and the comma sits directly after the previous source.
                    if (code[restOfQueryPosition - 1] == ' ')
                    {
                        code = code.Remove(restOfQueryPosition - 1, 1);
                    }

                    // Replacing and removing text shifts positions, so the select is located
                    // again.
                    sortKeywordPosition = FindSelectKeyword(code, fromKeywordPosition2);
                }
            }

            // into handling only applies to queries that end in a select.
            if (sortKeywordPosition > -1)
            {
                int insertedGroupPosition = -1;
                int intoKeywordPosition = fromKeywordPosition2;
                // Each into in the same bracket group before the select turns a continuation name
                // into a VB Group binding.
                while ((intoKeywordPosition = CodeText.IndexOfWordOutsideLiterals(code, CSharpInto, intoKeywordPosition + 1, true)) > -1 && intoKeywordPosition < sortKeywordPosition)
                {
                    if (AppCore.CancelRequested)
                        return;

                    if (!Brackets.AreInSameGroup(code, fromKeywordPosition2, intoKeywordPosition))
                        continue;

                    string queryVariable = IdentifierHelper.ParseQualifiedNameAt(code, intoKeywordPosition + CSharpInto.Length);
                    // Whole-word uses of the into name are rewritten to "name = Group"; the next
                    // line collapses the case where the name was itself Group.
                    code = CodeText.ReplaceWordOutsideLiterals(code, queryVariable, queryVariable + " = Group", false, true);
                    code = CodeText.ReplaceWordOutsideLiterals(code, "Group = Group", "Group", false, true);

                    string originalGroupKeyVariableName = "";
                    string newGroupKeyVariableName = "";
                    // The key comes from the nearest by before this into, but only when that by
                    // lies after this query's from.
                    int byPosition = CodeText.LastIndexOfWordOutsideLiterals(code, CSharpBy, intoKeywordPosition, true);
                    if (byPosition > fromKeywordPosition2)
                    {
                        int positionAfterBy = byPosition + CSharpBy.Length;
                        // A key that is not a plain qualified name, such as an anonymous object or
                        // an arithmetic expression, gets a generated property name.
                        if (!IdentifierHelper.IsValidQualifiedName(code.Substring(positionAfterBy, intoKeywordPosition - positionAfterBy).Trim()))
                        {
                            numberOfIntoKeywordsApplyingToQuery++;
                            if (numberOfIntoKeywordsApplyingToQuery == 1)
                                originalGroupKeyVariableName = "GroupKey";
                            else
                                originalGroupKeyVariableName = "GroupKey" + numberOfIntoKeywordsApplyingToQuery;
                            newGroupKeyVariableName = originalGroupKeyVariableName;

                            // Insert the property name before the value.
                            string propertyInitializer = originalGroupKeyVariableName + " == ";
                            // Inserted one character past the end of by, after the space that
                            // follows it; the into position shifts by the inserted length so later
                            // offsets stay correct.
                            code = code.Insert(positionAfterBy + 1, propertyInitializer);
                            intoKeywordPosition += propertyInitializer.Length;

                            sortKeywordPosition = FindSelectKeyword(code, fromKeywordPosition2);
                        }
                    }

                    // For a plain-name key, the qualified name immediately before into is parsed,
                    // and an identifier parsed from it becomes the name that replaces key
                    // references.
                    if (originalGroupKeyVariableName.Length == 0)
                    {
                        originalGroupKeyVariableName = IdentifierHelper.ParseQualifiedNameBefore(code, intoKeywordPosition - 1);
                        newGroupKeyVariableName = IdentifierHelper.ParseIdentifierBefore(originalGroupKeyVariableName, -1);
                    }
                    string groupKeyReference = queryVariable + ".Key";
                    // References of the form name.Key are replaced by the key name, and a let that
                    // would assign that name to itself is then removed.
                    code = CodeText.ReplaceWordOutsideLiterals(code, groupKeyReference, newGroupKeyVariableName, true, true);
                    code = CodeText.ReplaceWordOutsideLiterals(code, "let " + newGroupKeyVariableName + " = " + newGroupKeyVariableName + " ", "", true, true);

                    // When a join precedes this into, lies past the last inserted group position,
                    // and no group keyword sits between the join and the into, the join is turned
                    // into group join.
                    int positionOfEarlierJoinKeyword = CodeText.LastIndexOfWordOutsideLiterals(code, CSharpJoin, intoKeywordPosition, true);
                    if (positionOfEarlierJoinKeyword > -1 && positionOfEarlierJoinKeyword > insertedGroupPosition)
                    {
                        int positionOfGroupKeyword = CodeText.IndexOfWordOutsideLiterals(code, CSharpGroup, positionOfEarlierJoinKeyword, true);
                        if (positionOfGroupKeyword == -1 || positionOfGroupKeyword > intoKeywordPosition)
                        {
                            insertedGroupPosition = positionOfEarlierJoinKeyword;
                            code = code.Insert(positionOfEarlierJoinKeyword, CSharpGroup + " ");
                            // The into position moves by the inserted "group " so it still points
                            // at the same keyword.
                            intoKeywordPosition += CSharpGroup.Length + 1;
                        }
                    }
                    sortKeywordPosition = FindSelectKeyword(code, fromKeywordPosition2);
                }
            }

            // Finds the first in of this query at the same bracket level, which ends the first
            // range variable declaration.
            int positionOfInterveningInKeyword = -1;
            int restOfTheQueryPosition = fromKeywordPosition2;
            while ((restOfTheQueryPosition = CodeText.IndexOfWordOutsideLiterals(code, CSharpIn, restOfTheQueryPosition + 1, true)) > -1)
            {
                if (AppCore.CancelRequested)
                    return;

                if (!Brackets.AreInSameGroup(code, fromKeywordPosition2, restOfTheQueryPosition))
                    continue;

                positionOfInterveningInKeyword = restOfTheQueryPosition;
                break;
            }

            if (positionOfInterveningInKeyword > -1)
            {
                // For a query with no select, a trailing "group ... by name" needs a VB Into
                // clause.
                if (sortKeywordPosition == -1)
                {
                    int positionOfInterveningGroupKeyword = -1;
                    int positionOfGroupKeyword = positionOfInterveningInKeyword;
                    while ((positionOfGroupKeyword = CodeText.IndexOfWordOutsideLiterals(code, CSharpGroup, positionOfGroupKeyword + 1, true)) > -1)
                    {
                        if (AppCore.CancelRequested)
                            return;

                        if (!Brackets.AreInSameGroup(code, fromKeywordPosition2, positionOfGroupKeyword))
                            continue;

                        positionOfInterveningGroupKeyword = positionOfGroupKeyword;
                        break;
                    }

                    if (positionOfInterveningGroupKeyword > -1)
                    {
                        int positionOfInterveningByKeyword = CodeText.IndexOfWordOutsideLiterals(code, CSharpBy, positionOfInterveningGroupKeyword, true);
                        if (positionOfInterveningByKeyword > -1)
                        {
                            int firstWordAfterByKeyword = positionOfInterveningByKeyword + CSharpBy.Length;
                            string bindingVariableAfterByKeyword = IdentifierHelper.ParseQualifiedNameAt(code, firstWordAfterByKeyword);
                            if (bindingVariableAfterByKeyword.Length > 0)
                            {
                                int startOfBindingVariableAfterByKeyword = StringUtils.IndexOfOrdinal(code, bindingVariableAfterByKeyword, firstWordAfterByKeyword);
                                // Only when the name after by is the last text in the code is "
                                // Into Group" appended, after trimming trailing semicolons and
                                // spaces; "from x in xs group x by x.K" ends with "by x.K Into
                                // Group".
                                if (code.Substring(startOfBindingVariableAfterByKeyword) == bindingVariableAfterByKeyword)
                                {
                                    code = code.TrimEnd(';', ' ') + " Into Group";
                                }
                            }
                        }
                    }
                }

                int fromKeywordEnd = fromKeywordPosition2 + CSharpFrom.Length;

                // The first from's range variable gets the same typed rewrite as the extra from
                // clauses: "from Customer c in" becomes "from c As Customer in".
                string iEnumerableExpression = code.Substring(fromKeywordEnd, positionOfInterveningInKeyword - fromKeywordEnd).Trim();
                if (CodeText.CountChar(iEnumerableExpression, ' ') == 1)
                {
                    int indexOfSpace = CodeText.IndexOfOutsideLiterals(iEnumerableExpression, ' ', 0);
                    string variableType = iEnumerableExpression.Substring(0, indexOfSpace);
                    string variable = iEnumerableExpression.Substring(indexOfSpace + 1);

                    code = StringUtils.ReplaceRange(code, fromKeywordEnd, positionOfInterveningInKeyword - fromKeywordEnd, " " + variable + " " + VBKeywords.As + " " + variableType + " ");
                }
            }
        }

        // Spellings are swapped only after all queries are reshaped, because the steps above
        // search for the lowercase C# forms; each replacement covers the whole text, not just the
        // query.
        if (replacedLanguageKeywords)
        {
            code = CodeText.ReplaceWordOutsideLiterals(code, CSharpAscending, VBAscending, true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, CSharpBy, VBBy, true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, CSharpDescending, VBDescending, true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, CSharpEquals, VBEquals, true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, CSharpFrom, VBFrom, true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, CSharpGroup, VBGroup, true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, CSharpIn, VBIn, true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, CSharpInto, VBInto, true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, CSharpJoin, VBJoin, true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, CSharpLet, VBLet, true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, CSharpOn, VBOn, true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, CSharpOrderBy, VBOrderBy, true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, CSharpSelect, VBSelect, true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, CSharpWhere, VBWhere, true, true);
        }
    }

    /// <summary>
    /// Returns the first select after fromKeywordPosition that lies in the same bracket group, or
    /// -1 if there is none or cancellation was requested; selects inside nested brackets are
    /// skipped.
    /// </summary>
    private static int FindSelectKeyword(string code, int fromKeywordPosition)
    {
        int selectPosition = fromKeywordPosition;
        while ((selectPosition = CodeText.IndexOfWordOutsideLiterals(code, CSharpSelect, selectPosition + 1, true)) > -1)
        {
            if (AppCore.CancelRequested)
                return -1;

            if (Brackets.AreInSameGroup(code, fromKeywordPosition, selectPosition))
                return selectPosition;
        }
        return -1;
    }

    /// <summary>
    /// Breaks the converted query held in code into continuation lines: code keeps the first piece
    /// and the rest are inserted into lines directly after lineIndex.
    /// </summary>
    public static void SplitQueryIntoLines(ref string code, List<string> lines, int lineIndex)
    {
        // With implicit line continuations no " _" marker is written; the second option decides
        // whether the query itself starts on a new, indented line.
        bool putBeforeKeyword = Options.CSharpConversionOptions.ImplicitLineContinuations;
        bool styleThatIndentsTheMethodChain = Options.CSharpConversionOptions.StartLinqQueriesOnNewLine;
        string keyword = "";
        // From is looked for first and Aggregate is the fallback query start; a line that already
        // begins with the keyword is left unchanged.
        int indexOfMethodChainKeyword = CodeText.IndexOfWordOutsideLiterals(code, "From", 0, true);
        if (indexOfMethodChainKeyword > -1)
            keyword = "From";
        else
        {
            indexOfMethodChainKeyword = CodeText.IndexOfWordOutsideLiterals(code, "Aggregate", 0, true);
            if (indexOfMethodChainKeyword > -1)
                keyword = "Aggregate";
        }
        if (indexOfMethodChainKeyword > -1 && !CodeText.StartsWithAtIndex(code, 0, keyword, true, true))
        {
            string original = code;
            try
            {
                string continuationIndentString = CodeText.GetLeadingWhitespace(code);
                // Holds the bracket depth at the query start, used as the baseline for indenting
                // clauses that sit inside nested brackets.
                int startOfMethodChain = Brackets.GetDepth(code, indexOfMethodChainKeyword);

                char charBeforeFromKeyword = CodeText.PreviousNonWhitespaceChar(code, indexOfMethodChainKeyword - 1);

                // The query moves to its own line when the option asks for it or when it does not
                // directly follow an assignment; a line starting with Return plus the keyword is
                // not moved.
                if (styleThatIndentsTheMethodChain || charBeforeFromKeyword != '=')
                {
                    if (!CodeText.StartsWithAtIndex(code, 0, "Return " + keyword, true, true))
                    {
                        // A " _" marker is still written when the query follows ')', even with
                        // implicit continuations enabled.
                        code = code.Substring(0, indexOfMethodChainKeyword).TrimEnd() + ((putBeforeKeyword && charBeforeFromKeyword != ')') ? "" : " _") + "\r\n" + continuationIndentString + CodeFormatting.IndentString + code.Substring(indexOfMethodChainKeyword);
                        indexOfMethodChainKeyword = CodeText.IndexOfWordOutsideLiterals(code, keyword, 0, true);
                    }
                }

                bool replacedWord = false;
                // Each keyword is scanned separately from the query start, so breaks are inserted
                // keyword by keyword rather than in text order.
                foreach (string methodChainKeyword in LineBreakKeywords)
                {
                    int indexOfMethodChainSuffix = indexOfMethodChainKeyword;
                    while ((indexOfMethodChainSuffix = CodeText.IndexOfWordOutsideLiterals(code, methodChainKeyword, indexOfMethodChainSuffix + 1, true)) > -1)
                    {
                        if (AppCore.CancelRequested)
                            return;

                        // Set for any occurrence found, even when breaking on keywords is switched
                        // off, so the split step below still runs.
                        replacedWord = true;

                        if (Options.CSharpConversionOptions.BreakLinqQueriesOnKeywords)
                        {
                            if (methodChainKeyword == "From")
                            {
                                int positionAfterKeyword = indexOfMethodChainSuffix + methodChainKeyword.Length;
                                // From followed by { starts a collection initializer, not a query
                                // clause.
                                if (positionAfterKeyword < code.Length && CodeText.NextNonWhitespaceChar(code, positionAfterKeyword) == '{')
                                    continue;
                            }
                            else if (methodChainKeyword == "Group")
                            {
                                // Group after = (as in g = Group), or after Into, Key, Select, Let
                                // or In, is used as a value rather than as a clause, so no break
                                // is inserted.
                                if (CodeText.PreviousNonWhitespaceChar(code, indexOfMethodChainSuffix - 1) == '=')
                                {
                                    indexOfMethodChainSuffix++;
                                    continue;
                                }

                                string codeBeforeMethodChainSuffix = code.Substring(0, indexOfMethodChainSuffix).TrimEnd();
                                if (CodeText.EndsWithAtIndex(codeBeforeMethodChainSuffix, codeBeforeMethodChainSuffix.Length - 1, CSharpInto, false, false) ||
                                    CodeText.EndsWithAtIndex(codeBeforeMethodChainSuffix, codeBeforeMethodChainSuffix.Length - 1, "Key", false, false) ||
                                    CodeText.EndsWithAtIndex(codeBeforeMethodChainSuffix, codeBeforeMethodChainSuffix.Length - 1, CSharpSelect, false, false) ||
                                    CodeText.EndsWithAtIndex(codeBeforeMethodChainSuffix, codeBeforeMethodChainSuffix.Length - 1, CSharpLet, false, false) ||
                                    CodeText.EndsWithAtIndex(codeBeforeMethodChainSuffix, codeBeforeMethodChainSuffix.Length - 1, CSharpIn, false, false))
                                {
                                    indexOfMethodChainSuffix++;
                                    continue;
                                }
                            }
                            else if (methodChainKeyword == "Join" && indexOfMethodChainSuffix - "Group ".Length > 0 && CodeText.StartsWithAtIndex(code, indexOfMethodChainSuffix - "Group ".Length, "Group Join", true, true))
                            {
                                indexOfMethodChainSuffix++;
                                continue;
                            }

                            int methodChainStartLineIndex = Brackets.GetDepth(code, indexOfMethodChainSuffix);
                            string continuationIndent;
                            // Indent grows with bracket depth relative to the query start; at the
                            // starting depth both styles give one indent, and each extra level
                            // adds one more.
                            if (styleThatIndentsTheMethodChain)
                                continuationIndent = CodeText.Repeat(methodChainStartLineIndex + 1 - startOfMethodChain, CodeFormatting.IndentString);
                            else
                                continuationIndent = CodeFormatting.IndentString + CodeText.Repeat(methodChainStartLineIndex - startOfMethodChain, CodeFormatting.IndentString);

                            code = code.Substring(0, indexOfMethodChainSuffix).TrimEnd() + (putBeforeKeyword ? "" : " _") + "\r\n" + continuationIndentString + continuationIndent + code.Substring(indexOfMethodChainSuffix);
                            // Skips past the inserted break, marker and indents so the same
                            // occurrence is not found again; the 2 counts the " _" marker.
                            indexOfMethodChainSuffix += methodChainKeyword.Length + (putBeforeKeyword ? 0 : 2) + "\r\n".Length + continuationIndentString.Length + continuationIndent.Length;
                        }
                    }
                }
                if (replacedWord)
                {
                    // Cuts the text at each line break from the end; inserting every tail at
                    // lineIndex + 1 in reverse keeps them in order, so "a\r\nb\r\nc" leaves code
                    // as "a" followed by lines "b" and "c".
                    int lastLineOfMethodChainIndex = code.Length;
                    while ((lastLineOfMethodChainIndex = CodeText.LastIndexOfOutsideLiterals(code, "\r\n", lastLineOfMethodChainIndex - 1, true)) > -1)
                    {
                        if (AppCore.CancelRequested)
                            return;

                        lines.Insert(lineIndex + 1, code.Substring(lastLineOfMethodChainIndex + "\r\n".Length));
                        code = code.Substring(0, lastLineOfMethodChainIndex);
                    }
                }
                else
                    code = original;
            }
            catch
            {
                // Any exception during splitting restores the line exactly as it was passed in.
                code = original;
            }
        }
    }

    /// <summary>
    /// Folds "select expr into name" into "select name = expr", the VB form that names the selected
    /// result.
    /// </summary>
    private static void ConvertSelectInto(ref string code)
    {
        int indexOfSelectKeyword = -1;
        while ((indexOfSelectKeyword = CodeText.IndexOfWordOutsideLiterals(code, CSharpSelect, indexOfSelectKeyword + 1, true)) > -1)
        {
            if (AppCore.CancelRequested)
                return;

            int endOfSelectKeyword = indexOfSelectKeyword + CSharpSelect.Length;
            string expression = CodeParser.GetOperandAfter(code, endOfSelectKeyword, OperandOptions.None);
            if (expression.Length > 0)
            {
                int startOfSelectedExpression = StringUtils.IndexOfOrdinal(code, expression, endOfSelectKeyword);
                // An anonymous-type operand is cut at its matching closing brace so only the
                // initializer itself is moved.
                if (CodeText.StartsWithAtIndex(expression, 0, "New With {", true, true))
                {
                    int indexOfBrace = expression.IndexOf('{');
                    int indexOfMatchingBrace = Brackets.FindClosingBracket(expression, indexOfBrace);
                    if (indexOfMatchingBrace < expression.Length - 1)
                        expression = expression.Substring(0, indexOfMatchingBrace + 1);
                }

                int positionAfterExpression = startOfSelectedExpression + expression.Length;

                // into must follow the expression with single spaces on both sides to be
                // recognised.
                if (positionAfterExpression < code.Length && CodeText.StartsWithAtIndex(code, positionAfterExpression, " " + CSharpInto + " ", false, true))
                {
                    int endOfIntoKeyword = StringUtils.IndexOfOrdinal(code, CSharpInto, positionAfterExpression) + CSharpInto.Length;
                    if (endOfIntoKeyword < code.Length)
                    {
                        string resultName = CodeParser.GetOperandAfter(code, endOfIntoKeyword, OperandOptions.None);
                        if (resultName.Length > 0)
                        {
                            int endOfResultName = StringUtils.IndexOfOrdinal(code, resultName, endOfIntoKeyword) + resultName.Length;
                            // Example: "select x.Total into t" becomes "select t = x.Total"; the
                            // search then resumes just after this select.
                            code = StringUtils.ReplaceRange(code, startOfSelectedExpression, endOfResultName - startOfSelectedExpression, resultName + " = " + expression);
                        }
                    }
                }
            }
        }
    }
}
