/*
 * Rewrites C# operators and a few statements within one source line into VB text. The forms
 * covered are 'is' type tests and pattern variables, enum member lines, ++ and --, hex constants,
 * lock, '??', and special references handed to variable refactoring. Most methods take the line by
 * ref, search it repeatedly outside literals, and check AppCore.CancelRequested on each pass. When
 * an operator cannot stay inside an expression, a statement is extracted. It goes into the shared
 * lines list at lineIndex or is written through InsertPrecedingLine, often after translation with
 * VBHelper.TranslateCode. When extraction is not possible, a ConversionNotes warning is recorded
 * instead.
 */
using System.Collections.Generic;
using System.Text;

using ClassTranslator;
	internal sealed partial class CSharpToVbConverter
	{
		/// <summary>
		/// Converts every C# 'is' test on the line into a VB 'TypeOf ... Is' or 'TypeOf ... IsNot'
		/// test, and extracts declared pattern variables into separate statements when it can.
		/// </summary>
		private void ConvertIsOperators(ref string line, StringBuilder output, List<string> lines, int lineIndex, PreprocessorContext phase1)
		{
			ExpressionConversion.NormalizeIsOperators(ref line);
			int ndx = line.Length;
			// Searches leftward for the whole word 'is' outside literals, starting just before the
			// previous match; the loop ends when no earlier match remains or a match sits at index
			// 0.
			while (ndx > 0 && (ndx = CodeText.LastIndexOfWordOutsideLiterals(line, "is", ndx - 1, true)) > -1)
			{
				if (AppCore.CancelRequested)
					return;

				int afterKeywordIndex = ndx + "is".Length;

				bool isNot = false;
				// A negated test appears as ' @not' after the keyword; it is stripped here and
				// remembered in isNot, and each branch that leaves the match unconverted puts it
				// back at the same spot so the line keeps its original text.
				if (CodeText.StartsWithAtIndex(line, afterKeywordIndex, " @not", false, true))
				{
					isNot = true;
					line = line.Remove(afterKeywordIndex, " @not".Length);
				}

				if (line[afterKeywordIndex] != ' ')
					line = line.Insert(afterKeywordIndex, " ");

				// the type following the 'is' keyword:
				string type = CodeParser.GetOperandAfter(line, afterKeywordIndex, OperandOptions.None);
				if (type.Length == 0)
				{
					if (isNot)
						line = line.Insert(afterKeywordIndex, " @not");
					continue;
				}

				// ConvertPatternIs rewrites the pattern forms it recognises; a true result means
				// this match has already been converted.
				if (ExpressionConversion.ConvertPatternIs(ref line, ndx, type, isNot))
					continue;

				// Operands that TypeAnalysis judges not to be type names are left unconverted,
				// with the negation marker restored.
				if (TypeAnalysis.IsNonTypeExpression(type))
				{
					if (isNot)
						line = line.Insert(afterKeywordIndex, " @not");
					continue;
				}

				string pattern = type;

				// Locates the type text after the keyword; patternEndIndex is where a pattern
				// variable would start, e.g. in 'o is Foo f' it points just past 'Foo'.
				int typeVarIndex = CodeText.IndexOfWordOutsideLiterals(line, pattern, afterKeywordIndex);

				// The tested operand; its untrimmed length is used at the end to place 'TypeOf' in
				// front of it.
				string conditionalExpr = CodeParser.GetOperandBefore(line, ndx, OperandOptions.None);

				int patternEndIndex = typeVarIndex + pattern.Length;

				if (patternEndIndex < line.Length)
				{
					// A pattern variable is nothing more than a simple identifier:
					string typeVar = IdentifierHelper.ParseIdentifierAt(line, patternEndIndex);
					// Only an identifier that is not a closing delimiter counts as a pattern
					// variable; otherwise the plain TypeOf rewrite below applies.
					if (typeVar.Length > 0 && !ClassTranslator.TypeHelper.IsClosingDelimiter(typeVar))
					{
						bool operatorPatternVariableHandled = false;
						// Extraction needs the full lines list and a valid index; without them the
						// variable stays on the line and a warning is recorded.
						if (lines != null && lineIndex > -1)
						{
							string negationExpr = CodeParser.GetOperandBefore(line, ndx, OperandOptions.None).Trim();
							// The tested operand must be non-empty, and a line beginning with the
							// VB Else keyword is not extracted.
							if (negationExpr.Length > 0 && !CodeText.StartsWithAtIndex(line, 0, VBKeywords.Else, true, true))
							{
								InsertionPoint lineCat = CodeParser.IdentifyLineCategory(line);
								int typeVarIndex2 = CodeText.IndexOfWordOutsideLiterals(line, typeVar, patternEndIndex);
								int typeVarEndIndex = typeVarIndex2 + typeVar.Length;

								// Simple case: an ordinary statement line that is not a Return,
								// where the variable is not used again later on the line. The
								// variable name is removed from the test and a C# declaration with
								// a cast, e.g. 'Foo f = (Foo)o;', is added through AddStatement;
								// the test still gets the TypeOf rewrite below.
								if (lineCat == InsertionPoint.OtherLine && CodeText.IndexOfWordOutsideLiterals(line, typeVar, typeVarEndIndex, true) == -1 && !CodeText.StartsWithAtIndex(line, 0, "Return", true, true))
								{
									line = line.Remove(typeVarIndex2, typeVar.Length);
									string declStatement = pattern + " " + typeVar + " = (" + pattern + ")" + negationExpr + ";";
									bool declAdded = false;
									CodeParser.AddStatement(ref line, lineCat, lines, lineIndex, declStatement, ref declAdded, false);
									operatorPatternVariableHandled = true;
								}
								else
								{
									// General case: the test result goes into a new temporary bool
									// declared on an inserted preceding line, and the pattern
									// variable is then declared from that flag, e.g. 'Foo f = tmp
									// ? (Foo)o : Nothing;'. Both snippets are built in C# and
									// translated to VB before insertion.
									string refVarName = CodeFormatting.NextTempName;
									string outerCondition;
									if (isNot)
										outerCondition = "bool " + refVarName + " = ! (" + conditionalExpr.Trim() + " is " + pattern.Trim() + ")";
									else
										outerCondition = "bool " + refVarName + " = " + conditionalExpr.Trim() + " is " + pattern.Trim();
									string conditional = InstantVBLogic.VBHelper.TranslateCode(outerCondition, true, this, false);
									CodeParser.InsertPrecedingLine(ref line, lineCat, output, conditional, lines, lineIndex, out bool inserted, this, "", phase1);
									if (inserted)
										lineCat = InsertionPoint.IfBlock;

									string assignStatement;
									if (isNot)
										assignStatement = pattern + " " + typeVar + " = " + refVarName + " ? Nothing : (" + pattern.Trim() + ")" + negationExpr + ";";
									else
										assignStatement = pattern + " " + typeVar + " = " + refVarName + " ? (" + pattern.Trim() + ")" + negationExpr + " : Nothing;";
									string assignment = InstantVBLogic.VBHelper.TranslateCode(assignStatement, true, this, false);
									CodeParser.InsertPrecedingLine(ref line, lineCat, output, assignment, lines, lineIndex, out inserted, this, "", phase1);

									// The whole span from the start of the tested operand to the
									// end of the variable name is replaced by the temporary's
									// name; both indices are searched again because the insertions
									// take the line by ref and may have changed it.
									int ndx1 = CodeText.LastIndexOfWordOutsideLiterals(line, conditionalExpr.Trim(), ndx, true);
									typeVarIndex2 = CodeText.IndexOfWordOutsideLiterals(line, typeVar, patternEndIndex);
									typeVarEndIndex = typeVarIndex2 + typeVar.Length;
									line = StringUtils.ReplaceRange(line, ndx1, typeVarEndIndex - ndx1, refVarName);

									CodeParser.SplitTypeName(type, out string baseType, out string genericArgs, out string dims);
									string convertedType = PostConversionAction.ToVBTypeName(baseType);
									string convertedGenericArgs = GenericsVB.ConvertBracketsAndParensAndSpacing(genericArgs);

									// Records the variable with its VB type name and converted
									// generic arguments at the current block depth; the continue
									// skips the TypeOf rewrite because the test itself was
									// replaced.
									SymbolTable.Instance.AddVariable(typeVar, false, convertedType, OpenBlocks.Count, false, convertedGenericArgs, dims, true, MethodName, MethodReturnType.Length > 0);
									continue;
								}
							}
						}
						// Reached when a pattern variable was found but could not be extracted.
						if (!operatorPatternVariableHandled)
							ConversionNotes.Add(WarningKind.IsOperatorPatternVariable);
					}
				}

				// 'is' becomes 'Is' or 'IsNot', then 'TypeOf ' is inserted ahead of the operand,
				// so 'o is Foo' ends as 'TypeOf o Is Foo'. The replacement comes first because the
				// insertion lies left of ndx and would shift it.
				if (isNot)
					line = StringUtils.ReplaceRange(line, ndx, "is".Length, "IsNot");
				else
					line = StringUtils.ReplaceRange(line, ndx, "is".Length, "Is");

				line = line.Insert(ndx - conditionalExpr.Length, VBKeywords.TypeOf + " ");
			}
		}

		/// <summary>
		/// Converts one line from an enum body into VB member lines appended to output; blank lines
		/// and lone braces write nothing and leave handled false. When appendPrefix is set, prefix
		/// is written first on its own line, followed by ' _' unless implicit line continuations
		/// are enabled.
		/// </summary>
		private void ConvertEnumMemberLine(string line, StringBuilder output, ref string trailingComment, bool appendPrefix, string prefix, out bool handled)
		{
			handled = false;
			if (!string.IsNullOrWhiteSpace(line) && line.Trim() != "{" && line.Trim() != "}")
			{
				string ws = CodeText.GetLeadingWhitespace(line); // remembering the white space

				if (appendPrefix)
				{
					if (Options.CSharpConversionOptions.ImplicitLineContinuations)
						output.Append("\r\n" + ws + prefix);
					else
						output.Append("\r\n" + ws + prefix + " _");
				}

				bool castAdded;
				// ConvertEnumValue may add a cast; castAdded then makes ConvertHexConstants stop
				// at a hex value wrapped in 'CInt('.
				ExpressionConversion.ConvertEnumValue(ref line, out castAdded);

				ConvertHexConstants(ref line, castAdded);

				// The trailing comma is trimmed and the rest is split at top-level commas, so 'A =
				// 1, B' yields two members, each written on its own line with the original
				// indentation.
				List<string> dims = CodeText.SplitAtTopLevel(line.TrimEnd(',', ' '), ',', false);

				for (int ndx = 0; ndx < dims.Count; ndx++)
				{
					string dim = dims[ndx].Trim();

					string attributeInfo;
					// A leading attribute list is converted and written on a separate line before
					// its member.
					if (dim.StartsWith('['))
						AttributeConverter.ConvertAttributes(ref dim, out attributeInfo, out _, out _, out _);
					else
						attributeInfo = "";

					ConversionMethods.ReplaceOfKeyword(ref dim);
					EnumConversion.SeparateEnumDim(ref dim, true);
					int eqInd = dim.IndexOf('=');
					string array;
					// The text before '=' is the member name; a char literal value is wrapped in
					// AscW, e.g. "X = 'a'" becomes "X = AscW('a')".
					if (eqInd > -1)
					{
						array = dim[..eqInd].Trim();
						string value = dim[(eqInd + 1)..].Trim();
						if (CodeText.IsCharLiteral(value))
							dim = dim[..eqInd] + "= AscW(" + value + ")";
					}
					else
					{
						array = dim;
					}

					// References within the value are qualified with the current enum's name,
					// prefixed by the current namespace when there is one.
					if (currentEnumName.Length > 0)
					{
						string qualName;
						if (ConversionScope.Instance.CurrentNamespace.Length > 0)
							qualName = ConversionScope.Instance.CurrentNamespace + "." + currentEnumName;
						else
							qualName = currentEnumName;
						SymbolTable.Instance.QualifyIfEnum(ref dim, qualName);
					}

					// A member name that is a VB keyword gets an '@' prefix.
					if (KeywordHelper.IsVBKeyword(array))
						dim = CodeText.ReplaceWordOutsideLiterals(dim, array, "@" + array, false, true);

					if (attributeInfo.Length > 0)
						output.Append("\r\n" + ws + attributeInfo + (Options.CSharpConversionOptions.ImplicitLineContinuations ? "" : " _"));

					output.Append("\r\n" + ws + dim);
				}

				// The trailing comment follows the last member written and is then cleared because
				// it has been output.
				if (trailingComment.Length > 0)
				{
					output.Append(" " + Comments.VBCommentToken + trailingComment);
					trailingComment = "";
				}

				handled = true;
			}
		}

		/// <summary>
		/// Rewrites ++ and -- in passes. First, a parenthesized '+= 1' or '-= 1' becomes a prefix
		/// operator. Then each '++' and each '--' is classified and converted. After each group, a
		/// doubled space left before '+= 1' or '-= 1' is collapsed.
		/// </summary>
		private void ConvertIncrementAndDecrement(ref string line, List<string> lines, int lineIndex, StringBuilder output, PreprocessorContext phase1)
		{
			foreach (string oper in new string[] { "+", "-" })
			{
				int ndx = -1;
				// Matches 'x += 1' followed by ')', with only whitespace between. 'y = (i += 1);'
				// becomes 'y = ++i;', and 'F(i += 1)' becomes 'F(++i)' because an identifier
				// character before '(' keeps the call's parentheses. The prefix form is then
				// handled by the next pass.
				while ((ndx = CodeText.IndexOfOutsideLiterals(line, oper + "=", ndx + 1, true)) > -1)
				{
					if (AppCore.CancelRequested)
						return;

					int nextOpOrAssignIndex = ndx + (oper + "=").Length;
					if (nextOpOrAssignIndex < line.Length && CodeText.NextNonWhitespaceChar(line, nextOpOrAssignIndex) == '1')
					{
						int nextIndex = line.IndexOf('1', ndx);
						if (nextIndex + 1 < line.Length && CodeText.NextNonWhitespaceChar(line, nextIndex + 1) == ')')
						{
							int closingParenIndex = line.IndexOf(')', ndx);
							int openingParenIndex = Brackets.FindOpeningBracket(line, closingParenIndex);
							if (openingParenIndex > -1)
							{
								string variable = line.Substring(openingParenIndex + 1, ndx - openingParenIndex - 1).Trim();
								if (IdentifierHelper.IsValidIdentifier(variable))
								{
									if (openingParenIndex > 0 && IdentifierHelper.IsIdentifierCharacter(line[openingParenIndex - 1]))
										line = StringUtils.ReplaceRange(line, openingParenIndex + 1, closingParenIndex - openingParenIndex - 1, oper + oper + variable);
									else
										line = StringUtils.ReplaceRange(line, openingParenIndex, 1 + closingParenIndex - openingParenIndex, oper + oper + variable);
								}
							}
						}
					}
				}
			}

			int ndx2 = -1;
			// Each '++' outside literals is classified by what follows it and passed to the prefix
			// or postfix converter; the search resumes one character on, so a '++' left in place
			// after a warning is not revisited.
			while ((ndx2 = CodeText.IndexOfOutsideLiterals(line, "++", ndx2 + 1, true)) > -1)
			{
				if (AppCore.CancelRequested)
					return;

				ClassifyIncrementOperator(line, ndx2, out var isPrefixIncrement, out var isPostfixIncrement);

				if (isPrefixIncrement)
				{
					ConvertPrefixOperator(ref line, ndx2, '+', lines, lineIndex, output, phase1);
				}
				else if (isPostfixIncrement)
					ConvertPostfixOperator(ref line, ndx2, '+', lines, lineIndex);
			}

			// Postfix conversion of 'i ++;' gives 'i  += 1;', and this collapses it to 'i += 1;'.
			line = CodeText.ReplaceWordOutsideLiterals(line, "  += 1", " += 1", true, true);

			ndx2 = -1;
			while ((ndx2 = CodeText.IndexOfOutsideLiterals(line, "--", ndx2 + 1, true)) > -1)
			{
				if (AppCore.CancelRequested)
					return;

				ClassifyIncrementOperator(line, ndx2, out var isPrefixDecrement, out var isPostfixDecrement);

				if (isPrefixDecrement)
				{
					ConvertPrefixOperator(ref line, ndx2, '-', lines, lineIndex, output, phase1);
				}
				else if (isPostfixDecrement)
					ConvertPostfixOperator(ref line, ndx2, '-', lines, lineIndex);
			}

			line = CodeText.ReplaceWordOutsideLiterals(line, "  -= 1", " -= 1", true, true);
		}

		/// <summary>
		/// Sets exactly one flag: prefix only when the text after the two characters, past
		/// whitespace, starts with an identifier that is not a VB keyword. '++count' is prefix,
		/// 'count++;' postfix, and 'i++ Then' postfix because Then is a keyword; an operator at the
		/// line end is postfix.
		/// </summary>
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
				string possibleIdentifier = IdentifierHelper.ParseIdentifierAt(rValString, 0);
				if (KeywordHelper.IsVBKeyword(possibleIdentifier))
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

		/// <summary>
		/// Converts the prefix '++' or '--' at index, with op being '+' or '-'. It stops with an
		/// AssignmentsWithinExpressions warning, leaving the line unchanged, when '&amp;&amp;' or
		/// '||' appears anywhere before the operator or the preceding text ends with 'select'.
		/// </summary>
		private void ConvertPrefixOperator(ref string line, int index, char op, List<string> lines, int lineIndex, StringBuilder output, PreprocessorContext phase1)
		{
			if (index > 0)
			{
				string preceding = line[..index].TrimEnd();
				if (preceding.Contains("&&") || preceding.Contains("||"))
				{
					ConversionNotes.Add(WarningKind.AssignmentsWithinExpressions);
					return;
				}
				else
				{
					if (CodeText.EndsWithAtIndex(preceding, preceding.Length - 1, "select", true, true))
					{
						ConversionNotes.Add(WarningKind.AssignmentsWithinExpressions);
						return;
					}
				}
			}

			string lValString = CodeParser.GetOperandAfter(line, index + 1, OperandOptions.None).Trim();
			if (lValString.Length > 0)
			{
				string rValString = line.TrimStart();
				string expr = op + "" + op;
				// Standalone statement: the line starts with the operator and operand, so '
				// ++i' becomes '    i += 1'; only the indentation is kept, and any text after the
				// operand is dropped.
				if (expr + CodeText.FirstWord(lValString) == CodeText.FirstWord(rValString))
				{
					line = CodeText.GetLeadingWhitespace(line) + lValString + " " + op + "= 1";
				}
				else if (CodeText.StartsWithAtIndex(rValString, 0, VBKeywords.Return, false, true))
				{
					int lValIndex = CodeText.IndexOfWordOutsideLiterals(line, lValString, index);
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
					// Extraction is allowed when the first word ends with the operator and operand
					// and '=' precedes it, as in 'y=++i'. It is also allowed when the first
					// whole-word use of the operand on the line is the one after the operator. An
					// earlier use gives a warning instead.
					if (StringUtils.EndsWithOrdinal(CodeText.FirstWord(rValString), expr + lValString) && CodeText.PreviousNonWhitespaceChar(line, index - 1) == '=')
					{
						isOkay = true;
					}
					else
					{
						int equalsIndex = CodeText.IndexOfWordOutsideLiterals(line, lValString, index);

						if (equalsIndex > -1)
						{
							if (CodeText.IndexOfWordOutsideLiterals(line, lValString, 0, true) == equalsIndex)
							{
								isOkay = true;
							}
							else
							{
								ConversionNotes.Add(WarningKind.AssignmentsWithinExpressions);
							}
						}
					}

					if (isOkay)
					{
						// The operator is removed and 'x += 1', translated to VB, is inserted as a
						// preceding line, so the variable is updated before the expression reads
						// it.
						line = line.Remove(index, 2);
						string expression = lValString + " " + op + "= 1";
						var lineCat = CodeParser.IdentifyLineCategory(line);
						expression = InstantVBLogic.VBHelper.TranslateCode(expression, true, null, false);
						CodeParser.InsertPrecedingLine(ref line, lineCat, output, expression, lines, lineIndex, out bool inserted, this, expression, phase1);
						if (!inserted) // nothing can go before an else-if or the condition ending a do loop: the operator stays
						{
							line = line.Insert(index, expr);
							ConversionNotes.Add(WarningKind.AssignmentsWithinExpressions);
							return;
						}
						ConversionNotes.Add(WarningKind.ExtractedAssignmentWithinExpression);
					}
				}
			}
		}

		/// <summary>
		/// Converts a postfix '++' or '--' at index; like the prefix form, it stops with a warning
		/// after '&amp;&amp;' or '||', and also when 'select' ends just before the operand.
		/// </summary>
		private void ConvertPostfixOperator(ref string line, int index, char op, List<string> lines, int lineIndex)
		{
			if (index > 0)
			{
				string preceding = line[..index].TrimEnd();
				if (preceding.Contains("&&") || preceding.Contains("||"))
				{
					ConversionNotes.Add(WarningKind.AssignmentsWithinExpressions);
					return;
				}
			}

			string lVal = CodeParser.GetOperandBefore(line, index, OperandOptions.None).Trim();
			if (lVal.Length > 0)
			{
				int lValIndex = CodeText.LastIndexOfWordOutsideLiterals(line, lVal, index, true);
				if (CodeText.EndsWithAtIndex(line, lValIndex - 1, "select", true, true))
				{
					ConversionNotes.Add(WarningKind.AssignmentsWithinExpressions);
					return;
				}

				string rValString = line.TrimStart();
				string expr = op + "" + op;
				// A statement made only of operand and operator, or a Return line, has the two
				// characters replaced in place: 'i++' becomes 'i += 1'.
				if (CodeText.FirstWord(lVal) + expr == CodeText.FirstWord(rValString))
				{
					line = StringUtils.ReplaceRange(line, index, 2, " " + op + "= 1");
					return;
				}

				if (CodeText.StartsWithAtIndex(rValString, 0, VBKeywords.Return, false, true))
				{
					line = StringUtils.ReplaceRange(line, index, 2, " " + op + "= 1");
					return;
				}

				// Extraction needs the lines list. It is allowed when the first word ends with the
				// operand and operator right after '=', as in 'y=i++', or when the operand does
				// not occur again after this use. Lines starting with Do While or If only get a
				// warning.
				if (lines != null)
				{
					bool isOkay = false;
					if (lValIndex > 0 && StringUtils.EndsWithOrdinal(CodeText.FirstWord(rValString), lVal + expr) && CodeText.PreviousNonWhitespaceChar(line, lValIndex - 1) == '=')
					{
						isOkay = true;
					}
					else if (CodeText.StartsWithAtIndex(rValString, 0, VBKeywords.DoWhile, false, true) || CodeText.StartsWithAtIndex(rValString, 0, VBKeywords.If, false, true))
					{
						ConversionNotes.Add(WarningKind.AssignmentsWithinExpressions);
					}
					else if (lValIndex > -1)
					{
						if (CodeText.IndexOfWordOutsideLiterals(line, lVal, lValIndex + lVal.Length, true) == -1)
							isOkay = true;
						else
							ConversionNotes.Add(WarningKind.AssignmentsWithinExpressions);
					}

					if (isOkay)
					{
						// The operator is removed and 'x += 1;' is added in C# form through
						// AddStatement, unlike the prefix path, which translates to VB and uses
						// InsertPrecedingLine.
						line = line.Remove(index, 2);
						bool declAdded = false;
						var lineCat = CodeParser.IdentifyLineCategory(line);
						CodeParser.AddStatement(ref line, lineCat, lines, lineIndex, lVal + " " + op + "= 1;", ref declAdded, true);
						ConversionNotes.Add(WarningKind.ExtractedAssignmentWithinExpression);
					}
				}
			}
		}

		private void ConvertHexConstants(ref string line, bool castAdded)
		{
			// Adds type suffixes to hex constants that do not fit an Integer
			int ndx = -1;
			// Searches for VB '&H' prefixes; when castAdded is set, a constant preceded by 'CInt('
			// ends the whole scan through the break.
			while ((ndx = CodeText.IndexOfOutsideLiterals(line, "&H", ndx + 1, false)) > -1)
			{
				if (AppCore.CancelRequested)
					return;

				if (ndx + 2 < line.Length)
				{
					if (castAdded && CodeText.EndsWithAtIndex(line, ndx - 1, "CInt(", true, true))
						break;

					// Only a first digit from 8 to F is considered. The continue in the default
					// case moves the while loop to the next '&H', while break in the listed cases
					// only leaves the switch.
					switch (line[ndx + 2].ToString().ToUpper())
					{
						case "8": case "9": case "A": case "B": case "C": case "D": case "E": case "F":
							break;
						default:
							continue;
					}

					// A length of at least 10 means '&H' plus at least eight digits. UnsignedInt,
					// Long and UnsignedLong map to the suffixes 'U', 'L' and 'UL', and any other
					// type adds none. If '&HFFFFFFFF' is reported as UnsignedInt, it becomes
					// '&HFFFFFFFFU'.
					int theLen = NumericLiteral.HexConstantLength(line[ndx..]);
					if (theLen >= 10)
					{
						PrimitiveType typeCode = NumericLiteral.HexIntegerType(line[ndx..(ndx + theLen)], out bool isInvalid);
						if (!isInvalid)
						{
							string value = "";
							switch (typeCode)
							{
								case PrimitiveType.UnsignedInt:
									value = "U";
									break;
								case PrimitiveType.Long:
									value = "L";
									break;
								case PrimitiveType.UnsignedLong:
									value = "UL";
									break;
							}

							if (value.Length > 0)
							{
								// The suffix is appended at the line end or inserted after the
								// digits, unless a 'U' or 'L' already follows them.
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

		/// <summary>
		/// Passes each occurrence of several expressions to UpdateWithVariableRefactoring with
		/// variableName. These are the OuterThis keyword, 'Me', 'DBNull.Value', whole
		/// 'GetType(...)' calls and 'Cursor' references, the last two including any qualifier
		/// before them. Indices are passed by ref, so the helper sets where each next search
		/// starts.
		/// </summary>
		private void RefactorSpecialReferences(ref string line, string variableName)
		{
			int ndx = -1;
			while ((ndx = CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.OuterThis, ndx + 1, true)) > -1)
			{
				if (AppCore.CancelRequested)
					return;

				int beyondInd = ndx + VBKeywords.OuterThis.Length;
				ConversionMethods.UpdateWithVariableRefactoring(ref line, VBKeywords.OuterThis, variableName, ref ndx, ref beyondInd);
			}

			ClassScope currentClass = SymbolTable.Instance.CurrentType;
			// 'Me' is handled only when there is no current type, or when the current type is
			// neither a struct nor a module.
			if (currentClass == null || (currentClass.Kind != TypeKind.DotNetStructType && !currentClass.IsModule))
			{
				ndx = -1;
				while ((ndx = CodeText.IndexOfWordOutsideLiterals(line, "Me", ndx + 1, true)) > -1)
				{
					if (AppCore.CancelRequested)
						return;
					int beyondInd = ndx + "Me".Length;
					ConversionMethods.UpdateWithVariableRefactoring(ref line, "Me", variableName, ref ndx, ref beyondInd);
				}
			}

			ndx = -1;
			while ((ndx = CodeText.IndexOfWordOutsideLiterals(line, "DBNull.Value", ndx + 1, true)) > -1)
			{
				if (AppCore.CancelRequested)
					return;
				int beyondInd = ndx + "DBNull.Value".Length;
				ConversionMethods.UpdateWithVariableRefactoring(ref line, "DBNull.Value", variableName, ref ndx, ref beyondInd);
			}

			ndx = -1;
			while ((ndx = CodeText.IndexOfOutsideLiterals(line, "GetType(", ndx + 1, true)) > -1)
			{
				if (AppCore.CancelRequested)
					return;
				int parenIndex = line.IndexOf('(', ndx);
				int matchingCloseParenIndex = Brackets.FindClosingBracket(line, parenIndex);
				// The GetType span runs to the matching ')'; an occurrence without one is skipped.
				if (matchingCloseParenIndex > -1)
				{
					int beyondInd = matchingCloseParenIndex + 1;
					int startIndex;
					// With a qualifier, ndx - 1 - 1 is the last character before the dot; the
					// qualified name ending there is parsed, and the span starts at its last
					// occurrence before ndx.
					if (IdentifierHelper.HasQualifier(line, ndx))
					{
						string before = IdentifierHelper.ParseQualifiedNameBefore(line, ndx - 1 - 1);
						startIndex = CodeText.LastIndexOfWordOutsideLiterals(line, before, ndx, true);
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
			while ((ndx = CodeText.IndexOfOutsideLiterals(line, "Cursor", ndx + 1, true)) > -1)
			{
				if (AppCore.CancelRequested)
					return;
				int beyondInd = ndx + "Cursor".Length;
				int startIndex;
				if (IdentifierHelper.HasQualifier(line, ndx))
				{
					string before = IdentifierHelper.ParseQualifiedNameBefore(line, ndx - 1 - 1);
					startIndex = CodeText.LastIndexOfWordOutsideLiterals(line, before, ndx, true);
				}
				else
				{
					startIndex = ndx;
				}

				string type = line[startIndex..beyondInd];
				ConversionMethods.UpdateWithVariableRefactoring(ref line, type, variableName, ref startIndex, ref beyondInd);
			}
		}

		/// <summary>
		/// Turns 'lock (obj)' into 'SyncLock obj'. The keyword is replaced, then the first '(' on
		/// the line and its matching ')' are dropped. A '(' directly after the keyword becomes a
		/// space, so 'lock(obj)' also gives 'SyncLock obj'.
		/// </summary>
		private void ConvertLockStatement(ref string line)
		{
			line = CodeText.ReplaceWordOutsideLiterals(line, "lock", VBKeywords.SyncLock, false, true);
			int parenInd = line.IndexOf('(');
			if (parenInd > -1)
			{
				int mateInd = Brackets.FindClosingBracket(line, parenInd);
				if (mateInd > -1)
				{
					// The closing parenthesis is removed first, so parenInd still points at the
					// opening one.
					line = line.Remove(mateInd, 1);
					if (line[parenInd - 1] == ' ')
						line = line.Remove(parenInd, 1);
					else
						line = StringUtils.ReplaceCharAt(line, parenInd, ' ');
				}
			}
		}

		/// <summary>
		/// Converts each '??' on the line. A plain right operand gives VB If(a, b). A parenthesized
		/// right operand covering a whole expression gives a conditional. An assignment whose right
		/// side is a throw gets an if/else block inserted into lines. A missing operand records a
		/// CoalesceOperator warning and stops.
		/// </summary>
		private void ConvertNullCoalescing(ref string line, StringBuilder output, List<string> lines, int lineIndex, out bool linesAdded, PreprocessorContext phase1)
		{
			linesAdded = false;
			// Starting at -2 makes the first search begin at 0; each later search starts two
			// characters past the previous match.
			int ndx = -2;
			while ((ndx = CodeText.IndexOfOutsideLiterals(line, "??", ndx + 2, true)) > -1)
			{
				if (AppCore.CancelRequested)
					return;

				string lValString = CodeParser.GetOperandBefore(line, ndx, OperandOptions.None).Trim();
				if (lValString.Length > 0)
				{
					string rValString = CodeParser.GetOperandAfter(line, ndx + 1, OperandOptions.None).Trim();
					if (rValString.Length > 0)
					{
						// Pads the operator with spaces so the 'a ?? b' text used in the
						// replacements below matches the line.
						if (line[ndx + 2] != ' ')
							line = line.Insert(ndx + 2, " ");
						if (line[ndx - 1] != ' ')
							line = line.Insert(ndx, " ");

						string lValStringWithPossibleParens;
						// A numeric constant is parenthesized before '.HasValue' is appended, as
						// in '(5).HasValue', so the dot is not read as part of the number.
						if (CodeParser.IsNumericConstant(lValString))
							lValStringWithPossibleParens = "(" + lValString + ")";
						else
							lValStringWithPossibleParens = lValString;

						int lValInd = CodeText.LastIndexOfWordOutsideLiterals(line, lValString, ndx, true);
						var curLineCategory = CodeParser.IdentifyLineCategory(line);
						if (!rValString.StartsWith('(') || !CodeParser.RValCoversEntireExpression(rValString))
						{
							// Throw form: inside a method body, on an ordinary statement line,
							// with a simple '=' before the left operand and not a compound
							// operator such as '+='. Lines testing the operand against Nothing,
							// assigning it and otherwise throwing go after lineIndex. A left
							// operand ending in ')' is first stored in a 'var' temporary.
							if (InMethodBody && curLineCategory == InsertionPoint.OtherLine && StringUtils.StartsWithOrdinal(rValString, "throw ") && lValInd > 0 && CodeText.PreviousNonWhitespaceChar(line, lValInd - 1) == '=')
							{
								int equalsInd = line.LastIndexOf('=', lValInd - 1);
								if (!CodeParser.IsOperatorChar(CodeText.PreviousNonWhitespaceChar(line, equalsInd - 1)))
								{
									string newLVal = line[0..equalsInd].Trim();
									string ws = CodeText.GetLeadingWhitespace(line);
									if (lValString.EndsWith(')'))
									{
										string lvalue = CodeFormatting.NextTempName;
										lines.Insert(lineIndex + 1, ws + "var " + lvalue + " = " + lValString + ";");
										lines.Insert(lineIndex + 2, ws + "if (" + lvalue + " != Nothing)");
										lines.Insert(lineIndex + 3, ws + CodeFormatting.IndentString + newLVal + " = " + lvalue + ";");
										lines.Insert(lineIndex + 4, ws + "else");
										lines.Insert(lineIndex + 5, ws + CodeFormatting.IndentString + rValString + ";");
									}
									else
									{
										lines.Insert(lineIndex + 1, ws + "if (" + lValString + " != Nothing)");
										lines.Insert(lineIndex + 2, ws + CodeFormatting.IndentString + newLVal + " = " + lValString + ";");
										lines.Insert(lineIndex + 3, ws + "else");
										lines.Insert(lineIndex + 4, ws + CodeFormatting.IndentString + rValString + ";");
									}
									linesAdded = true;
									return;
								}
							}
							// Otherwise 'a ?? b' becomes 'If(a, b)'.
							line = CodeText.ReplaceWordOutsideLiterals(line, lValString + " ?? " + rValString, "If(" + lValString + ", " + rValString + ")", true, true);
						}
						else
						{
							string tempVarName = "";
							// Switch, do-while and other block lines are excluded, and no
							// temporary is inserted for them.
							bool isOperatorStatement = curLineCategory != InsertionPoint.SwitchBlock && curLineCategory != InsertionPoint.DoWhileBlock && curLineCategory != InsertionPoint.OtherBlock;

							// a call could have side effects, so its value is stored once:
							if (lValString.EndsWith(')') && Brackets.FindOpeningBracket(lValString, lValString.Length - 1) != 0 && output != null && isOperatorStatement)
							{
								// The temporary is declared with the expression's type when
								// TypeAnalysis reports one, otherwise with 'var', and the
								// declaration is translated to VB before insertion.
								tempVarName = CodeFormatting.NextTempName;
								string precedingLine = tempVarName + " = " + lValString + ";";
								string type = TypeAnalysis.ExpressionType(lValString);
								string initialization;

								if (type.Length > 0)
									initialization = type + " " + tempVarName + " = " + lValString + ";";
								else
									initialization = "var " + tempVarName + " = " + lValString + ";";
								string csInit = InstantVBLogic.VBHelper.TranslateCode(initialization, true, null, false);
								CodeParser.InsertPrecedingLine(ref line, curLineCategory, output, csInit, lines, lineIndex, out _, this, precedingLine, phase1);
							}

							// When ':' precedes the left operand, the generated conditional is
							// wrapped in parentheses.
							bool needsParens = lValInd > 0 && CodeText.PreviousNonWhitespaceChar(line, lValInd - 1) == ':';

							string csTypeNullable;
							// A non-string value type is tested with '.HasValue', as in
							// 'n.HasValue ? n : (0)'; other types are compared against
							// TypeHelper.Nothing. The temporary replaces the test and the result
							// operand when one was created.
							if (TypeAnalysis.TryGetExpressionType(lValString, out string expressionType, out string typeText, out _, false, false) && typeText.Length > 0 && PostConversionAction.IsValueTypeName(expressionType) && TypeAnalysis.GetPrimitiveType(expressionType) != PrimitiveType.String)
							{
								if (tempVarName.Length > 0)
									csTypeNullable = tempVarName + ".HasValue ? " + tempVarName + " : " + rValString;
								else
									csTypeNullable = lValStringWithPossibleParens + ".HasValue ? " + lValString + " : " + rValString;
							}
							else if (tempVarName.Length > 0)
							{
								csTypeNullable = "(" + tempVarName + " != " + ClassTranslator.TypeHelper.Nothing + ") ? " + tempVarName + " : " + rValString;
							}
							else
							{
								csTypeNullable = "(" + lValStringWithPossibleParens + " != " + ClassTranslator.TypeHelper.Nothing + ") ? " + lValString + " : " + rValString;
							}

							if (needsParens)
								csTypeNullable = "(" + csTypeNullable + ")";

							line = CodeText.ReplaceWordOutsideLiterals(line, lValString + " ?? " + rValString, csTypeNullable, false, true);
						}
						// The rewritten line is stored in ConversionState, and the scan continues
						// for further '??'.
						ConversionState.CurrentLine = line;
						continue;
					}
				}

				// Reached only when the left or right operand is missing.
				ConversionNotes.Add(WarningKind.CoalesceOperator);
				return;
			}
		}
	}
