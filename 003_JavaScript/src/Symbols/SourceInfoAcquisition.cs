/*
 * Scans source text line by line and, depending on the pass kind, records declarations into the
 * shared singletons `SymbolTable`, `ConversionScope`, `InheritanceMap` and `TypeRegistry`. Local
 * state tracks namespace, type and method brace depth, whether the scan is inside an enum or
 * interface body, alias maps from using directives, and a stack of scope snapshots for conditional
 * compilation. The Types pass creates `ClassScope` entries and inheritance links. BaseClasses and
 * UserBaseClassMembers attach or load base types, and Members adds fields, constructors,
 * properties, events and enum members. `IsStatementsOnly` separately decides whether a snippet
 * holds only statements, and `RecordProperty` serves the Members pass.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Holds no state of its own: each call keeps its scanning state in locals and writes its results
/// into the shared singletons, which it resets or clears at the start of each pass.
/// </summary>
public static class SourceInfoAcquisition
{
    /// <summary>
    /// Runs one pass over the code. `startInMethodBody` lets a snippet that begins inside a method
    /// be scanned correctly: with depth 1, the first unmatched '}' ends the body. Cancellation
    /// returns early, but the finally block still clears `OriginalLine` and records timing.
    /// </summary>
    public static void AcquireSourceInfoPass(string code, SourceInfoPassKind pass, bool startInMethodBody, string fileName)
    {
        // Read once so that the per-line tracing and the timing recorded in the finally block
        // agree for the whole call.
        bool timingEnabled = GlobalContext.IsEnabled;
        // `TickCount` is in milliseconds; the finally block subtracts this start value to get the
        // elapsed time of the pass.
        int startTicks = Environment.TickCount;
        List<string> lines = CodeText.SplitLines(code);
        // The scope is reset for this file before any line is read, so types or namespaces entered
        // by an earlier call do not leak into this one.
        ConversionScope.Instance.Reset(true, fileName);

        bool inInitializeComponent = false;
        bool inMethodBody = startInMethodBody;
        // Counts braces opened inside the current method body, starting from the header. When the
        // scan starts inside a body, the enclosing '{' is not in the text, so depth starts at 1.
        // For example, the lines "x = 1;" and "}" bring depth from 1 to 0 and leave the body.
        int methodBraceDepth;
        if (startInMethodBody) methodBraceDepth = 1;else methodBraceDepth = 0;

        // Filled by the `UsingDirective` case and applied to every later line before
        // categorization. Type aliases apply for all targets, namespace aliases only for the
        // Visual Basic, Java and C++ targets.
        Dictionary<string, string> namespaceAliases = new Dictionary<string, string>();
        Dictionary<string, string> typeAliases = new Dictionary<string, string>();
        bool inEnum = false;
        string enumName = "";
        // `typeBraces` measures depth within the current type and `namespaceBraces` within the
        // current namespace. Every lone '{' opens both, and every '}' closes the type counter, and
        // the namespace counter too when inside a namespace.
        BraceCounter typeBraces = new BraceCounter();
        BraceCounter namespaceBraces = new BraceCounter();
        // One entry per open #if. The entry is a scope snapshot when the block has an #else or
        // #elif branch, or null when it does not. At the alternative branch the scope is rolled
        // back, so types entered in the first branch do not stay entered while the second branch
        // is scanned.
        Stack<ConversionScope> conditionalStack = new Stack<ConversionScope>();
        // Set by the interface header and recomputed whenever a type body closes. Members met
        // while it is true go through the interface-specific categorization below.
        bool inInterface = false;
        string interfaceName = "";
        string interfaceFullName = "";

        // Only the Types pass registers file-to-type entries in this method, so each pass starts
        // with an empty registry and only a Types pass refills it.
        TypeRegistry.Clear();

        try
        {
            // Lines are prepared before the scan starts. The list and the current index are also
            // handed to helpers below, such as `JoinContinuedLines`, `SkipBlock` and
            // `FindAccessors`, so they can read past the current line.
            LinePreparer.Prepare(lines);
            for (int index = 0; index < lines.Count; index++)
            {
                // Checked once per line; the return still runs the finally block.
                if (AppCore.CancelRequested)
                    return;
                string line = lines[index];
                // Each line is processed in its own try. The empty catch at the end of the loop
                // body discards any exception, and the scan moves on with whatever scope and flag
                // changes were made before the throw.
                try
                {
                    // A line whose whole text is the marker "ignore" is skipped before any state
                    // is touched.
                    if (line == "ignore")
                        continue;
                    // Keeps the untrimmed line for the helpers called below; the finally block
                    // clears it to an empty string.
                    ConversionState.OriginalLine = line;
                    if (timingEnabled)
                    {
                        GlobalContext.TraceLine(line, "AcquireSourceInfoPass(" + pass.ToString() + ")", fileName, false);
                    }
                    // Strips any trailing mix of ';' and ' ', so "int x = 1; ;" becomes "int x =
                    // 1".
                    line = line.TrimEnd(';', ' ');
                    // Blank lines and lines starting with the doc-comment prefix are dropped
                    // before the conversion notes are cleared.
                    if (String.IsNullOrWhiteSpace(line) || CodeText.StartsWithAtIndex(line, 0, Comments.DocCommentPrefix, true, true))
                        continue;

                    ConversionNotes.Clear();
                    string comment;
                    // The trailing comment is moved into `comment`, so categorization sees only
                    // code. The comment is passed on to `JoinContinuedLines` later.
                    Comments.SplitTrailingComment(ref line, out comment);
                    ConversionState.CurrentLine = line;

                    // `trimmed` is taken here, before normalization and alias substitution. The
                    // InitializeComponent check further down reads this earlier text.
                    string trimmed = line.Trim();

                    if (InstantVBGlobals.IsVisualBasic)
                    {
                        // Lines made only of closing parentheses, such as a lone ")", are
                        // leftovers of a multi-line expression and carry no declaration.
                        if (trimmed.Trim(')').Length == 0)
                            continue;
                    }
                    else
                    {
                        // For the other languages, ';' is also allowed, so ");" is skipped as
                        // well.
                        if (trimmed.Trim(')', ';').Length == 0)
                            continue;
                    }

                    // Attributes at the start of a line are removed. If nothing remains the line
                    // is skipped; otherwise the rest, as in "[Obsolete] public void F()", goes on
                    // through the normal path.
                    if (trimmed.StartsWith('['))
                    {
                        LinePreprocessor.RemoveAttributes(ref line);
                        trimmed = line.Trim();
                        if (trimmed.Length == 0)
                            continue;
                    }
                    else if (trimmed.StartsWith('#'))
                    {
                        // Every line starting with '#' ends with continue, and only #if, #else or
                        // #elif, and #endif change the stack; other directives are ignored. Visual
                        // Basic is matched in its mixed-case spelling and the other languages in
                        // lower case.
                        if (InstantVBGlobals.IsVisualBasic && StringUtils.StartsWithOrdinal(trimmed, "#If") || !InstantVBGlobals.IsVisualBasic && StringUtils.StartsWithOrdinal(trimmed, "#if"))
                        {
                            // Looks ahead from the next line. A snapshot is taken only when an
                            // alternative branch exists, because only then is a restore needed.
                            if (CodeHelper.HasAlternativeBranch(lines, index + 1))
                                conditionalStack.Push(ConversionScope.Instance.Snapshot);
                            else
                                conditionalStack.Push(null);
                        }
                        else if (InstantVBGlobals.IsVisualBasic && StringUtils.StartsWithOrdinal(trimmed, "#Else") || !InstantVBGlobals.IsVisualBasic && (StringUtils.StartsWithOrdinal(trimmed, "#else") || StringUtils.StartsWithOrdinal(trimmed, "#elif")))
                        {
                            // A null entry means the #if had no alternative branch, so there is
                            // nothing to restore. The stack itself is passed, so the scope returns
                            // to the snapshot taken at the matching #if.
                            if (conditionalStack.Count > 0 && conditionalStack.Peek() != null)
                            {
                                ConversionScope.RestoreFrom(conditionalStack);
                            }
                        }
                        else if (InstantVBGlobals.IsVisualBasic && StringUtils.StartsWithOrdinal(trimmed, "#End If") || !InstantVBGlobals.IsVisualBasic && StringUtils.StartsWithOrdinal(trimmed, "#endif"))
                        {
                            // `Stack.Pop` throws on an empty stack, so a stray #endif with no open
                            // #if is ignored.
                            if (conditionalStack.Count > 0)
                            {
                                conditionalStack.Pop();
                            }
                        }
                        continue;
                    }

                    // A lone "{" opens both brace counters. The method depth grows only inside a
                    // body, so the '{' after a method header takes it from 0 to 1.
                    if (trimmed == "{")
                    {
                        typeBraces.Open();
                        if (inMethodBody)
                            methodBraceDepth += 1;
                        namespaceBraces.Open();
                        continue;
                    }
                    else if (trimmed.StartsWith('}'))
                    {
                        // Enum bodies are consumed line by line until the first line starting with
                        // '}', which ends enum mode.
                        if (inEnum)
                        {
                            inEnum = false;
                            enumName = "";
                        }

                        typeBraces.Close();
                        // A depth of 0 means the current type's body has closed. The scope leaves
                        // the type, and the interface flags are recomputed from the type that is
                        // now current. This way, members after a nested type inside an interface
                        // are still handled as interface members.
                        if (typeBraces.Depth == 0)
                        {
                            typeBraces.Reset();
                            ConversionScope.Instance.ExitType();
                            if (ConversionScope.Instance.CurrentTypeCategory == TypeKind.InterfaceType)
                            {
                                inInterface = true;
                                interfaceName = ConversionScope.Instance.GetCurrentTypeShortName();
                                interfaceFullName = ConversionScope.Instance.CurrentTypeName;
                            }
                            else
                            {
                                inInterface = false;
                                interfaceName = "";
                                interfaceFullName = "";
                            }
                        }
                        // Back at depth 0 the method body has ended, which also stops
                        // InitializeComponent tracking for the Members pass.
                        if (inMethodBody)
                        {
                            methodBraceDepth -= 1;
                            if (methodBraceDepth == 0)
                            {
                                inMethodBody = false;
                                inInitializeComponent = false;
                            }
                        }

                        // Namespace braces are tracked only while a namespace is open. When the
                        // namespace counter returns to 0, the scope leaves that namespace.
                        if (ConversionScope.Instance.NamespaceDepth > 0)
                        {
                            namespaceBraces.Close();
                            if (namespaceBraces.Depth == 0)
                            {
                                ConversionScope.Instance.ExitNamespace();
                                namespaceBraces.Reset();
                            }
                        }
                        continue;
                    }

                    // Normalization and alias substitution happen before categorization, type
                    // aliases before namespace aliases. Continued lines are then merged into
                    // `line`, with `comment` updated by reference.
                    LinePreprocessor.NormalizeLine(ref line);
                    LinePreprocessor.ApplyAliases(ref line, typeAliases);
                    if (InstantVBGlobals.IsVisualBasic || InstantVBGlobals.IsJava || InstantVBGlobals.IsCpp)
                        LinePreprocessor.ApplyAliases(ref line, namespaceAliases);
                    LinePreprocessor.JoinContinuedLines(ref line, lines, index, ref comment);

                    // Inside an enum body no line reaches categorization in any pass. Only the
                    // Members pass records enum members, and the continue at the end of this block
                    // skips the rest.
                    if (inEnum)
                    {
                        if (pass == SourceInfoPassKind.Members && enumName.Length > 0 && !String.IsNullOrWhiteSpace(line) && line.Trim() != "{")
                        {
                            bool hadAttributes;
                            LinePreprocessor.StripEnumAttributes(ref line, out hadAttributes);
                            // Splits only at top-level commas after dropping trailing commas. For
                            // example, "A = 1, B = F(2, 3), C," gives "A = 1", "B = F(2, 3)" and
                            // "C".
                            List<string> enumMembers = CodeText.SplitAtTopLevel(line.TrimEnd(',', ' '), ',', false);
                            for (int memberIndex = 0; memberIndex < enumMembers.Count; memberIndex++)
                            {
                                string member = enumMembers[memberIndex].Trim();
                                if (member.Length > 0)
                                {
                                    string qualifiedEnumName, enumMemberName;
                                    // `ConvertAttributes` receives the member by reference before
                                    // its name is read. Its out values are not used here.
                                    if (member.StartsWith('['))
                                    {
                                        string attributeName, attributeTarget;
                                        bool attributeFlag;
                                        string attributeArguments;
                                        AttributeConverter.ConvertAttributes(ref member, out attributeName, out attributeTarget, out attributeFlag, out attributeArguments);
                                    }

                                    // Enum members are keyed by the enum's qualified name. For
                                    // example, enum "Color" inside type "Outer" gives
                                    // "Outer.Color"; at top level it stays "Color".
                                    if (ConversionScope.Instance.CurrentTypeName.Length > 0)
                                        qualifiedEnumName = ConversionScope.Instance.CurrentTypeName + "." + enumName;else qualifiedEnumName = enumName;
                                    if (InstantVBGlobals.IsJava)
                                    {
                                        string memberValue;
                                        // The member name is the text before the first '=', so
                                        // "Red = 1" yields "Red" and a plain "Green" is used as
                                        // is.
                                        int equalsIndex = member.IndexOf('=');
                                        if (equalsIndex > -1)
                                        {
                                            enumMemberName = member.Substring(0, equalsIndex).Trim();
                                            memberValue = member.Substring(equalsIndex + 1).Trim();
                                            if (memberValue.Length > 0)
                                            {
                                                memberValue = CodeHelper.NormalizeExpression(memberValue);
                                            }
                                        }
                                        else
                                        {
                                            enumMemberName = member;
                                            memberValue = null;
                                        }
                                        SymbolTable.Instance.AddEnumMember(enumMemberName, enumName, qualifiedEnumName);
                                    }
                                    else
                                    {
                                        // Same name extraction as the Java branch, without
                                        // computing the value.
                                        int equalsIndex = member.IndexOf('=');
                                        if (equalsIndex > -1)
                                            enumMemberName = member.Substring(0, equalsIndex).Trim();else enumMemberName = member;
                                        SymbolTable.Instance.AddEnumMember(enumMemberName, enumName, qualifiedEnumName);
                                    }
                                }
                            }
                        }
                        continue;
                    }

                    // The result of `IsFollowedByBlock` for this line. It is passed to
                    // categorization and selects between `SkipBlock` and `StripBlock` for members
                    // that are skipped below.
                    bool isSingleLine = BlockLines.IsFollowedByBlock(line, lines, index);

                    StatementType interfaceCategory = StatementType.None;
                    // Interface members are categorized with the interface flag set. In the Types
                    // pass, events and method or property headers are recorded here and the line
                    // ends with continue. In other passes the interface category carries over into
                    // the general selection below.
                    if (inInterface)
                    {
                        bool categorizeFlag;
                        interfaceCategory = DeclarationParser.Categorize(line, isSingleLine, "", true, out categorizeFlag);
                        if (interfaceCategory == StatementType.EventDeclaration)
                        {
                            if (pass == SourceInfoPassKind.Types)
                            {
                                // The arity passed is the count of the scope's current type
                                // parameters, or 0 when there are none.
                                SymbolTable.Instance.AddInterfaceEvent(line, interfaceFullName, ConversionScope.Instance.TypeParameters == null ? 0 : ConversionScope.Instance.TypeParameters.Count);
                                continue;
                            }
                        }
                        else if (interfaceCategory == StatementType.StandardMethodHeader || interfaceCategory == StatementType.PropertyMethodHeader && !DeclarationParser.IsReadonlyMember(line))
                        {
                            if (!DeclarationParser.IsBodiless(line))
                            {
                                BlockLines.SkipMemberBody(lines, index);
                            }
                        }

                        // A line the categorizer could not place is treated as a property if it
                        // ends with '}', as in "int Count { get; }", and otherwise as a method.
                        if (interfaceCategory == StatementType.None)
                        {
                            if (line.EndsWith('}'))
                                interfaceCategory = StatementType.PropertyMethodHeader;else interfaceCategory = StatementType.StandardMethodHeader;
                        }

                        if (interfaceCategory == StatementType.PropertyMethodHeader || interfaceCategory == StatementType.StandardMethodHeader)
                        {
                            if (pass == SourceInfoPassKind.Types)
                            {
                                if (!DeclarationParser.IsLocalFunction(line) && !DeclarationParser.IsUnsupportedMember(line))
                                {
                                    // `BeginMember` and `EndMember` bracket the call, so the
                                    // member's type parameters are in scope while it is recorded.
                                    // The list is read after `BeginMember`, and a null list
                                    // becomes an empty array.
                                    ConversionScope.Instance.BeginMember(line);
                                    IReadOnlyList<string> memberTypeParameters = ConversionScope.Instance.TypeParameters;
                                    if (memberTypeParameters == null)
                                        memberTypeParameters = Array.Empty<string>();
                                    SymbolTable.Instance.AddInterfaceMember(
                                                    line, lines, index,
                                                    interfaceFullName, interfaceCategory == StatementType.PropertyMethodHeader, memberTypeParameters);
                                    ConversionScope.Instance.EndMember();
                                }
                                continue;
                            }
                        }
                    }

                    bool isReadonlyProperty = false;
                    StatementType category;
                    // Inside a method body every line is method logic, whatever it looks like.
                    // Interface categories are reused so the interface is not categorized twice.
                    if (inMethodBody)
                    {
                        category = StatementType.MethodLogic;
                    }
                    else if (interfaceCategory == StatementType.StandardMethodHeader)
                    {
                        category = StatementType.StandardMethodHeader;
                    }
                    else if (interfaceCategory == StatementType.PropertyMethodHeader)
                    {
                        category = StatementType.PropertyMethodHeader;
                    }
                    else if (interfaceCategory == StatementType.EventDeclaration)
                    {
                        category = StatementType.EventDeclaration;
                    }
                    else if (isSingleLine && StringUtils.Contains(line, "=>"))
                    {
                        if (DeclarationParser.IsEventMember(line))
                            category = StatementType.EventDeclaration;
                        else
                            category = StatementType.FieldDeclaration;
                        inMethodBody = true;
                        methodBraceDepth = 0;
                    }
                    else
                    {
                        bool categorizeFlag;
                        category = DeclarationParser.Categorize(line, isSingleLine, ConversionScope.Instance.GetCurrentTypeShortName(), false, out categorizeFlag);

                        // Partial constructor definitions are dropped with no further handling in
                        // any pass.
                        if (category == StatementType.PartialConstructorDefinition)
                            continue;

                        // Detects a readonly property with a body outside an interface. The word
                        // "readonly " is removed outside literals, so later helpers see an
                        // ordinary property header.
                        isReadonlyProperty = category == StatementType.PropertyMethodHeader && !DeclarationParser.IsBodiless(line) && !inInterface && DeclarationParser.IsReadonlyMember(line);
                        if (isReadonlyProperty)
                        {
                            line = CodeText.ReplaceWordOutsideLiterals(line, "readonly ", "", false, true);
                        }
                    }

                    switch (category)
                    {
                        // Extension blocks are skipped as a whole block.
                        case StatementType.ExtensionBlock:
                            BlockLines.SkipBlock(ref line, lines, index);
                            break;
                        case StatementType.DelegateDeclaration:
                            {
                                // Delegates are recorded only in the Types pass, bracketed by
                                // `BeginMember` and `EndMember` so the delegate's own type
                                // parameters are in scope.
                                string delegateName = DeclarationParser.GetDelegateName(line);
                                if (delegateName.Length > 0)
                                {
                                    if (pass == SourceInfoPassKind.Types)
                                    {
                                        ConversionScope.Instance.BeginMember(line);
                                        SymbolTable.Instance.AddDelegate(line, delegateName);
                                        ConversionScope.Instance.EndMember();
                                    }
                                }
                            }
                            break;
                        case StatementType.ConstructorMethodHeader:
                            // Every pass enters the constructor body, so its lines become method
                            // logic. The Members pass records only constructors without the static
                            // keyword.
                            inMethodBody = true;
                            methodBraceDepth = 0;
                            if (pass == SourceInfoPassKind.Members)
                            {
                                if (CodeText.IndexOfWordOutsideLiterals(line, CSharpKeywords.Static, 0, true) <= -1)
                                {
                                    SymbolTable.Instance.AddConstructor(line);
                                }
                            }
                            break;
                        case StatementType.OperatorMethodHeader:
                            // Unsupported operators and local functions are skipped as a block.
                            // Otherwise the operator body is entered and the operator is recorded
                            // if not already known.
                            if (DeclarationParser.IsUnsupportedMember(line) || DeclarationParser.IsLocalFunction(line))
                                BlockLines.SkipBlock(ref line, lines, index);
                            else
                            {
                                inMethodBody = true;
                                methodBraceDepth = 0;
                                if (!DeclarationParser.IsKnownOperator(line))
                                    DeclarationParser.RecordOperator(line);

                                if (pass == SourceInfoPassKind.Members)
                                {
                                    ClassScope operatorOwner = SymbolTable.Instance.CurrentType;
                                    // A header containing "operator ==" marks the current type as
                                    // having its own equality operator, which happens only in the
                                    // Members pass and only when a current type exists.
                                    if (operatorOwner != null && CodeText.IndexOfWordOutsideLiterals(line, CSharpKeywords.Operator + " ==", 0, true) > -1)
                                    {
                                        operatorOwner.MarkEqualityOperator();
                                    }
                                }
                            }
                            break;
                        case StatementType.StandardMethodHeader:
                        case StatementType.PropertyMethodHeader:
                        case StatementType.APIDeclaration:
                            {
                                // Properties are recorded as fields through `RecordProperty`
                                // before any other handling of the header.
                                if (category == StatementType.PropertyMethodHeader && pass == SourceInfoPassKind.Members)
                                {
                                    RecordProperty(line, lines, index);
                                }

                                if (category == StatementType.StandardMethodHeader)
                                {
                                    // `BeginMember` must be paired with `EndMember`. The two early
                                    // exits here call it themselves, and the normal path calls it
                                    // at the end of this case. Partial method definitions stop
                                    // here, and a header starting with '~' enters the body without
                                    // further recording.
                                    ConversionScope.Instance.BeginMember(line);
                                    if (DeclarationParser.IsPartialDefinition(line, isSingleLine))
                                        { ConversionScope.Instance.EndMember(); break; }
                                    if (CodeText.StartsWithAtIndex(line, 0, '~', true))
                                    {
                                        inMethodBody = true;
                                        ConversionScope.Instance.EndMember(); break;
                                    }
                                }
                                else if (category == StatementType.APIDeclaration)
                                {
                                    // For API declarations the extern keyword is removed outside
                                    // literals before the member is processed.
                                    line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Extern + " ", "", false, true);
                                }

                                if (DeclarationParser.IsUnsupportedMember(line) || DeclarationParser.IsLocalFunction(line))
                                {
                                    // When a block follows, the unsupported member and its block
                                    // are skipped; otherwise only the line's block text is
                                    // stripped.
                                    if (isSingleLine)
                                        BlockLines.SkipBlock(ref line, lines, index);
                                    else
                                        line = Comments.StripBlock(line);
                                }
                                else
                                {
                                    // Only members with a body enter method-body mode. Interface
                                    // members, readonly properties and API declarations are
                                    // excluded, so their lines are not treated as method logic.
                                    bool isBodiless = DeclarationParser.IsBodiless(line);
                                    if (!isBodiless && !inInterface && !isReadonlyProperty && category != StatementType.APIDeclaration)
                                    {
                                        inMethodBody = true;
                                        methodBraceDepth = 0;
                                    }

                                    if (pass == SourceInfoPassKind.Types)
                                    {
                                        string memberName = DeclarationParser.GetMemberName(line);
                                        if (category == StatementType.PropertyMethodHeader)
                                        {
                                            // Indexers are recorded only for interface members or
                                            // for properties without a qualified name. The header
                                            // must end its parameter list with a ']' that has a
                                            // matching opening bracket.
                                            if (inInterface || !DeclarationParser.HasQualifiedName(line))
                                            {
                                                if (DeclarationParser.IsIndexer(line))
                                                {
                                                    int closingBracket = line.LastIndexOf(']');
                                                    if (closingBracket > -1 && Brackets.FindOpeningBracket(line, closingBracket) > -1)
                                                    {
                                                        // For the Java and C++ targets, an indexer named by
                                                        // the keyword "this" is recorded under the name
                                                        // "Item".
                                                        if (InstantVBGlobals.IsJava || InstantVBGlobals.IsCpp)
                                                        {
                                                            if (memberName == CSharpKeywords.This)
                                                                memberName = "Item";
                                                        }
                                                        int minParameters, maxParameters;
                                                        DeclarationParser.CountParameters(line, true, out minParameters, out maxParameters);
                                                        string indexerType = DeclarationParser.GetReturnType(line);
                                                        SymbolTable.Instance.AddIndexer(minParameters, maxParameters, memberName, indexerType, false);
                                                    }
                                                }
                                            }
                                        }

                                        // In the Types pass only static members are added to the
                                        // current type. A return type ending in ']' marks an array
                                        // result, and a non-empty return type marks a method that
                                        // returns a value.
                                        if (CodeText.IndexOfWordOutsideLiterals(line, CSharpKeywords.Static, 0, true) > -1)
                                        {
                                            ClassScope memberOwner = SymbolTable.Instance.CurrentType;
                                            if (memberOwner != null)
                                            {
                                                int minParameters, maxParameters;
                                                DeclarationParser.CountParameters(line, false, out minParameters, out maxParameters);
                                                string returnType = DeclarationParser.GetReturnType(line);
                                                if (category == StatementType.PropertyMethodHeader)
                                                {
                                                    memberOwner.AddProperty(memberName, returnType.EndsWith(']'), MemberOrigin.UserCode, DeclarationParser.HasQualifiedName(line));
                                                }
                                                else
                                                {
                                                    memberOwner.AddMethod(memberName, returnType.Length > 0, minParameters, maxParameters, returnType.EndsWith(']'), MemberOrigin.UserCode, DeclarationParser.HasQualifiedName(line), ConversionScope.Instance.MethodTypeParameters);
                                                }
                                            }
                                        }
                                    }
                                    else if (pass == SourceInfoPassKind.Members)
                                    {
                                        // The Members pass hands all remaining detail to
                                        // `ProcessMember`. A non-interface method with a body
                                        // whose original text contains "void
                                        // InitializeComponent()" turns on handler tracking until
                                        // its body closes.
                                        SymbolTable.Instance.ProcessMember(line, category, lines, index, interfaceName, inInterface, isBodiless, isReadonlyProperty, ConversionScope.Instance.MethodTypeParameters);
                                        if (!isBodiless && !inInterface && category == StatementType.StandardMethodHeader && StringUtils.Contains(trimmed, "void InitializeComponent()"))
                                        {
                                            inInitializeComponent = true;
                                        }
                                    }

                                    if (category == StatementType.StandardMethodHeader)
                                    {
                                        ConversionScope.Instance.EndMember();
                                    }
                                }
                            }
                            break;
                        case StatementType.ClassHeader:
                            {
                                // The class is entered in every pass, so `typeBraces` and the
                                // scope follow the class body even when the pass records nothing
                                // for it.
                                string className = DeclarationParser.GetClassName(line);
                                List<string> typeParameters;
                                Dictionary<string, List<string>> constraints;
                                DeclarationParser.GetTypeParameters(line, out typeParameters, out constraints);
                                string baseName;
                                List<BaseTypeReference> baseTypes;
                                string baseTypeArguments;
                                List<string> baseTypeArgumentList, interfaceNames;
                                if (pass == SourceInfoPassKind.Types)
                                {
                                    // In the Types pass the class name is added as a nested name
                                    // to whatever type was current before this class is entered.
                                    ClassScope outerType = SymbolTable.Instance.CurrentType;
                                    if (outerType != null)
                                        outerType.AddNestedTypeName(className);
                                }
                                typeBraces.Begin();
                                DeclarationParser.ParseInheritance(line, TypeKind.ClassType, out baseName, out baseTypes, out baseTypeArguments, out baseTypeArgumentList, out interfaceNames);
                                ConversionScope.Instance.EnterType(className, typeParameters, constraints, TypeKind.ClassType, interfaceNames);
                                ConversionScope.Instance.SetBaseType(baseName, baseTypeArguments);
                                // With an empty class name the type is still entered, but no bases
                                // or members are recorded.
                                if (className.Length > 0)
                                {
                                    if (interfaceNames != null)
                                        ConversionScope.Instance.AddBaseTypes(interfaceNames);

                                    if (baseName.Length > 0)
                                    {
                                        // The base arity is counted from the base type-argument
                                        // text and stored with the base name on the scope before
                                        // any pass-specific work.
                                        int baseArity = GenericsHelper.CountTypeArguments(baseTypeArguments);
                                        ConversionScope.Instance.SetBaseTypeArity(baseName, baseArity);
                                        string qualifiedBaseName = CodeHelper.QualifyTypeName(baseName);
                                        // The base-type work depends on the pass.
                                        // UserBaseClassMembers loads members for the current type,
                                        // Types records the inheritance link, and BaseClasses
                                        // loads the base class. Exceptions from the first two are
                                        // discarded.
                                        if (pass == SourceInfoPassKind.UserBaseClassMembers)
                                        {
                                            try
                                            {
                                                BaseTypeLoader.LoadMembers(SymbolTable.Instance.CurrentType);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        else if (pass == SourceInfoPassKind.Types)
                                        {
                                            try
                                            {
                                                InheritanceMap.Instance.Add(baseName, qualifiedBaseName, className, baseArity);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        else if (pass == SourceInfoPassKind.BaseClasses && baseName.Length > 0)
                                        {
                                            ClassScope derivedType = SymbolTable.Instance.CurrentType;
                                            // The base is loaded only while the current type's
                                            // state is Unresolved and is then marked loaded, so a
                                            // class header met again, for example a second partial
                                            // part, does not load it twice.
                                            if (derivedType != null && derivedType.BaseState == BaseTypeState.Unresolved)
                                            {
                                                BaseTypeLoader.LoadBaseClass(baseName, baseTypeArguments, baseArity);
                                                derivedType.MarkBaseLoaded();
                                            }
                                        }
                                    }

                                    // Read after `EnterType`, so it includes the enclosing types
                                    // and namespace as the scope builds them.
                                    string fullClassName = ConversionScope.Instance.CurrentTypeName;
                                    if (pass == SourceInfoPassKind.Types)
                                    {
                                        ClassScope classType = SymbolTable.Instance.CurrentType;
                                        bool isPartial = CodeText.IndexOfWordOutsideLiterals(line, "partial ", 0, true) > -1;
                                        bool isStatic = CodeText.IndexOfWordOutsideLiterals(line, CSharpKeywords.Static + " ", 0, true) > -1;
                                        string access = DeclarationParser.GetAccessModifier(line);
                                        bool hasPartner;
                                        string partnerBase = "";
                                        string partnerAccess;
                                        // When a partial-type map is loaded and lists a partner,
                                        // the class counts as partial, takes the partner's access
                                        // if it has none of its own, and takes the partner's base
                                        // below.
                                        if (PartialTypeMap.Instance.IsLoaded && PartialTypeMap.Instance.TryGetPartner(fullClassName, out partnerAccess, out partnerBase))
                                        {
                                            isPartial = true;
                                            if (access.Length == 0 && partnerAccess.Length > 0)
                                                access = partnerAccess;
                                            hasPartner = true;
                                        }
                                        else
                                            hasPartner = false;

                                        // A new `ClassScope` is created only when the symbol table
                                        // reports no current type; otherwise only the existing
                                        // entry's access is updated.
                                        if (classType == null)
                                        {
                                            classType = new ClassScope(className, fullClassName, TypeKind.ClassType, isPartial, access, isStatic, DeclarationParser.GetTypeParameterNames(line));
                                            SymbolTable.Instance.AddType(className, classType);
                                        }
                                        else
                                            classType.UpdateAccess(access);

                                        if (hasPartner && partnerBase.Length > 0)
                                        {
                                            // The partner base is set as both name and
                                            // arity-qualified name with empty arguments, and
                                            // linked in the inheritance map with arity 0.
                                            classType.SetBaseType(partnerBase, partnerBase, "");
                                            string qualifiedPartnerBase = CodeHelper.QualifyTypeName(partnerBase);
                                            InheritanceMap.Instance.Add(partnerBase, qualifiedPartnerBase, className, 0);
                                        }
                                        TypeRegistry.Register(ConversionScope.Instance.SourceFileName, className);
                                    }
                                    else if (pass == SourceInfoPassKind.BaseClasses)
                                    {
                                        ClassScope classType = SymbolTable.Instance.CurrentType;
                                        if (classType != null)
                                        {
                                            if (baseTypes != null)
                                            {
                                                // Every parsed base reference is attached to the
                                                // current type. A class base is also stored together
                                                // with its arity-qualified name, using the argument
                                                // count, or 0 when there is no argument list.
                                                foreach (BaseTypeReference baseType in baseTypes)
                                                    classType.AddInheritedType(baseType);
                                            }
                                            if (baseName.Length > 0)
                                            {
                                                string baseNameWithArity;
                                                if (baseTypeArgumentList != null)
                                                    baseNameWithArity = TypeAnalysis.WithArity(baseName, baseTypeArgumentList.Count);
                                                else
                                                    baseNameWithArity = TypeAnalysis.WithArity(baseName, 0);
                                                classType.SetBaseType(baseName, baseNameWithArity, baseTypeArguments);
                                            }
                                        }
                                    }
                                    else if (pass == SourceInfoPassKind.Members && !(CodeText.IndexOfWordOutsideLiterals(line, CSharpKeywords.Static, 0, true) > -1))
                                    {
                                        SymbolTable.Instance.AddField(VBKeywords.Me, true, className, className, false, false, "", "", false, false);
                                        if (baseName.Length > 0)
                                            SymbolTable.Instance.AddField(VBKeywords.MyBase, true, className, baseName, false, false, "", "", false, false);
                                    }
                                }
                            }
                            break;
                        case StatementType.StructureHeader:
                            {
                                string structName = DeclarationParser.GetStructName(line);
                                // Unlike classes, a struct with an empty name is not entered at
                                // all, so its braces are counted only against the enclosing type.
                                if (structName.Length > 0)
                                {
                                    List<string> typeParameters;
                                    Dictionary<string, List<string>> constraints;
                                    DeclarationParser.GetTypeParameters(line, out typeParameters, out constraints);
                                    string baseName;
                                    List<BaseTypeReference> baseTypes;
                                    string baseTypeArguments;
                                    List<string> baseTypeArgumentList, interfaceNames;
                                    if (pass == SourceInfoPassKind.Types)
                                    {
                                        string scopeName = ConversionScope.Instance.CurrentTypeName;
                                        // For example, struct "Point" inside "Outer" gives
                                        // "Outer.Point"; arity is the number of type parameters, 0
                                        // when none.
                                        string fullStructName = (scopeName.Length > 0 ? scopeName + "." : "") + structName;
                                        int arity;
                                        if (typeParameters == null)
                                            arity = 0;
                                        else
                                            arity = typeParameters.Count;
                                        // An existing struct of the same full name and arity is
                                        // reused and only its access updated, so a second
                                        // declaration of it adds no duplicate entry.
                                        ClassScope structType = SymbolTable.Instance.FindType(fullStructName, arity);
                                        if (structType == null)
                                        {
                                            bool isPartial = CodeText.IndexOfWordOutsideLiterals(line, "partial ", 0, true) > -1;
                                            bool isStatic = CodeText.IndexOfWordOutsideLiterals(line, CSharpKeywords.Static + " ", 0, true) > -1;
                                            structType = new ClassScope(structName, fullStructName, TypeKind.DotNetStructType, isPartial, DeclarationParser.GetAccessModifier(line), isStatic, DeclarationParser.GetTypeParameterNames(line));
                                            SymbolTable.Instance.AddType(structName, structType);
                                        }
                                        else
                                            structType.UpdateAccess(DeclarationParser.GetAccessModifier(line));
                                        TypeRegistry.Register(ConversionScope.Instance.SourceFileName, structName);
                                        if (structType != null)
                                            SymbolTable.Instance.CurrentType?.AddNestedTypeName(structName);
                                    }
                                    typeBraces.Begin();
                                    DeclarationParser.ParseInheritance(line, TypeKind.DotNetStructType, out baseName, out baseTypes, out baseTypeArguments, out baseTypeArgumentList, out interfaceNames);
                                    ConversionScope.Instance.EnterType(structName, typeParameters, constraints, TypeKind.DotNetStructType, interfaceNames);
                                    if (interfaceNames != null)
                                        ConversionScope.Instance.AddBaseTypes(interfaceNames);
                                    if (pass == SourceInfoPassKind.Members)
                                    {
                                        // Structs get only the `VBKeywords.Me` field, with the
                                        // second argument false where classes pass true.
                                        SymbolTable.Instance.AddField(VBKeywords.Me, false, structName, structName, false, false, "", "", false, false);
                                    }
                                    else if (pass == SourceInfoPassKind.BaseClasses)
                                    {
                                        ClassScope structType = SymbolTable.Instance.CurrentType;
                                        if (structType != null && baseTypes != null)
                                        {
                                            foreach (BaseTypeReference baseType in baseTypes)
                                                structType.AddInheritedType(baseType);
                                        }
                                    }
                                }
                            }
                            break;
                        case StatementType.InterfaceHeader:
                            {
                                // Interface mode and type brace counting start even when the name
                                // is empty; the closing '}' of the body recomputes the flags.
                                inInterface = true;
                                typeBraces.Begin();
                                interfaceName = DeclarationParser.GetInterfaceName(line);
                                if (interfaceName.Length > 0)
                                {
                                    string scopeName = ConversionScope.Instance.CurrentTypeName;
                                    // For example, interface "IShape" nested in "Geometry" gives
                                    // "Geometry.IShape".
                                    interfaceFullName = (scopeName.Length > 0 ? scopeName + "." : "") + interfaceName;
                                    List<string> typeParameters;
                                    Dictionary<string, List<string>> constraints;
                                    DeclarationParser.GetTypeParameters(line, out typeParameters, out constraints);
                                    string baseName;
                                    List<BaseTypeReference> baseInterfaces;
                                    string baseTypeArguments;
                                    List<string> baseTypeArgumentList, interfaceNames;
                                    if (pass == SourceInfoPassKind.Types)
                                    {
                                        int arity;
                                        if (typeParameters == null)
                                            arity = 0;
                                        else
                                            arity = typeParameters.Count;
                                        SymbolTable.Instance.AddInterface(line, interfaceName, interfaceFullName, arity, typeParameters);
                                        ClassScope interfaceType = SymbolTable.Instance.CurrentType;
                                        if (interfaceType != null)
                                            interfaceType.AddNestedTypeName(interfaceName);
                                    }
                                    DeclarationParser.ParseInheritance(line, TypeKind.InterfaceType, out baseName, out baseInterfaces, out baseTypeArguments, out baseTypeArgumentList, out interfaceNames);
                                    ConversionScope.Instance.EnterType(interfaceName, typeParameters, constraints, TypeKind.InterfaceType, interfaceNames);
                                    // Base interfaces follow the same split by pass as class
                                    // bases: loaded, mapped, or attached as a new
                                    // `BaseTypeReference` copied from the parsed one.
                                    if (pass == SourceInfoPassKind.UserBaseClassMembers || pass == SourceInfoPassKind.Types || pass == SourceInfoPassKind.BaseClasses)
                                    {
                                        if (baseInterfaces != null)
                                        {
                                            foreach (BaseTypeReference baseInterface in baseInterfaces)
                                            {
                                                if (pass == SourceInfoPassKind.UserBaseClassMembers)
                                                {
                                                    try
                                                    {
                                                        BaseTypeLoader.LoadInterface(baseInterface.Name, baseInterface.FullName, baseInterface.TypeArguments);
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                                else if (pass == SourceInfoPassKind.Types)
                                                {
                                                    try
                                                    {
                                                        InheritanceMap.Instance.Add(baseInterface.Name, baseInterface.FullName, interfaceName, baseInterface.Arity);
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                                else if (pass == SourceInfoPassKind.BaseClasses)
                                                {
                                                    BaseTypeReference inheritedInterface = new BaseTypeReference(baseInterface.FullName, baseInterface.Name, baseInterface.Arguments, baseInterface.TypeArguments);
                                                    ClassScope interfaceType = SymbolTable.Instance.CurrentType;
                                                    if (interfaceType != null)
                                                        interfaceType.AddInheritedType(inheritedInterface);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        case StatementType.RecordHeader:
                            // Records are skipped, either with their following block or by
                            // stripping the line's block text.
                            if (isSingleLine)
                                BlockLines.SkipBlock(ref line, lines, index);
                            else
                                line = Comments.StripBlock(line);
                            break;
                        case StatementType.EnumHeader:
                            {
                                // Enum mode starts in every pass so that the member lines are
                                // consumed. Only the Types pass creates the enum's `ClassScope`:
                                // not partial, not static, and with no type parameters.
                                inEnum = true;
                                enumName = DeclarationParser.GetEnumName(line);
                                if (enumName.Length > 0 && pass == SourceInfoPassKind.Types)
                                {
                                    string scopeName = ConversionScope.Instance.CurrentTypeName;
                                    string fullEnumName;
                                    if (scopeName.Length > 0)
                                        fullEnumName = scopeName + "." + enumName;
                                    else
                                        fullEnumName = enumName;
                                    ClassScope enumType = new ClassScope(enumName, fullEnumName, TypeKind.EnumType, false, DeclarationParser.GetAccessModifier(line), false, null);
                                    SymbolTable.Instance.AddType(enumName, enumType);
                                    SymbolTable.Instance.CurrentType?.AddNestedTypeName(enumName);
                                    TypeRegistry.Register(ConversionScope.Instance.SourceFileName, enumName);
                                }
                            }
                            break;
                        case StatementType.EventDeclaration:
                        case StatementType.CustomEventHeader:
                            {
                                // A custom event header opens a body like a method. A plain event
                                // that is a partial definition is dropped; otherwise its
                                // continuation lines are joined before the name is read.
                                if (category == StatementType.CustomEventHeader)
                                {
                                    inMethodBody = true;
                                    methodBraceDepth = 0;
                                }
                                else
                                {
                                    if (DeclarationParser.IsPartialDefinition(line, isSingleLine))
                                        break;
                                    LinePreprocessor.JoinEventLines(ref line, lines, index);
                                }

                                if (pass == SourceInfoPassKind.Members)
                                {
                                    string eventHandlerType, eventName;
                                    DeclarationParser.GetEventTypeAndName(line, out eventHandlerType, out eventName);
                                    // The event is recorded only when a handler type was found,
                                    // along with its access, static flag, qualified-name flag and
                                    // whether it is custom.
                                    if (eventHandlerType.Length > 0)
                                    {
                                        string access = DeclarationParser.GetAccessModifier(line);
                                        SymbolTable.Instance.AddEvent(line, eventName, eventHandlerType, access, CodeText.IndexOfWordOutsideLiterals(line, CSharpKeywords.Static, 0, true) > -1, DeclarationParser.HasQualifiedName(line), category == StatementType.CustomEventHeader);
                                    }
                                }
                            }
                            break;
                        case StatementType.FieldDeclaration:
                            // Fields are handled only in the Members pass, by normalizing the
                            // declaration and then passing it to the initializer processing.
                            if (pass == SourceInfoPassKind.Members)
                            {
                                FieldNormalizer.Normalize(ref line);
                                InitializerHelper.Process(ref line, true);
                            }
                            break;
                        case StatementType.UsingDirective:
                            {
                                bool isAlias;
                                string aliasName, aliasTarget;
                                // The alias dictionaries filled here are applied to every later
                                // line of this pass, at the alias substitution step above.
                                Adjustments.ConvertUsingDirective(ref line, namespaceAliases, typeAliases, out isAlias, out aliasName, out aliasTarget);
                            }
                            break;
                        case StatementType.NamespaceStatement:
                            {
                                // The namespace counter starts for the new namespace. It is closed
                                // when its braces balance, in the '}' branch above.
                                string namespaceName = DeclarationParser.GetNamespaceName(line);
                                ConversionScope.Instance.EnterNamespace(namespaceName);
                                namespaceBraces.Begin();
                            }
                            break;
                        case StatementType.MethodLogic:
                            // The only method logic used is an add-handler statement inside
                            // InitializeComponent, which is registered on the current type.
                            if (pass == SourceInfoPassKind.Members)
                            {
                                if (inInitializeComponent && EventHandlers.IsHandlerStatement(line, HandlerStatement.AddHandlerStatement, true, null))
                                {
                                    ClassScope handlerOwner = SymbolTable.Instance.CurrentType;
                                    if (handlerOwner != null)
                                    {
                                        handlerOwner.RegisterAddHandler(line);
                                    }
                                }
                            }
                            break;
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        finally
        {
            ConversionState.OriginalLine = "";
            if (timingEnabled)
            {
                // Elapsed milliseconds for the pass, recorded under the fixed tag "ASIP".
                GlobalContext.RecordTiming(fileName, Environment.TickCount - startTicks, "ASIP");
            }
        }
    }

    /// <summary>
    /// Returns false at the first line that shows declaration-level content and true at the first
    /// line that looks like a local declaration. When no line decides either way, including empty
    /// code, the result is true. Lines of one character or less, such as "{" or "}", are not
    /// examined.
    /// </summary>
    public static bool IsStatementsOnly(string code)
    {
        List<string> lines = CodeText.SplitLines(code);
        for (int index = 0; index < lines.Count; index++)
        {
            string line = lines[index].Trim();
            if (line.Length > 1)
            {
                // Only the symbol-defining directive (#Const or #define) marks the code as more
                // than statements; other directives are passed over.
                if (line[0] == '#')
                {
                    if (InstantVBGlobals.IsVisualBasic)
                    {
                        if (StringUtils.StartsWithOrdinal(line, "#Const"))
                            return false;
                    }
                    else if (StringUtils.StartsWithOrdinal(line, "#define"))
                        return false;
                }
                else if (line[0] == '[')
                {
                    return false;
                }
                else if (!StringUtils.StartsWithOrdinal(line, Comments.CSharpCommentToken))
                {
                    // Type declarations decide false, and local declarations or lines starting
                    // with "var " decide true. Any other line is categorized with its trailing
                    // comment removed.
                    if (DeclarationParser.IsTypeDeclaration(line))
                        return false;
                    else if (DeclarationParser.IsLocalDeclaration(line))
                        return true;
                    else if (StringUtils.StartsWithOrdinal(line, "var "))
                        return true;
                    else
                    {
                        string comment;
                        Comments.SplitTrailingComment(ref line, out comment);
                        StatementType category;
                        bool categorizeFlag;
                        category = DeclarationParser.Categorize(line, BlockLines.IsFollowedByBlock(line, lines, index), "", false, out categorizeFlag);
                        // A line categorized as a field still counts as a statement unless it is
                        // static, readonly without the exact "private readonly" form, or volatile.
                        // Any other recognized category decides false, and uncategorized lines are
                        // passed over.
                        if (category == StatementType.FieldDeclaration)
                        {
                            if (CodeText.IndexOfWordOutsideLiterals(line, CSharpKeywords.Static, 0, true) > -1)
                                return false;
                            else if (CodeText.IndexOfWordOutsideLiterals(line, CSharpKeywords.Readonly, 0, true) > -1 && CodeText.IndexOfWordOutsideLiterals(line, CSharpKeywords.Private + " " + CSharpKeywords.Readonly, 0, true) == -1)
                                return false;
                            else if (CodeText.IndexOfWordOutsideLiterals(line, "volatile", 0, true) > -1)
                                return false;
                        }
                        else if (category != StatementType.None)
                            return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Used only by the Members pass. A property is recorded as a field of the current type only
    /// when `FindAccessors` locates its accessors; otherwise nothing is recorded.
    /// </summary>
    private static void RecordProperty(string line, List<string> lines, int index)
    {
        int getterIndex;
        int setterIndex;
        int endIndex;

        if (DeclarationParser.FindAccessors(lines, index, out getterIndex, out setterIndex, out endIndex))
        {
            string propertyName = DeclarationParser.GetMemberName(line);

            string typeName, typeArguments, arraySuffix;
            // The declared type is split into base name, generic arguments and array suffix. The
            // name and arguments are converted to Visual Basic form before being stored; the
            // suffix is kept as written.
            CodeParser.SplitTypeName(DeclarationParser.GetReturnType(line), out typeName, out typeArguments, out arraySuffix);

            bool isStatic;
            if (CodeText.IndexOfWordOutsideLiterals(line, "static", 0, true) > -1)
                isStatic = true;
            else
                isStatic = false;

            string convertedTypeName = PostConversionAction.ConvertTypeNameToVB(typeName);
            string convertedTypeArguments = GenericsHelper.ConvertGenericArguments(typeArguments);

            // The property is stored under its member name with the current type's short name, the
            // converted type, the static flag found above, and the array suffix.
            SymbolTable.Instance.AddField(propertyName, true, ConversionScope.Instance.GetCurrentTypeShortName(), convertedTypeName, false, isStatic, convertedTypeArguments, arraySuffix, false, false);
        }
    }
}
