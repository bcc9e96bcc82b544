using System.Collections.Generic;
using System.Text;


using System;
using System.IO.Compression;
using System.Linq;
using Array = System.Array;
using System.Collections.Concurrent;
using System.Collections.Immutable;



using System.Runtime.InteropServices;


using Object = System.Object;

using InstantVBLogic;

internal sealed partial class _g2323
{
    private void Copyright_LorriVik_g2366(ref string line, out bool isBlockLine, out bool handled, bool suppressFlush, StringBuilder output, List<string> lines, int index, ref int lineOffset, ref string trailingComment, ref bool pendingFlag, _g1288 blockContext)
    {
        handled = false;

        bool isTry, isCatch, isFinally, isGet, isSet, isElse, isDoWhile, isChecked, isUnchecked, isUnsafe, isOpenBrace, isCloseBrace, isBreak, closesPendingBlock, isAddAccessor, isRemoveAccessor;
        _g2419(ref line, out isBlockLine, out isTry, out isCatch, out isFinally, out isGet, out isSet, out isElse, out isDoWhile, out isChecked, out isUnchecked, out isUnsafe, out isOpenBrace, out isCloseBrace, out isBreak, out closesPendingBlock, out isAddAccessor, out isRemoveAccessor);

        if (isBlockLine)
        {
            line = line.TrimEnd([';', ' ']);

            if (isOpenBrace)
            {
                _g2219 currentBlock;
                if (_g2343.Count > 0)
                    currentBlock = _g2343.Peek();
                else
                    currentBlock = new _g2219(_g2218.UnknownBlock, "");

                if (_g2343.Count > 0 && currentBlock.Copyright_LorriVik_g2226 != _g683.WaitingForClosingBrace)
                    currentBlock._g2228();
                else if ((!Copyright_LorriVik_g2351 || _g2343.Count > 0 && currentBlock._g2225 == _g2218.SwitchBlock))
                    _g2343.Push(new _g2219(_g2218.UnknownBlock, _g683.WaitingForClosingBrace, CodeText.GetLeadingWhitespace(line)));
                else if (Copyright_LorriVik_g2351)
                {
                    string indent = CodeText.GetLeadingWhitespace(line);

                    _g2343.Push(new _g2219(_g2218.IfBlock, _g683.WaitingForClosingBrace, indent));
                    output.Append("\r\n" + indent + VBKeywords.If + " True " + VBKeywords.Then);
                }
                else if (currentBlock.Copyright_LorriVik_g2226 == _g683.WaitingForClosingBrace)
                    currentBlock._g2228();

                if (trailingComment.Length > 0)
                {
                    output.Append(" " + Comments.VBCommentToken + trailingComment);
                    trailingComment = "";
                }

                handled = true;
                return;
            }
            else if (isCloseBrace)
            {
                if (_g2343.Count > 0)
                {
                    bool closedClass, closedStruct, closedModule, closedEnum, closedInterface, closedEvent, namespaceClosed, hasRaiseMethod;
                    _g2219 closedBlock = Copyright_LorriVik_g2426(lines, index, true, out closedClass, out closedStruct, out closedModule, out closedEnum, out closedInterface, out closedEvent, out namespaceClosed, out hasRaiseMethod);

                    if (closedEvent)
                    {
                        Copyright_LorriVik_g2356();

                        if (hasRaiseMethod)
                        {
                            string parameters;
                            string typeArguments;
                            int ofIndex = CodeText.IndexOfOutsideLiterals(_g2340, "(Of ", 0, true);
                            if (ofIndex > -1)
                            {
                                parameters = _g2148(_g2340.Substring(0, ofIndex), GenericsHelper.CountTypeArguments(_g2340.Substring(ofIndex)));
                                typeArguments = _g2340.Substring(ofIndex);
                            }
                            else
                            {
                                parameters = _g2148(_g2340, 0);
                                typeArguments = "";
                            }
                            string bodyIndent = CodeText.GetLeadingWhitespace(line) + _g1892.IndentString;


                            if (parameters is null)
                                parameters = "ByVal sender As Object, ByVal e As EventArgs";
                            else
                            {
                                bool replacedType = false;
                                if (typeArguments.Length > 0 && StringUtils.EndsWithOrdinal(typeArguments, "Args)"))
                                {
                                    string argsType = IdentifierHelper.ParseQualifiedNameBefore(typeArguments.Substring(0, typeArguments.Length - 1), -1);
                                    int asIndex = StringUtils.LastIndexOfOrdinal(parameters, " As ");
                                    if (asIndex > -1)
                                    {
                                        replacedType = true;
                                        parameters = parameters.Substring(0, asIndex) + " As " + argsType;
                                    }
                                }
                                if (!replacedType)
                                    parameters += typeArguments;
                            }

                            output.Append("\r\n" + bodyIndent + VBKeywords.RaiseEvent + "(" + parameters + ")");

                            if (Copyright_LorriVik_g2341.Length > 0 || _g2342.Length > 0)
                            {
                                List<string> parameterList = CodeText.SplitAtTopLevel(parameters, ',');

                                string argumentNames = "";
                                string forwardedArguments = "";
                                for (int paramIndex = 0; paramIndex < parameterList.Count; paramIndex++)
                                {
                                    if (paramIndex > 0)
                                        argumentNames += ", ";
                                    if (paramIndex > 1)
                                        forwardedArguments += ", ";

                                    int asPosition = StringUtils.IndexOfOrdinal(parameterList[paramIndex], " As ");
                                    if (asPosition > -1)
                                    {
                                        string paramName = IdentifierHelper.ParseIdentifierBefore(parameterList[paramIndex].Substring(0, asPosition), -1);
                                        argumentNames += paramName;

                                        if (paramIndex > 0)
                                            forwardedArguments += paramName;
                                    }
                                }

                                if (Copyright_LorriVik_g2341.Length > 0)
                                {
                                    if (StringUtils.StartsWithOrdinal(Copyright_LorriVik_g2341, VBKeywords.MyBase + "."))
                                    {
                                        int dotIndex = Copyright_LorriVik_g2341.IndexOf('.');
                                        string onMethodName = VBKeywords.MyBase + ".On" + Copyright_LorriVik_g2341.Substring(dotIndex + 1);

                                        output.Append("\r\n" + bodyIndent + _g1892.IndentString + onMethodName + "(" + forwardedArguments + ")");
                                    }
                                    else if (Copyright_LorriVik_g2341.IndexOf('.') == -1 || StringUtils.StartsWithOrdinal(Copyright_LorriVik_g2341, VBKeywords.Me + "."))
                                    {
                                        string handlerName = IdentifierHelper.ParseIdentifierBefore(Copyright_LorriVik_g2341, -1);

                                        output.Append("\r\n" + bodyIndent + _g1892.IndentString + VBKeywords.RaiseEvent + " " + handlerName + "(" + argumentNames + ")");
                                    }
                                }
                                else if (_g2342.Length > 0)
                                {
                                    string memberName = IdentifierHelper.ParseIdentifierBefore(_g2342, -1);
                                    RenameReason memberKind;
                                    SymbolTable.Instance.DetermineRenameReason(true, memberName, true, Copyright_LorriVik_g2346, false, 0, out memberKind);
                                    string invokeTarget;
                                    if (memberKind != RenameReason.InvalidPosition)
                                    {
                                        int lastDot = _g2342.LastIndexOf('.');
                                        if (lastDot > -1)
                                            invokeTarget = _g2342.Substring(0, lastDot) + "." + Options.MiscOptions.Rename(memberName, RenameStyle.None);
                                        else
                                            invokeTarget = Options.MiscOptions.Rename(memberName, RenameStyle.None);
                                    }
                                    else
                                        invokeTarget = _g2342;

                                    output.Append("\r\n" + bodyIndent + _g1892.IndentString + "If " + invokeTarget + " IsNot Nothing Then");
                                    output.Append("\r\n" + bodyIndent + _g1892.IndentString + _g1892.IndentString + invokeTarget + ".Invoke(" + argumentNames + ")");
                                    output.Append("\r\n" + bodyIndent + _g1892.IndentString + "End If");
                                }
                            }

                            output.Append("\r\n" + bodyIndent + "End " + VBKeywords.RaiseEvent);

                            _g2340 = "";
                            Copyright_LorriVik_g2341 = "";
                            _g2342 = "";
                        }
                    }

                    if (closedInterface)
                        _g2333 = "";
                    else if (closedEnum)
                    {
                        _g2337 = false;
                        _g2338 = "";
                    }

                    if (closedClass || closedStruct || closedModule || closedInterface)
                        ConversionScope.Instance.ExitType();

                    if (closedClass || closedStruct || closedModule)
                        _g1892.ResetTempNames();
                    else if (namespaceClosed && ConversionScope.Instance.NamespaceDepth > 0)
                    {
                        string poppedNamespace = ConversionScope.Instance.PopNamespace();
                        if (!ConversionState.IsSnippet && ConversionScope.Instance.CurrentNamespace.Length == 0 && _g2332)
                        {
                            _g2332 = false;
                            if (poppedNamespace == _g2629.Copyright_LorriVik_g2136._g2633 && Options.CSharpConversionOptions.UseCSharpDefaultNamespaceAsVBRootNamespace)
                            {
                                handled = true;
                                return;
                            }
                        }
                    }

                    if (!suppressFlush)
                        ConversionNotes.Flush(output);

                    if (closedBlock is not null)
                        closedBlock._g2234(lines, index, output, blockContext, ref trailingComment);

                    SymbolTable.Instance.CloseBlock(_g2343.Count + 1);

                    handled = true;
                    return;
                }
                else
                {
                    SymbolTable.Instance.CloseBlock(_g2343.Count + 1);
                    return;
                }
            }
            else if (_g2343.Count > 0)
            {
                _ = _g2343.Peek().Copyright_LorriVik_g2226;

                if (closesPendingBlock)
                {
                    _g2219 pendingBlock = _g2427();

                    if (pendingBlock is not null && pendingBlock._g2227.Length > 0)
                        output.Append("\r\n" + CodeText.GetLeadingWhitespace(line) + pendingBlock._g2227.TrimStart());
                }

                if (isBreak)
                {
                    int nextIndex = Copyright_LorriVik_g1536.NextCodeLine(lines, index + 1);
                    if (nextIndex > -1)
                    {
                        if (CodeText.StartsWithAtIndex(lines[nextIndex], 0, CSharpKeywords.Case, true) || CodeText.StartsWithAtIndex(lines[nextIndex], 0, CSharpKeywords.Default, true))
                        {
                            handled = true;
                            return;
                        }
                        else
                        {
                            _g2219[] blocks = _g2343.ToArray();
                            _g2219 innerBlock = blocks[0];
                            _g2219 outerBlock;
                            if (_g2343.Count > 1)
                                outerBlock = blocks[1];
                            else
                                outerBlock = null;

                            if (innerBlock._g2225 == _g2218.SwitchBlock && innerBlock.Copyright_LorriVik_g2226 == _g683.WaitingForClosingBrace && CodeText.StartsWithAtIndex(lines[nextIndex], 0, '}', true))
                            {
                                handled = true;
                                return;
                            }
                            else if (!(outerBlock is null) && outerBlock._g2225 == _g2218.SwitchBlock && outerBlock.Copyright_LorriVik_g2226 == _g683.WaitingForClosingBrace && innerBlock._g2225 == _g2218.UnknownBlock && innerBlock.Copyright_LorriVik_g2226 == _g683.WaitingForClosingBrace && CodeText.StartsWithAtIndex(lines[nextIndex], 0, '}', true))
                            {
                                handled = true;
                                return;
                            }
                            else
                                line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Break, VBKeywords.ExitSelect);
                        }
                    }
                }
            }

            if (isElse)
            {
                BlockLines.RemoveOpeningBrace(lines, index);
                int previousIndex = Copyright_LorriVik_g1536.PreviousCodeLine(lines, index - 1);

                if (previousIndex > -1 && CodeText.StartsWithAtIndex(lines[previousIndex], 0, "#If ", true))
                    _g2343.Push(new _g2219(_g2218.ElseBlock, CodeText.GetLeadingWhitespace(line)));
                else
                    _g2343.Push(new _g2219(_g2218.ElseBlock, CodeText.GetLeadingWhitespace(line), blockContext));
            }
            else if (isTry)
            {
                Copyright_LorriVik_g2351 = true;

                _g2343.Push(new _g2219(_g2218.TryBlock, CodeText.GetLeadingWhitespace(line)));
            }
            else if (isCatch)
                _g2343.Push(new _g2219(_g2218.CatchBlock, CodeText.GetLeadingWhitespace(line)));
            else if (isFinally)
                _g2343.Push(new _g2219(_g2218.FinallyBlock, CodeText.GetLeadingWhitespace(line)));
            else if (isGet)
            {
                Copyright_LorriVik_g2351 = true;

                _g2343.Push(new _g2219(_g2218.GetBlock, CodeText.GetLeadingWhitespace(line)));
            }
            else if (isSet)
            {
                Copyright_LorriVik_g2351 = true;

                _g2343.Push(new _g2219(_g2218.SetBlock, CodeText.GetLeadingWhitespace(line)));

                string valueType;
                string arraySuffix = "";
                if (_g2348.EndsWith(']'))
                {
                    int bracketStart = Brackets.FindArrayBracketsStart(_g2348, _g2348.Length - 1);
                    if (bracketStart > -1)
                    {
                        arraySuffix = _g2348.Substring(bracketStart);
                        valueType = _g2348.Substring(0, bracketStart).TrimEnd();
                    }
                    else
                        valueType = _g2348;
                }
                else
                    valueType = _g2348;

                string baseType;
                string typeArgs;
                int ofPosition = StringUtils.IndexOfOrdinal(valueType, "(Of ");
                if (ofPosition > -1)
                {
                    baseType = valueType.Substring(0, ofPosition).TrimEnd();
                    typeArgs = "";

                    int closeParen = Brackets.FindClosingBracket(valueType, ofPosition);
                    if (closeParen > -1)
                        typeArgs = valueType.Substring(ofPosition, 1 + closeParen - ofPosition);
                }
                else
                {
                    baseType = valueType;
                    typeArgs = "";
                }

                SymbolTable.Instance.AddVariable(CSharpKeywords.Value, true, baseType, _g2343.Count, false, typeArgs, arraySuffix, false, "", false);

                if (_g2348.Length > 0)
                {
                    if (Options.CSharpConversionOptions.OmitByVal)
                        line = line + "(" + CSharpKeywords.Value + " " + VBKeywords.As + " " + _g2348 + ")";
                    else
                        line = line + "(" + VBKeywords.ByVal + " " + CSharpKeywords.Value + " " + VBKeywords.As + " " + _g2348 + ")";
                }
            }
            else if (isDoWhile)
            {
                Copyright_LorriVik_g2351 = true;

                BlockLines.JoinDoWhileCondition(lines, index);

                _g2343.Push(new _g2219(_g2218.DoWhileBlock, CodeText.GetLeadingWhitespace(line)));
            }
            else if (isChecked)
            {
                Copyright_LorriVik_g2351 = true;

                _g2343.Push(new _g2219(_g2218.CheckedBlock, CodeText.GetLeadingWhitespace(line)));

                ConversionNotes.Add(WarningKind.CheckedBlock);
                line = Comments.CommentOut(line);
            }
            else if (isUnchecked)
            {
                Copyright_LorriVik_g2351 = true;

                _g2343.Push(new _g2219(_g2218.UncheckedBlock, CodeText.GetLeadingWhitespace(line)));

                ConversionNotes.Add(WarningKind.UncheckedBlock);
                line = Comments.CommentOut(line);
            }
            else if (isUnsafe)
            {
                Copyright_LorriVik_g2351 = true;

                ConversionNotes.Add(WarningKind.CSharpUnsafeCode);
                BlockLines.CommentOutBlock(ref line, lines, index);
            }
            else if (isAddAccessor || isRemoveAccessor)
            {
                Copyright_LorriVik_g2351 = true;

                string valueParameter;
                if (_g2340.Length > 0)
                {
                    if (Options.CSharpConversionOptions.OmitByVal)
                        valueParameter = "(" + CSharpKeywords.Value + " " + VBKeywords.As + " " + _g2340 + ")";
                    else
                        valueParameter = "(" + VBKeywords.ByVal + " " + CSharpKeywords.Value + " " + VBKeywords.As + " " + _g2340 + ")";

                    SymbolTable.Instance.AddVariable(CSharpKeywords.Value, true, _g2340, 0, false, "", "", false, "", false);
                }
                else
                    valueParameter = "";

                if (isAddAccessor)
                {
                    line = CodeText.ReplaceWordOutsideLiterals(line, "add", VBKeywords.AddHandler + valueParameter, false);

                    _g2343.Push(new _g2219(_g2218.EventAddHandlerBlock, CodeText.GetLeadingWhitespace(line)));
                }
                else if (isRemoveAccessor)
                {
                    line = CodeText.ReplaceWordOutsideLiterals(line, "remove", VBKeywords.RemoveHandler + valueParameter, false);

                    _g2343.Push(new _g2219(_g2218.EventRemoveHandlerBlock, CodeText.GetLeadingWhitespace(line)));
                }
            }
        }
    }

    private string _g2148(string name, int typeArgCount)
    {
        if (SymbolTable.Instance.IsDelegate(name, typeArgCount))
            return SymbolTable.Instance.GetDelegateParameterList(name, typeArgCount);

        if (OperationSupport.Instance.IsDelegate(name, typeArgCount))
            return OperationSupport.Instance.GetTargetTypeName(name, typeArgCount);

        return null;
    }

    private void _g2367(ref string line, StringBuilder output, out bool skipLine)
    {
        skipLine = false;

        _g2339 = true;

        line = CodeText.ReplaceWordOutsideLiterals(line, "namespace", "Namespace", false);

        _g2329 = line.Trim().Substring("namespace".Length).Trim();

        ConversionScope.Instance.EnterNamespace(_g2329);
        _g2343.Push(new _g2219(_g2218.NamespaceBlock, CodeText.GetLeadingWhitespace(line)));

        if (!ConversionState.IsSnippet && _g2352 && Options.CSharpConversionOptions.UseCSharpDefaultNamespaceAsVBRootNamespace && _g2629.Copyright_LorriVik_g2136._g2633.Length > 0)
            output.Append("\r\nEnd Namespace\r\n");

        _g2352 = false;

        if (!ConversionState.IsSnippet && _g2629.Copyright_LorriVik_g2136._g2633.Length > 0)
        {
            if (ConversionScope.Instance.CurrentNamespace == _g2629.Copyright_LorriVik_g2136._g2633)
            {
                _g2332 = true;

                if (Options.CSharpConversionOptions.UseCSharpDefaultNamespaceAsVBRootNamespace)
                    skipLine = true;
            }
            else if (StringUtils.StartsWithOrdinal(ConversionScope.Instance.CurrentNamespace, _g2629.Copyright_LorriVik_g2136._g2633 + ".") && _g2329 == ConversionScope.Instance.CurrentNamespace)
            {
                _g2332 = true;

                if (Options.CSharpConversionOptions.UseCSharpDefaultNamespaceAsVBRootNamespace)
                    line = CodeText.ReplaceWordOutsideLiterals(line, _g2629.Copyright_LorriVik_g2136._g2633 + ".", "", false);
            }
        }
    }

    private void _g2368(ref string line, StringBuilder output, out bool skipLine)
    {
        skipLine = false;

        int importCount = _g2344.Count;

        _g2437._g2443(ref line, _g2345, _g2344, out bool isIgnored, out string importedName, out string extraLine);

        if (_g2629.Copyright_LorriVik_g2136._g2633.Length > 0 && importedName == _g2629.Copyright_LorriVik_g2136._g2633 + ".Properties")
        {
            Copyright_LorriVik_g2331 = true;

            skipLine = true;
            return;
        }

        if (isIgnored)
        {
            line = "ignore";
            skipLine = true;
            return;
        }

        bool addedAlias = _g2344.Count > importCount;

        if (_g2330.Contains(importedName) && line.IndexOf('=') == -1)
        {
            skipLine = true;
            return;
        }
        else if (!_g2330.Contains(importedName))
            _g2330.Add(importedName);

        if (_g2339)
        {
            ConversionNotes.Flush(output);

            if (addedAlias)
                output.Append("\r\n" + line);
            else
            {
                if (!addedAlias && !KnownNamespaces.Contains(importedName))
                {
                    string currentNamespace = ConversionScope.Instance.CurrentNamespace;
                    bool found = false;
                    string prefix = currentNamespace;

                    while (!found)
                    {
                        if (AppCore.CancelRequested)
                            return;

                        string qualified = prefix + "." + importedName;

                        if (KnownNamespaces.Contains(qualified))
                        {
                            line = CodeText.ReplaceWordOutsideLiterals(line, importedName, qualified, false);
                            KnownNamespaces.Remove(importedName);
                            KnownNamespaces.Add(qualified);

                            found = true;
                        }
                        else
                        {
                            int dotIndex = prefix.LastIndexOf('.');
                            if (dotIndex > -1)
                                prefix = prefix.Substring(0, dotIndex);
                            else
                                break;
                        }
                    }
                }

                if (CodeText.StartsWithAtIndex(output.ToString(), 0, "Imports ", true))
                    output.Insert(0, line.TrimStart() + "\r\n");
                else
                    output.Insert(0, line.TrimStart() + "\r\n\r\n");
            }

            skipLine = true;
        }
        else
        {
            if (extraLine.Length > 0)
                output.Append("\r\n" + extraLine);
        }
    }

    private void _g2369(ref string line, ref string trailingLines)
    {
        _g2339 = true;

        DeclarationParser.GetTypeParameters(GenericsHelper.ConvertOfToAngleBrackets(line), out List<string> typeParameters, out Dictionary<string, List<string>> constraints);

        _g2333 = DeclarationParser.GetInterfaceName(line);

        ClassScope typeInfo = Copyright_LorriVik_g2371(_g2333, typeParameters);

        string inheritsLine;
        Copyright_LorriVik_g2796._g2799(ref line, typeInfo, out inheritsLine);

        _g2343.Push(new _g2219(_g2218.InterfaceBlock, CodeText.GetLeadingWhitespace(line)));

        if (inheritsLine.Length > 0)
            trailingLines = trailingLines + "\r\n" + CodeText.GetLeadingWhitespace(line) + _g1892.IndentString + inheritsLine;

        ConversionScope.Instance.EnterType(_g2333, typeParameters, constraints, TypeKind.InterfaceType, false, [], false, CodeText.GetLeadingWhitespace(line), false);
    }

    private void _g2370(ref string line, ref string trailingLines)
    {
        _g1892.ResetTempNames();

        _g2339 = true;

        DeclarationParser.GetTypeParameters(line.Replace("(Of ", "<").Replace(')', '>'), out List<string> typeParameters, out Dictionary<string, List<string>> constraints);

        List<string> implementsList = [];
        List<string> baseTypes = [];

        string structName = DeclarationParser.GetStructName(line);
        DeclarationParser.CheckPrimaryConstructor(line, structName);

        ClassScope typeInfo = Copyright_LorriVik_g2371(structName, typeParameters);

        Copyright_LorriVik_g2796._g2798(ref line, typeInfo, implementsList, baseTypes);

        _g2343.Push(new _g2219(_g2218.StructBlock, CodeText.GetLeadingWhitespace(line)));

        ConversionScope.Instance.EnterType(structName, typeParameters, constraints, TypeKind.DotNetStructType, false, baseTypes, true, CodeText.GetLeadingWhitespace(line), false);
        ConversionScope.Instance.AddBaseTypes(baseTypes);

        if (implementsList.Count > 0)
        {
            string joined = "";
            foreach (string item in implementsList)
            {
                if (joined.Length == 0)
                    joined = item;
                else
                    joined = joined + ", " + item;
            }

            trailingLines = trailingLines + "\r\n" + CodeText.GetLeadingWhitespace(line) + _g1892.IndentString + VBKeywords.Implements + " " + joined;
        }
    }

    private ClassScope Copyright_LorriVik_g2371(string typeName, List<string> typeParameters)
    {
        if (typeName.Length > 0)
        {
            int paramCount;
            if (typeParameters is not null)
                paramCount = typeParameters.Count;
            else
                paramCount = 0;

            string fullName = ConversionScope.Instance.CurrentTypeName;

            if (fullName.Length > 0)
            {
                if (fullName == ConversionScope.Instance.CurrentNamespace)
                    fullName = fullName + "." + typeName;
                else if (fullName != typeName && !StringUtils.EndsWithOrdinal(fullName, "." + typeName))
                    fullName = fullName + "." + typeName;
            }
            else
                fullName = typeName;

            return SymbolTable.Instance.FindType(fullName, paramCount);
        }

        return null;
    }

    private void _g2372(ref string line, StatementType headerKind, List<string> lines, int index, ref string comment)
    {
        ConversionScope.Instance.BeginMember(CodeText.JoinDeclarationLines(lines, index));

        _g2429._g2430(ref line, lines, index, out _g2218 blockKind, ConversionScope.Instance.GetCurrentTypeShortName(), false, false, headerKind == StatementType.PropertyMethodHeader, false, out string trailing, comment, ConversionScope.Instance.CurrentBaseTypes, ConversionScope.Instance.CurrentBaseTypeName, ConversionScope.Instance.CurrentBaseTypeArity, false, false, null, out _, out _, false, null, out _, out TypeNameParts _);
        ConversionScope.Instance.EndMember();

        comment = "";
    }

    private void _g2373(ref string line, List<string> lines, int index, ref string comment, out bool isPartial, out string endLine)
    {
        isPartial = false;
        endLine = "";

        ConversionScope.Instance.BeginMember(CodeText.JoinDeclarationLines(lines, index));

        _g2429._g2430(ref line, lines, index, out _g2218 blockKind, "", false, false, false, false, out string trailing, comment, null, "", 0, false, false, null, out _, out isPartial, false, null, out _, out TypeNameParts _);
        ConversionScope.Instance.EndMember();

        comment = "";

        line = CodeText.ReplaceWordOutsideLiterals(line, "partial", VBKeywords.Partial + " " + VBKeywords.Private);

        switch (blockKind)
        {
            case _g2218.SubBlock:
                endLine = "\r\n" + CodeText.GetLeadingWhitespace(line) + VBKeywords.EndSub;
                break;

            case _g2218.FunctionBlock:
                endLine = "\r\n" + CodeText.GetLeadingWhitespace(line) + VBKeywords.EndFunction;
                break;

            case _g2218.PropertyBlock:
                endLine = "\r\n" + CodeText.GetLeadingWhitespace(line) + VBKeywords.EndProperty;
                break;
        }
    }

    private void _g2374(ref string line, List<string> lines, int index, out bool fallsIntoDefault)
    {
        fallsIntoDefault = false;

        DeclarationParser.CheckCasePattern(line, out bool hasPatternVariable, out bool hasPositionalPattern);

        if (hasPatternVariable)
            ConversionNotes.Add(WarningKind.CasePatternVariable);
        else if (hasPositionalPattern)
            ConversionNotes.Add(WarningKind.CasePositionalPattern);
        else if (CodeText.IndexOfWordOutsideLiterals(line, "@when", 0, true) > -1)
            ConversionNotes.Add(WarningKind.CaseWhenKeyword);

        SymbolTable.Instance.CloseBlock(_g2343.Count);

        line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Case, VBKeywords.Case, false);
        line = line.TrimEnd(':');

        for (int next = index + 1; next < lines.Count; next++)
        {
            string nextLine = lines[next].Trim();

            if (CodeText.StartsWithAtIndex(nextLine, 0, CSharpKeywords.Case, false))
            {
                Comments.SplitTrailingComment(ref nextLine, out _);
                Adjustments.ConvertCharAndStringLiterals(ref nextLine);

                line = line + ", " + nextLine.Substring(CSharpKeywords.Case.Length).Trim().TrimEnd(':');

                lines[next] = "ignore";
            }
            else
            {
                if (StringUtils.RemoveWhitespace(nextLine) == CSharpKeywords.Default + ":")
                {
                    fallsIntoDefault = true;
                    return;
                }
                else if (nextLine.Length > 0 && !StringUtils.StartsWithOrdinal(nextLine, Comments.VBCommentToken))
                    break;
            }
        }
    }

    private bool _g2375(string typeName, string memberName, int argCount, out string resultType, out string resultName)
    {
        resultType = "";
        resultName = "";

        EventStub member = SymbolTable.Instance.FindEvent(typeName, memberName);

        if (member is not null)
        {
            resultType = member.ImplementedInterface;
            resultName = member.TypeName;
            return true;
        }

        string fallback = OperationSupport.Instance.GetStaticMemberReplacement(typeName, memberName, argCount);

        if (fallback.Length > 0)
        {
            resultName = fallback;
            return true;
        }

        return false;
    }
}
