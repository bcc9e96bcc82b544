global using _g2429 = MethodHeaderConverter;
global using MethodHeaders = MethodHeaderConverter;
using System;
using System.Collections.Generic;

internal static class MethodHeaderConverter
{
    public static void _g2430(ref string line, List<string> lines, int lineIndex, out _g2218 blockType, string className, bool isOperator, bool isAutoProperty, bool hasInlineAccessors, bool skipModifiers, out string convertedReturnType, string returnTypeAttributes, IReadOnlyList<string> implementedInterfaces, string baseClassName, int baseGenericCount, bool isConstructor, bool renameParameters, List<string> renamedParameters, out string methodName, out bool isExtensionMethod, bool isDelegate, Dictionary<string, string> typeParameterMap, out string initializer, out _g499 returnTypeInfo) => ConvertMethodHeader(ref line, lines, lineIndex, out blockType, className, isOperator, isAutoProperty, hasInlineAccessors, skipModifiers, out convertedReturnType, returnTypeAttributes, implementedInterfaces, baseClassName, baseGenericCount, isConstructor, renameParameters, renamedParameters, out methodName, out isExtensionMethod, isDelegate, typeParameterMap, out initializer, out returnTypeInfo);
    public static void Convert(ref string line, List<string> lines, int lineIndex, out _g2218 blockType, string className, bool isOperator, bool isAutoProperty, bool hasInlineAccessors, bool skipModifiers, out string convertedReturnType, string returnTypeAttributes, IReadOnlyList<string> implementedInterfaces, string baseClassName, int baseGenericCount, bool isConstructor, bool renameParameters, List<string> renamedParameters, out string methodName, out bool isExtensionMethod, bool isDelegate, Dictionary<string, string> typeParameterMap, out string initializer, out _g499 returnTypeInfo) => ConvertMethodHeader(ref line, lines, lineIndex, out blockType, className, isOperator, isAutoProperty, hasInlineAccessors, skipModifiers, out convertedReturnType, returnTypeAttributes, implementedInterfaces, baseClassName, baseGenericCount, isConstructor, renameParameters, renamedParameters, out methodName, out isExtensionMethod, isDelegate, typeParameterMap, out initializer, out returnTypeInfo);
    public static string Copyright_LorriVik_g2431(string parameterText, bool renameParameters, List<string> renamedParameters, out List<string> parameterTypes, out int parameterCount, string methodName, bool returnsValue, bool isVisible, bool isLambda, int lambdaIndex, bool isTupleType) => ConvertParameterList(parameterText, renameParameters, renamedParameters, out parameterTypes, out parameterCount, methodName, returnsValue, isVisible, isLambda, lambdaIndex, isTupleType);
    public static string ElvaLin_g2431(string parameterText, bool renameParameters, List<string> renamedParameters, out List<string> parameterTypes, out int parameterCount, string methodName, bool returnsValue, bool isVisible, bool isLambda, int lambdaIndex, bool isTupleType) => ConvertParameterList(parameterText, renameParameters, renamedParameters, out parameterTypes, out parameterCount, methodName, returnsValue, isVisible, isLambda, lambdaIndex, isTupleType);

    public static void ConvertMethodHeader(ref string line, List<string> lines, int lineIndex, out _g2218 blockType, string className, bool isOperator, bool isAutoProperty, bool hasInlineAccessors, bool skipModifiers, out string convertedReturnType, string returnTypeAttributes, IReadOnlyList<string> implementedInterfaces, string baseClassName, int baseGenericCount, bool isConstructor, bool renameParameters, List<string> renamedParameters, out string methodName, out bool isExtensionMethod, bool isDelegate, Dictionary<string, string> typeParameterMap, out string initializer, out _g499 returnTypeInfo)
    {
        methodName = "";
        convertedReturnType = "";
        isExtensionMethod = false;
        initializer = "";
        returnTypeInfo = null;

        if (_g557._g577(ref line))
            Copyright_LorriVik_g1041._g1063(_g507.NoEquivalentToReadOnlyStructMembers);

        int parameterCount = 0;
        string sourceReturnType;
        List<string> parameterTypes = null;

        int asyncIndex = _g1465._g1507(line, "async ", 0, true);
        if (asyncIndex > -1 && line.LastIndexOf('(', asyncIndex) == -1)
            line = _g1432._g1437(line, asyncIndex, "async ".Length, "Async ");

        int parenIndex = Copyright_LorriVik_g586._g633(line);
        string typeParameters;
        _g2263._g2267(ref line, ref parenIndex, typeParameterMap, out typeParameters);

        string interfaceTypeArguments = "";
        int ofIndex = _g1465._g1504(line, "(Of", 0, true);
        if (ofIndex > -1)
        {
            if (parenIndex > -1 && ofIndex > parenIndex)
            {
                ofIndex = -1;
            }
            else
            {
                int firstParen = line.IndexOf('(');
                if (firstParen > -1 && firstParen < ofIndex)
                    ofIndex = -1;
            }
        }
        string typeArguments = "";
        if (ofIndex > -1)
        {
            int ofEnd = _g327._g332(line, ofIndex);
            if (_g1465._g1520(line, ofEnd + 1) == '.')
            {
                int dotIndex = line.IndexOf('.', ofEnd + 1);
                string memberName = _g947._g957(line, dotIndex + 1);
                int afterMember = dotIndex + memberName.Length + 1;
                if (afterMember == line.Length || 
                    (_g1465._g1520(line, afterMember) == '(' && !_g1465.Copyright_LorriVik_g1481(line, afterMember, "(Of ", true, true)) || 
                    _g1465._g1520(line, afterMember) == '[')
                {
                    interfaceTypeArguments = line.Substring(ofIndex, 1 + ofEnd - ofIndex);
                    line = line.Substring(0, ofIndex) + line.Substring(ofEnd + 1);
                }
                else
                {
                    typeArguments = Copyright_LorriVik_g1536._g1600(line, ofIndex - 1, _g1534.UnaryOps);
                    line = line.Remove(ofIndex, typeArguments.Length);
                }
            }
            else
            {
                if (ofEnd + 1 < line.Length && line[ofEnd + 1] != ' ')
                {
                    line = line.Insert(ofEnd + 1, " ");
                    if (parenIndex > -1)
                        parenIndex++;
                }
                typeArguments = line.Substring(ofIndex, 1 + ofEnd - ofIndex);
                line = line.Substring(0, ofIndex) + line.Substring(ofEnd + 1);
                ofIndex = _g1465._g1504(line, "(Of", 0, true);
                if (ofIndex > -1)
                {
                    ofEnd = _g327._g332(line, ofIndex);
                    if (_g1465._g1520(line, ofEnd + 1) == '.')
                    {
                        interfaceTypeArguments = line.Substring(ofIndex, 1 + ofEnd - ofIndex);
                        line = line.Substring(0, ofIndex) + line.Substring(ofEnd + 1);
                    }
                }
            }
        }

        bool isStatic = _g1465._g1507(line, _g738._g490, 0, true) > -1;
        if (!skipModifiers)
        {
            bool defaultPublic;
            bool outsideClass = false;

            if (isStatic && _g1465._g1507(line, "Main", 0, true) > -1)
            {
                defaultPublic = false;
                if (_g1465.Copyright_LorriVik_g1481(line, 0, "private ", true, true))
                    line = _g1465._g1500(line, "private ", "Public ", false, true);
                if (_g2629.Copyright_LorriVik_g2136._g1308)
                    _g2629.Copyright_LorriVik_g2136._g2637(_g2614.Copyright_LorriVik_g2136._g1253);
            }
            else if (isDelegate)
            {
                defaultPublic = true;
                if (className.Length == 0)
                    outsideClass = true;
            }
            else if (isStatic & isConstructor)
            {
                defaultPublic = false;
            }
            else if (className.Length > 0)
            {
                int classNameIndex = _g1465._g1504(line, className, 0, true);
                if (classNameIndex > -1 && classNameIndex < parenIndex)
                {
                    if (_g1465.Copyright_LorriVik_g1481(line, 0, '~', true))
                    {
                        line = _g1465.Copyright_LorriVik_g1476(line) + "Protected Overrides Sub Finalize()";
                        blockType = _g2218.SubBlock;
                        return;
                    }
                    defaultPublic = true;
                }
                else
                {
                    defaultPublic = true;
                }
            }
            else
            {
                defaultPublic = false;
            }

            _g2102._g2105(ref line, outsideClass, defaultPublic);
        }

        if (isStatic && !_g1465._g1482(line, line.Length - 1, _g738._g490, false, true))
            line = _g1465._g1500(line, _g738._g490, _g1962._g2043, false, true);

        if (!isStatic)
            ConvertModifiers(ref line);

        string indent = _g1465.Copyright_LorriVik_g1476(line);

        bool isIndexer = false;
        if (!isConstructor && !isOperator)
        {
            if (_g1465._g1504(line, '.' + _g738._g784 + '[', 0, true) > -1)
            {
                isIndexer = true;
                line = _g1465._g1498(line, '.' + _g738._g784, ".Item", false, true);

                int itemIndex = _g1465._g1504(line, ".Item", 0, true);
                int openBracket = line.IndexOf('[', itemIndex);
                int closeBracket = _g327._g332(line, openBracket);
                if (closeBracket > -1)
                {
                    line = _g1432._g1438(line, closeBracket, ')');
                    line = _g1432._g1438(line, openBracket, '(');
                }
            }
            else
            {
                line = _g1465._g1500(line, _g1962.Copyright_LorriVik_g2021 + " [", _g1962.Copyright_LorriVik_g2021 + '[', false, true);

                if (_g1465._g1507(line, _g1962.Copyright_LorriVik_g2021 + '[', 0, true) > -1)
                {
                    isIndexer = true;

                    int thisIndex = _g1465._g1504(line, _g1962.Copyright_LorriVik_g2021 + '[', 0, true);
                    int openBracket = line.IndexOf('[', thisIndex);
                    int closeBracket = _g327._g332(line, openBracket);
                    if (closeBracket > -1)
                    {
                        line = _g1432._g1438(line, closeBracket, ')');
                        line = _g1432._g1438(line, openBracket, '(');
                    }
                }
            }
        }

        parenIndex = Copyright_LorriVik_g586._g633(line);
        if (parenIndex > -1)
        {
            string header = line.Substring(0, parenIndex).Trim();
            methodName = _g1465._g1524(header);

            string modifiersAndType, modifiers, parameters, parameterText;
            if (isConstructor)
            {
                if (className.Length == 0)
                    Copyright_LorriVik_g1041._g1063(_g507.ConstructorDeclaredOutsideOfClass);

                string constructorName = _g1962._g767;
                line = _g1465._g1498(line, methodName, constructorName, false, true);
                methodName = constructorName;
                parenIndex = _g1465._g1504(line, '(', 0);
                header = line.Substring(0, parenIndex).Trim();
            }
            else
            {
                methodName = _g1465._g1524(header);
            }

            modifiersAndType = header.Substring(0, header.Length - methodName.Length).Trim();
            if (isOperator)
            {
                string compact = _g1432.Copyright_LorriVik_g1436(line);
                if (compact.Contains("operator++"))
                {
                    Copyright_LorriVik_g1041._g1063(_g507.OverloadingIncrementOperator);
                }
                else if (compact.Contains("operator--"))
                {
                    Copyright_LorriVik_g1041._g1063(_g507.OverloadingDecrementOperator);
                }

                modifiersAndType = modifiersAndType.Substring(0, modifiersAndType.Length - _g738._g770.Length).Trim();
                if (_g1432._g1443(modifiersAndType, "implicit") > -1)
                {
                    modifiersAndType = _g1465._g1498(modifiersAndType, "implicit", _g1962.Copyright_LorriVik_g2051, false, true);
                    sourceReturnType = methodName;
                    methodName = _g1962.Copyright_LorriVik_g1971;
                    modifiers = modifiersAndType;
                }
                else if (_g1432._g1443(modifiersAndType, "explicit") > -1)
                {
                    modifiersAndType = _g1465._g1498(modifiersAndType, "explicit", _g1962.Copyright_LorriVik_g2026, false, true);
                    sourceReturnType = methodName;
                    methodName = _g1962.Copyright_LorriVik_g1971;
                    modifiers = modifiersAndType;
                }
                else
                {
                    sourceReturnType = _g684._g697(modifiersAndType);
                    modifiers = modifiersAndType.Substring(0, modifiersAndType.Length - sourceReturnType.Length).Trim();
                }
            }
            else
            {
                if (isConstructor)
                    sourceReturnType = "";
                else
                    sourceReturnType = _g684._g697(modifiersAndType);

                modifiers = modifiersAndType.Substring(0, modifiersAndType.Length - sourceReturnType.Length).Trim();
            }

            if (!skipModifiers)
            {
                if (modifiers.Length == 0)
                {
                    if (isIndexer)
                        modifiers = _g1962._g775;
                    else
                        modifiers = _g1962._g774;
                }
                else if (isIndexer)
                {
                    modifiers = _g1465._g1500(modifiers, _g1962._g774, _g1962._g775, false, true);
                }
            }

            parameters = "";
            parameterText = _g327._g329(line, parenIndex);
            if (parameterText.Length > 0)
            {
                isExtensionMethod = _g1432._g1439(parameterText, _g1962.Copyright_LorriVik_g2021 + ' ');
                if (isExtensionMethod)
                    parameterText = parameterText.Substring(_g1962.Copyright_LorriVik_g2021.Length + 1);
                parameters = ConvertParameterList(parameterText, renameParameters, renamedParameters, out parameterTypes, out parameterCount, methodName, !isConstructor && sourceReturnType != _g738._g793, line.Contains("Public ") || line.Contains("Protected "), false, -1, false);
                if (isDelegate && _g1465._g1507(parameters, "Optional", 0, true) > -1)
                    Copyright_LorriVik_g1041._g1063(_g507.DelegateOptionalParameter);

                if (_g2669.Copyright_LorriVik_g2136._g2695(methodName, parameterCount))
                    Copyright_LorriVik_g1041._g1063(_g507.MethodHasOverloadWhichDiffersOnlyInParameterByRef);
            }

            if (isConstructor ||
                sourceReturnType == _g738._g793)
            {
                blockType = _g2218.SubBlock;
                line = indent + (modifiers.Length > 0 ? modifiers + ' ' : "") + _g1962.Copyright_LorriVik_g2046 + ' ' + methodName + typeParameters + '(' + parameters + ')';
            }
            else
            {
                string baseType, arrayRank, returnTypeText;
                if (sourceReturnType.EndsWith(']'))
                {
                    int rankStart = _g327._g338(sourceReturnType, sourceReturnType.Length - 1);
                    arrayRank = sourceReturnType.Substring(rankStart);
                    baseType = sourceReturnType.Substring(0, rankStart).TrimEnd();
                }
                else
                {
                    arrayRank = "";
                    baseType = sourceReturnType;
                }

                if (baseType.StartsWith('('))
                {
                    string tupleParameters;
                    int tupleCount;
                    tupleParameters = ConvertParameterList(_g327._g329(baseType, 0), false, (List<string>)null, out _, out tupleCount, "", false, false, false, -1, true);

                    returnTypeText = '(' + tupleParameters + ')' + arrayRank;
                    convertedReturnType = returnTypeText;
                }
                else
                {
                    string convertedType = _g2108._g2123(baseType);
                    returnTypeText = convertedType + arrayRank;
                    convertedReturnType = convertedType + typeArguments + arrayRank;

                    returnTypeInfo = new _g499(convertedType, typeArguments, arrayRank);
                }

                if (isOperator)
                {
                    blockType = _g2218.OperatorBlock;

                    if (methodName == "True")
                        methodName = "IsTrue";
                    else if (methodName == "False")
                        methodName = "IsFalse";

                    if (typeParameters.Length > 0)
                        Copyright_LorriVik_g1041._g1063(_g507.GenericOperators);

                    line = indent + (modifiers.Length > 0 ? modifiers + ' ' : "") + _g1962._g770 + ' ' + methodName + '(' + parameters + ") " + _g1962._g1965 + ' ' + (returnTypeAttributes.Length > 0 ? returnTypeAttributes + ' ' : "") + returnTypeText;
                }
                else if (isIndexer)
                {
                    blockType = _g2218.PropertyBlock;

                    if (hasInlineAccessors)
                    {
                        int braceIndex = line.IndexOf('{');
                        string accessorText = line.Substring(braceIndex);
                        line = line.Substring(0, braceIndex).TrimEnd(' ');

                        bool hasGetter, hasSetter;
                        Copyright_LorriVik_g586._g637(accessorText, out hasGetter, out hasSetter);

                        if (!hasSetter)
                            modifiers = (modifiers.Length > 0 ? modifiers + ' ' : "") + _g1962.Copyright_LorriVik_g776;
                        else if (!hasGetter)
                            modifiers = (modifiers.Length > 0 ? modifiers + ' ' : "") + _g1962._g2054;
                    }
                    else
                    {
                        bool hasGetter, hasSetter;
                        int getterLine, setterLine;
                        Copyright_LorriVik_g586.Copyright_LorriVik_g636(lines, lineIndex, out hasGetter, out hasSetter, out getterLine, out setterLine);

                        bool isReadOnly = !hasSetter;
                        bool isWriteOnly = !hasGetter;
                        if (isReadOnly)
                            modifiers = (modifiers.Length > 0 ? modifiers + ' ' : "") + _g1962.Copyright_LorriVik_g776;
                        else if (isWriteOnly)
                            modifiers = (modifiers.Length > 0 ? modifiers + ' ' : "") + _g1962._g2054;
                    }

                    if (typeParameters.Length > 0)
                        Copyright_LorriVik_g1041._g1063(_g507.GenericIndexers);

                    line = indent + _g1962._g748 + ' ' + (modifiers.Length > 0 ? modifiers + ' ' : "") + _g1962._g489 + " Item(" + parameters + ") " + _g1962._g1965 + ' ' + (returnTypeAttributes.Length > 0 ? returnTypeAttributes + ' ' : "") + returnTypeText;
                }
                else
                {
                    blockType = _g2218.FunctionBlock;
                    line = indent + (modifiers.Length > 0 ? modifiers + ' ' : "") + _g1962._g487 + ' ' + methodName + typeParameters + '(' + parameters + ") " + _g1962._g1965 + ' ' + (returnTypeAttributes.Length > 0 ? returnTypeAttributes + ' ' : "") + returnTypeText;
                }
            }
        }
        else
        {
            blockType = _g2218.PropertyBlock;
            _g557._g567(ref line);

            string accessorBlock = "";
            if (hasInlineAccessors)
            {
                int braceIndex = line.IndexOf('{');
                int braceEnd = _g327._g332(line, braceIndex);
                if (braceEnd > -1)
                {
                    accessorBlock = line.Substring(braceIndex, 1 + braceEnd - braceIndex);
                    if (isAutoProperty && braceEnd < line.Length - 1)
                        initializer = line.Substring(braceEnd + 1);
                    line = line.Substring(0, braceIndex).TrimEnd(' ');
                }
            }

            methodName = _g947._g954(line, -1);

            int nameIndex = _g1465._g1509(line, methodName, -1, true);
            string modifiersAndType = line.Substring(0, nameIndex).Trim();
            sourceReturnType = _g684._g697(modifiersAndType);
            string modifiers = modifiersAndType.Substring(0, modifiersAndType.Length - sourceReturnType.Length).Trim();
            if (modifiers.Length == 0 && !skipModifiers)
                modifiers = _g1962._g774;

            string baseType, arrayRank;
            if (sourceReturnType.EndsWith(']'))
            {
                int rankStart = _g327._g338(sourceReturnType, sourceReturnType.Length - 1);
                arrayRank = sourceReturnType.Substring(rankStart);
                baseType = sourceReturnType.Substring(0, rankStart).TrimEnd();
            }
            else
            {
                arrayRank = "";
                baseType = sourceReturnType;
            }

            if (initializer.Length > 0)
                _g557._g569(ref initializer, baseType, typeArguments, arrayRank);

            string convertedType = _g2108._g2123(baseType);
            string propertyTypeText = convertedType + arrayRank;
            convertedReturnType = convertedType + typeArguments + arrayRank;

            returnTypeInfo = new _g499(convertedType, typeArguments, arrayRank);

            if (hasInlineAccessors)
            {
                bool hasGetter, hasSetter;
                Copyright_LorriVik_g586._g637(accessorBlock, out hasGetter, out hasSetter);

                if (!hasSetter)
                    modifiers = (modifiers.Length > 0 ? modifiers + ' ' : "") + _g1962.Copyright_LorriVik_g776;
                else if (!hasGetter)
                    modifiers = (modifiers.Length > 0 ? modifiers + ' ' : "") + _g1962._g2054;
            }
            else
            {
                bool hasGetter, hasSetter;
                int getterLine, setterLine;
                Copyright_LorriVik_g586.Copyright_LorriVik_g636(lines, lineIndex, out hasGetter, out hasSetter, out getterLine, out setterLine);

                bool isReadOnly = !hasSetter;
                bool isWriteOnly = !hasGetter;

                if (isReadOnly)
                {
                    bool setterAdded = false;

                    if (baseClassName.Length > 0 && _g1465._g1507(line, _g1962._g2034, 0, true) > -1 && _g2669.Copyright_LorriVik_g2136.Copyright_LorriVik_g2721(methodName))
                    {
                        int insertIndex = _g722._g728(lines, lineIndex);
                        if (insertIndex > -1)
                        {
                            lines.Insert(insertIndex, indent + _g1892._g1907 + '}');
                            lines.Insert(insertIndex, indent + _g1892._g1907 + _g1892._g1907 + "MyBase." + methodName + " = value;");
                            lines.Insert(insertIndex, indent + _g1892._g1907 + '{');
                            lines.Insert(insertIndex, indent + _g1892._g1907 + "set");
                            setterAdded = true;
                        }
                    }

                    if (!setterAdded)
                        modifiers = (modifiers.Length > 0 ? modifiers + ' ' : "") + _g1962.Copyright_LorriVik_g776;
                }
                else if (isWriteOnly)
                {
                    bool getterAdded = false;

                    if (baseClassName.Length > 0 && _g1465._g1507(line, _g1962._g2034, 0, true) > -1 && _g2669.Copyright_LorriVik_g2136.Copyright_LorriVik_g2721(methodName))
                    {
                        int insertIndex = _g722._g728(lines, lineIndex);
                        if (insertIndex > -1)
                        {
                            lines.Insert(insertIndex, indent + _g1892._g1907 + '}');
                            lines.Insert(insertIndex, indent + _g1892._g1907 + _g1892._g1907 + "Return MyBase." + methodName + ';');
                            lines.Insert(insertIndex, indent + _g1892._g1907 + '{');
                            lines.Insert(insertIndex, indent + _g1892._g1907 + "get");
                            getterAdded = true;
                        }
                    }

                    if (!getterAdded)
                        modifiers = (modifiers.Length > 0 ? modifiers + ' ' : "") + _g1962._g2054;
                }
            }

            if (typeParameters.Length > 0)
                Copyright_LorriVik_g1041._g1063(_g507.GenericProperties);

            line = indent + (modifiers.Length > 0 ? modifiers + ' ' : "") + _g1962._g489 + ' ' + methodName + "() " + _g1962._g1965 + ' ' + (returnTypeAttributes.Length > 0 ? returnTypeAttributes + ' ' : "") + propertyTypeText;
        }

        if (typeArguments.Length > 0)
        {
            bool inserted = false;
            if (isAutoProperty)
            {
                int equalsIndex = line.IndexOf('=');
                if (equalsIndex > -1)
                {
                    line = line.Substring(0, equalsIndex).TrimEnd() + typeArguments + ' ' + line.Substring(equalsIndex);
                    inserted = true;
                }
            }

            if (!inserted)
            {
                if (line.EndsWith(']'))
                {
                    int rankStart = _g327._g338(line, line.Length - 1);
                    if (rankStart > -1)
                        line = line.Insert(rankStart, typeArguments);
                }
                else
                {
                    line = line + typeArguments;
                }
            }
        }

        string interfaceName;
        bool isExplicitImplementation;
        if (methodName.IndexOf('.') > -1)
        {
            isExplicitImplementation = true;
            string shortName = _g947._g953(methodName, -1);
            interfaceName = methodName.Substring(0, methodName.Length - 1 - shortName.Length);
            shortName = shortName.TrimStart('@');
            line = _g1465._g1498(line, methodName, shortName, false, true);
            methodName = shortName;
        }
        else
        {
            isExplicitImplementation = false;
            interfaceName = "";

            if (!isConstructor)
                AddOverloadsModifier(ref line, methodName, baseClassName, blockType, baseGenericCount);
        }

        _g2760 eventHandlers = _g2669.Copyright_LorriVik_g2136._g1332;
        if (eventHandlers != null && Options._g2552._g2575 && eventHandlers._g2770(methodName))
        {
            IReadOnlyList<string> handledEvents = eventHandlers.Copyright_LorriVik_g2771(methodName);
            if (handledEvents.Count > 0)
            {
                int bodyStartIndex;
                int nextLineIndex = Copyright_LorriVik_g1536.Copyright_LorriVik_g1591(lines, lineIndex + 1, true);
                if (nextLineIndex > -1 && lines[nextLineIndex].Trim() == "{")
                    bodyStartIndex = nextLineIndex;
                else
                    bodyStartIndex = -1;

                string bodyIndent = _g1465.Copyright_LorriVik_g1476(line) + _g1892._g1907;
                HashSet<string> guardedControls = new HashSet<string>();
                string handlesClause = " " + _g1962.Copyright_LorriVik_g2011;
                for (int eventIndex = 0; eventIndex < handledEvents.Count; eventIndex++)
                {
                    if (eventIndex == 0)
                    {
                        handlesClause = handlesClause + ' ' + handledEvents[eventIndex];
                    }
                    else
                    {
                        handlesClause = handlesClause + ", " + handledEvents[eventIndex];
                    }

                    if (Options._g2552._g2584 && bodyStartIndex > -1)
                    {
                        string controlName;
                        int lastDot = handledEvents[eventIndex].LastIndexOf('.');
                        if (lastDot > -1)
                        {
                            controlName = handledEvents[eventIndex].Substring(0, lastDot);
                            if (!guardedControls.Contains(controlName) && controlName != "Me" && controlName != "MyBase")
                            {
                                bool isForm;
                                if (baseClassName == "System.Windows.Forms.Form")
                                    isForm = true;
                                else if (baseClassName == "Form" && _g1768.Copyright_LorriVik_g1871("Form", "System.Windows.Forms.Form"))
                                    isForm = true;
                                else
                                    isForm = false;

                                bool isControl = false;
                                if (isForm && _g1768.Copyright_LorriVik_g156(controlName, out string controlType, out string controlTypeArguments, out string unused, false, false) && _g1432._g1439(controlType, "System.Windows.Forms") && IsControlType(controlType, Copyright_LorriVik_g921._g930(controlTypeArguments)))
                                {
                                    isControl = true;
                                }

                                if (isControl)
                                {
                                    lines.Insert(bodyStartIndex + 1, "");

                                    if (controlName.IndexOf('.') > -1)
                                        lines.Insert(bodyStartIndex + 1, bodyIndent + "If Not " + controlName + ".IsHandleCreated Then Return");
                                    else
                                        lines.Insert(bodyStartIndex + 1, bodyIndent + "If Not Me." + controlName + ".IsHandleCreated Then Return");

                                    guardedControls.Add(controlName);
                                }
                            }
                        }
                    }
                }
                line = line + handlesClause;
                eventHandlers._g2772(methodName);
            }
        }

        if (!isOperator)
        {
            if (isExplicitImplementation)
            {
                line = line + ' ' + _g1962._g763 + ' ' + interfaceName + interfaceTypeArguments + '.' + methodName;
                if (interfaceTypeArguments.Length > 0)
                    line = _g1465._g1500(line, methodName, _g947._g953(interfaceName, -1) + "Generic_" + methodName.TrimStart('@'), false, true);
                else
                    line = _g1465._g1500(line, methodName, _g947._g953(interfaceName, -1) + '_' + methodName.TrimStart('@'), false, true);

                if (isIndexer)
                {
                    line = _g1465._g1500(line, _g1962._g748 + ' ', "", false, true);
                }
                else
                {
                    string interfaceTypeArgumentList;
                    if (interfaceTypeArguments.Length > 0)
                        interfaceTypeArgumentList = _g327._g328(interfaceTypeArguments, 0).Substring("Of".Length + 1).Trim();
                    else
                        interfaceTypeArgumentList = "";

                    string returnTypeKey, matchedTypeParameterList;
                    List<string> optionalDefaults;
                    bool found;
                    string matchedInterface, matchedTypeParameters;
                    int interfaceArity;
                    bool isGenericInterface, hasTypeParameters;

                    if (sourceReturnType == _g738._g793)
                    {
                        returnTypeKey = "Void";
                    }
                    else
                    {
                        Copyright_LorriVik_g1536._g1578(sourceReturnType, out string typeName, out string typeNameArguments, out string typeRank);
                        bool isTypeParameter;
                        int typeParameterIndex, typeParameterOwner;
                        if (Copyright_LorriVik_g921._g928(_g2614.Copyright_LorriVik_g2136._g1234, typeName, typeNameArguments, out typeParameterIndex, out typeParameterOwner))
                            isTypeParameter = true;
                        else
                            isTypeParameter = false;

                        returnTypeKey = Copyright_LorriVik_g586.Copyright_LorriVik_g646(typeName, typeNameArguments, typeRank, isTypeParameter, typeParameterIndex, typeParameterOwner);
                    }

                    optionalDefaults = null;
                    interfaceArity = interfaceTypeArguments.Length > 0 ? Copyright_LorriVik_g921._g930(interfaceTypeArguments) : 0;

                    if (_g2669.Copyright_LorriVik_g2136._g654(interfaceName, interfaceArity))
                        found = _g2669.Copyright_LorriVik_g2136._g2132(interfaceName, interfaceTypeArgumentList, interfaceArity, methodName, parameterCount, parameterTypes, returnTypeKey, out isGenericInterface, out matchedInterface, out hasTypeParameters, out matchedTypeParameterList, out optionalDefaults, out matchedTypeParameters, false);
                    else if (_g2135.Copyright_LorriVik_g2136._g2150(interfaceName, interfaceArity))
                        found = _g2135.Copyright_LorriVik_g2136._g2153(interfaceName, interfaceTypeArgumentList, interfaceArity, methodName, parameterCount, parameterTypes, returnTypeKey, out isGenericInterface, out matchedInterface, out hasTypeParameters, out matchedTypeParameterList, out optionalDefaults, out matchedTypeParameters, false);
                    else if (_g2135.Copyright_LorriVik_g2136._g2149(interfaceName, interfaceArity))
                        found = _g2135.Copyright_LorriVik_g2136._g2152(interfaceName, interfaceTypeArgumentList, interfaceArity, methodName, parameterCount, parameterTypes, returnTypeKey, out isGenericInterface, out matchedInterface, out hasTypeParameters, out matchedTypeParameterList, out optionalDefaults, out matchedTypeParameters, false);
                    else
                    {
                        found = false;
                        matchedTypeParameters = "";
                    }

                    if (found)
                    {
                        ApplyOptionalDefaults(ref line, optionalDefaults, parameterCount);
                        if (typeParameters.Length > 0 && matchedTypeParameters.Length > 0)
                            line = line.Replace(typeParameters, matchedTypeParameters);
                    }
                }
            }
            else if (!isConstructor && implementedInterfaces != null)
            {
                bool hasImplements = false;
                string implementsClause = "";

                HashSet<string> processedInterfaces = new HashSet<string>();
                foreach (string interfaceType in implementedInterfaces)
                {
                    if (!processedInterfaces.Contains(interfaceType))
                    {
                        string typeArgumentList;
                        string convertedTypeArguments = "";

                        string baseInterface = _g2263._g2264(interfaceType, out bool isGeneric, out string genericPart);
                        int arity;
                        if (isGeneric)
                        {
                            typeArgumentList = _g327._g328(genericPart, 0).Substring("Of".Length + 1).Trim();
                            _ = _g1465.Copyright_LorriVik_g1501(typeArgumentList, ',', false);
                            convertedTypeArguments = genericPart;
                            _g2263._g2265(ref convertedTypeArguments);
                            _g2437.Copyright_LorriVik_g2446(ref convertedTypeArguments);
                            arity = Copyright_LorriVik_g921._g930(genericPart);
                        }
                        else
                        {
                            typeArgumentList = "";
                            arity = 0;
                        }

                        string returnTypeKey, implementedInterface;
                        bool found;
                        string lookupName;
                        bool isGenericInterface, hasTypeParameters;
                        string matchedTypeParameterList;
                        List<string> optionalDefaults;
                        string matchedTypeParameters;

                        if (sourceReturnType == _g738._g793)
                        {
                            returnTypeKey = "Void";
                        }
                        else
                        {
                            Copyright_LorriVik_g1536._g1578(sourceReturnType, out string typeName, out string typeNameArguments, out string typeRank);
                            bool isTypeParameter;
                            int typeParameterIndex, typeParameterOwner;
                            if (Copyright_LorriVik_g921._g928(_g2614.Copyright_LorriVik_g2136._g1234, typeName, typeNameArguments, out typeParameterIndex, out typeParameterOwner))
                                isTypeParameter = true;
                            else
                                isTypeParameter = false;

                            returnTypeKey = Copyright_LorriVik_g586.Copyright_LorriVik_g646(typeName, typeNameArguments, typeRank, isTypeParameter, typeParameterIndex, typeParameterOwner);
                        }

                        implementedInterface = "";
                        if (methodName == _g1962.Copyright_LorriVik_g2021)
                            lookupName = "get_Item";
                        else
                            lookupName = methodName;

                        isGenericInterface = false;
                        hasTypeParameters = false;
                        matchedTypeParameterList = "";
                        optionalDefaults = null;
                        if (_g2669.Copyright_LorriVik_g2136._g654(baseInterface, arity))
                            found = _g2669.Copyright_LorriVik_g2136._g2132(baseInterface, typeArgumentList, arity, lookupName, parameterCount, parameterTypes, returnTypeKey, out isGenericInterface, out implementedInterface, out hasTypeParameters, out matchedTypeParameterList, out optionalDefaults, out matchedTypeParameters, false);
                        else if (_g2135.Copyright_LorriVik_g2136._g2150(baseInterface, arity))
                            found = _g2135.Copyright_LorriVik_g2136._g2153(baseInterface, typeArgumentList, arity, lookupName, parameterCount, parameterTypes, returnTypeKey, out isGenericInterface, out implementedInterface, out hasTypeParameters, out matchedTypeParameterList, out optionalDefaults, out matchedTypeParameters, false);
                        else if (_g2135.Copyright_LorriVik_g2136._g2149(baseInterface, arity))
                            found = _g2135.Copyright_LorriVik_g2136._g2152(baseInterface, typeArgumentList, arity, lookupName, parameterCount, parameterTypes, returnTypeKey, out isGenericInterface, out implementedInterface, out hasTypeParameters, out matchedTypeParameterList, out optionalDefaults, out matchedTypeParameters, false);
                        else
                            found = false;

                        if (found && !processedInterfaces.Contains(implementedInterface))
                        {
                            processedInterfaces.Add(implementedInterface);
                            string interfaceTypeArgumentText;
                            if (isGenericInterface)
                            {
                                if (hasTypeParameters)
                                {
                                    if (matchedTypeParameterList.Length > 0)
                                    {
                                        _g2437.Copyright_LorriVik_g2446(ref matchedTypeParameterList);
                                        interfaceTypeArgumentText = "(Of " + Copyright_LorriVik_g921._g934(matchedTypeParameterList) + ")";
                                    }
                                    else
                                    {
                                        interfaceTypeArgumentText = convertedTypeArguments;
                                    }
                                }
                                else
                                {
                                    interfaceTypeArgumentText = "";
                                }
                            }
                            else
                            {
                                interfaceTypeArgumentText = convertedTypeArguments;
                            }

                            if (!_g2669.Copyright_LorriVik_g2136._g2677(methodName, implementedInterface, interfaceTypeArgumentText, parameterCount, parameterTypes))
                            {
                                if (!isIndexer)
                                    ApplyOptionalDefaults(ref line, optionalDefaults, parameterCount);

                                Copyright_LorriVik_g1536._g1585(implementedInterface);

                                string interfaceKey, memberLabel;
                                if (interfaceTypeArgumentText.Length > 0)
                                {
                                    if (matchedTypeParameterList.Length > 0)
                                    {
                                        string ofClause = "(Of " + Copyright_LorriVik_g921._g934(matchedTypeParameterList) + ")";
                                        interfaceKey = Copyright_LorriVik_g1536._g1585(implementedInterface) + ofClause;
                                        implementedInterface += ofClause;
                                    }
                                    else
                                    {
                                        interfaceKey = Copyright_LorriVik_g1536._g1585(implementedInterface) + genericPart;
                                        implementedInterface += genericPart;
                                    }
                                }
                                else
                                {
                                    interfaceKey = Copyright_LorriVik_g1536._g1585(implementedInterface);
                                }

                                if (lookupName == "get_Item")
                                    memberLabel = "Item";
                                else
                                    memberLabel = lookupName;

                                if (_g1432._g1443(implementsClause, interfaceKey + '.' + memberLabel) == -1)
                                {
                                    if (_g1432._g1443(implementedInterface, interfaceType) > -1 && _g1768.Copyright_LorriVik_g1871(interfaceType, implementedInterface))
                                        implementedInterface = interfaceType;

                                    if (hasImplements)
                                        implementsClause = implementsClause + ", " + implementedInterface + '.' + memberLabel;
                                    else
                                    {
                                        implementsClause = " " + _g1962._g763 + ' ' + implementedInterface + '.' + memberLabel;
                                        hasImplements = true;
                                    }
                                }
                            }
                        }
                    }
                }

                if (implementsClause.Length > 0)
                {
                    if (_g1432._g1443(implementsClause, "System.Collections.Generic.") > -1 && _g1768.Copyright_LorriVik_g1871("IList", "System.Collections.Generic.IList"))
                        line = line + implementsClause.Replace("System.Collections.Generic.", "");
                    else
                        line = line + implementsClause;
                }
            }
        }

        if (_g1465._g1507(line, _g1962._g2042, 0, true) == -1)
        {
            string shadowLookupName;
            if (methodName == _g1962.Copyright_LorriVik_g2021)
                shadowLookupName = "get_Item";
            else
                shadowLookupName = methodName;

            if (eventHandlers != null && eventHandlers._g2784(shadowLookupName))
            {
                int overloadsIndex = _g1465._g1507(line, _g1962._g2032, 0, true);
                if (overloadsIndex > -1)
                {
                    line = _g1432._g1437(line, overloadsIndex, _g1962._g2032.Length, _g1962._g2042);
                }
                else if (blockType == _g2218.SubBlock)
                {
                    line = _g1465._g1500(line, _g1962.Copyright_LorriVik_g2046, _g1962._g2042 + ' ' + _g1962.Copyright_LorriVik_g2046, false, true);
                }
                else if (blockType == _g2218.FunctionBlock)
                {
                    line = _g1465._g1500(line, _g1962._g487, _g1962._g2042 + ' ' + _g1962._g487, false, true);
                }
                else if (blockType == _g2218.PropertyBlock)
                {
                    if (_g1465._g1507(line, _g1962.Copyright_LorriVik_g776 + ' ' + _g1962._g489, 0, true) > -1)
                        line = _g1465._g1500(line, _g1962.Copyright_LorriVik_g776 + ' ' + _g1962._g489, _g1962._g2042 + ' ' + _g1962.Copyright_LorriVik_g776 + ' ' + _g1962._g489, false, true);
                    else
                        line = _g1465._g1500(line, _g1962._g489, _g1962._g2042 + ' ' + _g1962._g489, false, true);
                }
            }
        }

        if (blockType == _g2218.PropertyBlock && _g2669.Copyright_LorriVik_g2136._g2734(methodName, parameterCount))
            line = _g1465._g1500(line, methodName + '(', Options._g2552._g2578(methodName) + '(', false, true);

        if ((blockType == _g2218.PropertyBlock && !isAutoProperty) ||
            blockType == _g2218.FunctionBlock)
        {
            if (_g722._g729((IReadOnlyList<string>)lines, "yield ", lineIndex + 1, false, true, out int yieldLine, "", false))
            {
                if (blockType == _g2218.PropertyBlock)
                {
                    line = _g1465._g1500(line, _g1962._g489, "Iterator " + _g1962._g489, false, true);
                    return;
                }
                else if (blockType == _g2218.FunctionBlock)
                {
                    line = _g1465._g1500(line, _g1962._g487, "Iterator " + _g1962._g487, false, true);
                }
            }
        }
    }

    public static string ConvertParameterList(string parameterText, bool renameParameters, List<string> renamedParameters, out List<string> parameterTypes, out int parameterCount, string methodName, bool returnsValue, bool isVisible, bool isLambda, int lambdaIndex, bool isTupleType)
    {
        parameterTypes = null;
        bool hasOptional = false;
        string result = "";
        List<string> parts = _g1465.Copyright_LorriVik_g1501(parameterText, ',', false);
        parameterCount = parts.Count;
        for (int index = 0; index < parameterCount; index++)
        {
            parts[index] = parts[index].Trim();

            string name, typeArguments, typeName, arraySuffix, modifiers;
            bool isVoidPointer;
            string defaultValue;
            bool isArglist, unusedFlag;

            Copyright_LorriVik_g586.Copyright_LorriVik_g591(parts[index], isLambda, out name, out typeArguments, out typeName, out arraySuffix, out modifiers, out isVoidPointer, out defaultValue, out isArglist, out unusedFlag);
            if (isVoidPointer)
                Copyright_LorriVik_g1041._g1063(_g507.NoEquivalentToVoidPointerType);

            if (isArglist)
            {
                Copyright_LorriVik_g1041._g1063(_g507.NoEquivalentToArglistKeyword);
                return "__arglist";
            }

            string attributes;
            bool isTypeParameter;
            int typeParameterIndex, typeParameterOwner;

            string convertedType, converted;
            if (_g1465._g1507(modifiers, _g738.Copyright_LorriVik_g771, 0, true) > -1)
            {
                modifiers = _g1465._g1500(modifiers, _g738.Copyright_LorriVik_g771, _g1962._g777, false, true);
                if (isVisible && !_g1465.Copyright_LorriVik_g1481(modifiers, 0, "[Out", false, true) && _g1465._g1504(modifiers, ", Out", 0, true) == -1 && !_g1465.Copyright_LorriVik_g1481(modifiers, 0, "[System.Runtime.InteropServices.Out", false, true) && _g1465._g1504(modifiers, ", System.Runtime.InteropServices.Out", 0, true) == -1)
                {
                    string outAttribute = "System.Runtime.InteropServices.Out()";
                    if (modifiers.StartsWith('['))
                    {
                        modifiers = modifiers.Insert(1, outAttribute + ", ");
                    }
                    else
                    {
                        modifiers = '[' + outAttribute + "] " + modifiers;
                    }
                }
            }
            else if (_g1465._g1507(modifiers, _g738._g777, 0, true) > -1)
            {
                modifiers = _g1465._g1500(modifiers, _g738._g777, _g1962._g777, false, true);
            }
            else
            {
                if (Options._g2552._g2557 |
                    isTupleType)
                    modifiers = modifiers.Length > 0 ? modifiers + ' ' : "";
                else
                    modifiers = (modifiers.Length > 0 ? modifiers + ' ' : "") + _g1962.Copyright_LorriVik_g1966;
            }

            modifiers = _g1465._g1500(modifiers, "params", _g1962._g2035, false, true);

            if (modifiers.StartsWith('['))
            {
                _g2214.Copyright_LorriVik_g2216(ref modifiers, out attributes, out string unusedTarget, out bool unusedFlag2, out string unusedText);
                if (_g1432._g1443(attributes, "Optional") > -1)
                {
                    attributes = attributes.TrimStart('<').TrimEnd('>');
                    List<string> attributeParts = _g1465.Copyright_LorriVik_g1501(attributes, ',', false);
                    for (int partIndex = 0; partIndex < attributeParts.Count; partIndex++)
                    {
                        if (attributeParts[partIndex].Trim() == "Optional")
                            attributeParts[partIndex] = "System.Runtime.InteropServices.Optional";
                        else if (attributeParts[partIndex].Trim() == "Optional()")
                            attributeParts[partIndex] = "System.Runtime.InteropServices.Optional()";

                        if (partIndex == 0)
                            attributes = attributeParts[partIndex].Trim();
                        else
                            attributes = attributes + ", " + attributeParts[partIndex].Trim();
                    }
                    attributes = '<' + attributes + '>';
                }
            }
            else
            {
                attributes = "";
            }

            if (Copyright_LorriVik_g921._g928(_g2614.Copyright_LorriVik_g2136._g1234, typeName, typeArguments, out typeParameterIndex, out typeParameterOwner))
                isTypeParameter = true;
            else
                isTypeParameter = false;

            if (parameterTypes == null)
                parameterTypes = new List<string>();

            parameterTypes.Add(Copyright_LorriVik_g586.Copyright_LorriVik_g646(typeName, typeArguments, arraySuffix, isTypeParameter, typeParameterIndex, typeParameterOwner));

            convertedType = _g2108._g2123(typeName);

            if (isTupleType && name.Length == 0)
                converted = convertedType + typeArguments + arraySuffix;
            else if (Options._g2552._g2559)
                converted = (modifiers.Length > 0 ? modifiers + ' ' : "") + name + ' ' + _g1962._g1965 + ' ' + convertedType + typeArguments + arraySuffix;
            else
                converted = (modifiers.Length > 0 ? modifiers + ' ' : "") + name + arraySuffix + ' ' + _g1962._g1965 + ' ' + convertedType + typeArguments;

            if (defaultValue.Length > 0)
            {
                _g2539 defaultConverter = new _g2539(convertedType, typeArguments, arraySuffix);
                defaultConverter._g2547(ref defaultValue);
                converted = "Optional " + converted + " = " + defaultValue;
                hasOptional = true;
            }

            if (attributes.Length > 0)
                converted = attributes + ' ' + converted;

            if (renameParameters && name.Length > 0)
            {
                _g2785 renamed = _g2669.Copyright_LorriVik_g2136._g2687(name, true, convertedType, isLambda ? lambdaIndex : 0, false, typeArguments, arraySuffix, true, methodName, returnsValue);
                if (renamed != null && renamed._g2747.Length > 0)
                {
                    converted = _g1465._g1500(converted, name, renamed._g2747, false, true);
                    renamedParameters?.Add(name);
                }
            }

            if (index == 0)
                result = converted;
            else
                result = result + ", " + converted;
        }

        if (isLambda & hasOptional)
            Copyright_LorriVik_g1041._g1063(_g507.LambdaDefaultParameterValue);

        return result;
    }

    private static void AddOverloadsModifier(ref string line, string methodName, string baseClassName, _g2218 blockType, int baseGenericCount)
    {
        if (_g1465._g1507(line, _g1962._g2042, 0, true) > -1)
            return;

        if (_g1465._g1507(line, _g1962._g2034, 0, true) > -1)
            return;

        bool needsOverloads = false;

        if (_g815._g829(methodName) ||
            (_g18._g27 && baseClassName.Length > 0))
        {
            foreach (_g2735 member in _g2669.Copyright_LorriVik_g2136._g2694(methodName))
            {
                if (member._g772)
                {
                    needsOverloads = true;
                    break;
                }
            }
        }

        if (!needsOverloads && baseClassName.Length > 0)
        {
            if (_g1465._g1507(line, _g1962._g2043, 0, true) > -1 && _g2669.Copyright_LorriVik_g2136._g2693(baseClassName, methodName))
            {
                needsOverloads = true;
            }
            else
            {
                if (_g2669.Copyright_LorriVik_g2136.Copyright_LorriVik_g2156(baseClassName, methodName, out _) ||
                    _g2135.Copyright_LorriVik_g2136.Copyright_LorriVik_g2156(baseClassName, methodName, baseGenericCount))
                    needsOverloads = true;
            }
        }

        if (needsOverloads)
        {
            if (_g1465._g1507(line, _g1962._g2033, 0, true) > -1)
            {
                line = _g1465._g1500(line, _g1962._g2033 + ' ', _g1962._g2033 + ' ' + _g1962._g2032 + ' ', false, true);
            }
            else if (_g1465._g1507(line, _g1962._g2030, 0, true) > -1)
            {
                line = _g1465._g1500(line, _g1962._g2030 + ' ', _g1962._g2030 + ' ' + _g1962._g2032 + ' ', false, true);
            }
            else if (_g1465._g1507(line, _g1962._g2043, 0, true) > -1)
            {
                line = _g1465._g1500(line, _g1962._g2043 + ' ', _g1962._g2032 + ' ' + _g1962._g2043 + ' ', false, true);
            }
            else if (_g1465._g1507(line, "Async", 0, true) > -1)
            {
                line = _g1465._g1500(line, "Async ", _g1962._g2032 + " Async ", false, true);
            }
            else
            {
                string keyword;
                switch (blockType)
                {
                    case _g2218.SubBlock:
                        keyword = _g1962.Copyright_LorriVik_g2046;
                        break;
                    case _g2218.FunctionBlock:
                        keyword = _g1962._g487;
                        break;
                    case _g2218.PropertyBlock:
                        keyword = _g1962._g489;
                        break;
                    default:
                        return;
                }
                line = _g1465._g1500(line, keyword + ' ', _g1962._g2032 + ' ' + keyword + ' ', false, true);
            }
        }
    }

    public static bool FindNewModifier(string line, out int modifierIndex)
    {
        int index = _g1465._g1507(line, _g1962._g767, 0, true);
        if (index > -1)
        {
            int equalsIndex = line.IndexOf('=');
            if (equalsIndex == -1 || index < equalsIndex)
            {
                if (!_g1465._g1482(line, line.Length - 1, _g1962._g767, false, true))
                {
                    char next = _g1465._g1520(line, index + _g1962._g767.Length);
                    if (next != '(' && next != '=')
                    {
                        modifierIndex = index;
                        return true;
                    }
                }
            }
        }

        modifierIndex = -1;
        return false;
    }

    private static void ConvertModifiers(ref string line)
    {
        if (FindNewModifier(line, out int newIndex))
            line = _g1432._g1437(line, newIndex, _g1962._g767.Length, _g1962._g2042);

        line = _g1465._g1500(line, _g738._g792, _g1962._g2033, false, true);
        line = _g1465._g1500(line, _g738._g779, _g1962._g2030, false, true);
        line = _g1465._g1500(line, _g738._g772, _g1962._g2034, false, true);
        line = _g1465._g1500(line, _g738._g739, _g1962._g2024, false, true);

        if (_g1465._g1507(line, _g1962._g2034, 0, true) > -1)
        {
            line = _g1465._g1498(line, _g1962._g2034 + ' ' + _g1962._g775, _g1962._g775 + ' ' + _g1962._g2034, false, true);
            line = _g1465._g1498(line, _g1962._g2034 + ' ' + _g1962._g774, _g1962._g774 + ' ' + _g1962._g2034, false, true);
            line = _g1465._g1498(line, _g1962._g2034 + ' ' + _g1962._g2010, _g1962._g2010 + ' ' + _g1962._g2034, false, true);
        }
    }

    private static void ApplyOptionalDefaults(ref string line, List<string> defaults, int parameterCount)
    {
        if (defaults != null && defaults.Count == parameterCount)
        {
            int openParen = Copyright_LorriVik_g586._g633(line);
            if (openParen > -1)
            {
                int closeParen = _g327._g332(line, openParen);
                if (closeParen > -1)
                {
                    string parameterText = _g327._g329(line, openParen, closeParen);
                    if (parameterText.Length > 0)
                    {
                        List<string> parameters = _g1465.Copyright_LorriVik_g1501(parameterText, ',', false);
                        if (parameters.Count == defaults.Count)
                        {
                            bool changed = false;
                            string result = "";

                            for (int index = 0; index < defaults.Count; index++)
                            {
                                if (index > 0)
                                    result += ", ";

                                string parameter = parameters[index].Trim();

                                bool modified = false;
                                if (defaults[index].Length == 0)
                                {
                                    if (_g1432._g1439(parameter, "Optional "))
                                    {
                                        int equalsIndex = parameter.IndexOf('=');
                                        if (equalsIndex > -1)
                                        {
                                            modified = true;
                                            parameter = parameter.Substring(0, equalsIndex).TrimEnd();
                                            parameter = parameter.Substring("Optional ".Length);
                                        }
                                    }
                                }
                                else if (!_g1432._g1439(parameter, "Optional "))
                                {
                                    modified = true;
                                    parameter = "Optional " + parameter + " = " + defaults[index];
                                }

                                result += parameter;

                                if (modified)
                                    changed = true;
                            }

                            if (changed)
                                line = _g1432._g1437(line, openParen + 1, closeParen - openParen - 1, result);
                        }
                    }
                }
            }
        }
    }

    private static bool IsControlType(string typeName, int arity)
    {
        if (typeName == "System.Object")
            return false;

        _g303 typeInfo = _g2135.Copyright_LorriVik_g2136._g133(typeName, arity);
        if (typeInfo != null)
        {
            if (typeInfo._g308 == "System.Windows.Forms.Control")
                return true;

            if (AppCore._g55)
                return false;

            if (typeInfo._g312 == null)
                return false;

            return IsControlType(typeInfo._g312._g308, typeInfo._g312.Copyright_LorriVik_g231);
        }

        return false;
    }
}
