using System.Collections.Generic;

internal static class QueryExpression
{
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

    private static readonly IReadOnlyList<string> LineBreakKeywords = new List<string> { VBWhere, VBFrom, VBSelect, VBGroup, VBJoin, VBOrderBy, VBLet, "Skip", "Take" };

    public static void ConvertQueryExpression(ref string code)
    {
        ConvertSelectInto(ref code);

        bool replacedLanguageKeywords = false;

        int numberOfIntoKeywordsApplyingToQuery = 0;

        int fromKeywordPosition;
        if (_g1465.Copyright_LorriVik_g1481(code, 0, CSharpFrom, true, true))
            fromKeywordPosition = _g1465._g1507(code, CSharpFrom, 0, true) + 1;
        else
            fromKeywordPosition = -1;
        int fromKeywordPosition2 = -1;
        while ((fromKeywordPosition2 = _g1465._g1507(code, CSharpFrom, fromKeywordPosition + 1, true)) > -1)
        {
            if (AppCore._g55)
                return;

            int endOfFromKeywordPosition = fromKeywordPosition2 + CSharpFrom.Length;
            if (code.Length == endOfFromKeywordPosition)
            {
                return;
            }

            if (_g1465.Copyright_LorriVik_g1481(code, endOfFromKeywordPosition, " As ", false, true))
            {
                fromKeywordPosition++;
                continue;
            }

            char charAfterFromKeywordPosition = _g1465._g1520(code, endOfFromKeywordPosition);

            if (!_g947._g948(charAfterFromKeywordPosition))
            {
                fromKeywordPosition++;
                continue;
            }

            replacedLanguageKeywords = true;

            int sortKeywordPosition = FindSelectKeyword(code, fromKeywordPosition2);
            if (sortKeywordPosition > -1)
                fromKeywordPosition = sortKeywordPosition;
            else
                fromKeywordPosition = fromKeywordPosition2;

            int restOfQueryPosition = fromKeywordPosition2 + 1;
            while ((restOfQueryPosition = _g1465._g1507(code, CSharpFrom, restOfQueryPosition + 1, true)) > -1 && restOfQueryPosition < sortKeywordPosition)
            {
                if (AppCore._g55)
                    return;

                if (!_g327._g345(code, fromKeywordPosition2, restOfQueryPosition))
                    continue;

                int startOfSecondLambdaParameterType = restOfQueryPosition + CSharpFrom.Length;

                int periodAfterNamespaceNameInSecondLambdaParameterType = _g1465._g1507(code, CSharpIn, startOfSecondLambdaParameterType, true);
                if (periodAfterNamespaceNameInSecondLambdaParameterType > -1)
                {
                    string namespaceNameInSecondLambdaParameterType = code.Substring(startOfSecondLambdaParameterType, periodAfterNamespaceNameInSecondLambdaParameterType - startOfSecondLambdaParameterType).Trim();
                    if (_g1465._g1518(namespaceNameInSecondLambdaParameterType, ' ') == 1)
                    {
                        int indexOfFirstSpaceInSecondLambdaParameterType = _g1465._g1504(namespaceNameInSecondLambdaParameterType, ' ', 0);
                        string firstWordInSecondLambdaParameterType = namespaceNameInSecondLambdaParameterType.Substring(0, indexOfFirstSpaceInSecondLambdaParameterType);
                        string secondWordInSecondLambdaParameterType = namespaceNameInSecondLambdaParameterType.Substring(indexOfFirstSpaceInSecondLambdaParameterType + 1);
                        code = _g1432._g1437(code, startOfSecondLambdaParameterType, periodAfterNamespaceNameInSecondLambdaParameterType - startOfSecondLambdaParameterType, " " + secondWordInSecondLambdaParameterType + " " + _g1962._g1965 + " " + firstWordInSecondLambdaParameterType + " ");
                    }
                }

                int joinPosition = _g1465._g1507(code, CSharpJoin, fromKeywordPosition2, true);
                int wherePosition = _g1465._g1507(code, CSharpWhere, fromKeywordPosition2, true);
                int letPosition = _g1465._g1507(code, CSharpLet, fromKeywordPosition2, true);

                if ((joinPosition == -1 || joinPosition > restOfQueryPosition) && ((wherePosition == -1 || wherePosition > restOfQueryPosition) && ((letPosition == -1 || letPosition > restOfQueryPosition) && _g1465._g1522(code, restOfQueryPosition - 1) != '(')))
                {
                    code = _g1432._g1437(code, restOfQueryPosition, CSharpFrom.Length, ",");
                    if (code[restOfQueryPosition - 1] == ' ')
                    {
                        code = code.Remove(restOfQueryPosition - 1, 1);
                    }

                    sortKeywordPosition = FindSelectKeyword(code, fromKeywordPosition2);
                }
            }

            if (sortKeywordPosition > -1)
            {
                int insertedGroupPosition = -1;
                int intoKeywordPosition = fromKeywordPosition2;
                while ((intoKeywordPosition = _g1465._g1507(code, CSharpInto, intoKeywordPosition + 1, true)) > -1 && intoKeywordPosition < sortKeywordPosition)
                {
                    if (AppCore._g55)
                        return;

                    if (!_g327._g345(code, fromKeywordPosition2, intoKeywordPosition))
                        continue;

                    string queryVariable = _g947._g957(code, intoKeywordPosition + CSharpInto.Length);
                    code = _g1465._g1500(code, queryVariable, queryVariable + " = Group", false, true);
                    code = _g1465._g1500(code, "Group = Group", "Group", false, true);

                    string originalGroupKeyVariableName = "";
                    string newGroupKeyVariableName = "";
                    int byPosition = _g1465._g1510(code, CSharpBy, intoKeywordPosition, true);
                    if (byPosition > fromKeywordPosition2)
                    {
                        int positionAfterBy = byPosition + CSharpBy.Length;
                        if (!_g947._g952(code.Substring(positionAfterBy, intoKeywordPosition - positionAfterBy).Trim()))
                        {
                            numberOfIntoKeywordsApplyingToQuery++;
                            if (numberOfIntoKeywordsApplyingToQuery == 1)
                                originalGroupKeyVariableName = "GroupKey";
                            else
                                originalGroupKeyVariableName = "GroupKey" + numberOfIntoKeywordsApplyingToQuery;
                            newGroupKeyVariableName = originalGroupKeyVariableName;

                            // Insert the property name before the value.
                            string propertyInitializer = originalGroupKeyVariableName + " == ";
                            code = code.Insert(positionAfterBy + 1, propertyInitializer);
                            intoKeywordPosition += propertyInitializer.Length;

                            sortKeywordPosition = FindSelectKeyword(code, fromKeywordPosition2);
                        }
                    }

                    if (originalGroupKeyVariableName.Length == 0)
                    {
                        originalGroupKeyVariableName = _g947._g954(code, intoKeywordPosition - 1);
                        newGroupKeyVariableName = _g947._g953(originalGroupKeyVariableName, -1);
                    }
                    string groupKeyReference = queryVariable + ".Key";
                    code = _g1465._g1500(code, groupKeyReference, newGroupKeyVariableName, true, true);
                    code = _g1465._g1500(code, "let " + newGroupKeyVariableName + " = " + newGroupKeyVariableName + " ", "", true, true);

                    int positionOfEarlierJoinKeyword = _g1465._g1510(code, CSharpJoin, intoKeywordPosition, true);
                    if (positionOfEarlierJoinKeyword > -1 && positionOfEarlierJoinKeyword > insertedGroupPosition)
                    {
                        int positionOfGroupKeyword = _g1465._g1507(code, CSharpGroup, positionOfEarlierJoinKeyword, true);
                        if (positionOfGroupKeyword == -1 || positionOfGroupKeyword > intoKeywordPosition)
                        {
                            insertedGroupPosition = positionOfEarlierJoinKeyword;
                            code = code.Insert(positionOfEarlierJoinKeyword, CSharpGroup + " ");
                            intoKeywordPosition += CSharpGroup.Length + 1;
                        }
                    }
                    sortKeywordPosition = FindSelectKeyword(code, fromKeywordPosition2);
                }
            }

            int positionOfInterveningInKeyword = -1;
            int restOfTheQueryPosition = fromKeywordPosition2;
            while ((restOfTheQueryPosition = _g1465._g1507(code, CSharpIn, restOfTheQueryPosition + 1, true)) > -1)
            {
                if (AppCore._g55)
                    return;

                if (!_g327._g345(code, fromKeywordPosition2, restOfTheQueryPosition))
                    continue;

                positionOfInterveningInKeyword = restOfTheQueryPosition;
                break;
            }

            if (positionOfInterveningInKeyword > -1)
            {
                if (sortKeywordPosition == -1)
                {
                    int positionOfInterveningGroupKeyword = -1;
                    int positionOfGroupKeyword = positionOfInterveningInKeyword;
                    while ((positionOfGroupKeyword = _g1465._g1507(code, CSharpGroup, positionOfGroupKeyword + 1, true)) > -1)
                    {
                        if (AppCore._g55)
                            return;

                        if (!_g327._g345(code, fromKeywordPosition2, positionOfGroupKeyword))
                            continue;

                        positionOfInterveningGroupKeyword = positionOfGroupKeyword;
                        break;
                    }

                    if (positionOfInterveningGroupKeyword > -1)
                    {
                        int positionOfInterveningByKeyword = _g1465._g1507(code, CSharpBy, positionOfInterveningGroupKeyword, true);
                        if (positionOfInterveningByKeyword > -1)
                        {
                            int firstWordAfterByKeyword = positionOfInterveningByKeyword + CSharpBy.Length;
                            string bindingVariableAfterByKeyword = _g947._g957(code, firstWordAfterByKeyword);
                            if (bindingVariableAfterByKeyword.Length > 0)
                            {
                                int startOfBindingVariableAfterByKeyword = _g1432._g1443(code, bindingVariableAfterByKeyword, firstWordAfterByKeyword);
                                if (code.Substring(startOfBindingVariableAfterByKeyword) == bindingVariableAfterByKeyword)
                                {
                                    code = code.TrimEnd(';', ' ') + " Into Group";
                                }
                            }
                        }
                    }
                }

                int fromKeywordEnd = fromKeywordPosition2 + CSharpFrom.Length;

                string iEnumerableExpression = code.Substring(fromKeywordEnd, positionOfInterveningInKeyword - fromKeywordEnd).Trim();
                if (_g1465._g1518(iEnumerableExpression, ' ') == 1)
                {
                    int indexOfSpace = _g1465._g1504(iEnumerableExpression, ' ', 0);
                    string variableType = iEnumerableExpression.Substring(0, indexOfSpace);
                    string variable = iEnumerableExpression.Substring(indexOfSpace + 1);

                    code = _g1432._g1437(code, fromKeywordEnd, positionOfInterveningInKeyword - fromKeywordEnd, " " + variable + " " + _g1962._g1965 + " " + variableType + " ");
                }
            }
        }

        if (replacedLanguageKeywords)
        {
            code = _g1465._g1500(code, CSharpAscending, VBAscending, true, true);
            code = _g1465._g1500(code, CSharpBy, VBBy, true, true);
            code = _g1465._g1500(code, CSharpDescending, VBDescending, true, true);
            code = _g1465._g1500(code, CSharpEquals, VBEquals, true, true);
            code = _g1465._g1500(code, CSharpFrom, VBFrom, true, true);
            code = _g1465._g1500(code, CSharpGroup, VBGroup, true, true);
            code = _g1465._g1500(code, CSharpIn, VBIn, true, true);
            code = _g1465._g1500(code, CSharpInto, VBInto, true, true);
            code = _g1465._g1500(code, CSharpJoin, VBJoin, true, true);
            code = _g1465._g1500(code, CSharpLet, VBLet, true, true);
            code = _g1465._g1500(code, CSharpOn, VBOn, true, true);
            code = _g1465._g1500(code, CSharpOrderBy, VBOrderBy, true, true);
            code = _g1465._g1500(code, CSharpSelect, VBSelect, true, true);
            code = _g1465._g1500(code, CSharpWhere, VBWhere, true, true);
        }
    }

    private static int FindSelectKeyword(string code, int fromKeywordPosition)
    {
        int selectPosition = fromKeywordPosition;
        while ((selectPosition = _g1465._g1507(code, CSharpSelect, selectPosition + 1, true)) > -1)
        {
            if (AppCore._g55)
                return -1;

            if (_g327._g345(code, fromKeywordPosition, selectPosition))
                return selectPosition;
        }
        return -1;
    }

    public static void SplitQueryIntoLines(ref string code, List<string> lines, int lineIndex)
    {
        bool putBeforeKeyword = Options._g2552.Copyright_LorriVik_g2561;
        bool styleThatIndentsTheMethodChain = Options._g2552._g2594;
        string keyword = "";
        int indexOfMethodChainKeyword = _g1465._g1507(code, "From", 0, true);
        if (indexOfMethodChainKeyword > -1)
            keyword = "From";
        else
        {
            indexOfMethodChainKeyword = _g1465._g1507(code, "Aggregate", 0, true);
            if (indexOfMethodChainKeyword > -1)
                keyword = "Aggregate";
        }
        if (indexOfMethodChainKeyword > -1 && !_g1465.Copyright_LorriVik_g1481(code, 0, keyword, true, true))
        {
            string original = code;
            try
            {
                string continuationIndentString = _g1465.Copyright_LorriVik_g1476(code);
                int startOfMethodChain = _g327._g343(code, indexOfMethodChainKeyword);

                char charBeforeFromKeyword = _g1465._g1522(code, indexOfMethodChainKeyword - 1);

                if (styleThatIndentsTheMethodChain || charBeforeFromKeyword != '=')
                {
                    if (!_g1465.Copyright_LorriVik_g1481(code, 0, "Return " + keyword, true, true))
                    {
                        code = code.Substring(0, indexOfMethodChainKeyword).TrimEnd() + ((putBeforeKeyword && charBeforeFromKeyword != ')') ? "" : " _") + "\r\n" + continuationIndentString + _g1892._g1907 + code.Substring(indexOfMethodChainKeyword);
                        indexOfMethodChainKeyword = _g1465._g1507(code, keyword, 0, true);
                    }
                }

                bool replacedWord = false;
                foreach (string methodChainKeyword in LineBreakKeywords)
                {
                    int indexOfMethodChainSuffix = indexOfMethodChainKeyword;
                    while ((indexOfMethodChainSuffix = _g1465._g1507(code, methodChainKeyword, indexOfMethodChainSuffix + 1, true)) > -1)
                    {
                        if (AppCore._g55)
                            return;

                        replacedWord = true;

                        if (Options._g2552.Copyright_LorriVik_g2596)
                        {
                            if (methodChainKeyword == "From")
                            {
                                int positionAfterKeyword = indexOfMethodChainSuffix + methodChainKeyword.Length;
                                if (positionAfterKeyword < code.Length && _g1465._g1520(code, positionAfterKeyword) == '{')
                                    continue;
                            }
                            else if (methodChainKeyword == "Group")
                            {
                                if (_g1465._g1522(code, indexOfMethodChainSuffix - 1) == '=')
                                {
                                    indexOfMethodChainSuffix++;
                                    continue;
                                }

                                string codeBeforeMethodChainSuffix = code.Substring(0, indexOfMethodChainSuffix).TrimEnd();
                                if (_g1465._g1482(codeBeforeMethodChainSuffix, codeBeforeMethodChainSuffix.Length - 1, CSharpInto, false, false) ||
                                    _g1465._g1482(codeBeforeMethodChainSuffix, codeBeforeMethodChainSuffix.Length - 1, "Key", false, false) ||
                                    _g1465._g1482(codeBeforeMethodChainSuffix, codeBeforeMethodChainSuffix.Length - 1, CSharpSelect, false, false) ||
                                    _g1465._g1482(codeBeforeMethodChainSuffix, codeBeforeMethodChainSuffix.Length - 1, CSharpLet, false, false) ||
                                    _g1465._g1482(codeBeforeMethodChainSuffix, codeBeforeMethodChainSuffix.Length - 1, CSharpIn, false, false))
                                {
                                    indexOfMethodChainSuffix++;
                                    continue;
                                }
                            }
                            else if (methodChainKeyword == "Join" && indexOfMethodChainSuffix - "Group ".Length > 0 && _g1465.Copyright_LorriVik_g1481(code, indexOfMethodChainSuffix - "Group ".Length, "Group Join", true, true))
                            {
                                indexOfMethodChainSuffix++;
                                continue;
                            }

                            int methodChainStartLineIndex = _g327._g343(code, indexOfMethodChainSuffix);
                            string continuationIndent;
                            if (styleThatIndentsTheMethodChain)
                                continuationIndent = _g1465.Copyright_LorriVik_g1526(methodChainStartLineIndex + 1 - startOfMethodChain, _g1892._g1907);
                            else
                                continuationIndent = _g1892._g1907 + _g1465.Copyright_LorriVik_g1526(methodChainStartLineIndex - startOfMethodChain, _g1892._g1907);

                            code = code.Substring(0, indexOfMethodChainSuffix).TrimEnd() + (putBeforeKeyword ? "" : " _") + "\r\n" + continuationIndentString + continuationIndent + code.Substring(indexOfMethodChainSuffix);
                            indexOfMethodChainSuffix += methodChainKeyword.Length + (putBeforeKeyword ? 0 : 2) + "\r\n".Length + continuationIndentString.Length + continuationIndent.Length;
                        }
                    }
                }
                if (replacedWord)
                {
                    int lastLineOfMethodChainIndex = code.Length;
                    while ((lastLineOfMethodChainIndex = _g1465._g1509(code, "\r\n", lastLineOfMethodChainIndex - 1, true)) > -1)
                    {
                        if (AppCore._g55)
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
                code = original;
            }
        }
    }

    private static void ConvertSelectInto(ref string code)
    {
        int indexOfSelectKeyword = -1;
        while ((indexOfSelectKeyword = _g1465._g1507(code, CSharpSelect, indexOfSelectKeyword + 1, true)) > -1)
        {
            if (AppCore._g55)
                return;

            int endOfSelectKeyword = indexOfSelectKeyword + CSharpSelect.Length;
            string expression = Copyright_LorriVik_g1536._g1600(code, endOfSelectKeyword, _g1534.None);
            if (expression.Length > 0)
            {
                int startOfSelectedExpression = _g1432._g1443(code, expression, endOfSelectKeyword);
                if (_g1465.Copyright_LorriVik_g1481(expression, 0, "New With {", true, true))
                {
                    int indexOfBrace = expression.IndexOf('{');
                    int indexOfMatchingBrace = _g327._g332(expression, indexOfBrace);
                    if (indexOfMatchingBrace < expression.Length - 1)
                        expression = expression.Substring(0, indexOfMatchingBrace + 1);
                }

                int positionAfterExpression = startOfSelectedExpression + expression.Length;

                if (positionAfterExpression < code.Length && _g1465.Copyright_LorriVik_g1481(code, positionAfterExpression, " " + CSharpInto + " ", false, true))
                {
                    int endOfIntoKeyword = _g1432._g1443(code, CSharpInto, positionAfterExpression) + CSharpInto.Length;
                    if (endOfIntoKeyword < code.Length)
                    {
                        string resultName = Copyright_LorriVik_g1536._g1600(code, endOfIntoKeyword, _g1534.None);
                        if (resultName.Length > 0)
                        {
                            int endOfResultName = _g1432._g1443(code, resultName, endOfIntoKeyword) + resultName.Length;
                            code = _g1432._g1437(code, startOfSelectedExpression, endOfResultName - startOfSelectedExpression, resultName + " = " + expression);
                        }
                    }
                }
            }
        }
    }
}
