/*
 * Describes one known .NET method or property and rewrites or recognises its uses inside a line of
 * code text. The return type is built lazily from stored name, generic and array parts, and it is
 * resolved per call site against explicit or inferred type arguments. The TryConvert methods find
 * a call or member access with CallMatcher, and they either fix its return-type usage or convert
 * its argument values. Those edits advance the caller's position by the change in length.
 * ConvertArguments also turns inline "out Type x" arguments into separate Dim lines and records
 * the new variables in SymbolTable.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed partial class KnownMethodMember : KnownMember
{
	private MemberTypeInfo _returnType;
	private readonly string _returnTypeName;
	private readonly string _returnGenericPart;
	private readonly string _returnArraySuffix;
	private readonly bool _useShortQualifier;
	/// <summary>
	/// Set once the lazy return type has been built, so later reads reuse the cached _returnType.
	/// </summary>
	private bool _returnTypeResolved;
	private readonly bool _isFunction;
	/// <summary>
	/// Caches ReturnsNothing, and stays null until its first read.
	/// </summary>
	private bool? _returnsNothing;
	public bool IsReadOnly { get; }
	public IReadOnlyList<string> Aliases { get; }
	public bool IsAsync { get; }
	public Type ClrType { get; }
	public KnownMethodMember(MemberKind kind, string name, string returnTypeName, bool isStatic, bool isPublic, Type clrType, string ownerType, string qualifier, int argumentCount, bool allowsCallWithoutParentheses, bool isExtensionMethod, string returnGenericPart, string returnArraySuffix, IReadOnlyList<ParameterSymbol> parameters, int overloadIndex, GenericParameterInfo genericMap, bool isFunction, bool useShortQualifier, IReadOnlyList<string> aliases, bool isReadOnly, bool isObsolete, bool isAsync, bool isOperator)
		: base(kind, name, isStatic, isPublic, ownerType, qualifier, argumentCount, allowsCallWithoutParentheses, isExtensionMethod, parameters, overloadIndex, genericMap, isFunction, isObsolete, isOperator)
	{
		this._returnTypeName = returnTypeName;
		this._useShortQualifier = useShortQualifier;
		this._returnGenericPart = returnGenericPart;
		this._returnArraySuffix = returnArraySuffix;
		this.IsAsync = isAsync;
		this.ClrType = clrType;
		this._isFunction = isFunction;
		this.IsReadOnly = isReadOnly;
		this.Aliases = aliases;
	}

	public override MemberTypeInfo ReturnType
	{
		get
		{
			// Built only on the first read, and only when there is a return type name. Otherwise
			// the cached field is returned as it stands.
			if (HasReturnType && !_returnTypeResolved && _returnTypeName.Length > 0)
			{
				string arraySuffix = _returnArraySuffix.Length > 0 ? CodeParser.ConvertArrayRank(_returnArraySuffix) : "";
				string genericPart = _returnGenericPart.Length > 0 ? GenericsHelper.ConvertGenericArguments(_returnGenericPart) : "";
				_returnType = new MemberTypeInfo(_returnTypeName, genericPart, arraySuffix, GenericMap, _useShortQualifier);
				_returnTypeResolved = true;
			}
			return _returnType;
		}
	}

	public bool ReturnsNothing
	{
		get
		{
			if (Kind == MemberKind.Methods)
			{
				if (!_returnsNothing.HasValue)
				{
					// A non-function returns nothing. So does a function whose return type is
					// exactly "System.Threading.Tasks.Task" with no generic part, whereas
					// Task<int> returns a value.
					_returnsNothing = (!_isFunction || _isFunction && _returnGenericPart.Length == 0 && _returnTypeName == "System.Threading.Tasks.Task");
				}
				return _returnsNothing.Value;
			}
			else
			{
				return false;
			}
		}
	}

	/// <summary>
	/// Substitutes generic parameters in the return type, using explicit type arguments and the
	/// call target. A resolved type gets a fresh, empty generic map and no short qualifier.
	/// </summary>
	private MemberTypeInfo ResolveReturnType(string target, string typeArguments = "")
	{
		MemberTypeInfo returnType = ReturnType;
		string typeName = returnType.TypeName;
		string genericPart = returnType.GenericArguments;
		string arraySuffix = returnType.ArraySuffix;
		if (GenericsHelper.TryResolveGenericType(typeArguments, returnType.GenericMap, target, ref typeName, ref genericPart, ref arraySuffix, false))
		{
			returnType = new MemberTypeInfo(typeName, genericPart, arraySuffix, new GenericParameterInfo(), false);
		}
		return returnType;
	}

	public bool TryConvertGenericCall(ref string code, bool isStatement, bool useShortQualifier, string indent, ref int position)
	{
		// A Count call with arguments skips the adjustment table. Other names reach it only when
		// they are not registered as extension methods.
		if (!(ArgumentCount > 0 && Name == "Count"))
		{
			string extensionName;
			if (!ExtensionMethodTable.Instance.TryGetExtensionMethod(Name, OwnerType, out extensionName) && Adjustments.TryConvert(ref code, ref position, Name, SearchScope.Global, Qualifier, OwnerType))
			{
				return true;
			}
		}
		if (Signature.IsFunction)
		{
			string target;
			int callEnd, argumentIndex;
			string typeArguments;
			if (CallMatcher.TryMatchMethodCall(code, Name, position, SearchScope.Global, OwnerType, ArgumentCount, null, out target, out callEnd, out argumentIndex, out typeArguments, true, indent, Signature, isStatement, useShortQualifier ? QualifierMode.TwoDotsLess : QualifierMode.Global, Parameters, IsExtensionMethod, false, false, false))
			{
				// With no explicit type arguments, they are inferred from the call's argument text
				// so that generic return types can still resolve.
				if (typeArguments.Length == 0 && Signature.ParameterCount > 0)
				{
					typeArguments = GenericsHelper.InferTypeArguments(code, position, argumentIndex, Parameters);
				}
				MemberTypeInfo returnType = ResolveReturnType(target, typeArguments);
				int originalEnd = callEnd;
				MemberTypeInfo.ApplyTo(returnType, ref code, ref callEnd, ref argumentIndex, indent);
				// ApplyTo may lengthen or shorten the code. For example, if callEnd moves from 20
				// to 26, position moves forward 6, so the caller resumes after the rewritten call.
				position += (callEnd - originalEnd);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Applies only to members that VB allows to be called without parentheses, which makes
	/// "Name(0)" ambiguous between arguments and indexing.
	/// </summary>
	public bool TryConvertCall(ref string code, bool isStatement, bool useShortQualifier, string indent, ref int position)
	{
		if (!AllowsCallWithoutParentheses)
		{
			return false;
		}
		string target;
		int callEnd, argumentIndex;
		string typeArguments;
		// When the result can be indexed, a single "(...)" directly after the name is read as an
		// index into the result. "()" is inserted, so "Items(0)" becomes "Items()(0)".
		if (ReturnType.SupportsIndexing)
		{
			string qualifier;
			if (IdentifierHelper.HasQualifier(code, position))
			{
				qualifier = CallMatcher.GetQualifier(code, position);
			}
			else
			{
				qualifier = "";
			}
			if (qualifier.Length == 0 || CallMatcher.IsQualifierMatch(SearchScope.Global, OwnerType, ArgumentCount, null, Qualifier, qualifier, ConverterOptions.Instance.GetImportedNamespaces(), useShortQualifier ? QualifierMode.TwoDotsLess : QualifierMode.Global, null))
			{
				int nameEnd = position + Name.Length;
				if (nameEnd < code.Length && code[nameEnd] == '(')
				{
					int openIndex = code.IndexOf('(', nameEnd);
					int closeIndex = Brackets.FindClosingBracket(code, openIndex);
					if (closeIndex > -1)
					{
						// If another "(" already follows, the call is taken to have both argument
						// and index lists, and nothing is inserted.
						if (closeIndex == code.Length - 1 || CodeText.NextNonWhitespaceChar(code, closeIndex + 1) != '(')
						{
							// No insertion is made anywhere in a line containing the word
							// "Property".
							if (CodeText.IndexOfWordOutsideLiterals(code, "Property", 0, true) == -1)
							{
								code = code.Insert(nameEnd, "()");
							}
						}
					}
				}
			}
		}
		// Parameters are passed as null here, unlike in TryConvertGenericCall.
		if (CallMatcher.TryMatchMethodCall(code, Name, position, SearchScope.Global, OwnerType, ArgumentCount, null, out target, out callEnd, out argumentIndex, out typeArguments, true, indent, Signature, isStatement, useShortQualifier ? QualifierMode.TwoDotsLess : QualifierMode.Global, null, false, false, false, false))
		{
			MemberTypeInfo returnType = ResolveReturnType(target);
			int originalEnd = callEnd;
			MemberTypeInfo.ApplyTo(returnType, ref code, ref callEnd, ref argumentIndex, indent);
			position += (callEnd - originalEnd);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Handles member access rather than a call, then applies the resolved return type and shifts
	/// position in the same way.
	/// </summary>
	public bool TryConvertPropertyAccess(ref string code, bool isStatement, bool useShortQualifier, string indent, ref int position)
	{
		string target;
		int accessEnd, memberEnd;
		if (CallMatcher.TryMatchMemberAccess(code, Name, position, SearchScope.Global, Qualifier, OwnerType, ArgumentCount, null, out target, out accessEnd, out memberEnd, true, indent, isStatement, useShortQualifier ? QualifierMode.TwoDotsLess : QualifierMode.Global, false))
		{
			MemberTypeInfo returnType = ResolveReturnType(target);
			int originalEnd = accessEnd;
			MemberTypeInfo.ApplyTo(returnType, ref code, ref accessEnd, ref memberEnd, indent);
			position += (accessEnd - originalEnd);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Converts extension-method arguments only when the receiver type matches the owner type. The
	/// argument count must also lie between MinArgumentCount and ParameterCount. Empty argument
	/// text returns false.
	/// </summary>
	public bool TryConvertExtensionArguments(ref string code, int position, string objectType, int argumentsIndex, StringBuilder declarations, List<string> addedLines, int lineIndex, CSharpToVbConverter context, PreprocessorContext settings)
	{
		string arguments = Brackets.GetContents(code, argumentsIndex);
		if (arguments.Length > 0)
		{
			int argumentCount = CodeText.SplitAtTopLevel(arguments, ',', false).Count;
			if (argumentCount <= Signature.ParameterCount && !(argumentCount < Signature.MinArgumentCount) && TypeAnalysis.AreEquivalent(objectType, OwnerType) && ConvertArguments(ref code, "", true, position, declarations, addedLines, lineIndex, context, settings))
			{
				return true;
			}
		}
		return false;
	}

	public bool TryConvertArguments(ref string code, int position, string indent, bool isStatement, StringBuilder declarations, List<string> addedLines, int lineIndex, bool useShortQualifier, CSharpToVbConverter context, PreprocessorContext settings)
	{
		string target;
		int callEnd, argumentIndex;
		string typeArguments;
		if (CallMatcher.TryMatchMethodCall(code, Name, position, SearchScope.Global, OwnerType, ArgumentCount, null, out target, out callEnd, out argumentIndex, out typeArguments, true, indent, Signature, isStatement, useShortQualifier ? QualifierMode.TwoDotsLess : QualifierMode.Global, Parameters, IsExtensionMethod, false, false, false) && ConvertArguments(ref code, target, false, position, declarations, addedLines, lineIndex, context, settings))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Rewrites argument values in place for the matched call. The alternate-name mode searches for
	/// OwnerType instead of Name. It returns false when the call cannot be located or resolved, and
	/// otherwise true, even when nothing changed.
	/// </summary>
	private bool ConvertArguments(ref string code, string target, bool useAlternateName, int position, StringBuilder declarations, List<string> addedLines, int lineIndex, CSharpToVbConverter context, PreprocessorContext settings)
	{
		string name;
		if (useAlternateName)
		{
			name = OwnerType;
		}
		else
		{
			name = Name;
		}
		if (Parameters == null)
		{
			return false;
		}
		int argumentsStart;
		string explicitTypeArguments;
		argumentsStart = CodeParser.FindArgumentListStart(code, position, name, out explicitTypeArguments);
		if (argumentsStart == -1)
		{
			return false;
		}
		string arguments = Brackets.GetContents(code, argumentsStart);
		int originalLength = arguments.Length;
		bool hasNamedArguments;
		List<int> parameterIndexes;
		bool unresolved;
		// Named arguments are resolved against the parameters. parameterIndexes records, for each
		// written argument, its parameter index or -1 when it is positional.
		hasNamedArguments = DeclarationHelper.ResolveNamedArguments(ref arguments, Signature.ParameterCount, Parameters, out parameterIndexes, out unresolved);
		if (unresolved)
		{
			return false;
		}
		List<string> argumentList;
		bool changed;
		if (!string.IsNullOrWhiteSpace(arguments))
		{
			argumentList = CodeText.SplitAtTopLevel(arguments, ',', false);
			for (int index = 0; index < argumentList.Count; index++)
			{
				argumentList[index] = argumentList[index].Trim();
			}
			// When extension-call arguments fit more than one overload, it gives up rather than
			// convert them against the wrong signature.
			if (useAlternateName && IsExtensionMethod && Signature.ParameterCount > 0 && OverloadResolver.IsAmbiguous(argumentList, Signature, Parameters))
			{
				return false;
			}
		}
		else
		{
			// An empty or whitespace-only argument list needs no conversion and counts as success.
			return true;
		}
		changed = false;
		if (arguments.Length > 0)
		{
			for (int argumentIndex = 0; argumentIndex < argumentList.Count; argumentIndex++)
			{
				string argument = argumentList[argumentIndex].Trim();
				if (declarations != null && StringUtils.StartsWithOrdinal(argument, CSharpKeywords.Out + " "))
				{
					List<string> parts = CodeText.SplitAtTopLevel(argument, ' ', false);
					// Only the three-part form is handled. For example, "out int n" becomes "out
					// n", and "Dim n As int" is translated and inserted as a preceding line.
					if (parts.Count == 3)
					{
						changed = true;
						string typeName = parts[1].Trim();
						string baseType;
						string genericPart;
						string arraySuffix;
						string variableName;
						InsertionPoint location;
						string declaration;
						bool inserted;
						if (typeName == "var")
						{
							// For TryParse with explicit type arguments, such as TryParse<Color>,
							// the first type argument replaces var.
							if (explicitTypeArguments.Length > 0 && name == "TryParse")
							{
								typeName = GenericsHelper.GetFirstGenericArgument(explicitTypeArguments);
							}
							else
							{
								string declaredName, declaredType, declaredSuffix;
								// For a generic out parameter, the type argument is looked up in
								// the declared type of the call target.
								if (Parameters[argumentIndex].GenericMap.IsGenericParameter && TypeAnalysis.TryGetExpressionType(target, out declaredName, out declaredType, out declaredSuffix, false, false) && declaredType.Length > 0)
								{
									string typeArgument = GenericsHelper.GetTypeArgument(declaredType, Parameters[argumentIndex].GenericMap.Name);
									if (typeArgument.Length > 0)
									{
										typeName = typeArgument;
									}
								}
							}
							// If var is still unresolved, the parameter's own declared type is
							// used in full.
							if (typeName == "var")
							{
								typeName = Parameters[argumentIndex].TypeName + Parameters[argumentIndex].GenericArguments + Parameters[argumentIndex].ArraySuffix;
								baseType = Parameters[argumentIndex].TypeName;
								genericPart = Parameters[argumentIndex].GenericArguments;
								arraySuffix = Parameters[argumentIndex].ArraySuffix;
							}
							else
							{
								CodeParser.SplitTypeName(typeName, out baseType, out genericPart, out arraySuffix);
							}
						}
						else
						{
							CodeParser.SplitTypeName(typeName, out baseType, out genericPart, out arraySuffix);
						}
						variableName = parts[2].Trim();
						argument = CSharpKeywords.Out + " " + variableName;
						argumentList[argumentIndex] = argument;
						location = CodeParser.IdentifyLineCategory(code);
						declaration = VBKeywords.Dim + " " + variableName + " " + VBKeywords.As + " " + typeName;
						declaration = InstantVBLogic.VBHelper.TranslateCode(declaration, true, context, false);
						CodeParser.InsertPrecedingLine(ref code, location, declarations, declaration, addedLines, lineIndex, out inserted, context, "", settings);
						if (inserted)
						{
							// The inserted line shifts the text, so the method name and argument
							// list are found again after the old position.
							position = CodeText.IndexOfWordOutsideLiterals(code, name, position + name.Length, true);
							if (position == -1)
							{
								return false;
							}
							argumentsStart = CodeParser.FindArgumentListStart(code, position, name);
							arguments = Brackets.GetContents(code, argumentsStart);
						}
						// Registering the new variable in SymbolTable lets later conversions know
						// its type within the current block depth and method.
						SymbolTable.Instance.AddVariable(variableName, false, baseType, context.OpenBlocks.Count, false, genericPart, arraySuffix, true, context.MethodName, (context.MethodReturnType.Length > 0));
					}
				}
			}
			for (int index = 0; index < argumentList.Count; index++)
			{
				InstantVBLogic.Utilities.SourceObjects.DeclaredTypeInfo converter;
				string parameterType;
				string parameterGenericPart;
				string parameterArraySuffix;
				// For a params parameter, arguments from MinArgumentCount onward are converted
				// using the element type of that parameter, with its array suffix dropped.
				if (Signature.HasParamArray)
				{
					bool passesArray = false;
					string parsedName;
					string parsedType;
					string parsedSuffix;
					// A single last argument at the params position whose type has an array suffix
					// is passing the array itself, so it is left alone.
					if (index == Signature.MinArgumentCount && index == argumentList.Count - 1 && TypeAnalysis.TryGetExpressionType(argumentList[index], out parsedName, out parsedType, out parsedSuffix, false, false) && parsedSuffix.Length > 0)
					{
						passesArray = true;
					}
					if (index >= Signature.MinArgumentCount)
					{
						if (passesArray || argumentList[index] == null)
						{
							continue;
						}
						InstantVBLogic.Utilities.SourceObjects.DeclaredTypeInfo paramArrayConverter = new InstantVBLogic.Utilities.SourceObjects.DeclaredTypeInfo(Parameters[Signature.MinArgumentCount].TypeName, Parameters[Signature.MinArgumentCount].GenericArguments, "");
						string paramArrayArgument = argumentList[index];
						if (!paramArrayConverter.TryConvertValue(ref paramArrayArgument))
						{
							continue;
						}
						changed = true;
						argumentList[index] = paramArrayArgument;
						continue;
					}
				}
				parameterType = Parameters[index].TypeName;
				parameterGenericPart = Parameters[index].GenericArguments;
				parameterArraySuffix = Parameters[index].ArraySuffix;
				// Generic parameter types are resolved for this call first. Otherwise the
				// parameter's prebuilt converter is used.
				if (GenericsHelper.TryResolveGenericType(explicitTypeArguments, Parameters[index].GenericMap, target, ref parameterType, ref parameterGenericPart, ref parameterArraySuffix, false))
				{
					converter = new InstantVBLogic.Utilities.SourceObjects.DeclaredTypeInfo(parameterType, parameterGenericPart, parameterArraySuffix);
				}
				else
				{
					converter = Parameters[index].Converter;
				}
				// By-reference parameters are never value-converted, so their argument text stays
				// as written.
				if (converter != null && argumentList[index] != null && !Parameters[index].IsByReference)
				{
					string argument = argumentList[index];
					if (converter.TryConvertValue(ref argument))
					{
						changed = true;
						argumentList[index] = argument;
					}
				}
			}
		}
		if (changed)
		{
			string newArguments = "";
			for (int index = 0; index < argumentList.Count; index++)
			{
				newArguments += argumentList[index];
				if (index < argumentList.Count - 1)
				{
					newArguments += ", ";
				}
			}
			if (hasNamedArguments && parameterIndexes != null)
			{
				List<string> convertedArguments = CodeText.SplitAtTopLevel(newArguments, ',', false);
				newArguments = "";
				for (int index = 0; index < parameterIndexes.Count; index++)
				{
					int parameterIndex = parameterIndexes[index];
					bool isNamed = !(parameterIndex == -1);
					if (index > 0)
					{
						newArguments += ", ";
					}
					if (isNamed)
					{
						// Named entries take their value from the converted list by parameter
						// index, and positional entries by their own position. Each named value is
						// written as "name:=value".
						newArguments += Parameters[parameterIndex]._name + ":=" + convertedArguments[parameterIndex].Trim();
					}
					else
					{
						newArguments += convertedArguments[index].Trim();
					}
				}
			}
			// Replaces exactly the original argument text after the opening parenthesis with the
			// rebuilt list.
			code = StringUtils.ReplaceRange(code, argumentsStart + 1, originalLength, newArguments);
		}
		return true;
	}

	/// <summary>
	/// True only when the given parameter has a delegate type and the call matches at position.
	/// </summary>
	public bool IsDelegateParameterCall(string code, int position, int parameterIndex, string indent)
	{
		if (Parameters != null && Parameters.Count > parameterIndex && PostConversionAction.IsDelegateType(Parameters[parameterIndex].TypeName, GenericsHelper.GetTypeArgumentList(Parameters[parameterIndex].GenericArguments)))
		{
			string target;
			int callEnd, argumentIndex;
			string typeArguments;
			if (CallMatcher.TryMatchMethodCall(code, Name, position, SearchScope.Global, OwnerType, ArgumentCount, null, out target, out callEnd, out argumentIndex, out typeArguments, true, indent, Signature, false, _useShortQualifier ? QualifierMode.TwoDotsLess : QualifierMode.Global, Parameters, IsExtensionMethod, false, false, false))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Recognises a call to a member that returns no value, such as a void method or one returning
	/// plain Task.
	/// </summary>
	public bool IsSubCall(string code, int position, string indent)
	{
		if (ReturnsNothing)
		{
			string target;
			int callEnd, argumentIndex;
			string typeArguments;
			if (CallMatcher.TryMatchMethodCall(code, Name, position, SearchScope.Global, OwnerType, ArgumentCount, null, out target, out callEnd, out argumentIndex, out typeArguments, true, indent, Signature, false, _useShortQualifier ? QualifierMode.TwoDotsLess : QualifierMode.Global, Parameters, IsExtensionMethod, false, false, false))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Methods must match as calls. Other members must match as an access that runs to the very end
	/// of the code.
	/// </summary>
	public bool IsMatch(string code, string indent, int position)
	{
		if (Kind == MemberKind.Methods)
		{
			string target;
			int callEnd, argumentIndex;
			string typeArguments;
			if (CallMatcher.TryMatchMethodCall(code, Name, position, SearchScope.Global, OwnerType, ArgumentCount, null, out target, out callEnd, out argumentIndex, out typeArguments, true, indent, Signature, false, _useShortQualifier ? QualifierMode.TwoDotsLess : QualifierMode.Global, null, false, false, false, false))
			{
				return true;
			}
		}
		else
		{
			string target;
			int accessEnd, memberEnd;
			if (CallMatcher.TryMatchMemberAccess(code, Name, position, SearchScope.Global, Qualifier, OwnerType, ArgumentCount, null, out target, out accessEnd, out memberEnd, true, indent, false, _useShortQualifier ? QualifierMode.TwoDotsLess : QualifierMode.Global, false) && memberEnd == code.Length)
			{
				return true;
			}
		}
		return false;
	}
}
