global using _g2312 = InstantVBLogic.MainVBDotNet;
global using Loops = InstantVBLogic.MainVBDotNet;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Path = System.IO.Path;

namespace InstantVBLogic
{
    internal static class MainVBDotNet
    {
        public static void _g2314(ref string line, StringBuilder output, _g2323 blockState, out string iteratorStatements) => ConvertForToWhileLoop(ref line, output, blockState, out iteratorStatements);
        public static void _g2315(ref string line, List<string> lines, int lineIndex, int blockDepth, bool checkLimit, string scopeName, bool scopeFlag, out string loopVariable, out bool keepAsWhile, out string extraStatement) => ConvertForToForNext(ref line, lines, lineIndex, blockDepth, checkLimit, scopeName, scopeFlag, out loopVariable, out keepAsWhile, out extraStatement);

        // "} while (condition);" closing a do-while block becomes "Loop While condition"
        public static void ConvertDoWhileEnd(ref string line, bool startsWithClosingBrace, string indentation, StringBuilder output)
        {
            var condition = line.Trim();
            if (startsWithClosingBrace)
            {
                condition = condition.Substring(1).TrimStart();
            }

            condition = condition.Substring("while".Length).Trim().TrimEnd(';').TrimEnd();
            if (condition.StartsWith('(') && _g327._g332(condition, 0) == condition.Length - 1)
            {
                condition = condition.Substring(1, condition.Length - 2).Trim();
            }

            line = indentation + "Loop While " + condition;
        }

        public static void ConvertForToWhileLoop(ref string line, StringBuilder output, _g2323 blockState, out string iteratorStatements)
        {
            _g684._g694(line, out var initializer, out var condition, out var iterator);

            var indent = _g1465.Copyright_LorriVik_g1476(line);

            if (initializer.Length > 0)
            {
                var declarations = "";
                var declaredType = "";

                var declarators = _g1465.Copyright_LorriVik_g1501(initializer, ',', false);

                for (var index = 0; index < declarators.Count; index++)
                {
                    _g684._g695(declarators[index], index == 0, out var name, out var typeName, out var value);

                    // the type of the first declarator applies to all of them
                    if (index == 0 && typeName.Length > 0)
                    {
                        declaredType = typeName;
                    }

                    if (declaredType.Length > 0 && _g2669.Copyright_LorriVik_g2136._g1352(name))
                    {
                        declarations += "\r\n" + indent + name + " = " + value + ";";
                    }
                    else
                    {
                        if (declaredType.Length > 0)
                        {
                            var genericPart = "";
                            var baseType = declaredType;
                            var genericIndex = _g1432._g1443(declaredType, "(Of ");
                            if (genericIndex > -1)
                            {
                                genericPart = declaredType.Substring(genericIndex);
                                baseType = declaredType.Substring(0, genericIndex).TrimEnd();
                            }

                            var vbType = _g2108._g2123(baseType);
                            _g2669.Copyright_LorriVik_g2136._g2687(name, false, vbType, blockState._g2343.Count, false, genericPart, "", true, blockState.Copyright_LorriVik_g2346, blockState._g2348.Length > 0);
                        }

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

                output.Append("\r\n" + VBHelper.TranslateCode(declarations));
            }

            iteratorStatements = "";

            if (iterator.Length > 0)
            {
                var statements = _g1465.Copyright_LorriVik_g1501(iterator, ',', false);

                for (var index = 0; index < statements.Count; index++)
                {
                    var statement = statements[index].Trim();

                    iteratorStatements += "\r\n" + indent + _g1892._g1907 + VBHelper.TranslateCode(statement + ";");
                }
            }

            if (condition.Length == 0)
            {
                line = indent + _g1962.Copyright_LorriVik_g1976 + " True";
            }
            else
            {
                line = indent + _g1962.Copyright_LorriVik_g1976 + " " + condition;
            }
        }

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

        public static void ConvertForToForNext(ref string line, List<string> lines, int lineIndex, int blockDepth, bool checkLimit, string scopeName, bool scopeFlag, out string loopVariable, out bool keepAsWhile, out string extraStatement)
        {
            loopVariable = "";

            keepAsWhile = false;

            extraStatement = "";

            _g684._g694(line, out var initializer, out var condition, out var iterator);
            if (initializer.Length == 0)
            {
                keepAsWhile = true;

                return;
            }

            var comparisonChars = new[] { '<', '>' };

            var logicalChars = new[] { '&', '|', '^' };

            if (condition.Length == 0 || condition.IndexOfAny(logicalChars) > -1 || condition.IndexOfAny(comparisonChars) == -1)
            {
                keepAsWhile = true;

                return;
            }

            if (checkLimit)
            {
                var limit = "";

                var operatorIndex = _g1465._g1504(condition, "<=", 0);
                if (operatorIndex > -1)
                {
                    limit = condition.Substring(operatorIndex + 2).Trim();
                }
                else
                {
                    operatorIndex = _g1465._g1504(condition, '<', 0);
                    if (operatorIndex > -1)
                    {
                        limit = condition.Substring(operatorIndex + 1).Trim();
                    }
                    else
                    {
                        operatorIndex = _g1465._g1504(condition, ">=", 0);
                        if (operatorIndex > -1)
                        {
                            limit = condition.Substring(operatorIndex + 2).Trim();
                        }
                        else
                        {
                            operatorIndex = _g1465._g1504(condition, '>', 0);
                            if (operatorIndex > -1)
                            {
                                limit = condition.Substring(operatorIndex + 1).Trim();
                            }
                        }
                    }
                }

                if (limit.Length > 0 && IsLimitModifiedInLoop(lines, limit, lineIndex))
                {
                    keepAsWhile = true;

                    return;
                }
            }

            if (_g1465.Copyright_LorriVik_g1501(initializer, ',', false).Count > 1 || _g1465._g1518(initializer, '=') > 1)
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

            _g684._g695(initializer, true, out loopVariable, out var typeName, out var startValue);

            if (_g1768.Copyright_LorriVik_g1831(typeName) == _g377.Date)
            {
                keepAsWhile = true;

                return;
            }

            var countsUp = true;

            var endValue = "";

            if (_g1465.Copyright_LorriVik_g1481(condition, 0, loopVariable + " <") || _g1465.Copyright_LorriVik_g1481(condition, 0, loopVariable + "<"))
            {
                countsUp = true;

                var lessIndex = condition.IndexOf('<');
                if (condition[lessIndex + 1] == '=')
                {
                    endValue = condition.Substring(lessIndex + 2).Trim();
                }
                else
                {
                    endValue = Copyright_LorriVik_g1126._g1164(condition.Substring(lessIndex + 1).Trim());
                }
            }
            else if (_g1465.Copyright_LorriVik_g1481(condition, 0, loopVariable + " >") || _g1465.Copyright_LorriVik_g1481(condition, 0, loopVariable + ">"))
            {
                countsUp = false;

                var greaterIndex = condition.IndexOf('>');
                if (condition[greaterIndex + 1] == '=')
                {
                    endValue = condition.Substring(greaterIndex + 2).Trim();
                }
                else
                {
                    endValue = Copyright_LorriVik_g1126._g1165(condition.Substring(greaterIndex + 1).Trim());
                }
            }
            else
            {
                keepAsWhile = true;
                return;
            }

            var step = "";

            var compactIterator = _g1432.Copyright_LorriVik_g1436(iterator);

            if (iterator.Length == 0)
            {
                keepAsWhile = true;

                return;
            }

            if (_g1465.Copyright_LorriVik_g1501(iterator, ',', false).Count > 1)
            {
                keepAsWhile = true;

                return;
            }

            if (countsUp && (compactIterator == loopVariable + "++" || compactIterator == "++" + loopVariable || compactIterator == loopVariable + "=" + loopVariable + "+1" || compactIterator == loopVariable + "+=1"))
            {
                step = "+1";
            }
            else if (!countsUp && (compactIterator == loopVariable + "--" || compactIterator == "--" + loopVariable || compactIterator == loopVariable + "=" + loopVariable + "-1" || compactIterator == loopVariable + "-=1"))
            {
                step = "-1";
            }
            else if (countsUp && _g1465.Copyright_LorriVik_g1481(compactIterator, 0, loopVariable + "+="))
            {
                var operatorIndex = _g1432._g1443(iterator, "+=");

                step = iterator.Substring(operatorIndex + 2).Trim();
            }
            else if (countsUp && _g1465.Copyright_LorriVik_g1481(compactIterator, 0, loopVariable + "=" + loopVariable + "+"))
            {
                var plusIndex = iterator.IndexOf('+');

                step = iterator.Substring(plusIndex + 1).Trim();
            }
            else if (!countsUp && _g1465.Copyright_LorriVik_g1481(compactIterator, 0, loopVariable + "-="))
            {
                var operatorIndex = _g1432._g1443(iterator, "-=");

                step = "-" + iterator.Substring(operatorIndex + 2).Trim();
            }
            else if (!countsUp && _g1465.Copyright_LorriVik_g1481(compactIterator, 0, loopVariable + "=" + loopVariable + "-"))
            {
                var minusIndex = iterator.IndexOf('-');

                step = "-" + iterator.Substring(minusIndex + 1).Trim();
            }
            else
            {
                keepAsWhile = true;

                return;
            }

            if (step.StartsWith('-') && _g1768._g1827(typeName))
            {
                keepAsWhile = true;
                return;
            }

            string forStatement;
            if (typeName.Length > 0)
            {
                typeName = typeName.Replace('[', '(').Replace(']', ')');
                Copyright_LorriVik_g1536._g1578(typeName, out var baseType, out var genericPart, out var typeSuffix);

                var vbType = _g2108._g2123(baseType);

                if (!_g2669.Copyright_LorriVik_g2136._g1352(loopVariable))
                {
                    var declaration = _g2669.Copyright_LorriVik_g2136._g2687(loopVariable, false, vbType, blockDepth + 1, false, genericPart, typeSuffix, true, scopeName, scopeFlag);
                    if (declaration != null && declaration._g2747.Length > 0)
                    {
                        extraStatement = declaration._g2747;
                    }
                }

                forStatement = _g1962._g758 + " " + loopVariable + " " + _g1962._g1965 + " " + vbType + genericPart + typeSuffix + " = " + startValue + " " + _g1962._g2049 + " " + endValue;
            }
            else
            {
                forStatement = _g1962._g758 + " " + loopVariable + " = " + startValue + " " + _g1962._g2049 + " " + endValue;
            }

            if (step != "+1")
            {
                forStatement += " " + _g1962._g2044 + " " + step;
            }

            line = _g1465.Copyright_LorriVik_g1476(line) + forStatement;
        }

        public static void ConvertForEach(ref string line, int blockDepth, string scopeName, bool scopeFlag, out string loopVariable, out string extraStatement)
        {
            extraStatement = "";

            var keywordIndex = _g1465._g1504(line, _g738._g759, 0);
            var openParen = line.IndexOf('(');
            var closeParen = _g327._g332(line, openParen);

            line = line.Remove(closeParen, 1);
            if (line[openParen - 1] == ' ')
            {
                line = line.Remove(openParen, 1);
            }
            else
            {
                line = _g1465._g1498(line, "(", " ", false);
            }

            var inIndex = _g1465._g1507(line, "in", keywordIndex);

            line = _g1432._g1437(line, inIndex, 2, _g1962._g2013);
            var declarationStart = keywordIndex + _g738._g759.Length + 1;

            var declaration = line.Substring(declarationStart, inIndex - declarationStart).Trim();

            if (Copyright_LorriVik_g586._g598(declaration + "=foo;"))
            {
                // variable(s) not declared so regular ForEach is applicable

                line = _g1465._g1500(line, _g738._g759, _g1962._g759, false);
                loopVariable = declaration;
                return;
            }

            if (_g2802._g2803(declaration, false, out _, out var typeName, out var typeSuffix, out var names, out _, out _, out var appendGeneric, out var genericPart))
            {
                loopVariable = names[0];
            }
            else
            {
                loopVariable = "";
                return;
            }

            var collectionStart = inIndex + "in".Length;
            var collection = line.Substring(collectionStart).Trim();

            if (_g1432._g1439(collection, "from "))
            {
                collection = _g1465._g1500(collection, loopVariable, Options._g380.Copyright_LorriVik_g411(loopVariable, _g379.None), true);
                line = line.Substring(0, collectionStart) + " " + collection;
            }

            var isImplicitlyTyped = typeName == _g738.Copyright_LorriVik_g791;

            // get the type
            if (!isImplicitlyTyped && typeSuffix.Length == 0 && genericPart.Length == 0 && _g1768.Copyright_LorriVik_g1831(typeName) == _g377.Char
                && _g1768.Copyright_LorriVik_g156(collection, out var collectionType, out var collectionGeneric, out var collectionSuffix, false, false))
            {
                if (collectionGeneric.Length > 0)
                {
                    if (collectionGeneric == "(Of Byte)" || collectionGeneric == "(Of System.Byte)")
                    {
                        typeName = "Byte";
                    }
                }
                else if (collectionSuffix.Length > 0 && _g1768.Copyright_LorriVik_g1831(collectionType) == _g377.Byte)
                {
                    typeName = "Byte";
                }
            }

            if (!_g2669.Copyright_LorriVik_g2136._g1352(loopVariable))
            {
                if (isImplicitlyTyped && _g1768.Copyright_LorriVik_g156(collection, out var sourceType, out var sourceGeneric, out var sourceSuffix, false, false))
                {
                    if (sourceSuffix.Length > 0)
                    {
                        typeName = sourceType;
                        genericPart = sourceGeneric;
                    }
                    else if (sourceGeneric.Length > 0)
                    {
                        if (_g815.Copyright_LorriVik_g816.Contains(sourceType))
                        {
                            typeName = "KeyValuePair";
                            genericPart = sourceGeneric;
                        }
                        else if (sourceGeneric.StartsWith('(') && sourceGeneric.EndsWith(')') && Copyright_LorriVik_g921._g930(sourceGeneric) == 1)
                        {
                            Copyright_LorriVik_g1536._g1578(Copyright_LorriVik_g921._g937(sourceGeneric), out var elementType, out var elementGeneric, out var elementSuffix);

                            if (_g947._g952(elementType))
                            {
                                typeName = elementType;
                                genericPart = elementGeneric;
                                typeSuffix = elementSuffix;
                            }
                        }
                    }
                    else if (_g1768.Copyright_LorriVik_g1831(sourceType) == _g377.String)
                    {
                        typeName = "Char";
                    }
                    else if (_g1768.Copyright_LorriVik_g156(collection + "[0]", out var itemType, out var itemGeneric, out var itemSuffix, false, false))
                    {
                        typeName = itemType;
                        genericPart = itemGeneric;
                        typeSuffix = itemSuffix;
                    }
                }

                var declarationResult = _g2669.Copyright_LorriVik_g2136._g2687(loopVariable, false, typeName, blockDepth + 1, false, genericPart, typeSuffix, true, scopeName, scopeFlag);
                if (declarationResult != null && declarationResult._g2747.Length > 0)
                {
                    extraStatement = declarationResult._g2747;
                }
            }

            string newDeclaration;
            if (isImplicitlyTyped)
            {
                var knownNames = _g2614.Copyright_LorriVik_g2136._g1250;
                if (_g1432._g1435(knownNames, loopVariable) || _g1432._g1442(knownNames, "." + loopVariable) || VisualBasicRuntimeFunctions.Contains(loopVariable))
                {
                    newDeclaration = loopVariable + " " + _g1962._g1965 + " " + _g2108._g2123(typeName) + (appendGeneric ? genericPart : "") + typeSuffix;
                    line = _g1432._g1437(line, declarationStart, declaration.Length, newDeclaration);
                }
                else
                {
                    line = _g1432._g1437(line, declarationStart, declaration.Length, loopVariable);
                }
            }
            else
            {
                newDeclaration = loopVariable + " " + _g1962._g1965 + " " + _g2108._g2123(typeName) + (appendGeneric ? genericPart : "") + typeSuffix;
                line = _g1432._g1437(line, declarationStart, declaration.Length, newDeclaration);
            }

            line = _g1465._g1498(line, _g738._g759, _g1962._g759, false);
        }

        public static void ConvertElseIfHeader(ref string line, bool afterClosingBrace, string pendingText, StringBuilder output)
        {
            if (afterClosingBrace)
            {
                line = _g1465._g1498(line, "} " + _g738._g794, _g1962._g2020, false);
                line = _g1465._g1498(line, "}" + _g738._g794, _g1962._g2020, false);
            }
            else
            {
                line = _g1465._g1498(line, _g738._g794, _g1962._g2020, false);
            }

            var openParen = line.IndexOf('(');

            if (line[openParen - 1] != ' ')
            {
                line = line.Insert(openParen, " ");
                openParen++;
            }

            // Remove the parentheses
            var closeParen = _g327._g332(line, openParen);
            line = line.Remove(closeParen, 1);
            line = line.Remove(openParen, 1);
            line = line.TrimEnd() + " Then";
            if (pendingText.Length > 0)
            {
                output.Append(pendingText);
            }

            if (Options._g2552._g2565)
            {
                output.Append("\r\n");
            }
        }

        private static bool IsLimitModifiedInLoop(List<string> lines, string limit, int lineIndex)
        {
            if (Copyright_LorriVik_g1536._g1565(limit))
            {
                return false;
            }

            // strip off translated "functions"
            var memberIndex = _g1465._g1504(limit, ".Count", 0);
            if (memberIndex == -1)
            {
                memberIndex = _g1465._g1504(limit, ".Length", 0);
            }
            if (memberIndex == -1)
            {
                memberIndex = _g1465._g1504(limit, ".GetUpperBound", 0);
            }
            if (memberIndex == -1)
            {
                memberIndex = _g1465._g1504(limit, ".GetLength", 0);
            }

            string limitName;
            if (memberIndex > -1)
            {
                limitName = Copyright_LorriVik_g1536._g1599(limit, memberIndex, _g1534.None).Trim();
            }
            else
            {
                limitName = limit;
            }

            if (!_g947._g952(limitName))
            {
                return true;
            }

            _g319 blockTracker = new _g319();

            for (var index = lineIndex + 1; index < lines.Count; index++)
            {
                var current = lines[index].Trim();

                if (current.Length == 0 || _g1432._g1439(current, _g358.Copyright_LorriVik_g361))
                {
                    continue;
                }

                _g358._g367(ref current, out _);

                if (blockTracker._g323(current, out var blockEnded))
                {
                    if (blockEnded)
                    {
                        break;
                    }
                }

                var nameIndex = _g1465._g1507(current, limitName, 0);
                if (nameIndex > -1)
                {
                    if (_g1432._g1439(current, limitName + "."))
                    {
                        return true;
                    }

                    if (_g327._g339(current, nameIndex, _g325.Round))
                    {
                        var previousChar = _g1465._g1522(current, nameIndex - 1);

                        if (previousChar == '(' || previousChar == ',')
                        {
                            var nextChar = _g1465._g1520(current, nameIndex + limitName.Length);

                            if (nextChar == ',' || nextChar == ')')
                            {
                                return true;
                            }
                        }
                    }
                    else if (current.IndexOf('=') > -1)
                    {
                        var compactLine = _g1432.Copyright_LorriVik_g1436(current);

                        if (_g1465.Copyright_LorriVik_g1481(compactLine, 0, limitName + "=") ||
                            _g1465.Copyright_LorriVik_g1481(compactLine, 0, limitName + "+=") ||
                            _g1465.Copyright_LorriVik_g1481(compactLine, 0, limitName + "-=") ||
                            _g1465.Copyright_LorriVik_g1481(compactLine, 0, limitName + "*=") ||
                            _g1465.Copyright_LorriVik_g1481(compactLine, 0, limitName + "/="))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        var compactLine = _g1432.Copyright_LorriVik_g1436(current);
                        if (compactLine.Contains(limitName + "++") || compactLine.Contains(limitName + "--") || compactLine.Contains("++" + limitName) || compactLine.Contains("--" + limitName))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
