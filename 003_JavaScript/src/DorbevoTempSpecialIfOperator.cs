public static class DorbevoTempSpecialIfOperator
{
    internal const string IfOperatorSpecialMacroVariableName = "DorbevoTempSpecialIfOperator";

    private static System.Collections.Generic.IReadOnlyList<string> s_ControlCharConstants { get; } = new System.Collections.Generic.List<string>() {"ControlChars.CrLf", "ControlChars.Lf", "ControlChars.Back", "ControlChars.Tab", "ControlChars.Cr", "ControlChars.VerticalTab", "ControlChars.FormFeed", "ControlChars.NullChar", "ControlChars.NewLine", "ControlChars.Quote"};

    public static string Convert(string inputCode, string dorbevoTranslationCommentStartBlock, bool isSubconversion = false)
    {
        int startTime = System.Environment.TickCount;
        System.Text.StringBuilder codeBuilder = new System.Text.StringBuilder(inputCode.Length);
        NamespaceContext namespaceContext = new NamespaceContext();
        System.Collections.Generic.Stack<string> namespaceStack = new System.Collections.Generic.Stack<string>();
        System.Collections.Generic.List<string> lines = DecimalParser.SplitLines(inputCode);
        int multilineTranslationCommentEndIndex = -1;
        string codeComment = "";
        int patternRuleMatchCount = 0;
        bool convertVariableDebug = GlobalContext.ConvertVariableDebug;
        _g1288 regionTokens = new _g1288();

        int lineIndex = -1;
        while (lineIndex < lines.Count - 1)
        {
            if (AppCore.IsCancelled)
                return "";

            ++lineIndex;
            int originalLineIndex = lineIndex;
            string code = lines[lineIndex];
            if (code == "ignore")
                continue;
            if (regionTokens.LeavesOutOrCopies(ref code, codeBuilder))
                continue;

            if (convertVariableDebug)
                GlobalContext.AddVariableDebugComment(code, "FinalPass.Execute", dorbevoTranslationCommentStartBlock, false);

            InlineConditional.AddTupleCustomTypeNames();

            string lineComment = "";
            try
            {
                bool handled = false;
                if (!string.IsNullOrWhiteSpace(code) && !DecimalParser.Peek(code, 0, '#', true))
                {
                    if (DecimalParser.Peek(code, 0, CodeComment.OpenInline, true, true))
                        handled = true;
                    else
                    {
                        SpecialIfOperatorsContext.CSCode = code;
                        int codeLength = code.Length;
                        int startIndex, endIndex;
                        while (codeLength > 0 && (codeLength = DecimalParser.FindLast(code, "DorbevoTempSpecialIfOperator(", codeLength - 1, true)) > -1)
                        {
                            if (AppCore.IsCancelled)
                                return "";

                            startIndex = code.IndexOf('(', codeLength);
                            endIndex = ScopeParser.FindEndExclusive(code, startIndex);
                            if (endIndex > -1)
                            {
                                System.Collections.Generic.List<string> argsList = DecimalParser.Split(ScopeParser.GetBetweenExclusive(code, startIndex, endIndex), ',', false);
                                if (argsList.Count == 3)
                                {
                                    string arg1 = argsList[0].Trim();
                                    if (StringHelper.EndsWith(arg1, " Is Nothing"))
                                    {
                                        string arg1ObjectName = arg1.Substring(0, arg1.Length - " Is Nothing".Length);
                                        string arg3 = argsList[2].Trim();
                                        if (StringHelper.StartsWith(arg3, arg1ObjectName))
                                        {
                                            string parsedArg3Remainder = arg3.Substring(arg1ObjectName.Length);
                                            if (arg1ObjectName.StartsWith('(') && ScopeParser.FindEndExclusive(arg1ObjectName, 0) == arg1ObjectName.Length - 1)
                                                arg1ObjectName = arg1ObjectName.Substring(1, arg1ObjectName.Length - 2).Trim();
                                            string newOpCode = arg1ObjectName + '?' + parsedArg3Remainder;
                                            code = StringHelper.ReplaceNext(code, codeLength, 1 + endIndex - codeLength, newOpCode);
                                        }
                                        else
                                        {
                                            string newArg1ObjectName = '(' + arg1ObjectName + ')';
                                            if (StringHelper.StartsWith(arg3, newArg1ObjectName))
                                            {
                                                string parsedArg3Remainder = arg3.Substring(newArg1ObjectName.Length);
                                                string newOpCode = newArg1ObjectName + '?' + parsedArg3Remainder;
                                                code = StringHelper.ReplaceNext(code, codeLength, 1 + endIndex - codeLength, newOpCode);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (!isSubconversion && SpecialIfOperatorsContext.IsDemo)
                        {
                            if (AppCore.CancelOrDebugExit(++patternRuleMatchCount))
                            {
                                AppCore.AddToLegacyLog(codeBuilder);
                                break;
                            }
                        }

                        if (Options.Settings.PropertyWithParamsReplacePattern && DecimalParser.Find(code, "Property", 0, true) > -1)
                        {
                            string paramsWithAs = "() As ";
                            int paramsIndex = DecimalParser.FindClean(code, paramsWithAs, 0, true);
                            if (paramsIndex > -1 && !ScopeParser.InsideOfParentheses(code, paramsIndex, BracketKind.Round))
                                code = StringHelper.ReplaceNext(code, paramsIndex, paramsWithAs.Length, " As ");
                        }

                        CodeComment.Extract(ref code, out lineComment);
                        SpecialIfOperatorsContext.CSLine = code;

                        namespaceContext.Process(ref code);
                        AliasProcessor.ProcessAlias(ref code);
                        QueryExpression.SplitQueryIntoLines(ref code, lines, lineIndex);
                        ObjectInitializerParser.ProcessMembers(ref code, lines, lineIndex);
                        if (DorbevoTranslationCommentParser.ProcessLine(code, lines, ref originalLineIndex, lineComment))
                        {
                            if (multilineTranslationCommentEndIndex == lineIndex)
                                ++multilineTranslationCommentEndIndex;
                            continue;
                        }

                        ProcessArrayCreation(ref code);

                        int typeNameStartIndex = -1;
                        if (DecimalParser.Find(code, Keyword.Class + " ", 0, true) > -1)
                            typeNameStartIndex = DecimalParser.Find(code, Keyword.Class + " ", 0, true) + Keyword.Class.Length + 1;
                        else if (DecimalParser.Find(code, Keyword.Structure + " ", 0, true) > -1)
                            typeNameStartIndex = DecimalParser.Find(code, Keyword.Structure + " ", 0, true) + Keyword.Structure.Length + 1;

                        if (typeNameStartIndex > -1)
                        {
                            string typeName = VariableParser.ParseQualifiedName(code, typeNameStartIndex);
                            if (typeName.Length > 0)
                                namespaceStack.Push(typeName);
                        }
                        else if (namespaceStack.Count > 0)
                        {
                            if (code.Trim() == Keyword.EndClass || code.Trim() == Keyword.EndStructure)
                                namespaceStack.Pop();
                            else
                            {
                                int eventIndex = DecimalParser.Find(code, Keyword.Event, 0, true);
                                if (eventIndex > -1 && code.Trim() != Keyword.EndEvent && DecimalParser.Find(code, "Custom", 0, true) == -1)
                                {
                                    int eventNameStartIndex = eventIndex + "event".Length + 1;
                                    string eventName = VariableParser.ParseQualifiedName(code, eventNameStartIndex);
                                    if (eventName.Length > 0)
                                    {
                                        string typeName = namespaceStack.Peek();
                                        System.Collections.Generic.List<string> eventLines;
                                        if (EventConverter.Instance.TryGetEventLines(eventName, typeName, out eventLines))
                                            lines.InsertRange(lineIndex + 1, eventLines);
                                    }
                                }
                            }
                        }

                        code = DecimalParser.ReplaceWholeWord(code, "async Sub", "Async Sub", false, true);
                        code = DecimalParser.ReplaceWholeWord(code, "async Function", "Async Function", false, true);

                        if (code.Trim() == "Do")
                        {
                            int loopLineIndex = LoopCloseStatement.FindEnd(lines, lineIndex);
                            if (loopLineIndex > -1)
                            {
                                string loopExpression = lines[loopLineIndex].TrimStart().Substring("Loop While ".Length).Trim();
                                if (StringHelper.StartsWith(loopExpression, ConstantPrefix.LoopFlag) && VariableParser.IsClean(loopExpression))
                                {
                                    string tempFlagVariableDimCode = DecimalParser.GetStartWhitespace(code) + "Dim " + loopExpression + " As Boolean";
                                    tempFlagVariableDimCode = DecimalParser.CleanWhitespace(tempFlagVariableDimCode);
                                    codeBuilder.Append("\r\n" + tempFlagVariableDimCode);
                                }
                            }
                        }

                        code = DecimalParser.ReplaceMaybeNotFound(code, "::", ".", true, true);

                        int meIndexerIndex = StringHelper.Find(code, Keyword.Me + "[");
                        if (meIndexerIndex > -1)
                        {
                            int openBracketIndex = code.IndexOf('[', meIndexerIndex);
                            int closeBracketIndex = ScopeParser.FindEndExclusive(code, openBracketIndex);
                            if (closeBracketIndex > -1)
                            {
                                code = StringHelper.ReplaceCharAt(code, closeBracketIndex, ")");
                                code = StringHelper.ReplaceNext(code, meIndexerIndex, (Keyword.Me + "[").Length, Keyword.Me + ".Item(");
                            }
                        }

                        code = DecimalParser.ReplaceMaybeNotFound(code, "[", "(", true, true);
                        code = DecimalParser.ReplaceMaybeNotFound(code, "]", ")", true, true);
                        code = DecimalParser.ReplaceWholeWord(code, CSharpKeyword.Unsafe + " ", "", true, true);
                        code = DecimalParser.ReplaceWholeWord(code, CSharpKeyword.Volatile + " ", "", true, true);
                        StringLiteralParser.ReplaceIsEqual(ref code);
                        code = DecimalParser.ReplaceWholeWord(code, "partial", "[partial]", true, true);
                        code = DecimalParser.ReplaceWholeWord(code, "global", "[global]", true, true);
                        code = DecimalParser.ReplaceWholeWord(code, "default", "Nothing", true, true);
                        code = DecimalParser.ReplaceWholeWord(code, "goto", "GoTo", false, true);

                        ProcessStringMethodConcatenation(ref code);
                        ProcessStringAdditionFollowedByLiteral(ref code);
                        code = code.Replace("InstantVBTempAdditionEquals", "+=");
                        code = code.Replace("InstantVBTempAddition", "+");
                        ProcessCharacterIndexing(ref code);
                        ValueParser.ProcessLiterals(ref code);
                        DorbevoTranslationCommentParser.ProcessPatternRuleMatch(ref code);
                        ProcessModulusOperatorOverload(ref code);

                        if (code.Trim() == "Do While True")
                            code = DecimalParser.GetStartWhitespace(code) + "Do";

                        code = DecimalParser.ReplaceMaybeNotFound(code, " As var =", " =", true, true);
                        code = DecimalParser.ReplaceMaybeNotFound(code, " As var=", " =", true, true);

                        if (Options.Settings.ConvertNullable && !StringHelper.StartsWith(code, "Imports "))
                            ProcessNullable(ref code);

                        if (Options.Settings.ReplaceConvertMethods)
                            ProcessConvertIntrinsicTypeMethodCall(ref code);

                        if (Options.Settings.ReplaceParseMethods)
                            ProcessParseMethodCall(ref code);

                        if (Options.Settings.RemoveEmptyNewParentheses)
                            RemoveEmptyNewParentheses(ref code);

                        if (Options.Settings.CombineSingleLineIfs && multilineTranslationCommentEndIndex == -1)
                            ProcessSingleLineIf(code, lines, lineIndex, ref multilineTranslationCommentEndIndex, ref lineComment, out codeComment);

                        KeywordEscaper.Process(ref code);

                        if (code.IndexOf('.') > -1)
                        {
                            int memberNewIndex = -1;
                            while ((memberNewIndex = DecimalParser.FindClean(code, ".New(", memberNewIndex + 1, true)) > -1)
                            {
                                string qualifier = ExpressionParser.GetQualifier(code, memberNewIndex + 1);
                                if (qualifier != "Me" && qualifier != "MyBase")
                                    code = StringHelper.ReplaceNext(code, memberNewIndex + 1, "New".Length, "[New]");
                            }
                        }

                        ProcessAsNew(ref code);

                        code = DecimalParser.ReplaceWholeWord(code, "System.Int32", "Integer", true, true);
                        code = DecimalParser.ReplaceWholeWord(code, "System.Int64", "Long", true, true);
                        code = DecimalParser.ReplaceWholeWord(code, "System.Int16", "Short", true, true);
                        code = DecimalParser.ReplaceWholeWord(code, "System.UInt32", "UInteger", true, true);
                        code = DecimalParser.ReplaceWholeWord(code, "System.UInt64", "ULong", true, true);
                        code = DecimalParser.ReplaceWholeWord(code, "System.UInt16", "UShort", true, true);
                        code = DecimalParser.ReplaceWholeWord(code, "System.Boolean", "Boolean", true, true);
                        code = DecimalParser.ReplaceWholeWord(code, "System.Double", "Double", true, true);
                        code = DecimalParser.ReplaceWholeWord(code, "System.Single", "Single", true, true);
                        code = DecimalParser.ReplaceWholeWord(code, "System.String", "String", true, true);
                        code = DecimalParser.ReplaceWholeWord(code, "System.Byte", "Byte", true, true);
                        code = DecimalParser.ReplaceWholeWord(code, "System.SByte", "SByte", true, true);
                        code = DecimalParser.ReplaceWholeWord(code, "System.Decimal", "Decimal", true, true);
                        code = DecimalParser.ReplaceWholeWord(code, "System.Char", "Char", true, true);
                        code = DecimalParser.ReplaceWholeWord(code, "System.Object", "Object", true, true);

                        InlineConditional.AppendPendingLines(codeBuilder);
                    }
                }

                ProcessVerbatimStrings(ref code, handled);

                if (handled)
                {
                    code = code.Replace(", DorbevoStringInterpolationMarker", "");
                    code = Options.Settings.PostProcess(code);
                }

                if (code.IndexOf('.') > -1 && code.Length > "DorbevoGlobalScope".Length)
                    code = DecimalParser.ReplaceWholeWord(code, "DorbevoGlobalScope.", "Global.", true, true);

                if (handled)
                    CommentLineParser.Process(ref code, ref lineComment);

                code = DecimalParser.CleanWhitespace(code);

                if (!handled && !DecimalParser.Peek(code, 0, '#', true))
                {
                    Options.General.DisplayUnconvertedCodeAnnotation(ref code, lines, lineIndex);
                }

                if (codeBuilder.Length == 0)
                {
                    // First line
                    codeBuilder.Append(code);
                }
                else
                {
                    if (lineIndex == multilineTranslationCommentEndIndex)
                    {
                        codeBuilder.Append(' ' + code.Trim());
                        if (codeComment.Length > 0)
                        {
                            codeBuilder.Append(' ' + CodeComment.OpenInline + codeComment);
                            codeComment = "";
                        }
                        multilineTranslationCommentEndIndex = -1;
                    }
                    else
                        codeBuilder.Append("\r\n" + code);
                }

                if (lineComment.Length > 0)
                    codeBuilder.Append(' ' + Options.Settings.PostProcess(CodeComment.OpenInline + lineComment));
            }
            catch
            {
                InlineConditional.AppendErrorComment(codeBuilder);
            }
        }

        codeBuilder.Replace("DorbevoTempUnderscore", "underscore");
        codeBuilder.Replace("DorbevoTempFlag_", "");
        codeBuilder.Replace("DorbevoTempConditionalFlag_", "");
        codeBuilder.Replace(IfOperatorSpecialMacroVariableName, Keyword.If);

        string commentedCode = codeBuilder.ToString();

        if (!SpecialIfOperatorsContext.IsFullConversion && !StringHelper.EndsWith(commentedCode, "\r\n"))
            commentedCode += "\r\n";

        string usingStatementsToPrepend = "";
        foreach (string usingName in namespaceContext.Names)
        {
            string usingCode = "Imports " + usingName;
            if (DecimalParser.FindClean(commentedCode, usingCode + "\r\n", 0, true) == -1)
                usingStatementsToPrepend += usingCode + "\r\n";
        }
        if (usingStatementsToPrepend.Length > 0)
        {
            if (DecimalParser.Peek(commentedCode, 0, "Imports ", true, true))
                commentedCode = usingStatementsToPrepend + commentedCode.TrimStart(new[] { '\r', '\n' });
            else
                commentedCode = usingStatementsToPrepend + "\r\n" + commentedCode.TrimStart(new[] { '\r', '\n' });
        }

        if (dorbevoTranslationCommentStartBlock.Length > 0 && Options.General.CustomTagString.Length > 0)
            commentedCode = Options.General.CustomTagString + commentedCode;

        TrailingDirectiveCommentParser.RemoveDirectiveSpace(ref commentedCode);

        if (SpecialIfOperatorsContext.IsFullConversion)
        {
            string optionCode = "";
            if (OptionProcessor.ProcessIntegerSlashIntegerIssue)
                optionCode += "Option Infer On\r\n";
            if (OptionProcessor.ProcessIntegerSlashIntegerIssueOverride)
            {
                InlineConditional.AddComment(ref optionCode, MessageType.OptionStrictOffForDynamicTyping);
                optionCode += "\r\nOption Strict Off\r\n";
            }

            if (optionCode.Length > 0)
                commentedCode = optionCode + "\r\n" + commentedCode;
        }

        SpecialIfOperatorsContext.CSCode = "";

        if (convertVariableDebug)
            GlobalContext.EndVariableDebugComment(dorbevoTranslationCommentStartBlock, System.Environment.TickCount - startTime, "FP");

        if (SpecialIfOperatorsContext.IsDemo && !SpecialIfOperatorsContext.IsFullConversion)
            return AppCore.DemoPrefix + commentedCode;
        else
            return commentedCode;
    }

    private static void ProcessArrayCreation(ref string code)
    {
        int newIndex = -1;
        while ((newIndex = DecimalParser.Find(code, "New ", newIndex + 1, true)) > -1)
        {
            if (AppCore.IsCancelled)
                return;

            string newArg = code.Substring(newIndex + "New".Length + 1);
            string trimmedName = VariableParser.ParseName(newArg, 0);
            bool isAssignment = DecimalParser.ReverseLocate(code, newIndex - 1) == '=';
            int newTypeEndIndex;
            if (StringHelper.StartsWith(StringHelper.TrimTerminators(newArg), trimmedName + "(Of"))
            {
                int openOfParenIndex = StringHelper.Find(newArg, "(Of ");
                int closeOfParenIndex = ScopeParser.FindEndExclusive(newArg, openOfParenIndex);

                if (closeOfParenIndex > -1)
                    newTypeEndIndex = closeOfParenIndex + 1;
                else
                    newTypeEndIndex = trimmedName.Length;
            }
            else
                newTypeEndIndex = trimmedName.Length;

            if (DecimalParser.Peek(newArg, newTypeEndIndex, '[', true))
            {
                bool hasInitializedArrayBrackets = false;
                bool hasEmptyArrayBrackets = false;
                int argParenIndex = code.IndexOf('[', newIndex);
                string args = ScopeParser.GetContents(code, argParenIndex);
                string arrayLengths = "";
                if (string.IsNullOrWhiteSpace(args))
                {
                    if (isAssignment)
                        hasEmptyArrayBrackets = true;
                }
                else
                {
                    int newNewCloseBracketParenIndex = ScopeParser.FindEnd(code, argParenIndex);

                    if (newNewCloseBracketParenIndex + 1 == code.Length)
                    {
                        code = code + "{}";
                        if (isAssignment)
                            hasInitializedArrayBrackets = true;
                    }
                    else if (DecimalParser.Locate(code, newNewCloseBracketParenIndex + 1) == '{')
                    {
                        if (isAssignment)
                            hasEmptyArrayBrackets = true;
                    }
                    else
                        code = code.Insert(newNewCloseBracketParenIndex + 1, "{}");

                    System.Collections.Generic.List<string> arrayArgs = DecimalParser.Split(args, ',', false);
                    for (int argIndex = 0; argIndex < arrayArgs.Count; ++argIndex)
                    {
                        string arrayArg = arrayArgs[argIndex].Trim();
                        TypeCode type;
                        bool success = ValueParser.TryParseByTypeCode(arrayArg, out type);
                        string arrayLength;
                        if (success && type == TypeCode.Int)
                        {
                            int x = ValueParser.ParseInt(arrayArg) - 1;
                            if (x == -1)
                                arrayLength = "";
                            else
                                arrayLength = x.ToString();
                        }
                        else if (success && type == TypeCode.Long)
                        {
                            long x = ValueParser.ParseLong(arrayArg) - 1L;
                            if (x == -1L)
                                arrayLength = "";
                            else
                                arrayLength = x.ToString();
                        }
                        else if (arrayArg.Length > 0)
                            arrayLength = ValueParser.PeekObject(arrayArg);
                        else
                            arrayLength = "";

                        if (argIndex == 0)
                            arrayLengths = arrayLength;
                        else
                            arrayLengths = arrayLengths + ", " + arrayLength;
                    }
                    if (arrayLengths.Length > 0)
                        code = StringHelper.ReplaceNext(code, argParenIndex + 1, args.Length, arrayLengths);
                    else
                        code = code.Remove(argParenIndex + 1, args.Length);
                }

                if ((hasInitializedArrayBrackets || hasEmptyArrayBrackets) && Options.Settings.NewInitializerPattern && DecimalParser.Find(code, Keyword.Sub, 0, true) == -1)
                {
                    string trimmedNewName = VariableParser.ParseName(code, 0);
                    if (trimmedNewName == Keyword.Dim || trimmedNewName == Keyword.Private || ArrayParser.HasFunctionName(code))
                    {
                        int equalIndex = code.LastIndexOf('=', newIndex);
                        if (DecimalParser.Find(code.Substring(0, equalIndex), Keyword.As + " " + trimmedName, 0, true) > -1)
                        {
                            if (hasEmptyArrayBrackets)
                            {
                                int openCurlyIndex = DecimalParser.FindClean(code, '{', equalIndex);
                                if (openCurlyIndex > -1)
                                    code = code.Remove(equalIndex + 1, openCurlyIndex - equalIndex - 1).Insert(equalIndex + 1, " ");
                            }
                            else if (hasInitializedArrayBrackets && !Options.Settings.NewInitializerPatternOnlyWithEmptyLength)
                            {
                                int originalOpenBracketIndex = code.IndexOf('[');
                                if (originalOpenBracketIndex > -1 && originalOpenBracketIndex < newIndex)
                                {
                                    code = code.Substring(0, equalIndex).TrimEnd();
                                    int newOriginalCloseBracketIndex = ScopeParser.FindEndExclusive(code, originalOpenBracketIndex);

                                    if (arrayLengths.Length == 0)
                                        arrayLengths = "-1";

                                    code = StringHelper.ReplaceNext(code, originalOpenBracketIndex + 1, newOriginalCloseBracketIndex - originalOpenBracketIndex - 1, arrayLengths);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    private static void ProcessStringMethodConcatenation(ref string code)
    {
        if (code.IndexOf('+') > -1 && code.Contains("()"))
        {
            foreach (string name in KnownStringMembers.StringMethods)
            {
                code = DecimalParser.ReplaceMaybeNotFound(code, name + "() + ", name + "() & ", true, true);
                code = DecimalParser.ReplaceMaybeNotFound(code, name + " () + ", name + "() & ", true, true);
                code = DecimalParser.ReplaceMaybeNotFound(code, name + "()+ ", name + "() & ", true, true);
                code = DecimalParser.ReplaceMaybeNotFound(code, name + " ()+ ", name + "() & ", true, true);
                code = DecimalParser.ReplaceMaybeNotFound(code, name + "()+", name + "() & ", true, true);
                code = DecimalParser.ReplaceMaybeNotFound(code, name + " ()+", name + "() & ", true, true);
            }
        }
    }

    private static void ProcessStringAdditionFollowedByLiteral(ref string code)
    {
        if (code.IndexOf('+') == -1)
            return;

        foreach (string entity in KnownStringMembers.StringProperties)
        {
            code = DecimalParser.ReplaceMaybeNotFound(code, entity + " + ", entity + " & ", true, true);
            code = DecimalParser.ReplaceMaybeNotFound(code, entity + "+ ", entity + " & ", true, true);
            code = DecimalParser.ReplaceMaybeNotFound(code, entity + "+", entity + " & ", true, true);
            code = DecimalParser.ReplaceMaybeNotFound(code, " + " + entity, " & " + entity, true, true);
            code = DecimalParser.ReplaceMaybeNotFound(code, " +" + entity, " & " + entity, true, true);
            code = DecimalParser.ReplaceMaybeNotFound(code, "+" + entity, " & " + entity, true, true);
        }

        foreach (string controlConstant in s_ControlCharConstants)
        {
            code = DecimalParser.ReplaceMaybeNotFound(code, controlConstant + " + ", controlConstant + " & ", true, true);
            code = DecimalParser.ReplaceMaybeNotFound(code, controlConstant + "+ ", controlConstant + " & ", true, true);
            code = DecimalParser.ReplaceMaybeNotFound(code, controlConstant + "+", controlConstant + " & ", true, true);
            code = DecimalParser.ReplaceMaybeNotFound(code, " + " + controlConstant, " & " + controlConstant, true, true);
            code = DecimalParser.ReplaceMaybeNotFound(code, " +" + controlConstant, " & " + controlConstant, true, true);
            code = DecimalParser.ReplaceMaybeNotFound(code, "+" + controlConstant, " & " + controlConstant, true, true);
        }

        const string Environment_NewLine_Constant = "Environment.NewLine";
        if (code.Contains(Environment_NewLine_Constant))
        {
            code = DecimalParser.ReplaceMaybeNotFound(code, "Environment.NewLine + ", "Environment.NewLine & ", true, true);
            code = DecimalParser.ReplaceMaybeNotFound(code, "Environment.NewLine+ ", "Environment.NewLine & ", true, true);
            code = DecimalParser.ReplaceMaybeNotFound(code, "Environment.NewLine+", "Environment.NewLine & ", true, true);
            code = DecimalParser.ReplaceMaybeNotFound(code, " + Environment.NewLine", " & Environment.NewLine", true, true);
            code = DecimalParser.ReplaceMaybeNotFound(code, " +Environment.NewLine", " & Environment.NewLine", true, true);
            code = DecimalParser.ReplaceMaybeNotFound(code, "+Environment.NewLine", " & Environment.NewLine", true, true);
            code = DecimalParser.ReplaceMaybeNotFound(code, " + System.Environment.NewLine", " & System.Environment.NewLine", true, true);
            code = DecimalParser.ReplaceMaybeNotFound(code, " +System.Environment.NewLine", " & System.Environment.NewLine", true, true);
            code = DecimalParser.ReplaceMaybeNotFound(code, "+System.Environment.NewLine", " & System.Environment.NewLine", true, true);
        }

        code = DecimalParser.ReplaceMaybeNotFound(code, " += \"", " &= \"", false, true);
        code = DecimalParser.ReplaceMaybeNotFound(code, "+= \"", " &= \"", false, true);
        code = DecimalParser.ReplaceMaybeNotFound(code, " +=\"", " &= \"", false, true);
        code = DecimalParser.ReplaceMaybeNotFound(code, "+=\"", " &= \"", false, true);

        int codeIndex = -1;
        while ((codeIndex = DecimalParser.FindClean(code, "+ (\"", codeIndex + 1, true)) > -1)
        {
            if (AppCore.IsCancelled)
                return;

            int openParensIndex = code.IndexOf('(', codeIndex);
            int closeParensIndex = ScopeParser.FindEndExclusive(code, openParensIndex);
            if (closeParensIndex > -1)
            {
                if (closeParensIndex + 1 >= code.Length || DecimalParser.Locate(code, closeParensIndex + 1) != '.')
                {
                    code = StringHelper.ReplaceCharAt(code, codeIndex, '&');
                    if (code[codeIndex - 1] != ' ')
                    {
                        code = code.Insert(codeIndex, " ");
                        ++codeIndex;
                    }
                }
            }

            codeIndex = DecimalParser.ParseStringLiteralIfExists(code, codeIndex + 2);
            if (codeIndex == -1)
                break;
        }

        int parensIndex = -1;
        while ((parensIndex = DecimalParser.FindClean(code, "+ \"", parensIndex + 1, true)) > -1)
        {
            if (AppCore.IsCancelled)
                return;

            code = StringHelper.ReplaceCharAt(code, parensIndex, '&');
            if (code[parensIndex - 1] != ' ')
            {
                code = code.Insert(parensIndex, " ");
                ++parensIndex;
            }

            parensIndex = DecimalParser.ParseStringLiteralIfExists(code, parensIndex + 2);
            if (parensIndex == -1)
                break;
        }

        parensIndex = -1;
        while ((parensIndex = DecimalParser.FindClean(code, "+\"", parensIndex + 1, true)) > -1)
        {
            if (AppCore.IsCancelled)
                return;

            code = StringHelper.ReplaceCharAt(code, parensIndex, "& ");
            if (code[parensIndex - 1] != ' ')
            {
                code = code.Insert(parensIndex, " ");
                ++parensIndex;
            }

            parensIndex = DecimalParser.ParseStringLiteralIfExists(code, parensIndex + 2);
            if (parensIndex == -1)
                break;
        }

        int codeIndex2 = -1;
        while ((codeIndex2 = StringHelper.Find(code, "\" + ", codeIndex2 + 1)) > -1)
        {
            int plusIndex = code.IndexOf('+', codeIndex2 + 1);
            if (!DecimalParser.IsCommentOrString(code, plusIndex))
                code = StringHelper.ReplaceCharAt(code, plusIndex, '&');
        }

        codeIndex2 = -1;
        while ((codeIndex2 = StringHelper.Find(code, "\"c + ", codeIndex2 + 1)) > -1)
        {
            int plusIndex = code.IndexOf('+', codeIndex2 + 1);
            if (!DecimalParser.IsCommentOrString(code, plusIndex))
                code = StringHelper.ReplaceCharAt(code, plusIndex, '&');
        }

        codeIndex2 = -1;
        while ((codeIndex2 = StringHelper.Find(code, "\"+ ", codeIndex2 + 1)) > -1)
        {
            if (!DecimalParser.IsCommentOrString(code, codeIndex2 + 1))
                code = StringHelper.ReplaceNext(code, codeIndex2 + 1, 2, " & ");
        }

        codeIndex2 = -1;
        while ((codeIndex2 = StringHelper.Find(code, "\" +", codeIndex2 + 1)) > -1)
        {
            if (!DecimalParser.IsCommentOrString(code, codeIndex2 + 2))
                code = StringHelper.ReplaceNext(code, codeIndex2 + 1, 2, " & ");
        }

        codeIndex2 = -1;
        while ((codeIndex2 = StringHelper.Find(code, "\"+", codeIndex2 + 1)) > -1)
        {
            if (!DecimalParser.IsCommentOrString(code, codeIndex2 + 1))
                code = StringHelper.ReplaceCharAt(code, codeIndex2 + 1, " & ");
        }
    }

    private static void ProcessCharacterIndexing(ref string code)
    {
        int variableIndex = -1;
        while ((variableIndex = StringHelper.Find(code, "\"(", variableIndex + 1)) > -1)
        {
            if (!DecimalParser.IsCommentOrString(code, variableIndex + 1))
                code = code.Insert(variableIndex + 1, ".Chars");
        }
    }

    private static void ProcessNullable(ref string code)
    {
        if (code.IndexOf('(') == -1)
            return;

        int variableIndex = -1;
        while ((variableIndex = DecimalParser.FindClean(code, "Nullable(Of ", variableIndex + 1, false)) > -1)
        {
            if (AppCore.IsCancelled)
                return;

            int openParenIndex = code.IndexOf('(', variableIndex);
            int closeParenIndex = ScopeParser.FindEndExclusive(code, openParenIndex);
            if (closeParenIndex > -1)
            {
                string nullableVariable = ScopeParser.GetBetweenExclusive(code, openParenIndex, closeParenIndex).Substring("Of ".Length);
                if (nullableVariable.Length > 0)
                {
                    int asIndex;
                    if (VariableParser.ReverseParse(code, variableIndex - 1) == Keyword.As)
                        asIndex = DecimalParser.FindLast(code, Keyword.As, variableIndex, true);
                    else
                        asIndex = -1;
                    bool isMemberSignature = DecimalParser.Find(code, Keyword.Function, 0, true) > -1 || DecimalParser.Find(code, Keyword.Sub, 0, true) > -1 || DecimalParser.Find(code, CSharpKeyword.Operator, 0, true) > -1 || DecimalParser.Find(code, "delegate", 0, true) > -1;

                    if (asIndex == -1 || Options.Settings.NullableConversion || isMemberSignature && !ScopeParser.InsideOfParentheses(code, asIndex, BracketKind.Round))
                        code = StringHelper.ReplaceNext(code, variableIndex, 1 + closeParenIndex - variableIndex, nullableVariable + "?");
                    else if (DecimalParser.Locate(code, closeParenIndex + 1) == '(')
                        code = StringHelper.ReplaceNext(code, variableIndex, 1 + closeParenIndex - variableIndex, nullableVariable + "?");
                    else
                    {
                        code = StringHelper.ReplaceNext(code, variableIndex, 1 + closeParenIndex - variableIndex, nullableVariable);

                        if (DecimalParser.ReverseLocate(code, asIndex - 1) == ')')
                        {
                            int parenpart = code.LastIndexOf(')', asIndex);
                            int openParenIndex2 = ScopeParser.FindStart(code, parenpart);

                            if (openParenIndex2 > -1)
                                code = code.Insert(openParenIndex2, "?");
                        }
                        else
                            code = code.Insert(asIndex - 1, "?");
                    }
                }
            }
        }
    }

    private static void ProcessModulusOperatorOverload(ref string code)
    {
        if (code.IndexOf('%') == -1)
            return;

        if (DecimalParser.FindClean(code, "operator", 0, false) == -1)
        {
            int index = DecimalParser.FindClean(code, "%=", 0, true);
            if (index > -1 && DecimalParser.ReverseLocate(code, index - 1) != '<')
            {
                string left = code.Substring(0, index).Trim();
                string right = code.Substring(index + 2).Trim();
                code = DecimalParser.GetStartWhitespace(code) + left + " = " + left + " Mod " + right;
            }
        }
        code = DecimalParser.ReplaceMaybeNotFound(code, " % ", " Mod ", true, true);
        code = DecimalParser.ReplaceMaybeNotFound(code, " %", " Mod ", true, true);
        code = DecimalParser.ReplaceMaybeNotFound(code, "% ", " Mod ", true, true);
        code = DecimalParser.ReplaceMaybeNotFound(code, "%", " Mod ", true, true);
    }

    private static void ProcessConvertIntrinsicTypeMethodCall(ref string code)
    {
        if (code.IndexOf('.') == -1)
            return;

        if (StringHelper.Find(code, "Convert.To") == -1)
            return;

        MethodCallReplacer.ReplaceMethodName(ref code, "System.Convert.ToBoolean", "CBool", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Convert.ToBoolean", "CBool", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.Convert.ToByte", "CByte", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Convert.ToByte", "CByte", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.Convert.ToChar", "CChar", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Convert.ToChar", "CChar", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.Convert.ToDateTime", "CDate", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Convert.ToDateTime", "CDate", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.Convert.ToDecimal", "CDec", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Convert.ToDecimal", "CDec", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.Convert.ToDouble", "CDbl", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Convert.ToDouble", "CDbl", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.Convert.ToInt16", "CShort", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Convert.ToInt16", "CShort", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.Convert.ToInt32", "CInt", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Convert.ToInt32", "CInt", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.Convert.ToInt64", "CLng", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Convert.ToInt64", "CLng", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.Convert.ToSingle", "CSng", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Convert.ToSingle", "CSng", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.Convert.ToString", "CStr", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Convert.ToString", "CStr", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.Convert.ToSByte", "CSByte", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Convert.ToSByte", "CSByte", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.Convert.ToUInt16", "CUShort", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Convert.ToUInt16", "CUShort", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.Convert.ToUInt32", "CUInt", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Convert.ToUInt32", "CUInt", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.Convert.ToUInt64", "CULng", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Convert.ToUInt64", "CULng", 1);
    }

    private static void ProcessAsNew(ref string code)
    {
        if (Options.Settings.UseAsNew)
        {
            int newIndex = -1;
            while ((newIndex = DecimalParser.FindClean(code, "= New", newIndex + 1, true)) > -1)
            {
                if (AppCore.IsCancelled)
                    return;

                int typeStartIndex = newIndex + "= ".Length + "New".Length;
                string typeName = VariableParser.ParseName(code, typeStartIndex);
                if (typeName.Length > 0)
                {
                    string fullTypeName;
                    int typeEndIndex;
                    int typeNameIndex = StringHelper.Find(code, typeName, typeStartIndex);
                    int typeNameEndIndex = typeNameIndex + typeName.Length;
                    if (DecimalParser.Locate(code, typeNameEndIndex) == '(')
                    {
                        int openParenIndex = code.IndexOf('(', typeNameEndIndex);
                        if (DecimalParser.Peek(code, openParenIndex, "(Of ", false, true))
                        {
                            int closeParenIndex = ScopeParser.FindEndExclusive(code, openParenIndex);
                            if (closeParenIndex > -1)
                            {
                                char nextChar = DecimalParser.Locate(code, closeParenIndex + 1);
                                if (nextChar == '(')
                                {
                                    openParenIndex = code.IndexOf('(', closeParenIndex + 1);
                                    fullTypeName = code.Substring(typeNameIndex, openParenIndex - typeNameIndex).TrimEnd();
                                    typeEndIndex = openParenIndex;
                                }
                                else if (nextChar == '.')
                                {
                                    int dotIndex = code.IndexOf('.', closeParenIndex + 1);
                                    string memberName = DorbevoTranslationCommentParser.ParseExpression(code, dotIndex, ExpressionBoundary.UnaryOps);
                                    if (StringHelper.EndsWith(memberName, "()"))
                                        memberName = memberName.Substring(0, memberName.Length - "()".Length);
                                    int memberEndIndex = dotIndex + memberName.Length + 1;
                                    fullTypeName = code.Substring(typeNameIndex, memberEndIndex - typeNameIndex);
                                    typeEndIndex = memberEndIndex;
                                }
                                else
                                {
                                    fullTypeName = code.Substring(typeNameIndex, 1 + closeParenIndex - typeNameIndex);
                                    typeEndIndex = closeParenIndex + 1;
                                }
                            }
                            else
                                return;
                        }
                        else
                        {
                            fullTypeName = code.Substring(typeNameIndex, openParenIndex - typeNameIndex).TrimEnd();
                            typeEndIndex = openParenIndex;
                        }
                    }
                    else
                    {
                        fullTypeName = typeName;
                        typeEndIndex = typeNameEndIndex;
                    }

                    if (!Options.Settings.NewInitializerPattern && typeEndIndex < code.Length && DecimalParser.Locate(code, typeEndIndex) == '(')
                    {
                        int argsOpenIndex = code.IndexOf('(', typeEndIndex);
                        int argsCloseIndex = ScopeParser.FindEndExclusive(code, argsOpenIndex);
                        if (argsCloseIndex > -1 && argsCloseIndex + 1 < code.Length && DecimalParser.Locate(code, argsCloseIndex + 1) == '{')
                            return;
                    }

                    if (typeEndIndex == code.Length || DecimalParser.Locate(code, typeEndIndex) != '{')
                    {
                        if (DecimalParser.ReversePeek(code, newIndex - 1, " " + Keyword.As + " " + fullTypeName, true, true) && !DecimalParser.ReversePeek(code, newIndex - 1, "? " + Keyword.As + " " + fullTypeName, true, true))
                        {
                            int depth = ScopeParser.GetDepth(code, newIndex);
                            int asIndex = newIndex;
                            while ((asIndex = DecimalParser.FindLast(code, Keyword.As, asIndex - 1, true)) > -1)
                            {
                                if (AppCore.IsCancelled)
                                    return;

                                if (ScopeParser.GetDepth(code, asIndex) == depth)
                                    break;
                            }
                            code = StringHelper.ReplaceNext(code, asIndex, typeEndIndex - asIndex, Keyword.As + " New " + fullTypeName);
                        }
                    }
                }
            }
        }
    }

    private static void ProcessParseMethodCall(ref string code)
    {
        if (code.IndexOf('.') == -1)
            return;

        MethodCallReplacer.ReplaceMethodName(ref code, "System.Boolean.Parse", "CBool", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Boolean.Parse", "CBool", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.Byte.Parse", "CByte", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Byte.Parse", "CByte", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.Char.Parse", "CChar", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Char.Parse", "CChar", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.DateTime.Parse", "CDate", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "DateTime.Parse", "CDate", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Date.Parse", "CDate", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.Decimal.Parse", "CDec", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Decimal.Parse", "CDec", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.Double.Parse", "CDbl", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Double.Parse", "CDbl", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.Int16.Parse", "CShort", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Int16.Parse", "CShort", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Short.Parse", "CShort", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.Int32.Parse", "CInt", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Int32.Parse", "CInt", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Integer.Parse", "CInt", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.Int64.Parse", "CLng", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Int64.Parse", "CLng", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Long.Parse", "CLng", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.Single.Parse", "CSng", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "Single.Parse", "CSng", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.SByte.Parse", "CSByte", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "SByte.Parse", "CSByte", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.UInt16.Parse", "CUShort", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "UInt16.Parse", "CUShort", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "UShort.Parse", "CUShort", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.UInt32.Parse", "CUInt", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "UInt32.Parse", "CUInt", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "UInteger.Parse", "CUInt", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "System.UInt64.Parse", "CULng", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "UInt64.Parse", "CULng", 1);
        MethodCallReplacer.ReplaceMethodName(ref code, "ULong.Parse", "CULng", 1);
    }

    private static void ProcessVerbatimStrings(ref string code, bool isCommentLine)
    {
        int openTagIndex = -1;
        while ((openTagIndex = StringHelper.Find(code, "\"DorbevoTempVerbatimOpenTag", openTagIndex + 1)) > -1)
        {
            if (AppCore.IsCancelled)
                return;

            int closeTagIndex = StringHelper.Find(code, "DorbevoTempVerbatimCloseTag", openTagIndex + "DorbevoTempVerbatimOpenTag".Length);
            if (closeTagIndex == -1)
                break;

            int contentStartIndex = openTagIndex + "\"".Length + "DorbevoTempVerbatimOpenTag".Length;
            string content = code.Substring(contentStartIndex, closeTagIndex - contentStartIndex);
            content = content.Replace("DorbevoTempVerbatimDoubleQuote", "\"\"");
            if (isCommentLine)
                content = content.Replace("DorbevoTempVerbatimStringLiteralLineJoin", "\r\n" + CodeComment.OpenInline);
            else
                content = content.Replace("DorbevoTempVerbatimStringLiteralLineJoin", "\r\n");

            int closeQuoteIndex = StringHelper.Find(code, "\"", closeTagIndex);
            if (closeQuoteIndex == -1)
                break;

            code = StringHelper.ReplaceNext(code, openTagIndex, 1 + closeQuoteIndex - openTagIndex, "\"" + content + "\"");
        }
    }

    private static void RemoveEmptyNewParentheses(ref string code)
    {
        if (code.IndexOf('(') == -1)
            return;

        int newIndex = -1;
        while ((newIndex = DecimalParser.Find(code, Keyword.New, newIndex + 1, true)) > -1)
        {
            if (AppCore.IsCancelled)
                return;

            if (DecimalParser.ReversePeek(code, newIndex - 1, Keyword.Of, true, true))
                return;

            int typeStartIndex = newIndex + Keyword.New.Length;
            string typeName = VariableParser.ParseName(code, typeStartIndex);
            int typeNameEndIndex = StringHelper.Find(code, typeName, typeStartIndex) + typeName.Length;
            if (DecimalParser.Locate(code, typeNameEndIndex) == '(')
            {
                int argsOpenIndex = -1;
                int openParenIndex = code.IndexOf('(', typeNameEndIndex);
                if (DecimalParser.Peek(code, openParenIndex, "(Of ", false, true))
                {
                    int closeParenIndex = ScopeParser.FindEndExclusive(code, openParenIndex);
                    if (closeParenIndex == -1)
                        continue;

                    if (DecimalParser.Locate(code, closeParenIndex + 1) == '(')
                        argsOpenIndex = code.IndexOf('(', closeParenIndex + 1);
                }
                else
                    argsOpenIndex = openParenIndex;

                if (argsOpenIndex > -1 && DecimalParser.Locate(code, argsOpenIndex + 1) == ')')
                {
                    int argsCloseIndex = code.IndexOf(')', argsOpenIndex + 1);
                    if (argsCloseIndex + 1 == code.Length || DecimalParser.Locate(code, argsCloseIndex + 1) != '{')
                        code = code.Remove(argsOpenIndex, 1 + argsCloseIndex - argsOpenIndex);
                }
            }
        }
    }

    private static void ProcessSingleLineIf(string code, System.Collections.Generic.List<string> lines, int lineIndex, ref int mergeLineIndex, ref string lineComment, out string mergedLineComment)
    {
        mergedLineComment = "";
        if (DecimalParser.Peek(code, 0, "If ", true, true) && StringHelper.EndsWith(code, " Then"))
        {
            int bodyLineIndex = DorbevoTranslationCommentParser.FindNextCodeLine(lines, lineIndex + 1);
            if (bodyLineIndex > -1)
            {
                string bodyLine = lines[bodyLineIndex].Trim();
                if (bodyLine != "Else" && !StringHelper.StartsWith(bodyLine, "ElseIf") && !StringHelper.StartsWith(bodyLine, "End If"))
                {
                    int endIfLineIndex = DorbevoTranslationCommentParser.FindNextCodeLine(lines, bodyLineIndex + 1);
                    if (endIfLineIndex > -1 && lines[endIfLineIndex].Trim() == "End If")
                    {
                        mergeLineIndex = bodyLineIndex;
                        for (int index = lineIndex + 1; index <= endIfLineIndex; ++index)
                        {
                            if (index != bodyLineIndex)
                                lines[index] = "ignore";
                        }
                        mergedLineComment = lineComment;
                        lineComment = "";
                    }
                }
            }
        }
    }
}
