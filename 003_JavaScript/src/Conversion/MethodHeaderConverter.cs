/*
 * Rewrites one C# member declaration line, in place, into a VB.NET header for a Sub, Function,
 * Operator, Property or Default Property Item, and reports which block kind it opened.
 * ConvertMethodHeader drives the work: it lifts "(Of ...)" lists out of the line, converts
 * modifiers, splits the header into modifiers, return type, name and parameters, and rebuilds the
 * line. ConvertParameterList turns each parameter into VB syntax. Handles, Implements, Overloads,
 * Shadows and Iterator are then added by querying the shared SymbolTable, ConversionScope and
 * OperationSupport state. It can also insert lines into the caller's list and adds warnings to
 * ConversionNotes.
 */
using System;
using System.Collections.Generic;

internal static class MethodHeaderConverter
{
    /// <summary>
    /// Rewrites line by ref and reports the result through the out values. lines and lineIndex
    /// locate the declaration so accessors, a following "{" and a "yield" can be found, and so
    /// generated accessor or guard lines can be inserted below it. The line arrives partly
    /// converted: it may already hold "(Of ...)" lists and the Me keyword, both of which are tested
    /// for below.
    /// </summary>
    public static void ConvertMethodHeader(ref string line, List<string> lines, int lineIndex, out BlockType blockType, string className, bool isOperator, bool isAutoProperty, bool hasInlineAccessors, bool skipModifiers, out string convertedReturnType, string returnTypeAttributes, IReadOnlyList<string> implementedInterfaces, string baseClassName, int baseGenericCount, bool isConstructor, bool renameParameters, List<string> renamedParameters, out string methodName, out bool isExtensionMethod, bool isDelegate, Dictionary<string, string> typeParameterMap, out string initializer, out TypeNameParts returnTypeInfo)
    {
        // Every out value gets a default first, because the finalizer branch returns early and
        // leaves these values as they are.
        methodName = "";
        convertedReturnType = "";
        isExtensionMethod = false;
        initializer = "";
        returnTypeInfo = null;

        // Only a warning is recorded when a readonly modifier is stripped, because VB has nothing
        // that matches a readonly struct member.
        if (DeclarationHelper.RemoveReadOnlyModifier(ref line))
            ConversionNotes.Add(WarningKind.NoEquivalentToReadOnlyStructMembers);

        int parameterCount = 0;
        string sourceReturnType;
        List<string> parameterTypes = null;

        // The word is renamed only when no '(' comes before it, so an "async" inside the parameter
        // list is left alone. LastIndexOf searches backward from asyncIndex. For "public async
        // Task Run()" there is no earlier '(', so the line becomes "public Async Task Run()".
        int asyncIndex = CodeText.IndexOfWordOutsideLiterals(line, "async ", 0, true);
        if (asyncIndex > -1 && line.LastIndexOf('(', asyncIndex) == -1)
            line = StringUtils.ReplaceRange(line, asyncIndex, "async ".Length, "Async ");

        // ExtractConstraints takes the generic constraints off the line and can move the list, so
        // parenIndex is passed by ref to keep it valid. typeParameters comes back as text and is
        // placed again after the name of a rebuilt Sub or Function.
        int parenIndex = DeclarationParser.IndexOfParameterList(line);
        string typeParameters;
        GenericsVB.ExtractConstraints(ref line, ref parenIndex, typeParameterMap, out typeParameters);

        string interfaceTypeArguments = "";
        // A "(Of" list counts here only if it appears before the parameter list and no other '('
        // comes before it. A match inside or after the parameters is dropped by setting ofIndex to
        // -1.
        int ofIndex = CodeText.IndexOfOutsideLiterals(line, "(Of", 0, true);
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
            // A list followed by '.' belongs to a qualified name. If the member name after the dot
            // ends the line, or is followed by '[' or by a '(' that does not start another "(Of ",
            // the list is the interface's type arguments of an explicit implementation. It is then
            // stored in interfaceTypeArguments and cut from the line. Otherwise the operand
            // starting at the list is taken as typeArguments and removed.
            int ofEnd = Brackets.FindClosingBracket(line, ofIndex);
            if (CodeText.NextNonWhitespaceChar(line, ofEnd + 1) == '.')
            {
                int dotIndex = line.IndexOf('.', ofEnd + 1);
                string memberName = IdentifierHelper.ParseQualifiedNameAt(line, dotIndex + 1);
                int afterMember = dotIndex + memberName.Length + 1;
                if (afterMember == line.Length || 
                    (CodeText.NextNonWhitespaceChar(line, afterMember) == '(' && !CodeText.StartsWithAtIndex(line, afterMember, "(Of ", true, true)) || 
                    CodeText.NextNonWhitespaceChar(line, afterMember) == '[')
                {
                    interfaceTypeArguments = line.Substring(ofIndex, 1 + ofEnd - ofIndex);
                    line = line.Substring(0, ofIndex) + line.Substring(ofEnd + 1);
                }
                else
                {
                    typeArguments = CodeParser.GetOperandAfter(line, ofIndex - 1, OperandOptions.UnaryOps);
                    line = line.Remove(ofIndex, typeArguments.Length);
                }
            }
            else
            {
                // Without a dot, the list holds the return type's type arguments. A space is
                // inserted after it when one is missing, so cutting the list cannot join the type
                // to the name. Because the insertion happens before the parameter list, parenIndex
                // moves up by one.
                if (ofEnd + 1 < line.Length && line[ofEnd + 1] != ' ')
                {
                    line = line.Insert(ofEnd + 1, " ");
                    if (parenIndex > -1)
                        parenIndex++;
                }
                // The return type's list is held in typeArguments and cut out here. It goes back
                // in near the end, after the "As" type has been converted.
                typeArguments = line.Substring(ofIndex, 1 + ofEnd - ofIndex);
                line = line.Substring(0, ofIndex) + line.Substring(ofEnd + 1);
                // Once the return type's list is gone, a second "(Of" that is followed by '.' is
                // the interface qualifier of the member name. In "List(Of int) IList(Of
                // int).Get()", the second list ends up in interfaceTypeArguments.
                ofIndex = CodeText.IndexOfOutsideLiterals(line, "(Of", 0, true);
                if (ofIndex > -1)
                {
                    ofEnd = Brackets.FindClosingBracket(line, ofIndex);
                    if (CodeText.NextNonWhitespaceChar(line, ofEnd + 1) == '.')
                    {
                        interfaceTypeArguments = line.Substring(ofIndex, 1 + ofEnd - ofIndex);
                        line = line.Substring(0, ofIndex) + line.Substring(ofEnd + 1);
                    }
                }
            }
        }

        // Whether the member is static is read before any modifier is rewritten. Later steps turn
        // static into Shared, and they also pick which modifier conversion to run.
        bool isStatic = CodeText.IndexOfWordOutsideLiterals(line, CSharpKeywords.Static, 0, true) > -1;
        if (!skipModifiers)
        {
            bool defaultPublic;
            bool outsideClass = false;

            // For a static Main, a leading "private " becomes "Public ". During a project
            // conversion, the current type is also recorded as the startup object. The default
            // access passed on is not public.
            if (isStatic && CodeText.IndexOfWordOutsideLiterals(line, "Main", 0, true) > -1)
            {
                defaultPublic = false;
                if (CodeText.StartsWithAtIndex(line, 0, "private ", true, true))
                    line = CodeText.ReplaceWordOutsideLiterals(line, "private ", "Public ", false, true);
                if (LorriVik.GeneralConverter.Instance.IsProjectConversion)
                    LorriVik.GeneralConverter.Instance.SetStartupObject(ConversionScope.Instance.CurrentTypeName);
            }
            else if (isDelegate)
            {
                // A delegate defaults to public. An empty className means it is declared outside
                // any type, and outsideClass passes that on to the modifier conversion.
                defaultPublic = true;
                if (className.Length == 0)
                    outsideClass = true;
            }
            else if (isStatic & isConstructor)
            {
                // A static constructor gets a non-public default.
                defaultPublic = false;
            }
            else if (className.Length > 0)
            {
                // The class name counts only if it appears before the parameter list. When such a
                // line starts with '~', the whole line becomes a Finalize override and the method
                // returns at once. In that case the outputs keep their defaults and no later step
                // runs.
                int classNameIndex = CodeText.IndexOfOutsideLiterals(line, className, 0, true);
                if (classNameIndex > -1 && classNameIndex < parenIndex)
                {
                    if (CodeText.StartsWithAtIndex(line, 0, '~', true))
                    {
                        line = CodeText.GetLeadingWhitespace(line) + "Protected Overrides Sub Finalize()";
                        blockType = BlockType.SubBlock;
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

            // Access modifiers are converted only when skipModifiers is false. The defaultPublic
            // and outsideClass values chosen above are its inputs.
            AccessModifierHelper.ConvertModifiers(ref line, outsideClass, defaultPublic);
        }

        // static becomes Shared unless the line ends with the word static.
        if (isStatic && !CodeText.EndsWithAtIndex(line, line.Length - 1, CSharpKeywords.Static, false, true))
            line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Static, VBKeywords.Shared, false, true);

        // Only non-static members go through the local ConvertModifiers (new, virtual, sealed,
        // override, abstract).
        if (!isStatic)
            ConvertModifiers(ref line);

        // The indent is taken after modifier rewriting. It prefixes every rebuilt header and every
        // line inserted below.
        string indent = CodeText.GetLeadingWhitespace(line);

        // Constructors and operators are never indexers. There are two indexer forms. ".this["
        // marks an explicit interface indexer and is renamed ".Item". "Me[" marks a plain indexer,
        // after "Me [" has been closed up. In both forms the square brackets around the parameters
        // become parentheses, so IndexOfParameterList can then find them.
        bool isIndexer = false;
        if (!isConstructor && !isOperator)
        {
            if (CodeText.IndexOfOutsideLiterals(line, '.' + CSharpKeywords.This + '[', 0, true) > -1)
            {
                isIndexer = true;
                line = CodeText.ReplaceWordOutsideLiterals(line, '.' + CSharpKeywords.This, ".Item", false, true);

                int itemIndex = CodeText.IndexOfOutsideLiterals(line, ".Item", 0, true);
                int openBracket = line.IndexOf('[', itemIndex);
                int closeBracket = Brackets.FindClosingBracket(line, openBracket);
                if (closeBracket > -1)
                {
                    line = StringUtils.ReplaceCharAt(line, closeBracket, ')');
                    line = StringUtils.ReplaceCharAt(line, openBracket, '(');
                }
            }
            else
            {
                line = CodeText.ReplaceWordOutsideLiterals(line, VBKeywords.Me + " [", VBKeywords.Me + '[', false, true);

                if (CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.Me + '[', 0, true) > -1)
                {
                    isIndexer = true;

                    int thisIndex = CodeText.IndexOfOutsideLiterals(line, VBKeywords.Me + '[', 0, true);
                    int openBracket = line.IndexOf('[', thisIndex);
                    int closeBracket = Brackets.FindClosingBracket(line, openBracket);
                    if (closeBracket > -1)
                    {
                        line = StringUtils.ReplaceCharAt(line, closeBracket, ')');
                        line = StringUtils.ReplaceCharAt(line, openBracket, '(');
                    }
                }
            }
        }

        // The index is looked up again because the edits above moved characters. When it is -1
        // there is no parameter list, and the line is handled as a property in the last branch.
        parenIndex = DeclarationParser.IndexOfParameterList(line);
        if (parenIndex > -1)
        {
            // The header is the text before the parameter list, and its last token is the member
            // name. "Public int Add" gives "Add".
            string header = line.Substring(0, parenIndex).Trim();
            methodName = CodeText.GetLastToken(header);

            string modifiersAndType, modifiers, parameters, parameterText;
            // For a constructor, the name is replaced by New everywhere it occurs as a word. The
            // header is then rebuilt from the first '(' outside literals. A constructor outside
            // any class still converts, but with a warning.
            if (isConstructor)
            {
                if (className.Length == 0)
                    ConversionNotes.Add(WarningKind.ConstructorDeclaredOutsideOfClass);

                string constructorName = VBKeywords.New;
                line = CodeText.ReplaceWordOutsideLiterals(line, methodName, constructorName, false, true);
                methodName = constructorName;
                parenIndex = CodeText.IndexOfOutsideLiterals(line, '(', 0);
                header = line.Substring(0, parenIndex).Trim();
            }
            else
            {
                methodName = CodeText.GetLastToken(header);
            }

            // Taking the name off the end leaves modifiers followed by the return type. This is
            // split further below.
            modifiersAndType = header.Substring(0, header.Length - methodName.Length).Trim();
            if (isOperator)
            {
                // Whitespace is removed first, so "operator ++" and "operator++" are both caught.
                string compact = StringUtils.RemoveWhitespace(line);
                if (compact.Contains("operator++"))
                {
                    ConversionNotes.Add(WarningKind.OverloadingIncrementOperator);
                }
                else if (compact.Contains("operator--"))
                {
                    ConversionNotes.Add(WarningKind.OverloadingDecrementOperator);
                }

                // The trailing "operator" keyword is taken off. For implicit and explicit
                // conversions, the token that was read as the name is really the target type:
                // "implicit operator long(" gives methodName "long". That type becomes
                // sourceReturnType, the name becomes CType, and the keyword becomes Widening or
                // Narrowing. Other operators keep the symbol as their name, and their return type
                // is the trailing type.
                modifiersAndType = modifiersAndType.Substring(0, modifiersAndType.Length - CSharpKeywords.Operator.Length).Trim();
                if (StringUtils.IndexOfOrdinal(modifiersAndType, "implicit") > -1)
                {
                    modifiersAndType = CodeText.ReplaceWordOutsideLiterals(modifiersAndType, "implicit", VBKeywords.Widening, false, true);
                    sourceReturnType = methodName;
                    methodName = VBKeywords.CType;
                    modifiers = modifiersAndType;
                }
                else if (StringUtils.IndexOfOrdinal(modifiersAndType, "explicit") > -1)
                {
                    modifiersAndType = CodeText.ReplaceWordOutsideLiterals(modifiersAndType, "explicit", VBKeywords.Narrowing, false, true);
                    sourceReturnType = methodName;
                    methodName = VBKeywords.CType;
                    modifiers = modifiersAndType;
                }
                else
                {
                    sourceReturnType = StatementParsers.GetTrailingType(modifiersAndType);
                    modifiers = modifiersAndType.Substring(0, modifiersAndType.Length - sourceReturnType.Length).Trim();
                }
            }
            else
            {
                // A constructor has no return type, so the whole prefix counts as modifiers. For
                // others, GetTrailingType takes the type at the end: "Public Shared int" gives
                // "int" and leaves "Public Shared".
                if (isConstructor)
                    sourceReturnType = "";
                else
                    sourceReturnType = StatementParsers.GetTrailingType(modifiersAndType);

                modifiers = modifiersAndType.Substring(0, modifiersAndType.Length - sourceReturnType.Length).Trim();
            }

            if (!skipModifiers)
            {
                // When no modifier is left, indexers default to Public and other members to
                // Private. An explicit Private on an indexer is changed to Public.
                if (modifiers.Length == 0)
                {
                    if (isIndexer)
                        modifiers = VBKeywords.Public;
                    else
                        modifiers = VBKeywords.Private;
                }
                else if (isIndexer)
                {
                    modifiers = CodeText.ReplaceWordOutsideLiterals(modifiers, VBKeywords.Private, VBKeywords.Public, false, true);
                }
            }

            parameters = "";
            parameterText = Brackets.GetContents(line, parenIndex);
            if (parameterText.Length > 0)
            {
                // A leading "Me " in the parameter text marks an extension method. It is taken off
                // before the list is converted.
                isExtensionMethod = StringUtils.StartsWithOrdinal(parameterText, VBKeywords.Me + ' ');
                if (isExtensionMethod)
                    parameterText = parameterText.Substring(VBKeywords.Me.Length + 1);
                // returnsValue is false for constructors and void methods. isVisible is true when
                // the line contains "Public " or "Protected ", and ConvertParameterList uses it to
                // decide whether an out parameter gets the Out attribute. parameterTypes and
                // parameterCount come back here for the interface lookups later on.
                parameters = ConvertParameterList(parameterText, renameParameters, renamedParameters, out parameterTypes, out parameterCount, methodName, !isConstructor && sourceReturnType != CSharpKeywords.Void, line.Contains("Public ") || line.Contains("Protected "), false, -1, false);
                if (isDelegate && CodeText.IndexOfWordOutsideLiterals(parameters, "Optional", 0, true) > -1)
                    ConversionNotes.Add(WarningKind.DelegateOptionalParameter);

                // This only adds a warning. The signature is left as it is when the symbol table
                // knows an overload that differs only in ByRef.
                if (SymbolTable.Instance.HasOverloadsDifferingOnlyInByRef(methodName, parameterCount))
                    ConversionNotes.Add(WarningKind.MethodHasOverloadWhichDiffersOnlyInParameterByRef);
            }

            // Constructors and void members become a Sub, built as indent, modifiers, "Sub", name,
            // type parameters and parameters. No "As" clause is added.
            if (isConstructor ||
                sourceReturnType == CSharpKeywords.Void)
            {
                blockType = BlockType.SubBlock;
                line = indent + (modifiers.Length > 0 ? modifiers + ' ' : "") + VBKeywords.Sub + ' ' + methodName + typeParameters + '(' + parameters + ')';
            }
            else
            {
                string baseType, arrayRank, returnTypeText;
                // A trailing rank is split off: "int[,]" gives baseType "int" and arrayRank "[,]".
                // Only the base type goes through type-name conversion.
                if (sourceReturnType.EndsWith(']'))
                {
                    int rankStart = Brackets.FindArrayBracketsStart(sourceReturnType, sourceReturnType.Length - 1);
                    arrayRank = sourceReturnType.Substring(rankStart);
                    baseType = sourceReturnType.Substring(0, rankStart).TrimEnd();
                }
                else
                {
                    arrayRank = "";
                    baseType = sourceReturnType;
                }

                // A type that starts with '(' is a tuple. Its elements are converted as parameters
                // in tuple mode, so no ByVal is added and an unnamed element becomes just its
                // type. returnTypeInfo stays null on this path.
                if (baseType.StartsWith('('))
                {
                    string tupleParameters;
                    int tupleCount;
                    tupleParameters = ConvertParameterList(Brackets.GetContents(baseType, 0), false, (List<string>)null, out _, out tupleCount, "", false, false, false, -1, true);

                    returnTypeText = '(' + tupleParameters + ')' + arrayRank;
                    convertedReturnType = returnTypeText;
                }
                else
                {
                    // returnTypeText leaves out typeArguments, because they are put back into the
                    // line later. convertedReturnType keeps them between the type and the rank for
                    // callers.
                    string convertedType = PostConversionAction.ToVBTypeName(baseType);
                    returnTypeText = convertedType + arrayRank;
                    convertedReturnType = convertedType + typeArguments + arrayRank;

                    returnTypeInfo = new TypeNameParts(convertedType, typeArguments, arrayRank);
                }

                if (isOperator)
                {
                    blockType = BlockType.OperatorBlock;

                    // The true and false operators are renamed IsTrue and IsFalse. Generic
                    // operators only add a warning. The operator header carries no type parameter
                    // list.
                    if (methodName == "True")
                        methodName = "IsTrue";
                    else if (methodName == "False")
                        methodName = "IsFalse";

                    if (typeParameters.Length > 0)
                        ConversionNotes.Add(WarningKind.GenericOperators);

                    line = indent + (modifiers.Length > 0 ? modifiers + ' ' : "") + VBKeywords.Operator + ' ' + methodName + '(' + parameters + ") " + VBKeywords.As + ' ' + (returnTypeAttributes.Length > 0 ? returnTypeAttributes + ' ' : "") + returnTypeText;
                }
                else if (isIndexer)
                {
                    blockType = BlockType.PropertyBlock;

                    // Inline accessors: everything from the first '{' is parsed and then cut off.
                    // Without a setter the indexer becomes ReadOnly, and without a getter it
                    // becomes WriteOnly. Otherwise FindAccessors scans the lines that follow
                    // lineIndex in the same way.
                    if (hasInlineAccessors)
                    {
                        int braceIndex = line.IndexOf('{');
                        string accessorText = line.Substring(braceIndex);
                        line = line.Substring(0, braceIndex).TrimEnd(' ');

                        bool hasGetter, hasSetter;
                        DeclarationParser.ParseAccessors(accessorText, out hasGetter, out hasSetter);

                        if (!hasSetter)
                            modifiers = (modifiers.Length > 0 ? modifiers + ' ' : "") + VBKeywords.ReadOnly;
                        else if (!hasGetter)
                            modifiers = (modifiers.Length > 0 ? modifiers + ' ' : "") + VBKeywords.WriteOnly;
                    }
                    else
                    {
                        bool hasGetter, hasSetter;
                        int getterLine, setterLine;
                        DeclarationParser.FindAccessors(lines, lineIndex, out hasGetter, out hasSetter, out getterLine, out setterLine);

                        bool isReadOnly = !hasSetter;
                        bool isWriteOnly = !hasGetter;
                        if (isReadOnly)
                            modifiers = (modifiers.Length > 0 ? modifiers + ' ' : "") + VBKeywords.ReadOnly;
                        else if (isWriteOnly)
                            modifiers = (modifiers.Length > 0 ? modifiers + ' ' : "") + VBKeywords.WriteOnly;
                    }

                    if (typeParameters.Length > 0)
                        ConversionNotes.Add(WarningKind.GenericIndexers);

                    // Default is written ahead of the modifiers, and the indexer is always named
                    // Item.
                    line = indent + VBKeywords.Default + ' ' + (modifiers.Length > 0 ? modifiers + ' ' : "") + VBKeywords.Property + " Item(" + parameters + ") " + VBKeywords.As + ' ' + (returnTypeAttributes.Length > 0 ? returnTypeAttributes + ' ' : "") + returnTypeText;
                }
                else
                {
                    blockType = BlockType.FunctionBlock;
                    line = indent + (modifiers.Length > 0 ? modifiers + ' ' : "") + VBKeywords.Function + ' ' + methodName + typeParameters + '(' + parameters + ") " + VBKeywords.As + ' ' + (returnTypeAttributes.Length > 0 ? returnTypeAttributes + ' ' : "") + returnTypeText;
                }
            }
        }
        else
        {
            // No parameter list means a property. Modifiers with no VB property equivalent are
            // removed first.
            blockType = BlockType.PropertyBlock;
            DeclarationHelper.RemoveUnsupportedModifiers(ref line);

            string accessorBlock = "";
            if (hasInlineAccessors)
            {
                // The accessor block runs from the first '{' to its matching brace. For an
                // auto-property, any text after that brace is kept as the initializer. "{ get;
                // set; } = 5;" leaves " = 5;". If no closing brace is found, the line is left
                // unchanged.
                int braceIndex = line.IndexOf('{');
                int braceEnd = Brackets.FindClosingBracket(line, braceIndex);
                if (braceEnd > -1)
                {
                    accessorBlock = line.Substring(braceIndex, 1 + braceEnd - braceIndex);
                    if (isAutoProperty && braceEnd < line.Length - 1)
                        initializer = line.Substring(braceEnd + 1);
                    line = line.Substring(0, braceIndex).TrimEnd(' ');
                }
            }

            // The name is parsed as a qualified name, so "IFoo.Bar" stays whole for the
            // explicit-implementation step. Its last occurrence splits off the modifiers and the
            // type.
            methodName = IdentifierHelper.ParseQualifiedNameBefore(line, -1);

            int nameIndex = CodeText.LastIndexOfOutsideLiterals(line, methodName, -1, true);
            string modifiersAndType = line.Substring(0, nameIndex).Trim();
            sourceReturnType = StatementParsers.GetTrailingType(modifiersAndType);
            string modifiers = modifiersAndType.Substring(0, modifiersAndType.Length - sourceReturnType.Length).Trim();
            if (modifiers.Length == 0 && !skipModifiers)
                modifiers = VBKeywords.Private;

            string baseType, arrayRank;
            if (sourceReturnType.EndsWith(']'))
            {
                int rankStart = Brackets.FindArrayBracketsStart(sourceReturnType, sourceReturnType.Length - 1);
                arrayRank = sourceReturnType.Substring(rankStart);
                baseType = sourceReturnType.Substring(0, rankStart).TrimEnd();
            }
            else
            {
                arrayRank = "";
                baseType = sourceReturnType;
            }

            // The initializer is converted against the type before type-name conversion, together
            // with the type arguments and rank lifted off earlier.
            if (initializer.Length > 0)
                DeclarationHelper.ConvertInitializer(ref initializer, baseType, typeArguments, arrayRank);

            string convertedType = PostConversionAction.ToVBTypeName(baseType);
            string propertyTypeText = convertedType + arrayRank;
            convertedReturnType = convertedType + typeArguments + arrayRank;

            returnTypeInfo = new TypeNameParts(convertedType, typeArguments, arrayRank);

            if (hasInlineAccessors)
            {
                bool hasGetter, hasSetter;
                DeclarationParser.ParseAccessors(accessorBlock, out hasGetter, out hasSetter);

                if (!hasSetter)
                    modifiers = (modifiers.Length > 0 ? modifiers + ' ' : "") + VBKeywords.ReadOnly;
                else if (!hasGetter)
                    modifiers = (modifiers.Length > 0 ? modifiers + ' ' : "") + VBKeywords.WriteOnly;
            }
            else
            {
                bool hasGetter, hasSetter;
                int getterLine, setterLine;
                DeclarationParser.FindAccessors(lines, lineIndex, out hasGetter, out hasSetter, out getterLine, out setterLine);

                bool isReadOnly = !hasSetter;
                bool isWriteOnly = !hasGetter;

                // An overriding read-only property whose base type has a writable property gets a
                // setter that forwards to MyBase. It is inserted at the block end that
                // FindBlockEnd finds, so the property keeps both accessors and is not marked
                // ReadOnly. All four lines go in at the same index in reverse order, so they read
                // set, {, the assignment, }. They are written in C# brace syntax, like the lines
                // around them.
                if (isReadOnly)
                {
                    bool setterAdded = false;

                    if (baseClassName.Length > 0 && CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.Overrides, 0, true) > -1 && SymbolTable.Instance.BaseTypeHasWritableProperty(methodName))
                    {
                        int insertIndex = BlockLines.FindBlockEnd(lines, lineIndex);
                        if (insertIndex > -1)
                        {
                            lines.Insert(insertIndex, indent + CodeFormatting.IndentString + '}');
                            lines.Insert(insertIndex, indent + CodeFormatting.IndentString + CodeFormatting.IndentString + "MyBase." + methodName + " = value;");
                            lines.Insert(insertIndex, indent + CodeFormatting.IndentString + '{');
                            lines.Insert(insertIndex, indent + CodeFormatting.IndentString + "set");
                            setterAdded = true;
                        }
                    }

                    // If no block end was found (-1) or the override test failed, the property
                    // simply becomes ReadOnly.
                    if (!setterAdded)
                        modifiers = (modifiers.Length > 0 ? modifiers + ' ' : "") + VBKeywords.ReadOnly;
                }
                else if (isWriteOnly)
                {
                    bool getterAdded = false;

                    // This mirrors the setter case. A write-only override gets a getter returning
                    // MyBase's value in place of the WriteOnly modifier, under the same
                    // conditions.
                    if (baseClassName.Length > 0 && CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.Overrides, 0, true) > -1 && SymbolTable.Instance.BaseTypeHasWritableProperty(methodName))
                    {
                        int insertIndex = BlockLines.FindBlockEnd(lines, lineIndex);
                        if (insertIndex > -1)
                        {
                            lines.Insert(insertIndex, indent + CodeFormatting.IndentString + '}');
                            lines.Insert(insertIndex, indent + CodeFormatting.IndentString + CodeFormatting.IndentString + "Return MyBase." + methodName + ';');
                            lines.Insert(insertIndex, indent + CodeFormatting.IndentString + '{');
                            lines.Insert(insertIndex, indent + CodeFormatting.IndentString + "get");
                            getterAdded = true;
                        }
                    }

                    if (!getterAdded)
                        modifiers = (modifiers.Length > 0 ? modifiers + ' ' : "") + VBKeywords.WriteOnly;
                }
            }

            // A property header carries no type parameters, so when some were extracted only a
            // warning is recorded. The name is followed by an empty "()".
            if (typeParameters.Length > 0)
                ConversionNotes.Add(WarningKind.GenericProperties);

            line = indent + (modifiers.Length > 0 ? modifiers + ' ' : "") + VBKeywords.Property + ' ' + methodName + "() " + VBKeywords.As + ' ' + (returnTypeAttributes.Length > 0 ? returnTypeAttributes + ' ' : "") + propertyTypeText;
        }

        // The type arguments lifted off earlier go back right after the converted type name. On an
        // auto-property with '=', they go before the '='. Otherwise they go before a trailing
        // "[...]" rank or are appended, so "As List" becomes "As List(Of Integer)".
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
                    int rankStart = Brackets.FindArrayBracketsStart(line, line.Length - 1);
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
        // A dotted name is an explicit implementation. "IDisposable.Dispose" gives interfaceName
        // "IDisposable" and the short name "Dispose", with any leading '@' taken off. The short
        // name replaces the qualified name in the line.
        if (methodName.IndexOf('.') > -1)
        {
            isExplicitImplementation = true;
            string shortName = IdentifierHelper.ParseIdentifierBefore(methodName, -1);
            interfaceName = methodName.Substring(0, methodName.Length - 1 - shortName.Length);
            shortName = shortName.TrimStart('@');
            line = CodeText.ReplaceWordOutsideLiterals(line, methodName, shortName, false, true);
            methodName = shortName;
        }
        else
        {
            isExplicitImplementation = false;
            interfaceName = "";

            // Only members that are neither constructors nor explicit implementations are checked
            // for a needed Overloads modifier.
            if (!isConstructor)
                AddOverloadsModifier(ref line, methodName, baseClassName, blockType, baseGenericCount);
        }

        // The option must be on and the current type must have event wireups recorded under this
        // method name. Those wireups turn into a Handles clause, and they are removed afterwards.
        ClassScope eventHandlers = SymbolTable.Instance.CurrentType;
        if (eventHandlers != null && Options.CSharpConversionOptions.ConvertInitializeComponentEventWireupsToHandles && eventHandlers.HasHandlers(methodName))
        {
            IReadOnlyList<string> handledEvents = eventHandlers.GetHandlers(methodName);
            if (handledEvents.Count > 0)
            {
                int bodyStartIndex;
                // Guard lines can be inserted only when the next code line is exactly "{". Any
                // other layout sets bodyStartIndex to -1 and turns guards off. Because inserts go
                // below lineIndex, the caller's index stays valid.
                int nextLineIndex = CodeParser.NextCodeLine(lines, lineIndex + 1, true);
                if (nextLineIndex > -1 && lines[nextLineIndex].Trim() == "{")
                    bodyStartIndex = nextLineIndex;
                else
                    bodyStartIndex = -1;

                string bodyIndent = CodeText.GetLeadingWhitespace(line) + CodeFormatting.IndentString;
                HashSet<string> guardedControls = new HashSet<string>();
                string handlesClause = " " + VBKeywords.Handles;
                for (int eventIndex = 0; eventIndex < handledEvents.Count; eventIndex++)
                {
                    if (eventIndex == 0)
                    {
                        // The first event follows " Handles " directly, and later ones are joined
                        // by ", ". This gives " Handles button1.Click, button2.Click".
                        handlesClause = handlesClause + ' ' + handledEvents[eventIndex];
                    }
                    else
                    {
                        handlesClause = handlesClause + ", " + handledEvents[eventIndex];
                    }

                    // The control is the part before the last dot. Each distinct control other
                    // than Me or MyBase is checked at most once, through guardedControls. A guard
                    // is added only when the base class is the Windows Forms Form, and only when
                    // the control's resolved type is in System.Windows.Forms and derives from
                    // Control.
                    if (Options.CSharpConversionOptions.TestForWinformsHandleCreationInEventMethods && bodyStartIndex > -1)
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
                                else if (baseClassName == "Form" && TypeAnalysis.AreEquivalent("Form", "System.Windows.Forms.Form"))
                                    isForm = true;
                                else
                                    isForm = false;

                                bool isControl = false;
                                if (isForm && TypeAnalysis.TryGetExpressionType(controlName, out string controlType, out string controlTypeArguments, out string unused, false, false) && StringUtils.StartsWithOrdinal(controlType, "System.Windows.Forms") && IsControlType(controlType, GenericsHelper.CountTypeArguments(controlTypeArguments)))
                                {
                                    isControl = true;
                                }

                                if (isControl)
                                {
                                    // The blank line and the guard both go in at bodyStartIndex +
                                    // 1, so the guard lands above the blank line, right after "{".
                                    // A later control's guard is placed above the earlier ones. A
                                    // simple name gets a "Me." prefix, and a dotted name is used
                                    // as it is.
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
                eventHandlers.RemoveHandlers(methodName);
            }
        }

        if (!isOperator)
        {
            // The Implements target is the interface, its type arguments and the short name. The
            // member is then renamed after the last identifier of the interface joined with "_",
            // or with "Generic_" for a generic interface, as in "IDisposable_Dispose". This keeps
            // the VB member name apart from a member of the same name. An explicit indexer drops
            // Default.
            if (isExplicitImplementation)
            {
                line = line + ' ' + VBKeywords.Implements + ' ' + interfaceName + interfaceTypeArguments + '.' + methodName;
                if (interfaceTypeArguments.Length > 0)
                    line = CodeText.ReplaceWordOutsideLiterals(line, methodName, IdentifierHelper.ParseIdentifierBefore(interfaceName, -1) + "Generic_" + methodName.TrimStart('@'), false, true);
                else
                    line = CodeText.ReplaceWordOutsideLiterals(line, methodName, IdentifierHelper.ParseIdentifierBefore(interfaceName, -1) + '_' + methodName.TrimStart('@'), false, true);

                if (isIndexer)
                {
                    line = CodeText.ReplaceWordOutsideLiterals(line, VBKeywords.Default + ' ', "", false, true);
                }
                else
                {
                    string interfaceTypeArgumentList;
                    if (interfaceTypeArguments.Length > 0)
                        interfaceTypeArgumentList = Brackets.GetRawContents(interfaceTypeArguments, 0).Substring("Of".Length + 1).Trim();
                    else
                        interfaceTypeArgumentList = "";

                    string returnTypeKey, matchedTypeParameterList;
                    List<string> optionalDefaults;
                    bool found;
                    string matchedInterface, matchedTypeParameters;
                    int interfaceArity;
                    bool isGenericInterface, hasTypeParameters;

                    // The return type becomes a signature key. Void maps to "Void". Any other type
                    // is split into name, type arguments and rank, and a type parameter in scope
                    // is keyed by its index and owner, so generic signatures can match.
                    if (sourceReturnType == CSharpKeywords.Void)
                    {
                        returnTypeKey = "Void";
                    }
                    else
                    {
                        CodeParser.SplitTypeName(sourceReturnType, out string typeName, out string typeNameArguments, out string typeRank);
                        bool isTypeParameter;
                        int typeParameterIndex, typeParameterOwner;
                        if (GenericsHelper.TryFindTypeParameter(ConversionScope.Instance.TypeParametersInScope, typeName, typeNameArguments, out typeParameterIndex, out typeParameterOwner))
                            isTypeParameter = true;
                        else
                            isTypeParameter = false;

                        returnTypeKey = DeclarationParser.GetSignatureTypeKey(typeName, typeNameArguments, typeRank, isTypeParameter, typeParameterIndex, typeParameterOwner);
                    }

                    optionalDefaults = null;
                    interfaceArity = interfaceTypeArguments.Length > 0 ? GenericsHelper.CountTypeArguments(interfaceTypeArguments) : 0;

                    // The interface is looked up in the symbol table first, then in the two
                    // metadata stores, all matched by name and arity. If none of them knows it,
                    // nothing more is done.
                    if (SymbolTable.Instance.IsInterface(interfaceName, interfaceArity))
                        found = SymbolTable.Instance.DoesMethodExist(interfaceName, interfaceTypeArgumentList, interfaceArity, methodName, parameterCount, parameterTypes, returnTypeKey, out isGenericInterface, out matchedInterface, out hasTypeParameters, out matchedTypeParameterList, out optionalDefaults, out matchedTypeParameters, false);
                    else if (InstantVBLogic.OperationSupport.Instance.IsCoreCustomMethodCall(interfaceName, interfaceArity))
                        found = InstantVBLogic.OperationSupport.Instance.DoesMethodExistInMetadata(interfaceName, interfaceTypeArgumentList, interfaceArity, methodName, parameterCount, parameterTypes, returnTypeKey, out isGenericInterface, out matchedInterface, out hasTypeParameters, out matchedTypeParameterList, out optionalDefaults, out matchedTypeParameters, false);
                    else if (InstantVBLogic.OperationSupport.Instance.IsRootCustomMethodCall(interfaceName, interfaceArity))
                        found = InstantVBLogic.OperationSupport.Instance.DoesMethodExistInAdditionalMetadata(interfaceName, interfaceTypeArgumentList, interfaceArity, methodName, parameterCount, parameterTypes, returnTypeKey, out isGenericInterface, out matchedInterface, out hasTypeParameters, out matchedTypeParameterList, out optionalDefaults, out matchedTypeParameters, false);
                    else
                    {
                        found = false;
                        matchedTypeParameters = "";
                    }

                    if (found)
                    {
                        // When a match is found, Optional markers are aligned with the interface's
                        // defaults. The member's type parameters are also renamed to the ones
                        // matched on the interface.
                        ApplyOptionalDefaults(ref line, optionalDefaults, parameterCount);
                        if (typeParameters.Length > 0 && matchedTypeParameters.Length > 0)
                            line = line.Replace(typeParameters, matchedTypeParameters);
                    }
                }
            }
            else if (!isConstructor && implementedInterfaces != null)
            {
                // Implicit implementation: each listed interface is searched for a member with the
                // same name, parameter count, parameter type keys and return key. Indexers are
                // searched as "get_Item". A matched interface is recorded so it adds the member
                // only once.
                bool hasImplements = false;
                string implementsClause = "";

                HashSet<string> processedInterfaces = new HashSet<string>();
                foreach (string interfaceType in implementedInterfaces)
                {
                    if (!processedInterfaces.Contains(interfaceType))
                    {
                        string typeArgumentList;
                        string convertedTypeArguments = "";

                        string baseInterface = GenericsVB.SplitTypeArguments(interfaceType, out bool isGeneric, out string genericPart);
                        int arity;
                        if (isGeneric)
                        {
                            // For a generic listed interface, the type arguments are converted to
                            // VB syntax and type names, and the arity is counted from the "(Of
                            // ...)" part.
                            typeArgumentList = Brackets.GetRawContents(genericPart, 0).Substring("Of".Length + 1).Trim();
                            _ = CodeText.SplitAtTopLevel(typeArgumentList, ',', false);
                            convertedTypeArguments = genericPart;
                            GenericsVB.ConvertVBGenericsSyntax(ref convertedTypeArguments);
                            Adjustments.ConvertTypeNames(ref convertedTypeArguments);
                            arity = GenericsHelper.CountTypeArguments(genericPart);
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

                        if (sourceReturnType == CSharpKeywords.Void)
                        {
                            returnTypeKey = "Void";
                        }
                        else
                        {
                            CodeParser.SplitTypeName(sourceReturnType, out string typeName, out string typeNameArguments, out string typeRank);
                            bool isTypeParameter;
                            int typeParameterIndex, typeParameterOwner;
                            if (GenericsHelper.TryFindTypeParameter(ConversionScope.Instance.TypeParametersInScope, typeName, typeNameArguments, out typeParameterIndex, out typeParameterOwner))
                                isTypeParameter = true;
                            else
                                isTypeParameter = false;

                            returnTypeKey = DeclarationParser.GetSignatureTypeKey(typeName, typeNameArguments, typeRank, isTypeParameter, typeParameterIndex, typeParameterOwner);
                        }

                        implementedInterface = "";
                        if (methodName == VBKeywords.Me)
                            lookupName = "get_Item";
                        else
                            lookupName = methodName;

                        isGenericInterface = false;
                        hasTypeParameters = false;
                        matchedTypeParameterList = "";
                        optionalDefaults = null;
                        if (SymbolTable.Instance.IsInterface(baseInterface, arity))
                            found = SymbolTable.Instance.DoesMethodExist(baseInterface, typeArgumentList, arity, lookupName, parameterCount, parameterTypes, returnTypeKey, out isGenericInterface, out implementedInterface, out hasTypeParameters, out matchedTypeParameterList, out optionalDefaults, out matchedTypeParameters, false);
                        else if (InstantVBLogic.OperationSupport.Instance.IsCoreCustomMethodCall(baseInterface, arity))
                            found = InstantVBLogic.OperationSupport.Instance.DoesMethodExistInMetadata(baseInterface, typeArgumentList, arity, lookupName, parameterCount, parameterTypes, returnTypeKey, out isGenericInterface, out implementedInterface, out hasTypeParameters, out matchedTypeParameterList, out optionalDefaults, out matchedTypeParameters, false);
                        else if (InstantVBLogic.OperationSupport.Instance.IsRootCustomMethodCall(baseInterface, arity))
                            found = InstantVBLogic.OperationSupport.Instance.DoesMethodExistInAdditionalMetadata(baseInterface, typeArgumentList, arity, lookupName, parameterCount, parameterTypes, returnTypeKey, out isGenericInterface, out implementedInterface, out hasTypeParameters, out matchedTypeParameterList, out optionalDefaults, out matchedTypeParameters, false);
                        else
                            found = false;

                        if (found && !processedInterfaces.Contains(implementedInterface))
                        {
                            processedInterfaces.Add(implementedInterface);
                            string interfaceTypeArgumentText;
                            // The text after the interface name is picked here. A generic match
                            // with type parameters uses the matched argument list when one exists,
                            // and otherwise the listed interface's converted arguments. A generic
                            // match without type parameters gets none. A non-generic match gets
                            // the listed arguments, which are empty for a non-generic interface.
                            if (isGenericInterface)
                            {
                                if (hasTypeParameters)
                                {
                                    if (matchedTypeParameterList.Length > 0)
                                    {
                                        Adjustments.ConvertTypeNames(ref matchedTypeParameterList);
                                        interfaceTypeArgumentText = "(Of " + GenericsHelper.ConvertGenericArguments(matchedTypeParameterList) + ")";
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

                            // Nothing is added when this member already has an explicit
                            // implementation for the same interface and signature. Optional
                            // defaults are aligned for methods only, not for indexers.
                            if (!SymbolTable.Instance.HasExplicitInterfaceMethod(methodName, implementedInterface, interfaceTypeArgumentText, parameterCount, parameterTypes))
                            {
                                if (!isIndexer)
                                    ApplyOptionalDefaults(ref line, optionalDefaults, parameterCount);

                                CodeParser.GetSimpleName(implementedInterface);

                                string interfaceKey, memberLabel;
                                // interfaceKey is the simple name plus any "(Of ...)". Together
                                // with the member label ("Item" for indexers), it is used to skip
                                // a pair that already appears in the clause.
                                if (interfaceTypeArgumentText.Length > 0)
                                {
                                    if (matchedTypeParameterList.Length > 0)
                                    {
                                        string ofClause = "(Of " + GenericsHelper.ConvertGenericArguments(matchedTypeParameterList) + ")";
                                        interfaceKey = CodeParser.GetSimpleName(implementedInterface) + ofClause;
                                        implementedInterface += ofClause;
                                    }
                                    else
                                    {
                                        interfaceKey = CodeParser.GetSimpleName(implementedInterface) + genericPart;
                                        implementedInterface += genericPart;
                                    }
                                }
                                else
                                {
                                    interfaceKey = CodeParser.GetSimpleName(implementedInterface);
                                }

                                if (lookupName == "get_Item")
                                    memberLabel = "Item";
                                else
                                    memberLabel = lookupName;

                                if (StringUtils.IndexOfOrdinal(implementsClause, interfaceKey + '.' + memberLabel) == -1)
                                {
                                    // When the matched name contains the listed spelling and the
                                    // two are equivalent types, the listed spelling is kept.
                                    if (StringUtils.IndexOfOrdinal(implementedInterface, interfaceType) > -1 && TypeAnalysis.AreEquivalent(interfaceType, implementedInterface))
                                        implementedInterface = interfaceType;

                                    if (hasImplements)
                                        implementsClause = implementsClause + ", " + implementedInterface + '.' + memberLabel;
                                    else
                                    {
                                        implementsClause = " " + VBKeywords.Implements + ' ' + implementedInterface + '.' + memberLabel;
                                        hasImplements = true;
                                    }
                                }
                            }
                        }
                    }
                }

                if (implementsClause.Length > 0)
                {
                    // When the clause mentions System.Collections.Generic and "IList" resolves the
                    // same as the full name, the namespace prefix is dropped from the whole
                    // clause.
                    if (StringUtils.IndexOfOrdinal(implementsClause, "System.Collections.Generic.") > -1 && TypeAnalysis.AreEquivalent("IList", "System.Collections.Generic.IList"))
                        line = line + implementsClause.Replace("System.Collections.Generic.", "");
                    else
                        line = line + implementsClause;
                }
            }
        }

        // A member the current type flags (indexers are looked up as "get_Item") gets Shadows,
        // unless the line already has it. Shadows takes the place of Overloads when that is
        // present. Otherwise it is placed before Sub, Function, "ReadOnly Property" or Property.
        // Operator headers are not changed.
        if (CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.Shadows, 0, true) == -1)
        {
            string shadowLookupName;
            if (methodName == VBKeywords.Me)
                shadowLookupName = "get_Item";
            else
                shadowLookupName = methodName;

            if (eventHandlers != null && eventHandlers.IsFlaggedMember(shadowLookupName))
            {
                int overloadsIndex = CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.Overloads, 0, true);
                if (overloadsIndex > -1)
                {
                    line = StringUtils.ReplaceRange(line, overloadsIndex, VBKeywords.Overloads.Length, VBKeywords.Shadows);
                }
                else if (blockType == BlockType.SubBlock)
                {
                    line = CodeText.ReplaceWordOutsideLiterals(line, VBKeywords.Sub, VBKeywords.Shadows + ' ' + VBKeywords.Sub, false, true);
                }
                else if (blockType == BlockType.FunctionBlock)
                {
                    line = CodeText.ReplaceWordOutsideLiterals(line, VBKeywords.Function, VBKeywords.Shadows + ' ' + VBKeywords.Function, false, true);
                }
                else if (blockType == BlockType.PropertyBlock)
                {
                    if (CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.ReadOnly + ' ' + VBKeywords.Property, 0, true) > -1)
                        line = CodeText.ReplaceWordOutsideLiterals(line, VBKeywords.ReadOnly + ' ' + VBKeywords.Property, VBKeywords.Shadows + ' ' + VBKeywords.ReadOnly + ' ' + VBKeywords.Property, false, true);
                    else
                        line = CodeText.ReplaceWordOutsideLiterals(line, VBKeywords.Property, VBKeywords.Shadows + ' ' + VBKeywords.Property, false, true);
                }
            }
        }

        // When the symbol table has a property that differs only in case, the name in front of '('
        // is replaced with the text the options return for it.
        if (blockType == BlockType.PropertyBlock && SymbolTable.Instance.HasPropertyDifferingInCase(methodName, parameterCount))
            line = CodeText.ReplaceWordOutsideLiterals(line, methodName + '(', Options.CSharpConversionOptions.UpdateImportsForPropertyConversion(methodName) + '(', false, true);

        // A Function, or a property that is not an auto-property, whose block contains "yield "
        // gets the Iterator modifier. The property branch returns at once, since nothing follows
        // it.
        if ((blockType == BlockType.PropertyBlock && !isAutoProperty) ||
            blockType == BlockType.FunctionBlock)
        {
            if (BlockLines.FindInBlock((IReadOnlyList<string>)lines, "yield ", lineIndex + 1, false, true, out int yieldLine, "", false))
            {
                if (blockType == BlockType.PropertyBlock)
                {
                    line = CodeText.ReplaceWordOutsideLiterals(line, VBKeywords.Property, "Iterator " + VBKeywords.Property, false, true);
                    return;
                }
                else if (blockType == BlockType.FunctionBlock)
                {
                    line = CodeText.ReplaceWordOutsideLiterals(line, VBKeywords.Function, "Iterator " + VBKeywords.Function, false, true);
                }
            }
        }
    }

    /// <summary>
    /// Splits at top-level commas, so commas inside generic arguments or default values do not
    /// split a parameter. Each part is parsed and rebuilt as "modifiers name As Type", and the
    /// parts are joined with ", ". parameterCount is the number of parts. parameterTypes collects
    /// one signature key per converted parameter for overload and interface matching. Meeting
    /// __arglist ends the call at once and returns "__arglist" in place of the list.
    /// </summary>
    public static string ConvertParameterList(string parameterText, bool renameParameters, List<string> renamedParameters, out List<string> parameterTypes, out int parameterCount, string methodName, bool returnsValue, bool isVisible, bool isLambda, int lambdaIndex, bool isTupleType)
    {
        parameterTypes = null;
        bool hasOptional = false;
        string result = "";
        List<string> parts = CodeText.SplitAtTopLevel(parameterText, ',', false);
        parameterCount = parts.Count;
        for (int index = 0; index < parameterCount; index++)
        {
            parts[index] = parts[index].Trim();

            string name, typeArguments, typeName, arraySuffix, modifiers;
            bool isVoidPointer;
            string defaultValue;
            bool isArglist, unusedFlag;

            DeclarationParser.ParseParameter(parts[index], isLambda, out name, out typeArguments, out typeName, out arraySuffix, out modifiers, out isVoidPointer, out defaultValue, out isArglist, out unusedFlag);
            if (isVoidPointer)
                ConversionNotes.Add(WarningKind.NoEquivalentToVoidPointerType);

            if (isArglist)
            {
                ConversionNotes.Add(WarningKind.NoEquivalentToArglistKeyword);
                return "__arglist";
            }

            string attributes;
            bool isTypeParameter;
            int typeParameterIndex, typeParameterOwner;

            string convertedType, converted;
            // out becomes ByRef. When the member is visible and no Out attribute is present in
            // short or full form, "System.Runtime.InteropServices.Out()" is added. It goes inside
            // a leading "[...]" list or into a new one. ref also becomes ByRef.
            if (CodeText.IndexOfWordOutsideLiterals(modifiers, CSharpKeywords.Out, 0, true) > -1)
            {
                modifiers = CodeText.ReplaceWordOutsideLiterals(modifiers, CSharpKeywords.Out, VBKeywords.ByRef, false, true);
                if (isVisible && !CodeText.StartsWithAtIndex(modifiers, 0, "[Out", false, true) && CodeText.IndexOfOutsideLiterals(modifiers, ", Out", 0, true) == -1 && !CodeText.StartsWithAtIndex(modifiers, 0, "[System.Runtime.InteropServices.Out", false, true) && CodeText.IndexOfOutsideLiterals(modifiers, ", System.Runtime.InteropServices.Out", 0, true) == -1)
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
            else if (CodeText.IndexOfWordOutsideLiterals(modifiers, CSharpKeywords.Ref, 0, true) > -1)
            {
                modifiers = CodeText.ReplaceWordOutsideLiterals(modifiers, CSharpKeywords.Ref, VBKeywords.ByRef, false, true);
            }
            else
            {
                // Any other parameter gets ByVal, unless the OmitByVal option is on or the
                // parameter is a tuple element.
                if (Options.CSharpConversionOptions.OmitByVal |
                    isTupleType)
                    modifiers = modifiers.Length > 0 ? modifiers + ' ' : "";
                else
                    modifiers = (modifiers.Length > 0 ? modifiers + ' ' : "") + VBKeywords.ByVal;
            }

            modifiers = CodeText.ReplaceWordOutsideLiterals(modifiers, "params", VBKeywords.ParamArray, false, true);

            // Bracketed attributes are converted to VB "<...>" form. When one of them is Optional,
            // bare "Optional" and "Optional()" entries are fully qualified, because Optional alone
            // is a VB keyword. The entries are then joined back with ", " and wrapped in angle
            // brackets.
            if (modifiers.StartsWith('['))
            {
                AttributeConverter.ConvertAttributes(ref modifiers, out attributes, out string unusedTarget, out bool unusedFlag2, out string unusedText);
                if (StringUtils.IndexOfOrdinal(attributes, "Optional") > -1)
                {
                    attributes = attributes.TrimStart('<').TrimEnd('>');
                    List<string> attributeParts = CodeText.SplitAtTopLevel(attributes, ',', false);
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

            // The signature key records whether the type is a type parameter in scope and where it
            // sits, so "T" keys by position and not by name.
            if (GenericsHelper.TryFindTypeParameter(ConversionScope.Instance.TypeParametersInScope, typeName, typeArguments, out typeParameterIndex, out typeParameterOwner))
                isTypeParameter = true;
            else
                isTypeParameter = false;

            if (parameterTypes == null)
                parameterTypes = new List<string>();

            parameterTypes.Add(DeclarationParser.GetSignatureTypeKey(typeName, typeArguments, arraySuffix, isTypeParameter, typeParameterIndex, typeParameterOwner));

            convertedType = PostConversionAction.ToVBTypeName(typeName);

            // An unnamed tuple element is just its type. Otherwise the option decides where the
            // rank goes: after the type, or after the name.
            if (isTupleType && name.Length == 0)
                converted = convertedType + typeArguments + arraySuffix;
            else if (Options.CSharpConversionOptions.UseArraySpecifierAfterType)
                converted = (modifiers.Length > 0 ? modifiers + ' ' : "") + name + ' ' + VBKeywords.As + ' ' + convertedType + typeArguments + arraySuffix;
            else
                converted = (modifiers.Length > 0 ? modifiers + ' ' : "") + name + arraySuffix + ' ' + VBKeywords.As + ' ' + convertedType + typeArguments;

            // A default value is converted against the parameter's VB type, and the parameter
            // becomes "Optional ... = value". In a lambda this only adds a warning, which is
            // raised after the loop.
            if (defaultValue.Length > 0)
            {
                InstantVBLogic.Utilities.SourceObjects.DeclaredTypeInfo defaultConverter = new InstantVBLogic.Utilities.SourceObjects.DeclaredTypeInfo(convertedType, typeArguments, arraySuffix);
                defaultConverter.TryConvertValue(ref defaultValue);
                converted = "Optional " + converted + " = " + defaultValue;
                hasOptional = true;
            }

            if (attributes.Length > 0)
                converted = attributes + ' ' + converted;

            // Registering the parameter can give it a new name. In that case the old name is
            // replaced inside this parameter's text, and the old name is added to
            // renamedParameters when that list is provided.
            if (renameParameters && name.Length > 0)
            {
                VariableSymbol renamed = SymbolTable.Instance.AddVariable(name, true, convertedType, isLambda ? lambdaIndex : 0, false, typeArguments, arraySuffix, true, methodName, returnsValue);
                if (renamed != null && renamed.NewName.Length > 0)
                {
                    converted = CodeText.ReplaceWordOutsideLiterals(converted, name, renamed.NewName, false, true);
                    renamedParameters?.Add(name);
                }
            }

            if (index == 0)
                result = converted;
            else
                result = result + ", " + converted;
        }

        if (isLambda & hasOptional)
            ConversionNotes.Add(WarningKind.LambdaDefaultParameterValue);

        return result;
    }

    /// <summary>
    /// Adds Overloads when a member of the same name exists on the base side. It does nothing when
    /// Shadows or Overrides is already there. needsOverloads becomes true in these cases: the name
    /// is an Object member, or this is a snippet with a base class, and an active method of that
    /// name is known; or a Shared member matches a method of the base type; or the base class has
    /// the member, locally or as a static member in metadata.
    /// </summary>
    private static void AddOverloadsModifier(ref string line, string methodName, string baseClassName, BlockType blockType, int baseGenericCount)
    {
        if (CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.Shadows, 0, true) > -1)
            return;

        if (CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.Overrides, 0, true) > -1)
            return;

        bool needsOverloads = false;

        if (KnownNames.IsObjectMember(methodName) ||
            (ConversionState.IsSnippet && baseClassName.Length > 0))
        {
            foreach (EventConversion member in SymbolTable.Instance.FindMethods(methodName))
            {
                if (member.IsActive)
                {
                    needsOverloads = true;
                    break;
                }
            }
        }

        if (!needsOverloads && baseClassName.Length > 0)
        {
            if (CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.Shared, 0, true) > -1 && SymbolTable.Instance.BaseTypeHasMethod(baseClassName, methodName))
            {
                needsOverloads = true;
            }
            else
            {
                if (SymbolTable.Instance.HasMember(baseClassName, methodName, out _) ||
                    InstantVBLogic.OperationSupport.Instance.IsStaticMemberAccess(baseClassName, methodName, baseGenericCount))
                    needsOverloads = true;
            }
        }

        if (needsOverloads)
        {
            // Overloads goes after Overridable or NotOverridable, before Shared or Async, or else
            // right before the Sub, Function or Property keyword. Any other block type leaves the
            // line unchanged.
            if (CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.Overridable, 0, true) > -1)
            {
                line = CodeText.ReplaceWordOutsideLiterals(line, VBKeywords.Overridable + ' ', VBKeywords.Overridable + ' ' + VBKeywords.Overloads + ' ', false, true);
            }
            else if (CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.NotOverridable, 0, true) > -1)
            {
                line = CodeText.ReplaceWordOutsideLiterals(line, VBKeywords.NotOverridable + ' ', VBKeywords.NotOverridable + ' ' + VBKeywords.Overloads + ' ', false, true);
            }
            else if (CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.Shared, 0, true) > -1)
            {
                line = CodeText.ReplaceWordOutsideLiterals(line, VBKeywords.Shared + ' ', VBKeywords.Overloads + ' ' + VBKeywords.Shared + ' ', false, true);
            }
            else if (CodeText.IndexOfWordOutsideLiterals(line, "Async", 0, true) > -1)
            {
                line = CodeText.ReplaceWordOutsideLiterals(line, "Async ", VBKeywords.Overloads + " Async ", false, true);
            }
            else
            {
                string keyword;
                switch (blockType)
                {
                    case BlockType.SubBlock:
                        keyword = VBKeywords.Sub;
                        break;
                    case BlockType.FunctionBlock:
                        keyword = VBKeywords.Function;
                        break;
                    case BlockType.PropertyBlock:
                        keyword = VBKeywords.Property;
                        break;
                    default:
                        return;
                }
                line = CodeText.ReplaceWordOutsideLiterals(line, keyword + ' ', VBKeywords.Overloads + ' ' + keyword + ' ', false, true);
            }
        }
    }

    /// <summary>
    /// Treats "New" as the new modifier only when it appears before any '=', does not end the line,
    /// and is not followed by '(' or '='. This keeps "New(" constructors and "= New List()"
    /// initializers out. For "New Public Sub M()" it returns the index of New.
    /// </summary>
    public static bool FindNewModifier(string line, out int modifierIndex)
    {
        int index = CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.New, 0, true);
        if (index > -1)
        {
            int equalsIndex = line.IndexOf('=');
            if (equalsIndex == -1 || index < equalsIndex)
            {
                if (!CodeText.EndsWithAtIndex(line, line.Length - 1, VBKeywords.New, false, true))
                {
                    char next = CodeText.NextNonWhitespaceChar(line, index + VBKeywords.New.Length);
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

    /// <summary>
    /// Member modifiers are mapped: new to Shadows, virtual to Overridable, sealed to
    /// NotOverridable, override to Overrides, abstract to MustOverride. When Overrides comes before
    /// an access keyword, the two are swapped so that access comes first, as in "Public Overrides".
    /// </summary>
    private static void ConvertModifiers(ref string line)
    {
        if (FindNewModifier(line, out int newIndex))
            line = StringUtils.ReplaceRange(line, newIndex, VBKeywords.New.Length, VBKeywords.Shadows);

        line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Virtual, VBKeywords.Overridable, false, true);
        line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Sealed, VBKeywords.NotOverridable, false, true);
        line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Override, VBKeywords.Overrides, false, true);
        line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Abstract, VBKeywords.MustOverride, false, true);

        if (CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.Overrides, 0, true) > -1)
        {
            line = CodeText.ReplaceWordOutsideLiterals(line, VBKeywords.Overrides + ' ' + VBKeywords.Public, VBKeywords.Public + ' ' + VBKeywords.Overrides, false, true);
            line = CodeText.ReplaceWordOutsideLiterals(line, VBKeywords.Overrides + ' ' + VBKeywords.Private, VBKeywords.Private + ' ' + VBKeywords.Overrides, false, true);
            line = CodeText.ReplaceWordOutsideLiterals(line, VBKeywords.Overrides + ' ' + VBKeywords.Friend, VBKeywords.Friend + ' ' + VBKeywords.Overrides, false, true);
        }
    }

    /// <summary>
    /// Works only when the defaults count equals parameterCount and the line's list splits into the
    /// same number of parts. An empty default strips "Optional" and "= value" from a parameter that
    /// has them. A non-empty one adds both to a parameter that lacks them. Defaults ["", "0"] turn
    /// "Optional ByVal a As Integer = 1, ByVal b As Integer" into "ByVal a As Integer, Optional
    /// ByVal b As Integer = 0". The line is rewritten only if something changed.
    /// </summary>
    private static void ApplyOptionalDefaults(ref string line, List<string> defaults, int parameterCount)
    {
        if (defaults != null && defaults.Count == parameterCount)
        {
            int openParen = DeclarationParser.IndexOfParameterList(line);
            if (openParen > -1)
            {
                int closeParen = Brackets.FindClosingBracket(line, openParen);
                if (closeParen > -1)
                {
                    string parameterText = Brackets.GetContents(line, openParen, closeParen);
                    if (parameterText.Length > 0)
                    {
                        List<string> parameters = CodeText.SplitAtTopLevel(parameterText, ',', false);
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
                                    if (StringUtils.StartsWithOrdinal(parameter, "Optional "))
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
                                else if (!StringUtils.StartsWithOrdinal(parameter, "Optional "))
                                {
                                    modified = true;
                                    parameter = "Optional " + parameter + " = " + defaults[index];
                                }

                                result += parameter;

                                if (modified)
                                    changed = true;
                            }

                            if (changed)
                                line = StringUtils.ReplaceRange(line, openParen + 1, closeParen - openParen - 1, result);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Walks up the base types through metadata, one recursive call per level. It returns true on
    /// reaching System.Windows.Forms.Control. It returns false at System.Object, for a type it
    /// cannot resolve, for a type with no base, or when cancellation has been requested.
    /// </summary>
    private static bool IsControlType(string typeName, int arity)
    {
        if (typeName == "System.Object")
            return false;

        DotNetTypeInfo typeInfo = InstantVBLogic.OperationSupport.Instance.FindType(typeName, arity);
        if (typeInfo != null)
        {
            if (typeInfo.TypeName == "System.Windows.Forms.Control")
                return true;

            if (AppCore.CancelRequested)
                return false;

            if (typeInfo.BaseType == null)
                return false;

            return IsControlType(typeInfo.BaseType.TypeName, typeInfo.BaseType.TypeParameterCount);
        }

        return false;
    }
}
