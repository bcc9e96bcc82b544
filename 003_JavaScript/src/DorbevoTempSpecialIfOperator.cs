public static class DorbevoTempSpecialIfOperator
{
    /// <summary>
    /// Name of a placeholder call. The line loop rewrites three-argument calls of this name into a
    /// null-conditional form, and any occurrence still left in the final text is replaced with
    /// VBKeywords.If.
    /// </summary>
    internal const string IfOperatorSpecialMacroVariableName = "DorbevoTempSpecialIfOperator";

    /// <summary>
    /// Ten ControlChars names treated as string operands, so a '+' directly before or after one of
    /// them becomes '&amp;' in ProcessStringAdditionFollowedByLiteral.
    /// </summary>
    private static System.Collections.Generic.IReadOnlyList<string> s_ControlCharConstants { get; } = new System.Collections.Generic.List<string>() {"ControlChars.CrLf", "ControlChars.Lf", "ControlChars.Back", "ControlChars.Tab", "ControlChars.Cr", "ControlChars.VerticalTab", "ControlChars.FormFeed", "ControlChars.NullChar", "ControlChars.NewLine", "ControlChars.Quote"};

    /// <summary>
    /// Returns "" as soon as cancellation is seen. isSubconversion only turns off the demo line
    /// counting. dorbevoTranslationCommentStartBlock serves as the label for tracing and timing,
    /// and when it is non-empty it also allows the custom tag prefix.
    /// </summary>
    public static string Convert(string inputCode, string dorbevoTranslationCommentStartBlock, bool isSubconversion = false)
    {
        // Start tick for the elapsed time recorded at the end, which happens only when tracing is
        // enabled.
        int startTime = System.Environment.TickCount;
        System.Text.StringBuilder codeBuilder = new System.Text.StringBuilder(inputCode.Length);
        // Collects namespaces while qualifiers are stripped from each line. After the loop, each
        // collected namespace without an existing "Imports X" line gets one prepended.
        ImportsOptimizer namespaceContext = new ImportsOptimizer();
        // Holds the names of the Class or Structure blocks currently open. The top name keys the
        // event lookup. A name is popped on an exact End Class or End Structure line.
        System.Collections.Generic.Stack<string> namespaceStack = new System.Collections.Generic.Stack<string>();
        // The list is shared with the helpers, which receive it together with lineIndex. Lines
        // inserted after the current index are converted later in this same loop.
        System.Collections.Generic.List<string> lines = CodeText.SplitLines(inputCode);
        // -1 means no merge is pending. Otherwise this is the index of an If body line whose text
        // is joined onto the previous output line with a space instead of a line break.
        int multilineTranslationCommentEndIndex = -1;
        // Trailing comment of an If line that was folded into single-line form. It is written
        // after the merged body and then cleared.
        string codeComment = "";
        // Counts converted code lines in demo mode. Each increment is passed to CancelOrDebugExit,
        // which can end the loop early.
        int patternRuleMatchCount = 0;
        bool convertVariableDebug = GlobalContext.IsEnabled;
        // LeavesOutOrCopies may drop a line or copy it into codeBuilder itself; in either case the
        // rest of the pass is skipped for that line.
        PreprocessorContext regionTokens = new PreprocessorContext();

        // Starts at -1 and is incremented at the top of the loop, so every continue still moves to
        // the next line.
        int lineIndex = -1;
        while (lineIndex < lines.Count - 1)
        {
            if (AppCore.CancelRequested)
                return "";

            ++lineIndex;
            // This separate copy is passed by ref to the translation comment parser, which can
            // change it without moving the loop index.
            int originalLineIndex = lineIndex;
            string code = lines[lineIndex];
            // Lines blanked by ProcessSingleLineIf produce no output at all, not even a line
            // break.
            if (code == "ignore")
                continue;
            if (regionTokens.LeavesOutOrCopies(ref code, codeBuilder))
                continue;

            if (convertVariableDebug)
                GlobalContext.TraceLine(code, "FinalPass.Execute", dorbevoTranslationCommentStartBlock, false);

            // Notes are reset for each line. Whatever this line adds is flushed into the builder
            // just before the line's own text.
            ConversionNotes.Clear();

            string lineComment = "";
            try
            {
                // Ends up true only for lines that begin with the comment token. It then selects
                // the comment-line behaviour for verbatim strings, spacing and comment parsing,
                // and while it is false the line is passed to the unconverted-code annotation.
                bool handled = false;
                // Blank lines and lines starting with '#' skip every rewrite below but still go
                // through whitespace cleanup and output.
                if (!string.IsNullOrWhiteSpace(code) && !CodeText.StartsWithAtIndex(code, 0, '#', true))
                {
                    if (CodeText.StartsWithAtIndex(code, 0, Comments.VBCommentToken, true, true))
                        handled = true;
                    else
                    {
                        // Keeps the raw line before any rewrite. It is reset to "" once the whole
                        // conversion finishes.
                        ConversionState.VBCode = code;
                        int codeLength = code.Length;
                        int startIndex, endIndex;
                        // Scans from right to left. codeLength is reused as the position of the
                        // latest match, and the next search starts one character before it, so
                        // rewriting a later call never shifts the positions of earlier calls still
                        // to be visited. Example: "DorbevoTempSpecialIfOperator(x Is Nothing,
                        // Nothing, x.Name)" has the object "x" and the third argument "x.Name", so
                        // the remainder is ".Name" and the whole call becomes "x?.Name".
                        while (codeLength > 0 && (codeLength = CodeText.LastIndexOfWordOutsideLiterals(code, "DorbevoTempSpecialIfOperator(", codeLength - 1, true)) > -1)
                        {
                            if (AppCore.CancelRequested)
                                return "";

                            // startIndex is the '(' that ends the matched name. endIndex is its
                            // matching ')', or -1 when unbalanced, in which case the call is left
                            // unchanged.
                            startIndex = code.IndexOf('(', codeLength);
                            endIndex = Brackets.FindClosingBracket(code, startIndex);
                            if (endIndex > -1)
                            {
                                // Splitting only at top-level commas keeps commas inside nested
                                // calls or literals within their argument. Only calls with exactly
                                // three arguments are rewritten, and the second argument is never
                                // examined.
                                System.Collections.Generic.List<string> argsList = CodeText.SplitAtTopLevel(Brackets.GetContents(code, startIndex, endIndex), ',', false);
                                if (argsList.Count == 3)
                                {
                                    string arg1 = argsList[0].Trim();
                                    // Only a first argument that ends in an Is Nothing test
                                    // qualifies; the text before it is taken as the object
                                    // expression.
                                    if (StringUtils.EndsWithOrdinal(arg1, " Is Nothing"))
                                    {
                                        string arg1ObjectName = arg1.Substring(0, arg1.Length - " Is Nothing".Length);
                                        string arg3 = argsList[2].Trim();
                                        // A plain text prefix test: the third argument must begin
                                        // with exactly the object text.
                                        if (StringUtils.StartsWithOrdinal(arg3, arg1ObjectName))
                                        {
                                            string parsedArg3Remainder = arg3.Substring(arg1ObjectName.Length);
                                            // An object wrapped in one outer pair of parentheses
                                            // loses them, so "(a) Is Nothing" with "(a).B" gives
                                            // "a?.B". The closing-bracket check rejects text like
                                            // "(a)+(b)", whose first '(' closes before the last
                                            // character.
                                            if (arg1ObjectName.StartsWith('(') && Brackets.FindClosingBracket(arg1ObjectName, 0) == arg1ObjectName.Length - 1)
                                                arg1ObjectName = arg1ObjectName.Substring(1, arg1ObjectName.Length - 2).Trim();
                                            string newOpCode = arg1ObjectName + '?' + parsedArg3Remainder;
                                            // Replaces everything from the start of the
                                            // placeholder name through its closing ')' (1 +
                                            // endIndex - codeLength characters) with the new
                                            // expression.
                                            code = StringUtils.ReplaceRange(code, codeLength, 1 + endIndex - codeLength, newOpCode);
                                        }
                                        else
                                        {
                                            // Covers a bare object in the test but a parenthesised
                                            // one in the third argument: "a Is Nothing" with
                                            // "(a).B" gives "(a)?.B".
                                            string newArg1ObjectName = '(' + arg1ObjectName + ')';
                                            if (StringUtils.StartsWithOrdinal(arg3, newArg1ObjectName))
                                            {
                                                string parsedArg3Remainder = arg3.Substring(newArg1ObjectName.Length);
                                                string newOpCode = newArg1ObjectName + '?' + parsedArg3Remainder;
                                                code = StringUtils.ReplaceRange(code, codeLength, 1 + endIndex - codeLength, newOpCode);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Demo counting applies only to top-level calls. When the limit is hit,
                        // the legacy log is appended and the loop stops, but the post-processing
                        // after the loop still runs.
                        if (!isSubconversion && ConversionState.IsDemo)
                        {
                            if (AppCore.CancelOrDebugExit(++patternRuleMatchCount))
                            {
                                AppCore.AddToLegacyLog(codeBuilder);
                                break;
                            }
                        }

                        // With the option on, the first "() As " outside literals and round
                        // brackets on a Property line is shortened, so "Property Name() As String"
                        // becomes "Property Name As String".
                        if (Options.CSharpConversionOptions.OmitParenthesesOnPropertyDeclarations && CodeText.IndexOfWordOutsideLiterals(code, "Property", 0, true) > -1)
                        {
                            string paramsWithAs = "() As ";
                            int paramsIndex = CodeText.IndexOfOutsideLiterals(code, paramsWithAs, 0, true);
                            if (paramsIndex > -1 && !Brackets.IsEnclosed(code, paramsIndex, BracketKind.Round))
                                code = StringUtils.ReplaceRange(code, paramsIndex, paramsWithAs.Length, " As ");
                        }

                        // The trailing comment is split off here so the rewrites below only touch
                        // code. It is re-attached after the line, or moved into codeComment when
                        // the line becomes a merged If.
                        Comments.SplitTrailingComment(ref code, out lineComment);
                        // Stores the line after the property rewrite, without its trailing
                        // comment.
                        ConversionState.VBLine = code;

                        namespaceContext.RemoveQualifiers(ref code);
                        AliasProcessor.ProcessAlias(ref code);
                        // These two helpers receive the list and the index, so they can change
                        // lines after the current one before those lines are visited.
                        QueryExpression.SplitQueryIntoLines(ref code, lines, lineIndex);
                        ObjectInitializerParser.ProcessMembers(ref code, lines, lineIndex);
                        // A line consumed by the translation comment parser emits nothing. If a
                        // merge targeted this line, the target moves one line forward so the join
                        // lands on the next emitted line.
                        if (DorbevoTranslationCommentParser.ProcessLine(code, lines, ref originalLineIndex, lineComment))
                        {
                            if (multilineTranslationCommentEndIndex == lineIndex)
                                ++multilineTranslationCommentEndIndex;
                            continue;
                        }

                        // Must run before the square brackets are turned into parentheses, since
                        // it searches for '[' after New.
                        ProcessArrayCreation(ref code);

                        // Finds where the type name starts: the index of the first "Class " word
                        // plus the keyword length and one space, or the same for Structure when no
                        // Class word is present.
                        int typeNameStartIndex = -1;
                        if (CodeText.IndexOfWordOutsideLiterals(code, VBKeywords.Class + " ", 0, true) > -1)
                            typeNameStartIndex = CodeText.IndexOfWordOutsideLiterals(code, VBKeywords.Class + " ", 0, true) + VBKeywords.Class.Length + 1;
                        else if (CodeText.IndexOfWordOutsideLiterals(code, VBKeywords.Structure + " ", 0, true) > -1)
                            typeNameStartIndex = CodeText.IndexOfWordOutsideLiterals(code, VBKeywords.Structure + " ", 0, true) + VBKeywords.Structure.Length + 1;

                        if (typeNameStartIndex > -1)
                        {
                            // Only a non-empty parsed name is pushed, so a Class line without a
                            // readable name leaves the stack unchanged.
                            string typeName = IdentifierHelper.ParseQualifiedNameAt(code, typeNameStartIndex);
                            if (typeName.Length > 0)
                                namespaceStack.Push(typeName);
                        }
                        else if (namespaceStack.Count > 0)
                        {
                            // The trimmed line must equal the end keyword exactly. This works
                            // because the trailing comment is already gone.
                            if (code.Trim() == VBKeywords.EndClass || code.Trim() == VBKeywords.EndStructure)
                                namespaceStack.Pop();
                            else
                            {
                                int eventIndex = CodeText.IndexOfWordOutsideLiterals(code, VBKeywords.Event, 0, true);
                                // Handles event declarations other than End Event and Custom
                                // events. Lines found for the event are inserted directly after
                                // this one and are converted next by this same loop.
                                if (eventIndex > -1 && code.Trim() != VBKeywords.EndEvent && CodeText.IndexOfWordOutsideLiterals(code, "Custom", 0, true) == -1)
                                {
                                    // The name is read starting one character past the keyword,
                                    // assuming a single space follows it.
                                    int eventNameStartIndex = eventIndex + "event".Length + 1;
                                    string eventName = IdentifierHelper.ParseQualifiedNameAt(code, eventNameStartIndex);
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

                        // Only capitalises a lowercase async that comes before Sub or Function.
                        code = CodeText.ReplaceWordOutsideLiterals(code, "async Sub", "Async Sub", false, true);
                        code = CodeText.ReplaceWordOutsideLiterals(code, "async Function", "Async Function", false, true);

                        // For a bare Do line, FindEnd gives the matching loop line. That line must
                        // begin with "Loop While ", and everything after that prefix is taken as
                        // the condition.
                        if (code.Trim() == "Do")
                        {
                            int loopLineIndex = LoopCloseStatement.FindEnd(lines, lineIndex);
                            if (loopLineIndex > -1)
                            {
                                string loopExpression = lines[loopLineIndex].TrimStart().Substring("Loop While ".Length).Trim();
                                // When the condition is a single identifier starting with the loop
                                // flag prefix, a Boolean Dim for it is written before the Do line
                                // itself is appended, with the Do line's indentation.
                                if (StringUtils.StartsWithOrdinal(loopExpression, ConstantPrefix.LoopFlag) && IdentifierHelper.IsValidIdentifier(loopExpression))
                                {
                                    string tempFlagVariableDimCode = CodeText.GetLeadingWhitespace(code) + "Dim " + loopExpression + " As Boolean";
                                    tempFlagVariableDimCode = CodeText.CleanWhitespace(tempFlagVariableDimCode);
                                    codeBuilder.Append("\r\n" + tempFlagVariableDimCode);
                                }
                            }
                        }

                        code = CodeText.ReplaceWordOutsideLiterals(code, "::", ".", true, true);

                        // Only the first "Me[" is rewritten, so "Me[i]" becomes "Me.Item(i)". The
                        // closing bracket is replaced first because the prefix grows from 3 to 8
                        // characters, which would shift closeBracketIndex by 5.
                        int meIndexerIndex = StringUtils.IndexOfOrdinal(code, VBKeywords.Me + "[");
                        if (meIndexerIndex > -1)
                        {
                            int openBracketIndex = code.IndexOf('[', meIndexerIndex);
                            int closeBracketIndex = Brackets.FindClosingBracket(code, openBracketIndex);
                            if (closeBracketIndex > -1)
                            {
                                code = StringUtils.ReplaceCharAt(code, closeBracketIndex, ")");
                                code = StringUtils.ReplaceRange(code, meIndexerIndex, (VBKeywords.Me + "[").Length, VBKeywords.Me + ".Item(");
                            }
                        }

                        // All remaining square brackets outside literals become parentheses. This
                        // must come after the Me indexer and array rewrites, which both look for
                        // '['.
                        code = CodeText.ReplaceWordOutsideLiterals(code, "[", "(", true, true);
                        code = CodeText.ReplaceWordOutsideLiterals(code, "]", ")", true, true);
                        code = CodeText.ReplaceWordOutsideLiterals(code, CSharpKeywords.Unsafe + " ", "", true, true);
                        code = CodeText.ReplaceWordOutsideLiterals(code, CSharpKeywords.Volatile + " ", "", true, true);
                        StringLiteralParser.ReplaceIsEqual(ref code);
                        // partial and global are wrapped in brackets as escaped identifiers.
                        code = CodeText.ReplaceWordOutsideLiterals(code, "partial", "[partial]", true, true);
                        code = CodeText.ReplaceWordOutsideLiterals(code, "global", "[global]", true, true);
                        code = CodeText.ReplaceWordOutsideLiterals(code, "default", "Nothing", true, true);
                        code = CodeText.ReplaceWordOutsideLiterals(code, "goto", "GoTo", false, true);

                        // The string helpers turn '+' into '&' wherever an operand is a known
                        // string. The addition markers are replaced only afterwards, so the
                        // helpers never see them as '+'. The Equals marker is replaced first
                        // because the shorter marker is a prefix of it and would otherwise leave
                        // "+Equals".
                        ProcessStringMethodConcatenation(ref code);
                        ProcessStringAdditionFollowedByLiteral(ref code);
                        code = code.Replace("InstantVBTempAdditionEquals", "+=");
                        code = code.Replace("InstantVBTempAddition", "+");
                        // Runs after the concatenation rewrites, on literals followed directly by
                        // '('.
                        ProcessCharacterIndexing(ref code);
                        NumericLiteral.ProcessLiterals(ref code);
                        DorbevoTranslationCommentParser.ProcessPatternRuleMatch(ref code);
                        ProcessModulusOperatorOverload(ref code);

                        // An endless loop header keeps its indentation but drops the While True
                        // condition.
                        if (code.Trim() == "Do While True")
                            code = CodeText.GetLeadingWhitespace(code) + "Do";

                        // Drops an inferred type from declarations: "Dim x As var = 5" becomes
                        // "Dim x = 5".
                        code = CodeText.ReplaceWordOutsideLiterals(code, " As var =", " =", true, true);
                        code = CodeText.ReplaceWordOutsideLiterals(code, " As var=", " =", true, true);

                        // Imports lines are excluded so namespace names containing Nullable are
                        // left alone.
                        if (Options.CSharpConversionOptions.NullableShortSyntax && !StringUtils.StartsWithOrdinal(code, "Imports "))
                            ProcessNullable(ref code);

                        if (Options.CSharpConversionOptions.ConvertSystemConvertMethods)
                            ProcessConvertIntrinsicTypeMethodCall(ref code);

                        if (Options.CSharpConversionOptions.ConvertParseMethods)
                            ProcessParseMethodCall(ref code);

                        if (Options.CSharpConversionOptions.OmitParenthesesOnDefaultConstructorCalls)
                            RemoveEmptyNewParentheses(ref code);

                        // Runs only while no merge is pending, so If merges never nest. It reads
                        // ahead in the list, may blank lines there, and always resets codeComment.
                        if (Options.CSharpConversionOptions.SingleLineIfStatements && multilineTranslationCommentEndIndex == -1)
                            ProcessSingleLineIf(code, lines, lineIndex, ref multilineTranslationCommentEndIndex, ref lineComment, out codeComment);

                        KeywordHelper.Process(ref code);

                        // Each member call named New becomes "[New]" unless its qualifier is Me or
                        // MyBase. The next search starts one past the match, and the two added
                        // brackets carry it beyond the replaced text.
                        if (code.IndexOf('.') > -1)
                        {
                            int memberNewIndex = -1;
                            while ((memberNewIndex = CodeText.IndexOfOutsideLiterals(code, ".New(", memberNewIndex + 1, true)) > -1)
                            {
                                string qualifier = CodeParser.GetQualifier(code, memberNewIndex + 1);
                                if (qualifier != "Me" && qualifier != "MyBase")
                                    code = StringUtils.ReplaceRange(code, memberNewIndex + 1, "New".Length, "[New]");
                            }
                        }

                        ProcessAsNew(ref code);

                        // Whole-word replacements from fully qualified primitive type names to
                        // their keyword forms, all done outside literals.
                        code = CodeText.ReplaceWordOutsideLiterals(code, "System.Int32", "Integer", true, true);
                        code = CodeText.ReplaceWordOutsideLiterals(code, "System.Int64", "Long", true, true);
                        code = CodeText.ReplaceWordOutsideLiterals(code, "System.Int16", "Short", true, true);
                        code = CodeText.ReplaceWordOutsideLiterals(code, "System.UInt32", "UInteger", true, true);
                        code = CodeText.ReplaceWordOutsideLiterals(code, "System.UInt64", "ULong", true, true);
                        code = CodeText.ReplaceWordOutsideLiterals(code, "System.UInt16", "UShort", true, true);
                        code = CodeText.ReplaceWordOutsideLiterals(code, "System.Boolean", "Boolean", true, true);
                        code = CodeText.ReplaceWordOutsideLiterals(code, "System.Double", "Double", true, true);
                        code = CodeText.ReplaceWordOutsideLiterals(code, "System.Single", "Single", true, true);
                        code = CodeText.ReplaceWordOutsideLiterals(code, "System.String", "String", true, true);
                        code = CodeText.ReplaceWordOutsideLiterals(code, "System.Byte", "Byte", true, true);
                        code = CodeText.ReplaceWordOutsideLiterals(code, "System.SByte", "SByte", true, true);
                        code = CodeText.ReplaceWordOutsideLiterals(code, "System.Decimal", "Decimal", true, true);
                        code = CodeText.ReplaceWordOutsideLiterals(code, "System.Char", "Char", true, true);
                        code = CodeText.ReplaceWordOutsideLiterals(code, "System.Object", "Object", true, true);

                        // Writes this line's notes ahead of the line text.
                        ConversionNotes.Flush(codeBuilder);
                    }
                }

                // Runs for every line, including blank and '#' lines. On comment lines, embedded
                // line breaks carry the comment token so the continuation lines stay comments.
                ProcessVerbatimStrings(ref code, handled);

                if (handled)
                {
                    code = code.Replace(", DorbevoStringInterpolationMarker", "");
                    code = Options.CSharpConversionOptions.AddSpaceIfNeeded(code);
                }

                // The length check skips lines too short to contain the global scope marker
                // followed by a dot.
                if (code.IndexOf('.') > -1 && code.Length > "DorbevoGlobalScope".Length)
                    code = CodeText.ReplaceWordOutsideLiterals(code, "DorbevoGlobalScope.", "Global.", true, true);

                if (handled)
                    CommentLineParser.Process(ref code, ref lineComment);

                code = CodeText.CleanWhitespace(code);

                // Every line that is neither a comment nor a directive, blank lines included, is
                // offered to the unconverted-code annotation.
                if (!handled && !CodeText.StartsWithAtIndex(code, 0, '#', true))
                {
                    Options.General.DisplayUnconvertedCodeAnnotation(ref code, lines, lineIndex);
                }

                // The first piece of output is appended without a line break. Every later line is
                // prefixed with "\r\n", so the builder never ends with a line break from this
                // loop.
                if (codeBuilder.Length == 0)
                {
                    // First line
                    codeBuilder.Append(code);
                }
                else
                {
                    // The merge target is trimmed and joined onto the If line with a space, so "If
                    // x Then" and "y = 1" become "If x Then y = 1". The If's saved comment
                    // follows, and then the merge is cleared.
                    if (lineIndex == multilineTranslationCommentEndIndex)
                    {
                        codeBuilder.Append(' ' + code.Trim());
                        if (codeComment.Length > 0)
                        {
                            codeBuilder.Append(' ' + Comments.VBCommentToken + codeComment);
                            codeComment = "";
                        }
                        multilineTranslationCommentEndIndex = -1;
                    }
                    else
                        codeBuilder.Append("\r\n" + code);
                }

                // This line's own comment goes after its code. For a merged If it was already
                // emptied and moved into codeComment.
                if (lineComment.Length > 0)
                    codeBuilder.Append(' ' + Options.CSharpConversionOptions.AddSpaceIfNeeded(Comments.VBCommentToken + lineComment));
            }
            catch
            {
                InlineConditional.AppendErrorComment(codeBuilder);
            }
        }

        // Marker cleanup runs over the whole text only after every line is done, so no per-line
        // rewrite ever sees the final names.
        codeBuilder.Replace("DorbevoTempUnderscore", "underscore");
        codeBuilder.Replace("DorbevoTempFlag_", "");
        codeBuilder.Replace("DorbevoTempConditionalFlag_", "");
        codeBuilder.Replace(IfOperatorSpecialMacroVariableName, VBKeywords.If);

        string commentedCode = codeBuilder.ToString();

        // Partial conversions always end with a line break.
        if (!ConversionState.IsFullConversion && !StringUtils.EndsWithOrdinal(commentedCode, "\r\n"))
            commentedCode += "\r\n";

        // An Imports line is added for each collected namespace unless an exact "Imports X" line
        // followed by a line break already appears outside literals.
        string usingStatementsToPrepend = "";
        foreach (string usingName in namespaceContext.NamespacesToImport)
        {
            string usingCode = "Imports " + usingName;
            if (CodeText.IndexOfOutsideLiterals(commentedCode, usingCode + "\r\n", 0, true) == -1)
                usingStatementsToPrepend += usingCode + "\r\n";
        }
        if (usingStatementsToPrepend.Length > 0)
        {
            // Leading line breaks are trimmed first. New Imports lines are joined directly to
            // existing ones; otherwise a blank line separates them from the code.
            if (CodeText.StartsWithAtIndex(commentedCode, 0, "Imports ", true, true))
                commentedCode = usingStatementsToPrepend + commentedCode.TrimStart(new[] { '\r', '\n' });
            else
                commentedCode = usingStatementsToPrepend + "\r\n" + commentedCode.TrimStart(new[] { '\r', '\n' });
        }

        // The custom tag is prefixed only when both the start block label and the tag are
        // non-empty.
        if (dorbevoTranslationCommentStartBlock.Length > 0 && Options.General.CustomTagString.Length > 0)
            commentedCode = Options.General.CustomTagString + commentedCode;

        TrailingDirectiveCommentParser.RemoveDirectiveSpace(ref commentedCode);

        // Only full conversions get option lines, placed on top and separated from the code by a
        // blank line.
        if (ConversionState.IsFullConversion)
        {
            string optionCode = "";
            if (OptionProcessor.ProcessIntegerSlashIntegerIssue)
                optionCode += "Option Infer On\r\n";
            if (OptionProcessor.ProcessIntegerSlashIntegerIssueOverride)
            {
                InlineConditional.AddComment(ref optionCode, WarningKind.OptionStrictOffForDynamicTyping);
                optionCode += "\r\nOption Strict Off\r\n";
            }

            if (optionCode.Length > 0)
                commentedCode = optionCode + "\r\n" + commentedCode;
        }

        ConversionState.VBCode = "";

        if (convertVariableDebug)
            GlobalContext.RecordTiming(dorbevoTranslationCommentStartBlock, System.Environment.TickCount - startTime, "FP");

        // The demo prefix is added only for partial conversions in demo mode.
        if (ConversionState.IsDemo && !ConversionState.IsFullConversion)
            return AppCore.DemoPrefix + commentedCode;
        else
            return commentedCode;
    }

    /// <summary>
    /// For each "New " word whose type, including an optional "(Of ...)" list, is followed by '[',
    /// the sizes are turned into upper bounds (size minus one) and an empty "{}" initializer is
    /// ensured. Example: "Dim a = New Integer[5]" becomes "Dim a = New Integer[4]{}", and the
    /// brackets become parentheses later in the line pass.
    /// </summary>
    private static void ProcessArrayCreation(ref string code)
    {
        int newIndex = -1;
        while ((newIndex = CodeText.IndexOfWordOutsideLiterals(code, "New ", newIndex + 1, true)) > -1)
        {
            if (AppCore.CancelRequested)
                return;

            // newArg is the text after "New ", and trimmedName is the type identifier at its
            // start.
            string newArg = code.Substring(newIndex + "New".Length + 1);
            string trimmedName = IdentifierHelper.ParseIdentifierAt(newArg, 0);
            // Only a New directly after '=' counts as an assignment. Only assignments set the
            // flags that allow the implicit-creation rewrite below.
            bool isAssignment = CodeText.PreviousNonWhitespaceChar(code, newIndex - 1) == '=';
            int newTypeEndIndex;
            // For a generic type, the name ends after the ')' that matches "(Of". If that bracket
            // is unbalanced, the plain name length is used instead.
            if (StringUtils.StartsWithOrdinal(CodeText.TrimTerminators(newArg), trimmedName + "(Of"))
            {
                int openOfParenIndex = StringUtils.IndexOfOrdinal(newArg, "(Of ");
                int closeOfParenIndex = Brackets.FindClosingBracket(newArg, openOfParenIndex);

                if (closeOfParenIndex > -1)
                    newTypeEndIndex = closeOfParenIndex + 1;
                else
                    newTypeEndIndex = trimmedName.Length;
            }
            else
                newTypeEndIndex = trimmedName.Length;

            if (CodeText.StartsWithAtIndex(newArg, newTypeEndIndex, '[', true))
            {
                bool hasInitializedArrayBrackets = false;
                bool hasEmptyArrayBrackets = false;
                int argParenIndex = code.IndexOf('[', newIndex);
                string args = Brackets.GetContents(code, argParenIndex);
                string arrayLengths = "";
                // Empty brackets such as "New Integer[]" leave the code as it is and only set the
                // empty flag, and only for assignments.
                if (string.IsNullOrWhiteSpace(args))
                {
                    if (isAssignment)
                        hasEmptyArrayBrackets = true;
                }
                else
                {
                    int newNewCloseBracketParenIndex = Brackets.FindArrayBracketsEnd(code, argParenIndex);

                    // When the bracket group ends the line, "{}" is appended and the initialized
                    // flag is set for assignments. When '{' already follows, only the empty flag
                    // is set. Otherwise "{}" is inserted right after the group.
                    if (newNewCloseBracketParenIndex + 1 == code.Length)
                    {
                        code = code + "{}";
                        if (isAssignment)
                            hasInitializedArrayBrackets = true;
                    }
                    else if (CodeText.NextNonWhitespaceChar(code, newNewCloseBracketParenIndex + 1) == '{')
                    {
                        if (isAssignment)
                            hasEmptyArrayBrackets = true;
                    }
                    else
                        code = code.Insert(newNewCloseBracketParenIndex + 1, "{}");

                    // Each size is handled on its own: an Integer or Long literal n becomes n-1
                    // with 0 becoming empty, so "[3, 2]" gives "2, 1" and "[0]" gives "[]". Other
                    // expressions go through SubtractOne, and empty entries stay empty.
                    System.Collections.Generic.List<string> arrayArgs = CodeText.SplitAtTopLevel(args, ',', false);
                    for (int argIndex = 0; argIndex < arrayArgs.Count; ++argIndex)
                    {
                        string arrayArg = arrayArgs[argIndex].Trim();
                        TypeCode type;
                        bool success = NumericLiteral.TryParseByTypeCode(arrayArg, out type);
                        string arrayLength;
                        if (success && type == TypeCode.Int)
                        {
                            int x = NumericLiteral.ParseInt(arrayArg) - 1;
                            if (x == -1)
                                arrayLength = "";
                            else
                                arrayLength = x.ToString();
                        }
                        else if (success && type == TypeCode.Long)
                        {
                            long x = NumericLiteral.ParseLong(arrayArg) - 1L;
                            if (x == -1L)
                                arrayLength = "";
                            else
                                arrayLength = x.ToString();
                        }
                        else if (arrayArg.Length > 0)
                            arrayLength = NumericLiteral.SubtractOne(arrayArg);
                        else
                            arrayLength = "";

                        if (argIndex == 0)
                            arrayLengths = arrayLength;
                        else
                            arrayLengths = arrayLengths + ", " + arrayLength;
                    }
                    // The "{}" was added after the closing bracket, so argParenIndex and args
                    // still locate the sizes. When every bound is empty, the size text is simply
                    // removed.
                    if (arrayLengths.Length > 0)
                        code = StringUtils.ReplaceRange(code, argParenIndex + 1, args.Length, arrayLengths);
                    else
                        code = code.Remove(argParenIndex + 1, args.Length);
                }

                // The implicit-creation rewrite applies only to flagged assignments with the
                // option on and no Sub on the line. The line must start with Dim or Private, or
                // have a function name according to ArrayParser.
                if ((hasInitializedArrayBrackets || hasEmptyArrayBrackets) && Options.CSharpConversionOptions.UseImplicitArrayCreation && CodeText.IndexOfWordOutsideLiterals(code, VBKeywords.Sub, 0, true) == -1)
                {
                    string trimmedNewName = IdentifierHelper.ParseIdentifierAt(code, 0);
                    if (trimmedNewName == VBKeywords.Dim || trimmedNewName == VBKeywords.Private || ArrayParser.HasFunctionName(code))
                    {
                        // Uses the last '=' before New. The declared "As <type>" must appear
                        // before it for anything to change.
                        int equalIndex = code.LastIndexOf('=', newIndex);
                        if (CodeText.IndexOfWordOutsideLiterals(code.Substring(0, equalIndex), VBKeywords.As + " " + trimmedName, 0, true) > -1)
                        {
                            // Empty-size case: the text between '=' and '{' is replaced by one
                            // space, so "Dim a As Integer() = New Integer[]{1, 2}" becomes "Dim a
                            // As Integer() = {1, 2}".
                            if (hasEmptyArrayBrackets)
                            {
                                int openCurlyIndex = CodeText.IndexOfOutsideLiterals(code, '{', equalIndex);
                                if (openCurlyIndex > -1)
                                    code = code.Remove(equalIndex + 1, openCurlyIndex - equalIndex - 1).Insert(equalIndex + 1, " ");
                            }
                            else if (hasInitializedArrayBrackets && !Options.CSharpConversionOptions.ImplicitArrayCreationOnlyWithEmptyLength)
                            {
                                // Initialized case: when the declaration has its own '[' before
                                // New, the whole "= New ..." tail is dropped and the bounds move
                                // into those brackets. "Dim a As Integer[] = New Integer[5]"
                                // becomes "Dim a As Integer[4]", and a size of 0 becomes "-1".
                                int originalOpenBracketIndex = code.IndexOf('[');
                                if (originalOpenBracketIndex > -1 && originalOpenBracketIndex < newIndex)
                                {
                                    code = code.Substring(0, equalIndex).TrimEnd();
                                    int newOriginalCloseBracketIndex = Brackets.FindClosingBracket(code, originalOpenBracketIndex);

                                    if (arrayLengths.Length == 0)
                                        arrayLengths = "-1";

                                    code = StringUtils.ReplaceRange(code, originalOpenBracketIndex + 1, newOriginalCloseBracketIndex - originalOpenBracketIndex - 1, arrayLengths);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// After a known string method called with empty parentheses, '+' becomes '&amp;'. The six
    /// patterns cover every spacing and all normalise to "name() &amp; ". Lines without both '+'
    /// and "()" are skipped.
    /// </summary>
    private static void ProcessStringMethodConcatenation(ref string code)
    {
        if (code.IndexOf('+') > -1 && code.Contains("()"))
        {
            foreach (string name in KnownStringMembers.StringMethods)
            {
                code = CodeText.ReplaceWordOutsideLiterals(code, name + "() + ", name + "() & ", true, true);
                code = CodeText.ReplaceWordOutsideLiterals(code, name + " () + ", name + "() & ", true, true);
                code = CodeText.ReplaceWordOutsideLiterals(code, name + "()+ ", name + "() & ", true, true);
                code = CodeText.ReplaceWordOutsideLiterals(code, name + " ()+ ", name + "() & ", true, true);
                code = CodeText.ReplaceWordOutsideLiterals(code, name + "()+", name + "() & ", true, true);
                code = CodeText.ReplaceWordOutsideLiterals(code, name + " ()+", name + "() & ", true, true);
            }
        }
    }

    /// <summary>
    /// Makes several passes that turn '+' into '&amp;' wherever one operand is known to be a
    /// string: string properties, control character constants, Environment.NewLine, '+=' or '+'
    /// before a literal, '+' before a parenthesised literal, and '+' after a string or char
    /// literal.
    /// </summary>
    private static void ProcessStringAdditionFollowedByLiteral(ref string code)
    {
        if (code.IndexOf('+') == -1)
            return;

        foreach (string entity in KnownStringMembers.StringProperties)
        {
            code = CodeText.ReplaceWordOutsideLiterals(code, entity + " + ", entity + " & ", true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, entity + "+ ", entity + " & ", true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, entity + "+", entity + " & ", true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, " + " + entity, " & " + entity, true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, " +" + entity, " & " + entity, true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, "+" + entity, " & " + entity, true, true);
        }

        foreach (string controlConstant in s_ControlCharConstants)
        {
            code = CodeText.ReplaceWordOutsideLiterals(code, controlConstant + " + ", controlConstant + " & ", true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, controlConstant + "+ ", controlConstant + " & ", true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, controlConstant + "+", controlConstant + " & ", true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, " + " + controlConstant, " & " + controlConstant, true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, " +" + controlConstant, " & " + controlConstant, true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, "+" + controlConstant, " & " + controlConstant, true, true);
        }

        const string Environment_NewLine_Constant = "Environment.NewLine";
        if (code.Contains(Environment_NewLine_Constant))
        {
            code = CodeText.ReplaceWordOutsideLiterals(code, "Environment.NewLine + ", "Environment.NewLine & ", true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, "Environment.NewLine+ ", "Environment.NewLine & ", true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, "Environment.NewLine+", "Environment.NewLine & ", true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, " + Environment.NewLine", " & Environment.NewLine", true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, " +Environment.NewLine", " & Environment.NewLine", true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, "+Environment.NewLine", " & Environment.NewLine", true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, " + System.Environment.NewLine", " & System.Environment.NewLine", true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, " +System.Environment.NewLine", " & System.Environment.NewLine", true, true);
            code = CodeText.ReplaceWordOutsideLiterals(code, "+System.Environment.NewLine", " & System.Environment.NewLine", true, true);
        }

        // A compound addition followed by a quote becomes '&=', so s += "a" becomes s &= "a". The
        // four patterns cover the spacing variants.
        code = CodeText.ReplaceWordOutsideLiterals(code, " += \"", " &= \"", false, true);
        code = CodeText.ReplaceWordOutsideLiterals(code, "+= \"", " &= \"", false, true);
        code = CodeText.ReplaceWordOutsideLiterals(code, " +=\"", " &= \"", false, true);
        code = CodeText.ReplaceWordOutsideLiterals(code, "+=\"", " &= \"", false, true);

        int codeIndex = -1;
        // Handles '+' before a parenthesised literal, but not when the group's ')' is followed by
        // '.'. A space is inserted before the '&' when missing, and the index moves with it.
        // Scanning resumes after the literal; a -1 from the literal parser stops the loop.
        while ((codeIndex = CodeText.IndexOfOutsideLiterals(code, "+ (\"", codeIndex + 1, true)) > -1)
        {
            if (AppCore.CancelRequested)
                return;

            int openParensIndex = code.IndexOf('(', codeIndex);
            int closeParensIndex = Brackets.FindClosingBracket(code, openParensIndex);
            if (closeParensIndex > -1)
            {
                if (closeParensIndex + 1 >= code.Length || CodeText.NextNonWhitespaceChar(code, closeParensIndex + 1) != '.')
                {
                    code = StringUtils.ReplaceCharAt(code, codeIndex, '&');
                    if (code[codeIndex - 1] != ' ')
                    {
                        code = code.Insert(codeIndex, " ");
                        ++codeIndex;
                    }
                }
            }

            codeIndex = CodeText.ParseStringLiteralIfExists(code, codeIndex + 2);
            if (codeIndex == -1)
                break;
        }

        int parensIndex = -1;
        while ((parensIndex = CodeText.IndexOfOutsideLiterals(code, "+ \"", parensIndex + 1, true)) > -1)
        {
            if (AppCore.CancelRequested)
                return;

            // '+ "' becomes '& "'. The index then skips past the literal so the next search starts
            // after it.
            code = StringUtils.ReplaceCharAt(code, parensIndex, '&');
            if (code[parensIndex - 1] != ' ')
            {
                code = code.Insert(parensIndex, " ");
                ++parensIndex;
            }

            parensIndex = CodeText.ParseStringLiteralIfExists(code, parensIndex + 2);
            if (parensIndex == -1)
                break;
        }

        parensIndex = -1;
        while ((parensIndex = CodeText.IndexOfOutsideLiterals(code, "+\"", parensIndex + 1, true)) > -1)
        {
            if (AppCore.CancelRequested)
                return;

            // Here the single '+' is replaced by "& ", which adds the missing space before the
            // quote.
            code = StringUtils.ReplaceCharAt(code, parensIndex, "& ");
            if (code[parensIndex - 1] != ' ')
            {
                code = code.Insert(parensIndex, " ");
                ++parensIndex;
            }

            parensIndex = CodeText.ParseStringLiteralIfExists(code, parensIndex + 2);
            if (parensIndex == -1)
                break;
        }

        // These searches use plain text matching, so IsCommentOrString decides whether the
        // operator lies outside literals. '"a" + x' becomes '"a" & x', and the length stays the
        // same.
        int codeIndex2 = -1;
        while ((codeIndex2 = StringUtils.IndexOfOrdinal(code, "\" + ", codeIndex2 + 1)) > -1)
        {
            int plusIndex = code.IndexOf('+', codeIndex2 + 1);
            if (!CodeText.IsCommentOrString(code, plusIndex))
                code = StringUtils.ReplaceCharAt(code, plusIndex, '&');
        }

        codeIndex2 = -1;
        // The same rewrite after a char literal ending in "c".
        while ((codeIndex2 = StringUtils.IndexOfOrdinal(code, "\"c + ", codeIndex2 + 1)) > -1)
        {
            int plusIndex = code.IndexOf('+', codeIndex2 + 1);
            if (!CodeText.IsCommentOrString(code, plusIndex))
                code = StringUtils.ReplaceCharAt(code, plusIndex, '&');
        }

        codeIndex2 = -1;
        // Replaces the two characters "+ " after the quote with " & ".
        while ((codeIndex2 = StringUtils.IndexOfOrdinal(code, "\"+ ", codeIndex2 + 1)) > -1)
        {
            if (!CodeText.IsCommentOrString(code, codeIndex2 + 1))
                code = StringUtils.ReplaceRange(code, codeIndex2 + 1, 2, " & ");
        }

        codeIndex2 = -1;
        // Replaces the two characters " +" after the quote with " & ".
        while ((codeIndex2 = StringUtils.IndexOfOrdinal(code, "\" +", codeIndex2 + 1)) > -1)
        {
            if (!CodeText.IsCommentOrString(code, codeIndex2 + 2))
                code = StringUtils.ReplaceRange(code, codeIndex2 + 1, 2, " & ");
        }

        codeIndex2 = -1;
        // The '+' directly after the quote is widened to " & ".
        while ((codeIndex2 = StringUtils.IndexOfOrdinal(code, "\"+", codeIndex2 + 1)) > -1)
        {
            if (!CodeText.IsCommentOrString(code, codeIndex2 + 1))
                code = StringUtils.ReplaceCharAt(code, codeIndex2 + 1, " & ");
        }
    }

    /// <summary>
    /// Inserts ".Chars" between a literal and an opening parenthesis that follows it directly, so
    /// "abc"(1) becomes "abc".Chars(1). The '(' position itself must lie outside literals.
    /// </summary>
    private static void ProcessCharacterIndexing(ref string code)
    {
        int variableIndex = -1;
        while ((variableIndex = StringUtils.IndexOfOrdinal(code, "\"(", variableIndex + 1)) > -1)
        {
            if (!CodeText.IsCommentOrString(code, variableIndex + 1))
                code = code.Insert(variableIndex + 1, ".Chars");
        }
    }

    /// <summary>
    /// Turns "Nullable(Of T)" into short form. Either "T?" replaces the whole group, or the '?'
    /// moves to the declared name: "x As Nullable(Of Integer)" becomes "x? As Integer", and "a() As
    /// Nullable(Of Integer)" becomes "a?() As Integer". Lines without '(' are skipped.
    /// </summary>
    private static void ProcessNullable(ref string code)
    {
        if (code.IndexOf('(') == -1)
            return;

        int variableIndex = -1;
        while ((variableIndex = CodeText.IndexOfOutsideLiterals(code, "Nullable(Of ", variableIndex + 1, false)) > -1)
        {
            if (AppCore.CancelRequested)
                return;

            int openParenIndex = code.IndexOf('(', variableIndex);
            int closeParenIndex = Brackets.FindClosingBracket(code, openParenIndex);
            if (closeParenIndex > -1)
            {
                // Drops the "Of " from the bracket contents, leaving just the type, such as
                // "Integer".
                string nullableVariable = Brackets.GetContents(code, openParenIndex, closeParenIndex).Substring("Of ".Length);
                if (nullableVariable.Length > 0)
                {
                    int asIndex;
                    // asIndex is found only when the word directly before Nullable is As;
                    // otherwise it stays -1.
                    if (IdentifierHelper.ParseIdentifierBefore(code, variableIndex - 1) == VBKeywords.As)
                        asIndex = CodeText.LastIndexOfWordOutsideLiterals(code, VBKeywords.As, variableIndex, true);
                    else
                        asIndex = -1;
                    bool isMemberSignature = CodeText.IndexOfWordOutsideLiterals(code, VBKeywords.Function, 0, true) > -1 || CodeText.IndexOfWordOutsideLiterals(code, VBKeywords.Sub, 0, true) > -1 || CodeText.IndexOfWordOutsideLiterals(code, CSharpKeywords.Operator, 0, true) > -1 || CodeText.IndexOfWordOutsideLiterals(code, "delegate", 0, true) > -1;

                    // The && binds first: "T?" is used when there is no As, when the option asks
                    // for the token after the type, or when a member signature's As is not inside
                    // round brackets.
                    if (asIndex == -1 || Options.CSharpConversionOptions.NullableTokenAfterType || isMemberSignature && !Brackets.IsEnclosed(code, asIndex, BracketKind.Round))
                        code = StringUtils.ReplaceRange(code, variableIndex, 1 + closeParenIndex - variableIndex, nullableVariable + "?");
                    else if (CodeText.NextNonWhitespaceChar(code, closeParenIndex + 1) == '(')
                        code = StringUtils.ReplaceRange(code, variableIndex, 1 + closeParenIndex - variableIndex, nullableVariable + "?");
                    else
                    {
                        code = StringUtils.ReplaceRange(code, variableIndex, 1 + closeParenIndex - variableIndex, nullableVariable);

                        // A name ending in ')' gets the '?' before its matching '('. Otherwise the
                        // '?' goes at asIndex - 1, the space before As, which places it right
                        // after the name.
                        if (CodeText.PreviousNonWhitespaceChar(code, asIndex - 1) == ')')
                        {
                            int parenpart = code.LastIndexOf(')', asIndex);
                            int openParenIndex2 = Brackets.FindOpeningBracket(code, parenpart);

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

    /// <summary>
    /// On lines without "operator", the first '%=' not preceded by '&lt;' is expanded, so "x %= 3"
    /// becomes "x = x Mod 3". Then every remaining '%' outside literals becomes Mod. The wider
    /// spacing patterns go first so a spaced '%' gets exactly one space on each side.
    /// </summary>
    private static void ProcessModulusOperatorOverload(ref string code)
    {
        if (code.IndexOf('%') == -1)
            return;

        if (CodeText.IndexOfOutsideLiterals(code, "operator", 0, false) == -1)
        {
            int index = CodeText.IndexOfOutsideLiterals(code, "%=", 0, true);
            if (index > -1 && CodeText.PreviousNonWhitespaceChar(code, index - 1) != '<')
            {
                string left = code.Substring(0, index).Trim();
                string right = code.Substring(index + 2).Trim();
                code = CodeText.GetLeadingWhitespace(code) + left + " = " + left + " Mod " + right;
            }
        }
        code = CodeText.ReplaceWordOutsideLiterals(code, " % ", " Mod ", true, true);
        code = CodeText.ReplaceWordOutsideLiterals(code, " %", " Mod ", true, true);
        code = CodeText.ReplaceWordOutsideLiterals(code, "% ", " Mod ", true, true);
        code = CodeText.ReplaceWordOutsideLiterals(code, "%", " Mod ", true, true);
    }

    /// <summary>
    /// Maps Convert.To calls to conversion keywords. Each System-qualified name comes just before
    /// its bare form, so a qualified call is matched as a whole first. Lines without '.' or
    /// "Convert.To" are skipped.
    /// </summary>
    private static void ProcessConvertIntrinsicTypeMethodCall(ref string code)
    {
        if (code.IndexOf('.') == -1)
            return;

        if (StringUtils.IndexOfOrdinal(code, "Convert.To") == -1)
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

    /// <summary>
    /// With the option on, "Dim x As Foo = New Foo(1)" becomes "Dim x As New Foo(1)". The type text
    /// after New is measured, and only when that exact text is the declared type is the span from
    /// As through the type replaced.
    /// </summary>
    private static void ProcessAsNew(ref string code)
    {
        if (Options.CSharpConversionOptions.UseAsNew)
        {
            int newIndex = -1;
            while ((newIndex = CodeText.IndexOfOutsideLiterals(code, "= New", newIndex + 1, true)) > -1)
            {
                if (AppCore.CancelRequested)
                    return;

                int typeStartIndex = newIndex + "= ".Length + "New".Length;
                string typeName = IdentifierHelper.ParseIdentifierAt(code, typeStartIndex);
                if (typeName.Length > 0)
                {
                    string fullTypeName;
                    int typeEndIndex;
                    int typeNameIndex = StringUtils.IndexOfOrdinal(code, typeName, typeStartIndex);
                    int typeNameEndIndex = typeNameIndex + typeName.Length;
                    // Determines fullTypeName and where it ends. A generic "(Of ...)" may be
                    // followed by constructor arguments (ending before their '('), by a member
                    // access (ending after the member name without "()"), or by nothing (ending
                    // after the ')'). A non-generic type ends before its '('. A plain name with no
                    // bracket ends after the name.
                    if (CodeText.NextNonWhitespaceChar(code, typeNameEndIndex) == '(')
                    {
                        int openParenIndex = code.IndexOf('(', typeNameEndIndex);
                        if (CodeText.StartsWithAtIndex(code, openParenIndex, "(Of ", false, true))
                        {
                            int closeParenIndex = Brackets.FindClosingBracket(code, openParenIndex);
                            if (closeParenIndex > -1)
                            {
                                char nextChar = CodeText.NextNonWhitespaceChar(code, closeParenIndex + 1);
                                if (nextChar == '(')
                                {
                                    openParenIndex = code.IndexOf('(', closeParenIndex + 1);
                                    fullTypeName = code.Substring(typeNameIndex, openParenIndex - typeNameIndex).TrimEnd();
                                    typeEndIndex = openParenIndex;
                                }
                                else if (nextChar == '.')
                                {
                                    int dotIndex = code.IndexOf('.', closeParenIndex + 1);
                                    string memberName = CodeParser.GetOperandAfter(code, dotIndex, OperandOptions.UnaryOps);
                                    if (StringUtils.EndsWithOrdinal(memberName, "()"))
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

                    // With implicit array creation off, arguments followed by '{' stop processing
                    // for the whole line.
                    if (!Options.CSharpConversionOptions.UseImplicitArrayCreation && typeEndIndex < code.Length && CodeText.NextNonWhitespaceChar(code, typeEndIndex) == '(')
                    {
                        int argsOpenIndex = code.IndexOf('(', typeEndIndex);
                        int argsCloseIndex = Brackets.FindClosingBracket(code, argsOpenIndex);
                        if (argsCloseIndex > -1 && argsCloseIndex + 1 < code.Length && CodeText.NextNonWhitespaceChar(code, argsCloseIndex + 1) == '{')
                            return;
                    }

                    // A type followed directly by '{' is left alone. The declaration must end in "
                    // As <type>" right before "= New" and must not be a nullable "? As" form.
                    if (typeEndIndex == code.Length || CodeText.NextNonWhitespaceChar(code, typeEndIndex) != '{')
                    {
                        if (CodeText.EndsWithAtIndex(code, newIndex - 1, " " + VBKeywords.As + " " + fullTypeName, true, true) && !CodeText.EndsWithAtIndex(code, newIndex - 1, "? " + VBKeywords.As + " " + fullTypeName, true, true))
                        {
                            // Walks back word by word to the nearest As at the same bracket depth
                            // as "= New", so an As inside a parameter list is passed over.
                            int depth = Brackets.GetDepth(code, newIndex);
                            int asIndex = newIndex;
                            while ((asIndex = CodeText.LastIndexOfWordOutsideLiterals(code, VBKeywords.As, asIndex - 1, true)) > -1)
                            {
                                if (AppCore.CancelRequested)
                                    return;

                                if (Brackets.GetDepth(code, asIndex) == depth)
                                    break;
                            }
                            code = StringUtils.ReplaceRange(code, asIndex, typeEndIndex - asIndex, VBKeywords.As + " New " + fullTypeName);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Maps Parse calls to conversion keywords, including the keyword aliases such as Integer.Parse
    /// and Date.Parse. Qualified names come before bare ones. Lines without '.' are skipped.
    /// </summary>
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

    /// <summary>
    /// Expands verbatim string markers. The text between the open tag and the next close tag
    /// becomes the literal's content. Doubled-quote markers become the escaped pair "", and
    /// line-join markers become real line breaks. The span from the open tag's quote through the
    /// first quote after the close tag is replaced by the rebuilt literal. An incomplete pair stops
    /// the loop.
    /// </summary>
    private static void ProcessVerbatimStrings(ref string code, bool isCommentLine)
    {
        int openTagIndex = -1;
        while ((openTagIndex = StringUtils.IndexOfOrdinal(code, "\"DorbevoTempVerbatimOpenTag", openTagIndex + 1)) > -1)
        {
            if (AppCore.CancelRequested)
                return;

            int closeTagIndex = StringUtils.IndexOfOrdinal(code, "DorbevoTempVerbatimCloseTag", openTagIndex + "DorbevoTempVerbatimOpenTag".Length);
            if (closeTagIndex == -1)
                break;

            int contentStartIndex = openTagIndex + "\"".Length + "DorbevoTempVerbatimOpenTag".Length;
            string content = code.Substring(contentStartIndex, closeTagIndex - contentStartIndex);
            content = content.Replace("DorbevoTempVerbatimDoubleQuote", "\"\"");
            if (isCommentLine)
                content = content.Replace("DorbevoTempVerbatimStringLiteralLineJoin", "\r\n" + Comments.VBCommentToken);
            else
                content = content.Replace("DorbevoTempVerbatimStringLiteralLineJoin", "\r\n");

            int closeQuoteIndex = StringUtils.IndexOfOrdinal(code, "\"", closeTagIndex);
            if (closeQuoteIndex == -1)
                break;

            code = StringUtils.ReplaceRange(code, openTagIndex, 1 + closeQuoteIndex - openTagIndex, "\"" + content + "\"");
        }
    }

    /// <summary>
    /// Removes an empty argument list after New, so "New Foo()" becomes "New Foo" and "New List(Of
    /// T)()" becomes "New List(Of T)". The parentheses are kept when '{' follows them.
    /// </summary>
    private static void RemoveEmptyNewParentheses(ref string code)
    {
        if (code.IndexOf('(') == -1)
            return;

        int newIndex = -1;
        while ((newIndex = CodeText.IndexOfWordOutsideLiterals(code, VBKeywords.New, newIndex + 1, true)) > -1)
        {
            if (AppCore.CancelRequested)
                return;

            // The first New whose preceding text ends with Of stops processing, and any later New
            // words on the line are left unchanged.
            if (CodeText.EndsWithAtIndex(code, newIndex - 1, VBKeywords.Of, true, true))
                return;

            int typeStartIndex = newIndex + VBKeywords.New.Length;
            string typeName = IdentifierHelper.ParseIdentifierAt(code, typeStartIndex);
            int typeNameEndIndex = StringUtils.IndexOfOrdinal(code, typeName, typeStartIndex) + typeName.Length;
            if (CodeText.NextNonWhitespaceChar(code, typeNameEndIndex) == '(')
            {
                int argsOpenIndex = -1;
                int openParenIndex = code.IndexOf('(', typeNameEndIndex);
                if (CodeText.StartsWithAtIndex(code, openParenIndex, "(Of ", false, true))
                {
                    int closeParenIndex = Brackets.FindClosingBracket(code, openParenIndex);
                    // An unbalanced "(Of" skips only this New; the search goes on with the next
                    // one.
                    if (closeParenIndex == -1)
                        continue;

                    if (CodeText.NextNonWhitespaceChar(code, closeParenIndex + 1) == '(')
                        argsOpenIndex = code.IndexOf('(', closeParenIndex + 1);
                }
                else
                    argsOpenIndex = openParenIndex;

                if (argsOpenIndex > -1 && CodeText.NextNonWhitespaceChar(code, argsOpenIndex + 1) == ')')
                {
                    // Only whitespace separates '(' from ')', so the first ')' is the matching
                    // one.
                    int argsCloseIndex = code.IndexOf(')', argsOpenIndex + 1);
                    if (argsCloseIndex + 1 == code.Length || CodeText.NextNonWhitespaceChar(code, argsCloseIndex + 1) != '{')
                        code = code.Remove(argsOpenIndex, 1 + argsCloseIndex - argsOpenIndex);
                }
            }
        }
    }

    /// <summary>
    /// Detects "If ... Then", one code line, then "End If". The body line becomes the merge target,
    /// and every other line after the If through End If becomes "ignore", including any lines
    /// FindNextCodeLine skipped. The If line's comment moves to mergedLineComment.
    /// mergedLineComment is always reset, even when nothing matches.
    /// </summary>
    private static void ProcessSingleLineIf(string code, System.Collections.Generic.List<string> lines, int lineIndex, ref int mergeLineIndex, ref string lineComment, out string mergedLineComment)
    {
        mergedLineComment = "";
        if (CodeText.StartsWithAtIndex(code, 0, "If ", true, true) && StringUtils.EndsWithOrdinal(code, " Then"))
        {
            int bodyLineIndex = DorbevoTranslationCommentParser.FindNextCodeLine(lines, lineIndex + 1);
            if (bodyLineIndex > -1)
            {
                string bodyLine = lines[bodyLineIndex].Trim();
                // The body may not be Else, ElseIf or End If, since the block must have exactly
                // one statement.
                if (bodyLine != "Else" && !StringUtils.StartsWithOrdinal(bodyLine, "ElseIf") && !StringUtils.StartsWithOrdinal(bodyLine, "End If"))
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
