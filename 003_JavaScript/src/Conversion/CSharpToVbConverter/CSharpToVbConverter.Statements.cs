internal sealed partial class CSharpToVbConverter
{
	/// <summary>
	/// When no namespace is open, marks the converter as being in the global namespace. For
	/// non-snippet conversions where the root-namespace option is set and
	/// LorriVik.GeneralConverter.Instance.ClassNamespaceDifference is non-empty, it also appends a
	/// Namespace Global header to output and indents the current line under it.
	/// </summary>
	private void OpenGlobalNamespaceIfNeeded(ref string line, System.Text.StringBuilder output)
	{

		if (ConversionScope.Instance.NamespaceDepth == 0)
		{
			InGlobalNamespace = true;

			//To automatically add the Global namespace around a Partial Module only file:

			if (!ConversionState.IsSnippet && Options.CSharpConversionOptions.UseCSharpDefaultNamespaceAsVBRootNamespace && LorriVik.GeneralConverter.Instance.ClassNamespaceDifference.Length > 0)
			{
				// A line break goes before the header only when output already holds text, so an
				// empty output does not start with a blank line.
				if (output.Length == 0)
				{
					output.Append("Namespace Global");
				}
				else
				{
					output.Append("\r\nNamespace Global");
				}

				// The current line will sit inside the newly opened block, so it gets one indent
				// level.
				line = CodeFormatting.IndentString + line;
			}
		}

	}

	/// <summary>
	/// Only detects the =&gt; token outside literals. The line is left unchanged; the caller gets
	/// true after a warning is recorded and false otherwise.
	/// </summary>
	private bool ReportLambdaExpression(string line)
	{

		if (CodeText.IndexOfOutsideLiterals(line, "=>", 0, true) > -1)
		{
			ConversionNotes.Add(WarningKind.LambdaExpressionsNotConvertedIfLocalsReferenced);
			return true;
		}

		return false;

	}

	/// <summary>
	/// Applies only when the source file name is Form or ends in .Form, and only when DialogResult
	/// does not resolve to a user type or a known name, so a project's own DialogResult is left
	/// alone. The DialogResult. prefix outside literals is then fully qualified, e.g. Return
	/// DialogResult.OK becomes Return System.Windows.Forms.DialogResult.OK.
	/// </summary>
	private void QualifyDialogResult(ref string line)
	{

		string fileName = ConversionScope.Instance.SourceFileName;

		if (fileName == "Form" || StringUtils.EndsWithOrdinal(fileName, ".Form"))
		{
			if (line.Contains("DialogResult") && !SymbolTable.Instance.IsUserType("DialogResult") && !InstantVBLogic.OperationSupport.Instance.IsKnownName("DialogResult"))
			{
				line = CodeText.ReplaceWordOutsideLiterals(line, "DialogResult.", "System.Windows.Forms.DialogResult.", true, true);
			}
		}

	}

	/// <summary>
	/// Handles each name in convertToStringNames that is followed by a parenthesized argument whose
	/// type is Char with a non-empty type suffix. The whole call, from the name through its closing
	/// parenthesis, becomes (argument).ToString(), and the name itself is dropped. For example, if
	/// W is such a name and chars is typed that way, x = W(chars) becomes x = (chars).ToString().
	/// </summary>
	private void ConvertCharArrayToString(ref string line)
	{

		// This is a cheap exit: a line lacking either a round bracket or a dot is returned
		// unchanged without any word searches.
		if (line.IndexOf('(') == -1 || line.IndexOf('.') == -1)
		{
			return;
		}

		foreach (string word in convertToStringNames)
		{
			int wIndex = -1;    //Start at -1 so that the format's of Index would work just as well at position 0 as at position 1, eliminating the need to add + 1 to the below Index as would be required if the Index's were initialized to 0.

			// Each search resumes one past the last match, so after a replacement the scan
			// continues inside the rewritten text rather than restarting.
			while ((wIndex = CodeText.IndexOfWordOutsideLiterals(line, word, wIndex + 1, true)) > -1)
			{
				if (AppCore.CancelRequested)
				{
					return;
				}

				// Only a name used as a call counts; a plain mention of the name with no following
				// ( is skipped.
				if (CodeText.NextNonWhitespaceChar(line, wIndex + word.Length) == '(')
				{
					// NextNonWhitespaceChar has just confirmed that a ( follows the name, so the
					// first ( at or after the name opens its argument list.
					int orIndex = line.IndexOf('(', wIndex);

					int crIndex = Brackets.FindClosingBracket(line, orIndex);

					// An unbalanced argument list gives -1, and the match is left as it is.
					if (crIndex > -1)
					{
						string content = Brackets.GetContents(line, orIndex, crIndex);

						string baseType;
						string typeArgs;
						string typeSuffix;
						// All three conditions are needed: the type must be found, its base must
						// map to Char, and the suffix must be non-empty. A single Char argument is
						// therefore not touched.
						if (TypeAnalysis.TryGetExpressionType(content, out baseType, out typeArgs, out typeSuffix, false, false) && TypeAnalysis.GetPrimitiveType(baseType) == PrimitiveType.Char && typeSuffix.Length > 0)
						{
							line = StringUtils.ReplaceRange(line, wIndex, 1 + crIndex - wIndex, "(" + content + ").ToString()");
						}
					}
				}
			}
		}

	}

	/// <summary>
	/// Collects the run of consecutive &lt;...&gt; groups that starts at the first &lt; in the
	/// line, taking each group whole from &lt; through its matching bracket. For &lt;A&gt;
	/// &lt;B(1)&gt; Sub F the result is &lt;A&gt; and &lt;B(1)&gt;. A line with no &lt; gives an
	/// empty list; cancellation, or a group without a matching bracket, gives null.
	/// </summary>
	private System.Collections.Generic.List<string> SplitAttributes(string line)
	{

		System.Collections.Generic.List<string> openedClosedTagList = new System.Collections.Generic.List<string>();

		int prevOTIndex = -1;    //Start at -1 so that the format's of Index could be used.

		// Each search for the next < starts one past the previous group's closing bracket, because
		// the loop step sets prevOTIndex to otIndex.
		for (int otIndex; (prevOTIndex = line.IndexOf('<', prevOTIndex + 1)) > -1; prevOTIndex = otIndex)
		{
			if (AppCore.CancelRequested)
			{
				return null;
			}

			//if less than and greater than symbols enveloping a tag:
			otIndex = Brackets.FindClosingBracket(line, prevOTIndex);

			if (otIndex == -1)
			{
				return null;
			}

			openedClosedTagList.Add(line.Substring(prevOTIndex, 1 + otIndex - prevOTIndex));

			// Whitespace between groups is allowed. The run ends at the end of the line or at the
			// first non-whitespace character that is not another <.
			if (otIndex + 1 == line.Length || CodeText.NextNonWhitespaceChar(line, otIndex + 1) != '<')
			{
				break;
			}
		}

		return openedClosedTagList;
	}

	/// <summary>
	/// Inserts newLines one by one right after lines[lineIndex], advancing lineIndex so it ends on
	/// the last inserted line. A null newLines leaves everything unchanged. With replaceTypes, each
	/// inserted line with an = outside round brackets first has its left side replaced by the
	/// identifier taken from declaration.
	/// </summary>
	private void InsertSplitTernaryLines(ref string line, string declaration, System.Collections.Generic.List<string> newLines, bool replaceTypes, System.Collections.Generic.List<string> lines, ref int lineIndex)
	{

		if (newLines == null)
		{
			return;
		}

		string varType = "";

		// Besides computing varType, this step overwrites line with the text of declaration before
		// its first =, trimmed at the end.
		if (replaceTypes)
		{
			//'get the type
			int varTypeIndex = declaration.IndexOf('=');

			if (varTypeIndex > -1)
			{
				line = declaration.Substring(0, varTypeIndex).TrimEnd();
				int asIndex = StringUtils.IndexOfOrdinal(line, " As ");
				// The identifier right before " As " is taken: for Dim x As Integer = y, line
				// becomes Dim x As Integer and varType becomes x.
				varType = IdentifierHelper.ParseIdentifierBefore(line, asIndex - 1);
			}
		}

		for (int i = 0; i < newLines.Count; i++)
		{


			if (replaceTypes)
			{
				//do our replace
				int fEqu = newLines[i].IndexOf('=');

				if (fEqu > -1)
				{
					// An = inside parentheses belongs to a call argument or a comparison, not to
					// the line's own assignment, so such lines are inserted as they are.
					if (!Brackets.IsEnclosed(newLines[i], fEqu, BracketKind.Round))
					{
						// The line keeps its leading whitespace and its right-hand side; with
						// varType x, an indented t = a becomes the same indentation followed by x
						// = a.
						newLines[i] = CodeText.GetLeadingWhitespace(newLines[i]) + varType + " = " + newLines[i].Substring(fEqu + 1).TrimStart();
					}
				}
			}

			// Incrementing before Insert places each line after the previous one, keeping newLines
			// in their order.
			lineIndex++;

			lines.Insert(lineIndex, newLines[i]);
		}
	}

	/// <summary>
	/// Rewrites conditional expressions cond ? a : b outside literals into the If(cond, a, b) form
	/// built with VBKeywords.If. The ? marks are scanned right to left, so each edit only shifts
	/// text to the right of the current position. When convertNested is false and a branch holds
	/// another ternary, the line is restored to ConversionState.OriginalLine. commentLines is then
	/// replaced with an equivalent if/else built from the leftmost ternary.
	/// </summary>
	private void ConvertTernaries(ref string line, ref System.Collections.Generic.List<string> commentLines, bool convertNested)
	{
		// No ? outside literals means there is no ternary, and the line is returned unchanged.
		if (CodeText.IndexOfOutsideLiterals(line, '?', 0) == -1)
		{
			return;
		}

		bool wasTernaryOp = false;
		string originalLine = ConversionState.OriginalLine;

		int i = line.Length;

		// Each search starts one left of the previous ?, and the i > 0 guard stops the loop once
		// index 0 has been examined.
		while (i > 0 && (i = CodeText.LastIndexOfOutsideLiterals(line, '?', i - 1)) > -1)
		{
			if (AppCore.CancelRequested)
			{
				return;
			}

			// A ? directly followed by ) is passed over, as in a cast to a nullable type such as
			// (int?)x.
			if (!(i + 1 < line.Length && CodeText.NextNonWhitespaceChar(line, i + 1) == ')'))
			{
				int ifStart;
				CodeParser.FindTernaryConditionStart(line, i, true, out ifStart);

				if (!CodeText.StartsWithAtIndex(line, ifStart, "New ", true, true))
				{
					// With no condition text before the ?, the expression cannot be rebuilt, and
					// the remaining ? marks are left as they are.
					if (ifStart >= i)
					{
						return;
					}

					int delim2Start = CodeParser.FindTernaryColon(line, i);

					// A ? without a matching colon ends the conversion of the whole line.
					if (delim2Start > -1)
					{
						int delim2End;
						CodeParser.FindTernaryElseEnd(line, delim2Start, out delim2End);

						if (delim2End > delim2Start)
						{
							string ifCond = line.Substring(ifStart, i - ifStart).Trim();
							ifCond = CodeParser.StripEnclosingParentheses(ifCond);
							string ifVal = line.Substring(i + 1, delim2Start - i - 1).Trim();
							// The else value runs through delim2End inclusive. Tracing x = a ? b :
							// c; with the condition starting at index 4 and the else value ending
							// at index 12 gives ifCond a, ifVal b and elseVal c. The 9 characters
							// from index 4 are then replaced, giving x = If(a, b, c); when
							// VBKeywords.If is If.
							string elseVal = line.Substring(delim2Start + 1, delim2End - delim2Start).Trim();

							// A branch that still holds a ternary marks the line as nested.
							// Without convertNested, the conversion is abandoned here and the
							// original line comes back.
							if (CodeParser.ContainsTernary(ifVal) || CodeParser.ContainsTernary(elseVal))
							{
								wasTernaryOp = true;

								if (!convertNested)
								{
									line = originalLine;
									break;
								}
							}

							line = StringUtils.ReplaceRange(line, ifStart, 1 + delim2End - ifStart, VBKeywords.If + "(" + ifCond + ", " + ifVal + ", " + elseVal + ")");
						}
					}
					else
					{
						return;
					}
				}
			}
		}

		if (wasTernaryOp && !convertNested)
		{
			//Since we do not have the AllTypes available to properly convert a nested ternary op, we build it the message to the user with it within the same comment line

			string commentStartDelim = CodeText.GetLeadingWhitespace(originalLine);

			// The original line is scanned right to left again, and only the leftmost ternary
			// produces the comment.
			i = originalLine.Length;

			while (i > 0 && (i = CodeText.LastIndexOfOutsideLiterals(originalLine, '?', i - 1)) > -1)
			{
				if (AppCore.CancelRequested)
				{
					return;
				}

				int ifStart;
				CodeParser.FindTernaryConditionStart(originalLine, i, true, out ifStart);

				int delim2Start;
				if (CodeText.StartsWithAtIndex(originalLine, ifStart, "New ", true, true))
				{
					string arrType = IdentifierHelper.ParseQualifiedNameAt(originalLine.Substring(ifStart).TrimStart(), 0);
					int arrIndex = StringUtils.IndexOfOrdinal(originalLine, arrType, ifStart);

					// A ? that directly follows the type named after New, such as new int?[n], is
					// a nullable type rather than a ternary, so it is skipped.
					if (CodeText.NextNonWhitespaceChar(originalLine, arrIndex + arrType.Length) == '?' && originalLine.IndexOf('?', arrIndex) == i)
					{
						continue;
					}
				}
				if (ifStart >= i)
				{
					return;
				}

				delim2Start = CodeParser.FindTernaryColon(originalLine, i);

				if (delim2Start > -1)
				{
					int delim2End;
					CodeParser.FindTernaryElseEnd(originalLine, delim2Start, out delim2End);

					if (delim2End > delim2Start)
					{
						// Only the leftmost ternary becomes comment lines. Each ternary to its
						// right has its colon swapped for ConditionalColonPlaceholder before the
						// scan moves left, and the placeholders are turned back into colons once
						// the comment text is built.
						if (i > 0 && CodeText.LastIndexOfOutsideLiterals(originalLine, '?', i - 1) == -1)
						{
							string ifCond = originalLine.Substring(ifStart, i - ifStart).Trim();
							ifCond = CodeParser.StripEnclosingParentheses(ifCond);
							string ifVal = originalLine.Substring(i + 1, delim2Start - i - 1).Trim();
							ifVal = CodeParser.StripEnclosingParentheses(ifVal);
							string elseVal = originalLine.Substring(delim2Start + 1, delim2End - delim2Start).Trim();
							elseVal = CodeParser.StripEnclosingParentheses(elseVal);

							string newP0 = originalLine;
							string newP0Else = originalLine;

							// Two copies of the line are made: one with the whole ternary replaced
							// by its if value, and one with it replaced by its else value. For
							// example, x = a ? b : c; yields x = b; and x = c;.
							newP0 = StringUtils.ReplaceRange(newP0, ifStart, 1 + delim2End - ifStart, ifVal);
							newP0Else = StringUtils.ReplaceRange(newP0Else, ifStart, 1 + delim2End - ifStart, elseVal);

							newP0 = CodeText.ReplaceText(newP0, ConditionalColonPlaceholder, ":", true, true);
							newP0Else = CodeText.ReplaceText(newP0Else, ConditionalColonPlaceholder, ":", true, true);

							// Each copy gets a closing semicolon if it lacks one, so both read as
							// complete statements.
							if (!newP0Else.EndsWith(';'))
							{
								newP0Else += ";";
							}

							// A new list replaces whatever the caller passed in. Inserting each
							// entry at index 0 builds the list in reverse, so it ends as the if
							// header, the indented if copy, else, and the indented else copy.
							commentLines = new System.Collections.Generic.List<string>();

							commentLines.Insert(0, CodeFormatting.IndentString + newP0Else);
							commentLines.Insert(0, commentStartDelim + CSharpKeywords.Else);

							if (!newP0.EndsWith(';'))
							{
								newP0 += ";";
							}

							commentLines.Insert(0, CodeFormatting.IndentString + newP0);
							commentLines.Insert(0, commentStartDelim + CSharpKeywords.If + " (" + ifCond + ")");
							return;
						}

						originalLine = StringUtils.ReplaceRange(originalLine, delim2Start, 1, ConditionalColonPlaceholder);
					}
				}
			}
		}

	}

	/// <summary>
	/// Replaces a / outside literals with the integer-division \ when both operands are known
	/// integral types; a / b with integer a and b becomes a \ b, and a /= b becomes a \= b. When
	/// either operand's type cannot be determined, a PossibleIntegerDivision note is added and the
	/// slash is kept.
	/// </summary>
	private void ConvertIntegerDivision(ref string line)
	{
		int slashIndex = -1;

		while ((slashIndex = CodeText.IndexOfOutsideLiterals(line, '/', slashIndex + 1)) > -1)
		{
			if (AppCore.CancelRequested)
			{
				return;
			}

			string leftSide = CodeParser.GetOperandBefore(line, slashIndex, OperandOptions.None).Trim();

			// An empty left operand, such as a / at the start of the text, cannot be division and
			// is passed over.
			if (leftSide.Length == 0)
			{
				continue;
			}

			string leftType;
			if (!TypeAnalysis.TryGetExpressionType(leftSide, out leftType, out _, out _, false, false))
			{
				ConversionNotes.Add(WarningKind.PossibleIntegerDivision);
				continue;
			}

			if (!TypeAnalysis.IsIntegral(leftType))
			{
				continue;
			}

			string rightSide;

			// For the compound form /=, the right operand is read after the = so the = is not
			// taken as part of it.
			if (line[slashIndex + 1] == '=')
			{
				rightSide = CodeParser.GetOperandAfter(line, slashIndex + 1, OperandOptions.None).Trim();
			}
			else
			{
				rightSide = CodeParser.GetOperandAfter(line, slashIndex, OperandOptions.None).Trim();
			}

			if (rightSide.Length == 0)
			{
				continue;
			}

			string rightType;
			if (!TypeAnalysis.TryGetExpressionType(rightSide, out rightType, out _, out _, false, false))
			{
				ConversionNotes.Add(WarningKind.PossibleIntegerDivision);
				continue;
			}

			if (!TypeAnalysis.IsIntegral(rightType))
			{
				continue;
			}

			// Only the single / character is swapped, so a following = stays. The line's length
			// does not change, which keeps slashIndex valid for the next search.
			line = StringUtils.ReplaceCharAt(line, slashIndex, '\\');

		}
	}

	private void SpaceEscapedQuotes(ref string line)
	{
		//All escaped quotes are to have a space added surrounding them - whether already inside a string literal or not.  This is because a space is required outside the quote due to VB's odd way of handling them.  Escaped quote conversions have already been taken care of, so there should be no issue converting them here.
		int quoteIndex = -1;

		// Each pass finds a quote outside literals and handles an escaped quote starting there. It
		// then jumps to that literal's closing quote so the next search begins after it; an
		// unclosed literal ends the scan.
		while ((quoteIndex = CodeText.IndexOfOutsideLiterals(line, "\"", quoteIndex + 1, true)) > -1)
		{
			if (AppCore.CancelRequested)
			{
				return;
			}

			// Fewer than four characters from the quote to the end cannot hold the four-character
			// form checked next, so the scan stops.
			if (line.Length <= quoteIndex + 3)
			{
				break;
			}

			//if the quote starts an escaped quote:
			if (CodeText.StartsWithEscapedQuote(line.Substring(quoteIndex, 4)))
			{
				string escapedQuotes = line.Substring(quoteIndex, 4);
				// Both indexes are passed by reference to ConvertCharArithmetic along with line,
				// and the closing-quote search starts from the possibly changed quoteIndex.
				int newQuoteIndex = quoteIndex + escapedQuotes.Length;

				Adjustments.ConvertCharArithmetic(ref line, escapedQuotes, ref quoteIndex, ref newQuoteIndex);
			}

			quoteIndex = CodeText.ClosingQuoteIndex(line, quoteIndex);

			if (quoteIndex == -1)
			{
				break;
			}
		}
	}

	/// <summary>
	/// For each [...] index outside literals, lets DeclaredTypeInfo.TryConvertCharLiteral rewrite
	/// each trimmed, comma-separated index argument. Some brackets are skipped: empty ones, those
	/// without a name before them, and those whose name's type arguments begin with (Of Char or (Of
	/// System.Char.
	/// </summary>
	private void ConvertCharIndexes(ref string line)
	{

		int sqIndex = -1;

		while ((sqIndex = CodeText.IndexOfOutsideLiterals(line, '[', sqIndex + 1)) > -1)
		{
			if (AppCore.CancelRequested)
			{
				return;
			}

			int sqEnd = Brackets.FindClosingBracket(line, sqIndex);

			string indexes = Brackets.GetContents(line, sqIndex, sqEnd);

			if (indexes.Length == 0)
			{
				continue;
			}

			string varName = IdentifierHelper.ParseQualifiedNameBefore(line, sqIndex - 1);

			if (varName.Length == 0)
			{
				continue;
			}

			string baseType;
			string typeArgs;
			string typeSuffix;
			if (TypeAnalysis.TryGetExpressionType(varName, out baseType, out typeArgs, out typeSuffix, false, false) && typeArgs.Length > 0 && (StringUtils.StartsWithOrdinal(typeArgs, "(Of Char") || StringUtils.StartsWithOrdinal(typeArgs, "(Of System.Char")))
			{
				continue;
			}

			// Splitting only at top-level commas keeps a nested call like m[f(a, b)] as one
			// argument.
			System.Collections.Generic.List<string> inArgs = CodeText.SplitAtTopLevel(indexes, ',', false);

			string replace = "";
			bool isCharIndex = false;

			for (int i = 0; i < inArgs.Count; i++)
			{
				if (i > 0)
				{
					replace += ", ";
				}

				string currArg = inArgs[i].Trim();

				if (InstantVBLogic.Utilities.SourceObjects.DeclaredTypeInfo.TryConvertCharLiteral(ref currArg))
				{
					isCharIndex = true;
				}

				replace += currArg;
			}

			// The bracket contents are rewritten only when at least one argument was a char
			// literal. Because the arguments are rejoined with ", ", spacing inside the brackets
			// is normalized in that case only.
			if (isCharIndex)
			{
				line = StringUtils.ReplaceRange(line, sqIndex + 1, sqEnd - sqIndex - 1, replace);
			}
		}
	}

	/// <summary>
	/// Converts a using header: the keyword becomes Using, and the parenthesized resource list is
	/// rewritten as a bare list that replaces the parentheses. A part that is only a name stays as
	/// it is, and a declaration is translated by VBHelper.TranslateCode with its leading Dim
	/// dropped. A part that assigns to a name is copied to declarations as a separate line and
	/// reduced to its left side.
	/// </summary>
	private void ConvertUsingStatement(ref string line, out string declarations)
	{
		declarations = "";

		line = CodeText.ReplaceWordOutsideLiterals(line, "using", "Using", false, true);

		int oRIndex = line.IndexOf('(');

		if (oRIndex > -1)
		{
			int cRIndex = Brackets.FindClosingBracket(line, oRIndex);

			if (cRIndex > -1)
			{
				string middle = "";
				// The raw contents are split at top-level commas only, so commas inside calls or
				// type arguments do not split a resource.
				System.Collections.Generic.List<string> commaSepParts = CodeText.SplitAtTopLevel(Brackets.GetRawContents(line, oRIndex, cRIndex), ',', false);
				string prevType = "";

				for (int c = 0; c < commaSepParts.Count; c++)
				{
					string currCommaSepPart = commaSepParts[c].Trim();

					string currType = "";

					string isOnlyCom = IdentifierHelper.ParseQualifiedNameAt(currCommaSepPart, 0);

					if (currCommaSepPart == isOnlyCom)
					{
						currType = currCommaSepPart;
					}
					else
					{
						// Later declarators may omit the type, as in using (T a = x, b = y). The
						// type remembered from an earlier part is put in front, so b = y is
						// translated as T b = y.
						if (prevType.Length > 0)
						{
							currCommaSepPart = prevType + " " + currCommaSepPart;
						}

						currType = InstantVBLogic.VBHelper.TranslateCode(currCommaSepPart, true, null, false).TrimStart();

						if (CodeText.StartsWithAtIndex(currType, 0, VBKeywords.Dim, false, true))
						{
							// The first four characters, the Dim keyword and its space, are
							// dropped, so only the declared name, type and initializer stay in the
							// list.
							currType = currType.Substring(4);
							// The remembered type keeps its generic argument list when the part
							// starts with the name followed by (Of, so later parts get the full
							// type, such as List(Of Integer).
							if (StringUtils.StartsWithOrdinal(currCommaSepPart, isOnlyCom + "(Of "))
							{
								int oGIndex = currCommaSepPart.IndexOf('(');
								int cGIndex = Brackets.FindClosingBracket(currCommaSepPart, oGIndex);

								if (cGIndex > -1)
								{
									prevType = isOnlyCom + currCommaSepPart.Substring(oGIndex, 1 + cGIndex - oGIndex);
								}
								else
								{
									prevType = isOnlyCom;
								}
							}
							else
							{
								prevType = isOnlyCom;
							}
						}
						else if (StringUtils.StartsWithOrdinal(StringUtils.RemoveWhitespace(currCommaSepPart), isOnlyCom + "="))
						{
							// Each such part adds a line break, the using line's indentation and
							// the translated assignment to declarations, which the caller receives
							// through the out parameter.
							declarations += "\r\n" + CodeText.GetLeadingWhitespace(line) + currType;

							int eqIndex = currType.IndexOf('=');

							currType = currType.Substring(0, eqIndex).Trim();
						}
					}

					if (c == 0)
					{
						middle = currType;
					}
					else
					{
						middle += ", " + currType;
					}
				}

				line = StringUtils.ReplaceRange(line, oRIndex, 1 + cRIndex - oRIndex, middle);

				// When the source had no space before the (, as in using(stream), the replacement
				// would glue the keyword to the list. A space is therefore inserted at the old (
				// position, giving Using stream.
				if (line[oRIndex - 1] != ' ')
				{
					line = line.Insert(oRIndex, " ");
				}
			}
		}
	}

	/// <summary>
	/// Handles a line that starts with New or (New, an object creation standing as its own
	/// statement. When the argument list ends the statement, the creation is assigned to a Dim of
	/// the next temporary name, so New Foo(1); becomes Dim T As Foo = New Foo(1); with T that name.
	/// When more follows the arguments, as in New Foo(1).Run();, the line is prefixed with Call
	/// instead.
	/// </summary>
	private void ConvertNewObjectStatement(ref string line)
	{
		if (CodeText.StartsWithAtIndex(line, 0, "(" + VBKeywords.New + " ", true, true) || CodeText.StartsWithAtIndex(line, 0, VBKeywords.New + " ", true, true))
		{
			int findex = CodeText.IndexOfOutsideLiterals(line, VBKeywords.New, 0, true);

			char delim = CodeText.NextNonWhitespaceChar(line, findex + VBKeywords.New.Length);

			// New followed directly by ( or = does not create an object of a named type, so the
			// line is left alone.
			if (delim == '(' || delim == '=')
				return;

			string funcName = IdentifierHelper.ParseQualifiedNameAt(line, findex + VBKeywords.New.Length + 1);

			if (funcName.Length == 0)
				return;

			int funcIndex = StringUtils.IndexOfOrdinal(line, funcName, findex + VBKeywords.New.Length + 1);

			char nextToFuncChar = CodeText.NextNonWhitespaceChar(line, funcIndex + funcName.Length);

			// A type followed by { gets the Call prefix, and the check just below then returns
			// because no ( follows the type.
			if (nextToFuncChar == '{')
			{
				line = CodeText.GetLeadingWhitespace(line) + "Call " + line.TrimStart();
			}

			if (nextToFuncChar != '(')
				return;

			int funcParams = line.IndexOf('(', findex);

			if (funcParams == -1)
				return;

			int funcCall;

			// A generic creation reads Name(Of T)(args). An empty () is added when the type
			// arguments have no argument list after them, and funcName takes the (Of ...) part so
			// the Dim names the full generic type.
			if (CodeText.StartsWithAtIndex(line, funcParams, "(Of ", false, true))
			{
				int funcParamsEnd = Brackets.FindClosingBracket(line, funcParams);

				if (CodeText.NextNonWhitespaceChar(line, funcParamsEnd + 1) != '(')
				{
					line = line.Insert(funcParamsEnd + 1, "()");
				}

				funcCall = line.IndexOf('(', funcParamsEnd + 1);

				funcName += line.Substring(funcParams, 1 + funcParamsEnd - funcParams);
			}
			else
			{
				funcCall = funcParams;
			}

			int funcCallEnd = Brackets.FindClosingBracket(line, funcCall);

			// The statement ends right after the arguments when the ) is the last character or
			// only a ; follows it.
			if (funcCallEnd == line.Length - 1 || CodeText.NextNonWhitespaceChar(line, funcCallEnd + 1) == ';')
			{
				string thisCanBeAnything = CodeFormatting.NextTempName;

				line = CodeText.GetLeadingWhitespace(line) + VBKeywords.Dim + " " + thisCanBeAnything + " " + VBKeywords.As + " " + funcName + " = " + line.TrimStart();
			}
			else
			{
				line = CodeText.GetLeadingWhitespace(line) + "Call " + line.TrimStart();
			}
		}

	}

	/// <summary>
	/// Turns a switch header into a Select Case header and removes the parentheses around the
	/// selector; switch(x) or switch (x) becomes Select Case x when VBKeywords.SelectCase is Select
	/// Case.
	/// </summary>
	private void ConvertSwitchHeader(ref string line)
	{
		line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Switch, VBKeywords.SelectCase, false, true);

		int paramsIndex = line.IndexOf('(');

		// A space is ensured before the ( so that removing it later cannot join the keyword to the
		// selector. paramsIndex shifts to follow the inserted space.
		if (line[paramsIndex - 1] != ' ')
		{
			line = line.Insert(paramsIndex, " ");
			paramsIndex++;
		}

		int paramsEndIndex = Brackets.FindClosingBracket(line, paramsIndex);

		// The closing ) is removed first because it lies to the right, so paramsIndex still points
		// at the opening (.
		line = line.Remove(paramsEndIndex, 1);

		if (line[paramsIndex - 1] == ' ')
		{
			line = line.Remove(paramsIndex, 1);
		}
		else
		{
			line = StringUtils.ReplaceCharAt(line, paramsIndex, ' ');
		}

	}

	/// <summary>
	/// Scans the switch block's lines after switchIndex, tracking braces from depth 1 and stopping
	/// when the closing brace brings the depth to 0. From the first depth-1 line starting with
	/// case, every later non-blank, non-comment line is copied out and its slot set to the text
	/// ignore. The copies are then inserted in order before the line at switchIndex, and the result
	/// tells whether any line moved.
	/// </summary>
	private bool MoveCasesBeforeDefault(System.Collections.Generic.List<string> lines, int switchIndex)
	{

		//For a Switch Case Statement; is called when need to find the End Select:

		BraceDepthTracker beginConstStatementCounter = new BraceDepthTracker(1);
		System.Collections.Generic.List<string> move = new System.Collections.Generic.List<string>();
		bool startMoving = false;

		for (int i = switchIndex + 1; i < lines.Count; i++)
		{

			string nextLine = lines[i].Trim();

			// Blank and comment-only lines are skipped before the move check, so they stay where
			// they are even inside the moved range.
			if (nextLine.Length == 0 || StringUtils.StartsWithOrdinal(nextLine, Comments.CSharpCommentToken))
			{
				continue;
			}

			string varTypeTemp;
			// A trailing comment is split off so braces inside it do not change the depth count;
			// the comment text itself is not used.
			Comments.SplitTrailingComment(ref nextLine, out varTypeTemp);

			bool is0;
			if (beginConstStatementCounter.CountBraces(nextLine, out is0))
			{
				if (is0)
				{
					// The line that closes the block is neither counted as a case nor moved.
					break;
				}
			}

			//Only need to move to after the opening Switch Case portion Select statement if there are locals declared.
			if (beginConstStatementCounter.Depth == 1 && CodeText.StartsWithAtIndex(nextLine, 0, CSharpKeywords.Case, false, true))
			{
				startMoving = true;
			}

			if (startMoving)
			{
				move.Add(lines[i]);
				// The slot is overwritten rather than removed, so the list length and the loop's
				// indexes stay unchanged during the scan.
				lines[i] = "ignore";
			}
		}

		if (move.Count > 0)
		{
			// Starting one before switchIndex and incrementing before each Insert puts the first
			// moved line at switchIndex and the rest after it in order. The switch line is pushed
			// down by move.Count.
			int swithMovedToIndex = switchIndex - 1;

			for (int i = 0; i < move.Count; i++)
			{
				swithMovedToIndex++;
				lines.Insert(swithMovedToIndex, move[i]);
			}

			return true;
		}

		return false;

	}

	/// <summary>
	/// Marks each consecutive case line after startIndex with the text ignore, skipping blank and
	/// comment-only lines, and stops at the first line that does not start with case.
	/// </summary>
	private void RemoveCaseLabelsAfterDefault(System.Collections.Generic.List<string> lines, int startIndex)
	{
		for (int i = startIndex + 1; i < lines.Count; i++)
		{
			string nextLine = lines[i].Trim();

			if (nextLine.Length == 0 || StringUtils.StartsWithOrdinal(nextLine, Comments.CSharpCommentToken))
			{
				continue;
			}

			if (!CodeText.StartsWithAtIndex(nextLine, 0, CSharpKeywords.Case, false, true))
			{
				break;
			}

			//get rid of the Const statements
			lines[i] = "ignore";
		}
	}

	/// <summary>
	/// Pulls assignments out of expressions so they become separate statements around the line. The
	/// first pass handles a leading parenthesized assignment whose value is then used. The second
	/// pass scans every = outside literals right to left and sorts it into a comparison, query
	/// clause, bracketed assignment, Select Case selector, chained assignment or plain assignment.
	/// </summary>
	private void ExtractEmbeddedAssignments(ref string line, System.Text.StringBuilder output, System.Collections.Generic.List<string> lines, ref int lineIndex, PreprocessorContext context)
	{

		bool hasAssignment = false;
		bool ifCond;
		int findex, fsubstrIndex;

		// The first pass needs an = somewhere in the line and a line that starts with (.
		if (line.IndexOf('=') > -1 && CodeText.StartsWithAtIndex(line, 0, '(', true))
		{
			int paramsIndex = line.IndexOf('(');
			int paramsEndIndex = Brackets.FindClosingBracket(line, paramsIndex);

			if (paramsEndIndex > -1 && paramsEndIndex < line.Length - 1)
			{
				// '(test.data = 491.ToString).ToLower().Contains(CStr(23).ToLower) AndAlso (CDbl(96) = 39) Then
				char funcChar = CodeText.NextNonWhitespaceChar(line, paramsEndIndex + 1);

				// The group must be followed by . or [, meaning its value is used as an object, as
				// in (a.b = c).Trim().
				if (funcChar == '.' || funcChar == '[')
				{
					int eqIndex = line.IndexOf('=');

					// The first = in the line must lie inside the group and be a single
					// assignment, not == or !=.
					if (eqIndex < paramsEndIndex && line[eqIndex + 1] != '=' && line[eqIndex - 1] != '!')
					{
						string varName = line.Substring(paramsIndex + 1, eqIndex - paramsIndex - 1).Trim();
						string val = line.Substring(eqIndex + 1, paramsEndIndex - eqIndex - 1).Trim();

						// Both sides must be plain qualified names. For (a.b = c).Trim(), the
						// statement a.b = c is translated and inserted before the line, and the
						// line becomes c.Trim().
						if (IdentifierHelper.IsValidQualifiedName(varName) && IdentifierHelper.IsValidQualifiedName(val))
						{
							string newline = varName + " = " + val;

							InsertionPoint statementParams = CodeParser.IdentifyLineCategory(line);
							newline = InstantVBLogic.VBHelper.TranslateCode(newline, true, null, false);

							bool skipIf;

							CodeParser.InsertPrecedingLine(ref line, statementParams, output, newline, lines, lineIndex, out skipIf, this, newline, context);

							line = CodeText.GetLeadingWhitespace(line) + val + line.Substring(paramsEndIndex + 1);

							ConversionNotes.Add(WarningKind.ExtractedAssignmentWithinExpression);

							return;
						}
					}
				}
			}
		}

		ifCond = false;

		findex = line.Length;
		fsubstrIndex = -1;

		// The scan runs right to left, and each new search starts one left of the previous =. The
		// findex > 0 guard stops it after index 0.
		while (findex > 0 && (findex = CodeText.LastIndexOfOutsideLiterals(line, '=', findex - 1)) > -1)
		{
			if (AppCore.CancelRequested)
			{
				return;
			}

			char prevChar = '\0';

			if (findex > 0)
			{
				// For ==, the index moves onto the first =, so the next search starts left of
				// both; in a == b, the = at 3 leads to a search from 1.
				if (line.Substring(findex - 1, 2) == "==")
				{
					findex--;
					continue;
				}

				prevChar = CodeText.PreviousNonWhitespaceChar(line, findex - 1);

				// An = right after :, <, > or ! is part of :=, <=, >= or != and is not an
				// assignment.
				switch (prevChar)
				{
					case ':':
					case '<':
					case '>':
					case '!': //such as <>
						continue;
					default:
						break;
				}
			}

			//don't want it if <> was split up  a <> b
			if (!(line.Length > findex + 1 && line[findex + 1] == '>'))
			{

				// An = inside braces, as in an object or collection initializer, is left alone.
				if (Brackets.IsEnclosed(line, findex, BracketKind.Curly))
				{
					continue;
				}

				int funcEnd = CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.Function + "(", 0, true);
				int fromStart = CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.Sub + "(", 0, true);

				// Any = after a lambda header Function( or Sub( belongs to the lambda and is not
				// extracted.
				if (funcEnd > -1 && funcEnd < findex)
				{
					continue;
				}
				if (fromStart > -1 && fromStart < findex)
				{
					continue;
				}

				//'make sure this is not like this: dim z = From obj In arr Where True = True Let var = True Select obj
				if (CodeText.IndexOfWordOutsideLiterals(line, "From", 0, true) > -1 && !CodeText.StartsWithAtIndex(line, 0, "From", true, true))
				{
					// Every = in a line holding a From query is skipped in this branch. The checks
					// below only decide whether an assignment already seen to the right makes the
					// line an assignment inside a condition.
					if (!CodeText.StartsWithAtIndex(line, findex + 1, "(From", true, true))
					{
						//dim from = 3  --skip as this is not true
						string fromTest = IdentifierHelper.ParseQualifiedNameAt(line, findex + 1);

						// The name Group or From right after the = is skipped before any flag is
						// raised.
						if (fromTest == "Group" || fromTest == "From")
						{
							continue;
						}

						int fromIndex = CodeText.IndexOfWordOutsideLiterals(line, "From", 0, true);

						char bracketAfter = CodeText.NextNonWhitespaceChar(line, fromIndex + "From".Length);

						// From followed by { is a collection initializer, not a query, so no flag
						// is raised.
						if (bracketAfter == '{')
						{
							continue;
						}

						//dim where = where = 3 -- so make sure we skip this one:
						string keyWord = IdentifierHelper.ParseQualifiedNameBefore(line, findex - 1);

						if (keyWord.Length > 0)
						{
							int keyWordIndex = StringUtils.LastIndexOfOrdinal(line, keyWord, findex);

							string twoPreKey = IdentifierHelper.ParseQualifiedNameBefore(line, keyWordIndex - 1);

							// An = preceded by Let and a name defines a range variable. Any other
							// such = to the left of an already seen assignment sets ifCond.
							if (twoPreKey != "Let")
							{
								if (hasAssignment)
								{
									ifCond = true;
								}
							}
						}
						else
						{
							if (hasAssignment)
							{
								ifCond = true;
							}
						}
					}

					continue;
				}
				else if (Brackets.IsEnclosed(line, findex, BracketKind.Square))
				{
					// An = inside square brackets is treated as an assignment inside a condition,
					// only flagged and never extracted.
					ifCond = true;
					continue;
				}
				else if (Brackets.IsEnclosed(line, findex, BracketKind.Round))
				{
					//'we are inside parenthesis - which leads to VB converison issue:  Dim x = ((i = 3) = (i = 4))
					int paramsStart = Brackets.FindEnclosingBracket(line, findex, BracketKind.Round);

					// For an = inside parentheses, the enclosing group is rewritten so the
					// assignment's target takes its place, and the assignment itself is inserted
					// as a preceding statement.
					if (paramsStart > -1)
					{
						int paramsEnd = Brackets.FindClosingBracket(line, paramsStart);

						if (paramsEnd > -1)
						{
							string leftSideChar;
							string relOp;

							string inCalc = line.Substring(paramsStart + 1, findex - paramsStart - 1).Trim();

							// When the text before the = ends with an arithmetic or bitwise
							// operator, it is a compound assignment such as +=. The left operand
							// is read before that operator, and relOp keeps both characters.
							if (inCalc.EndsWith('/') || inCalc.EndsWith('*') || inCalc.EndsWith('+') || inCalc.EndsWith('-') || inCalc.EndsWith('%') || inCalc.EndsWith('&') || inCalc.EndsWith('|') || inCalc.EndsWith('^'))
							{
								leftSideChar = CodeParser.GetOperandBefore(line, findex - 1, OperandOptions.None).Trim();
								relOp = line.Substring(findex - 1, 2);
							}
							else
							{
								leftSideChar = CodeParser.GetOperandBefore(line, findex, OperandOptions.None).Trim();
								relOp = "=";
							}

							// A literal or empty left side cannot be assigned to, so nothing is
							// extracted and only ifCond is set below.
							if (!CodeParser.IsLiteralOrEmpty(leftSideChar))
							{
								string rightSideChar = CodeParser.GetOperandAfter(line, findex, OperandOptions.None).Trim();

								// prevPart and nextPart keep the group's text before the target
								// and after the assigned value, so other terms in the group
								// survive the rewrite.
								int varIndex = StringUtils.LastIndexOfOrdinal(line, leftSideChar, findex - 1);

								string prevPart;

								if (paramsStart + 1 < varIndex)
								{
									prevPart = line.Substring(paramsStart + 1, varIndex - paramsStart - 1);
								}
								else
								{
									prevPart = "";
								}

								int rightSideCharIndex = StringUtils.IndexOfOrdinal(line, rightSideChar, findex + 1) + rightSideChar.Length;

								string nextPart;

								if (rightSideCharIndex < paramsEnd)
								{
									nextPart = line.Substring(rightSideCharIndex, paramsEnd - rightSideCharIndex);
								}
								else
								{
									nextPart = "";
								}

								string charBeforeRoundPChar = IdentifierHelper.ParseQualifiedNameBefore(line, paramsStart - 1);

								// Parentheses are kept when the group is preceded by ) or by a
								// name that is not a keyword, as for an argument list. Tracing
								// Foo(n = 5) with operands n and 5 gives empty prevPart and
								// nextPart, so the line becomes Foo(n) and n = 5 is inserted
								// before it.
								if (CodeText.PreviousNonWhitespaceChar(line, paramsStart - 1) == ')' || (charBeforeRoundPChar.Length > 0 && !KeywordHelper.IsVBKeyword(charBeforeRoundPChar)))
								{
									if (paramsEnd + 1 < line.Length)
									{
										line = line.Substring(0, paramsStart) + "(" + prevPart + leftSideChar + nextPart + ")" + line.Substring(paramsEnd + 1);
									}
									else
									{
										line = line.Substring(0, paramsStart) + "(" + prevPart + leftSideChar + nextPart + ")";
									}
								}
								else
								{
									if (paramsEnd + 1 < line.Length)
									{
										line = line.Substring(0, paramsStart) + prevPart + leftSideChar + nextPart + line.Substring(paramsEnd + 1);
									}
									else
									{
										line = line.Substring(0, paramsStart) + prevPart + leftSideChar + nextPart;
									}
								}

								string newline = leftSideChar + " " + relOp + " " + rightSideChar + ";";

								newline = InstantVBLogic.VBHelper.TranslateCode(newline, true, null, false);

								InsertionPoint statementParams = CodeParser.IdentifyLineCategory(line);

								// The translated text is split into lines, and each non-empty one
								// is inserted before the current line in order.
								foreach (string split in CodeText.SplitLines(newline))
								{
									if (split.Length == 0)
									{
										continue;
									}
									bool skipIf;

									CodeParser.InsertPrecedingLine(ref line, statementParams, output, split, lines, lineIndex, out skipIf, this, newline, context);
								}

								if (AppCore.CancelRequested)
								{
									return;
								}

								// The method calls itself on the rewritten line, so further
								// embedded assignments are extracted one at a time.
								ExtractEmbeddedAssignments(ref line, output, lines, ref lineIndex, context);

								ConversionNotes.Add(WarningKind.ExtractedAssignmentWithinExpression);

								return;
							}
						}
					}

					ifCond = true;  //This will lead to (if) used as (if ==)
					continue;
				}
				else if (CodeText.StartsWithAtIndex(line, 0, VBKeywords.SelectCase, true, true))
				{
					//(SELECT CASE True HANDLING Not Default) - see if converted to switch

					string varPart = line.Substring(0, findex).Trim().Substring(VBKeywords.SelectCase.Length).Trim();

					// For a Select Case header holding an =, the text between Select Case and the
					// = is the assigned target. Select Case v = Next() becomes a preceding v =
					// Next() followed by the header Select Case v.
					if (!CodeParser.IsLiteralOrEmpty(varPart))
					{
						string newline = varPart + " = " + line.Substring(findex + 1).TrimStart();

						InsertionPoint statementParams = CodeParser.IdentifyLineCategory(line);

						newline = InstantVBLogic.VBHelper.TranslateCode(newline, true, null, false);

						bool skipIf;

						CodeParser.InsertPrecedingLine(ref line, statementParams, output, newline, lines, lineIndex, out skipIf, this, newline, context);

						line = CodeText.GetLeadingWhitespace(line) + "Select Case " + varPart;

						ConversionNotes.Add(WarningKind.ExtractedAssignmentWithinExpression);

						return;
					}

					ifCond = true;
				}
				else if (hasAssignment)
				{
					// This branch is reached for a second = to the left of an already seen
					// assignment, as in a chained a = b = c.
					string startingMethodName = IdentifierHelper.ParseIdentifierAt(line, 0);

					if (startingMethodName == VBKeywords.Dim || startingMethodName == VBKeywords.Static || startingMethodName == VBKeywords.Shared || startingMethodName == VBKeywords.Const || startingMethodName == VBKeywords.Private || startingMethodName == VBKeywords.Public || startingMethodName == VBKeywords.Friend || startingMethodName == VBKeywords.Protected || startingMethodName == VBKeywords.ReadOnly)
					{
						// A declaration with several comma-separated declarators, such as Dim a =
						// 1, b = 2, is left as it is.
						if (CodeText.SplitAtTopLevel(line, ',', false).Count > 1)
						{
							continue;
						}
					}

					if (lines != null)
					{
						//(unsupported case - must convert to declare statement):

						//Need to now find the method name after the first relational operator:
						string arg2Relop = CodeParser.GetOperandAfter(line, findex, OperandOptions.None);

						// Tracing a = b = c: the rightmost = at index 6 was recorded in
						// fsubstrIndex. At the = at index 2, the operand after it is b at index 4,
						// so the line becomes b = c and firstPart a = b goes to
						// CodeParser.AddStatement.
						if (arg2Relop.Length > 0)
						{
							int arg2RelopIndex = CodeText.IndexOfOutsideLiterals(line, arg2Relop, findex, true);

							if (arg2RelopIndex > -1)
							{
								string firstPart = line.Substring(0, fsubstrIndex).Trim();
								string lastPart = line.Substring(arg2RelopIndex).Trim();

								line = CodeText.GetLeadingWhitespace(line) + lastPart;

								int eqChar = firstPart.IndexOf('=');

								// A self-assignment such as x = x is not added.
								if (eqChar > -1 && firstPart.Substring(0, eqChar).Trim() != firstPart.Substring(eqChar + 1).Trim())
								{
									bool skipIf = false;

									InsertionPoint statementParams = CodeParser.IdentifyLineCategory(line);

									CodeParser.AddStatement(ref line, statementParams, lines, lineIndex, firstPart, ref skipIf, true);
								}

								ConversionNotes.Add(WarningKind.ExtractedAssignmentWithinExpression);

								return;
							}
						}
					}

					ifCond = true;  //This may lead to (if) used as (if ==)
					continue;
				}
				else
				{
					//only want actual conditions not relational, not logical ops or types
					if (CodeText.IndexOfOutsideLiterals(line, "Operator", 0, true) == -1)
					{
						// Outside an Operator declaration, the first plain = found from the right
						// is recorded as the assignment, and any = to its left is judged against
						// it.
						hasAssignment = true;

						switch (prevChar)
						{
							case '+':
							case '-':
							case '*':
							case '/':
							case '%':
							case '&':
							case '|':
								// For a compound operator, the recorded index points at the
								// operator, so text cut there ends before it; in a = b += c the
								// cut gives a = b.
								fsubstrIndex = findex - 1;
								break;
							default:
								fsubstrIndex = findex;
								break;
						}

						continue;
					}
				}
			}
		}

		// A Return whose value is an assignment is split into the assignment and then a Return of
		// its target, both inserted after lineIndex, and the current line becomes the text ignore.
		// For Return x = 5, fsubstrIndex is 9, so the inserted lines are x = 5 and Return x.
		if (fsubstrIndex > -1 && CodeText.StartsWithAtIndex(line, 0, VBKeywords.Return + " ", true, true))
		{
			string whileConditional = line.Substring(0, fsubstrIndex).TrimEnd();
			string generateCondition = CodeText.GetLeadingWhitespace(line) + line.TrimStart().Substring(CSharpKeywords.Return.Length).TrimStart();
			lineIndex++;
			lines.Insert(lineIndex, generateCondition);
			lineIndex++;
			lines.Insert(lineIndex, whileConditional);
			line = "ignore";
		}
		else if (ifCond)
		{
			// When nothing was extracted but an assignment inside a condition or query was
			// detected, the user gets a warning instead.
			ConversionNotes.Add(WarningKind.AssignmentsWithinExpressions);
		}

	}
}
