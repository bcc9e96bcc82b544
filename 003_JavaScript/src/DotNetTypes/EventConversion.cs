using System;
using System.Collections.Generic;

internal sealed partial class EventConversion {
    private readonly bool skipConversion;
    private readonly string oldTypePrefix, newTypePrefix;
    public bool UsesExtraProperty { get; }
    public bool UsesAccessorProperty { get; }
    public bool OptionFlag { get; }
    public bool SecondaryOptionFlag { get; }
    public bool IsActive { get; }

    public bool IsExplicitImplementation { get; }

    public string ImplementedInterface { get; }

    public string AlternateCustomText { get; }

    public bool IsImplicit { get; }

    public string LeadingText { get; }

    public bool ConvertAsField { get; }
    public bool ConvertAsModuleMember { get; }

    public MethodSignature Signature { get; }

    public IReadOnlyList<ParameterSymbol> Parameters { get; private set; }

    public bool IsResolved { get; private set; }

    public bool IsPending { get; private set; }

    public MemberTypeInfo DelegateSignature { get; private set; }

    public string OwnerName { get; private set; }

    public string OwnerTypeName { get; private set; }
    public int TypeParameterCount { get; private set; }

    public RenameReason RenameKind { get; private set; }

    public string NewName { get; private set; }

    public IReadOnlyList<string> GenericParameters { get; private set; }

    public List<string> OwnerTypeNames { get; private set; } = new List<string>();

    public EventConversion(string memberName, string ownerName, string ownerTypeName, bool convertAsField, bool convertAsModuleMember,
        string delegateTypeText, string parametersText, string returnText, bool hasSignature, bool isImplicit, bool hasPropertyExtension, bool usesExtraProperty,
        bool usesAccessorProperty, bool skipConversion, bool memberOptionB, bool isCustom, string customText, string alternateCustomText, int position, int length,
        IReadOnlyList<string> genericParameters, IReadOnlyList<ParameterSymbol> parameters,
        bool memberOptionA, bool delegateOption, bool isActive, string oldTypePrefix,
        string newTypePrefix, string newName, RenameReason renameKind,
        bool optionFlag, bool secondaryOptionFlag, bool omitLeadingText, 
        bool memberOptionC) {
        Parameters = parameters;
        Signature = new MethodSignature(memberName, hasSignature, false, hasPropertyExtension, position,
            length, memberOptionA, memberOptionB, memberOptionC);
        LeadingText = omitLeadingText ? "" : ConversionState.CurrentLine.Trim();
        ConvertAsField = convertAsField;
        ConvertAsModuleMember = convertAsModuleMember;
        TypeParameterCount = ConversionScope.Instance.CurrentTypeArity;
        OwnerName = ownerName;
        OwnerTypeName = ownerTypeName;
        this.skipConversion = skipConversion;
        IsActive = isActive;
        OptionFlag = optionFlag;
        SecondaryOptionFlag = secondaryOptionFlag;

        if (hasPropertyExtension) {
            UsesAccessorProperty = usesAccessorProperty;
            UsesExtraProperty = usesExtraProperty;
        }

        IsExplicitImplementation = isCustom;
        ImplementedInterface = customText;
        AlternateCustomText = alternateCustomText;
        SetRename(renameKind, newName);
        IsImplicit = isImplicit;
        GenericParameters = genericParameters;
        this.oldTypePrefix = oldTypePrefix;
        this.newTypePrefix = newTypePrefix;

        if (delegateTypeText.Length > 0) {
            string delegateName = PostConversionAction.ToVBTypeName(delegateTypeText);
            string delegateParameters = GenericsHelper.ConvertGenericArguments(parametersText);
            string delegateReturn = CodeParser.ConvertArrayRank(returnText);
            DelegateSignature = new MemberTypeInfo(delegateName, delegateParameters, delegateReturn,
                new GenericParameterInfo(delegateName, delegateParameters), delegateOption);
        }
    }

    public EventConversion Clone {
        get {
            EventConversion copy = (EventConversion)MemberwiseClone();
            copy.Parameters = CopyHelper.Clone(Parameters, (c) => c.Clone);
            copy.OwnerTypeNames = CopyHelper.Clone<string>(OwnerTypeNames, null);
            copy.GenericParameters = CopyHelper.Clone<string>(GenericParameters, null);

            return copy;
        }
    }

    public bool HasDelegateSignature {
        get {
            return DelegateSignature != null;
        }
    }

    public void MarkResolved() {
        IsResolved = true;
        IsPending = false;
    }

    public void MarkPending() {
        IsPending = true;
    }

    public static EventConversion CreateCopy(EventConversion source, string ownerName, int typeParameterCount, string ownerTypeName, string addedOwnerTypeName) {
        EventConversion copy = source.Clone;
        copy.OwnerTypeNames.Add(addedOwnerTypeName);
        copy.OwnerName = ownerName;
        copy.OwnerTypeName = ownerTypeName;
        copy.TypeParameterCount = typeParameterCount;

        return copy;
    }

    public static EventConversion CreateForAttribute(KnownMethodMember source, string ownerName, bool delegateOption) {
        source.GetReturnTypeParts(out string delegateTypeText, out string parametersText,
            out string returnText, out bool disablesDelegateOption);

        if (disablesDelegateOption == true)
            delegateOption = false;

        string newPrefix = SymbolTable.Instance.GetNewTypePrefix(source.Name, out string oldPrefix);

        return new EventConversion(
            source.Name, ownerName, ConversionScope.Instance.CurrentTypeName, false,
            source.UseShortQualifier, delegateTypeText, parametersText, returnText, false,
            false, true, 
            source.AllowsCallWithoutParentheses, source.IsExtensionMethod, false, source.IsStatic, false, "",
            "", 0, 0, null, null, false, delegateOption,
            source.IsReadOnly, oldPrefix, newPrefix, "", RenameReason.None,
            false, false, true, false) {
                OwnerTypeNames = [source.Qualifier]
        };
    }

    public static EventConversion CreateForSharedVariable(KnownMethodMember source, string ownerName, bool delegateOption) {
        string delegateTypeText, parametersText, returnText;
        if (source.Signature.IsFunction) {
            source.GetReturnTypeParts(out delegateTypeText, out parametersText,
                out returnText, out bool disablesDelegateOption);

            if (disablesDelegateOption == true)
                delegateOption = false;
        } else {
            delegateTypeText = "";
            parametersText = "";
            returnText = "";
        }

        List<ParameterSymbol> parameters;
        if (source.Parameters == null) {
            parameters = null;
        } else {
            parameters = new List<ParameterSymbol>();
            foreach (ParameterSymbol parameter in source.Parameters) {
                ParameterSymbol parameterCopy = parameter.Clone;
                parameters.Add(parameterCopy);
                parameterCopy.ResetConverter();
            }
        }

        return new EventConversion(
            source.Name, ownerName, ConversionScope.Instance.CurrentTypeName, false,
            source.UseShortQualifier, delegateTypeText, parametersText, returnText, source.Signature.IsFunction,
            false, false, false, 
            false, false, source.IsStatic, false, "", "",
            source.Signature.ParameterCount, source.Signature.MinArgumentCount, source.Aliases, parameters, false, delegateOption,
            source.IsReadOnly, "", "", "", RenameReason.None,
            false, false, true, source.Signature.IsGenericMethod) {
            OwnerTypeNames = [source.Qualifier]
        };
    }

    public void Retarget(string memberName, string ownerName, string typeText) {
        TypeParameterCount = GenericsHelper.CountTypeArguments(typeText);

        Signature.Rename(memberName, ownerName);
    }

    public void SetRename(RenameReason renameKind, string newName) {
        RenameKind = renameKind;
        NewName = newName;
    }

    public bool ConvertEventReference(ref string line, ref int index, List<string> lines, int lineIndex,
        System.Text.StringBuilder output, bool strictMatch, CSharpToVbConverter context,
        PreprocessorContext converterState) {
        //Member - value represents either an event name, or a method name

        if (Signature.IsAbstract)
            return false;

        if (skipConversion == false && OwnerName.Length > 0) {
            if (Signature.IsProperty && DelegateSignature.IsDelegate)
                AddEmptyParentheses(ref line, index, SearchScope.Global);

            if (CallMatcher.TryMatchMethodCall(line,
                Signature._name, index, SearchScope.Global,
                OwnerTypeName, TypeParameterCount, OwnerTypeNames, out string targetType, out int expressionStart, out int expressionEnd, out string argumentText,
                true, ConversionScope.Instance.GetCurrentTypeShortName(), Signature, strictMatch, MemberOrigin.UserCode, Parameters, IsResolved,
                IsPending, false, false)) {

                if (ConvertInvocation(ref line,
                    Signature._name, targetType, argumentText, SearchScope.Global,
                    context, lines, lineIndex, output, ConversionScope.Instance.GetCurrentTypeShortName(),
                    ref expressionStart, ref index, ref expressionEnd, converterState))
                    return true;
            }

            if (Signature.IsProperty == false) {
                if (!(TypeParameterCount > 0 && Signature._name == "Count")) {
                    if (Adjustments.InsertAddressOf(ref line, ref index, Signature._name,
                        SearchScope.Global, Signature.IsStatic, OwnerTypeName)) {
                        //not converted to a property - so this might be a method call

                        if (NewName.Length > 0)
                            line = StringUtils.ReplaceRange(line, index, Signature._name.Length, NewName);

                        return true;
                    } 
                } 
            } 
        }

        return false;
    }

    private void AddEmptyParentheses(ref string line, int index,
        SearchScope scope) {
        string qualifier;
        if (IdentifierHelper.HasQualifier(line, index))
            qualifier = CallMatcher.GetQualifier(line, index);
        else
            qualifier = "";

        if (qualifier.Length == 0 || CallMatcher.IsQualifierMatch(scope, OwnerTypeName, TypeParameterCount, OwnerTypeNames, Signature.IsStatic,
            qualifier, ConversionScope.Instance.GetCurrentTypeShortName(), MemberOrigin.UserCode, null)) {
            //this event should be converted from a field to an extra property

            int nameEnd = index + Signature._name.Length;
            if (nameEnd < line.Length && line[nameEnd] == '(') {
                int openParen = line.IndexOf('(', nameEnd);
                int closeParen = Brackets.FindClosingBracket(line, openParen);
                if (closeParen > -1) {
                    if (closeParen == line.Length - 1 || CodeText.NextNonWhitespaceChar(line, closeParen + 1) != '(') {
                        if (CodeText.IndexOfWordOutsideLiterals(line, "Property", 0,
                            true) == -1) {
                            line = line.Insert(nameEnd, "()");
                        }
                    }
                }
            }
        }
    }

    public void ConvertAttributeReferences(ref string line, List<string> lines, int lineIndex, System.Text.StringBuilder output, 
        bool strictMatch, CSharpToVbConverter context, PreprocessorContext converterState) {
        //Member value represents the name of a custom attribute

        if (Signature.IsAbstract)
            return;

        if (newTypePrefix.Length > 0) {
            int prefixIndex = -1;
            while ((prefixIndex = CodeText.IndexOfWordOutsideLiterals(line, oldTypePrefix + ".", prefixIndex + 1, 
                true)) > -1) {
                if (AppCore.CancelRequested)
                    return;

                if (SymbolTable.Instance.IsField(oldTypePrefix) == false) {
                    line = StringUtils.ReplaceRange(line, prefixIndex, oldTypePrefix.Length, 
                        newTypePrefix);

                    prefixIndex = prefixIndex + newTypePrefix.Length - oldTypePrefix.Length;
                }
            }  
        }

        if (CodeText.IndexOfOutsideLiterals(line, Signature._name, 0, true) > -1)
            ConvertAllReferences(ref line, lines, lineIndex, output, 
                Signature._name, SearchScope.ClassLevel, strictMatch, context, false, 
                converterState);
    }

    public void ConvertSharedVariableReferences(ref string line, List<string> lines, int lineIndex, System.Text.StringBuilder output,
        bool strictMatch, CSharpToVbConverter context, PreprocessorContext converterState) {
        //Member value represents the name of a shared variable - at class-level but not a field

        if (Signature.IsAbstract)
            return;

        if (Signature.IsStatic) {
            if (CodeText.IndexOfOutsideLiterals(line, Signature._name, 0, true) > -1)
                ConvertAllReferences(ref line, lines, lineIndex, output, Signature._name, 
                    SearchScope.ClassLevel, strictMatch, context, false, 
                    converterState);
     
        } else if (ConvertAsField || ConvertAsModuleMember) {
            if (CodeText.IndexOfOutsideLiterals(line, Signature._name, 0, true) > -1)
                ConvertAllReferences(ref line, lines, lineIndex, output, Signature._name, 
                    SearchScope.Global, strictMatch, context, false, 
                    converterState);
        }
    }

    public bool ConvertInvocation(ref string line, string name, string targetType, string argumentText,
        SearchScope scope, CSharpToVbConverter context,
        List<string> lines, int lineIndex, System.Text.StringBuilder output,
        string currentContext, ref int expressionStart, ref int nameIndex, ref int expressionEnd,
        PreprocessorContext converterState) {

        //could be just one link in a chain of arguments to an invoked anonymous delegate 
        //that receives the event as an argument

        if (DelegateSignature != null) {
            if (Signature.IsProperty && UsesExtraProperty == false) {
                //don't use extra properties - just the MustOverride or Protected properties
            } else {
                if (Signature.IsFunction && argumentText.Length == 0 && Signature.ParameterCount > 0) {
                    argumentText = GenericsHelper.InferTypeArguments(line, nameIndex,
                        expressionEnd, Parameters);
                }

                MemberTypeInfo signature = DelegateSignature;

                string delegateName = signature.TypeName;
                string delegateParameters = signature.GenericArguments;
                string delegateReturn = signature.ArraySuffix;

                if (GenericsHelper.TryResolveGenericType(argumentText, signature.GenericMap, targetType,
                    ref delegateName, ref delegateParameters, ref delegateReturn, false)) {
                    signature = new MemberTypeInfo(delegateName, delegateParameters, delegateReturn, new GenericParameterInfo(), false);
                }

                int previousStart = expressionStart;

                MemberTypeInfo.ConvertMemberExpression(signature, ref line, ref expressionStart,
                    ref expressionEnd, currentContext);

                nameIndex += (expressionStart - previousStart);
            }
        }

        if (Parameters != null) {
            if (nameIndex < line.Length) {
                if (CodeText.StartsWithAtIndex(line, nameIndex,
                    name, false, true)) {

                    int openParen;
                    openParen = CodeParser.FindArgumentListStart(line, nameIndex,
                        name, out argumentText);

                    if (openParen == -1) {
                        if (HasDelegateSignature && DelegateSignature.IsDelegate) {
                            if (CodeText.StartsWithAtIndex(line, expressionStart, name + ".Invoke(", false, true)) {
                                openParen = line.IndexOf('(', expressionStart);
                            } else {
                                return false;
                            }
                        } else {
                            return false;
                        }
                    }

                    string arguments;
                    arguments = Brackets.GetContents(line, openParen);

                    if (arguments.Length > 0) {
                        bool argumentsChanged;
                        List<int> positions;
                        bool abort;
                        argumentsChanged = DeclarationHelper.ResolveNamedArguments(ref arguments, Signature.ParameterCount, Parameters,
                            out positions, out abort);

                        if (abort)
                            return false;

                        bool moved;
                        bool replaceArguments;

                        string newArguments = Adjustments.ConvertArguments(ref line, arguments, Signature, Parameters, targetType,
                            argumentsChanged, argumentText, output, lines, lineIndex,
                            context, positions, converterState,
                            out moved, out replaceArguments);

                        if (moved) {
                            nameIndex = CodeText.LastIndexOfOutsideLiterals(line, name,
                                nameIndex + name.Length, true);

                            if (nameIndex == -1)
                                return false;

                            string movedArgumentText;
                            openParen = CodeParser.FindArgumentListStart(line, nameIndex,
                                name, out movedArgumentText);

                            expressionEnd = Brackets.FindClosingBracket(line, openParen) + 1;
                        }

                        if (replaceArguments) {
                            int closeParen = Brackets.FindClosingBracket(line, openParen);
                            if (closeParen > -1)
                                line = StringUtils.ReplaceRange(line, openParen + 1, closeParen - openParen - 1, newArguments);
                        }
                    }
                }
            }
        }

        if (targetType.Length == 0) {
            if (scope == SearchScope.ClassLevel ||
                (OwnerName.Length > 0 && OwnerName == ConversionScope.Instance.CurrentTypeName)) {
                //addressof - comparing or assigning to event like 'E = AddressOf X', could be multiple instances

                string resolvedType;
                if (nameIndex < line.Length &&
                    CodeText.StartsWithAtIndex(line, nameIndex,
                    name, false, true)) {
                    if (Adjustments.QualifyMemberReference(ref line, name, targetType, ref nameIndex,
                        Signature.IsStatic, context.InSharedMember, currentContext, out resolvedType)) {
                        targetType = resolvedType;
                    }
                }
            }
        }

        if (NewName.Length > 0) {
            if (nameIndex < line.Length) {
                if (CodeText.StartsWithAtIndex(line, nameIndex,
                    name, false, true)) {
                    line = StringUtils.ReplaceRange(line, nameIndex, name.Length,
                        NewName);
                }
            }
        }

        return true;
    }

    public void ConvertAllReferences(ref string line, List<string> lines, int lineIndex,
        System.Text.StringBuilder output, string name, SearchScope scope, bool strictMatch,
        CSharpToVbConverter context, bool ignoreAssignment, PreprocessorContext converterState) {
        //assumes an event body - or an attribute body

        if (skipConversion)
            return;

        int index;
        if (Signature.IsProperty && DelegateSignature.IsDelegate) {
            index = -1;
            while ((index = CodeText.IndexOfOutsideLiterals(line, name, index + 1,
                true)) > -1) {
                if (AppCore.CancelRequested)
                    return;

                AddEmptyParentheses(ref line, index, scope);
            }
        }

        index = -1;
        while ((index = CodeText.IndexOfOutsideLiterals(line, name, index + 1,
            true)) > -1) {
            if (AppCore.CancelRequested)
                return;

            if (CallMatcher.TryMatchMethodCall(line,
                name, index, scope, OwnerTypeName, TypeParameterCount, OwnerTypeNames, out string targetType, out int expressionStart, out int expressionEnd, out string argumentText,
                false, ConversionScope.Instance.GetCurrentTypeShortName(), Signature, strictMatch, MemberOrigin.UserCode, Parameters, IsResolved,
                IsPending, false, false)) {
                _ = ConvertInvocation(ref line, 
                    Signature._name, targetType, argumentText, scope,
                    context, lines, lineIndex, output, ConversionScope.Instance.GetCurrentTypeShortName(),
                    ref expressionStart, ref index, ref expressionEnd, converterState);
            }
        }

        if (Signature.IsProperty == false) {
            //events that don't have the 'Property' extension...

            if (!ignoreAssignment) {
                if (!(TypeParameterCount > 0 && name == "Count")) {
                    //ignoreAssignment = ignore whatever is on other side of an assignment

                    bool assignmentHandled = false;

                    line = CodeText.ReplaceWordOutsideLiterals(line, "=" + name, "= " + name, false, true);
                    line = CodeText.ReplaceWordOutsideLiterals(line, "=" + VBKeywords.Me + "." + name, "= " + VBKeywords.Me + "." + name,
                        false, true);

                    //handle case 'newEvent = AddressOf NewEventNameChangeHandler' - the event property and the shared variable were different names
                    if (scope == SearchScope.ClassLevel) {
                        if (StringUtils.EndsWithOrdinal(line, "= " + name) || StringUtils.EndsWithOrdinal(line, "= " + VBKeywords.Me + "." + name)) {
                            if (SymbolTable.Instance.IsLocalVariable(name) == false) {
                                int equalsIndex = line.LastIndexOf('=');
                                line = line.Insert(equalsIndex + 2, VBKeywords.AddressOf + " ");
                            }
                            assignmentHandled = true;
                        }
                    }
                
                    if (assignmentHandled == false) {
                        int nameIndex = -1;
                        while ((nameIndex = CodeText.IndexOfOutsideLiterals(line, name, nameIndex + 1, 
                            true)) > -1) {
                            if (AppCore.CancelRequested)
                                break;

                            if (CodeText.EndsWithAtIndex(line, nameIndex - 1, "To", true,
                                true) == false) {
                                Adjustments.InsertAddressOf(ref line, ref nameIndex, name, scope, Signature.IsStatic, OwnerTypeName);
                                     
                            }
                        }
                    }

                    if (NewName.Length > 0) {
                        line = CodeText.ReplaceWordOutsideLiterals(line, VBKeywords.AddressOf + " " + name, VBKeywords.AddressOf + " " + NewName,
                            false, true);
                    }
                }
            }
        }
    }

    public void ResetParameters() {
        if (Parameters == null || Parameters.Count == 0)
            return;

        for (int i = 0; i < Parameters.Count; i++) {
            Parameters[i].ResetConverter();
        }
    }

    public void RefreshDelegateSignature() {
        if (DelegateSignature.GenericMap.TypePosition > -1) {
            string declaration = ConversionScope.Instance.GetTypeParameterConstraint(DelegateSignature.GenericMap.TypePosition);
            if (declaration.Length > 0) {
                CodeParser.SplitTypeName(declaration, out string typeText,
                    out string parametersText, out string returnText);

                string delegateName = PostConversionAction.ToVBTypeName(typeText);

                VbTypeNames.ConvertTypeParts(ref parametersText, ref returnText);

                DelegateSignature = new MemberTypeInfo(delegateName, parametersText, returnText, new GenericParameterInfo(), false);
            }
        }
    }
}
