using System.Collections.Generic;
using System.Text;

using ClassTranslator;
	internal sealed partial class _g2323
	{
		private void ConvertIsOperators(ref string line, StringBuilder output, List<string> lines, int lineIndex, ClsConversionPhase1 phase1)
		{
			ExpressionConversion.NormalizeIsOperators(ref line);
			int ndx = line.Length;
			while (ndx > 0 && (ndx = StringHelper.LastIndexOfWholeWord(line, "is", ndx - 1, true)) > -1)
			{
				if (AppCore.move_on_flag)
					return;

				int afterKeywordIndex = ndx + "is".Length;

				bool isNot = false;
				if (StringHelper.SubstringEquals(line, afterKeywordIndex, " @not", false, true))
				{
					isNot = true;
					line = line.Remove(afterKeywordIndex, " @not".Length);
				}

				if (line[afterKeywordIndex] != ' ')
					line = line.Insert(afterKeywordIndex, " ");

				// the type following the 'is' keyword:
				string type = Methods.GetRValueString(line, afterKeywordIndex, GetLValueFlags.None);
				if (type.Length == 0)
				{
					if (isNot)
						line = line.Insert(afterKeywordIndex, " @not");
					continue;
				}

				if (ExpressionConversion.ConvertPatternIs(ref line, ndx, type, isNot))
					continue;

				if (TypeAnalysis.IsNonTypeExpression(type))
				{
					if (isNot)
						line = line.Insert(afterKeywordIndex, " @not");
					continue;
				}

				string pattern = type;

				int typeVarIndex = TextHelper.IndexOfWholeWord(line, pattern, afterKeywordIndex);

				string conditionalExpr = Methods.GetLValueString(line, ndx, GetLValueFlags.None);

				int patternEndIndex = typeVarIndex + pattern.Length;

				if (patternEndIndex < line.Length)
				{
					// A pattern variable is nothing more than a simple identifier:
					string typeVar = IdentifierHelper.GetIdentifierAt(line, patternEndIndex);
					if (typeVar.Length > 0 && !TypeHelper.IsClosingDelimiter(typeVar))
					{
						bool operatorPatternVariableHandled = false;
						if (lines != null && lineIndex > -1)
						{
							string negationExpr = Methods.GetLValueString(line, ndx, GetLValueFlags.None).Trim();
							if (negationExpr.Length > 0 && !StringHelper.SubstringEquals(line, 0, Keyword.Else, true, true))
							{
								_g1535 lineCat = Methods.IdentifyLineCategory(line);
								int typeVarIndex2 = TextHelper.IndexOfWholeWord(line, typeVar, patternEndIndex);
								int typeVarEndIndex = typeVarIndex2 + typeVar.Length;

								if (lineCat == _g1535.OtherLine && StringHelper.IndexOfWholeWord(line, typeVar, typeVarEndIndex, true) == -1 && !StringHelper.SubstringEquals(line, 0, "Return", true, true))
								{
									line = line.Remove(typeVarIndex2, typeVar.Length);
									string declStatement = pattern + " " + typeVar + " = (" + pattern + ")" + negationExpr + ";";
									bool declAdded = false;
									Methods.AddDeclarationStatement(ref line, lineCat, lines, lineIndex, declStatement, ref declAdded, false);
									operatorPatternVariableHandled = true;
								}
								else
								{
									string refVarName = CodeFormatting.NextTempName;
									string outerCondition;
									if (isNot)
										outerCondition = "bool " + refVarName + " = ! (" + conditionalExpr.Trim() + " is " + pattern.Trim() + ")";
									else
										outerCondition = "bool " + refVarName + " = " + conditionalExpr.Trim() + " is " + pattern.Trim();
									string conditional = ExpressionConverter.ConvertExpressionsBeforeOperatorProcessing(outerCondition, true, this, false);
									Methods.InsertPrecedingLine(ref line, lineCat, output, conditional, lines, lineIndex, out bool inserted, this, "", phase1);
									if (inserted)
										lineCat = _g1535.IfBlock;

									string assignStatement;
									if (isNot)
										assignStatement = pattern + " " + typeVar + " = " + refVarName + " ? Nothing : (" + pattern.Trim() + ")" + negationExpr + ";";
									else
										assignStatement = pattern + " " + typeVar + " = " + refVarName + " ? (" + pattern.Trim() + ")" + negationExpr + " : Nothing;";
									string assignment = ExpressionConverter.ConvertExpressionsBeforeOperatorProcessing(assignStatement, true, this, false);
									Methods.InsertPrecedingLine(ref line, lineCat, output, assignment, lines, lineIndex, out inserted, this, "", phase1);

									int ndx1 = TextHelper.LastIndexOfWholeWord(line, conditionalExpr.Trim(), ndx);
									typeVarIndex2 = TextHelper.IndexOfWholeWord(line, typeVar, patternEndIndex);
									typeVarEndIndex = typeVarIndex2 + typeVar.Length;
									line = TextHelper.ReplaceSubstring(line, ndx1, typeVarEndIndex - ndx1, refVarName);

									Methods.DecomposeType(type, out string baseType, out string genericArgs, out string dims);
									string convertedType = Types.ConvertType(baseType);
									string convertedGenericArgs = TypeFormatting.ConvertBracketsAndParensAndSpacing(genericArgs);

									CodeModel.Instance.AddVariable(typeVar, false, convertedType, _localDeclarations.Count, false, convertedGenericArgs, dims, true, _currentScope, _currentMemberName.Length > 0);
									continue;
								}
							}
						}
						if (!operatorPatternVariableHandled)
							ConversionNotes.Append(LanguageConversion.IsOperatorPatternVariable);
					}
				}

				if (isNot)
					line = TextHelper.ReplaceSubstring(line, ndx, "is".Length, "IsNot");
				else
					line = TextHelper.ReplaceSubstring(line, ndx, "is".Length, "Is");

				line = line.Insert(ndx - conditionalExpr.Length, Keyword.TypeOf + " ");
			}
		}

		private void ConvertEnumMemberLine(string line, StringBuilder output, ref string trailingComment, bool appendPrefix, string prefix, out bool handled)
		{
			handled = false;
			if (!string.IsNullOrWhiteSpace(line) && line.Trim() != "{" && line.Trim() != "}")
			{
				string ws = StringHelper.MakeLeadingWhiteSpace(line); // remembering the white space

				if (appendPrefix)
				{
					if (Options.Instance.RemoveExcessVbLineContinuations)
						output.Append("\r\n" + ws + prefix);
					else
						output.Append("\r\n" + ws + prefix + " _");
				}

				bool castAdded;
				ExpressionConversion.ConvertEnumValue(ref line, out castAdded);

				ConvertHexConstants(ref line, castAdded);

				List<string> dims = StringHelper.SplitWithOpenSubscriptTracking(line.TrimEnd(',', ' '), ',', false);

				for (int ndx = 0; ndx < dims.Count; ndx++)
				{
					string dim = dims[ndx].Trim();

					string attributeInfo;
					if (dim.StartsWith('['))
						Attributes.SeparateAttributeInvocationsByCommas(ref dim, out attributeInfo, out _, out _, out _);
					else
						attributeInfo = "";

					ConversionMethods.ReplaceOfKeyword(ref dim);
					EnumConversion.SeparateEnumDim(ref dim, true);
					int eqInd = dim.IndexOf('=');
					string array;
					if (eqInd > -1)
					{
						array = dim[..eqInd].Trim();
						string value = dim[(eqInd + 1)..].Trim();
						if (StringHelper.IsCharLiteral(value))
							dim = dim[..eqInd] + "= AscW(" + value + ")";
					}
					else
					{
						array = dim;
					}

					if (_g2338.Length > 0)
					{
						string qualName;
						if (FileSet.Instance.Namespace.Length > 0)
							qualName = FileSet.Instance.Namespace + "." + _g2338;
						else
							qualName = _g2338;
						CodeModel.Instance.QualifyIfEnum(ref dim, qualName);
					}

					if (TypeHelper.IsReservedWord(array))
						dim = StringHelper.ReplaceWholeWord(dim, array, "@" + array, false, true);

					if (attributeInfo.Length > 0)
						output.Append("\r\n" + ws + attributeInfo + (Options.Instance.RemoveExcessVbLineContinuations ? "" : " _"));

					output.Append("\r\n" + ws + dim);
				}

				if (trailingComment.Length > 0)
				{
					output.Append(" " + Symbols.CommentStart + trailingComment);
					trailingComment = "";
				}

				handled = true;
			}
		}

		private void ConvertIncrementAndDecrement(ref string line, List<string> lines, int lineIndex, StringBuilder output, ClsConversionPhase1 phase1)
		{
			foreach (string oper in new string[] { "+", "-" })
			{
				int ndx = -1;
				while ((ndx = StringHelper.IndexOfInCode(line, oper + "=", ndx + 1, true)) > -1)
				{
					if (AppCore.move_on_flag)
						return;

					int nextOpOrAssignIndex = ndx + (oper + "=").Length;
					if (nextOpOrAssignIndex < line.Length && StringHelper.CharAt(line, nextOpOrAssignIndex) == '1')
					{
						int nextIndex = line.IndexOf('1', ndx);
						if (nextIndex + 1 < line.Length && StringHelper.CharAt(line, nextIndex + 1) == ')')
						{
							int closingParenIndex = line.IndexOf(')', ndx);
							int openingParenIndex = ParenMatching.FindMatchingOpeningParen(line, closingParenIndex);
							if (openingParenIndex > -1)
							{
								string variable = line.Substring(openingParenIndex + 1, ndx - openingParenIndex - 1).Trim();
								if (IdentifierHelper.IsValidVariableName(variable))
								{
									if (openingParenIndex > 0 && IdentifierHelper.IsIdentifierCharacter(line[openingParenIndex - 1]))
										line = TextHelper.ReplaceSubstring(line, openingParenIndex + 1, closingParenIndex - openingParenIndex - 1, oper + oper + variable);
									else
										line = TextHelper.ReplaceSubstring(line, openingParenIndex, 1 + closingParenIndex - openingParenIndex, oper + oper + variable);
								}
							}
						}
					}
				}
			}

			int ndx2 = -1;
			while ((ndx2 = StringHelper.IndexOfInCode(line, "++", ndx2 + 1, true)) > -1)
			{
				if (AppCore.move_on_flag)
					return;

				ClassifyIncrementOperator(line, ndx2, out var isPrefixIncrement, out var isPostfixIncrement);

				if (isPrefixIncrement)
				{
					ConvertPrefixOperator(ref line, ndx2, '+', lines, lineIndex, output, phase1);
				}
				else if (isPostfixIncrement)
					ConvertPostfixOperator(ref line, ndx2, '+', lines, lineIndex);
			}

			line = StringHelper.ReplaceAll(line, "  += 1", " += 1", true, true);

			ndx2 = -1;
			while ((ndx2 = StringHelper.IndexOfInCode(line, "--", ndx2 + 1, true)) > -1)
			{
				if (AppCore.move_on_flag)
					return;

				ClassifyIncrementOperator(line, ndx2, out var isPrefixDecrement, out var isPostfixDecrement);

				if (isPrefixDecrement)
				{
					ConvertPrefixOperator(ref line, ndx2, '-', lines, lineIndex, output, phase1);
				}
				else if (isPostfixDecrement)
					ConvertPostfixOperator(ref line, ndx2, '-', lines, lineIndex);
			}

			line = StringHelper.ReplaceAll(line, "  -= 1", " -= 1", true, true);
		}

		private void ClassifyIncrementOperator(string line, int index, out bool isPrefix, out bool isPostfix)
		{
			if (index + 2 >= line.Length)
			{
				isPostfix = true;
				isPrefix = false;
				return;
			}

			string rValString = line[(index + 2)..].Trim();
			if (rValString.Length > 0 && IdentifierHelper.IsIdentifierStartCharacter(rValString[0]))
			{
				string possibleIdentifier = IdentifierHelper.GetIdentifierAt(rValString, 0);
				if (TypeHelper.IsKeyword(possibleIdentifier))
				{
					isPrefix = false;
					isPostfix = true;
				}
				else
				{
					isPrefix = true; // an identifier follows the operator
					isPostfix = false;
				}
				return;
			}

			isPostfix = true;
			isPrefix = false;
		}

		private void ConvertPrefixOperator(ref string line, int index, char op, List<string> lines, int lineIndex, StringBuilder output, ClsConversionPhase1 phase1)
		{
			if (index > 0)
			{
				string preceding = line[..index].TrimEnd();
				if (preceding.Contains("&&") || preceding.Contains("||"))
				{
					ConversionNotes.Append(LanguageConversion.AssignmentsWithinExpressions);
					return;
				}
				else
				{
					if (StringHelper.EndsWithAt(preceding, preceding.Length - 1, "select", true, true))
					{
						ConversionNotes.Append(LanguageConversion.AssignmentsWithinExpressions);
						return;
					}
				}
			}

			string lValString = Methods.GetRValueString(line, index + 1, GetLValueFlags.None).Trim();
			if (lValString.Length > 0)
			{
				string rValString = line.TrimStart();
				string expr = op + "" + op;
				if (expr + TextHelper.FirstWord(lValString) == TextHelper.FirstWord(rValString))
				{
					line = StringHelper.MakeLeadingWhiteSpace(line) + lValString + " " + op + "= 1";
				}
				else if (StringHelper.SubstringEquals(rValString, 0, Keyword.Return, false, true))
				{
					int lValIndex = TextHelper.IndexOfWholeWord(line, lValString, index);
					if (lValIndex > -1)
					{
						line = line.Insert(lValIndex + lValString.Length, " " + op + "= 1");
						line = line.Remove(index, 2);
						return;
					}
				}
				else
				{
					bool isOkay = false;
					if (TextHelper.EndsWithCaseSensitive(TextHelper.FirstWord(rValString), expr + lValString) && StringHelper.CharAtOrDefault(line, index - 1) == '=')
					{
						isOkay = true;
					}
					else
					{
						int equalsIndex = TextHelper.IndexOfWholeWord(line, lValString, index);

						if (equalsIndex > -1)
						{
							if (StringHelper.IndexOfWholeWord(line, lValString, 0, true) == equalsIndex)
							{
								isOkay = true;
							}
							else
							{
								ConversionNotes.Append(LanguageConversion.AssignmentsWithinExpressions);
							}
						}
					}

					if (isOkay)
					{
						line = line.Remove(index, 2);
						string expression = lValString + " " + op + "= 1";
						var lineCat = Methods.IdentifyLineCategory(line);
						expression = ExpressionConverter.ConvertExpressionsBeforeOperatorProcessing(expression, true, null, false);
						Methods.InsertPrecedingLine(ref line, lineCat, output, expression, lines, lineIndex, out bool inserted, this, expression, phase1);
						if (!inserted) // nothing can go before an else-if or the condition ending a do loop: the operator stays
						{
							line = line.Insert(index, expr);
							ConversionNotes.Append(LanguageConversion.AssignmentsWithinExpressions);
							return;
						}
						ConversionNotes.Append(LanguageConversion.ExtractedAssignmentWithinExpression);
					}
				}
			}
		}

		private void ConvertPostfixOperator(ref string line, int index, char op, List<string> lines, int lineIndex)
		{
			if (index > 0)
			{
				string preceding = line[..index].TrimEnd();
				if (preceding.Contains("&&") || preceding.Contains("||"))
				{
					ConversionNotes.Append(LanguageConversion.AssignmentsWithinExpressions);
					return;
				}
			}

			string lVal = Methods.GetLValueString(line, index, GetLValueFlags.None).Trim();
			if (lVal.Length > 0)
			{
				int lValIndex = StringHelper.LastIndexOfWholeWord(line, lVal, index, true);
				if (StringHelper.EndsWithAt(line, lValIndex - 1, "select", true, true))
				{
					ConversionNotes.Append(LanguageConversion.AssignmentsWithinExpressions);
					return;
				}

				string rValString = line.TrimStart();
				string expr = op + "" + op;
				if (TextHelper.FirstWord(lVal) + expr == TextHelper.FirstWord(rValString))
				{
					line = TextHelper.ReplaceSubstring(line, index, 2, " " + op + "= 1");
					return;
				}

				if (StringHelper.SubstringEquals(rValString, 0, Keyword.Return, false, true))
				{
					line = TextHelper.ReplaceSubstring(line, index, 2, " " + op + "= 1");
					return;
				}

				if (lines != null)
				{
					bool isOkay = false;
					if (lValIndex > 0 && TextHelper.EndsWithCaseSensitive(TextHelper.FirstWord(rValString), lVal + expr) && StringHelper.CharAtOrDefault(line, lValIndex - 1) == '=')
					{
						isOkay = true;
					}
					else if (StringHelper.SubstringEquals(rValString, 0, Keyword.While, false, true) || StringHelper.SubstringEquals(rValString, 0, Keyword.If, false, true))
					{
						ConversionNotes.Append(LanguageConversion.AssignmentsWithinExpressions);
					}
					else if (lValIndex > -1)
					{
						if (StringHelper.IndexOfWholeWord(line, lVal, lValIndex + lVal.Length, true) == -1)
							isOkay = true;
						else
							ConversionNotes.Append(LanguageConversion.AssignmentsWithinExpressions);
					}

					if (isOkay)
					{
						line = line.Remove(index, 2);
						bool declAdded = false;
						var lineCat = Methods.IdentifyLineCategory(line);
						Methods.AddDeclarationStatement(ref line, lineCat, lines, lineIndex, lVal + " " + op + "= 1;", ref declAdded, true);
						ConversionNotes.Append(LanguageConversion.ExtractedAssignmentWithinExpression);
					}
				}
			}
		}

		private void ConvertHexConstants(ref string line, bool castAdded)
		{
			// Adds type suffixes to hex constants that do not fit an Integer
			int ndx = -1;
			while ((ndx = StringHelper.IndexOf(line, "&H", ndx + 1, false)) > -1)
			{
				if (AppCore.move_on_flag)
					return;

				if (ndx + 2 < line.Length)
				{
					if (castAdded && StringHelper.EndsWithAt(line, ndx - 1, "CInt(", true, true))
						break;

					switch (line[ndx + 2].ToString().ToUpper())
					{
						case "8": case "9": case "A": case "B": case "C": case "D": case "E": case "F":
							break;
						default:
							continue;
					}

					int theLen = HexConstants.HexConstantLength(line[ndx..]);
					if (theLen >= 10)
					{
						BuiltInType typeCode = HexConstants.HexIntegerType(line[ndx..(ndx + theLen)], out bool isInvalid);
						if (!isInvalid)
						{
							string value = "";
							switch (typeCode)
							{
								case BuiltInType.UnsignedInt:
									value = "U";
									break;
								case BuiltInType.Long:
									value = "L";
									break;
								case BuiltInType.UnsignedLong:
									value = "UL";
									break;
							}

							if (value.Length > 0)
							{
								if (ndx + theLen == line.Length)
								{
									line += value;
								}
								else if (char.ToUpper(line[ndx + theLen]) != 'L' && char.ToUpper(line[ndx + theLen]) != 'U')
								{
									line = line.Insert(ndx + theLen, value);
								}
							}
						}
					}
				}
			}
		}

		private void RefactorSpecialReferences(ref string line, string variableName)
		{
			int ndx = -1;
			while ((ndx = StringHelper.IndexOfWholeWord(line, Keyword.OuterThis, ndx + 1, true)) > -1)
			{
				if (AppCore.move_on_flag)
					return;

				int beyondInd = ndx + Keyword.OuterThis.Length;
				ConversionMethods.UpdateWithVariableRefactoring(ref line, Keyword.OuterThis, variableName, ref ndx, ref beyondInd);
			}

			ClassScope currentClass = CodeModel.Instance.CurrentClass;
			if (currentClass == null || (currentClass.Kind != TypeKind.DotNetStructType && !currentClass.IsModule))
			{
				ndx = -1;
				while ((ndx = StringHelper.IndexOfWholeWord(line, "Me", ndx + 1, true)) > -1)
				{
					if (AppCore.move_on_flag)
						return;
					int beyondInd = ndx + "Me".Length;
					ConversionMethods.UpdateWithVariableRefactoring(ref line, "Me", variableName, ref ndx, ref beyondInd);
				}
			}

			ndx = -1;
			while ((ndx = StringHelper.IndexOfWholeWord(line, "DBNull.Value", ndx + 1, true)) > -1)
			{
				if (AppCore.move_on_flag)
					return;
				int beyondInd = ndx + "DBNull.Value".Length;
				ConversionMethods.UpdateWithVariableRefactoring(ref line, "DBNull.Value", variableName, ref ndx, ref beyondInd);
			}

			ndx = -1;
			while ((ndx = StringHelper.IndexOfInCode(line, "GetType(", ndx + 1, true)) > -1)
			{
				if (AppCore.move_on_flag)
					return;
				int parenIndex = line.IndexOf('(', ndx);
				int matchingCloseParenIndex = ParenMatching.FindMatchingClosingParen(line, parenIndex);
				if (matchingCloseParenIndex > -1)
				{
					int beyondInd = matchingCloseParenIndex + 1;
					int startIndex;
					if (IdentifierHelper.LiesBeforeLeadingDot(line, ndx))
					{
						string before = IdentifierHelper.GetWordBeforeLeadingDot(line, ndx - 1 - 1);
						startIndex = TextHelper.LastIndexOfWholeWord(line, before, ndx);
					}
					else
					{
						startIndex = ndx;
					}
					string type = line[startIndex..beyondInd];
					ConversionMethods.UpdateWithVariableRefactoring(ref line, type, variableName, ref startIndex, ref beyondInd);
				}
			}
			ndx = -1;
			while ((ndx = StringHelper.IndexOfInCode(line, "Cursor", ndx + 1, true)) > -1)
			{
				if (AppCore.move_on_flag)
					return;
				int beyondInd = ndx + "Cursor".Length;
				int startIndex;
				if (IdentifierHelper.LiesBeforeLeadingDot(line, ndx))
				{
					string before = IdentifierHelper.GetWordBeforeLeadingDot(line, ndx - 1 - 1);
					startIndex = TextHelper.LastIndexOfWholeWord(line, before, ndx);
				}
				else
				{
					startIndex = ndx;
				}

				string type = line[startIndex..beyondInd];
				ConversionMethods.UpdateWithVariableRefactoring(ref line, type, variableName, ref startIndex, ref beyondInd);
			}
		}

		private void ConvertLockStatement(ref string line)
		{
			line = StringHelper.ReplaceWholeWord(line, "lock", Keyword.SyncLock, false, true);
			int parenInd = line.IndexOf('(');
			if (parenInd > -1)
			{
				int mateInd = ParenMatching.FindMatchingClosingParen(line, parenInd);
				if (mateInd > -1)
				{
					line = line.Remove(mateInd, 1);
					if (line[parenInd - 1] == ' ')
						line = line.Remove(parenInd, 1);
					else
						line = TextHelper.ReplaceChar(line, parenInd, ' ');
				}
			}
		}

		private void ConvertNullCoalescing(ref string line, StringBuilder output, List<string> lines, int lineIndex, out bool linesAdded, ClsConversionPhase1 phase1)
		{
			linesAdded = false;
			int ndx = -2;
			while ((ndx = StringHelper.IndexOf(line, "??", ndx + 2, true)) > -1)
			{
				if (AppCore.move_on_flag)
					return;

				string lValString = Methods.GetLValueString(line, ndx, GetLValueFlags.None).Trim();
				if (lValString.Length > 0)
				{
					string rValString = Methods.GetRValueString(line, ndx + 1, GetLValueFlags.None).Trim();
					if (rValString.Length > 0)
					{
						if (line[ndx + 2] != ' ')
							line = line.Insert(ndx + 2, " ");
						if (line[ndx - 1] != ' ')
							line = line.Insert(ndx, " ");

						string lValStringWithPossibleParens;
						if (Methods.IsNumericConstant(lValString))
							lValStringWithPossibleParens = "(" + lValString + ")";
						else
							lValStringWithPossibleParens = lValString;

						int lValInd = TextHelper.LastIndexOfWholeWord(line, lValString, ndx);
						var curLineCategory = Methods.IdentifyLineCategory(line);
						if (!rValString.StartsWith('(') || !Methods.RValCoversEntireExpression(rValString))
						{
							if (ExtractAssignmentsWithinExpressions && curLineCategory == _g1535.OtherLine && TextHelper.StartsWithOrdinal(rValString, "throw ") && lValInd > 0 && StringHelper.CharAtOrDefault(line, lValInd - 1) == '=')
							{
								int equalsInd = line.LastIndexOf('=', lValInd - 1);
								if (!Methods.IsExprChar(StringHelper.CharAtOrDefault(line, equalsInd - 1)))
								{
									string newLVal = line[0..equalsInd].Trim();
									string ws = StringHelper.MakeLeadingWhiteSpace(line);
									if (lValString.EndsWith(')'))
									{
										string lvalue = CodeFormatting.NextTempName;
										lines.Insert(lineIndex + 1, ws + "var " + lvalue + " = " + lValString + ";");
										lines.Insert(lineIndex + 2, ws + "if (" + lvalue + " != Nothing)");
										lines.Insert(lineIndex + 3, ws + CodeFormatting.Tab + newLVal + " = " + lvalue + ";");
										lines.Insert(lineIndex + 4, ws + "else");
										lines.Insert(lineIndex + 5, ws + CodeFormatting.Tab + rValString + ";");
									}
									else
									{
										lines.Insert(lineIndex + 1, ws + "if (" + lValString + " != Nothing)");
										lines.Insert(lineIndex + 2, ws + CodeFormatting.Tab + newLVal + " = " + lValString + ";");
										lines.Insert(lineIndex + 3, ws + "else");
										lines.Insert(lineIndex + 4, ws + CodeFormatting.Tab + rValString + ";");
									}
									linesAdded = true;
									return;
								}
							}
							line = StringHelper.ReplaceAll(line, lValString + " ?? " + rValString, "If(" + lValString + ", " + rValString + ")", true, true);
						}
						else
						{
							string tempVarName = "";
							bool isOperatorStatement = curLineCategory != _g1535.SwitchBlock && curLineCategory != _g1535.DoWhileBlock && curLineCategory != _g1535.OtherBlock;

							// a call could have side effects, so its value is stored once:
							if (lValString.EndsWith(')') && ParenMatching.FindMatchingOpeningParen(lValString, lValString.Length - 1) != 0 && output != null && isOperatorStatement)
							{
								tempVarName = CodeFormatting.NextTempName;
								string precedingLine = tempVarName + " = " + lValString + ";";
								string type = TypeAnalysis.ExpressionType(lValString);
								string initialization;

								if (type.Length > 0)
									initialization = type + " " + tempVarName + " = " + lValString + ";";
								else
									initialization = "var " + tempVarName + " = " + lValString + ";";
								string csInit = ExpressionConverter.ConvertExpressionsBeforeOperatorProcessing(initialization, true, null, false);
								Methods.InsertPrecedingLine(ref line, curLineCategory, output, csInit, lines, lineIndex, out _, this, precedingLine, phase1);
							}

							bool needsParens = lValInd > 0 && StringHelper.CharAtOrDefault(line, lValInd - 1) == ':';

							string csTypeNullable;
							if (TypeResolver.GetTypeExpressionIsOf(lValString, out string expressionType, out string typeText, out _, false, false) && typeText.Length > 0 && Types.IsClrValueType(expressionType) && TypeResolver.SuitableBuiltInType(expressionType) != BuiltInType.String)
							{
								if (tempVarName.Length > 0)
									csTypeNullable = tempVarName + ".HasValue ? " + tempVarName + " : " + rValString;
								else
									csTypeNullable = lValStringWithPossibleParens + ".HasValue ? " + lValString + " : " + rValString;
							}
							else if (tempVarName.Length > 0)
							{
								csTypeNullable = "(" + tempVarName + " != " + TypeHelper.Nothing + ") ? " + tempVarName + " : " + rValString;
							}
							else
							{
								csTypeNullable = "(" + lValStringWithPossibleParens + " != " + TypeHelper.Nothing + ") ? " + lValString + " : " + rValString;
							}

							if (needsParens)
								csTypeNullable = "(" + csTypeNullable + ")";

							line = StringHelper.ReplaceAll(line, lValString + " ?? " + rValString, csTypeNullable, false, true);
						}
						ConversionState.CurrentLine = line;
						continue;
					}
				}

				ConversionNotes.Append(LanguageConversion.CoalesceOperator);
				return;
			}
		}
	}
