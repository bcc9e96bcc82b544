/*
 * Converts C# lines that open, close or head a block into VB.NET text: braces, try/catch/finally,
 * accessors, else, do-while, checked, unchecked, unsafe, break, case labels, and namespace, using,
 * interface, struct and method headers. Each header converter pushes a BlockHeader onto the shared
 * OpenBlocks stack, and type headers also enter a scope in ConversionScope. ConvertBlockLine later
 * matches a closing brace against that stack, emits the VB end line and leaves the scope.
 * Custom-event fields, namespace flags and the symbol table are shared between calls, so lines
 * must be fed in source order. Output goes into a StringBuilder, mostly appended, but imports
 * found late are inserted at its start.
 */
using System.Collections.Generic;
using System.Text;

using System;
using System.Linq;
using System.Collections.Concurrent;

using InstantVBLogic;

internal sealed partial class CSharpToVbConverter
{
    /// <summary>
    /// ConvertBlockLine classifies the line with ConvertBlockKeyword and does nothing more when it
    /// is not a block line. handled is set true only on paths that finish the line here: an opening
    /// brace, a matched closing brace, a dropped root namespace end, or a break that is dropped.
    /// The other paths may only rewrite line, push a block or set state, and leave handled false.
    /// </summary>
    private void ConvertBlockLine(ref string line, out bool isBlockLine, out bool handled, bool suppressFlush, StringBuilder output, List<string> lines, int index, ref int lineOffset, ref string trailingComment, ref bool pendingFlag, PreprocessorContext blockContext)
    {
        // Any return that does not set it reports the line as not handled.
        handled = false;

        bool isTry, isCatch, isFinally, isGet, isSet, isElse, isDoWhile, isChecked, isUnchecked, isUnsafe, isOpenBrace, isCloseBrace, isBreak, closesPendingBlock, isAddAccessor, isRemoveAccessor;
        ConvertBlockKeyword(ref line, out isBlockLine, out isTry, out isCatch, out isFinally, out isGet, out isSet, out isElse, out isDoWhile, out isChecked, out isUnchecked, out isUnsafe, out isOpenBrace, out isCloseBrace, out isBreak, out closesPendingBlock, out isAddAccessor, out isRemoveAccessor);

        if (isBlockLine)
        {
            // Strips trailing semicolons and spaces so keyword checks and replacements see the
            // bare statement; for example "break;" becomes "break".
            line = line.TrimEnd([';', ' ']);

            if (isOpenBrace)
            {
                // With an empty stack, a placeholder UnknownBlock stands in so that the State and
                // BlockType checks below need no null test.
                BlockHeader currentBlock;
                if (OpenBlocks.Count > 0)
                    currentBlock = OpenBlocks.Peek();
                else
                    currentBlock = new BlockHeader(BlockType.UnknownBlock, "");

                // A brace that follows a header not yet waiting, such as "if (x)" with "{" on the
                // next line, belongs to that header and only marks it as waiting. Outside a method
                // body, or directly inside a switch, the brace gets its own UnknownBlock so the
                // matching "}" has something to close. A bare scope inside a method body becomes
                // an If block instead.
                if (OpenBlocks.Count > 0 && currentBlock.State != BlockState.WaitingForClosingBrace)
                    currentBlock.WaitForClosingBrace();
                else if ((!InMethodBody || OpenBlocks.Count > 0 && currentBlock.BlockType == BlockType.SwitchBlock))
                    OpenBlocks.Push(new BlockHeader(BlockType.UnknownBlock, BlockState.WaitingForClosingBrace, CodeText.GetLeadingWhitespace(line)));
                else if (InMethodBody)
                {
                    string indent = CodeText.GetLeadingWhitespace(line);

                    OpenBlocks.Push(new BlockHeader(BlockType.IfBlock, BlockState.WaitingForClosingBrace, indent));
                    // VB has no bare braced scope, so one is opened as an always-true If. With
                    // indent "    ", this appends "\r\n    If True Then".
                    output.Append("\r\n" + indent + VBKeywords.If + " True " + VBKeywords.Then);
                }
                else if (currentBlock.State == BlockState.WaitingForClosingBrace)
                    currentBlock.WaitForClosingBrace();

                // A comment that trailed the brace goes onto the line just written and is then
                // cleared, so it is not emitted a second time.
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
                if (OpenBlocks.Count > 0)
                {
                    bool closedClass, closedStruct, closedModule, closedEnum, closedInterface, closedEvent, namespaceClosed, hasRaiseMethod;
                    // CloseCurrentBlock ends the innermost block and reports through its flags
                    // what kind of declaration that block was.
                    BlockHeader closedBlock = CloseCurrentBlock(lines, index, true, out closedClass, out closedStruct, out closedModule, out closedEnum, out closedInterface, out closedEvent, out namespaceClosed, out hasRaiseMethod);

                    if (closedEvent)
                    {
                        // Closing a custom event ends any method-body tracking. If the event had a
                        // raise accessor, a VB RaiseEvent block is synthesised from the delegate
                        // type and the wrapped event or backing field recorded for it.
                        ResetMethodBlockState();

                        if (hasRaiseMethod)
                        {
                            string parameters;
                            string typeArguments;
                            // Splits a generic delegate type such as "EventHandler(Of MyArgs)"
                            // into the name "EventHandler" and the suffix "(Of MyArgs)". The
                            // number of type arguments is passed along, because delegates are
                            // looked up by name and arity.
                            int ofIndex = CodeText.IndexOfOutsideLiterals(customEventDelegateType, "(Of ", 0, true);
                            if (ofIndex > -1)
                            {
                                parameters = GetDelegateParameterList(customEventDelegateType.Substring(0, ofIndex), GenericsHelper.CountTypeArguments(customEventDelegateType.Substring(ofIndex)));
                                typeArguments = customEventDelegateType.Substring(ofIndex);
                            }
                            else
                            {
                                parameters = GetDelegateParameterList(customEventDelegateType, 0);
                                typeArguments = "";
                            }
                            string bodyIndent = CodeText.GetLeadingWhitespace(line) + CodeFormatting.IndentString;


                            // A null list means neither lookup knows the delegate, so the standard
                            // sender/e signature is used.
                            if (parameters is null)
                                parameters = "ByVal sender As Object, ByVal e As EventArgs";
                            else
                            {
                                bool replacedType = false;
                                // A type argument ending in "Args" replaces the type of the last
                                // parameter. With typeArguments "(Of MyArgs)", the final ")" is
                                // dropped and the name read back from the end is used. "ByVal
                                // sender As Object, ByVal e As EventArgs" then becomes "... ByVal
                                // e As MyArgs".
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
                                // When no replacement happened, the type-argument suffix is
                                // appended to the parameter list text unchanged.
                                if (!replacedType)
                                    parameters += typeArguments;
                            }

                            // Opens the RaiseEvent accessor one indent deeper than the closing
                            // brace.
                            output.Append("\r\n" + bodyIndent + VBKeywords.RaiseEvent + "(" + parameters + ")");

                            // A body is generated only when a wrapped event or a backing field is
                            // known; otherwise the accessor is written empty.
                            if (customEventWrappedEvent.Length > 0 || customEventBackingField.Length > 0)
                            {
                                List<string> parameterList = CodeText.SplitAtTopLevel(parameters, ',');

                                string argumentNames = "";
                                string forwardedArguments = "";
                                // argumentNames collects every parameter name, while
                                // forwardedArguments skips the first one. The separator test uses
                                // index > 1, so the forwarded list gets no leading comma. For
                                // "ByVal sender As Object, ByVal e As MyArgs" this gives "sender,
                                // e" and "e".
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

                                if (customEventWrappedEvent.Length > 0)
                                {
                                    // A base-class event is raised through its On method without
                                    // the sender; for example "MyBase.Click" becomes
                                    // "MyBase.OnClick(e)".
                                    if (StringUtils.StartsWithOrdinal(customEventWrappedEvent, VBKeywords.MyBase + "."))
                                    {
                                        int dotIndex = customEventWrappedEvent.IndexOf('.');
                                        string onMethodName = VBKeywords.MyBase + ".On" + customEventWrappedEvent.Substring(dotIndex + 1);

                                        output.Append("\r\n" + bodyIndent + CodeFormatting.IndentString + onMethodName + "(" + forwardedArguments + ")");
                                    }
                                    else if (customEventWrappedEvent.IndexOf('.') == -1 || StringUtils.StartsWithOrdinal(customEventWrappedEvent, VBKeywords.Me + "."))
                                    {
                                        string handlerName = IdentifierHelper.ParseIdentifierBefore(customEventWrappedEvent, -1);

                                        output.Append("\r\n" + bodyIndent + CodeFormatting.IndentString + VBKeywords.RaiseEvent + " " + handlerName + "(" + argumentNames + ")");
                                    }
                                }
                                else if (customEventBackingField.Length > 0)
                                {
                                    // The backing field's member name is checked for renaming.
                                    // When a rename applies, any qualifier before the last dot is
                                    // kept and only the final member name is passed through
                                    // Rename.
                                    string memberName = IdentifierHelper.ParseIdentifierBefore(customEventBackingField, -1);
                                    RenameReason memberKind;
                                    SymbolTable.Instance.DetermineRenameReason(true, memberName, true, MethodName, false, 0, out memberKind);
                                    string invokeTarget;
                                    if (memberKind != RenameReason.InvalidPosition)
                                    {
                                        int lastDot = customEventBackingField.LastIndexOf('.');
                                        if (lastDot > -1)
                                            invokeTarget = customEventBackingField.Substring(0, lastDot) + "." + Options.MiscOptions.Rename(memberName, RenameStyle.None);
                                        else
                                            invokeTarget = Options.MiscOptions.Rename(memberName, RenameStyle.None);
                                    }
                                    else
                                        invokeTarget = customEventBackingField;

                                    // The delegate is invoked only when it is not Nothing, with
                                    // every parameter name as an argument.
                                    output.Append("\r\n" + bodyIndent + CodeFormatting.IndentString + "If " + invokeTarget + " IsNot Nothing Then");
                                    output.Append("\r\n" + bodyIndent + CodeFormatting.IndentString + CodeFormatting.IndentString + invokeTarget + ".Invoke(" + argumentNames + ")");
                                    output.Append("\r\n" + bodyIndent + CodeFormatting.IndentString + "End If");
                                }
                            }

                            output.Append("\r\n" + bodyIndent + "End " + VBKeywords.RaiseEvent);

                            // Clears the event details so that the next custom event starts
                            // without them.
                            customEventDelegateType = "";
                            customEventWrappedEvent = "";
                            customEventBackingField = "";
                        }
                    }

                    // Leaving an interface or enum drops its name so that later lines are not
                    // treated as its members.
                    if (closedInterface)
                        currentInterfaceName = "";
                    else if (closedEnum)
                    {
                        inEnum = false;
                        currentEnumName = "";
                    }

                    // Type blocks leave the type scope that their header entered with EnterType.
                    if (closedClass || closedStruct || closedModule || closedInterface)
                        ConversionScope.Instance.ExitType();

                    // Temporary names are reset per class, struct or module. Namespaces are popped
                    // only when the scope still holds one.
                    if (closedClass || closedStruct || closedModule)
                        CodeFormatting.ResetTempNames();
                    else if (namespaceClosed && ConversionScope.Instance.NamespaceDepth > 0)
                    {
                        string poppedNamespace = ConversionScope.Instance.PopNamespace();
                        // When the namespace that was mapped to the VB root namespace closes and
                        // the option is on, the method returns here. This writes no End Namespace,
                        // matching the header that ConvertNamespaceDeclaration skipped, and it
                        // also bypasses the notes flush and the symbol table update below.
                        if (!ConversionState.IsSnippet && ConversionScope.Instance.CurrentNamespace.Length == 0 && inRootNamespace)
                        {
                            inRootNamespace = false;
                            if (poppedNamespace == LorriVik.GeneralConverter.Instance.ClassNamespaceDifference && Options.CSharpConversionOptions.UseCSharpDefaultNamespaceAsVBRootNamespace)
                            {
                                handled = true;
                                return;
                            }
                        }
                    }

                    // Pending conversion notes are written before the end line unless the caller
                    // asked to hold them back.
                    if (!suppressFlush)
                        ConversionNotes.Flush(output);

                    // AppendEnd writes the VB end statement for the closed block and may consume
                    // the trailing comment.
                    if (closedBlock is not null)
                        closedBlock.AppendEnd(lines, index, output, blockContext, ref trailingComment);

                    // Symbols registered at one level deeper than the current stack count are
                    // discarded along with the closed block.
                    SymbolTable.Instance.CloseBlock(OpenBlocks.Count + 1);

                    handled = true;
                    return;
                }
                else
                {
                    // A stray closing brace with nothing open still clears symbols at depth one,
                    // but handled stays false.
                    SymbolTable.Instance.CloseBlock(OpenBlocks.Count + 1);
                    return;
                }
            }
            else if (OpenBlocks.Count > 0)
            {
                _ = OpenBlocks.Peek().State;

                // A statement that ends a loop's pending body emits that loop's stored trailing
                // code at the statement's indentation.
                if (closesPendingBlock)
                {
                    BlockHeader pendingBlock = FindInnermostLoop();

                    if (pendingBlock is not null && pendingBlock.TrailingCode.Length > 0)
                        output.Append("\r\n" + CodeText.GetLeadingWhitespace(line) + pendingBlock.TrailingCode.TrimStart());
                }

                // VB Case branches do not fall through, so a break before the next case or default
                // is simply dropped. If no code line follows, the break is left unchanged.
                if (isBreak)
                {
                    int nextIndex = CodeParser.NextCodeLine(lines, index + 1);
                    if (nextIndex > -1)
                    {
                        if (CodeText.StartsWithAtIndex(lines[nextIndex], 0, CSharpKeywords.Case, true) || CodeText.StartsWithAtIndex(lines[nextIndex], 0, CSharpKeywords.Default, true))
                        {
                            handled = true;
                            return;
                        }
                        else
                        {
                            // Stack.ToArray lists the top first, so blocks[0] is the innermost
                            // block and blocks[1] its parent.
                            BlockHeader[] blocks = OpenBlocks.ToArray();
                            BlockHeader innerBlock = blocks[0];
                            BlockHeader outerBlock;
                            if (OpenBlocks.Count > 1)
                                outerBlock = blocks[1];
                            else
                                outerBlock = null;

                            // A break just before the switch's closing brace is dropped. This also
                            // covers a switch whose case body sits inside its own braced
                            // UnknownBlock. Any other break inside the stack becomes Exit Select.
                            if (innerBlock.BlockType == BlockType.SwitchBlock && innerBlock.State == BlockState.WaitingForClosingBrace && CodeText.StartsWithAtIndex(lines[nextIndex], 0, '}', true))
                            {
                                handled = true;
                                return;
                            }
                            else if (!(outerBlock is null) && outerBlock.BlockType == BlockType.SwitchBlock && outerBlock.State == BlockState.WaitingForClosingBrace && innerBlock.BlockType == BlockType.UnknownBlock && innerBlock.State == BlockState.WaitingForClosingBrace && CodeText.StartsWithAtIndex(lines[nextIndex], 0, '}', true))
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
                // Braces are added around a braceless else body first, so the pushed ElseBlock has
                // a brace to close it.
                BlockLines.AddMissingBraces(lines, index);
                int previousIndex = CodeParser.PreviousCodeLine(lines, index - 1);

                // An else that directly follows an "#If" line is pushed without the preprocessor
                // context; every other else keeps blockContext.
                if (previousIndex > -1 && CodeText.StartsWithAtIndex(lines[previousIndex], 0, "#If ", true))
                    OpenBlocks.Push(new BlockHeader(BlockType.ElseBlock, CodeText.GetLeadingWhitespace(line)));
                else
                    OpenBlocks.Push(new BlockHeader(BlockType.ElseBlock, CodeText.GetLeadingWhitespace(line), blockContext));
            }
            else if (isTry)
            {
                // try, get, set and the other body-opening keywords mark the converter as inside a
                // method body. Later opening braces then become If True blocks rather than
                // UnknownBlocks.
                InMethodBody = true;

                OpenBlocks.Push(new BlockHeader(BlockType.TryBlock, CodeText.GetLeadingWhitespace(line)));
            }
            else if (isCatch)
                OpenBlocks.Push(new BlockHeader(BlockType.CatchBlock, CodeText.GetLeadingWhitespace(line)));
            else if (isFinally)
                OpenBlocks.Push(new BlockHeader(BlockType.FinallyBlock, CodeText.GetLeadingWhitespace(line)));
            else if (isGet)
            {
                InMethodBody = true;

                OpenBlocks.Push(new BlockHeader(BlockType.GetBlock, CodeText.GetLeadingWhitespace(line)));
            }
            else if (isSet)
            {
                InMethodBody = true;

                OpenBlocks.Push(new BlockHeader(BlockType.SetBlock, CodeText.GetLeadingWhitespace(line)));

                // The declared property type is split so that "value" can be registered with its
                // parts. For example, "Dictionary(Of String, Integer)[]" gives arraySuffix "[]",
                // baseType "Dictionary" and typeArgs "(Of String, Integer)".
                string valueType;
                string arraySuffix = "";
                if (MethodReturnType.EndsWith(']'))
                {
                    int bracketStart = Brackets.FindArrayBracketsStart(MethodReturnType, MethodReturnType.Length - 1);
                    if (bracketStart > -1)
                    {
                        arraySuffix = MethodReturnType.Substring(bracketStart);
                        valueType = MethodReturnType.Substring(0, bracketStart).TrimEnd();
                    }
                    else
                        valueType = MethodReturnType;
                }
                else
                    valueType = MethodReturnType;

                string baseType;
                string typeArgs;
                int ofPosition = StringUtils.IndexOfOrdinal(valueType, "(Of ");
                if (ofPosition > -1)
                {
                    baseType = valueType.Substring(0, ofPosition).TrimEnd();
                    typeArgs = "";

                    // typeArgs runs from "(Of " through its matching parenthesis and stays empty
                    // if no match is found.
                    int closeParen = Brackets.FindClosingBracket(valueType, ofPosition);
                    if (closeParen > -1)
                        typeArgs = valueType.Substring(ofPosition, 1 + closeParen - ofPosition);
                }
                else
                {
                    baseType = valueType;
                    typeArgs = "";
                }

                // Registers the implicit value parameter at the current block depth so that
                // statements in the setter can resolve its type.
                SymbolTable.Instance.AddVariable(CSharpKeywords.Value, true, baseType, OpenBlocks.Count, false, typeArgs, arraySuffix, false, "", false);

                // VB setters declare their parameter explicitly; "Set" becomes "Set(ByVal value As
                // T)", or omits ByVal when that option is set. An empty return type leaves the
                // line unchanged.
                if (MethodReturnType.Length > 0)
                {
                    if (Options.CSharpConversionOptions.OmitByVal)
                        line = line + "(" + CSharpKeywords.Value + " " + VBKeywords.As + " " + MethodReturnType + ")";
                    else
                        line = line + "(" + VBKeywords.ByVal + " " + CSharpKeywords.Value + " " + VBKeywords.As + " " + MethodReturnType + ")";
                }
            }
            else if (isDoWhile)
            {
                InMethodBody = true;

                // The do-while condition lines are joined before the block is pushed.
                BlockLines.JoinDoWhileCondition(lines, index);

                OpenBlocks.Push(new BlockHeader(BlockType.DoWhileBlock, CodeText.GetLeadingWhitespace(line)));
            }
            else if (isChecked)
            {
                InMethodBody = true;

                // checked and unchecked have no VB block form, so the header is commented out with
                // a warning. The block is still pushed so that its closing brace is matched.
                OpenBlocks.Push(new BlockHeader(BlockType.CheckedBlock, CodeText.GetLeadingWhitespace(line)));

                ConversionNotes.Add(WarningKind.CheckedBlock);
                line = Comments.CommentOut(line);
            }
            else if (isUnchecked)
            {
                InMethodBody = true;

                OpenBlocks.Push(new BlockHeader(BlockType.UncheckedBlock, CodeText.GetLeadingWhitespace(line)));

                ConversionNotes.Add(WarningKind.UncheckedBlock);
                line = Comments.CommentOut(line);
            }
            else if (isUnsafe)
            {
                InMethodBody = true;

                // Nothing is pushed for unsafe; CommentOutBlock comments out the whole block
                // starting from this line.
                ConversionNotes.Add(WarningKind.CSharpUnsafeCode);
                BlockLines.CommentOutBlock(ref line, lines, index);
            }
            else if (isAddAccessor || isRemoveAccessor)
            {
                InMethodBody = true;

                // add and remove accessors take a value parameter typed with the custom event's
                // delegate, registered at depth 0. For example, "add" becomes "AddHandler(ByVal
                // value As EventHandler)". With no delegate type known, the keyword is replaced
                // without a parameter list.
                string valueParameter;
                if (customEventDelegateType.Length > 0)
                {
                    if (Options.CSharpConversionOptions.OmitByVal)
                        valueParameter = "(" + CSharpKeywords.Value + " " + VBKeywords.As + " " + customEventDelegateType + ")";
                    else
                        valueParameter = "(" + VBKeywords.ByVal + " " + CSharpKeywords.Value + " " + VBKeywords.As + " " + customEventDelegateType + ")";

                    SymbolTable.Instance.AddVariable(CSharpKeywords.Value, true, customEventDelegateType, 0, false, "", "", false, "", false);
                }
                else
                    valueParameter = "";

                if (isAddAccessor)
                {
                    line = CodeText.ReplaceWordOutsideLiterals(line, "add", VBKeywords.AddHandler + valueParameter, false);

                    OpenBlocks.Push(new BlockHeader(BlockType.EventAddHandlerBlock, CodeText.GetLeadingWhitespace(line)));
                }
                else if (isRemoveAccessor)
                {
                    line = CodeText.ReplaceWordOutsideLiterals(line, "remove", VBKeywords.RemoveHandler + valueParameter, false);

                    OpenBlocks.Push(new BlockHeader(BlockType.EventRemoveHandlerBlock, CodeText.GetLeadingWhitespace(line)));
                }
            }
        }
    }

    /// <summary>
    /// Looks the delegate up by name and arity in the source symbol table first, then in
    /// OperationSupport, and returns null when neither knows it.
    /// </summary>
    private string GetDelegateParameterList(string name, int typeArgCount)
    {
        if (SymbolTable.Instance.IsDelegate(name, typeArgCount))
            return SymbolTable.Instance.GetDelegateParameterList(name, typeArgCount);

        if (OperationSupport.Instance.IsDelegate(name, typeArgCount))
            return OperationSupport.Instance.GetTargetTypeName(name, typeArgCount);

        return null;
    }

    private void ConvertNamespaceDeclaration(ref string line, StringBuilder output, out bool skipLine)
    {
        skipLine = false;

        // Any namespace declaration marks declarations as started, so later using directives are
        // moved to the top of the output.
        declarationsStarted = true;

        line = CodeText.ReplaceWordOutsideLiterals(line, "namespace", "Namespace", false);

        // Recovers the declared name after the keyword; "Namespace" has the same length as
        // "namespace", so "  namespace Foo.Bar" yields "Foo.Bar".
        declaredNamespace = line.Trim().Substring("namespace".Length).Trim();

        ConversionScope.Instance.EnterNamespace(declaredNamespace);
        OpenBlocks.Push(new BlockHeader(BlockType.NamespaceBlock, CodeText.GetLeadingWhitespace(line)));

        // On the first namespace met while still in the global namespace, End Namespace is written
        // when the root-namespace option is on and a root name is set.
        if (!ConversionState.IsSnippet && InGlobalNamespace && Options.CSharpConversionOptions.UseCSharpDefaultNamespaceAsVBRootNamespace && LorriVik.GeneralConverter.Instance.ClassNamespaceDifference.Length > 0)
            output.Append("\r\nEnd Namespace\r\n");

        InGlobalNamespace = false;

        // The namespace equal to the root name is marked as the root and, with the option on, its
        // header is skipped. A child namespace, if it is the current namespace, loses the root
        // prefix; with root "App", "Namespace App.Data" becomes "Namespace Data".
        if (!ConversionState.IsSnippet && LorriVik.GeneralConverter.Instance.ClassNamespaceDifference.Length > 0)
        {
            if (ConversionScope.Instance.CurrentNamespace == LorriVik.GeneralConverter.Instance.ClassNamespaceDifference)
            {
                inRootNamespace = true;

                if (Options.CSharpConversionOptions.UseCSharpDefaultNamespaceAsVBRootNamespace)
                    skipLine = true;
            }
            else if (StringUtils.StartsWithOrdinal(ConversionScope.Instance.CurrentNamespace, LorriVik.GeneralConverter.Instance.ClassNamespaceDifference + ".") && declaredNamespace == ConversionScope.Instance.CurrentNamespace)
            {
                inRootNamespace = true;

                if (Options.CSharpConversionOptions.UseCSharpDefaultNamespaceAsVBRootNamespace)
                    line = CodeText.ReplaceWordOutsideLiterals(line, LorriVik.GeneralConverter.Instance.ClassNamespaceDifference + ".", "", false);
            }
        }
    }

    private void ConvertUsingDirective(ref string line, StringBuilder output, out bool skipLine)
    {
        skipLine = false;

        // The alias count is compared after conversion to tell whether this directive added an
        // alias.
        int importCount = InterfaceAliases.Count;

        Adjustments.ConvertUsingDirective(ref line, UsingAliases, InterfaceAliases, out bool isIgnored, out string importedName, out string extraLine);

        // An import of the root namespace's Properties child is recorded in a flag and dropped
        // from the output.
        if (LorriVik.GeneralConverter.Instance.ClassNamespaceDifference.Length > 0 && importedName == LorriVik.GeneralConverter.Instance.ClassNamespaceDifference + ".Properties")
        {
            importsPropertiesNamespace = true;

            skipLine = true;
            return;
        }

        if (isIgnored)
        {
            line = "ignore";
            skipLine = true;
            return;
        }

        bool addedAlias = InterfaceAliases.Count > importCount;

        // A repeated import of the same name is dropped unless it is an alias form, which contains
        // "=".
        if (importedNamespaces.Contains(importedName) && line.IndexOf('=') == -1)
        {
            skipLine = true;
            return;
        }
        else if (!importedNamespaces.Contains(importedName))
            importedNamespaces.Add(importedName);

        // Once declarations have begun, the directive cannot stay in place, except for an alias
        // line, which is appended where it is. Every other import is moved to the start of the
        // output.
        if (declarationsStarted)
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

                    // Resolves a relative import against the enclosing namespaces, trying each
                    // prefix from longest to shortest. With current namespace "A.B" and import
                    // "C", it tries "A.B.C", then "A.C", then stops. A match rewrites the line and
                    // replaces the entry in KnownNamespaces.
                    while (!found)
                    {
                        // A cancellation request abandons the search and returns with skipLine
                        // still false.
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

                // A single line break is used when the output already starts with Imports;
                // otherwise a blank line separates the imports from the code.
                if (CodeText.StartsWithAtIndex(output.ToString(), 0, "Imports ", true))
                    output.Insert(0, line.TrimStart() + "\r\n");
                else
                    output.Insert(0, line.TrimStart() + "\r\n\r\n");
            }

            skipLine = true;
        }
        else
        {
            // Before declarations start, the directive stays in place and any extra line produced
            // by the conversion follows it.
            if (extraLine.Length > 0)
                output.Append("\r\n" + extraLine);
        }
    }

    private void ConvertInterfaceHeader(ref string line, ref string trailingLines)
    {
        declarationsStarted = true;

        // Type parameters are parsed from an angle-bracket form of the header.
        DeclarationParser.GetTypeParameters(GenericsHelper.ConvertOfToAngleBrackets(line), out List<string> typeParameters, out Dictionary<string, List<string>> constraints);

        currentInterfaceName = DeclarationParser.GetInterfaceName(line);

        ClassScope typeInfo = FindClassScope(currentInterfaceName, typeParameters);

        string inheritsLine;
        TypeHeaderConverter.ConvertInterfaceHeader(ref line, typeInfo, out inheritsLine);

        OpenBlocks.Push(new BlockHeader(BlockType.InterfaceBlock, CodeText.GetLeadingWhitespace(line)));

        // The Inherits line goes into trailingLines, one indent deeper, so the caller can write it
        // after the header.
        if (inheritsLine.Length > 0)
            trailingLines = trailingLines + "\r\n" + CodeText.GetLeadingWhitespace(line) + CodeFormatting.IndentString + inheritsLine;

        ConversionScope.Instance.EnterType(currentInterfaceName, typeParameters, constraints, TypeKind.InterfaceType, false, [], false, CodeText.GetLeadingWhitespace(line), false);
    }

    private void ConvertStructureHeader(ref string line, ref string trailingLines)
    {
        CodeFormatting.ResetTempNames();

        declarationsStarted = true;

        // As with interfaces, type parameters are parsed after turning "(Of " into angle-bracket
        // form.
        DeclarationParser.GetTypeParameters(line.Replace("(Of ", "<").Replace(')', '>'), out List<string> typeParameters, out Dictionary<string, List<string>> constraints);

        List<string> implementsList = [];
        List<string> baseTypes = [];

        string structName = DeclarationParser.GetStructName(line);
        DeclarationParser.CheckPrimaryConstructor(line, structName);

        ClassScope typeInfo = FindClassScope(structName, typeParameters);

        TypeHeaderConverter.ConvertStructureHeader(ref line, typeInfo, implementsList, baseTypes);

        OpenBlocks.Push(new BlockHeader(BlockType.StructBlock, CodeText.GetLeadingWhitespace(line)));

        ConversionScope.Instance.EnterType(structName, typeParameters, constraints, TypeKind.DotNetStructType, false, baseTypes, true, CodeText.GetLeadingWhitespace(line), false);
        ConversionScope.Instance.AddBaseTypes(baseTypes);

        // Implemented interfaces are joined into one line; ["IA", "IB"] gives "Implements IA, IB".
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

            trailingLines = trailingLines + "\r\n" + CodeText.GetLeadingWhitespace(line) + CodeFormatting.IndentString + VBKeywords.Implements + " " + joined;
        }
    }

    /// <summary>
    /// Qualifies the type name with the enclosing type before the symbol table lookup. Inside
    /// "Outer", "Inner" becomes "Outer.Inner". A current type that already equals the name, or ends
    /// with "." plus the name, is used unchanged. An empty name returns null.
    /// </summary>
    private ClassScope FindClassScope(string typeName, List<string> typeParameters)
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

    private void ConvertBodylessMethodHeader(ref string line, StatementType headerKind, List<string> lines, int index, ref string comment)
    {
        // BeginMember and EndMember bracket the header conversion so that the member's full
        // declaration text is in scope while it runs. The comment is consumed by the conversion
        // and then cleared.
        ConversionScope.Instance.BeginMember(CodeText.JoinDeclarationLines(lines, index));

        MethodHeaderConverter.ConvertMethodHeader(ref line, lines, index, out BlockType blockKind, ConversionScope.Instance.GetCurrentTypeShortName(), false, false, headerKind == StatementType.PropertyMethodHeader, false, out string trailing, comment, ConversionScope.Instance.CurrentBaseTypes, ConversionScope.Instance.CurrentBaseTypeName, ConversionScope.Instance.CurrentBaseTypeArity, false, false, null, out _, out _, false, null, out _, out TypeNameParts _);
        ConversionScope.Instance.EndMember();

        comment = "";
    }

    private void ConvertPartialMethodHeader(ref string line, List<string> lines, int index, ref string comment, out bool isPartial, out string endLine)
    {
        isPartial = false;
        endLine = "";

        ConversionScope.Instance.BeginMember(CodeText.JoinDeclarationLines(lines, index));

        MethodHeaderConverter.ConvertMethodHeader(ref line, lines, index, out BlockType blockKind, "", false, false, false, false, out string trailing, comment, null, "", 0, false, false, null, out _, out isPartial, false, null, out _, out TypeNameParts _);
        ConversionScope.Instance.EndMember();

        comment = "";

        // "partial" becomes "Partial Private". The matching end line is returned so that the
        // caller can emit an empty body.
        line = CodeText.ReplaceWordOutsideLiterals(line, "partial", VBKeywords.Partial + " " + VBKeywords.Private);

        // Only Sub, Function and Property blocks get an end line; any other kind leaves endLine
        // empty.
        switch (blockKind)
        {
            case BlockType.SubBlock:
                endLine = "\r\n" + CodeText.GetLeadingWhitespace(line) + VBKeywords.EndSub;
                break;

            case BlockType.FunctionBlock:
                endLine = "\r\n" + CodeText.GetLeadingWhitespace(line) + VBKeywords.EndFunction;
                break;

            case BlockType.PropertyBlock:
                endLine = "\r\n" + CodeText.GetLeadingWhitespace(line) + VBKeywords.EndProperty;
                break;
        }
    }

    private void ConvertCaseLabel(ref string line, List<string> lines, int index, out bool fallsIntoDefault)
    {
        fallsIntoDefault = false;

        // At most one warning is added, with pattern variables taking precedence over positional
        // patterns and then "when".
        DeclarationParser.CheckCasePattern(line, out bool hasPatternVariable, out bool hasPositionalPattern);

        if (hasPatternVariable)
            ConversionNotes.Add(WarningKind.CasePatternVariable);
        else if (hasPositionalPattern)
            ConversionNotes.Add(WarningKind.CasePositionalPattern);
        else if (CodeText.IndexOfWordOutsideLiterals(line, "@when", 0, true) > -1)
            ConversionNotes.Add(WarningKind.CaseWhenKeyword);

        // Discards symbols declared at the current depth, which belonged to the previous case
        // section.
        SymbolTable.Instance.CloseBlock(OpenBlocks.Count);

        line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Case, VBKeywords.Case, false);
        line = line.TrimEnd(':');

        // Consecutive case labels merge into one VB Case; "case 1:" followed by "case 2:" gives
        // "Case 1, 2". Merged lines are replaced with "ignore" so that they are not converted
        // again.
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
                // A "default:" directly after the labels sets fallsIntoDefault. The scan stops at
                // the first other line that is neither blank nor a VB comment.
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

    /// <summary>
    /// Returns an event found in the symbol table with its interface and type name. Failing that,
    /// it returns a static member replacement in resultName, with resultType left empty. If neither
    /// is found it returns false.
    /// </summary>
    private bool TryFindBaseTypeEvent(string typeName, string memberName, int argCount, out string resultType, out string resultName)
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
