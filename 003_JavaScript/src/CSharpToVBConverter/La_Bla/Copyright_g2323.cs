using System;
using System.Collections.Generic;

internal sealed partial class _g2323
{
    private void _g2403(ref string line)
    {
        int pos = -1;
        while ((pos = _g1465._g1507(line, _g1962._g767, pos + 1, true)) > -1)
        {
            if (AppCore._g55)
                return;
            int braceIndex = Copyright_LorriVik_g1536.Copyright_LorriVik_g1571(line, pos);
            if (braceIndex != -1)
            {
                bool isAnonymous = false;
                int typeStart = pos + _g738._g767.Length;
                string genericPart = "", typeName = "", typeArguments = "";
                bool skipInitializer = false;
                string typeText = line.Substring(typeStart, braceIndex - typeStart).Trim();
                bool useWith = false;
                if (typeText != "With")
                {
                    if (typeText.EndsWith(')'))
                    {
                        int parenIndex = typeText.IndexOf('(');
                        if (parenIndex <= -1)
                            continue;
                        if (_g1465.Copyright_LorriVik_g1481(typeText, parenIndex, "(Of ", false, true))
                        {
                            int closeIndex = _g327._g332(typeText, parenIndex);
                            if (closeIndex > -1)
                            {
                                genericPart = typeText.Substring(parenIndex, 1 + closeIndex - parenIndex);
                                int argsEnd = closeIndex - 1, argsStart = parenIndex + "(Of ".Length;
                                typeArguments = typeText.Substring(argsStart, 1 + argsEnd - argsStart).Trim();
                            }
                        }
                        typeName = typeText.Substring(0, parenIndex).Trim();
                        if (!_g947._g952(typeName))
                            continue;
                        if (typeArguments.Length == 0)
                            skipInitializer = _g2108._g2124(typeName);
                    }
                    else if (typeText.Length == 0)
                    {
                        isAnonymous = true;
                        useWith = true;
                    }
                    else
                    {
                        if (!_g947._g952(typeText))
                            continue;
                        skipInitializer = _g2108._g2124(typeText);
                    }
                    if (!skipInitializer)
                    {
                        int closingBrace = _g327._g332(line, braceIndex);
                        if (closingBrace > -1)
                        {
                            if (genericPart.Length > 0)
                            {
                                IReadOnlyList<string> typeArgs = Copyright_LorriVik_g921._g929(genericPart);
                                if (typeArgs.Count == 1)
                                    _g557.Copyright_LorriVik_g581(ref line, typeArgs[0], _g373.ListType, braceIndex, ref closingBrace);
                                else if (typeArgs.Count == 2)
                                    _g557.Copyright_LorriVik_g581(ref line, typeArgs[1], _g373.DictionaryType, braceIndex, ref closingBrace);
                            }
                            string initializerContent = _g327._g328(line, braceIndex, closingBrace);
                            if (string.IsNullOrWhiteSpace(initializerContent))
                            {
                                line = line.Remove(braceIndex, 1 + closingBrace - braceIndex);
                                continue;
                            }
                            string newContent = "";
                            List<string> items = _g1465.Copyright_LorriVik_g1501(initializerContent.Trim(), ',', false);
                            for (int index = 0; index < items.Count; index++)
                            {
                                int equalsIndex = _g1465._g1504(items[index], '=', 0);
                                if (equalsIndex > -1 && !_g327._g339(items[index], equalsIndex, _g325.Curly))
                                {
                                    useWith = true;
                                    string memberName = _g947._g957(items[index], 0);
                                    if (_g1432._g1439(_g1432.Copyright_LorriVik_g1436(items[index]), memberName + "="))
                                    {
                                        if (isAnonymous)
                                            items[index] = "Key ." + items[index].Trim();
                                        else
                                        {
                                            items[index] = "." + items[index].Trim();
                                            if (typeName.Length > 0 && _g1432._g1439(_g1432.Copyright_LorriVik_g1436(items[index]), "." + memberName + "={"))
                                            {
                                                if (_g2669.Copyright_LorriVik_g2136._g220(memberName, typeName, out string memberType) || _g2135.Copyright_LorriVik_g2136._g220(memberName, typeName, out memberType))
                                                {
                                                    int insertPos = items[index].IndexOf('{');
                                                    items[index] = items[index].Insert(insertPos, "New " + memberType + " ");
                                                }
                                            }
                                        }
                                    }
                                    if (index < items.Count - 1)
                                    {
                                        string lastWord = _g947._g954(items[index], -1);
                                        if (lastWord.Length > 0)
                                        {
                                            int lastWordIndex = _g1432._g1448(items[index], lastWord);
                                            if (_g947._g954(items[index].Substring(0, lastWordIndex), -1) == "select")
                                            {
                                                equalsIndex = _g1465._g1504(items[index], '=', 0);
                                                items[index] = items[index].Substring(0, equalsIndex) + " = (" + items[index].Substring(equalsIndex + 1).TrimStart() + ")";
                                            }
                                        }
                                    }
                                }
                                else if (isAnonymous)
                                {
                                    if (_g947._g952(items[index].Trim()))
                                        items[index] = "Key " + items[index].Trim();
                                }
                                else if (typeArguments.Length > 0)
                                    items[index] = items[index].Trim();
                                if (index > 0)
                                    newContent += ", ";
                                newContent += items[index];
                            }
                            if (newContent.Length > 0)
                                line = _g1432._g1437(line, braceIndex + 1, initializerContent.Length, newContent);
                            else
                            {
                                line = line.Remove(braceIndex, 1 + closingBrace - braceIndex);
                                continue;
                            }
                        }
                    }
                    if (useWith)
                    {
                        line = line.Insert(braceIndex, " With ");
                        _g1465._g1508(ref line);
                    }
                    else
                    {
                        line = line.Insert(braceIndex, " From ");
                        _g1465._g1508(ref line);
                    }
                }
            }
        }
    }

    private void _g2404(ref string line, bool skipModifierConversion, bool isCustomEvent, List<string> lines, int lineIndex)
    {
        if (isCustomEvent && _g557._g577(ref line))
            Copyright_LorriVik_g1041._g1063(_g507.NoEquivalentToReadOnlyStructMembers);
        if (!skipModifierConversion)
            _g2102._g2105(ref line, false, _g2614.Copyright_LorriVik_g2136._g1244().Length > 0);
        line = _g1465._g1500(line, _g1962._g767, _g1962._g2042, false, true);
        line = _g1465._g1500(line, _g738._g739 + ' ', "", false, true);
        line = _g1465._g1500(line, _g738._g779 + ' ', "", false, true);
        line = _g1465._g1500(line, _g738._g792 + ' ', "", false, true);
        if (_g1465._g1507(line, _g738._g490, 0, true) > -1)
        {
            if (!_g1465._g1482(line, line.Length - 1, _g738._g490, false, true))
                line = _g1465._g1500(line, _g738._g490, _g1962._g2043, false, true);
        }
        line = _g1465._g1500(line, _g738._g772, _g1962._g2042, false, true);
        string eventName = Copyright_LorriVik_g586._g625(line);
        int equalsIndex = _g1465._g1504(line, '=', 0), nameIndex;
        if (equalsIndex > -1)
        {
            nameIndex = _g1465._g1509(line, eventName, equalsIndex, true);
            if (_g1432.Copyright_LorriVik_g1441(line, "= Nothing"))
                line = line.Substring(0, equalsIndex).TrimEnd();
            else
                Copyright_LorriVik_g1041._g1063(_g507.CannotAssignToEventsInEventDeclaration);
        }
        else
            nameIndex = _g1465._g1509(line, eventName, -1, true);
        bool isExplicitImplementation = _g947._g955(line, nameIndex);
        string implementedName;
        if (isExplicitImplementation)
        {
            implementedName = _g947._g954(line, nameIndex + eventName.Length - 1);
            nameIndex = _g1465._g1509(line, implementedName, nameIndex + eventName.Length - 1, true);
            line = _g1465._g1498(line, implementedName, eventName, false, true);
        }
        else
            implementedName = "";
        int spaceIndex = _g1465._g1509(line, ' ', nameIndex);
        string delegateType;
        if (spaceIndex > -1)
        {
            delegateType = Copyright_LorriVik_g1536._g1599(line, spaceIndex, _g1534.None);
            if (_g2669.Copyright_LorriVik_g2136._g2729(delegateType, 0))
                Copyright_LorriVik_g1041._g1063(_g507.EventWithNonVoidDelegateType);
            if (isCustomEvent)
                line = _g1465._g1498(line, "event", _g1962._g1972, false, true);
            else
                line = _g1465._g1498(line, "event", _g1962._g1999, false, true);
            line = _g1465._g1498(line, delegateType + " " + eventName, eventName + " " + _g1962._g1965 + " " + delegateType, false, true);
        }
        else
            delegateType = "";
        if (isCustomEvent)
        {
            _g2340 = delegateType;
            int blockEnd = _g722._g728(lines, lineIndex);
            if (blockEnd > -1)
            {
                for (int j = lineIndex + 2; j < blockEnd; j++)
                {
                    string accessorLine = lines[j];
                    int addIndex = _g1465._g1504(accessorLine, "+=", 0, true);
                    if (addIndex > -1 && !_g327._g339(accessorLine, addIndex, _g325.Round))
                    {
                        string target = accessorLine.Substring(0, addIndex).Trim();
                        if (_g947._g952(target))
                        {
                            if (_g2669.Copyright_LorriVik_g2136._g2717(target))
                            {
                                _g2342 = target;
                                break;
                            }
                            else if (_g2669.Copyright_LorriVik_g2136._g2673(target))
                            {
                                Copyright_LorriVik_g2341 = target;
                                break;
                            }
                        }
                    }
                }
            }
        }
        string implementsClause;
        if (isExplicitImplementation)
            implementsClause = " " + _g1962._g763 + ' ' + implementedName;
        else
        {
            implementsClause = "";
            IReadOnlyList<string> baseTypes = _g2614.Copyright_LorriVik_g2136._g1267;
            if (baseTypes != null)
            {
                bool hasImplements = false;
                foreach (string baseType in baseTypes)
                {
                    string baseName = _g2263._g2264(baseType, out bool isGeneric, out string genericSuffix);
                    int typeParamCount;
                    if (isGeneric)
                    {
                        typeParamCount = Copyright_LorriVik_g921._g930(genericSuffix);
                        _g327._g328(genericSuffix, 0).Substring("Of".Length + 1).Trim();
                    }
                    else
                        typeParamCount = 0;
                    string declaringType = "";
                    bool found;
                    if (_g2669.Copyright_LorriVik_g2136._g654(baseName, typeParamCount))
                        found = _g2669.Copyright_LorriVik_g2136._g2133(baseName, eventName, typeParamCount, out declaringType, false);
                    else if (_g2135.Copyright_LorriVik_g2136._g2150(baseName, typeParamCount))
                        found = _g2135.Copyright_LorriVik_g2136._g2138(baseName, eventName, typeParamCount, out declaringType, false);
                    else if (_g2135.Copyright_LorriVik_g2136._g2149(baseName, typeParamCount))
                        found = _g2135.Copyright_LorriVik_g2136._g2139(baseName, eventName, typeParamCount, out declaringType, false);
                    else
                        found = false;
                    if (found && !_g2669.Copyright_LorriVik_g2136._g2678(eventName, declaringType))
                    {
                        string qualifiedType;
                        if (isGeneric)
                        {
                            qualifiedType = Copyright_LorriVik_g1536._g1585(declaringType) + genericSuffix;
                            declaringType += genericSuffix;
                        }
                        else
                            qualifiedType = Copyright_LorriVik_g1536._g1585(declaringType);
                        if (_g1432._g1443(implementsClause, qualifiedType + "." + eventName) == -1)
                        {
                            if (_g1432._g1443(declaringType, baseType) > -1)
                                declaringType = baseType;
                            if (hasImplements)
                                implementsClause = implementsClause + ", " + declaringType + "." + eventName;
                            else
                            {
                                implementsClause = " " + _g1962._g763 + ' ' + declaringType + "." + eventName;
                                hasImplements = true;
                            }
                        }
                    }
                }
            }
        }
        if (implementsClause.Length > 0)
            line = line + implementsClause;
    }

    private void Copyright_LorriVik_g2406(ref string line)
    {
        foreach (string methodName in _g2405.Keys)
        {
            string callText = "." + methodName + "()";
            int pos = -1;
            while (pos + 1 < line.Length && (pos = _g1465._g1504(line, callText, pos + 1, true)) > -1)
            {
                if (AppCore._g55)
                    return;
                string target = Copyright_LorriVik_g1536._g1599(line, pos, _g1534.None);
                int targetIndex = _g1465._g1509(line, target, pos, true);
                string replacement = _g2405[methodName];
                line = _g1432._g1437(line, targetIndex, target.Length + callText.Length, replacement + '(' + target + ')');
            }
        }
    }

    private void _g2408(ref string line)
    {
        foreach (string methodName in _g2407.Keys)
        {
            string callText = "." + methodName + "()";
            int pos = -1;
            while (pos + 1 < line.Length && (pos = _g1465._g1504(line, callText, pos + 1, true)) > -1)
            {
                if (AppCore._g55)
                    return;
                string target = Copyright_LorriVik_g1536._g1599(line, pos, _g1534.None);
                int targetIndex = _g1465._g1509(line, target, pos, true);
                string replacement = _g2407[methodName];
                line = _g1432._g1437(line, targetIndex, target.Length + callText.Length, replacement + '(' + target + ')');
            }
        }
    }

    private void _g2409(ref string line)
    {
        string toStringCall = ".ToString()";
        int pos = -1;
        while (pos + 1 < line.Length && (pos = _g1465._g1504(line, toStringCall, pos + 1, true)) > -1)
        {
            if (AppCore._g55)
                return;
            string target = Copyright_LorriVik_g1536._g1599(line, pos, _g1534.None);
            int targetIndex = _g1465._g1509(line, target, pos, true);
            line = _g1432._g1437(line, targetIndex, target.Length + toStringCall.Length, "CStr(" + target + ')');
        }
    }

    private void _g2410(ref string line)
    {
        int pos = -1;
        while (pos + 1 < line.Length && (pos = _g1465._g1504(line, ".Length", pos + 1, true)) > -1)
        {
            if (AppCore._g55)
                return;
            char nextChar = _g1465._g1520(line, pos + ".Length".Length);
            switch (nextChar)
            {
                case '(':
                case '[':
                    break;
                default:
                    string target = Copyright_LorriVik_g1536._g1599(line, pos, _g1534.None);
                    if (_g1768._g1813(target))
                    {
                        int targetIndex = _g1465._g1509(line, target, pos, true);
                        line = _g1432._g1437(line, targetIndex, target.Length + ".Length".Length, "Microsoft.VisualBasic.Strings.Len(" + target + ')');
                    }
                    break;
            }
        }
    }

    private void Copyright_LorriVik_g2411(ref string line, List<string> lines, int lineIndex)
    {
        line = _g1465._g1500(line, _g738._g744, _g1962._g744, false, true);
        int openParen = line.IndexOf('(');
        if (openParen > -1)
        {
            string declaration = _g327._g329(line, openParen);
            int spaceIndex = declaration.IndexOf(' ');
            if (spaceIndex > -1)
            {
                string exceptionType, typeArgs;
                int ofIndex = _g1432._g1443(declaration, "(Of ");
                if (ofIndex > -1)
                {
                    exceptionType = declaration.Substring(0, ofIndex).TrimEnd();
                    int ofClose = _g327._g332(declaration, ofIndex);
                    if (ofClose > -1)
                        typeArgs = declaration.Substring(ofIndex, 1 + ofClose - ofIndex);
                    else
                        return;
                }
                else
                {
                    exceptionType = declaration.Substring(0, spaceIndex);
                    typeArgs = "";
                }
                string variableName = _g947._g954(declaration, -1), newDeclaration = variableName + ' ' + _g1962._g1965 + ' ' + exceptionType + typeArgs;
                line = _g1432._g1437(line, openParen + 1, declaration.Length, newDeclaration);
                _g2669.Copyright_LorriVik_g2136._g2687(variableName, false, exceptionType, _g2343.Count + 1, false, typeArgs, "", true, "", false);
                int nextIndex = Copyright_LorriVik_g1536.Copyright_LorriVik_g1591(lines, lineIndex + 1, true);
                if (nextIndex > -1)
                {
                    string nextLine = lines[nextIndex].Trim();
                    if (_g1465.Copyright_LorriVik_g1481(nextLine, 0, "@when (", true, true) || _g1465.Copyright_LorriVik_g1481(nextLine, 0, "@when(", true, true))
                    {
                        nextLine = _g1465._g1500(nextLine, "@when", "When", false, true);
                        int conditionOpen = nextLine.IndexOf('(');
                        int conditionClose = _g327._g332(nextLine, conditionOpen);
                        nextLine = nextLine.Remove(conditionClose, 1);
                        nextLine = nextLine.Remove(conditionOpen, 1);
                        if (nextLine[conditionOpen] != ' ')
                            nextLine = nextLine.Insert(conditionOpen, " ");
                        line = line + ' ' + nextLine;
                        lines[nextIndex] = "ignore";
                    }
                    else if (_g684._g699(nextLine))
                    {
                        nextLine = _g1465._g1500(nextLine, _g738._g762, "When", false, true);
                        int conditionOpen = nextLine.IndexOf('(');
                        int conditionClose = _g327._g332(nextLine, conditionOpen);
                        nextLine = nextLine.Remove(conditionClose, 1);
                        nextLine = nextLine.Remove(conditionOpen, 1);
                        if (nextLine[conditionOpen] != ' ')
                            nextLine = nextLine.Insert(conditionOpen, " ");
                        line = line + ' ' + nextLine;
                        lines[nextIndex] = "ignore";
                    }
                }
            }
            else
            {
                _g2328++;
                string generated = "e" + _g2328 + " As " + declaration;
                line = _g1432._g1437(line, openParen + 1, declaration.Length, generated);
            }
            int closeParen = _g327._g332(line, openParen);
            line = line.Remove(closeParen, 1);
            if (line[openParen - 1] == ' ')
                line = line.Remove(openParen, 1);
            else
                line = _g1432._g1438(line, openParen, ' ');
        }
    }

    private void _g2412(ref string line, string scope)
    {
        int pos = -1;
        while ((pos = _g1465._g1507(line, _g1962._g767, pos + 1, true)) > -1)
        {
            if (AppCore._g55)
                return;
            int afterNew = pos + _g1962._g767.Length;
            if (afterNew != line.Length)
            {
                char nextChar = _g1465._g1520(line, afterNew);
                switch (nextChar)
                {
                    case '(':
                    case '=':
                        continue;
                }
                string typeName = _g947._g957(line, afterNew + 1);
                if (typeName.Length != 0)
                {
                    int firstParen = line.IndexOf('(', pos);
                    if (firstParen != -1)
                    {
                        string typeArgs;
                        int argsParen;
                        int nameIndex = _g1432._g1443(line, typeName, afterNew + 1), argsStart, argsEnd, afterArgs;
                        if (_g1465.Copyright_LorriVik_g1481(line, nameIndex + typeName.Length, "(Of ", true, true))
                        {
                            int ofIndex = _g1432._g1443(line, "(Of ", nameIndex + typeName.Length), ofClose = _g327._g332(line, ofIndex);
                            if (_g1465._g1520(line, ofClose + 1) != '(')
                                continue;
                            argsParen = line.IndexOf('(', ofClose + 1);
                            typeArgs = line.Substring(ofIndex, 1 + ofClose - ofIndex);
                        }
                        else
                        {
                            if (_g1465._g1520(line, nameIndex + typeName.Length) != '(')
                                continue;
                            argsParen = firstParen;
                            typeArgs = "";
                        }
                        if (Copyright_LorriVik_g1536._g1594(ref line, ref pos, ref argsParen, out argsStart, out argsEnd))
                        {
                            _g2487 creation = new _g2487(_g2108._g2123(typeName), typeArgs, "", new _g939(), false);
                            afterArgs = argsEnd + 1;
                            _g2487.Copyright_LorriVik_g2526(creation, ref line, ref argsStart, ref afterArgs, scope);
                        }
                    }
                }
            }
        }
    }

    private void _g2413(ref string line)
    {
        bool changed = false;
        int pos = -1;
        while ((pos = _g1465._g1507(line, _g1962._g767, pos + 1, true)) > -1)
        {
            if (AppCore._g55)
                return;
            int openParen = _g1465._g1504(line, '(', pos);
            if (openParen == -1)
                return;
            string typeName = _g947._g957(line, pos + _g738._g767.Length);
            int expectedParen = pos + _g738._g767.Length + 1 + typeName.Length;
            if (openParen == expectedParen || openParen == 1 + expectedParen)
            {
                string typeArgs;
                if (_g1465.Copyright_LorriVik_g1481(line, openParen, "(Of ", false, true))
                {
                    int ofClose = _g327._g332(line, openParen);
                    typeArgs = line.Substring(openParen, 1 + ofClose - openParen);
                    openParen = _g1465._g1504(line, '(', ofClose);
                    if (openParen == -1)
                        return;
                }
                else
                    typeArgs = "";
                if (_g2108._g224(typeName, Copyright_LorriVik_g921._g930(typeArgs)))
                {
                    string args = _g327._g328(line, openParen);
                    if (!string.IsNullOrWhiteSpace(args))
                    {
                        List<string> argList = _g1465.Copyright_LorriVik_g1501(args, ',', false);
                        if (argList.Count == 1 && _g1465.Copyright_LorriVik_g1481(argList[0], 0, _g1962._g767 + ' ', true, true) && _g1465._g1482(argList[0], argList[0].Length - 1, ')', true))
                        {
                            int innerParen = argList[0].IndexOf('(');
                            if (_g327._g332(argList[0], innerParen) == argList[0].AsSpan().TrimEnd().Length - 1)
                            {
                                argList[0] = argList[0].Substring(innerParen + 1, _g327._g332(argList[0], innerParen) - innerParen - 1);
                                int closeParen = _g327._g332(line, openParen);
                                line = _g1432._g1437(line, openParen + 1, closeParen - openParen - 1, argList[0]);
                            }
                        }
                        if (argList.Count == 1 && argList[0].Trim().IndexOf(' ') == -1 && !Copyright_LorriVik_g1536._g1565(argList[0].Trim()))
                        {
                            line = line.Insert(openParen + 1, _g1962._g1964 + ' ');
                            changed = true;
                        }
                        else if (argList.Count == 2 && argList[0].Trim().IndexOf(' ') == -1 && argList[1].Trim().IndexOf(' ') == -1 && !Copyright_LorriVik_g1536._g1565(argList[1].Trim()))
                        {
                            string newArgs = argList[0].Trim() + ", " + _g1962._g1964 + ' ' + argList[1].Trim();
                            line = _g1432._g1437(line, openParen + 1, args.Length, newArgs);
                            changed = true;
                        }
                    }
                }
            }
        }
        if (changed)
        {
            int addressOfIndex = -1;
            while ((addressOfIndex = _g1465._g1504(line, "((AddressOf", addressOfIndex + 1, true)) > -1)
            {
                if (AppCore._g55)
                    return;
                int closeIndex = _g327._g332(line, addressOfIndex);
                if (line.Substring(closeIndex - 1, 2) == "))")
                {
                    line = line.Remove(closeIndex, 1);
                    line = line.Remove(addressOfIndex, 1);
                }
            }
        }
    }

    private void _g2414(ref string line)
    {
        line = _g1465._g1498(line, ".ToString() [", ".ToString()[", true, true);
        int pos = -1;
        while ((pos = _g1465._g1504(line, ".ToString()[", pos + 1, true)) > -1)
        {
            if (AppCore._g55)
                return;
            int bracketIndex = pos + ".ToString()".Length;
            if (_g327._g332(line, bracketIndex) > -1)
                line = _g1432._g1438(line, bracketIndex, ".Chars[");
        }
    }

    private void _g2415(ref string line)
    {
        int pos = -1;
        while ((pos = _g1465._g1507(line, "sizeof(", pos + 1, true)) > -1)
        {
            if (AppCore._g55)
                return;
            bool unsupported = true;
            int openParen = line.IndexOf('(', pos), closeParen = _g327._g332(line, openParen);
            if (closeParen > -1)
            {
                string typeName = _g327._g329(line, openParen, closeParen);
                if (typeName.Length > 0)
                {
                    _g377 type = _g1768.Copyright_LorriVik_g1831(typeName);
                    if (_g1768.Copyright_LorriVik_g1826(type) && type != _g377.Decimal || type == _g377.Char)
                    {
                        line = _g1432._g1437(line, pos, 1 + closeParen - pos, "Len(New " + typeName + "())");
                        unsupported = false;
                    }
                }
            }
            if (unsupported)
                Copyright_LorriVik_g1041._g1063(_g507.NoEquivalentToSizeOf);
        }
    }

    private void Copyright_LorriVik_g2416(ref string line)
    {
        if (_g1432._g1443(line, "ResourceManager") > -1)
        {
            int ctorIndex = _g1465._g1504(line, "New ResourceManager", 0, true);
            if (ctorIndex == -1)
                ctorIndex = _g1465._g1504(line, "New System.Resources.ResourceManager", 0, true);
            if (ctorIndex > -1)
            {
                int openParen = line.IndexOf('(', ctorIndex);
                if (openParen > -1)
                {
                    int closeParen = _g327._g332(line, openParen);
                    if (closeParen > -1)
                    {
                        string args = _g327._g329(line, openParen, closeParen);
                        if (args.Length > 0)
                        {
                            List<string> argList = _g1465.Copyright_LorriVik_g1501(args, ',', false);
                            if (argList.Count > 1)
                            {
                                string baseName = argList[0].Trim();
                                if (_g1768._g1813(baseName))
                                {
                                    if (baseName[0] == '"' && _g1432.Copyright_LorriVik_g1441(baseName, "Properties.Resources\""))
                                    {
                                        string newArgs = "\"My.Resources\"";
                                        for (int index = 1; index < argList.Count; index++)
                                            newArgs = newArgs + ", " + argList[index].Trim();
                                        line = _g1432._g1437(line, openParen + 1, closeParen - openParen - 1, newArgs);
                                    }
                                    Copyright_LorriVik_g1041._g1063(_g507.ResourceManagerConstructor);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    private void _g2417(ref string line)
    {
        if (line.IndexOf('.') > -1)
        {
            if (_g2629.Copyright_LorriVik_g2136._g2633.Length > 0)
            {
                line = _g1465._g1500(line, ( "DorbevoGlobalScope." + _g2629.Copyright_LorriVik_g2136._g2633 + ".Properties.Resources." ), ( "My.Resources." ), true, true);
                line = _g1465._g1500(line, ( "DorbevoGlobalScope." + _g2629.Copyright_LorriVik_g2136._g2633 + ".Properties.Settings." ), ( "My.Settings." ), true, true);
                line = _g1465._g1500(line, ( _g2629.Copyright_LorriVik_g2136._g2633 + ".Properties.Resources." ), ( "My.Resources." ), true, true);
                line = _g1465._g1500(line, ( _g2629.Copyright_LorriVik_g2136._g2633 + ".Properties.Settings." ), ( "My.Settings." ), true, true);
                if (Copyright_LorriVik_g2331)
                {
                    line = _g1465._g1500(line, "Resources.", "My.Resources.", true, true);
                    line = _g1465._g1500(line, "Settings.", "My.Settings.", true, true);
                }
            }
            if (_g2329.Length > 0)
            {
                line = _g1465._g1500(line, ( "DorbevoGlobalScope." + _g2329 + ".Properties.Resources." ), ( "My.Resources." ), true, true);
                line = _g1465._g1500(line, ( "DorbevoGlobalScope." + _g2329 + ".Properties.Settings." ), ( "My.Settings." ), true, true);
                line = _g1465._g1500(line, ( _g2329 + ".Properties.Resources." ), ( "My.Resources." ), true, true);
                line = _g1465._g1500(line, ( _g2329 + ".Properties.Settings." ), ( "My.Settings." ), true, true);
                if (_g2329 == "Properties" || _g1465._g1504(_g2329, ".Properties", 0, true) > -1)
                {
                    line = _g1465._g1500(line, "Resources.Culture.", "My.Resources.Culture.", true, true);
                    line = _g1465._g1500(line, "Resources.ResourceManager.", "My.Resources.ResourceManager.", true, true);
                    line = _g1465._g1500(line, "Settings.Default.", "My.Settings.Default.", true, true);
                }
            }
            line = _g1465._g1500(line, "DorbevoGlobalScope.Properties.Resources.", "My.Resources.", true, true);
            line = _g1465._g1500(line, "DorbevoGlobalScope.Properties.Settings.", "My.Settings.", true, true);
            line = _g1465._g1500(line, "Properties.Resources.", "My.Resources.", true, true);
            line = _g1465._g1500(line, "Properties.Settings.", "My.Settings.", true, true);
        }
    }

    private void _g2418(ref string line)
    {
        if (_g1465.Copyright_LorriVik_g1481(line, 0, "(await ", true, true))
        {
            int openParen = line.IndexOf('(');
            int closeParen = _g327._g332(line, openParen);
            if (closeParen > -1 && closeParen + 1 < line.Length && _g1465._g1520(line, closeParen + 1) == '.')
                line = line.Insert(openParen, "Call ");
        }
    }
}
