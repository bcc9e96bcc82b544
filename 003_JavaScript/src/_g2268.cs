internal static class LambdaConverter {
    private const string LambdaTokenPrefix = "DorbevoLambdaToken";
    private static int lambdaCounter;
    #region Methods

    public static void Reset() {
        lambdaCounter = 0;
        lambdaBlocks.Clear();
    }

    #region Lambda

    public static void ConvertLambda(ref string line, bool checkLineStart, _g2323 context) {
        int arrowPos = -1;
        while ((arrowPos = _g1465._g1507(line, "=>", arrowPos + 1, true)) > -1) {
            if (AppCore._g55) {
                return;
            }
            int bodyStart = arrowPos + "=>".Length;
            if (bodyStart == line.Length || string.IsNullOrWhiteSpace(line.Substring(bodyStart))) {
                return;
            }
            string keyword = "";
            if (_g327._g339(line, arrowPos, _g325.Round)) {
                int enclosingOpen = _g327.ElvaLin_g331(line, arrowPos, _g325.Round);
                if (enclosingOpen - 1 < line.Length && _g1465._g1522(line, enclosingOpen - 1) == ')') {
                    int typeArgsClose = line.LastIndexOf(')', enclosingOpen - 1);
                    int typeArgsOpen = _g327._g333(line, typeArgsClose);
                    if (typeArgsOpen > -1 && _g1465.ElvaLin_g1481(line, typeArgsOpen, "(Of ", false, true)) {
                        string typeArgs = line.Substring(typeArgsOpen, 1 + typeArgsClose - typeArgsOpen);
                        string typeName = _g947._g954(line.Substring(0, typeArgsOpen).TrimEnd(), -1);
                        if (typeName.Length > 0) {
                            int typeNamePos = _g1432._g1448(line, typeName, typeArgsOpen - 1);
                            if (_g1465._g1482(line, typeNamePos - 1, "New", true, true)) {
                                if (_g2108._g2122(typeName, ElvaLin_g921._g930(typeArgs))) {
                                    keyword = _g1962.ElvaLin_g2046;
                                } else if (typeName == "Func") {
                                    keyword = _g1962._g487;
                                } else if (typeName == "Action") {
                                    keyword = _g1962.ElvaLin_g2046;
                                }
                            }
                        }
                    }
                } else {
                    string callee = _g947._g954(line.Substring(0, enclosingOpen).TrimEnd(), -1);
                    if (callee.Length > 0) {
                        int calleePos = _g1432._g1448(line, callee, enclosingOpen - 1);
                        if (_g1465._g1482(line, calleePos - 1, "New", true, true)) {
                            if (_g2108._g2122(callee, 0)) {
                                keyword = _g1962.ElvaLin_g2046;
                            } else if (callee == "Action") {
                                keyword = _g1962.ElvaLin_g2046;
                            }
                        } else if (callee[0] != '.') {
                            string arguments = _g327._g329(line, enclosingOpen);
                            if (arguments.Length > 0) {
                                int argumentIndex = -1;
                                string textSoFar = line.Substring(0, enclosingOpen + 1);
                                System.Collections.Generic.List<string> argumentList = _g1465.ElvaLin_g1501(arguments, ',', false);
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
                                if (argumentIndex != -1 && (_g2669.ElvaLin_g2136._g2147(callee, argumentIndex) || _g2135.ElvaLin_g2136._g2147(callee, argumentIndex, _g2614.ElvaLin_g2136._g1244()))) {
                                    keyword = _g1962.ElvaLin_g2046;
                                }
                            }
                        } else if (_g1465._g1482(line, calleePos - 1, "Return", true, true)) {
                            keyword = _g1962._g487;
                        }
                    }
                }
            }
            if (checkLineStart && keyword.Length == 0) {
                string firstWord = _g947._g957(line, 0);
                if (firstWord.Length > 0) {
                    int afterFirstWord = _g1432._g1443(line, firstWord) + firstWord.Length;
                    _g1465._g1520(line, afterFirstWord);
                    string firstWordTypeArgs;
                    if (_g1465.ElvaLin_g1481(line, afterFirstWord, "(Of ", true, true)) {
                        int typeArgsStart = line.IndexOf('(', afterFirstWord);
                        int typeArgsEnd = _g327._g332(line, typeArgsStart);
                        if (typeArgsEnd > -1) {
                            firstWordTypeArgs = line.Substring(typeArgsStart, 1 + typeArgsEnd - typeArgsStart);
                        } else {
                            firstWordTypeArgs = "";
                        }
                    } else {
                        firstWordTypeArgs = "";
                    }
                    if (_g1465.ElvaLin_g1481(line, 0, firstWord + " ", true, true) && _g2108._g2122(firstWord, ElvaLin_g921._g930(firstWordTypeArgs))) {
                        keyword = _g1962.ElvaLin_g2046;
                    }
                }
            }
            if (keyword.Length == 0) {
                string firstBodyWord = ElvaLin_g1536._g1600(line, bodyStart - 1, _g1534.None).Trim();
                if (firstBodyWord.Length > 0) {
                    if (firstBodyWord == "await") {
                        int awaitPos = _g1432._g1443(line, "await", bodyStart);
                        firstBodyWord = ElvaLin_g1536._g1600(line, awaitPos + "await".Length, _g1534.None).Trim();
                    }
                    if (firstBodyWord == "Return") {
                        keyword = _g1962._g487;
                    } else if (_g1432.ElvaLin_g1441(firstBodyWord, ".Dispose()")) {
                        keyword = _g1962.ElvaLin_g2046;
                    } else if (_g1432.ElvaLin_g1441(firstBodyWord, "++") || _g1432.ElvaLin_g1441(firstBodyWord, "--")) {
                        keyword = _g1962.ElvaLin_g2046;
                    } else if (firstBodyWord == "default") {
                        keyword = _g1962._g487;
                        int defaultPos = _g1432._g1443(line, "default", bodyStart);
                        line = _g1432._g1437(line, defaultPos, "default".Length, "Nothing");
                    } else if (_g1432._g1439(firstBodyWord, _g1962._g767 + " ")) {
                        int parenPos = firstBodyWord.IndexOf('(');
                        if (parenPos > -1) {
                            int closeParenPos = _g327._g332(firstBodyWord, parenPos);
                            if (closeParenPos > -1 && closeParenPos < firstBodyWord.Length - 1 && firstBodyWord[closeParenPos + 1] == '.') {
                                string memberName = firstBodyWord.Substring(closeParenPos + 2);
                                if (_g2669.ElvaLin_g2136._g1394(memberName)) {
                                    keyword = _g1962.ElvaLin_g2046;
                                } else if (_g2437.ElvaLin_g2451(memberName)) {
                                    keyword = _g1962.ElvaLin_g2046;
                                }
                            }
                        } else {
                            keyword = _g1962._g487;
                        }
                    } else {
                        if (_g1432._g1439(firstBodyWord, "await ")) {
                            int awaitEnd = _g1432._g1443(firstBodyWord, "await") + "await".Length;
                            firstBodyWord = ElvaLin_g1536._g1600(firstBodyWord, awaitEnd, _g1534.None).Trim();
                        }
                        if (IsSubCall(firstBodyWord, _g2614.ElvaLin_g2136._g1244())) {
                            keyword = _g1962.ElvaLin_g2046;
                        }
                    }
                    if (keyword.Length == 0) {
                        if (_g1465._g1522(line, arrowPos - 1) != ')') {
                            string lastParameter = _g947._g954(line, arrowPos - 1);
                            if (_g1465.ElvaLin_g1481(line, bodyStart, lastParameter, true, true)) {
                                int parameterEnd = _g1432._g1443(line, lastParameter, arrowPos) + lastParameter.Length;
                                char nextChar = _g1465._g1520(line, parameterEnd);
                                if (nextChar == ')' || nextChar == ',') {
                                    keyword = _g1962._g487;
                                }
                            }
                        }
                        if (keyword.Length == 0) {
                            int callParen = firstBodyWord.IndexOf('(');
                            if (callParen > -1) {
                                string calledName, calledTypeArgs, calledRest;
                                if (_g1768.ElvaLin_g156(firstBodyWord.Substring(0, callParen).TrimEnd(), out calledName, out calledTypeArgs, out calledRest, false, false)) {
                                    if (_g2108._g2122(calledName, ElvaLin_g921._g930(calledTypeArgs))) {
                                        keyword = _g1962.ElvaLin_g2046;
                                    } else {
                                        keyword = _g1962._g487;
                                    }
                                } else {
                                    keyword = _g1962._g487;
                                }
                            } else {
                                keyword = _g1962._g487;
                                string body = line.Substring(bodyStart).Trim();
                                if (body.Length > firstBodyWord.Length) {
                                    string restOfBody = body.Substring(firstBodyWord.Length).TrimStart();
                                    if (restOfBody.IndexOf('=') > -1) {
                                        if (_g1432._g1439(restOfBody, "+=")) {
                                            string handlerStatement = body.TrimEnd(')');
                                            string originalHandlerStatement = handlerStatement;
                                            if (_g2243._g597(handlerStatement, _g584.AddHandlerStatement, context != null && context._g2349, null)) {
                                                bool handled;
                                                _g2243._g2245(ref handlerStatement, context, null, out handled);
                                                line = _g1465._g1500(line, originalHandlerStatement, handlerStatement, false, true);
                                            }
                                            keyword = _g1962.ElvaLin_g2046;
                                        } else if (_g1432._g1439(restOfBody, "-=")) {
                                            string removeStatement = body.TrimEnd(')');
                                            string originalRemoveStatement = removeStatement;
                                            if (_g2243._g597(removeStatement, _g584.RemoveHandlerStatement, context != null && context._g2349, null)) {
                                                _g2243._g2244(ref removeStatement);
                                                line = _g1465._g1500(line, originalRemoveStatement, removeStatement, false, true);
                                            }
                                            keyword = _g1962.ElvaLin_g2046;
                                        } else if (_g1432._g1439(restOfBody, "*=") || _g1432._g1439(restOfBody, "/=")) {
                                            keyword = _g1962.ElvaLin_g2046;
                                        } else if (restOfBody.StartsWith('=') && !_g1432._g1439(restOfBody, "==")) {
                                            keyword = _g1962.ElvaLin_g2046;
                                        }
                                    }
                                }
                            }
                        }
                    }
                } else {
                    keyword = _g1962._g487;
                }
            }
            if (_g1465._g1522(line, arrowPos - 1) == ')') {
                int parameterClose = line.LastIndexOf(')', arrowPos);
                int parameterOpen = _g327._g333(line, parameterClose);
                if (parameterOpen > -1) {
                    string parameters = GetLambdaParameters(line, parameterOpen, -1);
                    if (_g1465._g1482(line, parameterOpen - 1, "async", false, true)) {
                        line = line.Insert(parameterOpen, " ");
                        parameterOpen++;
                        parameterClose++;
                        arrowPos++;
                    }
                    line = _g1432._g1437(line, parameterOpen, 2 + arrowPos - parameterOpen, keyword + "(" + parameters + ") ");
                    if (_g327._g339(line, arrowPos, _g325.Round)) {
                        line = _g1465._g1498(line, ";)", ")", false, true);
                        line = _g1465._g1498(line, "; )", ")", false, true);
                        line = _g1465._g1498(line, ";,", ",", false, true);
                        line = _g1465._g1498(line, "; ,", ",", false, true);
                    }
                    _g1465._g1508(ref line);
                }
            } else {
                string parameterName = _g947._g954(line, arrowPos - 1);
                if (parameterName.Length > 0) {
                    int parameterPos = _g1432._g1448(line, parameterName, arrowPos);
                    if (parameterPos > 0 && _g1465._g1482(line, parameterPos - 1, "async", false, true)) {
                        line = line.Insert(parameterPos, " ");
                        parameterPos++;
                        arrowPos++;
                    }
                    line = _g1432._g1437(line, parameterPos, 2 + arrowPos - parameterPos, keyword + "(" + parameterName.Trim() + ") ");
                    if (_g327._g339(line, arrowPos, _g325.Round)) {
                        line = _g1465._g1498(line, ";)", ")", false, true);
                        line = _g1465._g1498(line, "; )", ")", false, true);
                    }
                    _g1465._g1508(ref line);
                }
            }
        }
    }
    private static string GetLambdaParameters(string line, int openParenPos, int nestingLevel) {
        string parameterText = _g327._g328(line, openParenPos);
        int ignoredCount;
        string result;
        if (parameterText.Length > 0) {
            bool untyped = false;
            System.Collections.Generic.List<string> parameterList = _g1465.ElvaLin_g1501(parameterText, ',', false);
            for (int index = 0; index < parameterList.Count; index++) {
                if (!parameterList[index].Trim().Contains(' ')) {
                    untyped = true;
                    break;
                }
            }
            if (untyped) {
                result = parameterText;
            } else {
                System.Collections.Generic.List<string> ignoredList;
                result = _g2429.ElvaLin_g2431(parameterText, true, new System.Collections.Generic.List<string>(), out ignoredList, out ignoredCount, "", false, false, true, nestingLevel, false);
                result = _g1465._g1500(result, _g1962.ElvaLin_g1966 + " ", "", true, true);
            }
        } else {
            result = "";
        }
        return result;
    }
    #endregion

    #region LambdaMultiline

    public static void ConvertLambdaMultiline(ref string line, System.Collections.Generic.List<string> lines, int lineIndex, ref int lineOffset, _g2323 context, System.Text.StringBuilder output) {
        AnonymousFunctions.ConvertAnonymousMethods(ref line); // "delegate (int x)" is the lambda "(int x) =>"
        string arrow = "=>";
        int arrowPos = -1;
        while ((arrowPos = _g1465._g1504(line, arrow, arrowPos + 1, true)) > -1) {
            if (AppCore._g55) {
                return;
            }
            int bodyStart = arrowPos + arrow.Length;
            bool arrowAtEnd = bodyStart == System.MemoryExtensions.TrimEnd(System.MemoryExtensions.AsSpan(line)).Length;
            if (arrowAtEnd || bodyStart >= line.Length ? false : _g1465._g1520(line, bodyStart) == '{') {
                int openBrace = line.IndexOf('{', bodyStart);
                int closeBrace = _g327._g332(line, openBrace);
                if (closeBrace > -1) {
                    lambdaCounter++;
                    string token = LambdaTokenPrefix + lambdaCounter.ToString();
                    string body = line.Substring(openBrace + 1, closeBrace - openBrace - 1).Trim();
                    line = _g1432._g1437(line, openBrace, 1 + closeBrace - openBrace, token);
                    _g965.ElvaLin_g1001(ref body);
                    int ignored;
                    body = _g514._g533(body, out ignored, true, false, "", true);
                    System.Collections.Generic.List<string> bodyLines = _g1465._g1480(body);
                    string head = line.Substring(0, bodyStart);
                    if (ConvertLambdaContinued(ref head, bodyLines.Exists(bodyLine => _g1432._g1439(bodyLine.TrimStart(), _g1962._g778 + " ")), context)) {
                        line = head + line.Substring(bodyStart);
                    }
                    System.Collections.Generic.List<string> blockLines = new System.Collections.Generic.List<string>();
                    string indent = _g1465.ElvaLin_g1476(line);
                    blockLines.Add(indent + "{");
                    foreach (string bodyLine in bodyLines) {
                        blockLines.Add(indent + _g1892._g1907 + bodyLine);
                    }
                    blockLines.Add(indent + "}");
                    lambdaBlocks.Add(token, blockLines);
                }
            } else if (arrowAtEnd) {
                System.Collections.Generic.List<string> lambdaLines = new System.Collections.Generic.List<string>();
                bool isSub = false;
                bool returnsValue = false;
                bool awaitsValue = false;
                // find end of single statement lambda expression by ending at close curled bracket holding at same number of open brackets
                string collected = "";
                bool blockStarted = false;
                for (int nextIndex = lineIndex + 1; nextIndex < lines.Count; nextIndex++) {
                    string nextLine = lines[nextIndex].TrimEnd();
                    if (!blockStarted && _g1465.ElvaLin_g1481(nextLine, 0, '{', true)) {
                        blockStarted = true;
                    }
                    if (blockStarted) {
                        if (nextLine.Length > 0 && !_g1465.ElvaLin_g1481(nextLine, 0, _g358.ElvaLin_g361, true, true) && nextLine.TrimStart()[0] != '#' && nextLine != "ignore") {
                            string comment;
                            _g358._g367(ref nextLine, out comment);
                            _g557._g582(ref nextLine, context._g2344);
                            _g557._g582(ref nextLine, context._g2345);
                            if (AppCore._g55) {
                                return;
                            }
                            ConvertLambdaMultiline(ref nextLine, lines, nextIndex, ref lineOffset, context, output);
                            int previousLength = collected.Length;
                            collected += nextLine;
                            int openBracePos = collected.IndexOf('{');
                            int closeBracePos = _g327._g332(collected, openBracePos);
                            if (closeBracePos > -1) {
                                lambdaCounter++;
                                string token = LambdaTokenPrefix + lambdaCounter.ToString();
                                bool isFunction;
                                if (isSub) {
                                    isFunction = false;
                                } else if (returnsValue | awaitsValue) {
                                    isFunction = true;
                                } else {
                                    isFunction = false;
                                }
                                ConvertLambdaContinued(ref line, isFunction, context);
                                int closeInLine = closeBracePos - previousLength;
                                if (closeInLine + 1 < nextLine.Length) {
                                    line = line + " " + token + nextLine.Substring(closeInLine + 1);
                                } else {
                                    line = line + " " + token;
                                }
                                if (!ElvaLin_g586._g632(line) && !line.EndsWith(';')) {
                                    for (int followIndex = nextIndex + 1; followIndex < lines.Count; followIndex--, followIndex++) {
                                        string followLine = lines[followIndex].TrimEnd();
                                        string followComment = "";
                                        if (followLine.Length > 0 && !_g1465.ElvaLin_g1481(followLine, 0, _g358.ElvaLin_g361, true, true) && followLine.TrimStart()[0] != '#' && followLine != "ignore") {
                                            _g358._g367(ref followLine, out followComment);
                                            if (AppCore._g55) {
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
                                for (int removeIndex = nextIndex; removeIndex >= lineIndex + 1; removeIndex--) {
                                    lines.RemoveAt(removeIndex);
                                }
                                if (comment.Length > 0) {
                                    lambdaLines.Add(nextLine.Substring(0, closeInLine + 1) + " " + _g358._g360 + comment);
                                } else {
                                    lambdaLines.Add(nextLine.Substring(0, closeInLine + 1));
                                }
                                lambdaBlocks.Add(token, lambdaLines);
                                break;
                            }
                            if (comment.Length > 0) {
                                lambdaLines.Add(nextLine + " " + _g358._g360 + comment);
                            } else {
                                lambdaLines.Add(nextLine);
                            }
                            if (!isSub && !returnsValue) {
                                if (_g1465.ElvaLin_g1481(nextLine, 0, _g738._g778, true, true)) {
                                    if (nextLine.Trim().TrimEnd(';') == _g738._g778) {
                                        isSub = true;
                                    } else {
                                        returnsValue = true;
                                    }
                                } else if (_g1465.ElvaLin_g1481(nextLine, 0, "await ", true, false)) {
                                    int awaitEnd = _g1432._g1443(nextLine, "await") + "await".Length;
                                    if (IsSubCall(ElvaLin_g1536._g1600(nextLine, awaitEnd, _g1534.None).Trim(), _g2614.ElvaLin_g2136._g1244())) {
                                        isSub = true;
                                    } else {
                                        awaitsValue = true;
                                    }
                                }
                            }
                        } else {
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

    public static bool OutputLambdaMultiline(ref string line, System.Text.StringBuilder output, _g2323 context) {
        System.Collections.Generic.Stack<System.Collections.Generic.List<string>> pending = null;
        int tokenPos;
        while ((tokenPos = _g1432._g1448(line, LambdaTokenPrefix, line.Length - 1)) > -1) {
            if (AppCore._g55) {
                return false;
            }
            string token = _g947.ElvaLin_g956(line, tokenPos);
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
            line = line.Substring(0, tokenPos).TrimEnd();
            System.Collections.Generic.List<string> lambdaLines = lambdaBlocks[token];
            bool isFunction = false;
            if (line.EndsWith(')')) {
                int openParen = _g327._g333(line, line.Length - 1);
                if (openParen > -1 && _g1465._g1482(line, openParen - 1, "Function", true, true)) {
                    isFunction = true;
                }
            }
            CleanUpAndAddBackLines(lambdaLines, context, isFunction, _g1465.ElvaLin_g1476(line));
            if (trailing.Length > 0) {
                lambdaLines[lambdaLines.Count - 1] += trailing;
            }
            if (pending == null) {
                pending = new System.Collections.Generic.Stack<System.Collections.Generic.List<string>>();
            }
            pending.Push(lambdaLines);
            lambdaBlocks.Remove(token);
        }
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
    private static void CleanUpAndAddBackLines(System.Collections.Generic.List<string> lines, _g2323 context, bool isFunction, string indent) {
        _g514.Reindent(lines, indent);
        string text = "";
        for (int index = 0; index < lines.Count; index++) {
            string lambdaLine = lines[index];
            if (index > 0) {
                text += "\r\n";
            }
            text += lambdaLine;
        }
        ElvaLin_g1041._g1055();
        text = _g2319._g2322(text, context, isFunction, indent).TrimEnd().TrimStart(new char[]{'\n', '\r'});
        lines.Clear();
        lines.AddRange(_g1465._g1480(text));
    }
    #endregion

    #region LambdaContinued

    private static bool ConvertLambdaContinued(ref string line, bool isFunction, _g2323 context) {
        // check for any parameter check before lambda symbol
        if (_g1432.ElvaLin_g1441(line, "=>")) {
            int arrowPos = _g1432._g1448(line, "=>");
            int parameterOpen;
            int parameterClose;
            if (_g1465._g1522(line, arrowPos - 1) == ')') {
                parameterClose = line.LastIndexOf(')', arrowPos - 1);
                parameterOpen = _g327._g333(line, parameterClose);
                if (parameterOpen == -1) {
                    return false;
                }
                // the word preceding the open parean on the left is "Async" or "Static async"
                if (_g1465._g1482(line, parameterOpen - 1, "async", false, true)) {
                    // so add a space between it and parean to ensure the word isn't mistaken for a parameter
                    line = line.Insert(parameterOpen, " ");
                    parameterOpen++;
                }
            } else {
                string parameterName = _g947._g954(line, arrowPos - 1);
                int parameterPos = _g1432._g1448(line, parameterName, arrowPos);
                // the word preceding on the left is "Async" or "Static async"
                if (parameterPos > 0 && _g1465._g1482(line, parameterPos - 1, "async", false, true)) {
                    // so add a space between it and parameter to ensure it isn't mistaken as an attribute
                    line = line.Insert(parameterPos, " ");
                    parameterPos++;
                }
                line = _g1432._g1437(line, parameterPos, parameterName.Length, "(" + parameterName + ")");
                parameterOpen = parameterPos;
                parameterClose = line.IndexOf(')', parameterOpen + 1);
            }
            if (parameterClose > -1) {
                // add lambda variables as Nothing to parameters on left
                string parameters = GetLambdaParameters(line, parameterOpen, context._g2343.Count);
                line = line.Substring(0, parameterOpen) + (isFunction ? _g1962._g487 : _g1962.ElvaLin_g2046) + "(" + parameters + ")";
                return true; // complete
            }
        }
        return false;
    }
    private static bool IsSubCall(string expression, string scope) {
        return _g2669.ElvaLin_g2136._g2158(expression) || _g2437.ElvaLin_g2451(expression) || _g2135.ElvaLin_g2136._g2158(expression, scope);
    }
    #endregion

    #region Global

    private static readonly System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> lambdaBlocks = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();
    #endregion
    #endregion
}
