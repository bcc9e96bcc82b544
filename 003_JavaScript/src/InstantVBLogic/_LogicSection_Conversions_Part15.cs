internal sealed partial class _g2323
{
	private void Copyright_LorriVik_g2376(ref string line, System.Text.StringBuilder output)
	{

		if (_g2614.Copyright_LorriVik_g2136._g1240 == 0)
		{
			_g2352 = true;

			//To automatically add the Global namespace around a Partial Module only file:

			if (!_g18._g27 && Options._g2552._g2582 && _g2629.Copyright_LorriVik_g2136._g2633.Length > 0)
			{
				if (output.Length == 0)
				{
					output.Append("Namespace Global");
				}
				else
				{
					output.Append("\r\nNamespace Global");
				}

				line = _g1892._g1907 + line;
			}
		}

	}

	private bool _g2377(string line)
	{

		if (_g1465._g1504(line, "=>", 0, true) > -1)
		{
			Copyright_LorriVik_g1041._g1063(_g507.LambdaExpressionsNotConvertedIfLocalsReferenced);
			return true;
		}

		return false;

	}

	private void _g2378(ref string line)
	{

		string fileName = _g2614.Copyright_LorriVik_g2136._g1274;

		if (fileName == "Form" || _g1432.Copyright_LorriVik_g1441(fileName, ".Form"))
		{
			if (line.Contains("DialogResult") && !_g2669.Copyright_LorriVik_g2136._g147("DialogResult") && !_g2135.Copyright_LorriVik_g2136._g148("DialogResult"))
			{
				line = _g1465._g1500(line, "DialogResult.", "System.Windows.Forms.DialogResult.", true, true);
			}
		}

	}

	private void _g2380(ref string line)
	{

		if (line.IndexOf('(') == -1 || line.IndexOf('.') == -1)
		{
			return;
		}

		foreach (string word in _g2379)
		{
			int wIndex = -1;    //Start at -1 so that the format's of Index would work just as well at position 0 as at position 1, eliminating the need to add + 1 to the below Index as would be required if the Index's were initialized to 0.

			while ((wIndex = _g1465._g1507(line, word, wIndex + 1, true)) > -1)
			{
				if (AppCore._g55)
				{
					return;
				}

				if (_g1465._g1520(line, wIndex + word.Length) == '(')
				{
					int orIndex = line.IndexOf('(', wIndex);

					int crIndex = _g327._g332(line, orIndex);

					if (crIndex > -1)
					{
						string content = _g327._g329(line, orIndex, crIndex);

						string baseType;
						string typeArgs;
						string typeSuffix;
						if (_g1768.Copyright_LorriVik_g156(content, out baseType, out typeArgs, out typeSuffix, false, false) && _g1768.Copyright_LorriVik_g1831(baseType) == _g377.Char && typeSuffix.Length > 0)
						{
							line = _g1432._g1437(line, wIndex, 1 + crIndex - wIndex, "(" + content + ").ToString()");
						}
					}
				}
			}
		}

	}

	private System.Collections.Generic.List<string> Copyright_LorriVik_g2381(string line)
	{

		System.Collections.Generic.List<string> openedClosedTagList = new System.Collections.Generic.List<string>();

		int prevOTIndex = -1;    //Start at -1 so that the format's of Index could be used.

		for (int otIndex; (prevOTIndex = line.IndexOf('<', prevOTIndex + 1)) > -1; prevOTIndex = otIndex)
		{
			if (AppCore._g55)
			{
				return null;
			}

			//if less than and greater than symbols enveloping a tag:
			otIndex = _g327._g332(line, prevOTIndex);

			if (otIndex == -1)
			{
				return null;
			}

			openedClosedTagList.Add(line.Substring(prevOTIndex, 1 + otIndex - prevOTIndex));

			if (otIndex + 1 == line.Length || _g1465._g1520(line, otIndex + 1) != '<')
			{
				break;
			}
		}

		return openedClosedTagList;
	}

	private void _g2382(ref string line, string declaration, System.Collections.Generic.List<string> newLines, bool replaceTypes, System.Collections.Generic.List<string> lines, ref int lineIndex)
	{

		if (newLines == null)
		{
			return;
		}

		string varType = "";

		if (replaceTypes)
		{
			//'get the type
			int varTypeIndex = declaration.IndexOf('=');

			if (varTypeIndex > -1)
			{
				line = declaration.Substring(0, varTypeIndex).TrimEnd();
				int asIndex = _g1432._g1443(line, " As ");
				varType = _g947._g953(line, asIndex - 1);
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
					if (!_g327._g339(newLines[i], fEqu, _g325.Round))
					{
						newLines[i] = _g1465.Copyright_LorriVik_g1476(newLines[i]) + varType + " = " + newLines[i].Substring(fEqu + 1).TrimStart();
					}
				}
			}

			lineIndex++;

			lines.Insert(lineIndex, newLines[i]);
		}
	}

	private void _g2383(ref string line, ref System.Collections.Generic.List<string> commentLines, bool convertNested)
	{
		if (_g1465._g1504(line, '?', 0) == -1)
		{
			return;
		}

		bool wasTernaryOp = false;
		string originalLine = _g18._g20;

		int i = line.Length;

		while (i > 0 && (i = _g1465._g1509(line, '?', i - 1)) > -1)
		{
			if (AppCore._g55)
			{
				return;
			}

			if (!(i + 1 < line.Length && _g1465._g1520(line, i + 1) == ')'))
			{
				int ifStart;
				Copyright_LorriVik_g1536._g1567(line, i, true, out ifStart);

				if (!_g1465.Copyright_LorriVik_g1481(line, ifStart, "New ", true, true))
				{
					if (ifStart >= i)
					{
						return;
					}

					int delim2Start = Copyright_LorriVik_g1536._g1568(line, i);

					if (delim2Start > -1)
					{
						int delim2End;
						Copyright_LorriVik_g1536._g1569(line, delim2Start, out delim2End);

						if (delim2End > delim2Start)
						{
							string ifCond = line.Substring(ifStart, i - ifStart).Trim();
							ifCond = Copyright_LorriVik_g1536._g1610(ifCond);
							string ifVal = line.Substring(i + 1, delim2Start - i - 1).Trim();
							string elseVal = line.Substring(delim2Start + 1, delim2End - delim2Start).Trim();

							if (Copyright_LorriVik_g1536.Copyright_LorriVik_g1586(ifVal) || Copyright_LorriVik_g1536.Copyright_LorriVik_g1586(elseVal))
							{
								wasTernaryOp = true;

								if (!convertNested)
								{
									line = originalLine;
									break;
								}
							}

							line = _g1432._g1437(line, ifStart, 1 + delim2End - ifStart, _g1962._g762 + "(" + ifCond + ", " + ifVal + ", " + elseVal + ")");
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

			string commentStartDelim = _g1465.Copyright_LorriVik_g1476(originalLine);

			i = originalLine.Length;

			while (i > 0 && (i = _g1465._g1509(originalLine, '?', i - 1)) > -1)
			{
				if (AppCore._g55)
				{
					return;
				}

				int ifStart;
				Copyright_LorriVik_g1536._g1567(originalLine, i, true, out ifStart);

				int delim2Start;
				if (_g1465.Copyright_LorriVik_g1481(originalLine, ifStart, "New ", true, true))
				{
					string arrType = _g947._g957(originalLine.Substring(ifStart).TrimStart(), 0);
					int arrIndex = _g1432._g1443(originalLine, arrType, ifStart);

					if (_g1465._g1520(originalLine, arrIndex + arrType.Length) == '?' && originalLine.IndexOf('?', arrIndex) == i)
					{
						continue;
					}
				}
				if (ifStart >= i)
				{
					return;
				}

				delim2Start = Copyright_LorriVik_g1536._g1568(originalLine, i);

				if (delim2Start > -1)
				{
					int delim2End;
					Copyright_LorriVik_g1536._g1569(originalLine, delim2Start, out delim2End);

					if (delim2End > delim2Start)
					{
						if (i > 0 && _g1465._g1509(originalLine, '?', i - 1) == -1)
						{
							string ifCond = originalLine.Substring(ifStart, i - ifStart).Trim();
							ifCond = Copyright_LorriVik_g1536._g1610(ifCond);
							string ifVal = originalLine.Substring(i + 1, delim2Start - i - 1).Trim();
							ifVal = Copyright_LorriVik_g1536._g1610(ifVal);
							string elseVal = originalLine.Substring(delim2Start + 1, delim2End - delim2Start).Trim();
							elseVal = Copyright_LorriVik_g1536._g1610(elseVal);

							string newP0 = originalLine;
							string newP0Else = originalLine;

							newP0 = _g1432._g1437(newP0, ifStart, 1 + delim2End - ifStart, ifVal);
							newP0Else = _g1432._g1437(newP0Else, ifStart, 1 + delim2End - ifStart, elseVal);

							newP0 = _g1465._g1499(newP0, _g2324, ":", true, true);
							newP0Else = _g1465._g1499(newP0Else, _g2324, ":", true, true);

							if (!newP0Else.EndsWith(';'))
							{
								newP0Else += ";";
							}

							commentLines = new System.Collections.Generic.List<string>();

							commentLines.Insert(0, _g1892._g1907 + newP0Else);
							commentLines.Insert(0, commentStartDelim + _g738._g750);

							if (!newP0.EndsWith(';'))
							{
								newP0 += ";";
							}

							commentLines.Insert(0, _g1892._g1907 + newP0);
							commentLines.Insert(0, commentStartDelim + _g738._g762 + " (" + ifCond + ")");
							return;
						}

						originalLine = _g1432._g1437(originalLine, delim2Start, 1, _g2324);
					}
				}
			}
		}

	}

	private void _g2384(ref string line)
	{
		int slashIndex = -1;

		while ((slashIndex = _g1465._g1504(line, '/', slashIndex + 1)) > -1)
		{
			if (AppCore._g55)
			{
				return;
			}

			string leftSide = Copyright_LorriVik_g1536._g1599(line, slashIndex, _g1534.None).Trim();

			if (leftSide.Length == 0)
			{
				continue;
			}

			string leftType;
			if (!_g1768.Copyright_LorriVik_g156(leftSide, out leftType, out _, out _, false, false))
			{
				Copyright_LorriVik_g1041._g1063(_g507.PossibleIntegerDivision);
				continue;
			}

			if (!_g1768._g1822(leftType))
			{
				continue;
			}

			string rightSide;

			if (line[slashIndex + 1] == '=')
			{
				rightSide = Copyright_LorriVik_g1536._g1600(line, slashIndex + 1, _g1534.None).Trim();
			}
			else
			{
				rightSide = Copyright_LorriVik_g1536._g1600(line, slashIndex, _g1534.None).Trim();
			}

			if (rightSide.Length == 0)
			{
				continue;
			}

			string rightType;
			if (!_g1768.Copyright_LorriVik_g156(rightSide, out rightType, out _, out _, false, false))
			{
				Copyright_LorriVik_g1041._g1063(_g507.PossibleIntegerDivision);
				continue;
			}

			if (!_g1768._g1822(rightType))
			{
				continue;
			}

			line = _g1432._g1438(line, slashIndex, '\\');

		}
	}

	private void _g2385(ref string line)
	{
		//All escaped quotes are to have a space added surrounding them - whether already inside a string literal or not.  This is because a space is required outside the quote due to VB's odd way of handling them.  Escaped quote conversions have already been taken care of, so there should be no issue converting them here.
		int quoteIndex = -1;

		while ((quoteIndex = _g1465._g1504(line, "\"", quoteIndex + 1, true)) > -1)
		{
			if (AppCore._g55)
			{
				return;
			}

			if (line.Length <= quoteIndex + 3)
			{
				break;
			}

			//if the quote starts an escaped quote:
			if (_g1465._g1484(line.Substring(quoteIndex, 4)))
			{
				string escapedQuotes = line.Substring(quoteIndex, 4);
				int newQuoteIndex = quoteIndex + escapedQuotes.Length;

				_g2437._g2458(ref line, escapedQuotes, ref quoteIndex, ref newQuoteIndex);
			}

			quoteIndex = _g1465.Copyright_LorriVik_g1496(line, quoteIndex);

			if (quoteIndex == -1)
			{
				break;
			}
		}
	}

	private void Copyright_LorriVik_g2386(ref string line)
	{

		int sqIndex = -1;

		while ((sqIndex = _g1465._g1504(line, '[', sqIndex + 1)) > -1)
		{
			if (AppCore._g55)
			{
				return;
			}

			int sqEnd = _g327._g332(line, sqIndex);

			string indexes = _g327._g329(line, sqIndex, sqEnd);

			if (indexes.Length == 0)
			{
				continue;
			}

			string varName = _g947._g954(line, sqIndex - 1);

			if (varName.Length == 0)
			{
				continue;
			}

			string baseType;
			string typeArgs;
			string typeSuffix;
			if (_g1768.Copyright_LorriVik_g156(varName, out baseType, out typeArgs, out typeSuffix, false, false) && typeArgs.Length > 0 && (_g1432._g1439(typeArgs, "(Of Char") || _g1432._g1439(typeArgs, "(Of System.Char")))
			{
				continue;
			}

			System.Collections.Generic.List<string> inArgs = _g1465.Copyright_LorriVik_g1501(indexes, ',', false);

			string replace = "";
			bool isCharIndex = false;

			for (int i = 0; i < inArgs.Count; i++)
			{
				if (i > 0)
				{
					replace += ", ";
				}

				string currArg = inArgs[i].Trim();

				if (_g2539.Copyright_LorriVik_g2551(ref currArg))
				{
					isCharIndex = true;
				}

				replace += currArg;
			}

			if (isCharIndex)
			{
				line = _g1432._g1437(line, sqIndex + 1, sqEnd - sqIndex - 1, replace);
			}
		}
	}

	private void _g2387(ref string line, out string declarations)
	{
		declarations = "";

		line = _g1465._g1498(line, "using", "Using", false, true);

		int oRIndex = line.IndexOf('(');

		if (oRIndex > -1)
		{
			int cRIndex = _g327._g332(line, oRIndex);

			if (cRIndex > -1)
			{
				string middle = "";
				System.Collections.Generic.List<string> commaSepParts = _g1465.Copyright_LorriVik_g1501(_g327._g328(line, oRIndex, cRIndex), ',', false);
				string prevType = "";

				for (int c = 0; c < commaSepParts.Count; c++)
				{
					string currCommaSepPart = commaSepParts[c].Trim();

					string currType = "";

					string isOnlyCom = _g947._g957(currCommaSepPart, 0);

					if (currCommaSepPart == isOnlyCom)
					{
						currType = currCommaSepPart;
					}
					else
					{
						if (prevType.Length > 0)
						{
							currCommaSepPart = prevType + " " + currCommaSepPart;
						}

						currType = _g2319.Copyright_LorriVik_g2321(currCommaSepPart, true, null, false).TrimStart();

						if (_g1465.Copyright_LorriVik_g1481(currType, 0, _g1962._g1974, false, true))
						{
							currType = currType.Substring(4);
							if (_g1432._g1439(currCommaSepPart, isOnlyCom + "(Of "))
							{
								int oGIndex = currCommaSepPart.IndexOf('(');
								int cGIndex = _g327._g332(currCommaSepPart, oGIndex);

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
						else if (_g1432._g1439(_g1432.Copyright_LorriVik_g1436(currCommaSepPart), isOnlyCom + "="))
						{
							declarations += "\r\n" + _g1465.Copyright_LorriVik_g1476(line) + currType;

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

				line = _g1432._g1437(line, oRIndex, 1 + cRIndex - oRIndex, middle);

				if (line[oRIndex - 1] != ' ')
				{
					line = line.Insert(oRIndex, " ");
				}
			}
		}
	}

	private void _g2388(ref string line)
	{
		if (_g1465.Copyright_LorriVik_g1481(line, 0, "(" + _g1962._g767 + " ", true, true) || _g1465.Copyright_LorriVik_g1481(line, 0, _g1962._g767 + " ", true, true))
		{
			int findex = _g1465._g1504(line, _g1962._g767, 0, true);

			char delim = _g1465._g1520(line, findex + _g1962._g767.Length);

			if (delim == '(' || delim == '=')
				return;

			string funcName = _g947._g957(line, findex + _g1962._g767.Length + 1);

			if (funcName.Length == 0)
				return;

			int funcIndex = _g1432._g1443(line, funcName, findex + _g1962._g767.Length + 1);

			char nextToFuncChar = _g1465._g1520(line, funcIndex + funcName.Length);

			if (nextToFuncChar == '{')
			{
				line = _g1465.Copyright_LorriVik_g1476(line) + "Call " + line.TrimStart();
			}

			if (nextToFuncChar != '(')
				return;

			int funcParams = line.IndexOf('(', findex);

			if (funcParams == -1)
				return;

			int funcCall;

			if (_g1465.Copyright_LorriVik_g1481(line, funcParams, "(Of ", false, true))
			{
				int funcParamsEnd = _g327._g332(line, funcParams);

				if (_g1465._g1520(line, funcParamsEnd + 1) != '(')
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

			int funcCallEnd = _g327._g332(line, funcCall);

			if (funcCallEnd == line.Length - 1 || _g1465._g1520(line, funcCallEnd + 1) == ';')
			{
				string thisCanBeAnything = _g1892._g1920;

				line = _g1465.Copyright_LorriVik_g1476(line) + _g1962._g1974 + " " + thisCanBeAnything + " " + _g1962._g1965 + " " + funcName + " = " + line.TrimStart();
			}
			else
			{
				line = _g1465.Copyright_LorriVik_g1476(line) + "Call " + line.TrimStart();
			}
		}

	}

	private void _g2389(ref string line)
	{
		line = _g1465._g1498(line, _g738._g783, _g1962.Copyright_LorriVik_g2041, false, true);

		int paramsIndex = line.IndexOf('(');

		if (line[paramsIndex - 1] != ' ')
		{
			line = line.Insert(paramsIndex, " ");
			paramsIndex++;
		}

		int paramsEndIndex = _g327._g332(line, paramsIndex);

		line = line.Remove(paramsEndIndex, 1);

		if (line[paramsIndex - 1] == ' ')
		{
			line = line.Remove(paramsIndex, 1);
		}
		else
		{
			line = _g1432._g1438(line, paramsIndex, ' ');
		}

	}

	private bool _g2390(System.Collections.Generic.List<string> lines, int switchIndex)
	{

		//For a Switch Case Statement; is called when need to find the End Select:

		_g319 beginConstStatementCounter = new _g319(1);
		System.Collections.Generic.List<string> move = new System.Collections.Generic.List<string>();
		bool startMoving = false;

		for (int i = switchIndex + 1; i < lines.Count; i++)
		{

			string nextLine = lines[i].Trim();

			if (nextLine.Length == 0 || _g1432._g1439(nextLine, _g358.Copyright_LorriVik_g361))
			{
				continue;
			}

			string varTypeTemp;
			_g358._g367(ref nextLine, out varTypeTemp);

			bool is0;
			if (beginConstStatementCounter._g323(nextLine, out is0))
			{
				if (is0)
				{
					break;
				}
			}

			//Only need to move to after the opening Switch Case portion Select statement if there are locals declared.
			if (beginConstStatementCounter._g322 == 1 && _g1465.Copyright_LorriVik_g1481(nextLine, 0, _g738._g743, false, true))
			{
				startMoving = true;
			}

			if (startMoving)
			{
				move.Add(lines[i]);
				lines[i] = "ignore";
			}
		}

		if (move.Count > 0)
		{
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

	private void Copyright_LorriVik_g2391(System.Collections.Generic.List<string> lines, int startIndex)
	{
		for (int i = startIndex + 1; i < lines.Count; i++)
		{
			string nextLine = lines[i].Trim();

			if (nextLine.Length == 0 || _g1432._g1439(nextLine, _g358.Copyright_LorriVik_g361))
			{
				continue;
			}

			if (!_g1465.Copyright_LorriVik_g1481(nextLine, 0, _g738._g743, false, true))
			{
				break;
			}

			//get rid of the Const statements
			lines[i] = "ignore";
		}
	}

	private void _g2392(ref string line, System.Text.StringBuilder output, System.Collections.Generic.List<string> lines, ref int lineIndex, _g1288 context)
	{

		bool hasAssignment = false;
		bool ifCond;
		int findex, fsubstrIndex;

		if (line.IndexOf('=') > -1 && _g1465.Copyright_LorriVik_g1481(line, 0, '(', true))
		{
			int paramsIndex = line.IndexOf('(');
			int paramsEndIndex = _g327._g332(line, paramsIndex);

			if (paramsEndIndex > -1 && paramsEndIndex < line.Length - 1)
			{
				// '(test.data = 491.ToString).ToLower().Contains(CStr(23).ToLower) AndAlso (CDbl(96) = 39) Then
				char funcChar = _g1465._g1520(line, paramsEndIndex + 1);

				if (funcChar == '.' || funcChar == '[')
				{
					int eqIndex = line.IndexOf('=');

					if (eqIndex < paramsEndIndex && line[eqIndex + 1] != '=' && line[eqIndex - 1] != '!')
					{
						string varName = line.Substring(paramsIndex + 1, eqIndex - paramsIndex - 1).Trim();
						string val = line.Substring(eqIndex + 1, paramsEndIndex - eqIndex - 1).Trim();

						if (_g947._g952(varName) && _g947._g952(val))
						{
							string newline = varName + " = " + val;

							_g1535 statementParams = Copyright_LorriVik_g1536._g1618(line);
							newline = _g2319.Copyright_LorriVik_g2321(newline, true, null, false);

							bool skipIf;

							Copyright_LorriVik_g1536._g1619(ref line, statementParams, output, newline, lines, lineIndex, out skipIf, this, newline, context);

							line = _g1465.Copyright_LorriVik_g1476(line) + val + line.Substring(paramsEndIndex + 1);

							Copyright_LorriVik_g1041._g1063(_g507.ExtractedAssignmentWithinExpression);

							return;
						}
					}
				}
			}
		}

		ifCond = false;

		findex = line.Length;
		fsubstrIndex = -1;

		while (findex > 0 && (findex = _g1465._g1509(line, '=', findex - 1)) > -1)
		{
			if (AppCore._g55)
			{
				return;
			}

			char prevChar = '\0';

			if (findex > 0)
			{
				if (line.Substring(findex - 1, 2) == "==")
				{
					findex--;
					continue;
				}

				prevChar = _g1465._g1522(line, findex - 1);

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

				if (_g327._g339(line, findex, _g325.Curly))
				{
					continue;
				}

				int funcEnd = _g1465._g1507(line, _g1962._g487 + "(", 0, true);
				int fromStart = _g1465._g1507(line, _g1962.Copyright_LorriVik_g2046 + "(", 0, true);

				if (funcEnd > -1 && funcEnd < findex)
				{
					continue;
				}
				if (fromStart > -1 && fromStart < findex)
				{
					continue;
				}

				//'make sure this is not like this: dim z = From obj In arr Where True = True Let var = True Select obj
				if (_g1465._g1507(line, "From", 0, true) > -1 && !_g1465.Copyright_LorriVik_g1481(line, 0, "From", true, true))
				{
					if (!_g1465.Copyright_LorriVik_g1481(line, findex + 1, "(From", true, true))
					{
						//dim from = 3  --skip as this is not true
						string fromTest = _g947._g957(line, findex + 1);

						if (fromTest == "Group" || fromTest == "From")
						{
							continue;
						}

						int fromIndex = _g1465._g1507(line, "From", 0, true);

						char bracketAfter = _g1465._g1520(line, fromIndex + "From".Length);

						if (bracketAfter == '{')
						{
							continue;
						}

						//dim where = where = 3 -- so make sure we skip this one:
						string keyWord = _g947._g954(line, findex - 1);

						if (keyWord.Length > 0)
						{
							int keyWordIndex = _g1432._g1448(line, keyWord, findex);

							string twoPreKey = _g947._g954(line, keyWordIndex - 1);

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
				else if (_g327._g339(line, findex, _g325.Square))
				{
					ifCond = true;
					continue;
				}
				else if (_g327._g339(line, findex, _g325.Round))
				{
					//'we are inside parenthesis - which leads to VB converison issue:  Dim x = ((i = 3) = (i = 4))
					int paramsStart = _g327.Copyright_LorriVik_g331(line, findex, _g325.Round);

					if (paramsStart > -1)
					{
						int paramsEnd = _g327._g332(line, paramsStart);

						if (paramsEnd > -1)
						{
							string leftSideChar;
							string relOp;

							string inCalc = line.Substring(paramsStart + 1, findex - paramsStart - 1).Trim();

							if (inCalc.EndsWith('/') || inCalc.EndsWith('*') || inCalc.EndsWith('+') || inCalc.EndsWith('-') || inCalc.EndsWith('%') || inCalc.EndsWith('&') || inCalc.EndsWith('|') || inCalc.EndsWith('^'))
							{
								leftSideChar = Copyright_LorriVik_g1536._g1599(line, findex - 1, _g1534.None).Trim();
								relOp = line.Substring(findex - 1, 2);
							}
							else
							{
								leftSideChar = Copyright_LorriVik_g1536._g1599(line, findex, _g1534.None).Trim();
								relOp = "=";
							}

							if (!Copyright_LorriVik_g1536.Copyright_LorriVik_g1611(leftSideChar))
							{
								string rightSideChar = Copyright_LorriVik_g1536._g1600(line, findex, _g1534.None).Trim();

								int varIndex = _g1432._g1448(line, leftSideChar, findex - 1);

								string prevPart;

								if (paramsStart + 1 < varIndex)
								{
									prevPart = line.Substring(paramsStart + 1, varIndex - paramsStart - 1);
								}
								else
								{
									prevPart = "";
								}

								int rightSideCharIndex = _g1432._g1443(line, rightSideChar, findex + 1) + rightSideChar.Length;

								string nextPart;

								if (rightSideCharIndex < paramsEnd)
								{
									nextPart = line.Substring(rightSideCharIndex, paramsEnd - rightSideCharIndex);
								}
								else
								{
									nextPart = "";
								}

								string charBeforeRoundPChar = _g947._g954(line, paramsStart - 1);

								if (_g1465._g1522(line, paramsStart - 1) == ')' || (charBeforeRoundPChar.Length > 0 && !_g965._g983(charBeforeRoundPChar)))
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

								newline = _g2319.Copyright_LorriVik_g2321(newline, true, null, false);

								_g1535 statementParams = Copyright_LorriVik_g1536._g1618(line);

								foreach (string split in _g1465._g1480(newline))
								{
									if (split.Length == 0)
									{
										continue;
									}
									bool skipIf;

									Copyright_LorriVik_g1536._g1619(ref line, statementParams, output, split, lines, lineIndex, out skipIf, this, newline, context);
								}

								if (AppCore._g55)
								{
									return;
								}

								_g2392(ref line, output, lines, ref lineIndex, context);

								Copyright_LorriVik_g1041._g1063(_g507.ExtractedAssignmentWithinExpression);

								return;
							}
						}
					}

					ifCond = true;  //This will lead to (if) used as (if ==)
					continue;
				}
				else if (_g1465.Copyright_LorriVik_g1481(line, 0, _g1962.Copyright_LorriVik_g2041, true, true))
				{
					//(SELECT CASE True HANDLING Not Default) - see if converted to switch

					string varPart = line.Substring(0, findex).Trim().Substring(_g1962.Copyright_LorriVik_g2041.Length).Trim();

					if (!Copyright_LorriVik_g1536.Copyright_LorriVik_g1611(varPart))
					{
						string newline = varPart + " = " + line.Substring(findex + 1).TrimStart();

						_g1535 statementParams = Copyright_LorriVik_g1536._g1618(line);

						newline = _g2319.Copyright_LorriVik_g2321(newline, true, null, false);

						bool skipIf;

						Copyright_LorriVik_g1536._g1619(ref line, statementParams, output, newline, lines, lineIndex, out skipIf, this, newline, context);

						line = _g1465.Copyright_LorriVik_g1476(line) + "Select Case " + varPart;

						Copyright_LorriVik_g1041._g1063(_g507.ExtractedAssignmentWithinExpression);

						return;
					}

					ifCond = true;
				}
				else if (hasAssignment)
				{
					string startingMethodName = _g947.Copyright_LorriVik_g956(line, 0);

					if (startingMethodName == _g1962._g1974 || startingMethodName == _g1962._g490 || startingMethodName == _g1962._g2043 || startingMethodName == _g1962.Copyright_LorriVik_g746 || startingMethodName == _g1962._g774 || startingMethodName == _g1962._g775 || startingMethodName == _g1962._g2010 || startingMethodName == _g1962._g289 || startingMethodName == _g1962.Copyright_LorriVik_g776)
					{
						if (_g1465.Copyright_LorriVik_g1501(line, ',', false).Count > 1)
						{
							continue;
						}
					}

					if (lines != null)
					{
						//(unsupported case - must convert to declare statement):

						//Need to now find the method name after the first relational operator:
						string arg2Relop = Copyright_LorriVik_g1536._g1600(line, findex, _g1534.None);

						if (arg2Relop.Length > 0)
						{
							int arg2RelopIndex = _g1465._g1504(line, arg2Relop, findex, true);

							if (arg2RelopIndex > -1)
							{
								string firstPart = line.Substring(0, fsubstrIndex).Trim();
								string lastPart = line.Substring(arg2RelopIndex).Trim();

								line = _g1465.Copyright_LorriVik_g1476(line) + lastPart;

								int eqChar = firstPart.IndexOf('=');

								if (eqChar > -1 && firstPart.Substring(0, eqChar).Trim() != firstPart.Substring(eqChar + 1).Trim())
								{
									bool skipIf = false;

									_g1535 statementParams = Copyright_LorriVik_g1536._g1618(line);

									Copyright_LorriVik_g1536._g1620(ref line, statementParams, lines, lineIndex, firstPart, ref skipIf, true);
								}

								Copyright_LorriVik_g1041._g1063(_g507.ExtractedAssignmentWithinExpression);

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
					if (_g1465._g1504(line, "Operator", 0, true) == -1)
					{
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

		if (fsubstrIndex > -1 && _g1465.Copyright_LorriVik_g1481(line, 0, _g1962._g778 + " ", true, true))
		{
			string whileConditional = line.Substring(0, fsubstrIndex).TrimEnd();
			string generateCondition = _g1465.Copyright_LorriVik_g1476(line) + line.TrimStart().Substring(_g738._g778.Length).TrimStart();
			lineIndex++;
			lines.Insert(lineIndex, generateCondition);
			lineIndex++;
			lines.Insert(lineIndex, whileConditional);
			line = "ignore";
		}
		else if (ifCond)
		{
			Copyright_LorriVik_g1041._g1063(_g507.AssignmentsWithinExpressions);
		}

	}
}
