/*
 * Rewrites one source line at a time from C# into VB syntax, with each method taking the line by
 * ref and editing it in place. The methods cover object and collection initializers, event
 * declarations, parameterless string calls, .Length, catch clauses, object and delegate creation,
 * ToString indexers, sizeof, and resource or settings access. Most of them scan with a position
 * that starts at -1 and resumes at pos + 1 after each match, and they stop early when
 * AppCore.CancelRequested is set. They search for the VB word New and for "(Of ", so they expect
 * keywords and generics to be in VB form already. ConvertEventDeclaration stores custom-event
 * details in shared fields, and ConvertCatchClause advances catchVariableCount and can overwrite
 * the next entry of the lines list.
 */
using System;
using System.Collections.Generic;

internal sealed partial class CSharpToVbConverter
{
    /// <summary>
    /// Turns initializer braces after each New into VB form. Member assignments and anonymous types
    /// get " With " and dot-prefixed members, and collections get " From ". For example, New Foo()
    /// {X = 1, Y = 2} becomes New Foo() With {.X = 1, .Y = 2}, and New {a, b = 2} becomes New With
    /// {Key a, Key .b = 2}. An empty pair of braces is removed.
    /// </summary>
    private void ConvertObjectInitializers(ref string line)
    {
        int pos = -1;
        // Any text inserted later in the loop lands at or after the brace, so pos stays valid and
        // the search resumes just past this New.
        while ((pos = CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.New, pos + 1, true)) > -1)
        {
            // On cancellation the line is returned with only the occurrences before this one
            // converted.
            if (AppCore.CancelRequested)
                return;
            // A -1 here means this New has no initializer, so nothing is changed for it.
            int braceIndex = CodeParser.FindInitializerBrace(line, pos);
            if (braceIndex != -1)
            {
                bool isAnonymous = false;
                int typeStart = pos + CSharpKeywords.New.Length;
                string genericPart = "", typeName = "", typeArguments = "";
                bool skipInitializer = false;
                // This is the text between New and the brace. For New List(Of Integer) {1, 2} it
                // is "List(Of Integer)", and for an anonymous New {...} it is empty.
                string typeText = line.Substring(typeStart, braceIndex - typeStart).Trim();
                bool useWith = false;
                // A type text of exactly "With" means the braces already follow a With, so they
                // are left untouched.
                if (typeText != "With")
                {
                    if (typeText.EndsWith(')'))
                    {
                        // Because the text ends with ')', it carries constructor arguments or a
                        // generic list. The type name is everything before the first '('.
                        int parenIndex = typeText.IndexOf('(');
                        if (parenIndex <= -1)
                            continue;
                        // For "Dictionary(Of String, Integer)", parenIndex is 10, genericPart
                        // becomes "(Of String, Integer)" and typeArguments becomes "String,
                        // Integer".
                        if (CodeText.StartsWithAtIndex(typeText, parenIndex, "(Of ", false, true))
                        {
                            int closeIndex = Brackets.FindClosingBracket(typeText, parenIndex);
                            if (closeIndex > -1)
                            {
                                genericPart = typeText.Substring(parenIndex, 1 + closeIndex - parenIndex);
                                int argsEnd = closeIndex - 1, argsStart = parenIndex + "(Of ".Length;
                                typeArguments = typeText.Substring(argsStart, 1 + argsEnd - argsStart).Trim();
                            }
                        }
                        // typeName is filled only on this path, where the type text ends with ')'.
                        // Later, the nested-initializer typing at the member-assignment step
                        // depends on it.
                        typeName = typeText.Substring(0, parenIndex).Trim();
                        if (!IdentifierHelper.IsValidQualifiedName(typeName))
                            continue;
                        // A collection type without generic arguments skips item rewriting
                        // entirely. It then falls through to the " From " insertion with its items
                        // unchanged.
                        if (typeArguments.Length == 0)
                            skipInitializer = PostConversionAction.IsCollectionType(typeName);
                    }
                    else if (typeText.Length == 0)
                    {
                        // Anonymous types are always written with With, even when no item contains
                        // '='.
                        isAnonymous = true;
                        useWith = true;
                    }
                    else
                    {
                        if (!IdentifierHelper.IsValidQualifiedName(typeText))
                            continue;
                        skipInitializer = PostConversionAction.IsCollectionType(typeText);
                    }
                    if (!skipInitializer)
                    {
                        // closingBrace is passed by ref to the item conversion below, because that
                        // conversion can change the length of the braces' contents.
                        int closingBrace = Brackets.FindClosingBracket(line, braceIndex);
                        if (closingBrace > -1)
                        {
                            if (genericPart.Length > 0)
                            {
                                // One type argument is treated as a list element type. Two are
                                // treated as a dictionary, with the second argument (the value
                                // type) driving the item conversion.
                                IReadOnlyList<string> typeArgs = GenericsHelper.GetTypeArgumentList(genericPart);
                                if (typeArgs.Count == 1)
                                    DeclarationHelper.ConvertCollectionInitializerItems(ref line, typeArgs[0], CollectionInitializerKind.ListType, braceIndex, ref closingBrace);
                                else if (typeArgs.Count == 2)
                                    DeclarationHelper.ConvertCollectionInitializerItems(ref line, typeArgs[1], CollectionInitializerKind.DictionaryType, braceIndex, ref closingBrace);
                            }
                            // Contents are read after the generic item conversion, so the split
                            // below sees the already converted items.
                            string initializerContent = Brackets.GetRawContents(line, braceIndex, closingBrace);
                            if (string.IsNullOrWhiteSpace(initializerContent))
                            {
                                // Empty or blank braces are deleted together with their contents,
                                // so New Foo() {} becomes New Foo() followed by the trailing
                                // space. The loop then moves on without inserting any keyword.
                                line = line.Remove(braceIndex, 1 + closingBrace - braceIndex);
                                continue;
                            }
                            string newContent = "";
                            // Splitting only at top-level commas keeps nested calls and braces
                            // inside one item.
                            List<string> items = CodeText.SplitAtTopLevel(initializerContent.Trim(), ',', false);
                            for (int index = 0; index < items.Count; index++)
                            {
                                int equalsIndex = CodeText.IndexOfOutsideLiterals(items[index], '=', 0);
                                // An '=' that is outside literals and not inside a nested brace
                                // marks a member assignment. A single such item is enough to
                                // switch the whole initializer to With.
                                if (equalsIndex > -1 && !Brackets.IsEnclosed(items[index], equalsIndex, BracketKind.Curly))
                                {
                                    useWith = true;
                                    string memberName = IdentifierHelper.ParseQualifiedNameAt(items[index], 0);
                                    // With whitespace removed, "X = 1" reads "X=1". The item is
                                    // only prefixed when the parsed name is followed directly by
                                    // '='.
                                    if (StringUtils.StartsWithOrdinal(StringUtils.RemoveWhitespace(items[index]), memberName + "="))
                                    {
                                        if (isAnonymous)
                                            items[index] = "Key ." + items[index].Trim();
                                        else
                                        {
                                            items[index] = "." + items[index].Trim();
                                            // A nested brace value such as ".Items = {1, 2}" gets
                                            // an explicit type when either lookup knows the
                                            // member's type. It becomes ".Items = New T {1, 2}",
                                            // where T is the found type.
                                            if (typeName.Length > 0 && StringUtils.StartsWithOrdinal(StringUtils.RemoveWhitespace(items[index]), "." + memberName + "={"))
                                            {
                                                if (SymbolTable.Instance.TryGetMemberType(memberName, typeName, out string memberType) || InstantVBLogic.OperationSupport.Instance.TryGetMemberType(memberName, typeName, out memberType))
                                                {
                                                    int insertPos = items[index].IndexOf('{');
                                                    items[index] = items[index].Insert(insertPos, "New " + memberType + " ");
                                                }
                                            }
                                        }
                                    }
                                    // This applies to every item except the last. When the word
                                    // before the item's final name is "select", the value is
                                    // wrapped in parentheses: ".A = from x in xs select x" becomes
                                    // ".A = (from x in xs select x)".
                                    if (index < items.Count - 1)
                                    {
                                        string lastWord = IdentifierHelper.ParseQualifiedNameBefore(items[index], -1);
                                        if (lastWord.Length > 0)
                                        {
                                            int lastWordIndex = StringUtils.LastIndexOfOrdinal(items[index], lastWord);
                                            if (IdentifierHelper.ParseQualifiedNameBefore(items[index].Substring(0, lastWordIndex), -1) == "select")
                                            {
                                                equalsIndex = CodeText.IndexOfOutsideLiterals(items[index], '=', 0);
                                                items[index] = items[index].Substring(0, equalsIndex) + " = (" + items[index].Substring(equalsIndex + 1).TrimStart() + ")";
                                            }
                                        }
                                    }
                                }
                                else if (isAnonymous)
                                {
                                    // In an anonymous type, a bare name such as "a" becomes "Key
                                    // a". Other expressions without '=' are left as they are.
                                    if (IdentifierHelper.IsValidQualifiedName(items[index].Trim()))
                                        items[index] = "Key " + items[index].Trim();
                                }
                                else if (typeArguments.Length > 0)
                                    items[index] = items[index].Trim();
                                // Items are rejoined with ", ". This normalizes the separator
                                // spacing whatever the source used.
                                if (index > 0)
                                    newContent += ", ";
                                newContent += items[index];
                            }
                            if (newContent.Length > 0)
                                line = StringUtils.ReplaceRange(line, braceIndex + 1, initializerContent.Length, newContent);
                            else
                            {
                                // This is reached only when every split item was empty. The braces
                                // are then dropped just as for an empty initializer.
                                line = line.Remove(braceIndex, 1 + closingBrace - braceIndex);
                                continue;
                            }
                        }
                    }
                    // The keyword goes directly before the brace. RemoveDoubleSpaces collapses the
                    // extra space when the line already had one there.
                    if (useWith)
                    {
                        line = line.Insert(braceIndex, " With ");
                        CodeText.RemoveDoubleSpaces(ref line);
                    }
                    else
                    {
                        line = line.Insert(braceIndex, " From ");
                        CodeText.RemoveDoubleSpaces(ref line);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns a C# event declaration into a VB Event or Custom Event. For example, "public event
    /// EventHandler Changed" becomes "Public Event Changed As EventHandler", with an Implements
    /// clause added when a base interface declares the event. For custom events it also records the
    /// delegate type and looks in the accessor block for a backing delegate field or a wrapped
    /// event.
    /// </summary>
    private void ConvertEventDeclaration(ref string line, bool skipModifierConversion, bool isCustomEvent, List<string> lines, int lineIndex)
    {
        // A readonly modifier is removed only for custom events, and its removal adds a warning.
        if (isCustomEvent && DeclarationHelper.RemoveReadOnlyModifier(ref line))
            ConversionNotes.Add(WarningKind.NoEquivalentToReadOnlyStructMembers);
        // Callers that have already converted the modifiers pass skipModifierConversion. The last
        // argument tells ConvertModifiers whether the declaration sits inside a type.
        if (!skipModifierConversion)
            AccessModifierHelper.ConvertModifiers(ref line, false, ConversionScope.Instance.GetCurrentTypeShortName().Length > 0);
        // A leftover New modifier becomes Shadows, and abstract, sealed and virtual are dropped
        // along with their trailing space.
        line = CodeText.ReplaceWordOutsideLiterals(line, VBKeywords.New, VBKeywords.Shadows, false, true);
        line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Abstract + ' ', "", false, true);
        line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Sealed + ' ', "", false, true);
        line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Virtual + ' ', "", false, true);
        if (CodeText.IndexOfWordOutsideLiterals(line, CSharpKeywords.Static, 0, true) > -1)
        {
            // A static that is the last word of the line is not turned into Shared.
            if (!CodeText.EndsWithAtIndex(line, line.Length - 1, CSharpKeywords.Static, false, true))
                line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Static, VBKeywords.Shared, false, true);
        }
        // override also maps to Shadows here.
        line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Override, VBKeywords.Shadows, false, true);
        string eventName = DeclarationParser.GetEventName(line);
        // For a field-like event with an initializer, the name is searched for before the '=' so
        // that a match in the value is not picked up.
        int equalsIndex = CodeText.IndexOfOutsideLiterals(line, '=', 0), nameIndex;
        if (equalsIndex > -1)
        {
            nameIndex = CodeText.LastIndexOfOutsideLiterals(line, eventName, equalsIndex, true);
            // An initializer of "= Nothing" is simply cut off. Any other initializer stays on the
            // line and adds a warning.
            if (StringUtils.EndsWithOrdinal(line, "= Nothing"))
                line = line.Substring(0, equalsIndex).TrimEnd();
            else
                ConversionNotes.Add(WarningKind.CannotAssignToEventsInEventDeclaration);
        }
        else
            nameIndex = CodeText.LastIndexOfOutsideLiterals(line, eventName, -1, true);
        // For an explicit implementation such as "event EventHandler IFoo.Changed",
        // implementedName becomes "IFoo.Changed". The qualified name is then replaced by the plain
        // "Changed", and the original is kept for the Implements clause.
        bool isExplicitImplementation = IdentifierHelper.HasQualifier(line, nameIndex);
        string implementedName;
        if (isExplicitImplementation)
        {
            implementedName = IdentifierHelper.ParseQualifiedNameBefore(line, nameIndex + eventName.Length - 1);
            nameIndex = CodeText.LastIndexOfOutsideLiterals(line, implementedName, nameIndex + eventName.Length - 1, true);
            line = CodeText.ReplaceWordOutsideLiterals(line, implementedName, eventName, false, true);
        }
        else
            implementedName = "";
        // The last space before the name separates the delegate type from it. If there is no such
        // space, the event keyword and type are left unconverted and delegateType stays empty.
        int spaceIndex = CodeText.LastIndexOfOutsideLiterals(line, ' ', nameIndex);
        string delegateType;
        if (spaceIndex > -1)
        {
            delegateType = CodeParser.GetOperandBefore(line, spaceIndex, OperandOptions.None);
            // A delegate type that returns a value adds a warning, but the conversion carries on.
            if (SymbolTable.Instance.IsFunctionDelegate(delegateType, 0))
                ConversionNotes.Add(WarningKind.EventWithNonVoidDelegateType);
            if (isCustomEvent)
                line = CodeText.ReplaceWordOutsideLiterals(line, "event", VBKeywords.CustomEvent, false, true);
            else
                line = CodeText.ReplaceWordOutsideLiterals(line, "event", VBKeywords.Event, false, true);
            // The type and name swap places: "EventHandler Changed" becomes "Changed As
            // EventHandler".
            line = CodeText.ReplaceWordOutsideLiterals(line, delegateType + " " + eventName, eventName + " " + VBKeywords.As + " " + delegateType, false, true);
        }
        else
            delegateType = "";
        if (isCustomEvent)
        {
            // These fields keep state for converting the custom event's accessors that follow.
            customEventDelegateType = delegateType;
            int blockEnd = BlockLines.FindBlockEnd(lines, lineIndex);
            if (blockEnd > -1)
            {
                // The scan starts two lines after the declaration and stops before the block end.
                // It looks for a top-level "target += ..." whose target is a plain qualified name.
                for (int j = lineIndex + 2; j < blockEnd; j++)
                {
                    string accessorLine = lines[j];
                    int addIndex = CodeText.IndexOfOutsideLiterals(accessorLine, "+=", 0, true);
                    if (addIndex > -1 && !Brackets.IsEnclosed(accessorLine, addIndex, BracketKind.Round))
                    {
                        string target = accessorLine.Substring(0, addIndex).Trim();
                        if (IdentifierHelper.IsValidQualifiedName(target))
                        {
                            // The first target that is a delegate field is recorded as the backing
                            // field, or the first that is an event of the current type as the
                            // wrapped event. Either match ends the scan.
                            if (SymbolTable.Instance.IsDelegateField(target))
                            {
                                customEventBackingField = target;
                                break;
                            }
                            else if (SymbolTable.Instance.IsEventInCurrentType(target))
                            {
                                customEventWrappedEvent = target;
                                break;
                            }
                        }
                    }
                }
            }
        }
        string implementsClause;
        if (isExplicitImplementation)
            implementsClause = " " + VBKeywords.Implements + ' ' + implementedName;
        else
        {
            implementsClause = "";
            // Without an explicit implementation, each base type of the current type is checked
            // for a member with the event's name. Every matching interface contributes an entry to
            // one Implements clause.
            IReadOnlyList<string> baseTypes = ConversionScope.Instance.CurrentBaseTypes;
            if (baseTypes != null)
            {
                bool hasImplements = false;
                foreach (string baseType in baseTypes)
                {
                    // For "IFoo(Of T)" this gives the base name "IFoo", isGeneric true and the
                    // suffix "(Of T)". That makes typeParamCount 1.
                    string baseName = GenericsVB.SplitTypeArguments(baseType, out bool isGeneric, out string genericSuffix);
                    int typeParamCount;
                    if (isGeneric)
                    {
                        typeParamCount = GenericsHelper.CountTypeArguments(genericSuffix);
                        Brackets.GetRawContents(genericSuffix, 0).Substring("Of".Length + 1).Trim();
                    }
                    else
                        typeParamCount = 0;
                    string declaringType = "";
                    bool found;
                    // The member is looked up in whichever source knows the base type: the symbol
                    // table for interfaces, or one of the two metadata lookups. Each lookup also
                    // reports the type that actually declares the member.
                    if (SymbolTable.Instance.IsInterface(baseName, typeParamCount))
                        found = SymbolTable.Instance.DoesPropertyExist(baseName, eventName, typeParamCount, out declaringType, false);
                    else if (InstantVBLogic.OperationSupport.Instance.IsCoreCustomMethodCall(baseName, typeParamCount))
                        found = InstantVBLogic.OperationSupport.Instance.DoesPropertyExistInMetadata(baseName, eventName, typeParamCount, out declaringType, false);
                    else if (InstantVBLogic.OperationSupport.Instance.IsRootCustomMethodCall(baseName, typeParamCount))
                        found = InstantVBLogic.OperationSupport.Instance.DoesPropertyExistInAdditionalMetadata(baseName, eventName, typeParamCount, out declaringType, false);
                    else
                        found = false;
                    // The entry is skipped when the declaring type already has an explicit
                    // implementation of this event.
                    if (found && !SymbolTable.Instance.HasExplicitInterfaceEvent(eventName, declaringType))
                    {
                        string qualifiedType;
                        if (isGeneric)
                        {
                            // The generic suffix is reattached, so both the duplicate check and
                            // the clause name the constructed type, for example IFoo(Of T).
                            qualifiedType = CodeParser.GetSimpleName(declaringType) + genericSuffix;
                            declaringType += genericSuffix;
                        }
                        else
                            qualifiedType = CodeParser.GetSimpleName(declaringType);
                        // This check keeps the same member from being listed twice.
                        if (StringUtils.IndexOfOrdinal(implementsClause, qualifiedType + "." + eventName) == -1)
                        {
                            // When the declaring type's text contains the base type as written,
                            // the base type's spelling is used instead.
                            if (StringUtils.IndexOfOrdinal(declaringType, baseType) > -1)
                                declaringType = baseType;
                            if (hasImplements)
                                implementsClause = implementsClause + ", " + declaringType + "." + eventName;
                            else
                            {
                                // The first match starts " Implements IFoo.Changed", and later
                                // matches are appended after ", ".
                                implementsClause = " " + VBKeywords.Implements + ' ' + declaringType + "." + eventName;
                                hasImplements = true;
                            }
                        }
                    }
                }
            }
        }
        if (implementsClause.Length > 0)
            line = line + implementsClause;
    }

    /// <summary>
    /// Rewrites each parameterless call named in trimMethodReplacements into a function call on its
    /// target. If the map gives F for Trim, then name.Trim() becomes F(name). Only calls written
    /// with "()" directly after the name are matched, so calls with arguments stay as they are.
    /// </summary>
    private void ConvertTrimMethods(ref string line)
    {
        foreach (string methodName in trimMethodReplacements.Keys)
        {
            string callText = "." + methodName + "()";
            int pos = -1;
            // The pos + 1 < line.Length guard stops the search once a match has reached the end of
            // the line.
            while (pos + 1 < line.Length && (pos = CodeText.IndexOfOutsideLiterals(line, callText, pos + 1, true)) > -1)
            {
                if (AppCore.CancelRequested)
                    return;
                // The operand before the dot is the call's target. Its start is found by searching
                // backwards from the dot, and the target plus the call text are then replaced
                // together.
                string target = CodeParser.GetOperandBefore(line, pos, OperandOptions.None);
                int targetIndex = CodeText.LastIndexOfOutsideLiterals(line, target, pos, true);
                string replacement = trimMethodReplacements[methodName];
                line = StringUtils.ReplaceRange(line, targetIndex, target.Length + callText.Length, replacement + '(' + target + ')');
            }
        }
    }

    /// <summary>
    /// Applies the same rewrite as ConvertTrimMethods, with the names and functions taken from
    /// caseMethodReplacements.
    /// </summary>
    private void ConvertToUpperAndToLower(ref string line)
    {
        foreach (string methodName in caseMethodReplacements.Keys)
        {
            string callText = "." + methodName + "()";
            int pos = -1;
            while (pos + 1 < line.Length && (pos = CodeText.IndexOfOutsideLiterals(line, callText, pos + 1, true)) > -1)
            {
                if (AppCore.CancelRequested)
                    return;
                string target = CodeParser.GetOperandBefore(line, pos, OperandOptions.None);
                int targetIndex = CodeText.LastIndexOfOutsideLiterals(line, target, pos, true);
                string replacement = caseMethodReplacements[methodName];
                line = StringUtils.ReplaceRange(line, targetIndex, target.Length + callText.Length, replacement + '(' + target + ')');
            }
        }
    }

    /// <summary>
    /// Replaces each parameterless ToString call with CStr, so a.b.ToString() &amp; c becomes
    /// CStr(a.b) &amp; c.
    /// </summary>
    private void ConvertToStringToCStr(ref string line)
    {
        string toStringCall = ".ToString()";
        int pos = -1;
        while (pos + 1 < line.Length && (pos = CodeText.IndexOfOutsideLiterals(line, toStringCall, pos + 1, true)) > -1)
        {
            if (AppCore.CancelRequested)
                return;
            string target = CodeParser.GetOperandBefore(line, pos, OperandOptions.None);
            int targetIndex = CodeText.LastIndexOfOutsideLiterals(line, target, pos, true);
            line = StringUtils.ReplaceRange(line, targetIndex, target.Length + toStringCall.Length, "CStr(" + target + ')');
        }
    }

    /// <summary>
    /// Rewrites .Length on string expressions as Microsoft.VisualBasic.Strings.Len(target), so
    /// s.Length becomes Microsoft.VisualBasic.Strings.Len(s). Targets that IsStringExpression does
    /// not accept, such as arrays, keep .Length.
    /// </summary>
    private void ConvertStringLengthToLen(ref string line)
    {
        int pos = -1;
        while (pos + 1 < line.Length && (pos = CodeText.IndexOfOutsideLiterals(line, ".Length", pos + 1, true)) > -1)
        {
            if (AppCore.CancelRequested)
                return;
            char nextChar = CodeText.NextNonWhitespaceChar(line, pos + ".Length".Length);
            // If '(' or '[' follows, .Length is being called or indexed, so it is left alone.
            switch (nextChar)
            {
                case '(':
                case '[':
                    break;
                default:
                    string target = CodeParser.GetOperandBefore(line, pos, OperandOptions.None);
                    if (TypeAnalysis.IsStringExpression(target))
                    {
                        int targetIndex = CodeText.LastIndexOfOutsideLiterals(line, target, pos, true);
                        line = StringUtils.ReplaceRange(line, targetIndex, target.Length + ".Length".Length, "Microsoft.VisualBasic.Strings.Len(" + target + ')');
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Turns a C# catch header into VB form. "catch (IOException ex)" becomes "Catch ex As
    /// IOException", and "catch (Exception)" gets a generated name, such as "Catch e1 As
    /// Exception". If the next code line is a when or if filter, it is folded onto this line as a
    /// When clause.
    /// </summary>
    private void ConvertCatchClause(ref string line, List<string> lines, int lineIndex)
    {
        line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Catch, VBKeywords.Catch, false, true);
        // Only the first '(' on the line is taken as the start of the declaration.
        int openParen = line.IndexOf('(');
        if (openParen > -1)
        {
            string declaration = Brackets.GetContents(line, openParen);
            // A space separates the exception type from the variable. With no space, the
            // declaration is a type alone and a name has to be generated.
            int spaceIndex = declaration.IndexOf(' ');
            if (spaceIndex > -1)
            {
                string exceptionType, typeArgs;
                // A generic exception type is already in "(Of ...)" form. If its closing bracket
                // is missing, the method returns with only the keyword converted.
                int ofIndex = StringUtils.IndexOfOrdinal(declaration, "(Of ");
                if (ofIndex > -1)
                {
                    exceptionType = declaration.Substring(0, ofIndex).TrimEnd();
                    int ofClose = Brackets.FindClosingBracket(declaration, ofIndex);
                    if (ofClose > -1)
                        typeArgs = declaration.Substring(ofIndex, 1 + ofClose - ofIndex);
                    else
                        return;
                }
                else
                {
                    exceptionType = declaration.Substring(0, spaceIndex);
                    typeArgs = "";
                }
                // The variable is the last qualified name in the declaration. The result is "ex As
                // IOException", or "ex As MyEx(Of T)" for a generic type.
                string variableName = IdentifierHelper.ParseQualifiedNameBefore(declaration, -1), newDeclaration = variableName + ' ' + VBKeywords.As + ' ' + exceptionType + typeArgs;
                line = StringUtils.ReplaceRange(line, openParen + 1, declaration.Length, newDeclaration);
                // The variable is registered one block deeper than the current open blocks, which
                // is the catch body, so later lines can resolve its type.
                SymbolTable.Instance.AddVariable(variableName, false, exceptionType, OpenBlocks.Count + 1, false, typeArgs, "", true, "", false);
                int nextIndex = CodeParser.NextCodeLine(lines, lineIndex + 1, true);
                if (nextIndex > -1)
                {
                    string nextLine = lines[nextIndex].Trim();
                    if (CodeText.StartsWithAtIndex(nextLine, 0, "@when (", true, true) || CodeText.StartsWithAtIndex(nextLine, 0, "@when(", true, true))
                    {
                        nextLine = CodeText.ReplaceWordOutsideLiterals(nextLine, "@when", "When", false, true);
                        // The closing paren is removed before the opening one, so conditionOpen
                        // still points at the right place. With "@when(x > 0)", conditionOpen is
                        // 4, "When(x > 0)" becomes "Whenx > 0", and the inserted space gives "When
                        // x > 0".
                        int conditionOpen = nextLine.IndexOf('(');
                        int conditionClose = Brackets.FindClosingBracket(nextLine, conditionOpen);
                        nextLine = nextLine.Remove(conditionClose, 1);
                        nextLine = nextLine.Remove(conditionOpen, 1);
                        if (nextLine[conditionOpen] != ' ')
                            nextLine = nextLine.Insert(conditionOpen, " ");
                        line = line + ' ' + nextLine;
                        // The filter now lives on the catch line, so its own entry in lines is
                        // overwritten with "ignore".
                        lines[nextIndex] = "ignore";
                    }
                    else if (StatementParsers.IsIfCatchFilter(nextLine))
                    {
                        nextLine = CodeText.ReplaceWordOutsideLiterals(nextLine, CSharpKeywords.If, "When", false, true);
                        int conditionOpen = nextLine.IndexOf('(');
                        int conditionClose = Brackets.FindClosingBracket(nextLine, conditionOpen);
                        nextLine = nextLine.Remove(conditionClose, 1);
                        nextLine = nextLine.Remove(conditionOpen, 1);
                        if (nextLine[conditionOpen] != ' ')
                            nextLine = nextLine.Insert(conditionOpen, " ");
                        line = line + ' ' + nextLine;
                        lines[nextIndex] = "ignore";
                    }
                }
            }
            else
            {
                // The counter spans the whole conversion, so the first nameless catch gets e1, the
                // next e2, and so on.
                catchVariableCount++;
                string generated = "e" + catchVariableCount + " As " + declaration;
                line = StringUtils.ReplaceRange(line, openParen + 1, declaration.Length, generated);
            }
            // After the rewrite, the declaration's parentheses are removed. The '(' is deleted
            // when a space precedes it, or replaced by a space otherwise, so "Catch(ex As T)"
            // becomes "Catch ex As T".
            int closeParen = Brackets.FindClosingBracket(line, openParen);
            line = line.Remove(closeParen, 1);
            if (line[openParen - 1] == ' ')
                line = line.Remove(openParen, 1);
            else
                line = StringUtils.ReplaceCharAt(line, openParen, ' ');
        }
    }

    /// <summary>
    /// For each New T(args) or New T(Of U)(args), builds a MemberTypeInfo for T and has
    /// ConvertMemberExpression rewrite the member access that follows the creation, using scope.
    /// </summary>
    private void ConvertCreatedObjectMembers(ref string line, string scope)
    {
        int pos = -1;
        while ((pos = CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.New, pos + 1, true)) > -1)
        {
            if (AppCore.CancelRequested)
                return;
            int afterNew = pos + VBKeywords.New.Length;
            if (afterNew != line.Length)
            {
                char nextChar = CodeText.NextNonWhitespaceChar(line, afterNew);
                // "New(" and "New =" are not creations of a named type, so they are skipped.
                switch (nextChar)
                {
                    case '(':
                    case '=':
                        continue;
                }
                // The type name is parsed one character after New, which assumes exactly one space
                // separates them.
                string typeName = IdentifierHelper.ParseQualifiedNameAt(line, afterNew + 1);
                if (typeName.Length != 0)
                {
                    int firstParen = line.IndexOf('(', pos);
                    if (firstParen != -1)
                    {
                        string typeArgs;
                        int argsParen;
                        int nameIndex = StringUtils.IndexOfOrdinal(line, typeName, afterNew + 1), argsStart, argsEnd, afterArgs;
                        // For a generic creation, an argument list has to follow the "(Of ...)"
                        // part, otherwise the occurrence is skipped. A non-generic name needs '('
                        // directly after it.
                        if (CodeText.StartsWithAtIndex(line, nameIndex + typeName.Length, "(Of ", true, true))
                        {
                            int ofIndex = StringUtils.IndexOfOrdinal(line, "(Of ", nameIndex + typeName.Length), ofClose = Brackets.FindClosingBracket(line, ofIndex);
                            if (CodeText.NextNonWhitespaceChar(line, ofClose + 1) != '(')
                                continue;
                            argsParen = line.IndexOf('(', ofClose + 1);
                            typeArgs = line.Substring(ofIndex, 1 + ofClose - ofIndex);
                        }
                        else
                        {
                            if (CodeText.NextNonWhitespaceChar(line, nameIndex + typeName.Length) != '(')
                                continue;
                            argsParen = firstParen;
                            typeArgs = "";
                        }
                        // TryGetArgumentRange can change line, pos and argsParen. The member
                        // conversion runs only when it finds the argument range.
                        if (CodeParser.TryGetArgumentRange(ref line, ref pos, ref argsParen, out argsStart, out argsEnd))
                        {
                            MemberTypeInfo creation = new MemberTypeInfo(PostConversionAction.ToVBTypeName(typeName), typeArgs, "", new GenericParameterInfo(), false);
                            afterArgs = argsEnd + 1;
                            // afterArgs starts just past the closing paren, and
                            // ConvertMemberExpression may move both bounds while it rewrites.
                            MemberTypeInfo.ConvertMemberExpression(creation, ref line, ref argsStart, ref afterArgs, scope);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds AddressOf to method arguments of delegate constructions. New EventHandler(OnClick)
    /// becomes New EventHandler(AddressOf OnClick), and New D(obj, M) becomes New D(obj, AddressOf
    /// M). Redundant double parentheses around AddressOf are removed afterwards.
    /// </summary>
    private void ConvertDelegateCreations(ref string line)
    {
        bool changed = false;
        int pos = -1;
        while ((pos = CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.New, pos + 1, true)) > -1)
        {
            if (AppCore.CancelRequested)
                return;
            int openParen = CodeText.IndexOfOutsideLiterals(line, '(', pos);
            // Once no '(' remains after a New, no later New can be a constructor call, so the
            // whole scan ends.
            if (openParen == -1)
                return;
            string typeName = IdentifierHelper.ParseQualifiedNameAt(line, pos + CSharpKeywords.New.Length);
            int expectedParen = pos + CSharpKeywords.New.Length + 1 + typeName.Length;
            // The paren must follow the type name directly or after one space. Otherwise this New
            // is not taken as a constructor call.
            if (openParen == expectedParen || openParen == 1 + expectedParen)
            {
                string typeArgs;
                if (CodeText.StartsWithAtIndex(line, openParen, "(Of ", false, true))
                {
                    int ofClose = Brackets.FindClosingBracket(line, openParen);
                    typeArgs = line.Substring(openParen, 1 + ofClose - openParen);
                    openParen = CodeText.IndexOfOutsideLiterals(line, '(', ofClose);
                    if (openParen == -1)
                        return;
                }
                else
                    typeArgs = "";
                // The type argument count goes into the lookup, so D and D(Of T) are
                // distinguished.
                if (PostConversionAction.IsDelegate(typeName, GenericsHelper.CountTypeArguments(typeArgs)))
                {
                    string args = Brackets.GetRawContents(line, openParen);
                    if (!string.IsNullOrWhiteSpace(args))
                    {
                        List<string> argList = CodeText.SplitAtTopLevel(args, ',', false);
                        // When the only argument is itself a creation whose parentheses close at
                        // its end, its inner argument replaces it. New D(New E(M)) becomes New
                        // D(M), and argList[0] is updated to the inner text.
                        if (argList.Count == 1 && CodeText.StartsWithAtIndex(argList[0], 0, VBKeywords.New + ' ', true, true) && CodeText.EndsWithAtIndex(argList[0], argList[0].Length - 1, ')', true))
                        {
                            int innerParen = argList[0].IndexOf('(');
                            if (Brackets.FindClosingBracket(argList[0], innerParen) == argList[0].AsSpan().TrimEnd().Length - 1)
                            {
                                argList[0] = argList[0].Substring(innerParen + 1, Brackets.FindClosingBracket(argList[0], innerParen) - innerParen - 1);
                                int closeParen = Brackets.FindClosingBracket(line, openParen);
                                line = StringUtils.ReplaceRange(line, openParen + 1, closeParen - openParen - 1, argList[0]);
                            }
                        }
                        // A single argument that contains no space and is not a literal is treated
                        // as a method name.
                        if (argList.Count == 1 && argList[0].Trim().IndexOf(' ') == -1 && !CodeParser.IsLiteral(argList[0].Trim()))
                        {
                            line = line.Insert(openParen + 1, VBKeywords.AddressOf + ' ');
                            changed = true;
                        }
                        else if (argList.Count == 2 && argList[0].Trim().IndexOf(' ') == -1 && argList[1].Trim().IndexOf(' ') == -1 && !CodeParser.IsLiteral(argList[1].Trim()))
                        {
                            string newArgs = argList[0].Trim() + ", " + VBKeywords.AddressOf + ' ' + argList[1].Trim();
                            line = StringUtils.ReplaceRange(line, openParen + 1, args.Length, newArgs);
                            changed = true;
                        }
                    }
                }
            }
        }
        if (changed)
        {
            int addressOfIndex = -1;
            // Wherever "((AddressOf" appears and the outer paren's closer comes right after
            // another ')', the outer pair is removed. So "((AddressOf M))" becomes "(AddressOf
            // M)".
            while ((addressOfIndex = CodeText.IndexOfOutsideLiterals(line, "((AddressOf", addressOfIndex + 1, true)) > -1)
            {
                if (AppCore.CancelRequested)
                    return;
                int closeIndex = Brackets.FindClosingBracket(line, addressOfIndex);
                if (line.Substring(closeIndex - 1, 2) == "))")
                {
                    line = line.Remove(closeIndex, 1);
                    line = line.Remove(addressOfIndex, 1);
                }
            }
        }
    }

    /// <summary>
    /// Makes character indexing of ToString results explicit, so s.ToString()[0] becomes
    /// s.ToString().Chars[0]. A space before the bracket is closed up first so that both spellings
    /// match.
    /// </summary>
    private void ConvertToStringIndexers(ref string line)
    {
        line = CodeText.ReplaceWordOutsideLiterals(line, ".ToString() [", ".ToString()[", true, true);
        int pos = -1;
        while ((pos = CodeText.IndexOfOutsideLiterals(line, ".ToString()[", pos + 1, true)) > -1)
        {
            if (AppCore.CancelRequested)
                return;
            int bracketIndex = pos + ".ToString()".Length;
            // The '[' is rewritten only when it has a matching ']'.
            if (Brackets.FindClosingBracket(line, bracketIndex) > -1)
                line = StringUtils.ReplaceCharAt(line, bracketIndex, ".Chars[");
        }
    }

    /// <summary>
    /// Replaces sizeof(T) with Len(New T()) when T is a numeric type other than Decimal, or Char.
    /// Any other type, or an unbalanced paren, adds a NoEquivalentToSizeOf warning for that
    /// occurrence and leaves the text unchanged.
    /// </summary>
    private void ConvertSizeOf(ref string line)
    {
        int pos = -1;
        while ((pos = CodeText.IndexOfWordOutsideLiterals(line, "sizeof(", pos + 1, true)) > -1)
        {
            if (AppCore.CancelRequested)
                return;
            bool unsupported = true;
            int openParen = line.IndexOf('(', pos), closeParen = Brackets.FindClosingBracket(line, openParen);
            if (closeParen > -1)
            {
                string typeName = Brackets.GetContents(line, openParen, closeParen);
                if (typeName.Length > 0)
                {
                    PrimitiveType type = TypeAnalysis.GetPrimitiveType(typeName);
                    if (TypeAnalysis.IsNumeric(type) && type != PrimitiveType.Decimal || type == PrimitiveType.Char)
                    {
                        line = StringUtils.ReplaceRange(line, pos, 1 + closeParen - pos, "Len(New " + typeName + "())");
                        unsupported = false;
                    }
                }
            }
            if (unsupported)
                ConversionNotes.Add(WarningKind.NoEquivalentToSizeOf);
        }
    }

    /// <summary>
    /// Handles a ResourceManager constructor with two or more arguments whose first argument is a
    /// string expression. That case always adds a warning. A literal base name ending in
    /// Properties.Resources is additionally replaced by "My.Resources", so New
    /// ResourceManager("App.Properties.Resources", asm) becomes New ResourceManager("My.Resources",
    /// asm).
    /// </summary>
    private void ConvertResourceManagerConstructor(ref string line)
    {
        if (StringUtils.IndexOfOrdinal(line, "ResourceManager") > -1)
        {
            // The short constructor name is tried first, then the fully qualified one. Only the
            // first match on the line is handled.
            int ctorIndex = CodeText.IndexOfOutsideLiterals(line, "New ResourceManager", 0, true);
            if (ctorIndex == -1)
                ctorIndex = CodeText.IndexOfOutsideLiterals(line, "New System.Resources.ResourceManager", 0, true);
            if (ctorIndex > -1)
            {
                int openParen = line.IndexOf('(', ctorIndex);
                if (openParen > -1)
                {
                    int closeParen = Brackets.FindClosingBracket(line, openParen);
                    if (closeParen > -1)
                    {
                        string args = Brackets.GetContents(line, openParen, closeParen);
                        if (args.Length > 0)
                        {
                            List<string> argList = CodeText.SplitAtTopLevel(args, ',', false);
                            if (argList.Count > 1)
                            {
                                string baseName = argList[0].Trim();
                                if (TypeAnalysis.IsStringExpression(baseName))
                                {
                                    if (baseName[0] == '"' && StringUtils.EndsWithOrdinal(baseName, "Properties.Resources\""))
                                    {
                                        string newArgs = "\"My.Resources\"";
                                        for (int index = 1; index < argList.Count; index++)
                                            newArgs = newArgs + ", " + argList[index].Trim();
                                        line = StringUtils.ReplaceRange(line, openParen + 1, closeParen - openParen - 1, newArgs);
                                    }
                                    ConversionNotes.Add(WarningKind.ResourceManagerConstructor);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Maps Properties.Resources and Properties.Settings access to My.Resources and My.Settings.
    /// The longest qualified forms are replaced first. If declaredNamespace is "App", then
    /// "App.Properties.Resources.Icon" becomes "My.Resources.Icon", whereas running the plain
    /// "Properties.Resources." rule first would leave "App.My.Resources.Icon", which no later rule
    /// matches.
    /// </summary>
    private void ConvertResourceAndSettingsAccess(ref string line)
    {
        if (line.IndexOf('.') > -1)
        {
            if (LorriVik.GeneralConverter.Instance.ClassNamespaceDifference.Length > 0)
            {
                line = CodeText.ReplaceWordOutsideLiterals(line, ( "DorbevoGlobalScope." + LorriVik.GeneralConverter.Instance.ClassNamespaceDifference + ".Properties.Resources." ), ( "My.Resources." ), true, true);
                line = CodeText.ReplaceWordOutsideLiterals(line, ( "DorbevoGlobalScope." + LorriVik.GeneralConverter.Instance.ClassNamespaceDifference + ".Properties.Settings." ), ( "My.Settings." ), true, true);
                line = CodeText.ReplaceWordOutsideLiterals(line, ( LorriVik.GeneralConverter.Instance.ClassNamespaceDifference + ".Properties.Resources." ), ( "My.Resources." ), true, true);
                line = CodeText.ReplaceWordOutsideLiterals(line, ( LorriVik.GeneralConverter.Instance.ClassNamespaceDifference + ".Properties.Settings." ), ( "My.Settings." ), true, true);
                // When the Properties namespace is imported, bare "Resources." and "Settings."
                // prefixes are mapped as well.
                if (importsPropertiesNamespace)
                {
                    line = CodeText.ReplaceWordOutsideLiterals(line, "Resources.", "My.Resources.", true, true);
                    line = CodeText.ReplaceWordOutsideLiterals(line, "Settings.", "My.Settings.", true, true);
                }
            }
            if (declaredNamespace.Length > 0)
            {
                line = CodeText.ReplaceWordOutsideLiterals(line, ( "DorbevoGlobalScope." + declaredNamespace + ".Properties.Resources." ), ( "My.Resources." ), true, true);
                line = CodeText.ReplaceWordOutsideLiterals(line, ( "DorbevoGlobalScope." + declaredNamespace + ".Properties.Settings." ), ( "My.Settings." ), true, true);
                line = CodeText.ReplaceWordOutsideLiterals(line, ( declaredNamespace + ".Properties.Resources." ), ( "My.Resources." ), true, true);
                line = CodeText.ReplaceWordOutsideLiterals(line, ( declaredNamespace + ".Properties.Settings." ), ( "My.Settings." ), true, true);
                // Inside a namespace named Properties, or one containing ".Properties", only the
                // Culture, ResourceManager and Settings.Default members are mapped, not every
                // "Resources." prefix.
                if (declaredNamespace == "Properties" || CodeText.IndexOfOutsideLiterals(declaredNamespace, ".Properties", 0, true) > -1)
                {
                    line = CodeText.ReplaceWordOutsideLiterals(line, "Resources.Culture.", "My.Resources.Culture.", true, true);
                    line = CodeText.ReplaceWordOutsideLiterals(line, "Resources.ResourceManager.", "My.Resources.ResourceManager.", true, true);
                    line = CodeText.ReplaceWordOutsideLiterals(line, "Settings.Default.", "My.Settings.Default.", true, true);
                }
            }
            line = CodeText.ReplaceWordOutsideLiterals(line, "DorbevoGlobalScope.Properties.Resources.", "My.Resources.", true, true);
            line = CodeText.ReplaceWordOutsideLiterals(line, "DorbevoGlobalScope.Properties.Settings.", "My.Settings.", true, true);
            line = CodeText.ReplaceWordOutsideLiterals(line, "Properties.Resources.", "My.Resources.", true, true);
            line = CodeText.ReplaceWordOutsideLiterals(line, "Properties.Settings.", "My.Settings.", true, true);
        }
    }

    /// <summary>
    /// A line that begins "(await x)" followed by a member access gets "Call " in front, because a
    /// VB statement cannot start with an opening parenthesis. For example, "(await t).Run()"
    /// becomes "Call (await t).Run()".
    /// </summary>
    private void AddCallBeforeAwaitExpression(ref string line)
    {
        if (CodeText.StartsWithAtIndex(line, 0, "(await ", true, true))
        {
            int openParen = line.IndexOf('(');
            int closeParen = Brackets.FindClosingBracket(line, openParen);
            if (closeParen > -1 && closeParen + 1 < line.Length && CodeText.NextNonWhitespaceChar(line, closeParen + 1) == '.')
                line = line.Insert(openParen, "Call ");
        }
    }
}
