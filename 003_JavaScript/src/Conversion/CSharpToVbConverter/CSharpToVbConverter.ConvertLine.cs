/*
 * Turns one C# source line into VB text appended to a StringBuilder, reading and updating the
 * converter's shared state: the open-block stack, the method-body flag, enum tracking, the
 * pending-lines list, and the conversion scope and note singletons. The line goes through a fixed
 * sequence. First come directive and comment screening, literal and comment protection, brace
 * splitting and attribute extraction. Then block-line handling, classification into a statement
 * type, and a type-specific header or declaration conversion. After that, a long chain of
 * expression rewrites runs, each gated by that type. Setting 'done' stops conversion but still
 * reaches the output stage, while a return skips it entirely. The method may also edit the shared
 * Lines list and step LineNumber back so that inserted or reordered lines get converted next.
 */
using System;
using System.Collections.Generic;
using System.Text;

using InstantVBLogic;

internal sealed partial class CSharpToVbConverter
{
    /// <summary>
    /// Converts the given line of C# code and appends the VB result to the output block.
    /// </summary>
    public void ConvertLine(ref string Line, List<string> Lines, ref int LineNumber,
        StringBuilder block, bool ConvertIndividualLine, bool proc, PreprocessorContext converter)
    {
        // Copy of the incoming index, passed by reference to helpers that consume extra source
        // lines (original-line recording, multiline lambdas, local declarations, split ternaries).
        // Their changes to it never move LineNumber itself, which this method changes only when a
        // line must be reprocessed.
        int originalLineNumber = LineNumber;
        // With ConvertIndividualLine false, this is a top-level call for a new source line: note
        // collection restarts and CurrentLine and OriginalLine are reset to the raw input. With it
        // true, these shared values keep describing the line already in progress, and the notes
        // are not flushed into block at the end.
        if (!ConvertIndividualLine)
        {
            ConversionNotes.StartLine();
            ConversionState.CurrentLine = Line;
            ConversionState.OriginalLine = Line;
        }
        // The indent is taken from the line before any rewriting. A call with
        // ConvertIndividualLine set updates it only when proc is also true.
        if (!ConvertIndividualLine || proc)
            CodeText.CurrentIndent = CodeText.GetLeadingWhitespace(Line);

        // Per-line results filled by the branches below and read by the output stage after the try
        // body. trailingComment is split off early and re-attached as a VB comment, the suffix
        // strings are written after the converted line, and the flags decide which extra text is
        // emitted around it.
        string trailingComment = "";
        bool isUnchecked = false;
        bool hasAttributes = false;
        // attributes holds the converted attribute text written in front of the line.
        // originalAttributes keeps the C# form, so branches that comment a member out can comment
        // its attributes out too. Those branches then clear the converted ones so both forms are
        // not written.
        string attributes = "";
        string originalAttributes = "";
        // Passed by reference into the header, API, delegate, operator and auto-property
        // converters. The interface branch clears it after its header conversion.
        string returnAttributes = "";
        bool isExtensionMethod = false;
        // typeHeaderSuffix comes from class, structure and interface headers, headerSuffix only
        // from partial method headers, and apiDeclarationSuffix from API declarations. Of the last
        // two only one is appended, and the API suffix takes precedence.
        string typeHeaderSuffix = "";
        bool isClassHeader = false;
        string headerSuffix = "";
        string apiDeclarationSuffix = "";
        // Set when a local function is commented out. Its attributes are then commented out as
        // well instead of being written as live attributes.
        bool isLocalFunction = false;
        // isDeclaration marks field and field-like event declarations; isLocalDeclaration marks
        // local variable declarations. Many expression converters receive isDeclaration ||
        // isLocalDeclaration.
        bool isDeclaration = false;
        bool isLocalDeclaration = false;
        // Also passed by reference into ConvertBlockLine. When set, the current block is closed
        // after the line has been written.
        bool closedDoWhile = false;
        // An auto property that ConvertAutoProperty does not finish falls through into the
        // statement pipeline. This flag lets it take the declaration-keyword, lambda, type,
        // pattern, null-conditional and ternary conversions that are otherwise reserved for
        // statements and fields.
        bool isAutoProperty = false;

        try
        {
            // Lines already starting with "Dim " skip every conversion step and go straight to the
            // output stage. There they are written unchanged, apart from any attributes, comment
            // and suffixes appended around them.
            if (!CodeText.StartsWithAtIndex(Line, 0, "Dim ", true, true))
            {
                LineRewriter.Prepare(ref Line);
                // When the option to indent file-scoped namespaces is on (not for snippets) and a
                // file-scoped namespace is known, the namespace is represented by indentation.
                // Lines inside it gain one indent, and while it is being closed one indent is
                // taken back off.
                if (!ConversionState.IsSnippet && Options.CSharpConversionOptions.IndentFileScopedNamespace && ConversionScope.Instance.FileScopedNamespace.Length > 0)
                {
                    if (closingFileScopedNamespace)
                    {
                        // While closing, the indent is stripped only from lines that are still in
                        // that same namespace and actually begin with the indent string. Lines
                        // with less indentation are left as they are.
                        if (ConversionScope.Instance.CurrentNamespace == ConversionScope.Instance.FileScopedNamespace && StringUtils.StartsWithOrdinal(Line, CodeFormatting.IndentString))
                            Line = Line.Substring(CodeFormatting.IndentString.Length);
                    }
                    else if (Line.Length > 0 && inFileScopedNamespace && !CodeText.StartsWithAtIndex(Line, 0, "namespace ", true, true))
                    {
                        // Each non-empty line inside the namespace gets one extra indent, except
                        // the namespace line itself.
                        Line = CodeFormatting.IndentString + Line;
                    }
                }
                // pendingLines collects extra output produced while converting this line. It is
                // emptied here before any converter can add to it, then written and emptied again
                // at the end of the output stage.
                pendingLines.Clear();
                // Lines that already begin with the VB comment token get no further conversion.
                if (!CodeText.StartsWithAtIndex(Line, 0, Comments.VBCommentToken, true, true))
                {
                    // Preprocessor directives. The IndexOf test is a cheap filter before the
                    // positional check. Every directive goes to the preprocessor context first;
                    // region lines are then handled specially, and all other directives have their
                    // operators converted.
                    if (Line.IndexOf('#') > -1 && CodeText.StartsWithAtIndex(Line, 0, '#', true))
                    {
                        converter.HandleDirective(Line);
                        if (CodeText.StartsWithAtIndex(Line, 0, "#Region", true, true) || CodeText.StartsWithAtIndex(Line, 0, "#End Region", true, true))
                        {
                            //regions are not allowed inside method bodies
                            if (InMethodBody)
                                Line = Comments.CommentOut(Line);
                        }
                        else
                            LineRewriter.ConvertOperators(ref Line);
                    }
                    else if (!string.IsNullOrWhiteSpace(Line))
                    {
                        // A fixed statement is found on the whitespace-free text, so "fixed (" and
                        // "fixed(" both match. It is commented out with a note, but a FixedBlock
                        // is still pushed with the line's indent, and the converter is marked as
                        // being inside a method body.
                        if (Line.IndexOf('(') > -1 && StringUtils.StartsWithOrdinal(StringUtils.RemoveWhitespace(Line), "fixed("))
                        {
                            InMethodBody = true;
                            OpenBlocks.Push(new BlockHeader(BlockType.FixedBlock, CodeText.GetLeadingWhitespace(Line), null));
                            ConversionNotes.Add(WarningKind.FixedBlock);
                            Line = Comments.CommentOut(Line);
                        }
                        else if (CodeText.StartsWithAtIndex(Line, 0, "extern alias", true, true))
                            ConversionNotes.Add(WarningKind.ExternAlias);
                        else
                        {
                            // From here the line is an ordinary statement or declaration. The
                            // trailing comment is split off before any rewriting and re-attached
                            // after conversion. Notes gathered so far are cleared, and when
                            // original lines are kept, the unchanged text is recorded, which may
                            // advance originalLineNumber.
                            Comments.SplitTrailingComment(ref Line, out trailingComment);
                            ConversionNotes.Clear();
                            if (Options.CSharpConversionOptions.KeepOriginalLines)
                                Options.CSharpConversionOptions.RecordOriginal(Line, Lines, LineNumber, ref originalLineNumber);
                            // Literals are prepared and converted before comments are moved into
                            // protectedComments; Restore puts them back near the end of the
                            // pipeline. JoinContinuedLines may pull later source lines into this
                            // one and extend trailingComment.
                            PrepareStringLiterals(ref Line);
                            Adjustments.ConvertCharAndStringLiterals(ref Line);
                            LineConversions.Protect(ref Line, protectedComments);
                            LineConversions.JoinContinuedLines(ref Line, Lines, LineNumber, ref trailingComment);
                            // Object initializers and multiline lambdas are rewritten before brace
                            // splitting. The multiline lambda converter gets this and block, and
                            // OutputLambdaMultiline in the output stage decides how the line is
                            // finally written.
                            Initializers.Convert(ref Line);
                            LambdaConverter.ConvertLambdaMultiline(ref Line, Lines, LineNumber, ref originalLineNumber, this, block);

                            bool bracesSplit;
                            // When SplitBraces lays the line out over several lines, nothing is
                            // written for it now. The pieces replace the source line in Lines so
                            // they are converted one at a time.
                            ControlFlow.SplitBraces(ref Line, out bracesSplit);
                            if (bracesSplit)
                            {
                                //the laid-out lines take the place of the line and are converted one by one; its comments go on a line before them
                                Lines.RemoveAt(LineNumber);
                                Lines.InsertRange(LineNumber, CodeText.SplitLines(Line));
                                // The protected comments are joined with spaces and the trailing
                                // comment is appended. For example, protected "a" and "b" with a
                                // trailing " c" give "a b c". If anything remains after trimming,
                                // it becomes a C# comment line at the original indent, inserted
                                // before the first piece.
                                string comments = (string.Join(" ", protectedComments) + trailingComment).Trim();
                                if (comments.Length > 0)
                                    Lines.Insert(LineNumber, CodeText.GetLeadingWhitespace(Line) + Comments.CSharpCommentToken + " " + comments);
                                // Stepping back one lets a caller that advances after each call
                                // resume at the newly inserted comment line or first piece,
                                // instead of skipping it.
                                LineNumber = LineNumber - 1;
                                return;
                            }

                            bool attributeLineDone = false;
                            // Leading attributes are converted first. If the line held only
                            // attributes, attributeLineDone skips all further conversion and the
                            // output stage writes what remains. Otherwise the member text
                            // continues through the pipeline, and the converted attributes are
                            // written in front of it later.
                            if (Line.IndexOf('[') > -1 && CodeText.StartsWithAtIndex(Line, 0, '[', true))
                            {
                                ConversionState.CurrentLine = Line;
                                ConvertLeadingAttributes(ref Line, Lines, LineNumber, out hasAttributes, out attributes, out returnAttributes, out attributeLineDone, out originalAttributes);
                            }

                            if (!attributeLineDone)
                            {
                                // For top-level calls CurrentLine now holds the prepared text.
                                // Steps that later comment out "the current line", such as a tuple
                                // switch, therefore use this form rather than the raw input.
                                if (!ConvertIndividualLine)
                                    ConversionState.CurrentLine = Line;
                                LineConversions.PrepareLine(ref Line);

                                bool isBlockLine, stopConversion;
                                // ConvertBlockLine handles lines that open or close blocks.
                                // stopConversion returns at once, with nothing written here.
                                // isBlockLine skips statement classification, but the line still
                                // reaches the output stage.
                                ConvertBlockLine(ref Line, out isBlockLine, out stopConversion, ConvertIndividualLine, block, Lines, LineNumber,
                                    ref originalLineNumber, ref trailingComment, ref closedDoWhile, converter);
                                if (stopConversion)
                                    return;

                                if (!isBlockLine)
                                {
                                    //set when the line is finished and only needs to be written out
                                    bool done = false;
                                    // preliminaryType is set only inside interfaces, where members
                                    // are categorized early. statementType is the final category
                                    // that gates every later step, and None stands for a statement
                                    // inside a method body.
                                    StatementType preliminaryType = StatementType.None;
                                    StatementType statementType = StatementType.None;
                                    // Records whether the statement ended in a semicolon before it
                                    // was trimmed. Only the while-loop branch reads it, to
                                    // recognise an empty loop body.
                                    bool endsWithSemicolon = false;

                                    // Inside an enum, each line goes to the enum member converter
                                    // first. When that converter finishes the line, the method
                                    // returns without writing anything itself.
                                    if (inEnum)
                                    {
                                        bool enumMemberDone;
                                        ConvertEnumMemberLine(Line, block, ref trailingComment, hasAttributes, attributes, out enumMemberDone);
                                        if (enumMemberDone)
                                            return;
                                    }
                                    else if (ConversionScope.Instance.CurrentTypeCategory == TypeKind.InterfaceType)
                                    {
                                        // Interface members lose their trailing semicolon and
                                        // spaces up front, so a line that was just ";" becomes
                                        // empty and is done. The checks below run in order and the
                                        // first match wins: fields, members with bodies,
                                        // unconvertible members, events, then members not already
                                        // of an interface member type.
                                        Line = Line.TrimEnd(';', ' ');
                                        if (Line.Length == 0)
                                            done = true;
                                        else
                                        {
                                            preliminaryType = DeclarationParser.Categorize(Line, BlockLines.IsFollowedByBlock(Line, Lines, LineNumber), "", true, out _);
                                            if (preliminaryType == StatementType.FieldDeclaration)
                                            {
                                                // An interface field is commented out with a note.
                                                Line = Comments.CommentOut(Line);
                                                ConversionNotes.Add(WarningKind.NoEquivalentToInterfaceFields);
                                                done = true;
                                            }
                                            else if ((preliminaryType == StatementType.StandardMethodHeader ||
                                                      preliminaryType == StatementType.PropertyMethodHeader && !StatementTypes.IsAutoProperty(Line)) &&
                                                     !StatementTypes.IsBodyless(Line))
                                            {
                                                // A method, or a non-auto property, that has a body
                                                // is commented out together with its block. The note
                                                // depends on the modifier found outside literals:
                                                // static is checked first, then private, otherwise
                                                // the default-implementation note. A member that is
                                                // both static and private gets only the static note.
                                                BlockLines.CommentOutBlock(ref Line, Lines, LineNumber);
                                                if (CodeText.IndexOfWordOutsideLiterals(Line, CSharpKeywords.Static, 0, true) > -1)
                                                    ConversionNotes.Add(WarningKind.StaticInterfaceMethod);
                                                else if (CodeText.IndexOfWordOutsideLiterals(Line, CSharpKeywords.Private, 0, true) > -1)
                                                    ConversionNotes.Add(WarningKind.NoEquivalentToInterfacePrivateMethods);
                                                else
                                                    ConversionNotes.Add(WarningKind.NoEquivalentToInterfaceDefaultMethods);
                                                done = true;
                                            }
                                            else if (StatementTypes.IsUnconvertible(Line))
                                            {
                                                Line = Comments.CommentOut(Line);
                                                done = true;
                                            }
                                            else if (preliminaryType == StatementType.EventDeclaration)
                                            {
                                                // Interface events are converted with the interface
                                                // flag set. Because done skips the shared tail,
                                                // protected comments are restored and VB generic
                                                // syntax is applied here directly.
                                                ConvertEventDeclaration(ref Line, true, false, Lines, LineNumber);
                                                LineConversions.Restore(ref Line, protectedComments);
                                                GenericsVB.ConvertVBGenericsSyntax(ref Line);
                                                done = true;
                                            }
                                            else if (!StatementTypes.IsInterfaceMemberType(preliminaryType))
                                            {
                                                // Members whose category is not yet an interface
                                                // member type are converted as interface headers,
                                                // unless they are unsupported. The next source line
                                                // is made available to the scope during conversion
                                                // and cleared afterwards.
                                                if (DeclarationParser.IsUnsupportedMember(Line))
                                                {
                                                    ConversionNotes.Add(WarningKind.UnsupportedFeature);
                                                    Line = Comments.CommentOut(Line);
                                                    done = true;
                                                }
                                                else
                                                {
                                                    ConversionScope.Instance.SetNextLine(CodeText.NextLine(Lines, LineNumber));
                                                    bool skipMember;
                                                    LineConversions.CheckInterfaceMember(ref Line, out skipMember);
                                                    if (skipMember)
                                                        done = true;
                                                    else
                                                    {
                                                        // The property flag passed here is the only
                                                        // category-specific argument; returnAttributes are
                                                        // passed in and then cleared.
                                                        MethodHeaderConverter.ConvertMethodHeader(ref Line, Lines, LineNumber, out _, "", false, false,
                                                            preliminaryType == StatementType.PropertyMethodHeader, true, out _, returnAttributes, null, "", 0,
                                                            false, false, null, out _, out isExtensionMethod, false, null, out _, out _);
                                                        ConversionScope.Instance.ClearNextLine();
                                                        returnAttributes = "";
                                                        // Everything converted here that is not a property
                                                        // becomes a standard method header. That makes
                                                        // endsWithSemicolon true below and, outside a method
                                                        // body, skips member-level categorization.
                                                        if (preliminaryType != StatementType.PropertyMethodHeader)
                                                            preliminaryType = StatementType.StandardMethodHeader;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    if (!done)
                                    {
                                        // Interface headers already lost their semicolon, so they
                                        // count as having had one. For all other lines the
                                        // semicolon is detected and trimmed here. For example,
                                        // "x++;" becomes "x++" with the flag set, and a line left
                                        // blank is done.
                                        if (preliminaryType == StatementType.StandardMethodHeader || preliminaryType == StatementType.PropertyMethodHeader)
                                            endsWithSemicolon = true;
                                        else
                                        {
                                            endsWithSemicolon = Line.EndsWith(';');
                                            if (endsWithSemicolon)
                                                Line = Line.TrimEnd(';', ' ');
                                            if (string.IsNullOrWhiteSpace(Line))
                                                done = true;
                                        }
                                    }

                                    if (!done)
                                    {
                                        // Inside a method body every line is a plain statement
                                        // (None). Outside it, interface headers keep their early
                                        // category. All other lines are categorized using whether
                                        // a block follows and the current type's short name;
                                        // categorization also reports whether a field is constant.
                                        if (InMethodBody)
                                            statementType = StatementType.None;
                                        else if (preliminaryType == StatementType.StandardMethodHeader)
                                            statementType = StatementType.StandardMethodHeader;
                                        else if (preliminaryType == StatementType.PropertyMethodHeader)
                                            statementType = StatementType.PropertyMethodHeader;
                                        else
                                        {
                                            bool isFollowedByBlock = BlockLines.IsFollowedByBlock(Line, Lines, LineNumber);
                                            bool isConstantField;
                                            statementType = DeclarationParser.Categorize(Line, isFollowedByBlock, ConversionScope.Instance.GetCurrentTypeShortName(), false, out isConstantField);
                                            switch (statementType)
                                            {
                                                case StatementType.ExtensionBlock:
                                                    // Extension blocks are commented out from
                                                    // OriginalLine, the text captured before any
                                                    // rewriting by this call, together with the block
                                                    // that follows.
                                                    Line = ConversionState.OriginalLine;
                                                    BlockLines.CommentOutBlock(ref Line, Lines, LineNumber);
                                                    ConversionNotes.Add(WarningKind.ExtensionBlock);
                                                    done = true;
                                                    break;
                                                case StatementType.APIDeclaration:
                                                    // An unconvertible API declaration is commented out
                                                    // with its original attributes put back in front and
                                                    // the trimmed semicolon restored. The converted
                                                    // attributes are cleared so they are not also
                                                    // written. Otherwise the converter may return a
                                                    // suffix, which is appended after the line.
                                                    if (StatementTypes.IsUnconvertible(Line))
                                                    {
                                                        Line = Comments.CommentOut(CodeText.GetLeadingWhitespace(Line) + originalAttributes + " " + Line.TrimStart() + ";");
                                                        hasAttributes = false;
                                                        attributes = "";
                                                        done = true;
                                                        break;
                                                    }
                                                    ConvertApiDeclaration(ref Line, Lines, LineNumber, ref returnAttributes, out apiDeclarationSuffix);
                                                    break;
                                                case StatementType.DelegateDeclaration:
                                                    if (StatementTypes.IsUnconvertible(Line))
                                                    {
                                                        Line = Comments.CommentOut(Line);
                                                        done = true;
                                                        break;
                                                    }
                                                    // Delegates and type headers first pass through
                                                    // OpenGlobalNamespaceIfNeeded, which receives both
                                                    // the line and block.
                                                    OpenGlobalNamespaceIfNeeded(ref Line, block);
                                                    ConvertDelegateDeclaration(ref Line, Lines, LineNumber, ref returnAttributes);
                                                    break;
                                                case StatementType.PartialConstructorDefinition:
                                                    // Partial constructor definitions are commented out
                                                    // with a note.
                                                    ConversionNotes.Add(WarningKind.PartialConstructors);
                                                    Line = Comments.CommentOut(Line);
                                                    done = true;
                                                    break;
                                                case StatementType.ConstructorMethodHeader:
                                                    // A "partial " word with no '(' at or before its
                                                    // position is a modifier, not something inside the
                                                    // parameter list. It is removed with a note. For
                                                    // example, "public partial Widget()" has it at index
                                                    // 7, with no '(' in characters 0 to 7, and becomes
                                                    // "public Widget()".
                                                    int partialIndex = CodeText.IndexOfWordOutsideLiterals(Line, "partial ", 0, true);
                                                    if (partialIndex > -1 && Line.LastIndexOf('(', partialIndex) == -1)
                                                    {
                                                        Line = Line.Remove(partialIndex, "partial ".Length);
                                                        ConversionNotes.Add(WarningKind.PartialConstructors);
                                                    }
                                                    if (StatementTypes.IsUnconvertible(Line))
                                                    {
                                                        BlockLines.CommentOutBlock(ref Line, Lines, LineNumber);
                                                        done = true;
                                                        break;
                                                    }
                                                    ConvertConstructorHeader(ref Line, block, Lines, LineNumber);
                                                    break;
                                                case StatementType.OperatorMethodHeader:
                                                    // Operator headers are screened in order: compound
                                                    // assignment operators, instance increment or
                                                    // decrement operators, unconvertible headers, then
                                                    // unsupported members. Each is commented out with
                                                    // its block, adding a note where one applies. Only a
                                                    // header that passes all four checks is converted.
                                                    if (StatementTypes.IsCompoundAssignmentOperator(Line))
                                                    {
                                                        BlockLines.CommentOutBlock(ref Line, Lines, LineNumber);
                                                        ConversionNotes.Add(WarningKind.CompoundAssignmentOperator);
                                                        done = true;
                                                        break;
                                                    }
                                                    if (StatementTypes.IsInstanceIncrementOrDecrementOperator(Line))
                                                    {
                                                        BlockLines.CommentOutBlock(ref Line, Lines, LineNumber);
                                                        ConversionNotes.Add(WarningKind.NonStaticIncrementOrDecrementOperator);
                                                        done = true;
                                                        break;
                                                    }
                                                    if (StatementTypes.IsUnconvertible(Line))
                                                    {
                                                        BlockLines.CommentOutBlock(ref Line, Lines, LineNumber);
                                                        done = true;
                                                        break;
                                                    }
                                                    if (DeclarationParser.IsUnsupportedMember(Line))
                                                    {
                                                        BlockLines.CommentOutBlock(ref Line, Lines, LineNumber);
                                                        ConversionNotes.Add(WarningKind.UnsupportedFeature);
                                                        done = true;
                                                        break;
                                                    }
                                                    ConvertOperatorHeader(ref Line, block, Lines, LineNumber, ref returnAttributes);
                                                    break;
                                                case StatementType.StandardMethodHeader:
                                                case StatementType.PropertyMethodHeader:
                                                    // Property headers are checked before the
                                                    // unconvertible test. An unconvertible header takes
                                                    // its whole block with it when one follows;
                                                    // otherwise only the line is commented out.
                                                    if (statementType == StatementType.PropertyMethodHeader)
                                                        LineConversions.CheckPropertyHeader(Line, Lines, LineNumber, block);
                                                    if (StatementTypes.IsUnconvertible(Line))
                                                    {
                                                        if (isFollowedByBlock)
                                                            BlockLines.CommentOutBlock(ref Line, Lines, LineNumber);
                                                        else
                                                            Line = Comments.CommentOut(Line);
                                                        done = true;
                                                        break;
                                                    }
                                                    bool isBodyless = StatementTypes.IsBodyless(Line);
                                                    // The auto-property path needs a property that is
                                                    // not bodyless, outside an interface, that matches
                                                    // IsAutoProperty. If ConvertAutoProperty finishes
                                                    // it, notes are flushed into block and the method
                                                    // returns, so nothing below writes this line.
                                                    // Otherwise the break sends it on through the
                                                    // statement pipeline.
                                                    isAutoProperty = statementType == StatementType.PropertyMethodHeader && !isBodyless &&
                                                                     ConversionScope.Instance.CurrentTypeCategory != TypeKind.InterfaceType && StatementTypes.IsAutoProperty(Line);
                                                    if (isAutoProperty)
                                                    {
                                                        bool autoPropertyDone;
                                                        ConvertAutoProperty(ref Line, block, Lines, LineNumber, hasAttributes, attributes, ref returnAttributes, out autoPropertyDone, converter);
                                                        if (!autoPropertyDone)
                                                            break;
                                                        ConversionNotes.Flush(block);
                                                        return;
                                                    }
                                                    // A partial member containing "get;" or "set;" is a
                                                    // partial property and is commented out with a note,
                                                    // and so are unsupported partial members. The rest
                                                    // are converted and may return headerSuffix, which
                                                    // is written after the line.
                                                    if (statementType == StatementType.StandardMethodHeader && StatementTypes.IsPartialMember(Line, isFollowedByBlock))
                                                    {
                                                        if (CodeText.IndexOfWordOutsideLiterals(Line, "get;", 0, true) > -1 || CodeText.IndexOfWordOutsideLiterals(Line, "set;", 0, true) > -1)
                                                        {
                                                            ConversionNotes.Add(WarningKind.PartialProperty);
                                                            Line = Comments.CommentOut(Line);
                                                            done = true;
                                                            break;
                                                        }
                                                        if (DeclarationParser.IsUnsupportedMember(Line))
                                                        {
                                                            ConversionNotes.Add(WarningKind.UnsupportedFeature);
                                                            Line = Comments.CommentOut(Line);
                                                            done = true;
                                                            break;
                                                        }
                                                        ConvertPartialMethodHeader(ref Line, Lines, LineNumber, ref returnAttributes, out isExtensionMethod, out headerSuffix);
                                                    }
                                                    else if (StatementTypes.IsBodyless(Line))
                                                    {
                                                        // An unsupported bodyless header is commented out on
                                                        // its own, while an unsupported full header (further
                                                        // down) takes its block with it. Only the partial
                                                        // and full-header converters report whether the
                                                        // method is an extension method.
                                                        if (DeclarationParser.IsUnsupportedMember(Line))
                                                        {
                                                            ConversionNotes.Add(WarningKind.UnsupportedFeature);
                                                            Line = Comments.CommentOut(Line);
                                                            done = true;
                                                            break;
                                                        }
                                                        ConvertBodylessMethodHeader(ref Line, statementType, Lines, LineNumber, ref returnAttributes);
                                                    }
                                                    else
                                                    {
                                                        if (DeclarationParser.IsUnsupportedMember(Line))
                                                        {
                                                            BlockLines.CommentOutBlock(ref Line, Lines, LineNumber);
                                                            ConversionNotes.Add(WarningKind.UnsupportedFeature);
                                                            done = true;
                                                            break;
                                                        }
                                                        ConvertMethodHeader(ref Line, block, Lines, LineNumber, out isExtensionMethod, ref returnAttributes);
                                                    }
                                                    break;
                                                case StatementType.ClassHeader:
                                                    if (StatementTypes.IsUnconvertible(Line))
                                                    {
                                                        BlockLines.CommentOutBlock(ref Line, Lines, LineNumber);
                                                        done = true;
                                                        break;
                                                    }
                                                    OpenGlobalNamespaceIfNeeded(ref Line, block);
                                                    // isClassHeader stops the static-class constructor
                                                    // step in the output stage from running on the class
                                                    // header line itself.
                                                    isClassHeader = true;
                                                    ConvertClassHeader(ref Line, ref typeHeaderSuffix);
                                                    break;
                                                case StatementType.StructureHeader:
                                                    if (StatementTypes.IsUnconvertible(Line))
                                                    {
                                                        BlockLines.CommentOutBlock(ref Line, Lines, LineNumber);
                                                        done = true;
                                                        break;
                                                    }
                                                    OpenGlobalNamespaceIfNeeded(ref Line, block);
                                                    ConvertStructureHeader(ref Line, ref typeHeaderSuffix);
                                                    break;
                                                case StatementType.InterfaceHeader:
                                                    if (StatementTypes.IsUnconvertible(Line))
                                                    {
                                                        BlockLines.CommentOutBlock(ref Line, Lines, LineNumber);
                                                        done = true;
                                                        break;
                                                    }
                                                    OpenGlobalNamespaceIfNeeded(ref Line, block);
                                                    ConvertInterfaceHeader(ref Line, ref typeHeaderSuffix);
                                                    break;
                                                case StatementType.RecordHeader:
                                                    // Records are not converted. With a following block
                                                    // the whole block is commented out; otherwise only
                                                    // the line is.
                                                    ConversionNotes.Add(WarningKind.RecordsNotConverted);
                                                    if (isFollowedByBlock)
                                                        BlockLines.CommentOutBlock(ref Line, Lines, LineNumber);
                                                    else
                                                        Line = Comments.CommentOut(Line);
                                                    done = true;
                                                    break;
                                                case StatementType.EnumHeader:
                                                    OpenGlobalNamespaceIfNeeded(ref Line, block);
                                                    // An enum header puts the converter into enum mode.
                                                    // firstEnumMember, inEnum and currentEnumName are
                                                    // set and an EnumBlock is pushed, so the lines after
                                                    // it are routed through the inEnum branch above.
                                                    firstEnumMember = true;
                                                    inEnum = true;
                                                    currentEnumName = DeclarationParser.GetEnumName(Line);
                                                    Enums.ConvertHeader(ref Line);
                                                    OpenBlocks.Push(new BlockHeader(BlockType.EnumBlock, CodeText.GetLeadingWhitespace(Line), null));
                                                    break;
                                                case StatementType.EventDeclaration:
                                                    // Partial and unconvertible field-like events are
                                                    // commented out. Otherwise a declaration spread over
                                                    // several lines is joined, its semicolon removed,
                                                    // and the event converted without the interface or
                                                    // custom-event flags.
                                                    if (StatementTypes.IsPartialEvent(Line, isFollowedByBlock))
                                                    {
                                                        ConversionNotes.Add(WarningKind.PartialEvents);
                                                        Line = Comments.CommentOut(Line);
                                                        done = true;
                                                        break;
                                                    }
                                                    if (StatementTypes.IsUnconvertible(Line))
                                                    {
                                                        Line = Comments.CommentOut(Line);
                                                        done = true;
                                                        break;
                                                    }
                                                    LineConversions.JoinDeclaration(ref Line, Lines, LineNumber);
                                                    if (Line.EndsWith(';'))
                                                        Line = Line.TrimEnd(';');
                                                    ConvertEventDeclaration(ref Line, false, false, Lines, LineNumber);
                                                    ReportLambdaExpression(Line);
                                                    isDeclaration = true;
                                                    // If the event's attributes contain NonSerialized, a
                                                    // note is written straight into block, followed by
                                                    // the original attributes commented out on their own
                                                    // line. The converted attributes are then cleared so
                                                    // the output stage does not write them as well.
                                                    if (hasAttributes && attributes.Contains("NonSerialized"))
                                                    {
                                                        ConversionNotes.AddTo(block, WarningKind.NonSerializedAttributeOnEvents);
                                                        block.Append("\r\n" + Comments.CommentOut(CodeText.GetLeadingWhitespace(Line) + originalAttributes));
                                                        hasAttributes = false;
                                                        attributes = "";
                                                    }
                                                    break;
                                                case StatementType.CustomEventHeader:
                                                    // Custom events reuse the partial-modifier removal
                                                    // shown for constructors. They then enter
                                                    // method-body mode with catchVariableCount and
                                                    // caseCount reset to zero, are converted with the
                                                    // custom-event flag, and push a CustomEventBlock.
                                                    int partialIndex1 = CodeText.IndexOfWordOutsideLiterals(Line, "partial ", 0, true);
                                                    if (partialIndex1 > -1 && Line.LastIndexOf('(', partialIndex1) == -1)
                                                    {
                                                        Line = Line.Remove(partialIndex1, "partial ".Length);
                                                        ConversionNotes.Add(WarningKind.PartialEvents);
                                                    }
                                                    if (StatementTypes.IsUnconvertible(Line))
                                                    {
                                                        BlockLines.CommentOutBlock(ref Line, Lines, LineNumber);
                                                        done = true;
                                                        break;
                                                    }
                                                    InMethodBody = true;
                                                    catchVariableCount = 0;
                                                    caseCount = 0;
                                                    ConvertEventDeclaration(ref Line, false, true, Lines, LineNumber);
                                                    OpenBlocks.Push(new BlockHeader(BlockType.CustomEventBlock, CodeText.GetLeadingWhitespace(Line), null));
                                                    break;
                                                case StatementType.FieldDeclaration:
                                                    if (StatementTypes.IsUnconvertible(Line))
                                                    {
                                                        Line = Comments.CommentOut(Line);
                                                        done = true;
                                                        break;
                                                    }
                                                    // A fixed-size buffer has the word fixed and, once
                                                    // semicolons and spaces are trimmed, ends with ']'.
                                                    // For example, "fixed byte data[16];" is commented
                                                    // out with a note.
                                                    if (CodeText.IndexOfWordOutsideLiterals(Line, "fixed", 0, true) > -1 && Line.TrimEnd(';', ' ').EndsWith(']'))
                                                    {
                                                        ConversionNotes.Add(WarningKind.FixedSizeBuffers);
                                                        Line = Comments.CommentOut(Line);
                                                        done = true;
                                                        break;
                                                    }
                                                    // The unchecked marker is pulled out first and
                                                    // remembered in isUnchecked, which later widens the
                                                    // arithmetic conversion. Constant fields use the
                                                    // member-declaration converter; other fields use the
                                                    // field converter.
                                                    LineConversions.ExtractUnchecked(ref Line, out isUnchecked);
                                                    if (isConstantField)
                                                        DeclarationConverter.ConvertMemberDeclaration(ref Line, true);
                                                    else
                                                        DeclarationConverter.ConvertField(ref Line, false);
                                                    isDeclaration = true;
                                                    break;
                                                case StatementType.UsingDirective:
                                                    bool usingHandled;
                                                    // When the converter reports the directive handled,
                                                    // the method returns without writing. Otherwise the
                                                    // line ends conversion here and is written as the
                                                    // converter left it.
                                                    ConvertUsingDirective(ref Line, block, out usingHandled);
                                                    if (usingHandled)
                                                        return;
                                                    done = true;
                                                    break;
                                                case StatementType.NamespaceStatement:
                                                    bool namespaceHandled;
                                                    // Same pattern as using directives: handled returns
                                                    // without writing; otherwise the line is written as
                                                    // left.
                                                    ConvertNamespaceDeclaration(ref Line, block, out namespaceHandled);
                                                    if (namespaceHandled)
                                                        return;
                                                    done = true;
                                                    break;
                                            }
                                        }
                                    }

                                    if (!done)
                                    {
                                        // Default-value expressions are converted for statements
                                        // and fields. A statement containing a with expression is
                                        // commented out with a note, after its "@with" marker is
                                        // turned back into "with".
                                        if (statementType == StatementType.None || statementType == StatementType.FieldDeclaration)
                                            ConvertDefaultValues(ref Line);
                                        if (statementType == StatementType.None)
                                        {
                                            LineConversions.PrepareStatement(ref Line);
                                            if (CodeText.IndexOfWordOutsideLiterals(Line, "@with {", 0, true) > -1 || CodeText.IndexOfWordOutsideLiterals(Line, "@with{", 0, true) > -1)
                                            {
                                                ConversionNotes.Add(WarningKind.WithExpressions);
                                                Line = Line.Replace("@with", "with");
                                                Line = Comments.CommentOut(Line);
                                                done = true;
                                            }
                                        }
                                    }

                                    if (!done)
                                    {
                                        bool isConstant = false;
                                        // Only statements can be local declarations.
                                        // IsVariableDeclaration also reports whether the local is
                                        // a constant.
                                        isLocalDeclaration = statementType == StatementType.None && CodeParser.IsVariableDeclaration(Line, out isConstant);
                                        if (statementType == StatementType.None || statementType == StatementType.FieldDeclaration || isAutoProperty)
                                        {
                                            LineConversions.ConvertDeclarationKeywords(ref Line);
                                            LambdaConverter.ConvertLambda(ref Line, isLocalDeclaration, this);
                                            LineConversions.ConvertDeclarationTypes(ref Line);
                                        }

                                        if (statementType == StatementType.None)
                                        {
                                            // Any statement line marks the converter as inside a
                                            // method body, so the following lines take the None
                                            // path at categorization.
                                            InMethodBody = true;
                                            LineConversions.ExtractUnchecked(ref Line, out isUnchecked);
                                            if (isLocalDeclaration)
                                            {
                                                // Constant locals go through the member-declaration
                                                // converter; other locals go through the
                                                // local-declaration converter, which may advance
                                                // originalLineNumber.
                                                if (isConstant)
                                                    DeclarationConverter.ConvertMemberDeclaration(ref Line, false);
                                                else
                                                    DeclarationConverter.ConvertLocalDeclaration(ref Line, this, Lines, ref originalLineNumber);
                                            }
                                            else if (ControlFlow.IsIf(Line))
                                            {
                                                // Missing braces are added around the body first.
                                                // Then "if (" or "if(" becomes the VB If keyword
                                                // plus a space, and the last character, expected to
                                                // be the condition's closing parenthesis, is removed
                                                // unconditionally before Then is appended. "if (x >
                                                // 0)" becomes If, x > 0, Then.
                                                BlockLines.AddMissingBraces(Lines, LineNumber);
                                                Line = CodeText.ReplaceWordOutsideLiterals(Line, CSharpKeywords.If + " (", VBKeywords.If + " ", false, true);
                                                Line = CodeText.ReplaceWordOutsideLiterals(Line, CSharpKeywords.If + "(", VBKeywords.If + " ", false, true);
                                                Line = Line.Remove(Line.Length - 1, 1);
                                                Line = Line + " " + VBKeywords.Then;
                                                // If the previous code line is #Else, the IfBlock is
                                                // pushed without the preprocessor context; otherwise
                                                // the context is attached.
                                                int previousLine = CodeParser.PreviousCodeLine(Lines, LineNumber - 1);
                                                if (previousLine > -1 && CodeText.StartsWithAtIndex(Lines[previousLine], 0, "#Else", true, true))
                                                    OpenBlocks.Push(new BlockHeader(BlockType.IfBlock, CodeText.GetLeadingWhitespace(Line), null));
                                                else
                                                    OpenBlocks.Push(new BlockHeader(BlockType.IfBlock, CodeText.GetLeadingWhitespace(Line), converter));
                                            }
                                            else if (ControlFlow.IsElseIf(Line))
                                            {
                                                BlockLines.AddMissingBraces(Lines, LineNumber);
                                                Line = CodeText.ReplaceWordOutsideLiterals(Line, CSharpKeywords.ElseIf + " (", VBKeywords.ElseIf + " ", false, true);
                                                Line = CodeText.ReplaceWordOutsideLiterals(Line, CSharpKeywords.ElseIf + "(", VBKeywords.ElseIf + " ", false, true);
                                                Line = Line.Remove(Line.Length - 1, 1);
                                                Line = Line + " " + VBKeywords.Then;
                                                // Same as for if, except that the context is left
                                                // off when the previous code line starts with #If.
                                                int previousLine = CodeParser.PreviousCodeLine(Lines, LineNumber - 1);
                                                if (previousLine > -1 && CodeText.StartsWithAtIndex(Lines[previousLine], 0, "#If ", true, true))
                                                    OpenBlocks.Push(new BlockHeader(BlockType.ElseIfBlock, CodeText.GetLeadingWhitespace(Line), null));
                                                else
                                                    OpenBlocks.Push(new BlockHeader(BlockType.ElseIfBlock, CodeText.GetLeadingWhitespace(Line), converter));
                                            }
                                            else if (ControlFlow.IsFor(Line))
                                            {
                                                BlockLines.AddMissingBraces(Lines, LineNumber);
                                                // The for-loop converter receives the method name
                                                // and whether the current method has a return type.
                                                ConvertForLoop(ref Line, block, Lines, LineNumber, MethodName, MethodReturnType.Length > 0);
                                            }
                                            else
                                            {
                                                bool isAwaitForEach;
                                                if (StatementTypes.IsForEach(Line, out isAwaitForEach))
                                                {
                                                    // For await foreach, "await " is removed before
                                                    // conversion and put back in front of the converted
                                                    // header afterwards, after the leading whitespace,
                                                    // with a note.
                                                    if (isAwaitForEach)
                                                    {
                                                        Line = CodeText.ReplaceWordOutsideLiterals(Line, "await ", "", false, true);
                                                        ConversionNotes.Add(WarningKind.NoEquivalentToAwaitForEach);
                                                    }
                                                    BlockLines.AddMissingBraces(Lines, LineNumber);
                                                    string loopVariable, loopType;
                                                    // ConvertForEach receives the current block depth
                                                    // and reports the loop variable and type. These are
                                                    // stored on the ForEachBlock before it is pushed.
                                                    MainVBDotNet.ConvertForEach(ref Line, OpenBlocks.Count, MethodName, MethodReturnType.Length > 0, out loopVariable, out loopType);
                                                    BlockHeader forEachBlock = new BlockHeader(BlockType.ForEachBlock, CodeText.GetLeadingWhitespace(Line), null);
                                                    forEachBlock.SetForEachEnd(loopType, loopVariable);
                                                    OpenBlocks.Push(forEachBlock);
                                                    if (isAwaitForEach)
                                                        Line = CodeText.GetLeadingWhitespace(Line) + "await " + Line.TrimStart();
                                                }
                                                else
                                                {
                                                    bool isWhileLoop, isDoWhileEnd;
                                                    if (ControlFlow.IsWhile(Line, out isWhileLoop, out isDoWhileEnd))
                                                    {
                                                        if (isWhileLoop)
                                                        {
                                                            // A while header ending in a semicolon has an empty
                                                            // body. An indented lone ";" is inserted as the next
                                                            // source line so AddMissingBraces has a statement to
                                                            // wrap, and the flag is cleared.
                                                            if (endsWithSemicolon)
                                                            {
                                                                Lines.Insert(LineNumber + 1, CodeText.GetLeadingWhitespace(Line) + CodeFormatting.IndentString + ";");
                                                                endsWithSemicolon = false;
                                                            }
                                                            BlockLines.AddMissingBraces(Lines, LineNumber);
                                                            string whileStart = VBKeywords.DoWhile + " ";
                                                            // "while (" or "while(" becomes the DoWhile keyword
                                                            // plus a space, and the last character is removed,
                                                            // as for if.
                                                            Line = CodeText.ReplaceWordOutsideLiterals(Line, CSharpKeywords.While + " (", whileStart, false, true);
                                                            Line = CodeText.ReplaceWordOutsideLiterals(Line, CSharpKeywords.While + "(", whileStart, false, true);
                                                            Line = Line.Remove(Line.Length - 1, 1);
                                                            BlockHeader whileBlock = new BlockHeader(BlockType.WhileBlock, CodeText.GetLeadingWhitespace(Line), null);
                                                            OpenBlocks.Push(whileBlock);
                                                        }
                                                        else if (isDoWhileEnd && OpenBlocks.Count > 0)
                                                        {
                                                            // A closing while is handled only when the innermost
                                                            // block is a DoWhileBlock. The second argument tells
                                                            // the converter whether the brace and the while
                                                            // share a line, e.g. "} while (x);".
                                                            BlockHeader currentBlock = OpenBlocks.Peek();
                                                            if (currentBlock.BlockType == BlockType.DoWhileBlock)
                                                            {
                                                                closedDoWhile = true;
                                                                MainVBDotNet.ConvertDoWhileEnd(ref Line, StringUtils.StartsWithOrdinal(StringUtils.RemoveWhitespace(Line.TrimStart()), "}while"), currentBlock.Indent, block);
                                                            }
                                                        }
                                                    }
                                                    else if (CodeText.StartsWithAtIndex(Line, 0, VBKeywords.Return, true, true))
                                                    {
                                                        // With a returnConverter set, the returned value is
                                                        // cut out after the keyword, trimmed of spaces and
                                                        // semicolons, and the line is rebuilt only if
                                                        // TryConvertValue succeeds. For "Return x;", the
                                                        // value passed is "x".
                                                        if (returnConverter != null)
                                                        {
                                                            int returnIndex = StringUtils.IndexOfOrdinal(Line, VBKeywords.Return);
                                                            if (returnIndex > -1)
                                                            {
                                                                string returnValue = Line.Substring(returnIndex + VBKeywords.Return.Length).TrimStart().TrimEnd(';', ' ');
                                                                if (returnConverter.TryConvertValue(ref returnValue))
                                                                    Line = CodeText.GetLeadingWhitespace(Line) + VBKeywords.Return + " " + returnValue;
                                                            }
                                                        }
                                                    }
                                                    else if (CodeText.StartsWithAtIndex(Line, 0, CSharpKeywords.Catch, true, true))
                                                    {
                                                        // A catch clause is converted and then pushed as a
                                                        // CatchBlock, using the indent of the converted
                                                        // line.
                                                        ConvertCatchClause(ref Line, Lines, LineNumber);
                                                        OpenBlocks.Push(new BlockHeader(BlockType.CatchBlock, CodeText.GetLeadingWhitespace(Line), null));
                                                    }
                                                    else if (CodeText.StartsWithAtIndex(Line, 0, CSharpKeywords.Throw, true, true))
                                                    {
                                                        Line = CodeText.ReplaceWordOutsideLiterals(Line, CSharpKeywords.Throw, VBKeywords.Throw, false, true);
                                                    }
                                                    else if (CodeText.StartsWithAtIndex(Line, 0, CSharpKeywords.Case, true, true))
                                                    {
                                                        bool stopAfterCase;
                                                        // The case-label converter can finish the line
                                                        // itself; stopAfterCase then returns without
                                                        // writing.
                                                        ConvertCaseLabel(ref Line, Lines, LineNumber, out stopAfterCase);
                                                        if (stopAfterCase)
                                                            return;
                                                    }
                                                    else if (CodeText.StartsWithAtIndex(Line, 0, CSharpKeywords.Switch, true, true))
                                                    {
                                                        int openParen = Line.IndexOf('(');
                                                        // The switch expression is split at top-level
                                                        // commas. More than one part, as in "switch (a, b)",
                                                        // means a tuple pattern: the prepared CurrentLine is
                                                        // commented out with a note, and so is the block
                                                        // that follows.
                                                        if (CodeText.SplitAtTopLevel(Brackets.GetContents(Line, openParen), ',', false).Count > 1)
                                                        {
                                                            ConversionNotes.Add(WarningKind.SwitchOnTuplePattern);
                                                            Line = Comments.CommentOut(ConversionState.CurrentLine);
                                                            BlockLines.CommentOutFollowingBlock(Lines, LineNumber);
                                                            done = true;
                                                        }
                                                        else
                                                        {
                                                            // A single-expression switch is converted and
                                                            // pushed, and the case labels after it are counted
                                                            // into caseCount.
                                                            ConvertSwitchHeader(ref Line);
                                                            OpenBlocks.Push(new BlockHeader(BlockType.SwitchBlock, CodeText.GetLeadingWhitespace(Line), null));
                                                            LineConversions.CountCases(Lines, LineNumber, ref caseCount);
                                                        }
                                                    }
                                                    else if (StringUtils.RemoveWhitespace(Line) == CSharpKeywords.Default + ":")
                                                    {
                                                        // Case labels after default are removed, then cases
                                                        // may be moved before it. If anything moved,
                                                        // LineNumber steps back one and the method returns
                                                        // so the reordered lines are converted next.
                                                        // Otherwise default becomes Case Else without its
                                                        // colon, and the symbol table closes the current
                                                        // depth.
                                                        RemoveCaseLabelsAfterDefault(Lines, LineNumber);
                                                        if (MoveCasesBeforeDefault(Lines, LineNumber))
                                                        {
                                                            LineNumber = LineNumber - 1;
                                                            return;
                                                        }
                                                        Line = CodeText.ReplaceWordOutsideLiterals(Line, CSharpKeywords.Default, VBKeywords.CaseElse, false, true);
                                                        Line = Line.TrimEnd(':');
                                                        SymbolTable.Instance.CloseBlock(OpenBlocks.Count);
                                                    }
                                                    else if (CodeText.StartsWithAtIndex(Line, 0, "yield", true, true))
                                                    {
                                                        // The yield return form matched here becomes the
                                                        // Yield keyword, and "yield break" becomes Return.
                                                        Line = CodeText.ReplaceWordOutsideLiterals(Line, "yield Return", VBKeywords.Yield, false, true);
                                                        Line = CodeText.ReplaceWordOutsideLiterals(Line, "yield break", VBKeywords.Return, false, true);
                                                    }
                                                    else if (CodeText.StartsWithAtIndex(Line, 0, "lock", true, true))
                                                    {
                                                        // A lock statement gets missing braces added, is
                                                        // converted, and is pushed as a LockBlock.
                                                        BlockLines.AddMissingBraces(Lines, LineNumber);
                                                        ConvertLockStatement(ref Line);
                                                        OpenBlocks.Push(new BlockHeader(BlockType.LockBlock, CodeText.GetLeadingWhitespace(Line), null));
                                                    }
                                                    else if (CodeText.StartsWithAtIndex(Line, 0, CSharpKeywords.Using, true, true))
                                                    {
                                                        // A using statement is joined across lines and given
                                                        // braces first.
                                                        LineConversions.JoinUsingStatement(ref Line, Lines, LineNumber);
                                                        bool usingNothing = false;
                                                        BlockLines.AddMissingBraces(Lines, LineNumber);
                                                        if (StringUtils.RemoveWhitespace(Line) == "using(Nothing)")
                                                        {
                                                            // For using(Nothing), when a block follows, its
                                                            // opening brace line and its matching closing brace
                                                            // line are replaced by "ignore" if the closing brace
                                                            // is found. The method then returns without writing
                                                            // this line.
                                                            if (BlockLines.IsFollowedByBlock(Line, Lines, LineNumber))
                                                            {
                                                                int braceLine = CodeParser.NextCodeLine(Lines, LineNumber + 1, true);
                                                                int closingBraceLine = BlockLines.FindClosingBrace(Lines, braceLine);
                                                                if (closingBraceLine > -1)
                                                                {
                                                                    Lines[braceLine] = "ignore";
                                                                    Lines[closingBraceLine] = "ignore";
                                                                }
                                                            }
                                                            usingNothing = true;
                                                        }
                                                        else
                                                        {
                                                            string usingPrefix;
                                                            // Other using statements may produce a prefix, which
                                                            // is appended to block before this line, and push a
                                                            // UsingBlock. The line is done after this branch.
                                                            ConvertUsingStatement(ref Line, out usingPrefix);
                                                            if (usingPrefix.Length > 0)
                                                                block.Append(usingPrefix);
                                                            BlockHeader usingBlock = new BlockHeader(BlockType.UsingBlock, CodeText.GetLeadingWhitespace(Line), null);
                                                            OpenBlocks.Push(usingBlock);
                                                        }
                                                        if (usingNothing)
                                                            return;
                                                        done = true;
                                                    }
                                                    else if (BlockLines.IsFollowedByBlock(Line, Lines, LineNumber) && StatementTypes.IsLocalFunction(Line, "", out _, out _, out _))
                                                    {
                                                        // A local function that has a body is commented out
                                                        // with its block and a note, and isLocalFunction
                                                        // makes the output stage comment out its attributes
                                                        // too.
                                                        ConversionNotes.Add(WarningKind.LocalFunction);
                                                        BlockLines.CommentOutBlock(ref Line, Lines, LineNumber);
                                                        isLocalFunction = true;
                                                        done = true;
                                                    }
                                                }
                                            }

                                            // A line that StatementTypes.IsComplete accepts needs
                                            // no more statement rewriting.
                                            if (!done && StatementTypes.IsComplete(Line))
                                                done = true;

                                            if (!done)
                                            {
                                                // Calls whose names match the VB End, Error and
                                                // Erase keywords are qualified with Me, and Stop is
                                                // qualified with MyClass. get_Item becomes Item
                                                // unless keepGetItem is set.
                                                ConvertIncrementAndDecrement(ref Line, Lines, LineNumber, block, converter);
                                                QualifyUnqualifiedCalls(ref Line, VBKeywords.End + "(", VBKeywords.Me);
                                                QualifyUnqualifiedCalls(ref Line, VBKeywords.Error + "(", VBKeywords.Me);
                                                QualifyUnqualifiedCalls(ref Line, VBKeywords.Erase + "(", VBKeywords.Me);
                                                QualifyUnqualifiedCalls(ref Line, "Stop(", VBKeywords.MyClass);
                                                if (!keepGetItem)
                                                    Line = CodeText.ReplaceWordOutsideLiterals(Line, "get_Item", "Item", true, true);
                                                ConvertIndexers(ref Line);
                                                ConvertNewObjectStatement(ref Line);
                                                // Handler attachment is checked with
                                                // InInitializeComponent; if ConvertAddHandler
                                                // finishes the line, the method returns without
                                                // writing. Handler detachment is converted in place.
                                                if (EventHandlers.IsHandlerStatement(Line, HandlerStatement.AddHandlerStatement, InInitializeComponent, block))
                                                {
                                                    bool handlerDone;
                                                    EventHandlers.ConvertAddHandler(ref Line, this, block, out handlerDone);
                                                    if (handlerDone)
                                                        return;
                                                }
                                                else if (EventHandlers.IsHandlerStatement(Line, HandlerStatement.RemoveHandlerStatement, false, block))
                                                {
                                                    EventHandlers.ConvertRemoveHandler(ref Line);
                                                }
                                                ReportLambdaExpression(Line);
                                                AddCallBeforeAwaitExpression(ref Line);
                                                ConvertAwait(ref Line, statementType);
                                            }
                                        }

                                        if (!done)
                                        {
                                            // Lambdas are converted for method logic, fields,
                                            // headers and delegates, with the declaration flag
                                            // telling the converter whether the line declares
                                            // something.
                                            if (statementType == StatementType.MethodLogic ||
                                                statementType == StatementType.FieldDeclaration ||
                                                statementType == StatementType.StandardMethodHeader ||
                                                statementType == StatementType.PropertyMethodHeader ||
                                                statementType == StatementType.OperatorMethodHeader ||
                                                statementType == StatementType.ConstructorMethodHeader ||
                                                statementType == StatementType.DelegateDeclaration)
                                            {
                                                AnonymousFunctions.ConvertLambdas(ref Line, isDeclaration || isLocalDeclaration);
                                            }

                                            if (statementType == StatementType.None || statementType == StatementType.FieldDeclaration || isAutoProperty)
                                            {
                                                // Pattern matching, unsupported-feature checks,
                                                // null-conditional access and ternaries are
                                                // converted for statements, fields and auto
                                                // properties. Ternaries are handled again in the
                                                // assignment step below, where they may be split
                                                // across lines.
                                                ConvertPatternMatching(ref Line);
                                                StatementTypes.CheckUnsupported(Line);
                                                ConvertNullConditional(ref Line);
                                                ConvertTernaries(ref Line);
                                            }
                                            if (statementType == StatementType.None)
                                                Tuples.ConvertDeconstruction(ref Line);

                                            // typeof is converted for every category.
                                            // GetManifestResourceNames and stackalloc only add
                                            // notes.
                                            ConvertTypeOf(ref Line);
                                            if (CodeText.IndexOfOutsideLiterals(Line, "Assembly.GetManifestResourceNames", 0, true) > -1)
                                                ConversionNotes.Add(WarningKind.DifferentFormatsForEmbeddedResourceNames);
                                            if (CodeText.IndexOfWordOutsideLiterals(Line, "stackalloc", 0, true) > -1)
                                                ConversionNotes.Add(WarningKind.StackAlloc);

                                            if (statementType == StatementType.None)
                                                Expressions.Instance.ConvertStatementExpressions(ref Line, isDeclaration || isLocalDeclaration, Lines, LineNumber);

                                            if (statementType == StatementType.None || statementType == StatementType.EventDeclaration)
                                            {
                                                // When event wiring reduces the line to "ignore",
                                                // nothing is written. If the innermost open block is
                                                // an IfBlock, it is popped first.
                                                Scopes.Instance.ConvertEventWiring(ref Line, statementType, Lines, LineNumber);
                                                if (Line == "ignore")
                                                {
                                                    if (OpenBlocks.Count > 0 && OpenBlocks.Peek().BlockType == BlockType.IfBlock)
                                                        OpenBlocks.Pop();
                                                    return;
                                                }
                                            }

                                            if (statementType == StatementType.None || statementType == StatementType.FieldDeclaration)
                                            {
                                                // Expression rewrites for statements and fields run
                                                // in this order: nameof, GetType() qualification,
                                                // out-variable extraction, implicitly typed arrays,
                                                // equality checks (only when == or != occurs),
                                                // as-operators and casts, invocations (only when '('
                                                // occurs), member access (only when '.' occurs),
                                                // type comparisons and type conversions.
                                                ConvertNameOf(ref Line);
                                                QualifyUnqualifiedCalls(ref Line, "GetType()", VBKeywords.Me);
                                                ExtractOutVariableDeclarations(ref Line, block, Lines, LineNumber, converter);
                                                ConvertImplicitlyTypedArrays(ref Line);
                                                string typeName = ConversionScope.Instance.GetCurrentTypeShortName();
                                                if (StringUtils.IndexOfOrdinal(Line, "==") > -1 || StringUtils.IndexOfOrdinal(Line, "!=") > -1)
                                                    ConvertEqualityChecks(ref Line, typeName);
                                                CastConversion.ConvertAsOperators(ref Line);
                                                CastConversion.ConvertCasts(ref Line, false);
                                                if (Line.IndexOf('(') > -1)
                                                {
                                                    Expressions.Instance.ConvertInvocations(ref Line, Lines, LineNumber, block, this, converter);
                                                }
                                                if (Line.IndexOf('.') > -1)
                                                    Expressions.Instance.ConvertMemberAccess(ref Line, typeName, isDeclaration || isLocalDeclaration);
                                                ConvertTypeComparisons(ref Line, typeName);
                                                CastConversion.ConvertTypeConversions(ref Line, typeName);
                                            }

                                            if (statementType == StatementType.None || statementType == StatementType.FieldDeclaration)
                                            {
                                                bool initializerDone;
                                                // If null-coalescing conversion writes the result
                                                // itself, the method returns.
                                                ConvertNullCoalescing(ref Line, block, Lines, LineNumber, out initializerDone, converter);
                                                if (initializerDone)
                                                    return;
                                            }

                                            if (statementType == StatementType.None || statementType == StatementType.FieldDeclaration)
                                            {
                                                // Assignments, local statements (statements only),
                                                // calls, new expressions, indexing and delegates are
                                                // converted through the Scopes singleton, followed
                                                // by the remaining expressions.
                                                Scopes.Instance.ConvertAssignments(ref Line, isDeclaration || isLocalDeclaration, this);
                                                if (statementType == StatementType.None)
                                                    Scopes.Instance.ConvertLocalStatement(ref Line, isLocalDeclaration, this);
                                                Scopes.Instance.ConvertCalls(ref Line, Lines, LineNumber, block, isDeclaration || isLocalDeclaration, this, converter);
                                                Scopes.Instance.ConvertNewExpressions(ref Line, Lines, LineNumber, block, isDeclaration || isLocalDeclaration, this, converter);
                                                Scopes.Instance.ConvertIndexing(ref Line, Lines, LineNumber, block, isDeclaration || isLocalDeclaration, this, converter);
                                                Scopes.Instance.ConvertDelegates(ref Line, Lines, LineNumber, block, isDeclaration || isLocalDeclaration, this, converter);
                                                ConvertRemainingExpressions(ref Line);
                                                List<string> splitLines = null;
                                                string unsplitLine = Line;
                                                // If ConvertTernaries fills splitLines, the split
                                                // form is inserted using the unsplit text. Only a
                                                // local declaration then continues to be written
                                                // here; otherwise the method returns.
                                                ConvertTernaries(ref Line, ref splitLines, isDeclaration);
                                                if (splitLines != null)
                                                {
                                                    InsertSplitTernaryLines(ref Line, unsplitLine, splitLines, isLocalDeclaration, Lines, ref originalLineNumber);
                                                    if (!isLocalDeclaration)
                                                        return;
                                                }
                                            }

                                            if (statementType != StatementType.None)
                                            {
                                                // Member-level lines drop Shared when inside a
                                                // module, or in a snippet when the member is an
                                                // extension method. The && binds first, so InModule
                                                // alone is enough.
                                                if (ConversionScope.Instance.InModule || ConversionState.IsSnippet && isExtensionMethod)
                                                    Line = CodeText.ReplaceWordOutsideLiterals(Line, VBKeywords.Shared + " ", "", false, true);
                                            }

                                            if (!StringUtils.StartsWithOrdinal(Line, "foo = New "))
                                            {
                                                if (statementType != StatementType.StandardMethodHeader &&
                                                    statementType != StatementType.PropertyMethodHeader &&
                                                    statementType != StatementType.OperatorMethodHeader &&
                                                    statementType != StatementType.ConstructorMethodHeader &&
                                                    statementType != StatementType.DelegateDeclaration)
                                                {
                                                    // Embedded assignments are extracted for everything
                                                    // but headers and delegates; "ignore" means the line
                                                    // was replaced, so the method returns. After the ==
                                                    // and != replacements, comparisons and assignments
                                                    // are both written with '=', so steps that must tell
                                                    // them apart have to run before this point.
                                                    ExtractEmbeddedAssignments(ref Line, block, Lines, ref originalLineNumber, converter);
                                                    if (Line == "ignore")
                                                        return;
                                                }
                                                Line = CodeText.ReplaceWordOutsideLiterals(Line, "!=", "<>", true, true);
                                                Line = CodeText.ReplaceWordOutsideLiterals(Line, "==", "=", true, true);
                                            }

                                            // Named arguments are converted for everything but
                                            // headers, and logical operators only for statements,
                                            // fields and operator headers.
                                            LineRewriter.ConvertOperators(ref Line);
                                            if (statementType != StatementType.StandardMethodHeader &&
                                                statementType != StatementType.PropertyMethodHeader &&
                                                statementType != StatementType.OperatorMethodHeader &&
                                                statementType != StatementType.ConstructorMethodHeader)
                                            {
                                                ConvertNamedArguments(ref Line);
                                            }
                                            ConvertStringConcatenation(ref Line);
                                            if (statementType == StatementType.None || statementType == StatementType.FieldDeclaration || statementType == StatementType.OperatorMethodHeader)
                                                Adjustments.ConvertLogicalOperators(ref Line);
                                            // An unchecked context comes from the extracted marker
                                            // or from an innermost UncheckedBlock. Because &&
                                            // binds before ||, the Peek only happens when blocks
                                            // are open.
                                            bool isUncheckedContext = isUnchecked || OpenBlocks.Count > 0 && OpenBlocks.Peek().BlockType == BlockType.UncheckedBlock;
                                            ConvertArithmetic(ref Line, isUncheckedContext);
                                            if (statementType == StatementType.None || statementType == StatementType.FieldDeclaration)
                                            {
                                                // Unsigned right shift and literal conversion apply
                                                // only to statements and fields.
                                                ConvertUnsignedRightShift(ref Line);
                                                LineConversions.ConvertLiterals(ref Line);
                                            }

                                            if (statementType == StatementType.MethodLogic ||
                                                statementType == StatementType.FieldDeclaration ||
                                                statementType == StatementType.StandardMethodHeader ||
                                                statementType == StatementType.PropertyMethodHeader ||
                                                statementType == StatementType.OperatorMethodHeader ||
                                                statementType == StatementType.ConstructorMethodHeader ||
                                                statementType == StatementType.DelegateDeclaration)
                                            {
                                                // Anonymous methods are converted for the same
                                                // categories as lambdas above.
                                                AnonymousFunctions.ConvertAnonymousMethods(ref Line);
                                            }

                                            if (statementType == StatementType.None)
                                            {
                                                // Is-operators and final statement fixes apply only
                                                // to statements.
                                                ConvertIsOperators(ref Line, block, Lines, LineNumber, converter);
                                                LineConversions.FinishStatement(ref Line);
                                            }

                                            if (CodeText.IndexOfWordOutsideLiterals(Line, UnderscorePlaceholder, 0, true) > -1)
                                            {
                                                // The underscore placeholder is shown as "_" in
                                                // CurrentLine but written as "underscore" in the
                                                // output. The note says identifier when it names a
                                                // local or parameter; for statements otherwise, it
                                                // says discard.
                                                ConversionState.CurrentLine = CodeText.ReplaceWordOutsideLiterals(ConversionState.CurrentLine, UnderscorePlaceholder, "_", true, true);
                                                Line = CodeText.ReplaceWordOutsideLiterals(Line, UnderscorePlaceholder, "underscore", true, true);
                                                if (Scopes.Instance.IsLocalVariable(UnderscorePlaceholder) || Scopes.Instance.IsParameter(UnderscorePlaceholder))
                                                    ConversionNotes.Add(WarningKind.UnderscoreIdentifier);
                                                else if (statementType == StatementType.None)
                                                    ConversionNotes.Add(WarningKind.UnderscoreDiscard);
                                            }

                                            // Identifiers are converted, then the optional VB
                                            // function conversions run as each option allows.
                                            ConvertIdentifiers(ref Line);
                                            if (Options.CSharpConversionOptions.ConvertTrimMethodsToVBFunctions)
                                                ConvertTrimMethods(ref Line);
                                            if (Options.CSharpConversionOptions.ConvertToUpperAndToLowerMethodsToVBFunctions)
                                                ConvertToUpperAndToLower(ref Line);
                                            if (Options.CSharpConversionOptions.ConvertToStringMethodToVBCStrCast)
                                                ConvertToStringToCStr(ref Line);
                                            if (Options.CSharpConversionOptions.ConvertStringLengthToVBLen)
                                                ConvertStringLengthToLen(ref Line);
                                            // Protected comments are restored only after every
                                            // rewrite, pairing with Protect near the start, and VB
                                            // generic syntax is applied last.
                                            LineConversions.Restore(ref Line, protectedComments);
                                            GenericsVB.ConvertVBGenericsSyntax(ref Line);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Runs on the first line that is not a class header while the body has not started,
            // and then calls StartBody. For a static class outside a module, a Private Sub New and
            // its End Sub are written at the type's indent plus one level.
            if (!isClassHeader && !ConversionScope.Instance.BodyStarted)
            {
                //static classes get a private constructor to prevent instantiation
                if (ConversionScope.Instance.IsStaticClass && !ConversionScope.Instance.InModule)
                {
                    string memberIndent = ConversionScope.Instance.TypeIndent + CodeFormatting.IndentString;
                    block.Append("\r\n\r\n" + memberIndent + VBKeywords.Private + " " + VBKeywords.Sub + " " + VBKeywords.New + "()\r\n" + memberIndent + VBKeywords.EndSub);
                    // An extra line break follows only if the next source line exists and is not
                    // blank. With 10 lines and LineNumber 9, no line follows, so none is added.
                    if (LineNumber + 1 < Lines.Count && !string.IsNullOrWhiteSpace(Lines[LineNumber + 1]))
                        block.Append("\r\n");
                }
                ConversionScope.Instance.StartBody();
            }

            // Top-level calls write the collected notes into block here, before the attributes and
            // the line.
            if (!ConvertIndividualLine)
                ConversionNotes.Flush(block);

            if (hasAttributes)
            {
                // A commented-out local function gets its original attributes commented out on one
                // line. Otherwise each converted attribute line is written at the line's indent,
                // with " _" appended when implicit line continuations are off.
                if (isLocalFunction)
                    block.Append("\r\n" + Comments.CommentOut(CodeText.GetLeadingWhitespace(ConversionState.CurrentLine) + originalAttributes));
                else
                {
                    foreach (string attributeLine in SplitAttributes(attributes))
                    {
                        if (Options.CSharpConversionOptions.ImplicitLineContinuations)
                            block.Append((block.Length == 0 ? "" : "\r\n") + CodeText.GetLeadingWhitespace(Line) + attributeLine);
                        else
                            block.Append((block.Length == 0 ? "" : "\r\n") + CodeText.GetLeadingWhitespace(Line) + attributeLine + " _");
                    }
                }
            }

            // Extension methods get the Extension attribute on its own continued line, ahead of
            // the header.
            if (isExtensionMethod)
                block.Append((block.Length == 0 ? "" : "\r\n") + CodeText.GetLeadingWhitespace(Line) + "<System.Runtime.CompilerServices.Extension> _");

            // A line break is added only when block already has text, so the first output in an
            // empty block starts without one.
            if (!LambdaConverter.OutputLambdaMultiline(ref Line, block, this))
            {
                if (block.Length == 0)
                    block.Append(Line);
                else
                    block.Append("\r\n" + Line);
            }

            // The comment split off before conversion is re-attached after the VB comment token.
            if (trailingComment.Length > 0)
                block.Append(" " + Comments.VBCommentToken + trailingComment);

            // The API suffix, or else a partial method's suffix, goes after the comment.
            if (apiDeclarationSuffix.Length > 0)
                block.Append(apiDeclarationSuffix);
            else if (headerSuffix.Length > 0)
                block.Append(headerSuffix);

            if (closedDoWhile && OpenBlocks.Count > 0)
            {
                // A do-while end closes the current block here. The symbol table is closed at
                // OpenBlocks.Count + 1, one deeper than the stack count after CloseCurrentBlock.
                CloseCurrentBlock(Lines, LineNumber, false, out _, out _, out _, out _, out _, out _, out _, out _);
                SymbolTable.Instance.CloseBlock(OpenBlocks.Count + 1);
            }

            if (typeHeaderSuffix.Length > 0)
            {
                // An extra line break follows the type header suffix when the next line starts
                // with '{' and the one after it is not blank. LineNumber + 2 < Lines.Count keeps
                // both indexes in range.
                bool memberFollows = false;
                if (LineNumber + 2 < Lines.Count && CodeText.StartsWithAtIndex(Lines[LineNumber + 1], 0, '{', true) && !string.IsNullOrWhiteSpace(Lines[LineNumber + 2]))
                    memberFollows = true;
                if (memberFollows)
                    block.Append(typeHeaderSuffix + "\r\n");
                else
                    block.Append(typeHeaderSuffix);
            }

            if (pendingLines.Count > 0)
            {
                // Pending lines are appended without separators, then a single line break, and the
                // list is emptied.
                foreach (string pendingLine in pendingLines)
                    block.Append(pendingLine);
                block.Append("\r\n");
                pendingLines.Clear();
            }
        }
        catch (Exception ex)
        {
            // Any exception during the line is passed to HandleError with block and the
            // individual-line flag; nothing is rethrown from here.
            ConversionNotes.HandleError(block, ConvertIndividualLine, ex);
        }
    }
}
