/// <summary>
/// Converts C# lambdas on a line of already partly translated text into VB "Sub(...)" or
/// "Function(...)" lambdas. ConvertLambda handles single-line lambdas in place, choosing Sub or
/// Function from the surrounding call, constructor or declaration and from the body's first
/// operand. ConvertLambdaMultiline handles brace-bodied lambdas. It cuts each body out, stores its
/// lines in lambdaBlocks under a numbered placeholder token, and leaves the token in the line.
/// OutputLambdaMultiline later finds those tokens, translates the stored bodies and writes them
/// after the line, so each token must be registered before the output pass runs, and Reset clears
/// counter and store together.
/// </summary>
internal static class LambdaConverter {
    /// <summary>
    /// Placeholder tokens are this prefix followed by the counter value, forming one identifier
    /// that OutputLambdaMultiline reads back whole with ParseIdentifierAt.
    /// </summary>
    private const string LambdaTokenPrefix = "DorbevoLambdaToken";
    /// <summary>
    /// Only ever incremented before building a token, so every token is unique until Reset. This
    /// keeps Dictionary.Add on lambdaBlocks from throwing on a duplicate key.
    /// </summary>
    private static int lambdaCounter;
    #region Methods

    /// <summary>
    /// Clears both the counter and the stored bodies. Restarting numbering while old entries
    /// remained would let a new token collide with a stored key.
    /// </summary>
    public static void Reset() {
        lambdaCounter = 0;
        lambdaBlocks.Clear();
    }

    #region Lambda

    /// <summary>
    /// Loops over every "=&gt;" outside literals and, for each one, picks a keyword in stages: the
    /// enclosing call or "New" expression first, then the declared type at line start when
    /// checkLineStart is set, then heuristics on the body. It then rewrites the parameter part in
    /// place. For example, "x =&gt; x + 1" becomes "Function(x) x + 1".
    /// </summary>
    public static void ConvertLambda(ref string line, bool checkLineStart, CSharpToVbConverter context) {
        int arrowPos = -1;
        // Each search resumes one past the previous arrow. Because earlier arrows have already
        // been rewritten into keyword text, later positions still fall within the edited line.
        while ((arrowPos = CodeText.IndexOfWordOutsideLiterals(line, "=>", arrowPos + 1, true)) > -1) {
            if (AppCore.CancelRequested) {
                return;
            }
            // Lambdas whose body is not on this line, such as a line ending in "=>", are left for
            // the multiline path, and the whole method stops here.
            int bodyStart = arrowPos + "=>".Length;
            if (bodyStart == line.Length || string.IsNullOrWhiteSpace(line.Substring(bodyStart))) {
                return;
            }
            string keyword = "";
            // The stage inspects the round bracket that encloses the lambda, as in "Foo(x => ...)"
            // or "New Action(Of T)(x => ...)".
            if (Brackets.IsEnclosed(line, arrowPos, BracketKind.Round)) {
                int enclosingOpen = Brackets.FindEnclosingBracket(line, arrowPos, BracketKind.Round);
                // A ")" directly before the enclosing "(" means a generic constructor such as "New
                // Func(Of Integer, Boolean)(...)". The type-argument group is found by walking
                // back to its opening bracket.
                if (enclosingOpen - 1 < line.Length && CodeText.PreviousNonWhitespaceChar(line, enclosingOpen - 1) == ')') {
                    int typeArgsClose = line.LastIndexOf(')', enclosingOpen - 1);
                    int typeArgsOpen = Brackets.FindOpeningBracket(line, typeArgsClose);
                    if (typeArgsOpen > -1 && CodeText.StartsWithAtIndex(line, typeArgsOpen, "(Of ", false, true)) {
                        string typeArgs = line.Substring(typeArgsOpen, 1 + typeArgsClose - typeArgsOpen);
                        // The qualified name before "(Of" is the delegate type, and it decides the
                        // keyword only when the word "New" precedes it.
                        string typeName = IdentifierHelper.ParseQualifiedNameBefore(line.Substring(0, typeArgsOpen).TrimEnd(), -1);
                        if (typeName.Length > 0) {
                            int typeNamePos = StringUtils.LastIndexOfOrdinal(line, typeName, typeArgsOpen - 1);
                            if (CodeText.EndsWithAtIndex(line, typeNamePos - 1, "New", true, true)) {
                                // The number of type arguments is passed along so that generic
                                // delegate overloads with the same name can be told apart.
                                if (PostConversionAction.IsSubDelegate(typeName, GenericsHelper.CountTypeArguments(typeArgs))) {
                                    keyword = VBKeywords.Sub;
                                } else if (typeName == "Func") {
                                    keyword = VBKeywords.Function;
                                } else if (typeName == "Action") {
                                    keyword = VBKeywords.Sub;
                                }
                            }
                        }
                    }
                } else {
                    // Without type arguments, the name before the enclosing "(" is either a
                    // constructed delegate type or the method being called.
                    string callee = IdentifierHelper.ParseQualifiedNameBefore(line.Substring(0, enclosingOpen).TrimEnd(), -1);
                    if (callee.Length > 0) {
                        int calleePos = StringUtils.LastIndexOfOrdinal(line, callee, enclosingOpen - 1);
                        if (CodeText.EndsWithAtIndex(line, calleePos - 1, "New", true, true)) {
                            if (PostConversionAction.IsSubDelegate(callee, 0)) {
                                keyword = VBKeywords.Sub;
                            } else if (callee == "Action") {
                                keyword = VBKeywords.Sub;
                            }
                        } else if (callee[0] != '.') {
                            string arguments = Brackets.GetContents(line, enclosingOpen);
                            if (arguments.Length > 0) {
                                int argumentIndex = -1;
                                // The argument text is rebuilt with ", " separators, and the first
                                // argument whose cumulative length passes arrowPos is taken as the
                                // one containing the lambda. For "Run(a, x => y)" the second
                                // argument crosses it, giving index 1.
                                string textSoFar = line.Substring(0, enclosingOpen + 1);
                                System.Collections.Generic.List<string> argumentList = CodeText.SplitAtTopLevel(arguments, ',', false);
                                for (int argIdx = 0; argIdx < argumentList.Count; argIdx++) {
                                    if (argIdx > 0) {
                                        textSoFar += ", ";
                                    }
                                    textSoFar += argumentList[argIdx];
                                    if (textSoFar.Length > arrowPos) {
                                        argumentIndex = argIdx;
                                        break;
                                    }
                                }
                                if (argumentIndex != -1 && (SymbolTable.Instance.IsSubDelegateParameter(callee, argumentIndex) || InstantVBLogic.OperationSupport.Instance.TryRenameStaticMethod(callee, argumentIndex, ConversionScope.Instance.GetCurrentTypeShortName()))) {
                                    keyword = VBKeywords.Sub;
                                }
                            }
                        } else if (CodeText.EndsWithAtIndex(line, calleePos - 1, "Return", true, true)) {
                            keyword = VBKeywords.Function;
                        }
                    }
                }
            }
            // Covers declarations such as "Action(Of T) handler = x => ...". The first word is
            // checked as a Sub-delegate type only when a space follows it at line start.
            if (checkLineStart && keyword.Length == 0) {
                string firstWord = IdentifierHelper.ParseQualifiedNameAt(line, 0);
                if (firstWord.Length > 0) {
                    int afterFirstWord = StringUtils.IndexOfOrdinal(line, firstWord) + firstWord.Length;
                    CodeText.NextNonWhitespaceChar(line, afterFirstWord);
                    string firstWordTypeArgs;
                    // Any "(Of ...)" after the first word is captured so that its type arguments
                    // can be counted. An unclosed group counts as none.
                    if (CodeText.StartsWithAtIndex(line, afterFirstWord, "(Of ", true, true)) {
                        int typeArgsStart = line.IndexOf('(', afterFirstWord);
                        int typeArgsEnd = Brackets.FindClosingBracket(line, typeArgsStart);
                        if (typeArgsEnd > -1) {
                            firstWordTypeArgs = line.Substring(typeArgsStart, 1 + typeArgsEnd - typeArgsStart);
                        } else {
                            firstWordTypeArgs = "";
                        }
                    } else {
                        firstWordTypeArgs = "";
                    }
                    if (CodeText.StartsWithAtIndex(line, 0, firstWord + " ", true, true) && PostConversionAction.IsSubDelegate(firstWord, GenericsHelper.CountTypeArguments(firstWordTypeArgs))) {
                        keyword = VBKeywords.Sub;
                    }
                }
            }
            // The stage decides from the body's first operand. A leading "await" is skipped so
            // that the awaited expression is the one tested.
            if (keyword.Length == 0) {
                string firstBodyWord = CodeParser.GetOperandAfter(line, bodyStart - 1, OperandOptions.None).Trim();
                if (firstBodyWord.Length > 0) {
                    if (firstBodyWord == "await") {
                        int awaitPos = StringUtils.IndexOfOrdinal(line, "await", bodyStart);
                        firstBodyWord = CodeParser.GetOperandAfter(line, awaitPos + "await".Length, OperandOptions.None).Trim();
                    }
                    // "Return", "default", and "New T" without parentheses produce values and
                    // become Function. A ".Dispose()" call, "++", and "--" are statements and
                    // become Sub.
                    if (firstBodyWord == "Return") {
                        keyword = VBKeywords.Function;
                    } else if (StringUtils.EndsWithOrdinal(firstBodyWord, ".Dispose()")) {
                        keyword = VBKeywords.Sub;
                    } else if (StringUtils.EndsWithOrdinal(firstBodyWord, "++") || StringUtils.EndsWithOrdinal(firstBodyWord, "--")) {
                        keyword = VBKeywords.Sub;
                    } else if (firstBodyWord == "default") {
                        keyword = VBKeywords.Function;
                        int defaultPos = StringUtils.IndexOfOrdinal(line, "default", bodyStart);
                        line = StringUtils.ReplaceRange(line, defaultPos, "default".Length, "Nothing");
                    } else if (StringUtils.StartsWithOrdinal(firstBodyWord, VBKeywords.New + " ")) {
                        int parenPos = firstBodyWord.IndexOf('(');
                        if (parenPos > -1) {
                            int closeParenPos = Brackets.FindClosingBracket(firstBodyWord, parenPos);
                            if (closeParenPos > -1 && closeParenPos < firstBodyWord.Length - 1 && firstBodyWord[closeParenPos + 1] == '.') {
                                string memberName = firstBodyWord.Substring(closeParenPos + 2);
                                if (SymbolTable.Instance.IsSubMethod(memberName)) {
                                    keyword = VBKeywords.Sub;
                                } else if (Adjustments.IsStatementCall(memberName)) {
                                    keyword = VBKeywords.Sub;
                                }
                            }
                        } else {
                            keyword = VBKeywords.Function;
                        }
                    } else {
                        if (StringUtils.StartsWithOrdinal(firstBodyWord, "await ")) {
                            int awaitEnd = StringUtils.IndexOfOrdinal(firstBodyWord, "await") + "await".Length;
                            firstBodyWord = CodeParser.GetOperandAfter(firstBodyWord, awaitEnd, OperandOptions.None).Trim();
                        }
                        if (IsSubCall(firstBodyWord, ConversionScope.Instance.GetCurrentTypeShortName())) {
                            keyword = VBKeywords.Sub;
                        }
                    }
                    if (keyword.Length == 0) {
                        // Identity lambdas such as "(x => x)" or "x => x," are detected when the
                        // body starts with the last parameter name, which is immediately followed
                        // by ")" or ",". These become Function.
                        if (CodeText.PreviousNonWhitespaceChar(line, arrowPos - 1) != ')') {
                            string lastParameter = IdentifierHelper.ParseQualifiedNameBefore(line, arrowPos - 1);
                            if (CodeText.StartsWithAtIndex(line, bodyStart, lastParameter, true, true)) {
                                int parameterEnd = StringUtils.IndexOfOrdinal(line, lastParameter, arrowPos) + lastParameter.Length;
                                char nextChar = CodeText.NextNonWhitespaceChar(line, parameterEnd);
                                if (nextChar == ')' || nextChar == ',') {
                                    keyword = VBKeywords.Function;
                                }
                            }
                        }
                        if (keyword.Length == 0) {
                            // When the first operand is a call, its resolved type is checked as a
                            // Sub delegate. Any unresolved call defaults to Function.
                            int callParen = firstBodyWord.IndexOf('(');
                            if (callParen > -1) {
                                string calledName, calledTypeArgs, calledRest;
                                if (TypeAnalysis.TryGetExpressionType(firstBodyWord.Substring(0, callParen).TrimEnd(), out calledName, out calledTypeArgs, out calledRest, false, false)) {
                                    if (PostConversionAction.IsSubDelegate(calledName, GenericsHelper.CountTypeArguments(calledTypeArgs))) {
                                        keyword = VBKeywords.Sub;
                                    } else {
                                        keyword = VBKeywords.Function;
                                    }
                                } else {
                                    keyword = VBKeywords.Function;
                                }
                            } else {
                                // A body with no call defaults to Function, and assignments then
                                // switch it to Sub: "+=", "-=", "*=", "/=", or a single "=" that
                                // is not "==".
                                keyword = VBKeywords.Function;
                                string body = line.Substring(bodyStart).Trim();
                                if (body.Length > firstBodyWord.Length) {
                                    string restOfBody = body.Substring(firstBodyWord.Length).TrimStart();
                                    if (restOfBody.IndexOf('=') > -1) {
                                        if (StringUtils.StartsWithOrdinal(restOfBody, "+=")) {
                                            // Trailing ")" characters from the enclosing call are
                                            // stripped so that the event statement can be matched
                                            // on its own.
                                            string handlerStatement = body.TrimEnd(')');
                                            string originalHandlerStatement = handlerStatement;
                                            // For a recognised "+=" event subscription, the
                                            // statement is converted to its VB handler form and
                                            // swapped back into the line. The keyword becomes Sub
                                            // either way.
                                            if (EventHandlers.IsHandlerStatement(handlerStatement, HandlerStatement.AddHandlerStatement, context != null && context.InInitializeComponent, null)) {
                                                bool handled;
                                                EventHandlers.ConvertAddHandler(ref handlerStatement, context, null, out handled);
                                                line = CodeText.ReplaceWordOutsideLiterals(line, originalHandlerStatement, handlerStatement, false, true);
                                            }
                                            keyword = VBKeywords.Sub;
                                        } else if (StringUtils.StartsWithOrdinal(restOfBody, "-=")) {
                                            string removeStatement = body.TrimEnd(')');
                                            string originalRemoveStatement = removeStatement;
                                            if (EventHandlers.IsHandlerStatement(removeStatement, HandlerStatement.RemoveHandlerStatement, context != null && context.InInitializeComponent, null)) {
                                                EventHandlers.ConvertRemoveHandler(ref removeStatement);
                                                line = CodeText.ReplaceWordOutsideLiterals(line, originalRemoveStatement, removeStatement, false, true);
                                            }
                                            keyword = VBKeywords.Sub;
                                        } else if (StringUtils.StartsWithOrdinal(restOfBody, "*=") || StringUtils.StartsWithOrdinal(restOfBody, "/=")) {
                                            keyword = VBKeywords.Sub;
                                        } else if (restOfBody.StartsWith('=') && !StringUtils.StartsWithOrdinal(restOfBody, "==")) {
                                            keyword = VBKeywords.Sub;
                                        }
                                    }
                                }
                            }
                        }
                    }
                } else {
                    // An empty first operand leaves no evidence, so Function is chosen.
                    keyword = VBKeywords.Function;
                }
            }
            // The parenthesised form "(a, b) =>" is rewritten here, and the bare single-parameter
            // form "x =>" in the else branch.
            if (CodeText.PreviousNonWhitespaceChar(line, arrowPos - 1) == ')') {
                int parameterClose = line.LastIndexOf(')', arrowPos);
                int parameterOpen = Brackets.FindOpeningBracket(line, parameterClose);
                if (parameterOpen > -1) {
                    string parameters = GetLambdaParameters(line, parameterOpen, -1);
                    // "async(" is split into "async (" so that the word stays separate from the
                    // new keyword. The positions after the insertion shift by one.
                    if (CodeText.EndsWithAtIndex(line, parameterOpen - 1, "async", false, true)) {
                        line = line.Insert(parameterOpen, " ");
                        parameterOpen++;
                        parameterClose++;
                        arrowPos++;
                    }
                    // Replaces everything from "(" through "=>" (length 2 + arrowPos -
                    // parameterOpen) with "Keyword(params) ". RemoveDoubleSpaces then collapses
                    // the extra space before the body.
                    line = StringUtils.ReplaceRange(line, parameterOpen, 2 + arrowPos - parameterOpen, keyword + "(" + parameters + ") ");
                    // Inside a call, C# statement semicolons left before ")" or "," would break
                    // the VB expression, so they are dropped.
                    if (Brackets.IsEnclosed(line, arrowPos, BracketKind.Round)) {
                        line = CodeText.ReplaceWordOutsideLiterals(line, ";)", ")", false, true);
                        line = CodeText.ReplaceWordOutsideLiterals(line, "; )", ")", false, true);
                        line = CodeText.ReplaceWordOutsideLiterals(line, ";,", ",", false, true);
                        line = CodeText.ReplaceWordOutsideLiterals(line, "; ,", ",", false, true);
                    }
                    CodeText.RemoveDoubleSpaces(ref line);
                }
            } else {
                string parameterName = IdentifierHelper.ParseQualifiedNameBefore(line, arrowPos - 1);
                if (parameterName.Length > 0) {
                    int parameterPos = StringUtils.LastIndexOfOrdinal(line, parameterName, arrowPos);
                    if (parameterPos > 0 && CodeText.EndsWithAtIndex(line, parameterPos - 1, "async", false, true)) {
                        line = line.Insert(parameterPos, " ");
                        parameterPos++;
                        arrowPos++;
                    }
                    // For "x => y", parameterPos is 0 and arrowPos is 2, so 4 characters "x =>"
                    // become "Function(x) ". After RemoveDoubleSpaces the result is "Function(x)
                    // y".
                    line = StringUtils.ReplaceRange(line, parameterPos, 2 + arrowPos - parameterPos, keyword + "(" + parameterName.Trim() + ") ");
                    if (Brackets.IsEnclosed(line, arrowPos, BracketKind.Round)) {
                        line = CodeText.ReplaceWordOutsideLiterals(line, ";)", ")", false, true);
                        line = CodeText.ReplaceWordOutsideLiterals(line, "; )", ")", false, true);
                    }
                    CodeText.RemoveDoubleSpaces(ref line);
                }
            }
        }
    }
    /// <summary>
    /// Returns the text placed between the keyword's parentheses. nestingLevel is passed through to
    /// the parameter-list converter, and empty brackets give "".
    /// </summary>
    private static string GetLambdaParameters(string line, int openParenPos, int nestingLevel) {
        string parameterText = Brackets.GetRawContents(line, openParenPos);
        int ignoredCount;
        string result;
        if (parameterText.Length > 0) {
            bool untyped = false;
            System.Collections.Generic.List<string> parameterList = CodeText.SplitAtTopLevel(parameterText, ',', false);
            for (int index = 0; index < parameterList.Count; index++) {
                // A parameter without an inner space has no type. If any parameter is untyped, the
                // raw list is kept as is, e.g. "a, b".
                if (!parameterList[index].Trim().Contains(' ')) {
                    untyped = true;
                    break;
                }
            }
            if (untyped) {
                result = parameterText;
            } else {
                System.Collections.Generic.List<string> ignoredList;
                // Typed lists such as "int a, string b" go through the method-header parameter
                // converter, and the "ByVal " it adds is removed for lambda syntax.
                result = MethodHeaderConverter.ConvertParameterList(parameterText, true, new System.Collections.Generic.List<string>(), out ignoredList, out ignoredCount, "", false, false, true, nestingLevel, false);
                result = CodeText.ReplaceWordOutsideLiterals(result, VBKeywords.ByVal + " ", "", true, true);
            }
        } else {
            result = "";
        }
        return result;
    }
    #endregion

    #region LambdaMultiline

    /// <summary>
    /// Recursive over the shared lines list: lines consumed into a lambda are removed from it, and
    /// nested lambdas on those lines are converted first. output is passed only to recursive calls.
    /// </summary>
    public static void ConvertLambdaMultiline(ref string line, System.Collections.Generic.List<string> lines, int lineIndex, ref int lineOffset, CSharpToVbConverter context, System.Text.StringBuilder output) {
        AnonymousFunctions.ConvertAnonymousMethods(ref line); // "delegate (int x)" is the lambda "(int x) =>"
        string arrow = "=>";
        int arrowPos = -1;
        // Each search starts one past the previous arrow, which matters because the line grows or
        // shrinks as bodies are replaced by tokens.
        while ((arrowPos = CodeText.IndexOfOutsideLiterals(line, arrow, arrowPos + 1, true)) > -1) {
            if (AppCore.CancelRequested) {
                return;
            }
            int bodyStart = arrowPos + arrow.Length;
            // True when only whitespace follows the arrow, meaning the body starts on a later
            // line.
            bool arrowAtEnd = bodyStart == System.MemoryExtensions.TrimEnd(System.MemoryExtensions.AsSpan(line)).Length;
            // The condition holds only when the arrow is not at the end of the line and the next
            // non-whitespace character is "{", i.e. a same-line braced body.
            if (arrowAtEnd || bodyStart >= line.Length ? false : CodeText.NextNonWhitespaceChar(line, bodyStart) == '{') {
                int openBrace = line.IndexOf('{', bodyStart);
                int closeBrace = Brackets.FindClosingBracket(line, openBrace);
                if (closeBrace > -1) {
                    lambdaCounter++;
                    string token = LambdaTokenPrefix + lambdaCounter.ToString();
                    // The inner text between matching braces is taken as the body, and the whole
                    // braced span is replaced by the token.
                    string body = line.Substring(openBrace + 1, closeBrace - openBrace - 1).Trim();
                    line = StringUtils.ReplaceRange(line, openBrace, 1 + closeBrace - openBrace, token);
                    KeywordHelper.NormalizeLambdaBody(ref body);
                    int ignored;
                    // The body is split into separate statement lines before deciding Sub or
                    // Function. Any line starting with "Return " makes it a Function.
                    body = StatementLayout.LayOutStatements(body, out ignored, true, false, "", true);
                    System.Collections.Generic.List<string> bodyLines = CodeText.SplitLines(body);
                    string head = line.Substring(0, bodyStart);
                    // Only the head up to and including "=>" is rewritten. If
                    // ConvertLambdaContinued returns false, the line keeps its C# head.
                    if (ConvertLambdaContinued(ref head, bodyLines.Exists(bodyLine => StringUtils.StartsWithOrdinal(bodyLine.TrimStart(), VBKeywords.Return + " ")), context)) {
                        line = head + line.Substring(bodyStart);
                    }
                    // The stored block is the body re-wrapped in braces, with each line indented
                    // one level past the line's own indent.
                    System.Collections.Generic.List<string> blockLines = new System.Collections.Generic.List<string>();
                    string indent = CodeText.GetLeadingWhitespace(line);
                    blockLines.Add(indent + "{");
                    foreach (string bodyLine in bodyLines) {
                        blockLines.Add(indent + CodeFormatting.IndentString + bodyLine);
                    }
                    blockLines.Add(indent + "}");
                    lambdaBlocks.Add(token, blockLines);
                }
            } else if (arrowAtEnd) {
                // Collects every following line up to and including the lambda's closing brace.
                // Lines before the opening "{" are collected too.
                System.Collections.Generic.List<string> lambdaLines = new System.Collections.Generic.List<string>();
                bool isSub = false;
                bool returnsValue = false;
                bool awaitsValue = false;
                // find end of single statement lambda expression by ending at close curled bracket holding at same number of open brackets
                string collected = "";
                bool blockStarted = false;
                // Scanning stops either at the end of lines or when the first opened brace closes.
                // If it never closes, nothing is removed or stored.
                for (int nextIndex = lineIndex + 1; nextIndex < lines.Count; nextIndex++) {
                    string nextLine = lines[nextIndex].TrimEnd();
                    // Nothing is interpreted until a line starting with "{" appears, which marks
                    // the start of the body.
                    if (!blockStarted && CodeText.StartsWithAtIndex(nextLine, 0, '{', true)) {
                        blockStarted = true;
                    }
                    if (blockStarted) {
                        // Blank lines, comment lines, "#" directives and the literal line "ignore"
                        // are kept unconverted and not counted toward brace balance.
                        if (nextLine.Length > 0 && !CodeText.StartsWithAtIndex(nextLine, 0, Comments.CSharpCommentToken, true, true) && nextLine.TrimStart()[0] != '#' && nextLine != "ignore") {
                            string comment;
                            // The trailing comment is split off so that braces inside it are not
                            // counted. It is later re-attached with the VB comment token.
                            Comments.SplitTrailingComment(ref nextLine, out comment);
                            DeclarationHelper.ReplaceUsingAliases(ref nextLine, context.InterfaceAliases);
                            DeclarationHelper.ReplaceUsingAliases(ref nextLine, context.UsingAliases);
                            if (AppCore.CancelRequested) {
                                return;
                            }
                            // Nested lambdas on this body line are converted first, so that their
                            // braces have already become tokens before this lambda's balance is
                            // checked.
                            ConvertLambdaMultiline(ref nextLine, lines, nextIndex, ref lineOffset, context, output);
                            int previousLength = collected.Length;
                            collected += nextLine;
                            // Brace matching runs on the concatenation of all collected lines,
                            // starting from the first "{". The block ends when that brace's match
                            // is found.
                            int openBracePos = collected.IndexOf('{');
                            int closeBracePos = Brackets.FindClosingBracket(collected, openBracePos);
                            if (closeBracePos > -1) {
                                lambdaCounter++;
                                string token = LambdaTokenPrefix + lambdaCounter.ToString();
                                bool isFunction;
                                // A bare "return;" forces Sub. Otherwise a value return or an
                                // awaited non-Sub call makes it a Function, and with neither it
                                // stays Sub.
                                if (isSub) {
                                    isFunction = false;
                                } else if (returnsValue | awaitsValue) {
                                    isFunction = true;
                                } else {
                                    isFunction = false;
                                }
                                ConvertLambdaContinued(ref line, isFunction, context);
                                // Converts the closing brace's index in the concatenated text back
                                // to an index within the current line.
                                int closeInLine = closeBracePos - previousLength;
                                // Any text after the closing brace, such as ");", stays on the
                                // main line after the token.
                                if (closeInLine + 1 < nextLine.Length) {
                                    line = line + " " + token + nextLine.Substring(closeInLine + 1);
                                } else {
                                    line = line + " " + token;
                                }
                                // When the statement is still open, following lines are pulled
                                // onto the main line until one ends with ";".
                                if (!DeclarationParser.OpensBlock(line) && !line.EndsWith(';')) {
                                    // The decrement and increment cancel out, so followIndex stays
                                    // fixed. After each RemoveAt, the next line slides into the
                                    // same slot.
                                    for (int followIndex = nextIndex + 1; followIndex < lines.Count; followIndex--, followIndex++) {
                                        string followLine = lines[followIndex].TrimEnd();
                                        string followComment = "";
                                        if (followLine.Length > 0 && !CodeText.StartsWithAtIndex(followLine, 0, Comments.CSharpCommentToken, true, true) && followLine.TrimStart()[0] != '#' && followLine != "ignore") {
                                            Comments.SplitTrailingComment(ref followLine, out followComment);
                                            if (AppCore.CancelRequested) {
                                                return;
                                            }
                                            ConvertLambdaMultiline(ref followLine, lines, followIndex, ref lineOffset, context, output);
                                        }
                                        line = line + followLine.TrimStart();
                                        lines.RemoveAt(followIndex);
                                        if (followLine.EndsWith(';')) {
                                            break;
                                        }
                                    }
                                }
                                // Removes the consumed body lines from nextIndex back to lineIndex
                                // + 1. Any follow-on lines after them have already been removed.
                                for (int removeIndex = nextIndex; removeIndex >= lineIndex + 1; removeIndex--) {
                                    lines.RemoveAt(removeIndex);
                                }
                                // The stored last line ends at the closing brace, and its
                                // split-off comment is re-attached in VB form.
                                if (comment.Length > 0) {
                                    lambdaLines.Add(nextLine.Substring(0, closeInLine + 1) + " " + Comments.VBCommentToken + comment);
                                } else {
                                    lambdaLines.Add(nextLine.Substring(0, closeInLine + 1));
                                }
                                lambdaBlocks.Add(token, lambdaLines);
                                break;
                            }
                            if (comment.Length > 0) {
                                lambdaLines.Add(nextLine + " " + Comments.VBCommentToken + comment);
                            } else {
                                lambdaLines.Add(nextLine);
                            }
                            // Only the first "return" or "await " line decides the kind. Later
                            // lines are not checked once a flag is set.
                            if (!isSub && !returnsValue) {
                                if (CodeText.StartsWithAtIndex(nextLine, 0, CSharpKeywords.Return, true, true)) {
                                    if (nextLine.Trim().TrimEnd(';') == CSharpKeywords.Return) {
                                        isSub = true;
                                    } else {
                                        returnsValue = true;
                                    }
                                } else if (CodeText.StartsWithAtIndex(nextLine, 0, "await ", true, false)) {
                                    int awaitEnd = StringUtils.IndexOfOrdinal(nextLine, "await") + "await".Length;
                                    if (IsSubCall(CodeParser.GetOperandAfter(nextLine, awaitEnd, OperandOptions.None).Trim(), ConversionScope.Instance.GetCurrentTypeShortName())) {
                                        isSub = true;
                                    } else {
                                        awaitsValue = true;
                                    }
                                }
                            }
                        } else {
                            // Comments, directives and blank lines inside the body are kept
                            // verbatim in the stored block.
                            lambdaLines.Add(nextLine);
                        }
                    } else {
                        lambdaLines.Add(nextLine);
                    }
                }
            }
        }
    }
    #endregion

    #region LambdaMultilineOutput

    /// <summary>
    /// Replaces every placeholder token in line with its stored body and appends the line plus the
    /// bodies to output. Returns true only when something was written; otherwise the line's text
    /// after any handled tokens is left for the caller.
    /// </summary>
    public static bool OutputLambdaMultiline(ref string line, System.Text.StringBuilder output, CSharpToVbConverter context) {
        System.Collections.Generic.Stack<System.Collections.Generic.List<string>> pending = null;
        int tokenPos;
        // Tokens are taken from the rightmost one leftwards. Each pass cuts the line just before
        // the token, so the next search sees only earlier text.
        while ((tokenPos = StringUtils.LastIndexOfOrdinal(line, LambdaTokenPrefix, line.Length - 1)) > -1) {
            if (AppCore.CancelRequested) {
                return false;
            }
            // An unregistered token stops the pass with false. Any tokens already cut from the
            // line on this call stay removed from line and from lambdaBlocks.
            string token = IdentifierHelper.ParseIdentifierAt(line, tokenPos);
            if (token.Length == 0) {
                return false;
            }
            if (!lambdaBlocks.ContainsKey(token)) {
                return false;
            }
            string trailing;
            int tokenEnd = tokenPos + token.Length;
            if (tokenEnd < line.Length) {
                trailing = line.Substring(tokenEnd);
            } else {
                trailing = "";
            }
            // The line is truncated at the token, and the text after it is kept separately in
            // trailing.
            line = line.Substring(0, tokenPos).TrimEnd();
            System.Collections.Generic.List<string> lambdaLines = lambdaBlocks[token];
            bool isFunction = false;
            // The body is treated as a Function body only when the text before the token ends in
            // "Function(...)", as written by ConvertLambdaContinued.
            if (line.EndsWith(')')) {
                int openParen = Brackets.FindOpeningBracket(line, line.Length - 1);
                if (openParen > -1 && CodeText.EndsWithAtIndex(line, openParen - 1, "Function", true, true)) {
                    isFunction = true;
                }
            }
            // Translates the stored lines in place. The same list object is then pushed, so its
            // new contents are what get written.
            CleanUpAndAddBackLines(lambdaLines, context, isFunction, CodeText.GetLeadingWhitespace(line));
            if (trailing.Length > 0) {
                // Closing text after the token, e.g. ")", goes at the end of the body's last line.
                lambdaLines[lambdaLines.Count - 1] += trailing;
            }
            if (pending == null) {
                pending = new System.Collections.Generic.Stack<System.Collections.Generic.List<string>>();
            }
            // Pushed right-to-left and popped left-to-right, so the bodies are written in the
            // order their tokens appeared in the line.
            pending.Push(lambdaLines);
            lambdaBlocks.Remove(token);
        }
        // The remaining head line is written first, each piece preceded by CRLF, then the body
        // lines.
        if (pending != null) {
            if (line.Length > 0) {
                output.Append("\r\n" + line);
            }
            while (pending.Count > 0) {
                System.Collections.Generic.List<string> lines = pending.Pop();
                for (int index = 0; index < lines.Count; index++) {
                    output.Append("\r\n" + lines[index]);
                }
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Rebuilds lines in place as the translated lambda body, reindented to the given indent.
    /// </summary>
    private static void CleanUpAndAddBackLines(System.Collections.Generic.List<string> lines, CSharpToVbConverter context, bool isFunction, string indent) {
        StatementLayout.Reindent(lines, indent);
        string text = "";
        for (int index = 0; index < lines.Count; index++) {
            string lambdaLine = lines[index];
            if (index > 0) {
                text += "\r\n";
            }
            text += lambdaLine;
        }
        // Conversion notes are cleared just before translating the body.
        ConversionNotes.Clear();
        // After translation, trailing whitespace and leading CR/LF characters are trimmed, so the
        // first body line is not blank.
        text = InstantVBLogic.VBHelper.TranslateLambdaBody(text, context, isFunction, indent).TrimEnd().TrimStart(new char[]{'\n', '\r'});
        lines.Clear();
        lines.AddRange(CodeText.SplitLines(text));
    }
    #endregion

    #region LambdaContinued

    /// <summary>
    /// Rewrites a head ending in "=&gt;" into "Sub(params)" or "Function(params)", dropping the
    /// arrow. For "Foo(x =&gt;" the parameter is first wrapped to give "Foo((x) =&gt;", then the
    /// result is "Foo(Function(x)". Needs a non-null context; returns true only when rewritten.
    /// </summary>
    private static bool ConvertLambdaContinued(ref string line, bool isFunction, CSharpToVbConverter context) {
        // check for any parameter check before lambda symbol
        if (StringUtils.EndsWithOrdinal(line, "=>")) {
            // The last "=>" is taken, since the line ends with it.
            int arrowPos = StringUtils.LastIndexOfOrdinal(line, "=>");
            int parameterOpen;
            int parameterClose;
            // A ")" before the arrow means an already parenthesised parameter list. If its opening
            // bracket is not found, nothing is changed.
            if (CodeText.PreviousNonWhitespaceChar(line, arrowPos - 1) == ')') {
                parameterClose = line.LastIndexOf(')', arrowPos - 1);
                parameterOpen = Brackets.FindOpeningBracket(line, parameterClose);
                if (parameterOpen == -1) {
                    return false;
                }
                // the word preceding the open parean on the left is "Async" or "Static async"
                if (CodeText.EndsWithAtIndex(line, parameterOpen - 1, "async", false, true)) {
                    // so add a space between it and parean to ensure the word isn't mistaken for a parameter
                    line = line.Insert(parameterOpen, " ");
                    parameterOpen++;
                }
            } else {
                // A bare parameter name is wrapped in parentheses, so that both forms share the
                // same parameter-list handling below.
                string parameterName = IdentifierHelper.ParseQualifiedNameBefore(line, arrowPos - 1);
                int parameterPos = StringUtils.LastIndexOfOrdinal(line, parameterName, arrowPos);
                // the word preceding on the left is "Async" or "Static async"
                if (parameterPos > 0 && CodeText.EndsWithAtIndex(line, parameterPos - 1, "async", false, true)) {
                    // so add a space between it and parameter to ensure it isn't mistaken as an attribute
                    line = line.Insert(parameterPos, " ");
                    parameterPos++;
                }
                line = StringUtils.ReplaceRange(line, parameterPos, parameterName.Length, "(" + parameterName + ")");
                parameterOpen = parameterPos;
                // The first ")" after the inserted "(" is the one just added around the bare
                // parameter.
                parameterClose = line.IndexOf(')', parameterOpen + 1);
            }
            if (parameterClose > -1) {
                // add lambda variables as Nothing to parameters on left
                string parameters = GetLambdaParameters(line, parameterOpen, context.OpenBlocks.Count);
                // Everything from the parameter list onward, including "=>", is replaced, and
                // context.OpenBlocks.Count is passed as the nesting level.
                line = line.Substring(0, parameterOpen) + (isFunction ? VBKeywords.Function : VBKeywords.Sub) + "(" + parameters + ")";
                return true; // complete
            }
        }
        return false;
    }
    /// <summary>
    /// An expression counts as a Sub call if the symbol table knows it as one, if it is a
    /// statement-form call, or if it is a static reference that converts for the given type scope.
    /// </summary>
    private static bool IsSubCall(string expression, string scope) {
        return SymbolTable.Instance.IsSubCall(expression) || Adjustments.IsStatementCall(expression) || InstantVBLogic.OperationSupport.Instance.TryConvertStaticReference(expression, scope);
    }
    #endregion

    #region Global

    /// <summary>
    /// Maps each placeholder token to its stored body lines. Entries are added by
    /// ConvertLambdaMultiline and removed by OutputLambdaMultiline once written. Reset empties it.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> lambdaBlocks = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();
    #endregion
    #endregion
}
