/*
 * Turns single C# header lines (methods, constructors, operators, delegates, extern declarations,
 * auto-properties, classes and for loops) into Visual Basic text, rewriting sLine in place.
 * Method, constructor and operator headers hand the signature rewrite to
 * MethodHeaderConverter.ConvertMethodHeader and then record per-member state such as InMethodBody,
 * InSharedMember, MethodName, MethodReturnType, returnConverter and the catch and case counters.
 * ResetMethodBlockState clears that state and closes the ConversionScope member that the method
 * and constructor paths open with BeginMember. Block-opening headers push a BlockHeader onto
 * OpenBlocks holding the block kind and the header's indentation. Class headers also enter a type
 * scope, add Inherits and Implements lines to sbClassBlock, and queue forwarding members for
 * inherited interfaces in pendingLines.
 */
#pragma warning disable CS8625
using System.Collections.Generic;

internal sealed partial class CSharpToVbConverter
{
    /// <summary>
    /// Resets the state kept for the current method block.
    /// </summary>
    private void ResetMethodBlockState()
    {
        // Undoes the state set by the method, constructor and operator header converters, so
        // values from a finished member do not carry into the next one.
        InMethodBody = false;
        InSharedMember = false;
        InInitializeComponent = false;

        MethodName = "";
        MethodReturnType = "";
        returnConverter = null;
        // The list is cleared rather than replaced because this same instance is passed into
        // MethodHeaderConverter.ConvertMethodHeader, which fills it for the next member.
        TypeParameterConstraints.Clear();
        // Closes the member scope opened by BeginMember in ConvertMethodHeader and
        // ConvertConstructorHeader.
        ConversionScope.Instance.EndMember();
        // Temporary names restart for each member; ConvertClassHeader also restarts them at the
        // start of each type.
        CodeFormatting.ResetTempNames();
    }

    /// <summary>
    /// Handles conversion of line with function/sub/property block code into corresponding line vb code.
    /// </summary>
    /// <param name="sLine">Reference of code line</param>
    /// <param name="sbXMLCode">xml code line</param>
    /// <param name="arrLines">Source code lines</param>
    /// <param name="intLineNum">Line number</param>
    /// <param name="bInvalidFunctionBlock">Bool variable that receives true only if the conversion block is invalid</param>
    private void ConvertMethodHeader(ref string sLine, System.Text.StringBuilder sbXMLCode, System.Collections.Generic.List<string> arrLines, int intLineNum, out bool bInvalidFunctionBlock, ref string sPendingText)
    {
        // The out flag must be assigned on every path, so it starts false; ConvertMethodHeader may
        // set it to true further down.
        bInvalidFunctionBlock = false;

        // Removes the C# extern keyword and its trailing space before the header is converted.
        sLine = CodeText.ReplaceWordOutsideLiterals(sLine, CSharpKeywords.Extern + " ", "", false, true);

        // From here on, lines are treated as part of a member body until ResetMethodBlockState
        // clears the flag.
        InMethodBody = true;

        //Set whether function/sub/operator/property block is shared
        InSharedMember = (CodeText.IndexOfWordOutsideLiterals(sLine, CSharpKeywords.Static, 0, true) > -1);

        // Catch-variable and case counters restart with each member, so any numbering based on
        // them begins again inside every method.
        catchVariableCount = 0;
        caseCount = 0;

        // remove "partial" when it comes before the parameter list
        int pSubOrFunction = CodeText.IndexOfWordOutsideLiterals(sLine, "partial ", 0, true);
        // LastIndexOf searches backward from the keyword, so -1 means no '(' comes before it and
        // "partial" is a modifier rather than text inside the parameter list. The length 8 covers
        // "partial" plus its space. For "partial void OnLoad();" the keyword is at 0, nothing
        // precedes it, and the line becomes "void OnLoad();".
        if ((!(pSubOrFunction == -1) && (sLine.LastIndexOf('(', pSubOrFunction) == -1)))
        {
            sLine = sLine.Remove(pSubOrFunction, 8);
        }

        // A header can span several source lines, so the member scope receives the declaration
        // joined from arrLines starting at intLineNum.
        ConversionScope.Instance.BeginMember(CodeText.JoinDeclarationLines(arrLines, intLineNum));

        // Passes whether the line is an extension method; both out results are discarded here.
        DeclarationParser.CheckParameters(sLine, DeclarationParser.IsExtensionMethod(sLine), out _, out _);

        // ConvertMethodHeader fills this list with the parameter names, which are used below to
        // rename the matching param entries in the XML doc comment.
        System.Collections.Generic.List<string> lstParamNames = new System.Collections.Generic.List<string>();

        BlockType vbTypeEx;
        string PreventNULL;
        TypeNameParts paramBlock;

        // Rewrites sLine into the VB header and reports the block kind in vbTypeEx. The value
        // later stored as MethodReturnType comes back in PreventNULL and the value stored as
        // MethodName comes back in sXMLComment. The call also reports the invalid-block flag and
        // the parsed return type parts in paramBlock, and fills TypeParameterConstraints.
        MethodHeaderConverter.ConvertMethodHeader(ref sLine, arrLines, intLineNum, out vbTypeEx, ConversionScope.Instance.GetCurrentTypeShortName(), false, false, false, false, out PreventNULL, sPendingText, ConversionScope.Instance.CurrentBaseTypes, ConversionScope.Instance.CurrentBaseTypeName, ConversionScope.Instance.CurrentBaseTypeArity, false, true, lstParamNames, out string sXMLComment, out bInvalidFunctionBlock, false, TypeParameterConstraints, out _, out paramBlock);

        MethodReturnType = PreventNULL;
        MethodName = sXMLComment;

        //Handle accessibility of function/sub/operator/property blocks.
        RenameReason accessibilityKind;

        // When the symbol table supplies a new name for the current member, it replaces the old
        // name in the converted line and in MethodName. A reason other than None also records a
        // rename note, which is flagged as a property when the block kind is PropertyBlock.
        if (SymbolTable.Instance.TryGetMemberRename(out string sAccessibility, out accessibilityKind))
        {
            if ((accessibilityKind != RenameReason.None))
            {
                SymbolTable.Instance.AddRenameNote(MethodName, (vbTypeEx == BlockType.PropertyBlock), false,
                    accessibilityKind);
            }

            // The replacement runs on the already converted line and needs MethodName to still
            // hold the old name, so MethodName is updated only afterward.
            sLine = CodeText.ReplaceWordOutsideLiterals(sLine, MethodName, sAccessibility, false, true);
            MethodName = sAccessibility;
        }

        // When return type parts were parsed, returnConverter is built from the type name, type
        // arguments and array suffix; otherwise it is cleared so no type from an earlier member
        // remains.
        if ((paramBlock != null))
        {
            returnConverter = new InstantVBLogic.Utilities.SourceObjects.DeclaredTypeInfo(paramBlock.TypeName, paramBlock.TypeArguments, paramBlock.ArraySuffix);
        }
        else
        {
            returnConverter = null;
        }

        // StringBuilder.Replace changes every occurrence in sbXMLCode. Because the match includes
        // the closing quote, renaming parameter id rewrites param name="id" but leaves param
        // name="idx" untouched.
        foreach (string s in lstParamNames)
        {
            sbXMLCode.Replace(("param name=\"" + (s + "\"")), ("param name=\"" + (Options.MiscOptions.Rename(s, RenameStyle.None) + "\"")));
        }

        // flag when the line ends with InitializeComponent()
        if ((CodeText.EndsWithAtIndex(sLine, (sLine.Length - 1), "InitializeComponent()", true, true)) && (CodeText.IndexOfWordOutsideLiterals(sLine.Trim(), VBKeywords.Sub, 0, true) > -1))
        {
            // Set only when the converted line ends with InitializeComponent() and contains the VB
            // Sub keyword. The test uses the VB keyword because sLine has already been converted
            // at this point.
            InInitializeComponent = true;
        }

        // The pending text was passed to ConvertMethodHeader above; clearing it keeps the same
        // text from being handed to another header.
        sPendingText = "";

        // Pushed after sLine is final, so the recorded leading whitespace is the indentation of
        // the converted header.
        OpenBlocks.Push(new InstantVBLogic.BlockHeader(vbTypeEx, CodeText.GetLeadingWhitespace(sLine), null));
    }

    /// <summary>
    /// Handles conversion of line with Interface block code into corresponding line vb code
    /// </summary>
    /// <param name="sLine">Reference of code line</param>
    /// <param name="sbXMLCode">xml code line</param>
    /// <param name="arrLines">Source code lines</param>
    /// <param name="intLineNum">Line number</param>
    private void ConvertConstructorHeader(ref string sLine, System.Text.StringBuilder sbXMLCode, System.Collections.Generic.List<string> arrLines, int intLineNum)
    {
        // Removes the extern keyword before anything else reads the line.
        sLine = CodeText.ReplaceWordOutsideLiterals(sLine, CSharpKeywords.Extern + " ", "", false, true);

        // Constructors set the same per-member flags as methods, and a static constructor is
        // marked shared through the search below.
        InMethodBody = true; //Set

        //Set whether function/sub/operator/property block is shared
        InSharedMember = (CodeText.IndexOfWordOutsideLiterals(sLine, CSharpKeywords.Static, 0, true) > -1);

        // C# constructors have no return type, so returnConverter is cleared here. MethodName and
        // MethodReturnType are not set by this path.
        catchVariableCount = 0;
        caseCount = 0;
        returnConverter = null;

        // Opens the member scope with the declaration joined across its lines, as
        // ConvertMethodHeader does; ResetMethodBlockState closes it.
        ConversionScope.Instance.BeginMember(CodeText.JoinDeclarationLines(arrLines, intLineNum));

        // A constructor is never an extension method, so false is passed; both outputs are
        // discarded.
        DeclarationParser.CheckParameters(sLine, false, out _, out _);

        System.Collections.Generic.List<string> lstParamNames = new System.Collections.Generic.List<string>();

        // Compared with the method path, this passes an empty pending text and true for the
        // argument after CurrentBaseTypeArity. The return type, name, invalid flag and return type
        // parts are discarded.
        MethodHeaderConverter.ConvertMethodHeader(ref sLine, arrLines, intLineNum, out BlockType vbTypeEx, ConversionScope.Instance.GetCurrentTypeShortName(), false, false, false, false, out string PreventNULL, "",
            ConversionScope.Instance.CurrentBaseTypes, ConversionScope.Instance.CurrentBaseTypeName,
            ConversionScope.Instance.CurrentBaseTypeArity, true, true, lstParamNames, out string sXMLComment, out _, false, TypeParameterConstraints,
            out string _, out _);

        // Renames param entries in the XML doc comment to the renamed parameter names, matching
        // the whole quoted name.
        foreach (string s in lstParamNames)
        {
            sbXMLCode.Replace(("param name=\"" + (s + "\"")), ("param name=\"" + (Options.MiscOptions.Rename(s, RenameStyle.None) + "\"")));
        }

        // Records the block kind and the converted header's indentation on OpenBlocks.
        OpenBlocks.Push(new InstantVBLogic.BlockHeader(vbTypeEx, CodeText.GetLeadingWhitespace(sLine), null));
    }

    /// <summary>
    /// Handles conversion of line with operator block code into corresponding line vb code
    /// </summary>
    /// <param name="sLine">Reference of code line</param>
    /// <param name="sbXMLCode">xml code line</param>
    /// <param name="arrLines">Source code lines</param>
    /// <param name="intLineNum">Line number</param>
    private void ConvertOperatorHeader(ref string sLine, System.Text.StringBuilder sbXMLCode, System.Collections.Generic.List<string> arrLines, int intLineNum, ref string sPendingText)
    {
        // C# user-defined operators must be static, so the shared flag is set directly instead of
        // being searched for in the line.
        InMethodBody = true; //Set
        InSharedMember = true; //Set

        catchVariableCount = 0;
        caseCount = 0;

        // Unlike the method and constructor paths, extern is removed only after the flags and
        // counters are set.
        sLine = CodeText.ReplaceWordOutsideLiterals(sLine, CSharpKeywords.Extern + " ", "", false, true);

        // Operators are checked as non-extension declarations; both results are discarded.
        DeclarationParser.CheckParameters(sLine, false, out _, out _);

        System.Collections.Generic.List<string> lstParamNames = new System.Collections.Generic.List<string>();

        // The first boolean after the type name is true here, while the method and constructor
        // paths pass false. The block kind, return type, name and return type parts are all kept.
        MethodHeaderConverter.ConvertMethodHeader(ref sLine, arrLines, intLineNum, out BlockType vbTypeEx, ConversionScope.Instance.GetCurrentTypeShortName(), true, false, false, false, out string PreventNULL, sPendingText,
            ConversionScope.Instance.CurrentBaseTypes, ConversionScope.Instance.CurrentBaseTypeName,
            ConversionScope.Instance.CurrentBaseTypeArity, false, true, lstParamNames, out string sXMLComment, out _, false, TypeParameterConstraints,
            out _, out TypeNameParts paramBlock);

        // Follows the same bookkeeping as ConvertMethodHeader, including return type and parameter
        // renames, but without the member-rename lookup.
        MethodReturnType = PreventNULL;
        MethodName = sXMLComment;

        if ((paramBlock != null))
        {
            returnConverter = new InstantVBLogic.Utilities.SourceObjects.DeclaredTypeInfo(paramBlock.TypeName, paramBlock.TypeArguments, paramBlock.ArraySuffix);
        }
        else
        {
            returnConverter = null;
        }

        foreach (string s in lstParamNames)
        {
            sbXMLCode.Replace(("param name=\"" + (s + "\"")), ("param name=\"" + (Options.MiscOptions.Rename(s, RenameStyle.None) + "\"")));
        }

        sPendingText = "";

        OpenBlocks.Push(new InstantVBLogic.BlockHeader(vbTypeEx, CodeText.GetLeadingWhitespace(sLine), null));
    }

    /// <summary>
    /// Handles conversion of method/property without body into corresponding line vb code
    /// </summary>
    /// <param name="sLine">Reference of code line</param>
    /// <param name="arrLines">Source code lines</param>
    /// <param name="intLineNum">Line number</param>
    /// <param name="bInvalidMethodOrProperty">Bool variable that receives true only if the conversion block is invalid</param>
    /// <param name="strSubOrFunctionOrPropertyLine">Variable that receives the converted sub/function/operator/property block string</param>
    /// <param name="strEndMethodOrProperty">Variable that receives the converted End block for method/property</param>
    /// <param name="bInvalidFunctionBlock">Bool variable that receives true only if the conversion block is invalid</param>
    /// <param name="sMethodOrProperty">Variable that receives the method/property keyword</param>
    private void ConvertLeadingAttributes(ref string sLine, System.Collections.Generic.List<string> arrLines, int intLineNum, out bool bInvalidMethodOrProperty, out string strSubOrFunctionOrPropertyLine, out string strEndMethodOrProperty, out bool bInvalidFunctionBlock, out string sMethodOrProperty)
    {
        // Defaults to false; it becomes true only on the attribute-only branch below.
        bInvalidFunctionBlock = false;

        // Separates the attributes from the line, returning the converted attribute text and any
        // matching End line. sLine can be left blank when the line held nothing but attributes.
        AttributeConverter.ConvertAttributes(ref sLine, out strSubOrFunctionOrPropertyLine, out strEndMethodOrProperty, out bInvalidMethodOrProperty, out sMethodOrProperty);

        // For a line that held only attributes, an assembly-level attribute becomes the whole
        // line. Other attribute text stays on this line only when the next non-blank line is a
        // preprocessor directive other than #Region.
        if ((string.IsNullOrWhiteSpace(sLine)))
        {
            // Whitespace is removed before the test, so both "<Assembly: X>" and "< Assembly : X>"
            // count as assembly attributes.
            if (CodeText.StartsWithAtIndex(StringUtils.RemoveWhitespace(strSubOrFunctionOrPropertyLine), 0, "<Assembly:", false, false))
            {
                sLine = strSubOrFunctionOrPropertyLine;
            }
            else
            {
                // For example, with "#if DEBUG" as the next non-blank line, sLine becomes the
                // attribute text plus " _", unless implicit line continuations are enabled, in
                // which case nothing is appended.
                int pNextNonBlankLine = CodeParser.NextNonBlankLine(arrLines, (intLineNum + 1));
                if ((((pNextNonBlankLine > -1))
                            && ((CodeText.StartsWithAtIndex(arrLines[pNextNonBlankLine], 0, "#", true, true) && (!CodeText.StartsWithAtIndex(arrLines[pNextNonBlankLine], 0, "#Region", true, false))))))
                {
                    sLine = strSubOrFunctionOrPropertyLine + (Options.CSharpConversionOptions.ImplicitLineContinuations ? "" : " _");
                }
            }

            // For an attribute-only line the outputs are reset: no separate member line, not an
            // invalid member, and bInvalidFunctionBlock reported as true.
            strSubOrFunctionOrPropertyLine = "";
            bInvalidMethodOrProperty = false;
            bInvalidFunctionBlock = true;
        }
    }

    /// <summary>
    /// A delegate pushes nothing onto OpenBlocks, so its member scope is opened and closed around
    /// the single header conversion instead of being left for ResetMethodBlockState.
    /// </summary>
    private void ConvertDelegateDeclaration(ref string sLine, System.Collections.Generic.List<string> arrLines, int intLineNum, ref string sPendingText)
    {
        ConversionScope.Instance.BeginMember(CodeText.JoinDeclarationLines(arrLines, intLineNum));

        // Marks that declarations have begun; ConvertClassHeader sets the same flag.
        declarationsStarted = true;
        // Passes null base types, no parameter-name list and no constraints list, with true for
        // the argument before the constraints, where the member paths pass false. Every result is
        // discarded, and only the rewritten sLine is used.
        MethodHeaderConverter.ConvertMethodHeader(ref sLine, arrLines, intLineNum, out _, ConversionScope.Instance.GetCurrentTypeShortName(), false, false, false, false, out _, sPendingText, null, "", 0, false, false, null, out _, out _, true, null, out _, out _);
        ConversionScope.Instance.EndMember();

        sPendingText = "";

        // After the conversion, the lowercase C# delegate keyword becomes the VB keyword, and the
        // ParamArray keyword is replaced by the literal "<@ParamArray>" text.
        sLine = CodeText.ReplaceWordOutsideLiterals(sLine, "delegate", VBKeywords.Delegate, false, true);
        sLine = CodeText.ReplaceWordOutsideLiterals(sLine, VBKeywords.ParamArray, "<@ParamArray>", false, true);
    }

    /// <summary>
    /// No block is pushed onto OpenBlocks here. Instead, the closing line for the converted header
    /// is returned in sEndBlock so the caller can emit it directly.
    /// </summary>
    private void ConvertApiDeclaration(ref string sLine, System.Collections.Generic.List<string> arrLines, int intLineNum, ref string sPendingText, out string sEndBlock)
    {
        sEndBlock = "";

        // This path passes no base types, parameter-name list or constraints and calls neither
        // BeginMember nor EndMember. Only the block kind is kept.
        MethodHeaderConverter.ConvertMethodHeader(ref sLine, arrLines, intLineNum, out BlockType vbTypeEx, ConversionScope.Instance.GetCurrentTypeShortName(), false, false, false, false, out _, sPendingText, null, "", 0, false, false, null, out _, out _, false, null, out _, out _);

        sPendingText = "";

        // Here extern is removed after conversion, whereas the method and constructor paths remove
        // it first.
        sLine = CodeText.ReplaceWordOutsideLiterals(sLine, CSharpKeywords.Extern + " ", "", false, true);

        // Only Sub, Function and Property kinds produce an End line; any other kind leaves
        // sEndBlock empty. The line starts with CRLF and uses the header's indentation, so a
        // header indented four spaces that converts to a Sub yields CRLF, four spaces and the End
        // Sub keyword.
        switch (vbTypeEx)
        {
            case BlockType.SubBlock: sEndBlock = ("\r\n" + (CodeText.GetLeadingWhitespace(sLine) + VBKeywords.EndSub)); break;
            case BlockType.FunctionBlock: sEndBlock = ("\r\n" + (CodeText.GetLeadingWhitespace(sLine) + VBKeywords.EndFunction)); break;
            case BlockType.PropertyBlock: sEndBlock = ("\r\n" + (CodeText.GetLeadingWhitespace(sLine) + VBKeywords.EndProperty)); break;
        }
    }

    /// <summary>
    /// Converts an auto-property line. When neither accessor has its own access modifier, the
    /// header is converted in place. Otherwise the property is expanded into a private backing
    /// field, the header and explicit Get/Set blocks, all appended to sbCode, and bExpanded is set
    /// to true.
    /// </summary>
    private void ConvertAutoProperty(ref string sLine, System.Text.StringBuilder sbCode, System.Collections.Generic.List<string> arrLines, int intLineNum, bool bHasPrecedingLine, string sPrecedingLine, ref string sPendingText, out bool bExpanded,
        PreprocessorContext parentBlock)
    {
        bExpanded = false;
        // The accessor list is the bracket text starting at the first '{'. Accessor presence is
        // tested by the literal substrings "get;" and "set;".
        int pOpenBrace = sLine.IndexOf('{');
        string propAttributes = Brackets.GetRawContents(sLine, pOpenBrace);
        bool hasGetter = propAttributes.Contains("get;");
        bool hasSetter = propAttributes.Contains("set;");

        string getModifier = "";
        string setModifier = "";

        // "protected internal get;" is tested before "internal get;" because it contains that
        // substring. Testing internal first would produce Friend instead of Protected Friend.
        if ((hasGetter))
        {
            if ((propAttributes.Contains((CSharpKeywords.Private + " get;"))))
            {
                getModifier = VBKeywords.Private;
            }
            else if ((propAttributes.Contains((CSharpKeywords.Public + " get;"))))
            {
                getModifier = VBKeywords.Public;
            }
            else if ((propAttributes.Contains((CSharpKeywords.Protected + (" " + (CSharpKeywords.Internal + " get;"))))))
            {
                getModifier = (VBKeywords.Protected + (" " + VBKeywords.Friend));
            }
            else if ((propAttributes.Contains((CSharpKeywords.Protected + " get;"))))
            {
                getModifier = VBKeywords.Protected;
            }
            else if ((propAttributes.Contains((CSharpKeywords.Internal + " get;"))))
            {
                getModifier = VBKeywords.Friend;
            }
        }

        // Uses the same ordered checks as the getter, applied to set;. For example, "private set;"
        // yields Private, and an unmodified "set;" leaves setModifier empty.
        if ((hasSetter))
        {
            if ((propAttributes.Contains((CSharpKeywords.Private + " set;"))))
            {
                setModifier = VBKeywords.Private;
            }
            else if ((propAttributes.Contains((CSharpKeywords.Public + " set;"))))
            {
                setModifier = VBKeywords.Public;
            }
            else if ((propAttributes.Contains((CSharpKeywords.Protected + (" " + (CSharpKeywords.Internal + " set;"))))))
            {
                setModifier = (VBKeywords.Protected + (" " + VBKeywords.Friend));
            }
            else if ((propAttributes.Contains((CSharpKeywords.Protected + " set;"))))
            {
                setModifier = VBKeywords.Protected;
            }
            else if ((propAttributes.Contains((CSharpKeywords.Internal + " set;"))))
            {
                setModifier = VBKeywords.Friend;
            }
        }

        // Read from the C# text before ConvertMethodHeader rewrites sLine.
        bool sharedProperty = (CodeText.IndexOfWordOutsideLiterals(sLine, CSharpKeywords.Static, 0, true) > -1);
        // Returns the property type in sType and the property name in sPropName, plus
        // sParamsReset, a suffix that is attached after the type on both paths below.
        MethodHeaderConverter.ConvertMethodHeader(ref sLine, arrLines, intLineNum, out _, ConversionScope.Instance.GetCurrentTypeShortName(), false, true, true, false, out string sType, sPendingText, ConversionScope.Instance.CurrentBaseTypes, ConversionScope.Instance.CurrentBaseTypeName,
            ConversionScope.Instance.CurrentBaseTypeArity, false, false, null, out string sPropName, out _, false, null, out string sParamsReset, out _);

        // Applies any property rename to the converted header before it is emitted or expanded.
        SymbolTable.Instance.ApplyPropertyRename(ref sLine, arrLines, intLineNum, sbCode, false, this, parentBlock);

        // Without accessor modifiers the property stays a single-line declaration. sParamsReset
        // goes before the last Implements word with a space, or at the end of the line when there
        // is no Implements clause. For example, "Public Property X As Integer Implements I.X" gets
        // the suffix inserted just before "Implements".
        if ((((getModifier.Length == 0) && (setModifier.Length == 0))))
        {
            if ((sParamsReset.Length > 0))
            {
                int pMethodReferenceEqualsPos = CodeText.LastIndexOfWordOutsideLiterals(sLine, VBKeywords.Implements, -1, true);
                if ((pMethodReferenceEqualsPos > -1))
                {
                    sLine = sLine.Insert(pMethodReferenceEqualsPos, (sParamsReset + " "));
                }
                else
                {
                    sLine = (sLine + sParamsReset);
                }
            }

            // Marks the one-line property ReadOnly or WriteOnly as the symbol table decides, then
            // exits without setting bExpanded.
            SymbolTable.Instance.AddReadOnlyOrWriteOnly(ref sLine, false, this);
            return;
        }
        else
        {
            string sTabs;
            string backingField;

            // Expansion path: the caller is told that sbCode now holds the complete property,
            // including its End Property line.
            bExpanded = true;

            sPendingText = "";

            sTabs = CodeText.GetLeadingWhitespace(sLine);

            // add backing field for property
            backingField = ("private" + sPropName.TrimStart('@'));

            // The backing field is named "private" plus the property name without a leading '@',
            // so Name gives privateName. A static property outside a module gets a Private Shared
            // field. Inside a module the field is plain Private, because VB module members are
            // already shared.
            if ((sharedProperty && (!ConversionScope.Instance.InModule)))
            {
                sbCode.Append(("\r\n" + (sTabs + ("Private " + (sharedProperty ? VBKeywords.Shared + " " : "") + (backingField + (" As " + (sType + sParamsReset)))))));
            }
            else
            {
                sbCode.Append(("\r\n" + (sTabs + ("Private " + (backingField + (" As " + (sType + sParamsReset)))))));
            }

            // VB does not allow Shared on module members, so it is removed from the property
            // header when the current type is a module.
            if ((ConversionScope.Instance.InModule))
            {
                sLine = CodeText.ReplaceWordOutsideLiterals(sLine, VBKeywords.Shared + " ", "", false, true);
            }

            // The preceding line is emitted directly before the header. Without implicit line
            // continuations it ends in " _", which continues it onto the header line.
            if ((bHasPrecedingLine))
            {
                if ((Options.CSharpConversionOptions.ImplicitLineContinuations))
                {
                    sbCode.Append(("\r\n" + (sTabs + sPrecedingLine)));
                }
                else
                {
                    sbCode.Append(("\r\n" + (sTabs + (sPrecedingLine + " _"))));
                }
            }

            // sLine keeps its own leading whitespace, so no extra indentation is added for the
            // header.
            sbCode.Append(("\r\n" + sLine));

            // getter
            if ((hasGetter))
            {
                // The Get block is indented one level below the header and returns the backing
                // field. "private get;" produces "Private Get", and an unmodified getter produces
                // a plain "Get".
                sbCode.Append(("\r\n" + (sTabs + (CodeFormatting.IndentString + ((getModifier.Length > 0 ? getModifier + " " : "") + "Get")))));
                sbCode.Append(("\r\n" + (sTabs + (CodeFormatting.IndentString + (CodeFormatting.IndentString + ("Return " + backingField))))));
                sbCode.Append(("\r\n" + (sTabs + (CodeFormatting.IndentString + "End Get"))));
            }

            // setter
            if ((hasSetter))
            {
                // The setter takes ByVal value of the property type and assigns it to the backing
                // field, with its access modifier prefixed in the same way as Get.
                sbCode.Append(("\r\n" + (sTabs + (CodeFormatting.IndentString + ((setModifier.Length > 0 ? setModifier + " " : "") + ("Set(ByVal value As " + (sType + ")")))))));
                sbCode.Append(("\r\n" + (sTabs + (CodeFormatting.IndentString + (CodeFormatting.IndentString + (backingField + " = value"))))));
                sbCode.Append(("\r\n" + (sTabs + (CodeFormatting.IndentString + "End Set"))));
            }

            // Closes the expanded property at the header's indentation.
            sbCode.Append(("\r\n" + (sTabs + VBKeywords.EndProperty)));
            return;
        }
    }

    /// <summary>
    /// Handles conversion of line with class block code into corresponding line vb code
    /// </summary>
    /// <param name="sLine">Reference of code line</param>
    /// <param name="sbClassBlock">Variable that receives the initialized members code in visual basic</param>
    private void ConvertClassHeader(ref string sLine, ref string sbClassBlock)
    {
        // Temporary names restart at each type header, as they do per member in
        // ResetMethodBlockState.
        CodeFormatting.ResetTempNames();
        declarationsStarted = true; //Set

        System.Collections.Generic.List<string> arrClassInterfacesAndBaseClasses;
        System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> dictInheritedTypes;

        // Base types and per-type inheritance data are read from the line after
        // GenericsHelper.ConvertOfToAngleBrackets. sLine itself keeps its text through this step.
        DeclarationParser.GetTypeParameters(GenericsHelper.ConvertOfToAngleBrackets(sLine), out arrClassInterfacesAndBaseClasses, out dictInheritedTypes);

        // List of class inherted interface
        System.Collections.Generic.List<BaseTypeReference> lstInheritedInterfaces = new System.Collections.Generic.List<BaseTypeReference>();
        System.Collections.Generic.List<string> lstImplements = new System.Collections.Generic.List<string>();

        string sAttributesClass; string sModifierClass; bool bImplementsInterfaces;

        string sClassName = DeclarationParser.GetClassName(sLine);

        DeclarationParser.CheckPrimaryConstructor(sLine, sClassName);

        // classInfo can be null, in which case the type parameter count used below is 0.
        ClassScope classInfo = FindClassScope(sClassName, arrClassInterfacesAndBaseClasses);
        int pInterfaceCount = classInfo == null ? 0 : classInfo.TypeParameterCount;

        // Rewrites the header and reports the base type name in sAttributesClass and its
        // type-argument part in sModifierClass. Together they form the Inherits target, and
        // implemented interfaces are collected in lstImplements and lstInheritedInterfaces.
        TypeHeaderConverter.ConvertClassHeader(ref sLine, sClassName, pInterfaceCount, lstImplements, lstInheritedInterfaces, classInfo, out sAttributesClass, out sModifierClass, out bImplementsInterfaces);

        bool bImplementsIsNotLastWord = false;

        // Only a top-level, non-generic class can become a Module. That happens when the option is
        // on and the class supports special members and is not inheritable, or whenever it uses
        // special members. The rewrite turns "NotInheritable Class" into Module.
        if (((ConversionScope.Instance.TypeNestingDepth == 0) && (pInterfaceCount == 0)))
        {
            if (((((Options.CSharpConversionOptions.ConvertStaticClassesToModules) && ((classInfo != null) && ((classInfo.SupportsSpecialMembers && (!classInfo.IsInheritable))))))
                        || ((classInfo != null) && classInfo.UsesSpecialMembers)))
            {
                sLine = CodeText.ReplaceWordOutsideLiterals(sLine, VBKeywords.NotInheritable + " " + VBKeywords.Class, VBKeywords.Module, false, true);

                if (classInfo.IsInheritable && sClassName != "Partial")
                {
                    sLine = CodeText.ReplaceWordOutsideLiterals(sLine, "Partial ", "", false, true);
                }

                // For a module the flag is passed on to EnterType, and a ModuleBlock is pushed
                // instead of a ClassBlock.
                bImplementsIsNotLastWord = true;
                OpenBlocks.Push(new InstantVBLogic.BlockHeader(BlockType.ModuleBlock, CodeText.GetLeadingWhitespace(sLine), null));
            }
            else
            {
                // Classes that stay classes, including nested or generic ones, push a ClassBlock
                // with the header's indentation.
                OpenBlocks.Push(new InstantVBLogic.BlockHeader(BlockType.ClassBlock, CodeText.GetLeadingWhitespace(sLine), null));
            }
        }
        else
        {
            OpenBlocks.Push(new InstantVBLogic.BlockHeader(BlockType.ClassBlock, CodeText.GetLeadingWhitespace(sLine), null));
        }

        // Collects the VB names of the inherited interfaces, which are given to the type scope
        // both on entry and through AddBaseTypes.
        List<string> inheritedList = [];

        foreach (BaseTypeReference inInterface in lstInheritedInterfaces)
        {
            inheritedList.Add(inInterface.VbTypeName);
        }
        // The type scope is entered after the block is pushed, so CurrentTypeName below refers to
        // this class.
        ConversionScope.Instance.EnterType(sClassName, arrClassInterfacesAndBaseClasses, dictInheritedTypes, TypeKind.ClassType, bImplementsInterfaces, inheritedList, false, CodeText.GetLeadingWhitespace(sLine),
            bImplementsIsNotLastWord);

        ConversionScope.Instance.SetBaseType(sAttributesClass, sModifierClass);

        // The base type's arity is the number of type arguments counted in sModifierClass.
        ConversionScope.Instance.SetBaseTypeArity(sAttributesClass, GenericsHelper.CountTypeArguments(sModifierClass));

        ConversionScope.Instance.AddBaseTypes(inheritedList);

        // The Inherits line is written only when there is a base type and the original C# line
        // contains ':', the base list marker. It is indented one level below the header.
        if ((sAttributesClass.Length > 0))
        {
            if ((ConversionState.OriginalLine.IndexOf(':') > -1))
            {
                sbClassBlock = sbClassBlock + "\r\n" + CodeText.GetLeadingWhitespace(sLine) + CodeFormatting.IndentString + VBKeywords.Inherits + " " + sAttributesClass + sModifierClass;
            }

            // Forwarders for inherited interfaces are generated once per type name, tracked in
            // typesWithInterfaceImplementations. An interface event or member qualifies when this
            // type does not declare it but the base type provides it. Each qualifying item gets a
            // Private VB member in pendingLines that implements it through MyBase.
            if (((lstInheritedInterfaces.Count > 0) && !typesWithInterfaceImplementations.Contains(ConversionScope.Instance.CurrentTypeName)))
            {
                typesWithInterfaceImplementations.Add(ConversionScope.Instance.CurrentTypeName);

                int iModifierValue = (!string.IsNullOrEmpty(sModifierClass)) ? GenericsHelper.CountTypeArguments(sModifierClass) : 0;

                HashSet<string> eventInLine = [];
                for (int iInterfCount = 0; iInterfCount < lstInheritedInterfaces.Count; iInterfCount++)
                {
                    string strCurInterf = lstInheritedInterfaces[iInterfCount].FullName;

                    int iCurFileIndex = lstInheritedInterfaces[iInterfCount].TypeParameterCount;

                    HashSet<string> strInterfEventsFromCSharp = SymbolTable.Instance.GetInterfaceEvents(strCurInterf, iCurFileIndex);
                    if ((strInterfEventsFromCSharp != null))
                    {
                        foreach (string strCurInterfEvent in strInterfEventsFromCSharp)
                        {
                            // An event is forwarded only when the symbol table counts no event of
                            // that name and the base type is found to have it. If the base type's
                            // implementing entity is this interface, or is empty while the base
                            // type already implements the interface, the event is skipped.
                            if ((SymbolTable.Instance.CountEvents(strCurInterfEvent) == 0 && TryFindBaseTypeEvent(sAttributesClass, strCurInterfEvent, iModifierValue,
                                out string strImplementedVBEventEntity, out string strModifier)))
                            {
                                string SimpleInterfaceName = CodeParser.GetSimpleName(strCurInterf);
                                if ((strImplementedVBEventEntity.Length > 0))
                                {
                                    if ((strImplementedVBEventEntity == SimpleInterfaceName) || (strImplementedVBEventEntity == strCurInterf) || TypeAnalysis.AreEquivalent(strImplementedVBEventEntity, strCurInterf)) continue;
                                }
                                else if ((SymbolTable.Instance.BaseTypeImplementsInterface(sAttributesClass, iModifierValue, strCurInterf))) continue;

                                // Unqualified interface names are used as they are. A qualified
                                // name is shortened to its simple name when TypeAnalysis treats
                                // the two as equivalent, so Sys.IFoo could produce IFoo.Changed.
                                string strParent = (strCurInterf.IndexOf('.') == -1) ? strCurInterf : TypeAnalysis.AreEquivalent(SimpleInterfaceName, strCurInterf) ? SimpleInterfaceName : strCurInterf;
                                string strQualifiedEvent = strParent + "." + strCurInterfEvent;
                                // eventInLine is shared by events and members. For members the key
                                // adds the parameter list, so overloads with different parameters
                                // each get their own forwarder.
                                string strUniqueThisCall = strQualifiedEvent + strCurInterfEvent;
                                if ((!eventInLine.Contains(strUniqueThisCall)))
                                {
                                    eventInLine.Add(strUniqueThisCall);
                                    string sTabs = CodeText.GetLeadingWhitespace(sLine);

                                    // Once pendingLines holds anything, a lone CRLF is added
                                    // before each new forwarder, leaving a blank line between
                                    // generated members.
                                    if (pendingLines.Count > 0)
                                    {
                                        pendingLines.Add(("\r\n"));
                                    }

                                    // For event Changed of IFoo this emits a Private Event named
                                    // IFoo_Changed, typed by strModifier after As, implementing
                                    // IFoo.Changed. A leading '@' is dropped from the event name.
                                    pendingLines.Add(("\r\n" + (sTabs + (CodeFormatting.IndentString + (VBKeywords.Private + (" Event " + (SimpleInterfaceName + ("_" + (strCurInterfEvent.TrimStart('@') + (" " + (VBKeywords.As + (" " + (strModifier + (" " + (VBKeywords.Implements + (" " + strQualifiedEvent))))))))))))))));
                                }
                            }
                        }
                    }

                    // Interface members come from OperationSupport first; the symbol table is
                    // consulted only when that returns null.
                    IReadOnlyDictionary<string, InterfaceMember> strInterfMethodsAndProps = InstantVBLogic.OperationSupport.Instance.GetParameterTypeInfo(strCurInterf, iCurFileIndex);
                    if ((strInterfMethodsAndProps == null)) strInterfMethodsAndProps = SymbolTable.Instance.GetInterfaceMembers(strCurInterf, iCurFileIndex);

                    if ((strInterfMethodsAndProps != null))
                    {
                        foreach (InterfaceMember curInterfMethod in strInterfMethodsAndProps.Values)
                        {
                            string strCurInterfMethod = curInterfMethod.MethodName;
                            // A member is forwarded only when no method of that name exists in the
                            // symbol table and the base type has it, either as a member or through
                            // static member access. The same skip rules as for events then apply.
                            if ((SymbolTable.Instance.FindMethods(strCurInterfMethod).Count == 0) && (SymbolTable.Instance.HasMember(sAttributesClass, strCurInterfMethod, out string strImplementedVBMemberEntity) || InstantVBLogic.OperationSupport.Instance.IsStaticMemberAccess(sAttributesClass, strCurInterfMethod, iModifierValue)))
                            {
                                string SimpleInterfaceName = CodeParser.GetSimpleName(strCurInterf);
                                if ((strImplementedVBMemberEntity.Length > 0))
                                {
                                    if ((strImplementedVBMemberEntity == SimpleInterfaceName) || (strImplementedVBMemberEntity == strCurInterf) || TypeAnalysis.AreEquivalent(strImplementedVBMemberEntity, strCurInterf)) continue;
                                }
                                else if ((SymbolTable.Instance.BaseTypeImplementsInterface(sAttributesClass, iModifierValue, strCurInterf))) continue;

                                string strParent = (strCurInterf.IndexOf('.') == -1) ? strCurInterf : TypeAnalysis.AreEquivalent(SimpleInterfaceName, strCurInterf) ? SimpleInterfaceName : strCurInterf;
                                string strQualifiedMember = strParent + "." + strCurInterfMethod;
                                string strUniqueThisCall = strQualifiedMember + curInterfMethod.ParameterList;
                                if ((!eventInLine.Contains(strUniqueThisCall)))
                                {
                                    eventInLine.Add(strUniqueThisCall);
                                    string sTabs = CodeText.GetLeadingWhitespace(sLine);

                                    if (pendingLines.Count > 0)
                                    {
                                        pendingLines.Add(("\r\n"));
                                    }

                                    string sModifierType;

                                    // Function is tested before Property, so an entry flagged as
                                    // both is emitted as a Function.
                                    if (curInterfMethod.IsFunction)
                                    {
                                        sModifierType = VBKeywords.Function;
                                    }
                                    else if (curInterfMethod.IsProperty)
                                    {
                                        sModifierType = VBKeywords.Property;
                                    }
                                    else
                                    {
                                        sModifierType = VBKeywords.Sub;
                                    }

                                    // A property that cannot be read is WriteOnly and one that
                                    // cannot be written is ReadOnly; a read-write property gets no
                                    // prefix. An indexer is named SimpleInterfaceName_Item and
                                    // implements strParent.Item, as in IList_Item(...) Implements
                                    // IList.Item.
                                    if (curInterfMethod.IsProperty)
                                    {
                                        // it's a property
                                        string sPropType = "";
                                        if (!curInterfMethod.CanRead)
                                        {
                                            sPropType = VBKeywords.WriteOnly;
                                        }
                                        else if (!curInterfMethod.CanWrite)
                                        {
                                            sPropType = VBKeywords.ReadOnly;
                                        }

                                        if ((curInterfMethod.IsIndexer))
                                        {
                                            pendingLines.Add(("\r\n" + (sTabs + (CodeFormatting.IndentString + (VBKeywords.Private + (" " + (((sPropType.Length > 0 ? sPropType + " " : "")) + (sModifierType + (" " + (SimpleInterfaceName + ("_Item(" + (curInterfMethod.ParameterList + (") " + (VBKeywords.As + (" " + (curInterfMethod.ReturnTypeName + (" " + (VBKeywords.Implements + (" " + (strParent + ".Item"))))))))))))))))))));
                                        }
                                        else
                                        {
                                            pendingLines.Add(("\r\n" + (sTabs + (CodeFormatting.IndentString + (VBKeywords.Private + (" " + (((sPropType.Length > 0 ? sPropType + " " : "")) + (sModifierType + (" " + (SimpleInterfaceName + ("_" + (strCurInterfMethod.TrimStart('@') + ("(" + (curInterfMethod.ParameterList + (") " + (VBKeywords.As + (" " + (curInterfMethod.ReturnTypeName + (" " + (VBKeywords.Implements + (" " + strQualifiedMember)))))))))))))))))))));
                                        }
                                    }
                                    else if ((curInterfMethod.IsFunction))
                                    {
                                        pendingLines.Add(("\r\n" + (sTabs + (CodeFormatting.IndentString + (VBKeywords.Private + (" " + (sModifierType + (" " + (SimpleInterfaceName + ("_" + (strCurInterfMethod.TrimStart('@') + ("(" + (curInterfMethod.ParameterList + (") " + (VBKeywords.As + (" " + (curInterfMethod.ReturnTypeName + (" " + (VBKeywords.Implements + (" " + strQualifiedMember))))))))))))))))))));
                                    }
                                    else
                                    {
                                        // A Sub declaration has no As clause; otherwise it is
                                        // built like the Function line above.
                                        pendingLines.Add(("\r\n" + (sTabs + (CodeFormatting.IndentString + (VBKeywords.Private + (" " + (sModifierType + (" " + (SimpleInterfaceName + ("_" + (strCurInterfMethod.TrimStart('@') + ("(" + (curInterfMethod.ParameterList + (") " + (VBKeywords.Implements + (" " + strQualifiedMember))))))))))))))));
                                    }

                                    // A Function body returns MyBase with the same member name and
                                    // ArgumentList. A property Get returns MyBase.Name, or
                                    // MyBase.Item(args) for an indexer.
                                    if ((curInterfMethod.IsFunction))
                                    {
                                        pendingLines.Add(("\r\n" + ((sTabs + (CodeFormatting.IndentString + CodeFormatting.IndentString)) + (VBKeywords.Return + (" " + (VBKeywords.MyBase + ("." + (strCurInterfMethod + ("(" + (curInterfMethod.ArgumentList + ")"))))))))));
                                    }
                                    else if ((curInterfMethod.IsProperty))
                                    {
                                        if ((curInterfMethod.CanRead))
                                        {
                                            pendingLines.Add(("\r\n" + ((sTabs + (CodeFormatting.IndentString + CodeFormatting.IndentString)) + VBKeywords.Get)));

                                            if ((curInterfMethod.IsIndexer))
                                            {
                                                pendingLines.Add(("\r\n" + ((sTabs + (CodeFormatting.IndentString + (CodeFormatting.IndentString + CodeFormatting.IndentString))) + (VBKeywords.Return + (" " + (VBKeywords.MyBase + (".Item(" + (curInterfMethod.ArgumentList + ")"))))))));
                                            }
                                            else
                                            {
                                                pendingLines.Add(("\r\n" + ((sTabs + (CodeFormatting.IndentString + (CodeFormatting.IndentString + CodeFormatting.IndentString))) + (VBKeywords.Return + (" " + (VBKeywords.MyBase + ("." + strCurInterfMethod)))))));
                                            }
                                            pendingLines.Add(("\r\n" + ((sTabs + (CodeFormatting.IndentString + CodeFormatting.IndentString)) + VBKeywords.EndGet)));
                                        }
                                        // The setter assigns the CSharpKeywords.Value text to the
                                        // base member. This works because a VB Set without a
                                        // parameter list has an implicit value parameter and VB
                                        // identifiers are case-insensitive.
                                        if ((curInterfMethod.CanWrite))
                                        {
                                            pendingLines.Add(("\r\n" + ((sTabs + (CodeFormatting.IndentString + CodeFormatting.IndentString)) + VBKeywords.Set)));

                                            if (curInterfMethod.IsIndexer)
                                            {
                                                pendingLines.Add(("\r\n" + ((sTabs + (CodeFormatting.IndentString + (CodeFormatting.IndentString + CodeFormatting.IndentString))) + (VBKeywords.MyBase + (".Item(" + (curInterfMethod.ArgumentList + (") = " + (CSharpKeywords.Value))))))));
                                            }
                                            else
                                            {
                                                pendingLines.Add(("\r\n" + ((sTabs + (CodeFormatting.IndentString + (CodeFormatting.IndentString + CodeFormatting.IndentString))) + (VBKeywords.MyBase + ("." + (strCurInterfMethod + (" = " + CSharpKeywords.Value)))))));
                                            }

                                            pendingLines.Add(("\r\n" + ((sTabs + (CodeFormatting.IndentString + CodeFormatting.IndentString)) + VBKeywords.EndSet)));
                                        }
                                    }
                                    else
                                    {
                                        // A Sub body just calls the base member with the forwarded
                                        // argument list.
                                        pendingLines.Add(("\r\n" + ((sTabs + (CodeFormatting.IndentString + CodeFormatting.IndentString)) + (VBKeywords.MyBase + ("." + (strCurInterfMethod + ("(" + (curInterfMethod.ArgumentList + ")"))))))));
                                    }
                                    // The closing keyword is the one chosen above, so properties
                                    // end with End Property after their Get and Set blocks.
                                    pendingLines.Add(("\r\n" + (sTabs + (CodeFormatting.IndentString + ("End " + sModifierType)))));
                                }
                            }
                        }
                    }
                }
            }
        }
        // lstImplements is joined with ", ", so IDisposable and IComparable give "Implements
        // IDisposable, IComparable". It is appended after any Inherits line and only when the
        // original line contains ':'.
        if ((lstImplements.Count > 0 && ConversionState.OriginalLine.IndexOf(':') > -1))
        {
            string strInterfaces = "";
            foreach (string strCurInterf in lstImplements)
            {
                if (strInterfaces.Length == 0) strInterfaces = strCurInterf; else strInterfaces = strInterfaces + ", " + strCurInterf;
            }
            sbClassBlock = sbClassBlock + "\r\n" + CodeText.GetLeadingWhitespace(sLine) + CodeFormatting.IndentString + VBKeywords.Implements + " " + strInterfaces;
        }
    }

    /// <summary>
    /// Handles conversion of line with Do while/until/For/For each/While blocks code into corresponding line vb code
    /// </summary>
    /// <param name="sLine">Reference of code line</param>
    /// <param name="sbXMLCode">xml code line</param>
    /// <param name="arrLines">Code lines</param>
    /// <param name="intLineNum">Line number</param>
    private void ConvertForLoop(ref string sLine, System.Text.StringBuilder sbXMLCode, System.Collections.Generic.List<string> arrLines, int intLineNum, string sLinestring, bool bOption)
    {
        bool bSingleLineControlStatement = false;
        bool bBodyIsOnTheSameLine = false;

        //Check for situation when there are no braces
        int pNextNonBlankLine = CodeParser.NextCodeLine(arrLines, (intLineNum + 1), true);

        // The next code line is inspected after its trailing comment is removed. A lone "{" sets
        // bBodyIsOnTheSameLine, and a line ending in ';' marks a single-statement body. Both cases
        // reach ConvertForToForNext as one combined flag.
        if ((pNextNonBlankLine > -1))
        {
            string sTrimmedLine = arrLines[pNextNonBlankLine].Trim();
            Comments.SplitTrailingComment(ref sTrimmedLine, out _);

            if ((sTrimmedLine == "{"))
            {
                bBodyIsOnTheSameLine = true;
            }
            else if ((sTrimmedLine.EndsWith(';')))
            {
                bSingleLineControlStatement = true;
            }
        }

        // Reports whether the loop must become a While loop, along with a goto label and the
        // comments that belong after the loop. All three are stored on the block below.
        InstantVBLogic.MainVBDotNet.ConvertForToForNext(ref sLine, arrLines, intLineNum, OpenBlocks.Count, (bBodyIsOnTheSameLine || bSingleLineControlStatement), sLinestring, bOption, out string sGoToLabel, out bool isWhileLoop, out string sStartingCommentsAfterLoop);

        InstantVBLogic.BlockHeader newBlock;
        string convertedControlStatement;

        // Convert the statement accordingly
        if ((isWhileLoop))
        {
            // For the While form, ConvertForToWhileLoop rewrites sLine and returns an extra
            // converted statement that is kept with the block.
            newBlock = new InstantVBLogic.BlockHeader(BlockType.WhileBlock, CodeText.GetLeadingWhitespace(sLine), null);

            InstantVBLogic.MainVBDotNet.ConvertForToWhileLoop(ref sLine, sbXMLCode, this, out convertedControlStatement);
        }
        else
        {
            // A For...Next loop has no extra statement, so an empty one is stored.
            convertedControlStatement = "";

            newBlock = new InstantVBLogic.BlockHeader(BlockType.ForBlock, CodeText.GetLeadingWhitespace(sLine), null);
        }

        // The end-of-loop data is attached before the push, so it is already on the block when the
        // block is later taken from OpenBlocks.
        newBlock.SetForLoopEnd(sStartingCommentsAfterLoop, sGoToLabel, convertedControlStatement);
        OpenBlocks.Push(newBlock);

        return;
    }
}
