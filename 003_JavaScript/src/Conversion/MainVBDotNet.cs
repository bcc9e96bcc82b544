/*
 * Converts individual C# loop and condition headers into VB.NET text, rewriting the caller's line
 * in place through a ref parameter. ConvertForToForNext reports through keepAsWhile when a for
 * header does not fit For...Next, and ConvertForToWhileLoop builds a Do While form that can be
 * used instead, writing initializer declarations to the output and handing iterator statements
 * back. Loop variables are registered in the shared SymbolTable.Instance with a block depth and
 * scope, so a name that is already local is neither registered nor declared again.
 * IsLimitModifiedInLoop scans the lines after a for header to see whether the loop bound changes
 * inside the body.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace InstantVBLogic
{
    internal static class MainVBDotNet
    {
        // "} while (condition);" closing a do-while block becomes "Loop While condition"
        public static void ConvertDoWhileEnd(ref string line, bool startsWithClosingBrace, string indentation, StringBuilder output)
        {
            var condition = line.Trim();
            // A leading "}" is dropped first so that the text then starts with the while keyword.
            if (startsWithClosingBrace)
            {
                condition = condition.Substring(1).TrimStart();
            }

            // Assumes the remaining text begins with "while" and removes it along with the
            // trailing semicolon, e.g. "} while (i < 10);" leaves "(i < 10)".
            condition = condition.Substring("while".Length).Trim().TrimEnd(';').TrimEnd();
            // Outer parentheses are removed only when the first "(" closes on the last character,
            // so "(a) && (b)" keeps its parentheses and stays one expression.
            if (condition.StartsWith('(') && Brackets.FindClosingBracket(condition, 0) == condition.Length - 1)
            {
                condition = condition.Substring(1, condition.Length - 2).Trim();
            }

            line = indentation + "Loop While " + condition;
        }

        /// <summary>
        /// Rewrites a C# for header as a Do While loop; initializer declarations go to output
        /// before the loop line, and the iterator statements come back through iteratorStatements
        /// for the caller to place.
        /// </summary>
        public static void ConvertForToWhileLoop(ref string line, StringBuilder output, CSharpToVbConverter blockState, out string iteratorStatements)
        {
            StatementParsers.SplitForHeader(line, out var initializer, out var condition, out var iterator);

            var indent = CodeText.GetLeadingWhitespace(line);

            if (initializer.Length > 0)
            {
                var declarations = "";
                var declaredType = "";

                // The initializer is split at commas through SplitAtTopLevel, giving one entry per
                // declarator, e.g. "int i = 0, j = 5" gives "int i = 0" and "j = 5".
                var declarators = CodeText.SplitAtTopLevel(initializer, ',', false);

                for (var index = 0; index < declarators.Count; index++)
                {
                    // The flag is true only for the first declarator, the only one that can carry
                    // the type in C#.
                    StatementParsers.SplitDeclarator(declarators[index], index == 0, out var name, out var typeName, out var value);

                    // the type of the first declarator applies to all of them
                    if (index == 0 && typeName.Length > 0)
                    {
                        declaredType = typeName;
                    }

                    // A typed declarator whose name is already a local variable becomes a plain
                    // assignment instead of a second declaration, e.g. "i = 0;".
                    if (declaredType.Length > 0 && SymbolTable.Instance.IsLocalVariable(name))
                    {
                        declarations += "\r\n" + indent + name + " = " + value + ";";
                    }
                    else
                    {
                        if (declaredType.Length > 0)
                        {
                            // A "(Of ...)" suffix is split off so that only the base name goes
                            // through ToVBTypeName, e.g. "List(Of Integer)" gives base "List" and
                            // generic part "(Of Integer)".
                            var genericPart = "";
                            var baseType = declaredType;
                            var genericIndex = StringUtils.IndexOfOrdinal(declaredType, "(Of ");
                            if (genericIndex > -1)
                            {
                                genericPart = declaredType.Substring(genericIndex);
                                baseType = declaredType.Substring(0, genericIndex).TrimEnd();
                            }

                            var vbType = PostConversionAction.ToVBTypeName(baseType);
                            // Registered at the depth of the currently open blocks and under the
                            // current method name; the last argument is true when that method has
                            // a return type.
                            SymbolTable.Instance.AddVariable(name, false, vbType, blockState.OpenBlocks.Count, false, genericPart, "", true, blockState.MethodName, blockState.MethodReturnType.Length > 0);
                        }

                        // Later declarators carry no type of their own, so the first declarator's
                        // type is put in front, turning "j = 5" into a full declaration such as
                        // "int j = 5;".
                        if (declaredType.Length > 0 && index > 0)
                        {
                            declarations += "\r\n" + indent + declaredType + " " + declarators[index].Trim() + ";";
                        }
                        else
                        {
                            declarations += "\r\n" + indent + declarators[index].Trim() + ";";
                        }
                    }
                }

                // All declarations are collected as C# statements on separate lines and translated
                // together in one TranslateCode call.
                output.Append("\r\n" + VBHelper.TranslateCode(declarations));
            }

            iteratorStatements = "";

            if (iterator.Length > 0)
            {
                // Each comma-separated iterator expression, such as "i++, j--", is translated as
                // its own statement and indented one level deeper than the loop line.
                var statements = CodeText.SplitAtTopLevel(iterator, ',', false);

                for (var index = 0; index < statements.Count; index++)
                {
                    var statement = statements[index].Trim();

                    iteratorStatements += "\r\n" + indent + CodeFormatting.IndentString + VBHelper.TranslateCode(statement + ";");
                }
            }

            // An empty condition, as in "for (;;)", has no test, so the loop becomes Do While
            // True.
            if (condition.Length == 0)
            {
                line = indent + VBKeywords.DoWhile + " True";
            }
            else
            {
                // The condition is placed in the line as C# text; it is not translated here.
                line = indent + VBKeywords.DoWhile + " " + condition;
            }
        }

        /// <summary>
        /// Case-insensitive set of VB runtime function names; ConvertForEach uses it to give an
        /// implicitly typed loop variable an explicit As clause when its name matches one of these
        /// functions.
        /// </summary>
        private static readonly HashSet<string> VisualBasicRuntimeFunctions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            // String Functions
            "Asc", "AscW", "Chr", "ChrW", "Filter", "Format", "FormatCurrency", "FormatDateTime",
            "FormatNumber", "FormatPercent", "GetChar", "InStr", "InStrRev", "Join", "LCase",
            "Left", "Len", "LSet", "LTrim", "Mid", "Replace", "Right", "RSet", "RTrim", "Space",
            "Split", "StrComp", "StrConv", "StrDup", "StrReverse", "Trim", "UCase",

            // Interaction Functions
            "AppActivate", "Beep", "DeleteSetting", "SaveSetting", "CallByName", "Choose", "Command",
            "CreateObject", "Environ", "GetAllSettings", "GetObject", "GetSetting", "IIf", "InputBox",
            "MsgBox", "Partition", "Shell", "Switch",

            // Information Functions
            "Err", "IsArray", "IsDate", "IsError", "IsNumeric", "IsReference", "QBColor", "RGB",
            "SystemTypeName", "TypeName", "VarType", "VbTypeName",

            // Array Functions (VB.NET-specific)
            "UBound", "LBound",

            // Object Functions (VB.NET-specific)
            "IsNothing", "IsDBNull",

            // Financial Functions
            "DDB", "FV", "IPmt", "IRR", "MIRR", "NPer", "NPV", "Pmt", "PPmt", "PV", "Rate",
            "SLN", "SYD",

            // Input/Output Functions
            "ChDir", "ChDrive", "CurDir", "Dir", "EOF", "FileAttr", "FileClose", "FileCopy", "FileDateTime",
            "FileGet", "FileGetObject", "FileLen", "FileOpen", "FilePut", "FilePutObject",
            "FileWidth", "FreeFile", "GetAttr", "InputString", "LineInput", "Loc", "LOF", "Input", "Kill",
            "MkDir", "Print", "PrintLine", "Rename", "Reset", "RmDir", "Seek", "SetAttr", "SPC", "TAB",
            "Unlock", "Write", "WriteLine",

            // Date/Time Functions
            "DateAdd", "DateDiff", "DatePart", "DateSerial", "DateValue", "Day", "Hour", "Minute",
            "Month", "MonthName", "Second", "TimeSerial", "TimeValue", "Weekday",
            "WeekdayName", "Year",

            // Conversion Functions
            "ErrorToString", "Val", "Hex", "Oct", "Str", "Int", "Fix", "CTypeDynamic",

            // Math Functions
            "Randomize", "Rnd",

            // Date/Time Parameters
            "DateString", "Now", "TimeOfDay", "TimeString", "Today"
        };

        /// <summary>
        /// Tries to turn a C# for header into a For...To...Step line; each shape it cannot express
        /// makes it return early with keepAsWhile set and the line unchanged.
        /// </summary>
        public static void ConvertForToForNext(ref string line, List<string> lines, int lineIndex, int blockDepth, bool checkLimit, string scopeName, bool scopeFlag, out string loopVariable, out bool keepAsWhile, out string extraStatement)
        {
            loopVariable = "";

            keepAsWhile = false;

            extraStatement = "";

            StatementParsers.SplitForHeader(line, out var initializer, out var condition, out var iterator);
            if (initializer.Length == 0)
            {
                keepAsWhile = true;

                return;
            }

            var comparisonChars = new[] { '<', '>' };

            var logicalChars = new[] { '&', '|', '^' };

            // The condition must be a single comparison using < or >, with none of the characters
            // &, | or ^; "i < n && ok" and "i != n" are both rejected.
            if (condition.Length == 0 || condition.IndexOfAny(logicalChars) > -1 || condition.IndexOfAny(comparisonChars) == -1)
            {
                keepAsWhile = true;

                return;
            }

            // The limit is the text after the first operator found, searched in the order <=, <,
            // >=, >, so "i <= max" gives "max" and not "= max".
            if (checkLimit)
            {
                var limit = "";

                var operatorIndex = CodeText.IndexOfOutsideLiterals(condition, "<=", 0);
                if (operatorIndex > -1)
                {
                    limit = condition.Substring(operatorIndex + 2).Trim();
                }
                else
                {
                    operatorIndex = CodeText.IndexOfOutsideLiterals(condition, '<', 0);
                    if (operatorIndex > -1)
                    {
                        limit = condition.Substring(operatorIndex + 1).Trim();
                    }
                    else
                    {
                        operatorIndex = CodeText.IndexOfOutsideLiterals(condition, ">=", 0);
                        if (operatorIndex > -1)
                        {
                            limit = condition.Substring(operatorIndex + 2).Trim();
                        }
                        else
                        {
                            operatorIndex = CodeText.IndexOfOutsideLiterals(condition, '>', 0);
                            if (operatorIndex > -1)
                            {
                                limit = condition.Substring(operatorIndex + 1).Trim();
                            }
                        }
                    }
                }

                // VB evaluates a For loop's end value once, so a limit that changes inside the
                // body has to stay in a while loop.
                if (limit.Length > 0 && IsLimitModifiedInLoop(lines, limit, lineIndex))
                {
                    keepAsWhile = true;

                    return;
                }
            }

            // Multiple declarators or chained assignments such as "i = j = 0" cannot become one
            // For variable.
            if (CodeText.SplitAtTopLevel(initializer, ',', false).Count > 1 || CodeText.CountChar(initializer, '=') > 1)
            {
                keepAsWhile = true;

                return;
            }

            var equalsIndex = initializer.IndexOf('=');
            if (equalsIndex == -1)
            {
                keepAsWhile = true;

                return;
            }

            // Sets loopVariable here; the returns that follow leave it set even when keepAsWhile
            // is then raised.
            StatementParsers.SplitDeclarator(initializer, true, out loopVariable, out var typeName, out var startValue);

            // Date loop variables are left as while loops.
            if (TypeAnalysis.GetPrimitiveType(typeName) == PrimitiveType.Date)
            {
                keepAsWhile = true;

                return;
            }

            var countsUp = true;

            var endValue = "";

            // The loop variable must be the left operand, so "n > i" falls to the final else and
            // stays a while loop.
            if (CodeText.StartsWithAtIndex(condition, 0, loopVariable + " <") || CodeText.StartsWithAtIndex(condition, 0, loopVariable + "<"))
            {
                countsUp = true;

                var lessIndex = condition.IndexOf('<');
                // "<=" gives an inclusive end value directly, while "<" takes one off the end
                // value, e.g. "i < 10" gives To 9.
                if (condition[lessIndex + 1] == '=')
                {
                    endValue = condition.Substring(lessIndex + 2).Trim();
                }
                else
                {
                    endValue = NumericLiteral.SubtractOne(condition.Substring(lessIndex + 1).Trim());
                }
            }
            else if (CodeText.StartsWithAtIndex(condition, 0, loopVariable + " >") || CodeText.StartsWithAtIndex(condition, 0, loopVariable + ">"))
            {
                countsUp = false;

                var greaterIndex = condition.IndexOf('>');
                // Counting down works the same way: "i >= 0" gives To 0, and "i > 0" adds one to
                // give To 1.
                if (condition[greaterIndex + 1] == '=')
                {
                    endValue = condition.Substring(greaterIndex + 2).Trim();
                }
                else
                {
                    endValue = NumericLiteral.AddOne(condition.Substring(greaterIndex + 1).Trim());
                }
            }
            else
            {
                keepAsWhile = true;
                return;
            }

            var step = "";

            // Whitespace is removed before pattern matching so that "i += 1" and "i+=1" compare
            // equal; step text is still taken from the original iterator.
            var compactIterator = StringUtils.RemoveWhitespace(iterator);

            if (iterator.Length == 0)
            {
                keepAsWhile = true;

                return;
            }

            if (CodeText.SplitAtTopLevel(iterator, ',', false).Count > 1)
            {
                keepAsWhile = true;

                return;
            }

            // Unit steps must match the direction of the comparison; an increment paired with a
            // ">" condition matches no branch and stays a while loop.
            if (countsUp && (compactIterator == loopVariable + "++" || compactIterator == "++" + loopVariable || compactIterator == loopVariable + "=" + loopVariable + "+1" || compactIterator == loopVariable + "+=1"))
            {
                step = "+1";
            }
            else if (!countsUp && (compactIterator == loopVariable + "--" || compactIterator == "--" + loopVariable || compactIterator == loopVariable + "=" + loopVariable + "-1" || compactIterator == loopVariable + "-=1"))
            {
                step = "-1";
            }
            else if (countsUp && CodeText.StartsWithAtIndex(compactIterator, 0, loopVariable + "+="))
            {
                // "i += 2" gives step "2", taken after the operator in the uncompacted text.
                var operatorIndex = StringUtils.IndexOfOrdinal(iterator, "+=");

                step = iterator.Substring(operatorIndex + 2).Trim();
            }
            else if (countsUp && CodeText.StartsWithAtIndex(compactIterator, 0, loopVariable + "=" + loopVariable + "+"))
            {
                // For "i = i + 2" the first "+" separates the step, giving "2".
                var plusIndex = iterator.IndexOf('+');

                step = iterator.Substring(plusIndex + 1).Trim();
            }
            else if (!countsUp && CodeText.StartsWithAtIndex(compactIterator, 0, loopVariable + "-="))
            {
                var operatorIndex = StringUtils.IndexOfOrdinal(iterator, "-=");

                // Count-down steps get a leading minus, so "i -= 2" and "i = i - 2" both give
                // "-2".
                step = "-" + iterator.Substring(operatorIndex + 2).Trim();
            }
            else if (!countsUp && CodeText.StartsWithAtIndex(compactIterator, 0, loopVariable + "=" + loopVariable + "-"))
            {
                var minusIndex = iterator.IndexOf('-');

                step = "-" + iterator.Substring(minusIndex + 1).Trim();
            }
            else
            {
                keepAsWhile = true;

                return;
            }

            // A negative step cannot run on an unsigned loop variable, so that case stays a while
            // loop.
            if (step.StartsWith('-') && TypeAnalysis.IsUnsigned(typeName))
            {
                keepAsWhile = true;
                return;
            }

            string forStatement;
            if (typeName.Length > 0)
            {
                // Array brackets become VB parentheses, e.g. "int[]" becomes "int()", before the
                // type is split into base name, generic part and suffix.
                typeName = typeName.Replace('[', '(').Replace(']', ')');
                CodeParser.SplitTypeName(typeName, out var baseType, out var genericPart, out var typeSuffix);

                var vbType = PostConversionAction.ToVBTypeName(baseType);

                // Only a variable that is not yet local is registered, at the depth of the loop
                // body; if the symbol table gives it a new name, that name comes back through
                // extraStatement.
                if (!SymbolTable.Instance.IsLocalVariable(loopVariable))
                {
                    var declaration = SymbolTable.Instance.AddVariable(loopVariable, false, vbType, blockDepth + 1, false, genericPart, typeSuffix, true, scopeName, scopeFlag);
                    if (declaration != null && declaration.NewName.Length > 0)
                    {
                        extraStatement = declaration.NewName;
                    }
                }

                // e.g. "for (int i = 0; i < 10; i++)" gives the For keyword, "i", As and the VB
                // name of int, then "= 0", To and "9".
                forStatement = VBKeywords.For + " " + loopVariable + " " + VBKeywords.As + " " + vbType + genericPart + typeSuffix + " = " + startValue + " " + VBKeywords.To + " " + endValue;
            }
            else
            {
                // With no type in the initializer the variable already exists, so no As clause is
                // written.
                forStatement = VBKeywords.For + " " + loopVariable + " = " + startValue + " " + VBKeywords.To + " " + endValue;
            }

            // A step of +1 is VB's default and is left out; every other step, including -1, is
            // written with Step.
            if (step != "+1")
            {
                forStatement += " " + VBKeywords.Step + " " + step;
            }

            line = CodeText.GetLeadingWhitespace(line) + forStatement;
        }

        public static void ConvertForEach(ref string line, int blockDepth, string scopeName, bool scopeFlag, out string loopVariable, out string extraStatement)
        {
            extraStatement = "";

            // Assumes the first "(" in the line opens the foreach header.
            var keywordIndex = CodeText.IndexOfOutsideLiterals(line, CSharpKeywords.ForEach, 0);
            var openParen = line.IndexOf('(');
            var closeParen = Brackets.FindClosingBracket(line, openParen);

            // The closing parenthesis is removed first so that the saved opening index still
            // points at the right character.
            line = line.Remove(closeParen, 1);
            // With a space before "(" the parenthesis is simply removed; otherwise it is replaced
            // by a space so the keyword and the declaration stay apart.
            if (line[openParen - 1] == ' ')
            {
                line = line.Remove(openParen, 1);
            }
            else
            {
                line = CodeText.ReplaceWordOutsideLiterals(line, "(", " ", false);
            }

            var inIndex = CodeText.IndexOfWordOutsideLiterals(line, "in", keywordIndex);

            line = StringUtils.ReplaceRange(line, inIndex, 2, VBKeywords.In);
            var declarationStart = keywordIndex + CSharpKeywords.ForEach.Length + 1;

            // The declaration is the text between the keyword and "in", e.g. "var x" in "foreach
            // (var x in items)".
            var declaration = line.Substring(declarationStart, inIndex - declarationStart).Trim();

            // "=foo;" makes the text look like an assignment statement for DeclaresNoVariable; if
            // nothing is declared, the loop reuses an existing variable and only the keyword
            // changes.
            if (DeclarationParser.DeclaresNoVariable(declaration + "=foo;"))
            {
                // variable(s) not declared so regular ForEach is applicable

                line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.ForEach, VBKeywords.ForEach, false);
                loopVariable = declaration;
                return;
            }

            if (DeclarationConverter.ParseDeclaration(declaration, false, out _, out var typeName, out var typeSuffix, out var names, out _, out _, out var appendGeneric, out var genericPart))
            {
                loopVariable = names[0];
            }
            else
            {
                // When the declaration cannot be parsed, the line keeps its removed parenthesis
                // and translated In, but the foreach keyword is not replaced.
                loopVariable = "";
                return;
            }

            var collectionStart = inIndex + "in".Length;
            var collection = line.Substring(collectionStart).Trim();

            // For a query collection starting with "from ", occurrences of the loop variable
            // inside it are rewritten through the rename option, and the line is rebuilt from that
            // collection.
            if (StringUtils.StartsWithOrdinal(collection, "from "))
            {
                collection = CodeText.ReplaceWordOutsideLiterals(collection, loopVariable, Options.MiscOptions.Rename(loopVariable, RenameStyle.None), true);
                line = line.Substring(0, collectionStart) + " " + collection;
            }

            var isImplicitlyTyped = typeName == CSharpKeywords.Var;

            // get the type
            if (!isImplicitlyTyped && typeSuffix.Length == 0 && genericPart.Length == 0 && TypeAnalysis.GetPrimitiveType(typeName) == PrimitiveType.Char
                && TypeAnalysis.TryGetExpressionType(collection, out var collectionType, out var collectionGeneric, out var collectionSuffix, false, false))
            {
                if (collectionGeneric.Length > 0)
                {
                    if (collectionGeneric == "(Of Byte)" || collectionGeneric == "(Of System.Byte)")
                    {
                        typeName = "Byte";
                    }
                }
                else if (collectionSuffix.Length > 0 && TypeAnalysis.GetPrimitiveType(collectionType) == PrimitiveType.Byte)
                {
                    typeName = "Byte";
                }
            }

            if (!SymbolTable.Instance.IsLocalVariable(loopVariable))
            {
                // For var, the element type is inferred from the collection: a suffixed type such
                // as an array keeps its base type, a dictionary gives KeyValuePair with the same
                // type arguments, a single type argument becomes the element type, a String gives
                // Char, and otherwise the type of "collection[0]" is used.
                if (isImplicitlyTyped && TypeAnalysis.TryGetExpressionType(collection, out var sourceType, out var sourceGeneric, out var sourceSuffix, false, false))
                {
                    if (sourceSuffix.Length > 0)
                    {
                        typeName = sourceType;
                        genericPart = sourceGeneric;
                    }
                    else if (sourceGeneric.Length > 0)
                    {
                        if (KnownNames.DictionaryTypes.Contains(sourceType))
                        {
                            typeName = "KeyValuePair";
                            genericPart = sourceGeneric;
                        }
                        else if (sourceGeneric.StartsWith('(') && sourceGeneric.EndsWith(')') && GenericsHelper.CountTypeArguments(sourceGeneric) == 1)
                        {
                            CodeParser.SplitTypeName(GenericsHelper.GetFirstGenericArgument(sourceGeneric), out var elementType, out var elementGeneric, out var elementSuffix);

                            // The single type argument is used only if it is a valid qualified
                            // name.
                            if (IdentifierHelper.IsValidQualifiedName(elementType))
                            {
                                typeName = elementType;
                                genericPart = elementGeneric;
                                typeSuffix = elementSuffix;
                            }
                        }
                    }
                    else if (TypeAnalysis.GetPrimitiveType(sourceType) == PrimitiveType.String)
                    {
                        typeName = "Char";
                    }
                    else if (TypeAnalysis.TryGetExpressionType(collection + "[0]", out var itemType, out var itemGeneric, out var itemSuffix, false, false))
                    {
                        typeName = itemType;
                        genericPart = itemGeneric;
                        typeSuffix = itemSuffix;
                    }
                }

                // Registered at the depth of the loop body, one level below blockDepth.
                var declarationResult = SymbolTable.Instance.AddVariable(loopVariable, false, typeName, blockDepth + 1, false, genericPart, typeSuffix, true, scopeName, scopeFlag);
                if (declarationResult != null && declarationResult.NewName.Length > 0)
                {
                    extraStatement = declarationResult.NewName;
                }
            }

            string newDeclaration;
            // An implicitly typed variable gets an explicit As clause only when its name equals
            // the current namespace, its last segment, or a VB runtime function name; otherwise
            // only the bare name is written.
            if (isImplicitlyTyped)
            {
                var knownNames = ConversionScope.Instance.CurrentNamespace;
                if (StringUtils.EqualsIgnoreCase(knownNames, loopVariable) || StringUtils.EndsWithIgnoreCase(knownNames, "." + loopVariable) || VisualBasicRuntimeFunctions.Contains(loopVariable))
                {
                    newDeclaration = loopVariable + " " + VBKeywords.As + " " + PostConversionAction.ToVBTypeName(typeName) + (appendGeneric ? genericPart : "") + typeSuffix;
                    line = StringUtils.ReplaceRange(line, declarationStart, declaration.Length, newDeclaration);
                }
                else
                {
                    line = StringUtils.ReplaceRange(line, declarationStart, declaration.Length, loopVariable);
                }
            }
            else
            {
                newDeclaration = loopVariable + " " + VBKeywords.As + " " + PostConversionAction.ToVBTypeName(typeName) + (appendGeneric ? genericPart : "") + typeSuffix;
                line = StringUtils.ReplaceRange(line, declarationStart, declaration.Length, newDeclaration);
            }

            // The keyword is swapped last, after every index into the line has been used.
            line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.ForEach, VBKeywords.ForEach, false);
        }

        /// <summary>
        /// Despite its name, this replaces a while keyword (with or without a preceding "}") by the
        /// LoopWhile keyword, removes the condition's outer parentheses and appends " Then".
        /// </summary>
        public static void ConvertElseIfHeader(ref string line, bool afterClosingBrace, string pendingText, StringBuilder output)
        {
            if (afterClosingBrace)
            {
                // Both spacings of "} while" are tried, since the brace may or may not be followed
                // by a space.
                line = CodeText.ReplaceWordOutsideLiterals(line, "} " + CSharpKeywords.While, VBKeywords.LoopWhile, false);
                line = CodeText.ReplaceWordOutsideLiterals(line, "}" + CSharpKeywords.While, VBKeywords.LoopWhile, false);
            }
            else
            {
                line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.While, VBKeywords.LoopWhile, false);
            }

            // Assumes the first "(" starts the condition, and puts a space before it so that
            // removing it does not join the keyword to the condition.
            var openParen = line.IndexOf('(');

            if (line[openParen - 1] != ' ')
            {
                line = line.Insert(openParen, " ");
                openParen++;
            }

            // Remove the parentheses
            var closeParen = Brackets.FindClosingBracket(line, openParen);
            // The closing parenthesis is removed before the opening one so that openParen still
            // points at the right index.
            line = line.Remove(closeParen, 1);
            line = line.Remove(openParen, 1);
            line = line.TrimEnd() + " Then";
            // Pending text goes to output before the optional blank line added for generous
            // spacing.
            if (pendingText.Length > 0)
            {
                output.Append(pendingText);
            }

            if (Options.CSharpConversionOptions.UseGenerousLineSpacing)
            {
                output.Append("\r\n");
            }
        }

        /// <summary>
        /// Returns true when the for-loop limit may change in the loop body; any answer of true
        /// keeps the loop as a while loop.
        /// </summary>
        private static bool IsLimitModifiedInLoop(List<string> lines, string limit, int lineIndex)
        {
            // A literal limit such as 10 cannot change.
            if (CodeParser.IsLiteral(limit))
            {
                return false;
            }

            // strip off translated "functions"
            var memberIndex = CodeText.IndexOfOutsideLiterals(limit, ".Count", 0);
            if (memberIndex == -1)
            {
                memberIndex = CodeText.IndexOfOutsideLiterals(limit, ".Length", 0);
            }
            if (memberIndex == -1)
            {
                memberIndex = CodeText.IndexOfOutsideLiterals(limit, ".GetUpperBound", 0);
            }
            if (memberIndex == -1)
            {
                memberIndex = CodeText.IndexOfOutsideLiterals(limit, ".GetLength", 0);
            }

            string limitName;
            if (memberIndex > -1)
            {
                limitName = CodeParser.GetOperandBefore(limit, memberIndex, OperandOptions.None).Trim();
            }
            else
            {
                limitName = limit;
            }

            // A limit that is not a plain qualified name, such as "n - 1", cannot be tracked and
            // is treated as modified.
            if (!IdentifierHelper.IsValidQualifiedName(limitName))
            {
                return true;
            }

            // Scanning starts on the line after the header and stops when the brace tracker
            // reports that the loop's block has ended.
            BraceDepthTracker blockTracker = new BraceDepthTracker();

            for (var index = lineIndex + 1; index < lines.Count; index++)
            {
                var current = lines[index].Trim();

                // Blank lines and whole-line comments are skipped, and trailing comments are
                // removed so names inside comments are not counted.
                if (current.Length == 0 || StringUtils.StartsWithOrdinal(current, Comments.CSharpCommentToken))
                {
                    continue;
                }

                Comments.SplitTrailingComment(ref current, out _);

                if (blockTracker.CountBraces(current, out var blockEnded))
                {
                    if (blockEnded)
                    {
                        break;
                    }
                }

                var nameIndex = CodeText.IndexOfWordOutsideLiterals(current, limitName, 0);
                if (nameIndex > -1)
                {
                    // A line that starts with "limit." is treated as modifying it, e.g.
                    // "items.Add(x);".
                    if (StringUtils.StartsWithOrdinal(current, limitName + "."))
                    {
                        return true;
                    }

                    // The name passed alone as an argument, between "(" or "," and "," or ")", is
                    // counted as a modification.
                    if (Brackets.IsEnclosed(current, nameIndex, BracketKind.Round))
                    {
                        var previousChar = CodeText.PreviousNonWhitespaceChar(current, nameIndex - 1);

                        if (previousChar == '(' || previousChar == ',')
                        {
                            var nextChar = CodeText.NextNonWhitespaceChar(current, nameIndex + limitName.Length);

                            if (nextChar == ',' || nextChar == ')')
                            {
                                return true;
                            }
                        }
                    }
                    else if (current.IndexOf('=') > -1)
                    {
                        var compactLine = StringUtils.RemoveWhitespace(current);

                        // Assignment forms count only at the start of the compacted line, e.g. "n
                        // = n / 2" or "n += 1".
                        if (CodeText.StartsWithAtIndex(compactLine, 0, limitName + "=") ||
                            CodeText.StartsWithAtIndex(compactLine, 0, limitName + "+=") ||
                            CodeText.StartsWithAtIndex(compactLine, 0, limitName + "-=") ||
                            CodeText.StartsWithAtIndex(compactLine, 0, limitName + "*=") ||
                            CodeText.StartsWithAtIndex(compactLine, 0, limitName + "/="))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        var compactLine = StringUtils.RemoveWhitespace(current);
                        // Increment and decrement operators count anywhere on the line, in either
                        // prefix or postfix form.
                        if (compactLine.Contains(limitName + "++") || compactLine.Contains(limitName + "--") || compactLine.Contains("++" + limitName) || compactLine.Contains("--" + limitName))
                        {
                            return true;
                        }
                    }
                }
            }

            // No change was found before the loop's block ended.
            return false;
        }
    }
}
