/*
 * Rewrites single lines of C# source text into Visual Basic text, one construct at a time: using
 * and preprocessor directives, doc comments, call arguments, event wiring, method-group
 * references, raw and escaped literals, char arithmetic, equality and logical operators. Each
 * public method edits the line passed by ref, and many also move a caller-held index so that the
 * caller's scan stays on the same token after text is inserted or removed. Several methods reach
 * into the shared lines list, either inserting new lines or overwriting consumed ones with the
 * text "ignore". Escape conversion writes TempBackslash and TempDoubleQuote into the line, and
 * only RestoreTempEscapes turns them into VB backslashes and doubled quotes. KeywordMap is one
 * table that drives keyword replacement in both directions.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Holds no per-call state; besides the lines and dictionaries passed in, its methods read the
/// SymbolTable, ConverterOptions and ValueTypeAnalysis singletons, and some add to the symbol table
/// or to ConversionNotes.
/// </summary>
internal static class Adjustments
{
    /// <summary>
    /// A non-empty qualifier switches InsertAddressOf into qualifier-matching mode, where the
    /// qualifier text itself is the value compared; with an empty qualifier, qualifierType is
    /// passed as the type to match and matchQualifier is false. For example, qualifier "worker"
    /// compares the text before the dot against "worker", while qualifier "" with qualifierType
    /// "Worker" compares against the type name "Worker".
    /// </summary>
    public static bool TryConvert(ref string line, ref int index, string methodName, SearchScope scope, string qualifier, string qualifierType) => InsertAddressOf(ref line, ref index, methodName, scope, qualifier.Length > 0, qualifier.Length > 0 ? qualifier : qualifierType);

    /// <summary>
    /// ConvertStringEscapes writes this for a \" escape inside a string, and RestoreTempEscapes
    /// turns it into "" (VB's doubled quote). Until then the literal holds no extra quote
    /// character, so the later scans for quotes and string boundaries on the same line still see
    /// the original literal boundaries.
    /// </summary>
    private const string TempDoubleQuote = "DorbevoTempDoubleQuote";
    /// <summary>
    /// Written for a \\ escape. Because this text holds no backslash, the backslash scan in
    /// ConvertStringEscapes, which resumes one character further on, cannot read the second
    /// backslash as the start of another escape. RestoreTempEscapes turns it back into one
    /// backslash.
    /// </summary>
    private const string TempBackslash = "DorbevoTempBackslash";

    /// <summary>
    /// Converts the argument list of one call and returns it as a new ", "-joined string; line and
    /// lines are changed only when an out-variable declaration has to be hoisted. Argument i is
    /// converted with the converter of parameters[i], or, past MinArgumentCount in a params call,
    /// with an element converter of the params parameter. declarationAdded reports that a preceding
    /// declaration line was inserted, and argumentsChanged reports any edit to an argument. When
    /// named arguments are used, argumentMapping reorders the converted pieces into name:=value
    /// form at the end.
    /// </summary>
    public static string ConvertArguments(ref string line, string argumentText, MethodSignature signature, IReadOnlyList<ParameterSymbol> parameters, string typeArguments, bool useNamedArguments, string methodName, StringBuilder declarations, List<string> lines, int lineIndex, CSharpToVbConverter context, List<int> argumentMapping, PreprocessorContext settings, out bool declarationAdded, out bool argumentsChanged)
    {
        declarationAdded = false;
        argumentsChanged = false;
        string result = "";
        // The split is on commas at the top level, so in Foo(Bar(a, b), c) the pieces are "Bar(a,
        // b)" and " c", and each piece is trimmed before use.
        List<string> arguments = CodeText.SplitAtTopLevel(argumentText, ',', false);
        for (int i = 0; i < arguments.Count; i++)
        {
            if (i > 0)
                result += ", ";
            string argument = arguments[i].Trim();
            InstantVBLogic.Utilities.SourceObjects.DeclaredTypeInfo converter;
            string dataType, genericArguments, arraySuffix;
            // In a params call every argument at or after MinArgumentCount goes into the params
            // array. These arguments are handled fully in this block and skip the out/in handling
            // further down.
            if (signature.HasParamArray)
            {
                bool isArrayArgument = false;
                string parsedType, parsedGenerics, parsedSuffix;
                // The last argument standing alone at the params position may already be an array,
                // for example Log(1, items) against Log(int level, params string[] rest) with
                // items typed string[]. MinArgumentCount is 1, i is 1 and the last index, and the
                // "[]" suffix marks it as an array, so it is passed as is.
                if (i == signature.MinArgumentCount && i == arguments.Count - 1 && TypeAnalysis.TryGetExpressionType(argument, out parsedType, out parsedGenerics, out parsedSuffix, false, false) && parsedSuffix.Length > 0)
                    isArrayArgument = true;
                // For a loose params value the converter uses the type and generic arguments of
                // the params parameter, which sits at index MinArgumentCount, with an empty array
                // suffix. The value is therefore converted as one element, not as an array.
                if (i >= signature.MinArgumentCount)
                {
                    if (!isArrayArgument)
                    {
                        InstantVBLogic.Utilities.SourceObjects.DeclaredTypeInfo paramArrayConverter = new InstantVBLogic.Utilities.SourceObjects.DeclaredTypeInfo(parameters[signature.MinArgumentCount].TypeName, parameters[signature.MinArgumentCount].GenericArguments, "");
                        paramArrayConverter.TryConvertValue(ref argument);
                    }
                    result += argument;
                    continue;
                }
            }
            // Outside the params case the argument is matched to the parameter by position, so
            // parameters needs an entry for each such index.
            dataType = parameters[i].TypeName;
            genericArguments = parameters[i].GenericArguments;
            arraySuffix = parameters[i].ArraySuffix;
            // When Resolve succeeds in substituting the call's explicit type arguments into a
            // generic parameter type (for example T into int), a converter is built for the
            // resolved type. Otherwise the converter stored on the parameter is reused, and it may
            // be null, which the check further down allows for.
            if (GenericsHelper.Resolve(methodName, parameters[i].GenericMap, typeArguments, ref dataType, ref genericArguments, ref arraySuffix, false))
                converter = new InstantVBLogic.Utilities.SourceObjects.DeclaredTypeInfo(dataType, genericArguments, arraySuffix);
            else
                converter = parameters[i].Converter;

            // Declaration hoisting runs only when the caller supplies a declarations buffer. "out
            // int count" splits on top-level spaces into the three parts "out", "int" and "count".
            if (declarations != null && StringUtils.StartsWithOrdinal(argument, CSharpKeywords.Out + " "))
            {
                List<string> parts = CodeText.SplitAtTopLevel(argument, ' ', false);
                // Exactly three parts means an inline declaration; "out count" has two parts,
                // refers to an existing variable and is left for the converter below.
                if (parts.Count == 3)
                {
                    argumentsChanged = true;
                    string declaredType = parts[1].Trim();
                    string baseType, typeArgs, suffix;
                    // With "out var x" the type comes from the parameter after generic resolution,
                    // so a parameter resolved to int declares "int x".
                    if (declaredType == "var")
                    {
                        declaredType = dataType + genericArguments + arraySuffix;
                        baseType = dataType;
                        typeArgs = genericArguments;
                        suffix = arraySuffix;
                    }
                    else
                    {
                        // An explicit type is split into base name, generic part and array suffix,
                        // so "List<int>[]" yields "List", "<int>" and "[]" for the symbol-table
                        // entry below.
                        CodeParser.SplitTypeName(declaredType, out baseType, out typeArgs, out suffix);
                    }
                    string variableName = parts[2].Trim();
                    // The argument is reduced to "out x" and written back into the list so that
                    // only the variable name stays in the call.
                    argument = CSharpKeywords.Out + " " + variableName;
                    arguments[i] = argument;
                    InsertionPoint insertionPoint = CodeParser.IdentifyLineCategory(line);
                    // The declaration is built as the C# statement "type name;", translated to VB
                    // through the shared translator, and inserted ahead of the current line;
                    // inserted is false when InsertPrecedingLine adds nothing.
                    string declaration = InstantVBLogic.VBHelper.TranslateCode(declaredType + " " + variableName + ";", true, context, false);
                    bool inserted;
                    CodeParser.InsertPrecedingLine(ref line, insertionPoint, declarations, declaration, lines, lineIndex, out inserted, context, "", settings);
                    if (inserted)
                        declarationAdded = true;
                    int blockDepth;
                    // When the current line itself opens a block, the hoisted declaration sits
                    // before that block, so the variable is recorded one level shallower than the
                    // current OpenBlocks count.
                    if (DeclarationParser.OpensBlock(line))
                        blockDepth = context.OpenBlocks.Count - 1;
                    else
                        blockDepth = context.OpenBlocks.Count;
                    // Registering the variable lets later lookups, such as the local-variable
                    // check in InsertAddressOf, know the name and its type.
                    SymbolTable.Instance.AddVariable(variableName, false, baseType, blockDepth, false, typeArgs, suffix, true, context.MethodName, context.MethodReturnType.Length > 0);
                }
            }
            // VB has no "in" argument modifier, so it is dropped: "in point" becomes "point".
            if (StringUtils.StartsWithOrdinal(argument, "in "))
            {
                argument = argument.Substring("in ".Length);
                argumentsChanged = true;
            }
            // The parameter's converter may rewrite the value text to suit the parameter's type,
            // and any such rewrite is reported through argumentsChanged.
            if (converter != null && converter.TryConvertValue(ref argument))
                argumentsChanged = true;
            result += argument;
        }

        // The joined result is split again, and each slot of argumentMapping gives either -1 for a
        // positional argument or the parameter index for a named one. For mapping [-1, 1],
        // parameters (a, b) and converted pieces "x" and "y", the result is "x, b:=y".
        if (useNamedArguments && argumentMapping != null)
        {
            List<string> convertedArguments = CodeText.SplitAtTopLevel(result, ',', false);
            result = "";
            for (int position = 0; position < argumentMapping.Count; position++)
            {
                int parameterIndex = argumentMapping[position];
                bool isNamed = parameterIndex != -1;
                if (position > 0)
                    result += ", ";
                if (isNamed)
                    result = result + parameters[parameterIndex]._name + ":=" + convertedArguments[parameterIndex].Trim();
                else
                    result += convertedArguments[position].Trim();
            }
        }
        return result;
    }

    /// <summary>
    /// Turns a "///" doc comment into VB's "'''" form and fixes generic braces in the first cref
    /// attribute on the line: cref="List&amp;lt;T&amp;gt;" becomes cref="List{T}". Any later cref
    /// attributes on the same line are left as they are.
    /// </summary>
    public static void ConvertDocComment(ref string line)
    {
        line = CodeText.ReplaceWordOutsideLiterals(line, "///", "'''", false, true);
        int crefIndex = StringUtils.IndexOfOrdinal(line, "cref=\"");
        if (crefIndex > -1)
        {
            // The opening quote found here is the one that ends the matched cref=" text, and the
            // reference is the text between it and its closing quote.
            int openQuote = StringUtils.IndexOfOrdinal(line, "\"", crefIndex);
            int closeQuote = CodeText.ClosingQuoteIndex(line, openQuote);
            // When no closing quote is found the attribute stays as it is, and only the comment
            // token has changed.
            if (closeQuote > -1)
            {
                string reference = line.Substring(openQuote + 1, closeQuote - openQuote - 1);
                line = StringUtils.ReplaceRange(line, openQuote + 1, reference.Length, reference.Replace("&lt;", "{").Replace("&gt;", "}"));
            }
        }
    }

    /// <summary>
    /// Converts one using directive into an Imports line, or marks it for removal or comments it
    /// out. namespaceName reports the imported name after mapping, aliases and interfaceAliases
    /// collect alias name to target pairs for later lookups, and replacementNamespace is left empty
    /// by every path here.
    /// </summary>
    public static void ConvertUsingDirective(ref string line, Dictionary<string, string> aliases, Dictionary<string, string> interfaceAliases, out bool removeLine, out string namespaceName, out string replacementNamespace)
    {
        removeLine = false;
        replacementNamespace = "";
        // Any '=' on the line marks an alias directive such as "using Map =
        // System.Collections.Generic.Dictionary<string, int>;".
        int equalsIndex = line.IndexOf('=');
        bool isAlias = equalsIndex > -1;
        bool isStatic = CodeText.StartsWithAtIndex(line, 0, "using static ", true, true);
        bool isRecognized, isSystem, hasEquivalent;
        string equivalent;
        if (isAlias)
        {
            namespaceName = line.Substring(equalsIndex + 1).Trim().TrimEnd(';');
            // An alias of an array type (ending in ']') or of a tuple (starting with '(') has no
            // Imports form. It is only recorded in aliases, and the line is removed so that later
            // code can expand the alias in place.
            if (namespaceName.EndsWith(']') || namespaceName.StartsWith('('))
            {
                string aliasTarget = line.Substring(equalsIndex + 1).Trim().TrimEnd(';');
                // The alias name is the text before '=' after dropping "using ", so "using Pair =
                // (int, int);" yields "Pair".
                string aliasName = line.Substring(0, equalsIndex).Trim().Substring(CSharpKeywords.Using.Length + 1).Trim();
                aliases.TryAdd(aliasName, aliasTarget);
                removeLine = true;
                return;
            }
        }
        else if (isStatic)
        {
            // For "using static System.Math;" this yields "System.Math", and for a plain "using
            // System.Text;" the branch below yields "System.Text".
            namespaceName = line.TrimEnd(';').TrimStart().Substring("using static ".Length).TrimEnd();
        }
        else
        {
            namespaceName = line.TrimEnd(';').TrimStart().Substring("using ".Length).TrimEnd();
        }

        // Lookup reports whether the namespace is known, whether it is a system one, and whether
        // it has a VB counterpart together with that counterpart's name.
        NamespaceMappings.Lookup(namespaceName, isAlias, out isRecognized, out isSystem, out hasEquivalent, out equivalent);
        // A known namespace with no VB counterpart has nothing to import, so the line is dropped.
        if (!hasEquivalent && isRecognized)
        {
            removeLine = true;
            return;
        }
        // A known namespace with a counterpart is renamed in the line and reported under its VB
        // name; an unknown namespace passes through unchanged.
        if (isRecognized)
        {
            line = CodeText.ReplaceWordOutsideLiterals(line, namespaceName, equivalent, false, true);
            namespaceName = equivalent;
        }

        if (isAlias)
        {
            string aliasTarget = line.Substring(equalsIndex + 1).Trim().TrimEnd(';');
            string aliasName = line.Substring(0, equalsIndex).Trim().Substring(CSharpKeywords.Using.Length + 1).Trim();
            bool hasTypeArguments;
            string typeArgumentText;
            // The target is split into name and type-argument text so that interfaces are matched
            // by arity as well as name: "IList<int>" gives "IList" with arity 1.
            string targetName = GenericsVB.SplitTypeArguments(aliasTarget, out hasTypeArguments, out typeArgumentText);
            int arity = GenericsHelper.CountTypeArguments(typeArgumentText);
            // An alias naming an interface is commented out with a note and recorded only in
            // interfaceAliases, so it never reaches the plain aliases table.
            if (DeclarationParser.IsInterface(targetName, arity))
            {
                ConversionNotes.Add(WarningKind.VBDoesNotAllowAliasingInterfaces);
                line = Comments.CommentOut(line);
                interfaceAliases.TryAdd(aliasName, aliasTarget);
                return;
            }
            aliases.TryAdd(aliasName, aliasTarget);
        }

        if (isStatic)
        {
            // "using static" is replaced as a whole so the VB line reads "Imports System.Math" and
            // not "Imports static System.Math".
            line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Using + " " + CSharpKeywords.Static, VBKeywords.Imports, false, true);
            return;
        }
        line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Using, VBKeywords.Imports, false, true);
    }

    /// <summary>
    /// Rewrites one preprocessor directive after TrimDirective has run. The directive kinds are
    /// tested in a fixed order and the first match wins; every branch but the last returns. A
    /// directive that matches none of these is left in its trimmed form.
    /// </summary>
    public static void ConvertPreprocessorDirective(ref string line)
    {
        line = CodeParser.TrimDirective(line);
        string trimmed = line.TrimStart();
        if (CodeText.StartsWithAtIndex(trimmed, 0, "#if", false, true))
        {
            line = CodeText.ReplaceWordOutsideLiterals(line, "#if", "#If", false, true);
            // VB's conditional directives need a trailing Then, so "#if DEBUG" becomes "#If DEBUG
            // Then", and "#elif X" below becomes "#ElseIf X Then".
            line = line.TrimEnd() + " " + VBKeywords.Then;
            return;
        }
        if (CodeText.StartsWithAtIndex(trimmed, 0, "#elif", false, true))
        {
            line = CodeText.ReplaceWordOutsideLiterals(line, "#elif", "#ElseIf", false, true);
            line = line.TrimEnd() + " " + VBKeywords.Then;
            return;
        }
        if (CodeText.StartsWithAtIndex(trimmed, 0, "#else", false, true))
        {
            line = CodeText.ReplaceWordOutsideLiterals(line, "#else", "#Else", false, true);
            return;
        }
        if (CodeText.StartsWithAtIndex(trimmed, 0, "#endif", false, true))
        {
            line = CodeText.ReplaceWordOutsideLiterals(line, "#endif", "#End If", false, true);
            return;
        }
        if (CodeText.StartsWithAtIndex(trimmed, 0, "#define", false, true))
        {
            line = CodeText.ReplaceWordOutsideLiterals(line, "#define", "#Const", false, true);
            // "#define TRACE" becomes "#Const TRACE = True", and "#undef TRACE" below becomes
            // "#Const TRACE = Nothing".
            line = line.TrimEnd() + " = True";
            return;
        }
        if (CodeText.StartsWithAtIndex(trimmed, 0, "#undef", false, true))
        {
            line = CodeText.ReplaceWordOutsideLiterals(line, "#undef", "#Const", false, true);
            line = line.TrimEnd() + " = " + VBKeywords.Nothing;
            return;
        }
        if (CodeText.StartsWithAtIndex(trimmed, 0, "#error", false, true))
        {
            // #error, #warning, #nullable and #line have no VB counterpart here; each adds its own
            // conversion note and is commented out.
            ConversionNotes.Add(WarningKind.NoEquivalentToPreprocessorError);
            line = Comments.CommentOut(line);
            return;
        }
        if (CodeText.StartsWithAtIndex(trimmed, 0, "#warning", false, true))
        {
            ConversionNotes.Add(WarningKind.NoEquivalentToPreprocessorWarning);
            line = Comments.CommentOut(line);
            return;
        }
        if (CodeText.StartsWithAtIndex(trimmed, 0, "#nullable", false, true))
        {
            ConversionNotes.Add(WarningKind.NoEquivalentToPreprocessorNullable);
            line = Comments.CommentOut(line);
            return;
        }
        if (CodeText.StartsWithAtIndex(trimmed, 0, "#line", false, true))
        {
            ConversionNotes.Add(WarningKind.NoEquivalentToPreprocessorLine);
            line = Comments.CommentOut(line);
            return;
        }
        if (CodeText.StartsWithAtIndex(trimmed, 0, "#region", false, true))
        {
            // VB region names must be string literals. "#region Helpers" becomes #Region "Helpers"
            // and a bare "#region" becomes #Region "", while a line that already holds a quote
            // keeps its text.
            line = line.TrimEnd(';');
            if (CodeText.IndexOfOutsideLiterals(line, "\"", 0, true) == -1)
            {
                if (line.Trim() == "#region")
                {
                    line = CodeText.ReplaceWordOutsideLiterals(line, "#region", "#Region \"\"", false, true);
                    return;
                }
                line = CodeText.ReplaceWordOutsideLiterals(line, "#region ", "#Region \"", false, true);
                line = line + "\"";
            }
            return;
        }
        if (CodeText.StartsWithAtIndex(trimmed, 0, "#endregion", false, true))
        {
            // Text after #endregion would not be valid after #End Region, so it becomes a comment:
            // "#endregion Helpers" becomes "#endregion ' Helpers" and then "#End Region '
            // Helpers".
            if (line.Trim().Length > "#endregion".Length)
            {
                int endRegionIndex = CodeText.IndexOfOutsideLiterals(line, "#endregion", 0, true);
                line = line.Insert(endRegionIndex + "#endregion".Length, " '");
            }
            line = CodeText.ReplaceWordOutsideLiterals(line, "#endregion", "#End Region", false, true);
            return;
        }
        if (CodeText.StartsWithAtIndex(trimmed, 0, "#pragma warning", false, true))
        {
            line = CodeText.ReplaceWordOutsideLiterals(line, "#pragma warning disable", "#Disable Warning", false, true);
            line = CodeText.ReplaceWordOutsideLiterals(line, "#pragma warning restore", "#Enable Warning", false, true);
            // The codes start after the first "Warning" on the line. For "#Disable Warning 168,
            // 219" the codes text is "168, 219", which becomes "BC168, BC219".
            int codesIndex = StringUtils.IndexOfOrdinal(line, "Warning") + "Warning".Length;
            if (codesIndex < line.Length)
            {
                string codesText = line.Substring(codesIndex).Trim();
                List<string> codes = CodeText.SplitAtTopLevel(codesText, ',', false);
                string convertedCodes = "";
                for (int codeIndex = 0; codeIndex < codes.Count; codeIndex++)
                {
                    if (codeIndex > 0)
                        convertedCodes += ", ";
                    string code = codes[codeIndex].Trim();
                    // Empty pieces, such as the one after a trailing comma, stay empty, so they
                    // get no prefix.
                    if (code.Length > 0)
                        convertedCodes = convertedCodes + "BC" + code;
                    else
                        convertedCodes += code;
                }
                // The codes text is searched for again from codesIndex so that only the code list
                // is replaced, and the directive words before it are left alone.
                int replaceIndex = StringUtils.IndexOfOrdinal(line, codesText, codesIndex);
                line = StringUtils.ReplaceRange(line, replaceIndex, codesText.Length, convertedCodes);
            }
        }
    }

    /// <summary>
    /// Has to run after ConvertStringEscapes, since it turns that method's two tokens into their
    /// final VB text: a single backslash, which VB strings treat literally, and "", VB's escaped
    /// quote. If it were skipped, the tokens would remain in the output.
    /// </summary>
    public static void RestoreTempEscapes(ref string line)
    {
        line = line.Replace(TempBackslash, "\\");
        line = line.Replace(TempDoubleQuote, "\"\"");
    }

    /// <summary>
    /// The whole line goes through the shared post-conversion substitution table.
    /// </summary>
    public static void ConvertTypeNames(ref string line)
    {
        line = PostConversionAction.DoSubstitutions(line);
    }

    /// <summary>
    /// Handles one reference to an event named eventName found at index, with an optional qualifier
    /// before it. "+=" and "-=" become AddHandler and RemoveHandler, and a null check that only
    /// guards a direct raise is removed. Any other use is renamed to the event's backing field,
    /// eventName plus EventSuffix. converted is set only for the handler statements and for a
    /// removed null check.
    /// </summary>
    public static void ConvertEventUsage(ref string line, string handlerName, string eventName, string qualifier, ref int index, List<string> lines, int lineIndex, out bool converted)
    {
        converted = false;
        string qualifiedName;
        int startIndex;
        if (qualifier.Length > 0)
        {
            qualifiedName = qualifier + "." + eventName;
            // startIndex is where the whole reference begins. For "obj.Clicked" with qualifier
            // "obj" and index 4, it is 4 minus the length of "obj.", which is 0.
            startIndex = index - (qualifier + ".").Length;
        }
        else
        {
            qualifiedName = eventName;
            startIndex = index;
        }

        // A reference that already follows AddHandler, RemoveHandler or RaiseEvent has been
        // handled, so it is left alone.
        if (CodeText.EndsWithAtIndex(line, startIndex - 1, VBKeywords.AddHandler, true, true) || CodeText.EndsWithAtIndex(line, startIndex - 1, VBKeywords.RemoveHandler, true, true) || CodeText.EndsWithAtIndex(line, startIndex - 1, VBKeywords.RaiseEvent, true, true))
            return;

        if (CodeText.StartsWithAtIndex(line, startIndex, qualifiedName + " +=", true, true))
        {
            int operatorIndex = CodeText.IndexOfOutsideLiterals(line, "+=", index, true);
            // Everything after the operator becomes the handler argument: "obj.Clicked += OnClick"
            // becomes "AddHandler obj.Clicked, OnClick".
            line = line.Substring(0, startIndex) + VBKeywords.AddHandler + " " + qualifiedName + ", " + line.Substring(operatorIndex + 2).Trim();
            converted = true;
            return;
        }
        if (CodeText.StartsWithAtIndex(line, startIndex, qualifiedName + " -=", true, true))
        {
            int operatorIndex = CodeText.IndexOfOutsideLiterals(line, "-=", index, true);
            line = line.Substring(0, startIndex) + VBKeywords.RemoveHandler + " " + qualifiedName + ", " + line.Substring(operatorIndex + 2).Trim();
            converted = true;
            return;
        }
        // When "As" follows the name, the event is being declared, not used, so nothing changes.
        if (CodeText.StartsWithAtIndex(line, index + eventName.Length, "As", true, true))
            return;

        // The four Nothing-first spellings are normalized to "X != Nothing", and "If(" to "If (",
        // so that the exact string comparisons below only have to match one shape.
        if (line.IndexOf('!') > -1 && StringUtils.IndexOfOrdinal(line, "!=") > -1 && StringUtils.IndexOfOrdinal(line, "Nothing") > -1)
        {
            line = CodeText.ReplaceWordOutsideLiterals(line, "Nothing != " + qualifiedName, qualifiedName + " != Nothing", true, true);
            line = CodeText.ReplaceWordOutsideLiterals(line, "Nothing!=" + qualifiedName, qualifiedName + " != Nothing", true, true);
            line = CodeText.ReplaceWordOutsideLiterals(line, "Nothing!= " + qualifiedName, qualifiedName + " != Nothing", true, true);
            line = CodeText.ReplaceWordOutsideLiterals(line, "Nothing !=" + qualifiedName, qualifiedName + " != Nothing", true, true);
            line = CodeText.ReplaceWordOutsideLiterals(line, "If(", "If (", true, true);
            bool isNullCheckOnly = false;
            bool hasTrailingCheck = false;
            bool hasLeadingCheck = false;
            string trimmed = line.TrimStart();
            if (StringUtils.StartsWithOrdinal(trimmed, "If") || StringUtils.StartsWithOrdinal(trimmed, "If ("))
            {
                // The check is either the whole condition, as in "If Clicked != Nothing Then", or
                // one side of an && pair, as in "If ready && Clicked != Nothing Then".
                isNullCheckOnly = trimmed == "If " + qualifiedName + " != Nothing Then" || trimmed == "If (" + qualifiedName + " != Nothing) Then";
                if (!isNullCheckOnly)
                {
                    hasTrailingCheck = line.Contains(" && " + qualifiedName + " != Nothing");
                    hasLeadingCheck = line.Contains(qualifiedName + " != Nothing && ");
                }
            }
            if (isNullCheckOnly || hasTrailingCheck || hasLeadingCheck)
            {
                bool hasBraces = false;
                int openBraceLine = -1;
                int closeBraceLine = -1;
                // The guarded body is either the next code line or a single line between a '{'
                // line and a '}' line. Whenever the shape is anything else (a missing line, more
                // than one statement inside the braces, or an else/else if after the body),
                // followedByElse is set and nothing is removed.
                int bodyLine = CodeParser.NextCodeLine(lines, lineIndex + 1);
                if (bodyLine > -1)
                {
                    bool followedByElse = false;
                    if (CodeText.StartsWithAtIndex(lines[bodyLine], 0, '{', true))
                    {
                        openBraceLine = bodyLine;
                        bodyLine = CodeParser.NextCodeLine(lines, bodyLine + 1);
                        if (bodyLine > -1)
                        {
                            closeBraceLine = CodeParser.NextCodeLine(lines, bodyLine + 1);
                            if (closeBraceLine > -1 && CodeText.StartsWithAtIndex(lines[closeBraceLine], 0, '}', true))
                            {
                                int afterLine = CodeParser.NextCodeLine(lines, closeBraceLine + 1);
                                if (afterLine > -1 && (CodeText.StartsWithAtIndex(lines[afterLine], 0, CSharpKeywords.Else, true, true) || CodeText.StartsWithAtIndex(lines[afterLine], 0, CSharpKeywords.ElseIf, true, true)))
                                    followedByElse = true;
                                hasBraces = true;
                            }
                            else
                            {
                                followedByElse = true;
                            }
                        }
                        else
                        {
                            followedByElse = true;
                        }
                    }
                    else
                    {
                        int afterLine = CodeParser.NextCodeLine(lines, bodyLine + 1);
                        if (afterLine > -1 && (CodeText.StartsWithAtIndex(lines[afterLine], 0, CSharpKeywords.Else, true, true) || CodeText.StartsWithAtIndex(lines[afterLine], 0, CSharpKeywords.ElseIf, true, true)))
                            followedByElse = true;
                    }

                    if (!followedByElse)
                    {
                        // The body has to raise this event, either by calling the handler or the
                        // qualified name directly or through .Invoke, or by assigning the result
                        // of such a call (matched with whitespace removed, as "=Name("). Only then
                        // is the guard dropped.
                        if (CodeText.StartsWithAtIndex(lines[bodyLine], 0, handlerName + "(", true, true) || CodeText.StartsWithAtIndex(lines[bodyLine], 0, handlerName + ".Invoke(", true, true) || CodeText.StartsWithAtIndex(lines[bodyLine], 0, qualifiedName + "(", true, true) || CodeText.StartsWithAtIndex(lines[bodyLine], 0, qualifiedName + ".Invoke(", true, true) || StringUtils.RemoveWhitespace(lines[bodyLine]).Contains("=" + handlerName + "(") || StringUtils.RemoveWhitespace(lines[bodyLine]).Contains("=" + qualifiedName + "("))
                        {
                            if (isNullCheckOnly)
                            {
                                // The guard line and any brace lines are overwritten with
                                // "ignore", the same text ConvertRawStringLiteral writes over the
                                // lines it consumes. A pending marker on the body line is stripped
                                // so that the raise stands as an ordinary statement.
                                line = "ignore";
                                if (StringUtils.StartsWithOrdinal(lines[bodyLine], LineMarkers.Pending))
                                    lines[bodyLine] = lines[bodyLine].Substring(LineMarkers.Pending.Length);
                                if (hasBraces)
                                {
                                    lines[openBraceLine] = "ignore";
                                    lines[closeBraceLine] = "ignore";
                                }
                            }
                            else if (hasTrailingCheck)
                            {
                                // Only the null-check half of a compound condition is cut: "If
                                // ready && Clicked != Nothing Then" becomes "If ready Then".
                                line = line.Replace(" && " + qualifiedName + " != Nothing", "");
                            }
                            else if (hasLeadingCheck)
                            {
                                line = line.Replace(qualifiedName + " != Nothing && ", "");
                            }
                            converted = true;
                            return;
                        }
                    }
                }
            }
        }

        // Any other reference is renamed to the backing field: with an EventSuffix of "Event",
        // Clicked at index becomes ClickedEvent.
        string fieldName = eventName + VBKeywords.EventSuffix;
        line = StringUtils.ReplaceRange(line, index, eventName.Length, fieldName);
        // When the field name is the only content of parentheses that follow "New SomeType", the
        // whole "New SomeType(field)" is collapsed to the field name. index is moved to where New
        // stood so that the caller continues from the replacement.
        if (Brackets.IsEnclosed(line, index, BracketKind.Round))
        {
            int openIndex = Brackets.FindEnclosingBracket(line, index, BracketKind.Round);
            if (openIndex == -1)
                return;
            int closeIndex = Brackets.FindClosingBracket(line, openIndex);
            if (closeIndex == -1)
                return;
            if (Brackets.GetContents(line, openIndex, closeIndex) == fieldName)
            {
                string priorWord = IdentifierHelper.ParseIdentifierBefore(line, openIndex - 1);
                if (priorWord.Length > 0)
                {
                    int priorIndex = StringUtils.LastIndexOfOrdinal(line, priorWord, openIndex);
                    if (CodeText.EndsWithAtIndex(line, priorIndex - 1, "New", true, true))
                    {
                        int newIndex = StringUtils.LastIndexOfOrdinal(line, "New", priorIndex);
                        index = newIndex;
                        line = StringUtils.ReplaceRange(line, newIndex, 1 + closeIndex - newIndex, fieldName);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Decides whether the method name at index is used as a value (a method group), and if so
    /// inserts "AddressOf " in front of it, or in front of its qualifier or cast. The method
    /// returns true, and moves index forward by the inserted length, only when it inserts; each
    /// rejected case returns false and leaves line and index untouched.
    /// </summary>
    public static bool InsertAddressOf(ref string line, ref int index, string methodName, SearchScope scope, bool matchQualifier, string qualifierType)
    {
        char next = CodeText.NextNonWhitespaceChar(line, index + methodName.Length);
        // A following '[', '.' or operator character means indexing, member access or an
        // expression, not a bare method group.
        if (next == '[' || next == '.' || CodeParser.IsOperatorChar(next))
            return false;
        if (index > 0)
        {
            char prior = CodeText.PreviousNonWhitespaceChar(line, index - 1);
            // A preceding operator means the name is part of an expression. '=' is let through so
            // that assignments such as "handler = Run" still qualify.
            if (CodeParser.IsOperatorChar(prior) && prior != '=')
                return false;
        }
        // A following '(' is accepted only for a type-argument list. "Run(Of T)" can be a method
        // group, but "Run(x)" and "Run(Of T)(x)" are calls.
        if (next == '(')
        {
            int openIndex = line.IndexOf('(', index + methodName.Length);
            if (!CodeText.StartsWithAtIndex(line, openIndex, "(Of ", false, true))
                return false;
            int closeIndex = Brackets.FindClosingBracket(line, openIndex);
            if (closeIndex == -1)
                return false;
            if (closeIndex + 1 < line.Length)
            {
                char afterTypeArguments = CodeText.NextNonWhitespaceChar(line, closeIndex + 1);
                if (afterTypeArguments == '(')
                    return false;
                // When the type-argument list is followed directly by ')', the name is the
                // argument of an enclosing call. If that call is CType, DirectCast, TryCast or
                // CTypeDynamic, the name is being cast and not taken as a delegate.
                if (afterTypeArguments == ')')
                {
                    int outerClose = line.IndexOf(')', closeIndex + 1);
                    int outerOpen = Brackets.FindOpeningBracket(line, outerClose);
                    if (outerOpen > 0)
                    {
                        string beforeOpen = line.Substring(0, outerOpen).TrimEnd();
                        if (CodeText.EndsWithAtIndex(beforeOpen, beforeOpen.Length - 1, "CType", false, true) || CodeText.EndsWithAtIndex(beforeOpen, beforeOpen.Length - 1, "DirectCast", false, true) || CodeText.EndsWithAtIndex(beforeOpen, beforeOpen.Length - 1, "TryCast", false, true) || CodeText.EndsWithAtIndex(beforeOpen, beforeOpen.Length - 1, "CTypeDynamic", false, true))
                            return false;
                    }
                }
            }
        }

        int insertIndex = index;
        // Scope decides which forms may match: Global needs a qualifier, Local forbids one, and
        // ClassLevel accepts both.
        bool isMemberAccess = IdentifierHelper.HasQualifier(line, index);
        if (scope == SearchScope.Global && !isMemberAccess)
            return false;
        if (scope == SearchScope.Local && isMemberAccess)
            return false;

        if (isMemberAccess)
        {
            // index - 2 is the character just before the dot, so for "Me.Run" at index 3 the
            // qualifier read is "Me".
            string qualifier = IdentifierHelper.ParseIdentifierBefore(line, index - 2);
            if (qualifier.Length > 0)
            {
                // On a match, insertion moves back to the start of the qualifier, giving
                // "AddressOf worker.Run" and not "worker.AddressOf Run".
                if (matchQualifier && (qualifier == qualifierType || TypeAnalysis.AreEquivalent(qualifier, qualifierType)))
                {
                    insertIndex = index - qualifier.Length - 1;
                }
                else if (scope == SearchScope.ClassLevel && qualifier == VBKeywords.Me)
                {
                    insertIndex = index - qualifier.Length - 1;
                }
                else
                {
                    string baseType, genericPart, arraySuffix;
                    // Otherwise the qualifier's own expression type has to equal or be equivalent
                    // to qualifierType, for example a variable declared as Worker when
                    // qualifierType is "Worker".
                    if (TypeAnalysis.TryGetExpressionType(qualifier, out baseType, out genericPart, out arraySuffix, false, false) && (baseType == qualifierType || TypeAnalysis.AreEquivalent(baseType, qualifierType)))
                        insertIndex = index - qualifier.Length - 1;
                    else
                        return false;
                }
            }
            else if (line[index - 2] == ')' && !matchQualifier)
            {
                int castOpen = Brackets.FindOpeningBracket(line, index - 2);
                if (castOpen > 0)
                {
                    string beforeCast = line.Substring(0, castOpen);
                    if (CodeText.EndsWithAtIndex(beforeCast, beforeCast.Length - 1, "CType", false, true))
                        insertIndex = castOpen - "CType".Length;
                    else if (CodeText.EndsWithAtIndex(beforeCast, beforeCast.Length - 1, "DirectCast", false, true))
                        insertIndex = castOpen - "DirectCast".Length;
                    else if (CodeText.EndsWithAtIndex(beforeCast, beforeCast.Length - 1, "TryCast", false, true))
                        insertIndex = castOpen - "TryCast".Length;
                    else if (CodeText.EndsWithAtIndex(beforeCast, beforeCast.Length - 1, "CTypeDynamic", false, true))
                        insertIndex = castOpen - "CTypeDynamic".Length;
                    else
                        return false;

                    if (insertIndex > -1)
                    {
                        List<string> castArguments = CodeText.SplitAtTopLevel(Brackets.GetContents(line, castOpen), ',', false);
                        if (castArguments.Count == 2)
                        {
                            if (castArguments[1].Trim() != qualifierType && !TypeAnalysis.AreEquivalent(castArguments[1].Trim(), qualifierType))
                                return false;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            // A line that starts with the qualified name, or with the bare name in the branch
            // below, is a statement led by the member, not a value.
            if (CodeText.StartsWithAtIndex(line, 0, qualifier + "." + methodName, true, true))
                return false;
        }
        else
        {
            if (CodeText.StartsWithAtIndex(line, 0, methodName, true, true))
                return false;
            // A method named like a C# keyword counts as a value only when it is a whole argument,
            // that is, when followed by ')' or ','.
            if (next != ')' && next != ',' && KeywordHelper.IsCSharpKeyword(methodName))
                return false;
            // A local variable with the same name hides the method, so the name is not a method
            // group.
            if (SymbolTable.Instance.IsLocalVariable(methodName))
                return false;
        }

        // insertIndex has to be at least 2. Then the text before it is checked for contexts where
        // AddressOf is already present or not wanted: after New, after "(Of", in declarations
        // marked by " As" or an access modifier, and inside NameOf(.
        if (insertIndex - 1 > 0)
        {
            string before = line.Substring(0, insertIndex).TrimEnd();
            if (!CodeText.EndsWithAtIndex(before, before.Length - 1, VBKeywords.AddressOf, false, true) && !CodeText.EndsWithAtIndex(before, before.Length - 1, "New", false, true) && !StringUtils.EndsWithOrdinal(before, "(Of") && !StringUtils.EndsWithOrdinal(before, " As") && !CodeText.StartsWithAtIndex(line, index + methodName.Length, " As", false, true) && !StringUtils.EndsWithOrdinal(before, "Private") && !StringUtils.EndsWithOrdinal(before, "Public") && !StringUtils.EndsWithOrdinal(before, "Friend") && !StringUtils.EndsWithOrdinal(before, "Protected") && !CodeText.EndsWithAtIndex(before, before.Length - 1, "NameOf(", false, true))
            {
                line = line.Insert(insertIndex, VBKeywords.AddressOf + " ");
                // index is moved past "AddressOf " (nine letters and a space, 10 characters) so
                // that it still points at the method name.
                index += VBKeywords.AddressOf.Length + 1;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Each KeywordMap key is replaced as a whole word, so "this.value = null" becomes "Me.value =
    /// Nothing".
    /// </summary>
    public static void ConvertKeywordsToVB(ref string line)
    {
        foreach (string keyword in KeywordMap.Keys)
        {
            line = CodeText.ReplaceWordOutsideLiterals(line, keyword, KeywordMap[keyword], true, true);
        }
    }

    /// <summary>
    /// Reverses the same table, replacing each VB value with its C# key.
    /// </summary>
    public static void ConvertKeywordsToCSharp(ref string line)
    {
        foreach (KeyValuePair<string, string> pair in KeywordMap)
        {
            line = CodeText.ReplaceWordOutsideLiterals(line, pair.Value, pair.Key, true, true);
        }
    }

    /// <summary>
    /// Turns a C# raw string literal opened by three or more quotes into one VB line. The content
    /// lines up to the closing delimiter are appended to the opening line between open and close
    /// tag tokens, with a line-join token between them, and each consumed line is overwritten with
    /// "ignore". A raw literal that sits on one line is first split into opening, content and
    /// closing lines so that the same multi-line path handles it. An interpolated literal's braces
    /// are rewritten to single-dollar rules.
    /// </summary>
    public static void ConvertRawStringLiteral(ref string line, List<string> lines, int lineIndex)
    {
        int quoteIndex = CodeText.IndexOfOutsideLiterals(line, "\"\"\"", 0, true);
        if (quoteIndex == -1)
            return;

        // A run of '$' before the quotes is collapsed to one, and dollarCount keeps the run's
        // length as the brace count that marks a hole. For "x = $$\"\"\"" the quotes start at 6,
        // the '$' signs at 5 and 4 give dollarCount 2, and the quotes then start at 5.
        int dollarCount = 0;
        if (quoteIndex > 0)
        {
            int firstDollar = -1;
            for (int charIndex = quoteIndex - 1; charIndex > 0; charIndex--)
            {
                if (line[charIndex] == '$')
                {
                    dollarCount++;
                    firstDollar = charIndex;
                }
                else
                {
                    if (dollarCount <= 1)
                        break;
                    line = StringUtils.ReplaceRange(line, firstDollar, dollarCount, "$");
                    quoteIndex -= dollarCount - 1;
                    break;
                }
            }
        }

        // Extra quotes after the first three lengthen the delimiter, so an opening of four quotes
        // needs four quotes to close.
        int quoteCount = 3;
        int contentStart = quoteIndex + "\"\"\"".Length;
        string delimiter;
        // Opening quotes at the very end of the line start a multi-line literal, so the delimiter
        // is the plain three quotes.
        if (contentStart == line.Length)
        {
            delimiter = "\"\"\"";
        }
        else
        {
            for (int charIndex = contentStart; charIndex < line.Length; charIndex++)
            {
                if (line[charIndex] != '"')
                    break;
                quoteCount++;
                contentStart++;
            }
            delimiter = CodeText.Repeat(quoteCount, "\"");
            // Content on the opening line means a single-line literal. It is split into three
            // lines, the opening line up to the content, the content, and the delimiter plus the
            // rest, so that the loop below sees the multi-line shape.
            if (contentStart != line.Length)
            {
                int closeIndex = StringUtils.IndexOfOrdinal(line, delimiter, contentStart);
                if (closeIndex > -1)
                {
                    if (closeIndex + delimiter.Length < line.Length)
                    {
                        for (int charIndex = closeIndex + delimiter.Length; charIndex < line.Length; charIndex++)
                        {
                            // Quotes that directly follow a delimiter belong to the content, so
                            // the close moves right. For a line holding three quotes, a, and four
                            // quotes, the content becomes a followed by one quote.
                            if (line[charIndex] != '"' || !StringUtils.StartsWithOrdinal(line.Substring(closeIndex + 1), delimiter))
                                break;
                            closeIndex++;
                        }
                    }
                    string content = line.Substring(contentStart, closeIndex - contentStart);
                    string rest = line.Substring(closeIndex + delimiter.Length);
                    lines.Insert(lineIndex + 1, content);
                    lines.Insert(lineIndex + 2, delimiter + rest);
                    line = line.Substring(0, contentStart);
                }
                else
                {
                    // A single-line literal with no closing delimiter on its line is left
                    // unchanged.
                    return;
                }
            }
        }

        int closeLineIndex = -1;
        int indentLength = -1;
        string trailing = "";
        // The closing line is the first later line whose trimmed text starts with the delimiter.
        // Its indentation is what C# strips from every content line, and any text after the
        // delimiter, such as ";", is kept as trailing.
        for (int searchIndex = lineIndex + 1; searchIndex < lines.Count; searchIndex++)
        {
            string text = lines[searchIndex].TrimEnd();
            if (StringUtils.StartsWithOrdinal(text.TrimStart(), delimiter))
            {
                closeLineIndex = searchIndex;
                indentLength = CodeText.GetLeadingWhitespace(text).Length;
                trailing = text.TrimStart().Substring(delimiter.Length);
                break;
            }
        }
        // With no closing line the literal is left as it is.
        if (closeLineIndex == -1)
            return;

        // The opening quotes become one quote followed by the open-tag token, and the content
        // lines are appended after it.
        line = StringUtils.ReplaceRange(line, quoteIndex, quoteCount, "\"DorbevoTempVerbatimOpenTag");
        for (int contentIndex = lineIndex + 1; contentIndex < closeLineIndex; contentIndex++)
        {
            string text = lines[contentIndex].TrimEnd();
            lines[contentIndex] = "ignore";
            // With $$ a hole is written {{x}} and single braces are literal, while in VB's
            // single-dollar form a hole is {x} and literal braces are doubled. Holes are swapped
            // to tokens first, remaining braces are doubled, and then the tokens become single
            // braces: "{{name}} {x}" becomes "{name} {{x}}".
            if (dollarCount > 0)
            {
                string openDelimiter = CodeText.Repeat(dollarCount, "{");
                string closeDelimiter = CodeText.Repeat(dollarCount, "}");
                bool joinedToNext = false;
                int braceIndex = -1;
                while ((braceIndex = text.IndexOf('{', braceIndex + 1)) > -1)
                {
                    if (CodeText.StartsWithAtIndex(text, braceIndex, openDelimiter, false, true) && (braceIndex + openDelimiter.Length >= text.Length || text[braceIndex + openDelimiter.Length] != '{'))
                    {
                        int closeBrace = StringUtils.IndexOfOrdinal(text, closeDelimiter, braceIndex + 1);
                        if (closeBrace > -1)
                        {
                            text = StringUtils.ReplaceRange(text, closeBrace, closeDelimiter.Length, "tempdelimclose");
                            text = StringUtils.ReplaceRange(text, braceIndex, openDelimiter.Length, "tempdelimopen");
                        }
                        else if (contentIndex + 1 < closeLineIndex)
                        {
                            lines[contentIndex + 1] = text + lines[contentIndex + 1].TrimStart();
                            joinedToNext = true;
                        }
                    }
                }
                if (joinedToNext)
                    continue;
                text = text.Replace("{", "{{");
                text = text.Replace("}", "}}");
                text = text.Replace("tempdelimopen", "{");
                text = text.Replace("tempdelimclose", "}");
            }
            // Lines indented at least as far as the closing line lose exactly that indentation.
            // Shorter non-empty lines are trimmed entirely, and empty lines stay empty.
            if (CodeText.GetLeadingWhitespace(text).Length >= indentLength)
                text = text.Substring(indentLength);
            else if (text.Length > 0)
                text = text.TrimStart();
            // Quotes in the content are written as a token. Each backslash is doubled, and the
            // search steps two characters past each one so that the backslash just added is not
            // doubled again: a\b becomes a\\b.
            text = text.Replace("\"", "DorbevoTempVerbatimDoubleQuote");
            int backslashIndex = -2;
            while (backslashIndex + 2 < text.Length && (backslashIndex = text.IndexOf('\\', backslashIndex + 2)) > -1)
            {
                text = StringUtils.ReplaceCharAt(text, backslashIndex, "\\\\");
            }
            // Every content line after the first is preceded by the line-join token, while the
            // first one follows the open tag directly.
            if (!CodeText.EndsWithAtIndex(line, line.Length - 1, "DorbevoTempVerbatimOpenTag", false, true))
                line = line + "DorbevoTempVerbatimStringLiteralLineJoin";
            line = line + text;
        }
        line = line + "DorbevoTempVerbatimCloseTag\"";
        line = line + trailing;
        // An empty quoted piece between two + operators, as the two quote tokens, is reduced to a
        // single +.
        line = CodeText.ReplaceWordOutsideLiterals(line, "+ DorbevoTempVerbatimDoubleQuoteDorbevoTempVerbatimDoubleQuote +", "+", true, true);
        lines[closeLineIndex] = "ignore";
    }

    /// <summary>
    /// Guesses from the text alone whether an expression ending in a call is used as a statement.
    /// It is when the name before the parenthesis starts with "Set" or "set", when the arguments
    /// mention both sender and args, or when the name equals one of the listed names. "SetValue(x)"
    /// and "Clear()" give true, "Compute(x)" gives false, and "(a + b)" has no name and gives
    /// false.
    /// </summary>
    public static bool IsStatementCall(string expression)
    {
        if (expression.EndsWith(')'))
        {
            int openIndex = Brackets.FindOpeningBracket(expression, expression.Length - 1);
            if (openIndex > -1)
            {
                string callName = IdentifierHelper.ParseQualifiedNameBefore(expression, openIndex - 1);
                if (callName.Length == 0)
                    return false;
                if (StringUtils.StartsWithOrdinal(callName, "Set") || StringUtils.StartsWithOrdinal(callName, "set"))
                    return true;
                string argumentText = Brackets.GetContents(expression, openIndex);
                if (argumentText.Contains("sender") && argumentText.Contains("args"))
                    return true;
                switch (callName)
                {
                    case "Add":
                    case "Log":
                    case "AddRange":
                    case "RemoveAt":
                    case "Clear":
                    case "Reset":
                    case "Write":
                    case "CopyTo":
                    case "Insert":
                    case "InsertRange":
                    case "Sort":
                    case "WriteLine":
                        return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Maps an escape letter to VB text in one of three styles. useStringConstants gives
    /// Constants.vb* names, which are String constants and suit string concatenation; the UseChrW
    /// option gives ChrW calls with the character code (\n is ChrW(10)); otherwise ControlChars
    /// fields, which are Char values, are used. \a is ChrW(7) in every style, and an unknown letter
    /// gives "", which tells callers to leave the escape alone.
    /// </summary>
    private static string GetControlCharacter(char escapeLetter, bool useStringConstants)
    {
        if (useStringConstants)
        {
            switch (escapeLetter)
            {
                case 'r':
                    return "Microsoft.VisualBasic.Constants.vbCr";
                case 'n':
                    return "Microsoft.VisualBasic.Constants.vbLf";
                case 'b':
                    return "Microsoft.VisualBasic.Constants.vbBack";
                case 't':
                    return "Microsoft.VisualBasic.Constants.vbTab";
                case 'v':
                    return "Microsoft.VisualBasic.Constants.vbVerticalTab";
                case 'f':
                    return "Microsoft.VisualBasic.Constants.vbFormFeed";
                case '0':
                    return "Microsoft.VisualBasic.Constants.vbNullChar";
                case 'a':
                    return "ChrW(7)";
                default:
                    return "";
            }
        }
        if (ConverterOptions.Instance.UseChrW)
        {
            switch (escapeLetter)
            {
                case 'r':
                    return "ChrW(13)";
                case 'n':
                    return "ChrW(10)";
                case 'b':
                    return "ChrW(8)";
                case 't':
                    return "ChrW(9)";
                case 'v':
                    return "ChrW(11)";
                case 'f':
                    return "ChrW(12)";
                case '0':
                    return "ChrW(0)";
                case 'a':
                    return "ChrW(7)";
                default:
                    return "";
            }
        }
        switch (escapeLetter)
        {
            case 'r':
                return "Microsoft.VisualBasic.ControlChars.Cr";
            case 'n':
                return "Microsoft.VisualBasic.ControlChars.Lf";
            case 'b':
                return "Microsoft.VisualBasic.ControlChars.Back";
            case 't':
                return "Microsoft.VisualBasic.ControlChars.Tab";
            case 'v':
                return "Microsoft.VisualBasic.ControlChars.VerticalTab";
            case 'f':
                return "Microsoft.VisualBasic.ControlChars.FormFeed";
            case '0':
                return "Microsoft.VisualBasic.ControlChars.NullChar";
            case 'a':
                return "ChrW(7)";
            default:
                return "";
        }
    }

    /// <summary>
    /// The two forms of a quote char literal become """"c first, so that the lone double quote
    /// inside them cannot be read as opening a string during the escape and char-literal scans that
    /// follow. String escapes are then handled before char literals.
    /// </summary>
    public static void ConvertCharAndStringLiterals(ref string line)
    {
        line = CodeText.ReplaceWordOutsideLiterals(line, "'\\\"'", "\"\"\"\"c", true, true);
        line = CodeText.ReplaceWordOutsideLiterals(line, "'\"'", "\"\"\"\"c", true, true);
        ConvertStringEscapes(ref line);
        ConvertCharLiterals(ref line);
    }

    /// <summary>
    /// Walks the single quotes found outside literals and rewrites C# char literals into VB forms.
    /// It stops at the VB comment position or when a quote ends the line, and after each rewrite it
    /// moves quoteIndex past the new text so that no replacement is reread.
    /// </summary>
    private static void ConvertCharLiterals(ref string line)
    {
        int quoteIndex = -1;
        while ((quoteIndex = CodeText.IndexOfOutsideLiterals(line, "'", quoteIndex + 1, true)) > -1)
        {
            if (AppCore.CancelRequested)
                return;
            // Quotes past the VB comment position belong to a comment, so the scan ends there.
            int commentIndex = CodeText.IndexOfOutsideLiterals(line, Comments.VBCommentToken, 0, true);
            if (commentIndex > -1 && quoteIndex > commentIndex)
                return;
            if (quoteIndex == line.Length - 1)
                return;

            if (line[quoteIndex + 1] == '\\')
            {
                // Four characters form a short escape: '\\' becomes "\"c, '\'' becomes "'"c, '\"'
                // becomes """"c, and '\t' becomes ControlChars.Tab through GetControlCharacter, or
                // ChrW(9) with UseChrW.
                if (line.Length > quoteIndex + 3 && line[quoteIndex + 3] == '\'')
                {
                    char escaped = line[quoteIndex + 2];
                    if (escaped == '\\')
                    {
                        line = StringUtils.ReplaceRange(line, quoteIndex, 4, "\"\\\"c");
                        quoteIndex += 4;
                    }
                    else if (escaped == '\'')
                    {
                        line = StringUtils.ReplaceRange(line, quoteIndex, 4, "\"'\"c");
                        quoteIndex += 4;
                    }
                    else if (escaped == '"')
                    {
                        line = StringUtils.ReplaceRange(line, quoteIndex, 4, "\"\"\"\"c");
                        quoteIndex += 5;
                    }
                    else
                    {
                        string constant = GetControlCharacter(escaped, false);
                        if (constant.Length > 0)
                        {
                            line = StringUtils.ReplaceRange(line, quoteIndex, 4, constant);
                            quoteIndex += constant.Length;
                        }
                    }
                }
                else if (line.Length > quoteIndex + 4 && (line[quoteIndex + 2] == 'u' || line[quoteIndex + 2] == 'x' || line[quoteIndex + 2] == 'U'))
                {
                    bool replaced = false;
                    string hexDigits = ReadHexDigits(line, quoteIndex + 3);
                    if (hexDigits.Length == 4)
                    {
                        string constant = GetControlCharacter(GetEscapeLetter(line.Substring(quoteIndex + 3, 4)), false);
                        if (constant.Length > 0)
                        {
                            line = StringUtils.ReplaceRange(line, quoteIndex, 8, constant);
                            replaced = true;
                        }
                    }
                    if (!replaced)
                        line = StringUtils.ReplaceRange(line, quoteIndex, 4 + hexDigits.Length, "ChrW(&H" + hexDigits + ")");
                }
            }
            else if (line.Length > quoteIndex + 2 && line[quoteIndex + 2] == '\'')
            {
                if (line[quoteIndex + 1] == '"')
                {
                    line = StringUtils.ReplaceRange(line, quoteIndex, 3, "\"\"\"\"c");
                    quoteIndex += 5;
                }
                else
                {
                    line = StringUtils.ReplaceRange(line, quoteIndex, 1, "\"");
                    line = StringUtils.ReplaceRange(line, quoteIndex + 2, 1, "\"c");
                    quoteIndex += 4;
                }
            }
        }
    }

    /// <summary>
    /// Walks backslashes that lie inside string literals and replaces each escape either in place
    /// or by splitting the string around a VB expression. The scan restarts one past the current
    /// backslash, so replacement text that holds no backslash is never reread.
    /// </summary>
    private static void ConvertStringEscapes(ref string line)
    {
        int backslashIndex = -1;
        while (backslashIndex + 1 < line.Length && (backslashIndex = line.IndexOf('\\', backslashIndex + 1)) > 0)
        {
            if (AppCore.CancelRequested)
                return;
            if (line.Length < backslashIndex + 2)
                return;
            if (!CodeText.IsInStringLiteral(line, backslashIndex))
                continue;

            // A \r\n pair is taken as one unit and becomes vbCrLf, so "a\r\nb" becomes "a" +
            // vbCrLf + "b".
            if (line.Length > backslashIndex + 3 && line.Substring(backslashIndex, 4) == "\\r\\n")
            {
                SpliceIntoString(ref line, ref backslashIndex, 4, "vbCrLf");
            }
            else if (line[backslashIndex + 1] == 'u' || line[backslashIndex + 1] == 'x' || line[backslashIndex + 1] == 'U')
            {
                if (line.Length > backslashIndex + 2)
                {
                    bool replaced = false;
                    string hexDigits = ReadHexDigits(line, backslashIndex + 2);
                    if (hexDigits.Length == 4)
                    {
                        char escapeLetter = GetEscapeLetter(line.Substring(backslashIndex + 2, 4));
                        if (escapeLetter != 0)
                        {
                            line = StringUtils.ReplaceRange(line, backslashIndex + 1, 5, escapeLetter.ToString());
                            backslashIndex--;
                            replaced = true;
                        }
                    }
                    if (!replaced)
                        SpliceIntoString(ref line, ref backslashIndex, 2 + hexDigits.Length, "ChrW(&H" + hexDigits + ").ToString()");
                }
            }
            else
            {
                char escaped = line[backslashIndex + 1];
                if (escaped == '\\')
                {
                    // Backslash and quote escapes become the TempBackslash and TempDoubleQuote
                    // tokens, which RestoreTempEscapes finishes, while \' needs no escape in VB
                    // and becomes a plain quote.
                    line = StringUtils.ReplaceRange(line, backslashIndex, 2, TempBackslash);
                }
                else if (escaped == '\'')
                {
                    line = StringUtils.ReplaceRange(line, backslashIndex, 2, "'");
                }
                else if (escaped == '"')
                {
                    line = StringUtils.ReplaceRange(line, backslashIndex, 2, TempDoubleQuote);
                }
                else
                {
                    // Other letters use the String constants form and are spliced out of the
                    // literal. An unknown letter gives no constant and is left as it is.
                    string constant = GetControlCharacter(escaped, true);
                    if (constant.Length > 0)
                        SpliceIntoString(ref line, ref backslashIndex, 2, constant);
                }
            }
        }
    }

    /// <summary>
    /// Replaces length characters at index inside a string literal with a VB expression joined by
    /// +. If the escape sits right after the opening quote (one not part of a doubled ""), that
    /// quote is removed and no "\" + " prefix is needed; a closing quote right after the escape is
    /// handled the same way. For "a\tb" the result is "a" + vbTab + "b", and for "\tb" it is vbTab
    /// + "b". index is kept pointing at the start of the expression.
    /// </summary>
    private static void SpliceIntoString(ref string line, ref int index, int length, string expression)
    {
        string prefix = "";
        if (index > 0)
        {
            if (line[index - 1] == '"' && (index < 2 || line[index - 2] != '"'))
            {
                line = line.Remove(index - 1, 1);
                index = index - 1;
            }
            else
            {
                prefix = "\" + ";
            }
        }
        string suffix = "";
        if (line.Length > index + length)
        {
            if (line[index + length] == '"')
                line = line.Remove(index + length, 1);
            else
                suffix = " + \"";
        }
        line = StringUtils.ReplaceRange(line, index, length, prefix + expression + suffix);
    }

    /// <summary>
    /// Reads the hex digits that follow the escape letter just before startIndex, stopping at the
    /// first non-hex character. 'u' and 'x' allow at most 4 digits and 'U' at most 8, so "\x41z"
    /// yields "41", and a line that ends first yields whatever digits remain.
    /// </summary>
    private static string ReadHexDigits(string text, int startIndex)
    {
        char marker = text[startIndex - 1];
        for (int charIndex = startIndex; charIndex < text.Length; charIndex++)
        {
            if ((marker == 'u' || marker == 'x') && charIndex == startIndex + 4)
                return text.Substring(startIndex, 4);
            if (marker == 'U' && charIndex == startIndex + 8)
                return text.Substring(startIndex, 8);
            if (CharacterSets.HexDigits.IndexOf(text[charIndex]) == -1)
                return text.Substring(startIndex, charIndex - startIndex);
        }
        return text.Substring(startIndex);
    }

    /// <summary>
    /// VB's Char type has no arithmetic, so a char variable at startIndex..endIndex that takes part
    /// in arithmetic, bitwise operations or comparisons with numbers is wrapped in AscW(...). The
    /// operator before the variable is inspected first, then the one after. "c += 1" and "c -= 1"
    /// are whole statements and become "c = ChrW(AscW(c) + 1)" and "c = ChrW(AscW(c) - 1)". When
    /// wrapped, startIndex and endIndex are moved to the variable inside the call.
    /// </summary>
    public static void ConvertCharArithmetic(ref string line, string variableName, ref int startIndex, ref int endIndex)
    {
        string compactLine = StringUtils.RemoveWhitespace(line);
        if (compactLine == StringUtils.RemoveWhitespace(variableName) + "+=1")
        {
            line = CodeText.GetLeadingWhitespace(line) + variableName + " = ChrW(AscW(" + variableName + ") + 1)";
            return;
        }
        if (compactLine == StringUtils.RemoveWhitespace(variableName) + "-=1")
        {
            line = CodeText.GetLeadingWhitespace(line) + variableName + " = ChrW(AscW(" + variableName + ") - 1)";
            return;
        }

        bool needsAscW = false;
        if (startIndex > 0)
        {
            bool isComparison = false;
            // A char used as the bound of a For loop ("For i = 0 To c") has to be numeric.
            if (CodeText.StartsWithAtIndex(line, 0, "For ", true, true) && CodeText.EndsWithAtIndex(line, startIndex - 1, " To", true, true))
            {
                needsAscW = true;
            }
            else
            {
                int operatorIndex;
                char prior = CodeText.PreviousNonWhitespaceChar(line, startIndex - 1);
                switch (prior)
                {
                    case '=':
                        {
                            operatorIndex = line.LastIndexOf(prior, startIndex);
                            if (operatorIndex <= 0)
                                break;
                            // "==" or "!=" is a comparison, and the char is wrapped only when the
                            // other side is a numeric literal or numeric-typed: "n == c" with n an
                            // int gives "n == AscW(c)".
                            if (line[operatorIndex - 1] == '=' || line[operatorIndex - 1] == '!')
                            {
                                isComparison = true;
                                string leftOperand = CodeParser.GetOperandBefore(line, operatorIndex - 1, OperandOptions.None);
                                string baseType, genericPart, arraySuffix;
                                if (TypeAnalysis.IsNumericLiteral(leftOperand))
                                    needsAscW = true;
                                else if (TypeAnalysis.TryGetExpressionType(leftOperand, out baseType, out genericPart, out arraySuffix, false, false) && TypeAnalysis.IsNumericType(baseType, genericPart))
                                    needsAscW = true;
                                break;
                            }
                            // The other '=' forms are compound assignments. "-=" always wraps,
                            // "&=" and "|=" wrap (but not "&&" or "||"), "+=" wraps unless the
                            // assigned text is a string literal, and "<=" or ">=" only mark a
                            // comparison.
                            switch (line[operatorIndex - 1])
                            {
                                case '+':
                                    if (endIndex < line.Length && CodeText.StartsWithAtIndex(line, endIndex, '.', true))
                                        break;
                                    operatorIndex = line.LastIndexOf('+', startIndex);
                                    string assignedText = line.Substring(0, operatorIndex).Trim();
                                    if (assignedText.Length > 0 && TypeAnalysis.GetLiteralKind(assignedText) != LiteralKind.String)
                                        needsAscW = true;
                                    break;
                                case '-':
                                    if (endIndex < line.Length && CodeText.StartsWithAtIndex(line, endIndex, '.', true))
                                        break;
                                    needsAscW = true;
                                    break;
                                case '&':
                                    operatorIndex = line.LastIndexOf('&', startIndex);
                                    if (operatorIndex > 0 && line[operatorIndex - 1] != '&')
                                        needsAscW = true;
                                    break;
                                case '|':
                                    operatorIndex = line.LastIndexOf('|', startIndex);
                                    if (operatorIndex > 0 && line[operatorIndex - 1] != '|')
                                        needsAscW = true;
                                    break;
                                case '<':
                                case '>':
                                    isComparison = true;
                                    break;
                            }
                            break;
                        }
                    case '+':
                        {
                            // A '.' after the variable means a member access such as c.ToString(),
                            // which works on Char as it is.
                            if (endIndex < line.Length && CodeText.StartsWithAtIndex(line, endIndex, '.', true))
                                break;
                            operatorIndex = line.LastIndexOf(prior, startIndex);
                            string leftOperand = CodeParser.GetOperandBefore(line, operatorIndex, OperandOptions.None).Trim();
                            if (leftOperand.Length > 0 && TypeAnalysis.GetLiteralKind(leftOperand) != LiteralKind.String)
                                needsAscW = true;
                            break;
                        }
                    case '-':
                        if (endIndex < line.Length && CodeText.StartsWithAtIndex(line, endIndex, '.', true))
                            break;
                        needsAscW = true;
                        break;
                    case '&':
                        {
                            operatorIndex = line.LastIndexOf('&', startIndex);
                            // A single '&' or '|' before the char is bitwise and wraps, unless the
                            // char is followed by a comparison ('<', '>', "==" or "!="), in which
                            // case it is the left side of that comparison.
                            char following = CodeText.NextNonWhitespaceChar(line, endIndex);
                            int followingIndex = line.IndexOf(following, endIndex);
                            bool followedByComparison = false;
                            if (followingIndex + 1 < line.Length)
                            {
                                if (following == '<' || following == '>')
                                    followedByComparison = true;
                                else if (following == '=' || following == '!')
                                    followedByComparison = CodeText.NextNonWhitespaceChar(line, followingIndex + 1) == '=';
                            }
                            if (!followedByComparison && operatorIndex > 0 && line[operatorIndex - 1] != '&')
                                needsAscW = true;
                            break;
                        }
                    case '|':
                        {
                            operatorIndex = line.LastIndexOf('|', startIndex);
                            char following = CodeText.NextNonWhitespaceChar(line, endIndex);
                            int followingIndex = line.IndexOf(following, endIndex);
                            bool followedByComparison = false;
                            if (followingIndex + 1 < line.Length)
                            {
                                if (following == '<' || following == '>')
                                    followedByComparison = true;
                                else if (following == '=' || following == '!')
                                    followedByComparison = CodeText.NextNonWhitespaceChar(line, followingIndex + 1) == '=';
                            }
                            if (!followedByComparison && operatorIndex > 0 && line[operatorIndex - 1] != '|')
                                needsAscW = true;
                            break;
                        }
                    case '^':
                        needsAscW = true;
                        break;
                    case '<':
                    case '>':
                        {
                            operatorIndex = line.LastIndexOf(prior, startIndex);
                            // "<<" or ">>" is a shift and always wraps. Other '<' or '>'
                            // comparisons wrap only against a numeric left operand, and otherwise
                            // mark a comparison, which stops a later '&' or '|' from wrapping.
                            if (operatorIndex > 0 && line[operatorIndex - 1] == prior)
                            {
                                needsAscW = true;
                                break;
                            }
                            string leftOperand = CodeParser.GetOperandBefore(line, operatorIndex, OperandOptions.None);
                            string baseType, genericPart, arraySuffix;
                            if (TypeAnalysis.IsNumericLiteral(leftOperand))
                                needsAscW = true;
                            else if (TypeAnalysis.TryGetExpressionType(leftOperand, out baseType, out genericPart, out arraySuffix, false, false) && TypeAnalysis.IsNumericType(baseType, genericPart))
                                needsAscW = true;
                            else
                                isComparison = true;
                            break;
                        }
                }
            }

            // The operator after the variable is checked only when the one before did not already
            // require AscW.
            if (!needsAscW && endIndex < line.Length)
            {
                if (CodeText.StartsWithAtIndex(line, 0, "For ", true, true) && CodeText.StartsWithAtIndex(line, endIndex, "To ", true, true))
                {
                    needsAscW = true;
                }
                else
                {
                    int operatorIndex;
                    char following = CodeText.NextNonWhitespaceChar(line, endIndex);
                    switch (following)
                    {
                        case '!':
                        case '=':
                            {
                                operatorIndex = line.IndexOf(following, startIndex);
                                if (operatorIndex >= line.Length - 1 || line[operatorIndex + 1] != '=')
                                    break;
                                char afterOperator = CodeText.NextNonWhitespaceChar(line, operatorIndex + 2);
                                // A right side that starts with '&' (as in an &H literal) or a
                                // digit is numeric: "c == 10" becomes "AscW(c) == 10".
                                if (afterOperator == '&' || char.IsDigit(afterOperator))
                                {
                                    needsAscW = true;
                                    break;
                                }
                                string rightOperand = CodeParser.GetOperandAfter(line, operatorIndex + 1, OperandOptions.None);
                                if (rightOperand.Length <= 0)
                                    break;
                                string baseType, genericPart, arraySuffix;
                                if (TypeAnalysis.IsNumericLiteral(rightOperand))
                                    needsAscW = true;
                                else if (TypeAnalysis.TryGetExpressionType(rightOperand, out baseType, out genericPart, out arraySuffix, false, false) && TypeAnalysis.IsNumericType(baseType, genericPart))
                                    needsAscW = true;
                                break;
                            }
                        case '+':
                            {
                                operatorIndex = line.IndexOf(following, startIndex);
                                string rightOperand = CodeParser.GetOperandAfter(line, operatorIndex, OperandOptions.None).Trim();
                                if (rightOperand.Length > 0 && TypeAnalysis.GetLiteralKind(rightOperand) != LiteralKind.String)
                                    needsAscW = true;
                                break;
                            }
                        case '-':
                            needsAscW = true;
                            break;
                        case '&':
                            operatorIndex = line.IndexOf('&', startIndex);
                            if (!isComparison && operatorIndex < line.Length - 1 && line[operatorIndex + 1] != '&')
                                needsAscW = true;
                            break;
                        case '|':
                            operatorIndex = line.IndexOf('|', startIndex);
                            if (!isComparison && operatorIndex < line.Length - 1 && line[operatorIndex + 1] != '|')
                                needsAscW = true;
                            break;
                        case '^':
                            needsAscW = true;
                            break;
                        case '<':
                        case '>':
                            {
                                operatorIndex = line.IndexOf(following, startIndex);
                                if (operatorIndex < line.Length - 1 && line[operatorIndex + 1] == following)
                                {
                                    needsAscW = true;
                                    break;
                                }
                                char afterOperator = CodeText.NextNonWhitespaceChar(line, operatorIndex + 1);
                                if (afterOperator == '&' || char.IsDigit(afterOperator))
                                {
                                    needsAscW = true;
                                    break;
                                }
                                int operatorLength;
                                if (afterOperator == '=')
                                    operatorLength = 2;
                                else
                                    operatorLength = 1;
                                string rightOperand = CodeParser.GetOperandAfter(line, operatorIndex + (operatorLength - 1), OperandOptions.None);
                                if (rightOperand.Length <= 0)
                                    break;
                                string baseType, genericPart, arraySuffix;
                                if (TypeAnalysis.IsNumericLiteral(rightOperand))
                                    needsAscW = true;
                                else if (TypeAnalysis.TryGetExpressionType(rightOperand, out baseType, out genericPart, out arraySuffix, false, false) && TypeAnalysis.IsNumericType(baseType, genericPart))
                                    needsAscW = true;
                                break;
                            }
                    }
                }
            }

            // The ')' is inserted first so that startIndex is still valid for the "AscW(" insert.
            // For "x = c - 1" with startIndex 4 and endIndex 5 the result is "x = AscW(c) - 1",
            // with startIndex 9 and endIndex 10.
            if (needsAscW)
            {
                if (endIndex == line.Length)
                    line = line + ")";
                else
                    line = line.Insert(endIndex, ")");
                line = line.Insert(startIndex, "AscW(");
                startIndex = startIndex + "AscW(".Length;
                endIndex = startIndex + variableName.Length;
            }
        }
    }

    /// <summary>
    /// Converts a == or != next to operand at startIndex..endIndex, where the operand may be on
    /// either side, into vbOperator (such as Is or IsNot) or into a methodName call, prefixing Not
    /// for != when the VB form is not IsNot. Value-typed operands are left alone. The finally block
    /// restores the original line and indices whenever nothing was converted, which undoes any
    /// spaces inserted along the way.
    /// </summary>
    public static void ConvertEqualityOperator(ref string line, string operand, string csOperator, string vbOperator, string methodName, string typeName, ref int startIndex, ref int endIndex)
    {
        int operatorLength = csOperator.Length;
        string originalLine = line;
        bool changed = false;
        int originalStart = startIndex;
        int originalEnd = endIndex;
        try
        {
            // Operand on the left, operator after it: spaces are added around the operator so that
            // the four-character " == " slice used by the method form below is exact, for example
            // "x==y" becomes "x == y".
            if (endIndex < line.Length && CodeText.StartsWithAtIndex(line, endIndex, csOperator, true, true))
            {
                int operatorIndex = StringUtils.IndexOfOrdinal(line, csOperator, endIndex);
                if (line[operatorIndex - 1] != ' ')
                {
                    line = line.Insert(operatorIndex, " ");
                    operatorIndex++;
                }
                if (operatorIndex < line.Length - operatorLength && line[operatorIndex + operatorLength] != ' ')
                    line = line.Insert(operatorIndex + operatorLength, " ");

                string rightOperand = CodeParser.GetOperandAfter(line, operatorIndex + operatorLength - 1, OperandOptions.None).Trim();
                if (rightOperand.Length == 0)
                    return;
                string baseType, genericPart, arraySuffix;
                if (TypeAnalysis.TryGetExpressionType(rightOperand, out baseType, out genericPart, out arraySuffix, false, false) && genericPart.Length == 0 && arraySuffix.Length == 0 && PostConversionAction.IsValueTypeName(baseType))
                    return;
                if (startIndex > 0)
                {
                    // A prefix operator character before the operand means it belongs to a larger
                    // expression, as with b in "a + b == c", so the line is not changed.
                    char prior = CodeText.PreviousNonWhitespaceChar(line, startIndex - 1);
                    if (PrefixOperatorChars.Contains(prior))
                        return;
                }
                string rightType = CodeParser.GetCastType(rightOperand);
                if (rightType.Length > 0 && TypeAnalysis.IsValueType(rightType))
                    return;

                changed = true;
                if (vbOperator.Length > 0)
                {
                    // "x == y" becomes "x Is y". In the method form, the right operand gets a ')'
                    // and " == " becomes ".Equals(", giving "x.Equals(y)".
                    line = StringUtils.ReplaceRange(line, operatorIndex, operatorLength, vbOperator);
                }
                else if (methodName.Length > 0)
                {
                    int rightIndex = StringUtils.IndexOfOrdinal(line, rightOperand, operatorIndex);
                    line = StringUtils.ReplaceRange(line, rightIndex, rightOperand.Length, rightOperand + ")");
                    line = StringUtils.ReplaceRange(line, operatorIndex - 1, 4, "." + methodName + "(");
                }
                // Without IsNot, inequality is expressed by negating the operand: "x != y" with
                // Equals becomes "Not x.Equals(y)", and both indices shift by 4 for the "Not "
                // text.
                if (csOperator == "!=" && vbOperator != VBKeywords.IsNot)
                {
                    string negated = "Not " + operand;
                    int shift = "Not".Length + 1;
                    line = StringUtils.ReplaceRange(line, startIndex, operand.Length, negated);
                    startIndex = startIndex + shift;
                    endIndex = endIndex + shift;
                }
            }

            // Operand on the right, operator before it. A '.' or '[' after the operand means it is
            // only the start of a longer expression, so nothing changes.
            if (CodeText.EndsWithAtIndex(line, startIndex - 1, csOperator, true, true))
            {
                int operatorIndex = StringUtils.LastIndexOfOrdinal(line, csOperator, startIndex);
                if (endIndex < line.Length)
                {
                    char following = CodeText.NextNonWhitespaceChar(line, endIndex);
                    if (following == '.' || following == '[')
                        return;
                }
                if (operatorIndex > 0 && line[operatorIndex - 1] != ' ')
                {
                    line = line.Insert(operatorIndex, " ");
                    operatorIndex++;
                    startIndex = startIndex + 1;
                    endIndex = endIndex + 1;
                }
                string leftOperand = CodeParser.GetOperandBefore(line, operatorIndex - 1, OperandOptions.None).Trim();
                string baseType, genericPart, arraySuffix;
                if (TypeAnalysis.TryGetExpressionType(leftOperand, out baseType, out genericPart, out arraySuffix, false, false) && genericPart.Length == 0 && arraySuffix.Length == 0 && PostConversionAction.IsValueTypeName(baseType))
                    return;
                int castEnd;
                string castType, castExpression;
                if (leftOperand.StartsWith('(') && StatementParsers.TryParseCast(ref leftOperand, 0, out castEnd, out castType, out castExpression) && PostConversionAction.IsValueTypeName(PostConversionAction.ConvertTypeNameToVB(castType)))
                    return;
                // A member access on the left that ValueTypeAnalysis reports as a value-type
                // member is skipped unless the operand is Nothing or the method is Equals.
                if (operand != VBKeywords.Nothing && leftOperand.Length > 0 && leftOperand.IndexOf('.') > -1 && methodName != "Equals" && ValueTypeAnalysis.Instance.IsValueTypeMember(leftOperand, typeName))
                    return;
                if (line[operatorIndex + operatorLength] != ' ')
                {
                    line = line.Insert(operatorIndex + operatorLength, " ");
                    startIndex = startIndex + 1;
                    endIndex = endIndex + 1;
                }

                changed = true;
                if (vbOperator.Length > 0)
                {
                    line = StringUtils.ReplaceRange(line, operatorIndex, operatorLength, vbOperator);
                    // The indices move by the difference in operator length: "Is" replacing "=="
                    // shifts 0, and "IsNot" replacing "!=" shifts 3.
                    int shift;
                    if (vbOperator.Length > operatorLength)
                        shift = vbOperator.Length - operatorLength;
                    else
                        shift = vbOperator.Length - operatorLength;
                    startIndex = startIndex + shift;
                    endIndex = endIndex + shift;
                }
                else if (methodName.Length > 0)
                {
                    // The method form shifts the indices by 1 for the ')' and then by
                    // methodName.Length - 2, since the 4 characters " == " become
                    // methodName.Length + 2 characters. With Equals the total shift is 5.
                    int operandIndex = StringUtils.IndexOfOrdinal(line, operand, operatorIndex);
                    line = StringUtils.ReplaceRange(line, operandIndex, operand.Length, operand + ")");
                    startIndex = startIndex + 1;
                    endIndex = endIndex + 1;
                    line = StringUtils.ReplaceRange(line, operatorIndex - 1, 4, "." + methodName + "(");
                    int shift = methodName.Length - 2;
                    startIndex = startIndex + shift;
                    endIndex = endIndex + shift;
                }
                if (csOperator == "!=")
                {
                    // When a value-type cast stands on the left of != with a non-Nothing operand,
                    // no Not is added.
                    if (operand != VBKeywords.Nothing)
                    {
                        string leftType = CodeParser.GetCastType(leftOperand);
                        if (leftType.Length > 0 && TypeAnalysis.IsValueType(leftType))
                            return;
                    }
                    if (vbOperator != VBKeywords.IsNot)
                    {
                        // "Not " is placed before the left operand, found as the last occurrence
                        // outside literals before the operator.
                        int leftIndex = CodeText.LastIndexOfOutsideLiterals(line, leftOperand, operatorIndex, true);
                        line = StringUtils.ReplaceRange(line, leftIndex, leftOperand.Length, "Not " + leftOperand);
                        int shift = "Not".Length + 1;
                        startIndex = startIndex + shift;
                        endIndex = endIndex + shift;
                    }
                }
            }
        }
        finally
        {
            if (!changed)
            {
                line = originalLine;
                startIndex = originalStart;
                endIndex = originalEnd;
            }
        }
    }

    /// <summary>
    /// A quick exit when the line has neither operator; otherwise "x == Nothing" becomes "x Is
    /// Nothing" and "x != Nothing" becomes "x IsNot Nothing". The == pass runs first, and both
    /// passes share the moving indices.
    /// </summary>
    public static void ConvertReferenceComparison(ref string line, string operand, string typeName, ref int startIndex, ref int endIndex)
    {
        if (StringUtils.IndexOfOrdinal(line, "==") == -1 && StringUtils.IndexOfOrdinal(line, "!=") == -1)
            return;
        ConvertEqualityOperator(ref line, operand, "==", VBKeywords.Is, "", typeName, ref startIndex, ref endIndex);
        ConvertEqualityOperator(ref line, operand, "!=", VBKeywords.IsNot, "", typeName, ref startIndex, ref endIndex);
    }

    /// <summary>
    /// Replaces each hex prefix found outside literals that is not part of an identifier (no
    /// letter, digit or '_' before it) with "&amp;H". A prefix at position 0 is skipped, and one
    /// with nothing after it ends the scan.
    /// </summary>
    public static void ConvertHexLiterals(ref string line)
    {
        int prefixIndex = -1;
        while ((prefixIndex = CodeText.IndexOfOutsideLiterals(line, "0X", prefixIndex + 1, false)) > -1)
        {
            if (AppCore.CancelRequested)
                return;
            if (prefixIndex == 0)
                continue;
            if (prefixIndex + 1 == line.Length - 1)
                return;
            if (!char.IsLetter(line[prefixIndex - 1]) && !char.IsDigit(line[prefixIndex - 1]) && line[prefixIndex - 1] != '_')
            {
                line = StringUtils.ReplaceRange(line, prefixIndex, 2, "&H");
                // Leading zeros are dropped while another digit or letter follows, but a zero
                // directly before a type suffix letter (I, L, S or U) is kept: "0x00FF" becomes
                // "&HFF", "0x0L" becomes "&H0L", and "0x0" stays "&H0".
                for (int digitIndex = prefixIndex + 2; digitIndex < line.Length; digitIndex++)
                {
                    if (line[digitIndex] != '0')
                        break;
                    if (digitIndex + 1 < line.Length && (char.IsLetter(line[digitIndex + 1]) || char.IsDigit(line[digitIndex + 1])))
                    {
                        char suffix = char.ToUpper(line[digitIndex + 1]);
                        if (suffix == 'I' || suffix == 'L' || suffix == 'S' || suffix == 'U')
                            continue;
                        line = line.Remove(digitIndex, 1);
                        digitIndex--;
                    }
                }
                // A '&' just before the literal gets a space, so "a &0xF" becomes "a & &HF" and
                // not "a &&HF".
                if (prefixIndex > 0 && line[prefixIndex - 1] == '&')
                    line = line.Insert(prefixIndex, " ");
            }
        }
    }

    /// <summary>
    /// Does the same for binary prefixes, giving "&amp;B", with no zero stripping.
    /// </summary>
    public static void ConvertBinaryLiterals(ref string line)
    {
        int prefixIndex = -1;
        while ((prefixIndex = CodeText.IndexOfOutsideLiterals(line, "0b", prefixIndex + 1, false)) > -1)
        {
            if (AppCore.CancelRequested)
                return;
            if (prefixIndex == 0)
                continue;
            if (prefixIndex + 1 == line.Length - 1)
                return;
            if (!char.IsLetter(line[prefixIndex - 1]) && !char.IsDigit(line[prefixIndex - 1]) && line[prefixIndex - 1] != '_')
            {
                line = StringUtils.ReplaceRange(line, prefixIndex, 2, "&B");
                if (prefixIndex > 0 && line[prefixIndex - 1] == '&')
                    line = line.Insert(prefixIndex, " ");
            }
        }
    }

    /// <summary>
    /// Adds an explicit qualifier to a bare field or property reference at index: typeName for
    /// shared members or members of a module, "Me" otherwise. "count = 1" at index 0 becomes
    /// "Me.count = 1", index moves to 3, and addedQualifier returns "Me". A name that already has a
    /// qualifier, or that is not a known field or property, is left alone.
    /// </summary>
    public static bool QualifyMemberReference(ref string line, string memberName, string existingQualifier, ref int index, bool isShared, bool isInModule, string typeName, out string addedQualifier)
    {
        addedQualifier = "";
        if (existingQualifier.Length > 0)
            return false;
        if (SymbolTable.Instance.IsField(memberName) || SymbolTable.Instance.IsProperty(memberName))
        {
            if (isShared || isInModule)
                addedQualifier = typeName;
            else
                addedQualifier = VBKeywords.Me;
            line = line.Insert(index, addedQualifier + ".");
            index = index + (addedQualifier.Length + 1);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Maps four hex digits, in either letter case, back to a short escape letter for the control
    /// codes that have one. Anything else returns '\0', which callers take as "no short form" and
    /// answer with ChrW.
    /// </summary>
    private static char GetEscapeLetter(string hexDigits)
    {
        switch (hexDigits.ToUpper())
        {
            case "000D":
                return 'r';
            case "000A":
                return 'n';
            case "000C":
                return 'f';
            case "000B":
                return 'v';
            case "0009":
                return 't';
            case "0008":
                return 'b';
            default:
                return '\0';
        }
    }

    /// <summary>
    /// Rewrites C# logical and bitwise operators in a fixed order: '^' to Xor, "&amp;&amp;" and
    /// "||" to AndAlso and OrElse, single '&amp;' and '|' to And and Or, then '!' and '~' to Not.
    /// The doubled operators are replaced before the single ones so that those scans never see half
    /// of "&amp;&amp;" or "||".
    /// </summary>
    public static void ConvertLogicalOperators(ref string line)
    {
        int caretIndex = -1;
        while ((caretIndex = CodeText.IndexOfOutsideLiterals(line, '^', caretIndex + 1)) > -1)
        {
            if (AppCore.CancelRequested)
                return;
            if (caretIndex > 0)
            {
                char prior = CodeText.PreviousNonWhitespaceChar(line, caretIndex - 1);
                // A '^' after '[' is C#'s index-from-end operator (as in items[^1]), and one after
                // '.' is not binary, so both are skipped.
                if (prior == '.' || prior == '[')
                    continue;
            }
            if (caretIndex + 1 < line.Length && line[caretIndex + 1] == '=')
            {
                string target = CodeParser.GetOperandBefore(line, caretIndex, OperandOptions.None).Trim();
                // "a ^= b" becomes "a = a Xor b", and the doubled spaces left by the splice are
                // then collapsed.
                line = StringUtils.ReplaceRange(line, caretIndex, "^=".Length, " = " + target + " Xor ");
                CodeText.RemoveDoubleSpaces(ref line);
            }
            else
            {
                if (CodeText.LastIndexOfWordOutsideLiterals(line, "Operator", caretIndex, true) == -1)
                {
                    string leftOperand = CodeParser.GetOperandBefore(line, caretIndex, OperandOptions.None).Trim();
                    if (leftOperand.Length > 0)
                    {
                        int leftIndex = StringUtils.LastIndexOfOrdinal(line, leftOperand, caretIndex);
                        if (leftIndex > 0)
                        {
                            string before = line.Substring(0, leftIndex).TrimEnd();
                            // C# '^' binds tighter than "&&", "||" and '|', whereas VB's Xor binds
                            // looser than AndAlso, OrElse and Or. So "a && b ^ c" is written "a &&
                            // (b Xor c)". Inside an Operator declaration no parentheses are added.
                            bool needsParentheses = StringUtils.EndsWithOrdinal(before, "&&") || StringUtils.EndsWithOrdinal(before, "||") || before.EndsWith('|');
                            string rightOperand = CodeParser.GetOperandAfter(line, caretIndex, OperandOptions.None).Trim();
                            int rightEnd = StringUtils.IndexOfOrdinal(line, rightOperand, caretIndex) + rightOperand.Length;
                            if (!needsParentheses && rightEnd < line.Length)
                            {
                                string after = line.Substring(rightEnd).TrimStart();
                                needsParentheses = StringUtils.StartsWithOrdinal(after, "&&") || StringUtils.StartsWithOrdinal(after, "||") || after.StartsWith('|');
                            }
                            if (needsParentheses)
                            {
                                line = line.Insert(rightEnd, ")");
                                line = line.Insert(leftIndex, "(");
                                caretIndex++;
                            }
                        }
                    }
                }
                line = StringUtils.ReplaceCharAt(line, caretIndex, " Xor ");
            }
        }

        line = CodeText.ReplaceWordOutsideLiterals(line, "&&", " AndAlso ", true, true);
        line = CodeText.ReplaceWordOutsideLiterals(line, "||", " OrElse ", true, true);

        int ampersandIndex = -1;
        while ((ampersandIndex = CodeText.IndexOfOutsideLiterals(line, '&', ampersandIndex + 1)) > -1)
        {
            if (AppCore.CancelRequested)
                return;
            if (ampersandIndex > 0)
            {
                char prior = CodeText.PreviousNonWhitespaceChar(line, ampersandIndex - 1);
                // A '&' counts as binary only after an identifier character, ')', ']' or a quote.
                // Other '&' characters, and the "&H" of hex literals, are skipped.
                if (!char.IsLetter(prior) && !char.IsDigit(prior) && prior != '_' && prior != ')' && prior != ']' && prior != '"')
                    continue;
            }
            if (ampersandIndex + 1 >= line.Length || line[ampersandIndex + 1] != 'H')
            {
                if (ampersandIndex + 1 < line.Length && line[ampersandIndex + 1] == '=')
                {
                    string target = CodeParser.GetOperandBefore(line, ampersandIndex, OperandOptions.None);
                    if (CodeText.LastIndexOfOutsideLiterals(line, target, ampersandIndex, true) > -1)
                    {
                        string spacer;
                        if (line[ampersandIndex + 2] != ' ')
                            spacer = " ";
                        else
                            spacer = "";
                        // "a &= b" becomes "a = a And b"; the spacer adds a space when the
                        // original had none after "&=".
                        line = StringUtils.ReplaceRange(line, ampersandIndex, 2, "= " + target + " And" + spacer);
                    }
                }
                else
                {
                    line = StringUtils.ReplaceCharAt(line, ampersandIndex, " And ");
                }
            }
        }
        // ConverterTempAmpersand becomes '&' only after the And scan has finished, so that
        // ampersand is never rewritten as And.
        line = line.Replace("ConverterTempAmpersand", "&");

        int pipeIndex = -1;
        while ((pipeIndex = CodeText.IndexOfOutsideLiterals(line, '|', pipeIndex + 1)) > -1)
        {
            if (AppCore.CancelRequested)
                return;
            if (pipeIndex + 1 < line.Length && line[pipeIndex + 1] == '=')
            {
                string target = CodeParser.GetOperandBefore(line, pipeIndex, OperandOptions.None);
                if (CodeText.LastIndexOfOutsideLiterals(line, target, pipeIndex, true) > -1)
                {
                    string spacer;
                    if (line[pipeIndex + 2] != ' ')
                        spacer = " ";
                    else
                        spacer = "";
                    line = StringUtils.ReplaceRange(line, pipeIndex, 2, "= " + target + " Or" + spacer);
                }
            }
            else
            {
                if (CodeText.LastIndexOfWordOutsideLiterals(line, "Operator", pipeIndex, true) == -1)
                {
                    string leftOperand = CodeParser.GetOperandBefore(line, pipeIndex, OperandOptions.None).Trim();
                    if (leftOperand.Length > 0)
                    {
                        int leftIndex = StringUtils.LastIndexOfOrdinal(line, leftOperand, pipeIndex);
                        if (leftIndex > 0)
                        {
                            // C# '|' binds tighter than "&&", which by now reads AndAlso, while
                            // VB's Or binds looser, so "a AndAlso b | c" becomes "a AndAlso (b Or
                            // c)".
                            bool needsParentheses = StringUtils.EndsWithOrdinal(line.Substring(0, leftIndex).TrimEnd(), "AndAlso");
                            string rightOperand = CodeParser.GetOperandAfter(line, pipeIndex, OperandOptions.None).Trim();
                            int rightEnd = StringUtils.IndexOfOrdinal(line, rightOperand, pipeIndex) + rightOperand.Length;
                            if (!needsParentheses && rightEnd < line.Length)
                                needsParentheses = StringUtils.StartsWithOrdinal(line.Substring(rightEnd).TrimStart(), "AndAlso");
                            if (needsParentheses)
                            {
                                line = line.Insert(rightEnd, ")");
                                line = line.Insert(leftIndex, "(");
                                pipeIndex++;
                            }
                        }
                    }
                }
                line = StringUtils.ReplaceCharAt(line, pipeIndex, " Or ");
            }
        }

        foreach (string notOperator in new string[] { "!", "~" })
        {
            // The space after a unary operator is removed first so that the operand read below
            // starts right after it.
            line = CodeText.ReplaceWordOutsideLiterals(line, notOperator + " ", notOperator, true, true);
            int notIndex = -1;
            while ((notIndex = CodeText.IndexOfUnaryOperator(line, notOperator, notIndex + 1, true)) > -1)
            {
                if (AppCore.CancelRequested)
                    return;
                // Inside an Operator declaration the operator symbol itself becomes Not and the
                // method returns at once, skipping the remaining operators and the space cleanup.
                if (CodeText.LastIndexOfWordOutsideLiterals(line, "Operator", notIndex, true) > -1)
                {
                    line = StringUtils.ReplaceCharAt(line, notIndex, "Not");
                    return;
                }
                string operand = CodeParser.GetOperandAfter(line, notIndex, OperandOptions.None);
                if (operand.Length == 0)
                    continue;

                int operandEnd = StringUtils.IndexOfOrdinal(line, operand, notIndex + 1) + operand.Length;
                // VB's Not binds looser than comparison, so "!a == b" would read as Not (a = b).
                // Parentheses are kept unless the left side starts an expression (after '(', '[',
                // ',', '{', ')', a lone '=' assignment, or a VB keyword such as If or AndAlso) and
                // the right side ends one.
                bool parenthesizeForLeft = true;
                if (notIndex > 0)
                {
                    char prior = CodeText.PreviousNonWhitespaceChar(line, notIndex - 1);
                    if (prior == '(' || prior == '[' || prior == ',' || prior == '{')
                    {
                        parenthesizeForLeft = false;
                    }
                    else if (prior == ')')
                    {
                        parenthesizeForLeft = false;
                    }
                    else if (prior == '=')
                    {
                        int equalsIndex = line.LastIndexOf('=', notIndex - 1);
                        char beforeEquals = CodeText.PreviousNonWhitespaceChar(line, equalsIndex - 1);
                        if (beforeEquals != '=' && beforeEquals != '!')
                            parenthesizeForLeft = false;
                    }
                    else
                    {
                        string priorWord = IdentifierHelper.ParseIdentifierBefore(line, notIndex - 1);
                        if (priorWord.Length > 0)
                        {
                            switch (priorWord)
                            {
                                case "AndAlso":
                                case "OrElse":
                                case "ElseIf":
                                case "Return":
                                case "And":
                                case "Xor":
                                case "Or":
                                case "If":
                                case "While":
                                    parenthesizeForLeft = false;
                                    break;
                                default:
                                    if (KeywordHelper.IsVBKeyword(priorWord))
                                        parenthesizeForLeft = false;
                                    break;
                            }
                        }
                    }
                }

                // The right side ends the expression at the end of the line, before ')', ']', ','
                // or '}', before a keyword such as Then or AndAlso, or when a parenthesised
                // operand follows. "if (!done)" gives "if (Not done)", while "a == !b" gives "a ==
                // (Not b)".
                bool parenthesizeForRight = true;
                if (!parenthesizeForLeft)
                {
                    if (CodeText.NextNonWhitespaceChar(line, notIndex + 1) == '(')
                    {
                        parenthesizeForRight = false;
                    }
                    else if (operand.Length > 0)
                    {
                        if (operandEnd == line.Length)
                        {
                            parenthesizeForRight = false;
                        }
                        else
                        {
                            char following = CodeText.NextNonWhitespaceChar(line, operandEnd);
                            if (following == ')' || following == ']' || following == ',' || following == '}')
                            {
                                parenthesizeForRight = false;
                            }
                            else
                            {
                                string nextWord = IdentifierHelper.ParseIdentifierAt(line, operandEnd);
                                if (nextWord.Length > 0)
                                {
                                    if (nextWord == "AndAlso" || nextWord == "OrElse" || nextWord == "And" || nextWord == "Or" || nextWord == "Xor" || nextWord == "Then")
                                        parenthesizeForRight = false;
                                    else if (KeywordHelper.IsVBKeyword(nextWord))
                                        parenthesizeForRight = false;
                                }
                            }
                        }
                    }
                }

                if (parenthesizeForLeft || parenthesizeForRight)
                {
                    if (operandEnd > 0 && operand.Length > 0)
                        line = StringUtils.ReplaceRange(line, notIndex, operandEnd - notIndex, "(Not " + operand.Trim() + ")");
                    else
                        line = StringUtils.ReplaceCharAt(line, notIndex, "Not ");
                }
                else
                {
                    line = StringUtils.ReplaceCharAt(line, notIndex, "Not ");
                }
            }
        }
        CodeText.RemoveDoubleSpaces(ref line);
    }

    /// <summary>
    /// Used when the operand is on the left of == or !=. If one of these characters comes just
    /// before the operand, it belongs to a larger expression and the comparison is left alone.
    /// </summary>
    private static readonly HashSet<char> PrefixOperatorChars = new HashSet<char>() { '+', '-', '!', '~', '*', '/', '%', '<', '>' };

    /// <summary>
    /// Pairs each C# keyword with its VB form. ConvertKeywordsToVB reads it key to value and
    /// ConvertKeywordsToCSharp value to key, for example "base" to MyBase and back.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, string> KeywordMap = new Dictionary<string, string>()
    {
        { "this", "Me" },
        { CSharpKeywords.Null, VBKeywords.Nothing },
        { CSharpKeywords.Base, VBKeywords.MyBase },
        { CSharpKeywords.New, VBKeywords.New },
        { CSharpKeywords.True, "True" },
        { CSharpKeywords.False, "False" },
        { CSharpKeywords.Object, VBKeywords.Object }
    };
}
