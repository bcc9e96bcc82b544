/*
 * Rewrites C#-style casts and "as" expressions in one source line into VB conversion calls,
 * editing the line in place through a ref string. ConvertCasts finds each parenthesised cast and
 * asks GetCastReplacement to choose between DirectCast, CType, a VB conversion function, AscW/ChrW
 * or a New IntPtr constructor, based on the inferred types of both sides. GetConversionFunction
 * supplies the standard conversion function name for a primitive target. ConvertAsOperators turns
 * "as" into TryCast or CType. ConvertTypeConversions revisits primitive-type calls and
 * two-argument CType/DirectCast calls in the line, removing redundant wrapping parentheses and
 * handing each call to MemberTypeInfo.ConvertMemberExpression. Every loop rescans the mutated line
 * from a moving index and returns early when AppCore.CancelRequested is set, leaving the line
 * partly converted.
 */
using System;
using System.Collections.Generic;

namespace InstantVBLogic;

/// <summary>
/// Has no fields; its state comes only from the line passed in and from the shared ConversionScope,
/// SymbolTable and AppCore objects.
/// </summary>
internal static class CastConversion
{
	/// <summary>
	/// Visits each '(' outside literals. When TryParseCast recognises a cast there, the whole
	/// "(type)expr" span is replaced with the VB call from GetCastReplacement. Characters inserted
	/// or removed before i must be reflected in i, because the next search starts at i + 1 on the
	/// edited line.
	/// </summary>
	public static void ConvertCasts(ref string line, bool allowUnsafeConversions)
	{
		int i = -1;
		while ((i = CodeText.IndexOfOutsideLiterals(line, '(', i + 1)) > -1)
		{
			// Returning here keeps the casts already rewritten and leaves the rest of the line
			// untouched.
			if (AppCore.CancelRequested)
				return;
			int closeParenIndex;
			string newCast, newTypeName;
			if (StatementParsers.TryParseCast(ref line, i, out closeParenIndex, out newCast, out newTypeName))
			{
				// end is the index of the expression's last character, measured before trimming:
				// for "(int)x" at i = 0, closeParenIndex is 4 and "x" has length 1, so end is 5.
				int end = closeParenIndex + newTypeName.Length;
				newTypeName = newTypeName.Trim();
				newTypeName = CodeParser.StripEnclosingParentheses(newTypeName);
				// An empty expression followed by "=>" means the parentheses held a lambda's only
				// parameter rather than a cast.
				if (string.IsNullOrWhiteSpace(newTypeName)
						&& end + 1 < line.Length
						&& StringUtils.StartsWithOrdinal(line.Substring(end + 1).TrimStart(), "=>"))
				{
					// remove the parentheses around the parameter in a single-parameter lambda
					line = line.Remove(i, 1 + (closeParenIndex - i));
				}
				else
				{
					// Set when the cast sits inside an extra pair of parentheses that can be
					// stripped after the replacement.
					bool goBackToFindExtraParen = false;
					if (i > 0 && CodeText.PreviousNonWhitespaceChar(line, i - 1) == '(')
					{
						int j = line.LastIndexOf('(', i - 1);
						// Only whitespace before the enclosing '(' means that pair opens the
						// statement, so it only groups the cast.
						if (j == 0 || string.IsNullOrWhiteSpace(line.Substring(0, j)))
							goBackToFindExtraParen = true;
						else
						{
							// A preceding identifier character or '>' marks the enclosing pair as
							// an argument list, so it is kept; otherwise the pair is stripped only
							// when it closes right after the expression.
							char c = CodeText.PreviousNonWhitespaceChar(line, j - 1);
							if (c == ')')
							{
								int endIndex = line.LastIndexOf(')', j - 1);
								int startIndex = Brackets.FindOpeningBracket(line, endIndex);
								// A preceding parenthesised group that starts with "(Of " is a VB
								// type-argument list, so the '(' belongs to a generic call and is
								// kept.
								if (startIndex > -1 && !StringUtils.StartsWithOrdinal(line.Substring(startIndex), "(Of "))
									goBackToFindExtraParen = true;
							}
							else if (c != '>' && !IdentifierHelper.IsIdentifierCharacter(c) && Brackets.FindClosingBracket(line, j) == end + 1)
								goBackToFindExtraParen = true;
						}
					}

					string replacementString = GetCastReplacement(newCast, newTypeName, allowUnsafeConversions);

					// When "Not" ends exactly at the '(', a space is inserted so the keyword stays
					// apart from the conversion name. For example, "Not(bool)x" would otherwise
					// become "NotCBool(x)". Both i and end shift by one so they still point at the
					// same characters.
					if (CodeText.LastIndexOfOutsideLiterals(line, "Not", i, true) == i - 3)
					{
						line = line.Insert(i, " ");
						i++;
						end++;
					}
					// The span runs from the '(' through the expression's last character: with i =
					// 0 and end = 5 the length is 6, so all of "(int)x" is replaced.
					int length = 1 + end - i;
					int start = i;
					line = StringUtils.ReplaceRange(line, start, length, replacementString);
					// Moves the scan to the new call's own '(' so the next search starts inside it
					// and nested casts in the expression are still converted. For "CInt(...)", i
					// advances by 4. An empty replacement makes IndexOf return -1, which moves i
					// back by one.
					i += replacementString.IndexOf('(');
					// if original type cast name placed in parentheses, remove those added parentheses
					if (goBackToFindExtraParen && CodeText.PreviousNonWhitespaceChar(line, start - 1) == '(')
					{
						// The outer pair is located from start. The closing bracket is removed
						// first so startIndex stays valid, and i is decremented for the '('
						// removed before it.
						int startIndex = line.LastIndexOf('(', start - 1);
						int endIndex = Brackets.FindClosingBracket(line, startIndex);
						line = line.Remove(endIndex, 1);
						line = line.Remove(startIndex, 1);
						i--;
					}
				}
			}
		}
	}

	/// <summary>
	/// Checks run in order and the first match returns: empty input gives "", then Nothing,
	/// dynamic, and Object on either side are handled. Next comes a conversion function chosen from
	/// the primitive types, then DirectCast where an interface or inheritance relation is known,
	/// with CType as the fallback. When handleUnsafeCastToObject is true, the DirectCast shortcuts
	/// for Nothing, Object and non-primitive targets are all skipped.
	/// </summary>
	private static string GetCastReplacement(string targetType, string expression, bool allowUnsafeConversions)
	{
		// returns the replacement code with the cast

		if (expression.Length == 0 || targetType.Length == 0)
			return "";

		// Depends on the member currently being converted, as recorded in ConversionScope.
		bool handleUnsafeCastToObject = ProjectImports.IsCommonImport(ConversionScope.Instance.MemberName);

		if (expression == VBKeywords.Nothing && !handleUnsafeCastToObject)
			return "DirectCast(" + expression + ", " + targetType + ")";

		if (targetType == "dynamic")
		{
			PostConversionAction.RecordDynamicSubstitution();
			return "CType(" + expression + ", object)";
		}

		string expressionTypeName, expressionArrayRanks, expressionGenericParameters;

		// The returned flag is used only later, to decide whether Truncate may be skipped. An
		// uninferred type leaves expressionTypeName empty, which makes expressionPrimitiveType
		// None.
		bool expressionIsEnum = TypeAnalysis.TryGetExpressionType(expression, out expressionTypeName, out expressionArrayRanks, out expressionGenericParameters, false, false);

		PrimitiveType expressionPrimitiveType;
		if (expressionTypeName.Length > 0)
			expressionPrimitiveType = TypeAnalysis.GetPrimitiveType(expressionTypeName);
		else
			expressionPrimitiveType = PrimitiveType.None;

		// The count derived from the ranks text serves as the rank argument in the DerivesFrom
		// checks further down.
		int expressionArrayRankCount = expressionArrayRanks.Length > 0 ? GenericsHelper.CountTypeArguments(expressionArrayRanks) : 0;

		if (expressionPrimitiveType == PrimitiveType.Object && !handleUnsafeCastToObject)
			return "DirectCast(" + expression + ", " + targetType + ")";

		PrimitiveType targetPrimitiveType;
		// Targets ending in '>' or ']' are never treated as primitives, so generic and array casts
		// bypass the conversion-function paths.
		if (targetType.EndsWith('>') || targetType.EndsWith(']'))
			targetPrimitiveType = PrimitiveType.None;
		else
			targetPrimitiveType = TypeAnalysis.GetPrimitiveType(targetType);

		if (targetPrimitiveType == PrimitiveType.Object && !handleUnsafeCastToObject)
			return "DirectCast(" + expression + ", " + targetType + ")";

		string preConversionString = "";
		bool usedCTypeToTruncate = false;
		// For integral targets, a char expression gets AscW so its code point is taken. A numeric
		// literal as the last operand gets the matching C function directly and sets
		// usedCTypeToTruncate, which suppresses the Truncate wrapper. A string gets AscW only when
		// unsafe conversions are allowed or the expression ends with ']'.
		if (TypeAnalysis.IsIntegral(targetPrimitiveType))
		{
			if (expressionPrimitiveType == PrimitiveType.Char)
				preConversionString = "AscW";
			else
			{
				string lastCharString = CodeParser.GetLastOperand(expression);
				bool lastCharExpressionIsNumber = lastCharString.Length > 0 && KnownNames.IsNumericLiteral(lastCharString);
				if (lastCharExpressionIsNumber)
				{
					switch (targetPrimitiveType)
					{
						case PrimitiveType.SByte:
							preConversionString = "CSByte";
							break;
						case PrimitiveType.Short:
							preConversionString = "CShort";
							break;
						case PrimitiveType.Int:
							preConversionString = "CInt";
							break;
						case PrimitiveType.Long:
							preConversionString = "CLng";
							break;
						case PrimitiveType.Byte:
							preConversionString = "CByte";
							break;
						case PrimitiveType.UnsignedShort:
							preConversionString = "CUShort";
							break;
						case PrimitiveType.UnsignedInt:
							preConversionString = "CUInt";
							break;
						case PrimitiveType.UnsignedLong:
							preConversionString = "CULng";
							break;
					}
					usedCTypeToTruncate = true;
				}
				else if (expressionTypeName.Length > 0)
				{
					if (TypeAnalysis.IsScalarChar(expressionTypeName, expressionArrayRanks))
					{
						preConversionString = "AscW";
					}
					else if (expressionPrimitiveType == PrimitiveType.String)
					{
						if (allowUnsafeConversions)
							preConversionString = "AscW";
						else if (expression.EndsWith(']'))
							preConversionString = "AscW";
					}
				}
			}
		}
		else if (targetPrimitiveType == PrimitiveType.Char)
		{
			if (expressionTypeName.Length > 0)
			{
				// IntPtr and UIntPtr values are first reduced with ToInt32 or ToUInt32 so ChrW
				// receives a number.
				if (PostConversionAction.IsIntPtrTypeWithArguments(expressionTypeName, expressionArrayRanks))
				{
					preConversionString = "ChrW";
					expression += ".ToInt32()";
				}
				else if (PostConversionAction.IsUIntPtrTypeWithArguments(expressionTypeName, expressionArrayRanks))
				{
					preConversionString = "ChrW";
					expression += ".ToUInt32()";
				}
			}
		}
		else if (targetPrimitiveType == PrimitiveType.IntPtr || targetPrimitiveType == PrimitiveType.UIntPtr)
		{
			// An int or uint source becomes "New IntPtr(x)" or "New UIntPtr(x)", and a char is
			// passed through AscW first. Other sources leave preConversionString empty, and
			// GetConversionFunction has no case for these targets, so they reach the final CType.
			if (expressionPrimitiveType != PrimitiveType.Int && expressionPrimitiveType != PrimitiveType.UnsignedInt)
			{
				if (expressionPrimitiveType == PrimitiveType.Char)
				{
					preConversionString = "New " + targetType;
					expression = "AscW(" + expression + ")";
				}
			}
			else
			{
				preConversionString = "New " + targetType;
			}
		}

		if (preConversionString.Length == 0)
			preConversionString = GetConversionFunction(targetType);

		if (preConversionString.Length > 0)
		{
			// VB's CChar does not turn a number into a character as a C# (char) cast does. Any
			// expression that looks integral therefore switches to ChrW: an AscW call, an integer,
			// hex, binary or octal literal, integer arithmetic, an integral conversion, or a
			// scalar integral type.
			if (preConversionString == "CChar")
			{
				if (CodeText.IndexOfWordOutsideLiterals(expression, "AscW(", 0, true) > -1)
					preConversionString = "ChrW";
				else if (NumericLiteral.IsInteger(expression))
					preConversionString = "ChrW";
				else if (NumericLiteral.IsHexBinaryOrOctalLiteral(expression))
					preConversionString = "ChrW";
				else if (NumericLiteral.IsIntegerArithmetic(expression))
					preConversionString = "ChrW";
				else if (NumericLiteral.IsIntegralConversion(expression))
					preConversionString = "ChrW";
				else if (expressionTypeName.Length > 0 && TypeAnalysis.IsScalarIntegral(IdentifierHelper.ParseQualifiedNameAt(expressionTypeName, 0), expressionArrayRanks))
					preConversionString = "ChrW";
			}
			// Truncate is considered only when the expression does not start with '&', unsafe
			// conversions are off, and the numeric-literal path was not taken.
			if (!expression.StartsWith('&')
					&& !allowUnsafeConversions
					&& !usedCTypeToTruncate)
			{
				// C# truncates when converting to an integer type, while VB rounds
				if (preConversionString == "CSByte" || preConversionString == "CShort"
				            || preConversionString == "CInt" || preConversionString == "CLng"
				                || preConversionString == "CByte" || preConversionString == "CUShort"
				                || preConversionString == "CUInt" || preConversionString == "CULng")
				{
					if (targetPrimitiveType != PrimitiveType.IntPtr && targetPrimitiveType != PrimitiveType.UIntPtr)
					{
						// With a double d holding 3.7, "(int)d" becomes
						// "CInt(System.Math.Truncate(d))" and gives 3, where CInt alone would
						// round to 4. Truncate is skipped only when the type-inference flag is set
						// and the source is not Double, Float or Decimal.
						if (!expressionIsEnum || expressionPrimitiveType == PrimitiveType.Double
									|| expressionPrimitiveType == PrimitiveType.Float
									|| expressionPrimitiveType == PrimitiveType.Decimal)
						{
							return preConversionString + "(System.Math.Truncate(" + expression + "))";
						}
						return preConversionString + "(" + expression + ")";
					}
				}
			}
			return preConversionString + "(" + expression + ")";

		}

		if (targetPrimitiveType == PrimitiveType.UnsignedShort)
		{
			return "CUShort(" + expression + ")";
		}
		if (targetPrimitiveType == PrimitiveType.UnsignedInt)
		{
			return "CUInt(" + expression + ")";
		}
		if (targetPrimitiveType == PrimitiveType.UnsignedLong)
		{
			return "CULng(" + expression + ")";
		}

		if (targetPrimitiveType == PrimitiveType.None && !handleUnsafeCastToObject)
		{
			// A parenthesised target is handled element by element after splitting at top-level
			// commas. When ParseQualifiedNameBefore finds trailing text after a type, the element
			// becomes "<that text> As <VB type>" with its array and nullable parts appended.
			if (targetType.StartsWith('(') && targetType.EndsWith(')'))
			{
				string targetInner = targetType.Substring(1, targetType.Length - 2).Trim();
				if (targetInner.Length > 0)
				{
					string csharpConversion = "(";
					List<string> targetGenericArguments = CodeText.SplitAtTopLevel(targetInner, ',', false);
					for (int j = 0; j < targetGenericArguments.Count; j++)
					{
						if (j > 0)
						    csharpConversion += ", ";
						string arg = targetGenericArguments[j].Trim();
						string argArrayRanks = IdentifierHelper.ParseQualifiedNameBefore(arg, -1);
	                    if (argArrayRanks.Length > 0)
	                    {
	                        int arrayStart = StringUtils.LastIndexOfOrdinal(arg, argArrayRanks);
	                        string argType = arg.Substring(0, arrayStart).TrimEnd();
	                        if (argType.Length > 0)
	                        {
	                            CodeParser.SplitTypeName(argType, out var argTypeName, out var argArrayInfo, out var argNullable);
	                            string argPrimitiveType = PostConversionAction.ToVBTypeName(argTypeName);
	                            string argArrayTokens = GenericsHelper.ConvertGenericArguments(argArrayInfo);
	                            string argNullableToken = CodeParser.ConvertArrayRank(argNullable);
	                            csharpConversion += argArrayRanks + " As " + argPrimitiveType + argArrayTokens + argNullableToken;
	                        }
	                        else
	                            csharpConversion += argType;
	                    }
	                    else
                            csharpConversion += arg;
					}
					csharpConversion += ")";
					return "CType(" + expression + ", " + csharpConversion + ")";
				}
			}

            // DirectCast is chosen when either side is an interface or the symbol table shows
            // inheritance in either direction. The first DerivesFrom check tests the expression's
            // type against the target, and the second tests the reverse.
            if (DeclarationParser.IsInterface(targetType, 0))
                return "DirectCast(" + expression + ", " + targetType + ")";
            if (expressionTypeName.Length > 0 && DeclarationParser.IsInterface(expressionTypeName, 0))
                return "DirectCast(" + expression + ", " + targetType + ")";
            CodeParser.SplitTypeName(targetType, out var targetTypeName, out var targetArrayRanks, out _);
            if (expressionTypeName.Length > 0 && SymbolTable.Instance.DerivesFrom(
                expressionTypeName, expressionArrayRankCount,
                targetTypeName, GenericsHelper.CountTypeArguments(targetArrayRanks)))
            {
                return "DirectCast(" + expression + ", " + targetType + ")";
            }

            if (targetTypeName.Length > 0)
            {
                int targetArrayRankCount = targetArrayRanks.Length > 0 ? GenericsHelper.CountTypeArguments(targetArrayRanks) : 0;
                if (SymbolTable.Instance.DerivesFrom(
                    targetTypeName, targetArrayRankCount,
                    expressionTypeName, expressionArrayRankCount))
                {
                    return "DirectCast(" + expression + ", " + targetType + ")";
                }
            }
        }

        // Trailing '*' and spaces are trimmed from the target, so "int *" becomes "int".
        return "CType(" + expression + ", " + targetType.TrimEnd('*', ' ') + ")";
	}

    /// <summary>
    /// Returns "" for array or generic targets and for primitives without a case here, such as
    /// IntPtr. This leaves GetCastReplacement to fall through to CType or DirectCast.
    /// </summary>
    private static string GetConversionFunction(string targetType)
	{
		if (targetType.EndsWith('>') || targetType.EndsWith(']'))  // array or generic cast
			return "";

		switch (TypeAnalysis.GetPrimitiveType(targetType))
		{
	        case PrimitiveType.Int:
	            return "CInt";
	        case PrimitiveType.UnsignedInt:
	            return "CUInt";
	        case PrimitiveType.Long:
	            return "CLng";
			case PrimitiveType.UnsignedLong:
				return "CULng";
			case PrimitiveType.Short:
	            return "CShort";
			case PrimitiveType.UnsignedShort:
				return "CUShort";
	        case PrimitiveType.Boolean:
	            return "CBool";
	        case PrimitiveType.String:
	            return "CStr";
	        case PrimitiveType.Double:
	            return "CDbl";
	        case PrimitiveType.Decimal:
	            return "CDec";
	        case PrimitiveType.Float:
	            return "CSng";
			case PrimitiveType.Char:
				return "CChar";
	        case PrimitiveType.Date:
	            return "CDate";
	        case PrimitiveType.Byte:
	            return "CByte";
            case PrimitiveType.SByte:
                return "CSByte";
            case PrimitiveType.Object:
            	return "CObj";
            default:
	            return "";
		}
	}

	/// <summary>
	/// Each "as" word outside literals is rewritten as TryCast, because VB's TryCast accepts only
	/// reference types, or as CType for value types. The replacement searches for the text left + "
	/// as " + right with single spaces, so that exact text must appear in the line.
	/// </summary>
	public static void ConvertAsOperators(ref string line)
	{
		int index = -1;
		while ((index = CodeText.IndexOfWordOutsideLiterals(line, "as", index + 1, true)) > -1)
		{
			if (AppCore.CancelRequested)
				return;

			string leftExpression = CodeParser.GetOperandBefore(line, index, OperandOptions.None).Trim();
			string rightExpression = CodeParser.GetOperandAfter(line, index + 2, OperandOptions.None).Trim();
			string type, arrayInfo, nullableToken;
			CodeParser.SplitTypeName(rightExpression, out type, out arrayInfo, out nullableToken);
			string primitiveType = PostConversionAction.ToVBTypeName(type);
			string prefix;
			if (TypeAnalysis.IsValueType(type))
			{
				prefix = "CType";
			}
			else
			{
				prefix = "TryCast";
			}
			line = CodeText.ReplaceWordOutsideLiterals(line, leftExpression + " as " + rightExpression, prefix + "(" + leftExpression + ", " + primitiveType + arrayInfo + nullableToken + ")", false, true);
			// When the line, ignoring whitespace, now opens with "(TryCast(" or "(CType(", the
			// first '(' and its match are removed. The closing bracket goes first so startIndex
			// stays valid.
			if (StringUtils.StartsWithOrdinal(StringUtils.RemoveWhitespace(line), "(" + prefix + "("))
			{
				int startIndex = line.IndexOf('(');
				int endIndex = Brackets.FindClosingBracket(line, startIndex);
				if (endIndex > -1)
				{
					line = line.Remove(endIndex, 1); // remove one set of parentheses
					line = line.Remove(startIndex, 1);
				}
			}
		}
	}

    /// <summary>
    /// Handles calls already in the line: first one-argument calls named after a primitive type,
    /// then two-argument CType and DirectCast. Each call is passed to
    /// MemberTypeInfo.ConvertMemberExpression with the VB type, the call start i, and the index
    /// just past its ')'. context is passed through unchanged.
    /// </summary>
    public static void ConvertTypeConversions(ref string line, string context)
    {
        if (line.IndexOf('(') == -1) // quick check
        	return;

        List<string> primitiveTypes = [];
        VbTypeNames.AddPrimitiveTypeNames(primitiveTypes);
        foreach (var primitiveType in primitiveTypes)
        {
            int i = -1;
            while ((i = CodeText.IndexOfWordOutsideLiterals(line, primitiveType + "(", i + 1, true)) > -1)
            {
				if (AppCore.CancelRequested)
					return;

                // check for parentheses around lone type name
                //     i.e. in expression (Boolean)(A = 1)
                if (i > 0 && CodeText.PreviousNonWhitespaceChar(line, i - 1) == '(')
                {
					// In "x = (Boolean(A = 1)).ToString()", the outer ')' directly follows the
					// inner one and is followed by '.'. The character before the outer '(' is '=',
					// so the outer pair is removed, giving "x = Boolean(A = 1).ToString()", and i
					// is decremented.
					int innerOpenIndex = line.IndexOf('(', i);
					int innerCloseIndex = Brackets.FindClosingBracket(line, innerOpenIndex);
					if (innerCloseIndex > -1)
					{
						int outerOpenIndex = line.LastIndexOf('(', i);
						int outerCloseIndex = Brackets.FindClosingBracket(line, outerOpenIndex);
						if (outerCloseIndex == innerCloseIndex + 1)
						{
							char t = CodeText.NextNonWhitespaceChar(line, outerCloseIndex + 1);
							if (t == '.' || t == '[' || t == '(')
							{
								char c = CodeText.PreviousNonWhitespaceChar(line, outerOpenIndex - 1);
								// A letter or underscore before the outer '(' marks an argument
								// list, which is kept unless the preceding text ends with a VB
								// keyword. A digit, ')' or '>' before it also keeps the pair.
								bool removeParentheses = IdentifierHelper.IsLetterOrUnderscore(c);
								if (removeParentheses && KeywordHelper.EndsWithVBKeyword(line.Substring(0, outerOpenIndex).Trim()))
									removeParentheses = false;
								if (!removeParentheses && !char.IsDigit(c) && c != ')' && c != '>')
								{
									line = line.Remove(outerCloseIndex, 1);
									line = line.Remove(outerOpenIndex, 1);
									i--;
								}
							}
						}
					}
				}

				// A call with no matching ')', or one whose ')' ends the line, stops the search
				// for this name. Its later occurrences are skipped and the next type name is
				// tried.
				int endIndex = line.IndexOf('(', i); // position of outermost opening parenthesis
				int matchingEndIndex = Brackets.FindClosingBracket(line, endIndex);
                if (matchingEndIndex == -1 || matchingEndIndex == (line.Length - 1))
                    break;
                int replacementEndIndex = matchingEndIndex + 1;
                string args = Brackets.GetContents(line, endIndex, matchingEndIndex);
                if (args.Length > 0)
                {
                    List<string> argList = CodeText.SplitAtTopLevel(args, ',', false);
                    if (argList.Count == 1)
                    {
						string typeName;
						if (primitiveType.IndexOf('.') > -1)
			                typeName = VbTypeNames.ToVbKeyword(primitiveType);
						else
							typeName = VbTypeNames.ToVbKeyword(primitiveType);
                        // i and replacementEndIndex are passed by reference, so
                        // ConvertMemberExpression may update them after it edits the line.
                        MemberTypeInfo.ConvertMemberExpression(new MemberTypeInfo(typeName, "", "", new GenericParameterInfo(), false), ref line, ref i, ref replacementEndIndex, context);
                    }
                }
            }
        }

        // The same parenthesis check as above runs for CType and DirectCast, but only two-argument
        // calls are converted.
        foreach (string typeCast in new string[] { "CType", "DirectCast" })
        {
            int i = -1;
            while ((i = CodeText.IndexOfWordOutsideLiterals(line, typeCast, i + 1, true)) > -1)
            {
            	if (AppCore.CancelRequested)
            		return;

                if (CodeText.NextNonWhitespaceChar(line, i + typeCast.Length) == '(')
                {
                    // check for parentheses around lone type name
                    //     i.e. in expression (DirectCast(value, Int32))
                    if (i > 0 && CodeText.PreviousNonWhitespaceChar(line, i - 1) == '(')
                    {
						int innerOpenIndex = line.IndexOf('(', i);
						int innerCloseIndex = Brackets.FindClosingBracket(line, innerOpenIndex);
						if (innerCloseIndex > -1)
						{
							int outerOpenIndex = line.LastIndexOf('(', i);
							int outerCloseIndex = Brackets.FindClosingBracket(line, outerOpenIndex);
							if (outerCloseIndex == innerCloseIndex + 1)
							{
								char t = CodeText.NextNonWhitespaceChar(line, outerCloseIndex + 1);
								if (t == '.' || t == '[' || t == '(')
								{
									char c = CodeText.PreviousNonWhitespaceChar(line, outerOpenIndex - 1);
									bool removeParentheses = IdentifierHelper.IsLetterOrUnderscore(c);
									if (removeParentheses && KeywordHelper.EndsWithVBKeyword(line.Substring(0, outerOpenIndex).Trim()))
										removeParentheses = false;
									if (!removeParentheses && !char.IsDigit(c) && c != ')' && c != '>')
									{
										line = line.Remove(outerCloseIndex, 1);
										line = line.Remove(outerOpenIndex, 1);
										i--;
									}
								}
							}
						}
					}

					int endIndex = line.IndexOf('(', i);
					int matchingEndIndex = Brackets.FindClosingBracket(line, endIndex);
					if (matchingEndIndex == -1 || matchingEndIndex == (line.Length - 1))
						break;
					int replacementEndIndex = matchingEndIndex + 1;

					string args = Brackets.GetContents(line, endIndex, matchingEndIndex);
                    if (args.Length > 0)
					{
						List<string> argList = CodeText.SplitAtTopLevel(args, ',', false);
						if (argList.Count == 2)
						{
							// C# array brackets in the type argument are swapped for VB
							// parentheses before the type is split into its name, array and
							// nullable parts.
							CodeParser.SplitTypeName(CodeText.ReplaceWordOutsideLiterals(CodeText.ReplaceWordOutsideLiterals(argList[1].Trim(), "[", "(", true, true), "]", ")", true, true), out var typeName, out var arrayInfo, out var nullableToken);

							VbTypeNames.ConvertTypeParts(ref arrayInfo, ref nullableToken);
							MemberTypeInfo.ConvertMemberExpression(new MemberTypeInfo(PostConversionAction.ToVBTypeName(typeName), arrayInfo, nullableToken, new GenericParameterInfo(), false), ref line, ref i, ref replacementEndIndex, context);
						}
					}
				}
			}
		}
	}
}
