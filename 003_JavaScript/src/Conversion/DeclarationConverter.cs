/// <summary>
/// Rewrites single C# declaration lines as VB declarations: fields through ConvertField and
/// ConvertMemberDeclaration, locals through ConvertLocalDeclaration, and tuple-typed declarations
/// through ConvertTupleDeclaration. ParseDeclaration is the shared parser. It splits a line into
/// modifiers, type, type arguments, array rank and parallel lists of names and initializers, and
/// the field and local converters rebuild the line from those parts. Each declared field or local
/// name is also recorded in SymbolTable.Instance. All the work reads shared state:
/// SymbolTable.Instance, ConversionScope.Instance, the conversion options and
/// AppCore.CancelRequested.
/// </summary>
internal static class DeclarationConverter
{
	public static void ConvertField(ref string line, bool isClassLevel)
	{
		LineConversions.ConvertDeclarationTypes(ref line); // a nullable type (int? x) is read as Nullable<int>
		ConvertMemberDeclaration(ref line, isClassLevel);
	}

	/// <summary>
	/// Returns false when the user cancels, when no type name or declarator name can be read, or
	/// when the type is followed by neither whitespace nor array brackets. On success, names and
	/// initializers have equal counts, with "" where a declarator has no initializer. For example,
	/// "int a = 1, b;" gives names [a, b], initializers ["1", ""] and hasInitializer true;
	/// hasInitializer is set when any declarator has one.
	/// </summary>
	public static bool ParseDeclaration(string line, bool parseModifiers, out string modifiers, out string typeName, out string arrayRank, out System.Collections.Generic.List<string> names, out bool hasInitializer, out System.Collections.Generic.List<string> initializers, out bool hasTypeArguments, out string typeArguments)
	{
		modifiers = "";
		typeName = "";
		arrayRank = "";
		names = new System.Collections.Generic.List<string>();
		initializers = new System.Collections.Generic.List<string>();
		hasInitializer = false;
		typeArguments = "";
		hasTypeArguments = false;

		line = line.Trim();
		// The trimmed copy is parsed, so callers must take indentation from their own untrimmed
		// line.
		GenericsVB.ConvertVBGenericsSyntax(ref line);

		if (CodeText.IndexOfWordOutsideLiterals(line, CSharpKeywords.Const, 0, true) > -1)
		{
			line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Const, VBKeywords.Const, false, true);
		}

		// With parseModifiers the leading words are expected to be VB modifier keywords already,
		// because ConvertMemberDeclaration converts access modifiers before calling here. Without
		// it only Const is collected. The loop stops at the first word that is neither a listed
		// modifier nor unsupported, which is taken to be the type.
		if (parseModifiers)
		{
			int spacePos;
			while ((spacePos = CodeText.IndexOfOutsideLiterals(line, ' ', 0)) > -1)
			{

				if (AppCore.CancelRequested)
					return false;

				string word = line.Substring(0, spacePos);
				if (word == VBKeywords.Public || word == VBKeywords.Private || word == VBKeywords.Friend || word == VBKeywords.Protected || word == VBKeywords.ReadOnly || word == VBKeywords.Const || word == VBKeywords.Shared || word == VBKeywords.Shadows || word == VBKeywords.Dim)
				{
					if (modifiers.Length == 0)
						modifiers = word;
					else
						modifiers = modifiers + " " + word;
					line = line.Substring(word.Length + 1);
				}
				else if (IsUnsupportedModifier(word))
				{
					// volatile, checked and unchecked are dropped from the line and reported as a
					// conversion note instead of stopping the parse.
					ConversionNotes.Add(WarningKind.NoEquivalentToWord, word);
					line = line.Substring(word.Length + 1);
				}
				else
					break;
			}
		}
		else
		{
			int spacePos;
			while ((spacePos = CodeText.IndexOfOutsideLiterals(line, ' ', 0)) > -1)
			{

				if (AppCore.CancelRequested)
					return false;

				string word = line.Substring(0, spacePos);
				if (word == VBKeywords.Const)
				{
					if (modifiers.Length == 0)
						modifiers = word;
					else
						modifiers = modifiers + " " + word;
					line = line.Substring(word.Length + 1);
				}
				else if (IsUnsupportedModifier(word))
				{
					ConversionNotes.Add(WarningKind.NoEquivalentToWord, word);
					line = line.Substring(word.Length + 1);
				}
				else
					break;
			}
		}

		string typeWord = IdentifierHelper.ParseQualifiedNameAt(line, 0);
		if (typeWord.Length == 0)
			return false;

		string rest = line.Substring(typeWord.Length);
		// Whitespace is removed only for this test, so "List (Of T)" is also recognised. The "(Of
		// " search below still needs a space after Of; if it fails, typeArguments stays empty and
		// the text remains in rest.
		if (StringUtils.StartsWithOrdinal(StringUtils.RemoveWhitespace(rest), "(Of"))
		{
			int ofPos = CodeText.IndexOfOutsideLiterals(rest, "(Of ", 0, true);
			if (ofPos > -1)
			{
				int closePos = Brackets.FindClosingBracket(rest, ofPos);
				typeArguments = "(" + Brackets.GetRawContents(rest, ofPos, closePos) + ")";
				hasTypeArguments = true;
				// A member access right after the closing bracket, as in "(Of T).Inner", is kept
				// as part of typeArguments.
				if (rest.Length > closePos + 1 && rest[closePos + 1] == '.')
				{
					string memberAccess = CodeParser.GetOperandAfter(rest, closePos + 1, OperandOptions.UnaryOps);
					typeArguments = typeArguments + "." + memberAccess;
					// This removal lies after closePos, so it must happen before the (Of ...) span
					// is removed while ofPos and closePos still point at the right characters.
					rest = rest.Remove(closePos + 1, memberAccess.Length + 1);
				}
				rest = rest.Remove(ofPos, 1 + closePos - ofPos);
			}
			else
				typeArguments = "";
		}
		// Array brackets directly after the type, such as "[]" or "[,]", become arrayRank and are
		// cut from rest before the declarators are read.
		if (CodeText.StartsWithAtIndex(rest, 0, '[', true))
		{
			int openBracketPos = rest.IndexOf('[');
			int closePos = Brackets.FindArrayBracketsEnd(rest, openBracketPos);
			if (closePos > -1)
			{
				arrayRank = rest.Substring(openBracketPos, 1 + closePos - openBracketPos);
				rest = rest.Substring(closePos + 1);
			}
		}
		else if (!rest.StartsWith(' '))
			return false;

		typeName = PostConversionAction.ToVBTypeName(typeWord);

		System.Collections.Generic.List<string> declarators;
		// An implicitly typed declaration is kept as a single declarator, so commas inside its
		// initializer are never split.
		if (typeName == CSharpKeywords.Var)
			declarators = new System.Collections.Generic.List<string>(1) { rest };
		else
			declarators = CodeText.SplitAtTopLevel(rest, ',', false);
		for (int i = 0; i < declarators.Count; i++)
		{
			string declarator = declarators[i].Trim();
			string name = IdentifierHelper.ParseIdentifierAt(declarator, 0);
			if (name.Length == 0)
				return false;

			names.Add(name);

			// Only text after "=" counts as an initializer; trailing semicolons are trimmed from
			// it.
			string afterName = declarator.Trim().Substring(name.Length);
			if (CodeText.StartsWithAtIndex(afterName, 0, '=', true))
			{
				int equalsPos = afterName.IndexOf('=');

				initializers.Add(afterName.Substring(equalsPos + 1).TrimStart().TrimEnd(';'));
				hasInitializer = true;
			}
			else
				initializers.Add("");
		}

		return true;
	}

	public static void ConvertMemberDeclaration(ref string line, bool isClassLevel)
	{
		// Holds the short name of the type being converted, which is stored with each field in the
		// symbol table.
		string currentMember = ConversionScope.Instance.GetCurrentTypeShortName();

		DeclarationHelper.RemoveUnsupportedModifiers(ref line);
		AccessModifierHelper.ConvertModifiers(ref line, false, true);

		// New before any "=" (or with no "=") is the hiding modifier and becomes Shadows. A New
		// after "=" is object creation in the initializer and is left alone.
		int keywordPos = CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.New, 0, true);
		if (keywordPos > -1)
		{
			int equalsPos = line.IndexOf('=');
			if (equalsPos == -1 || keywordPos < equalsPos)
				line = StringUtils.ReplaceRange(line, keywordPos, VBKeywords.New.Length, VBKeywords.Shadows);
		}

		// readonly and static are swapped for ReadOnly and Shared only when the line does not end
		// with that word.
		if (CodeText.IndexOfWordOutsideLiterals(line, CSharpKeywords.Readonly, 0, true) > -1 && !CodeText.EndsWithAtIndex(line, line.Length - 1, CSharpKeywords.Readonly, false, true))
			line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Readonly, VBKeywords.ReadOnly, false, true);

		if (CodeText.IndexOfWordOutsideLiterals(line, CSharpKeywords.Static, 0, true) > -1 && !CodeText.EndsWithAtIndex(line, line.Length - 1, CSharpKeywords.Static, false, true))
			line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Static, VBKeywords.Shared, false, true);

		// isConstant is set from the presence of Shared, not Const, and later decides whether a
		// field symbol is added to the tracker.
		bool isConstant = CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.Shared, 0, true) > -1;

		string modifiers;
		string typeName;
		string arrayRank;
		System.Collections.Generic.List<string> names;
		bool hasInitializer;
		System.Collections.Generic.List<string> initializers;
		bool hasTypeArguments;
		string typeArguments;
		if (ParseDeclaration(line, true, out modifiers, out typeName, out arrayRank, out names, out hasInitializer, out initializers, out hasTypeArguments, out typeArguments))
		{
			// The new line keeps the original indentation and the collected modifiers, and the
			// declarators are appended one by one.
			line = CodeText.GetLeadingWhitespace(line) + modifiers;

			for (int i = 0; i < names.Count; i++)
			{
				ClassScope tracker = SymbolTable.Instance.CurrentType;
				// A name that the current type tracks as an event source gets WithEvents. It is
				// then removed from the tracker, so each name is marked once.
				if (tracker != null && isClassLevel == false && tracker.HasEventSourceVariable(names[i]))
				{
					line = line + " " + VBKeywords.WithEvents;
					tracker.RemoveEventSourceVariable(names[i]);
				}
				// When any declarator has an initializer or type arguments, every name gets its
				// own As clause. The UseArraySpecifierAfterType option puts the rank after the
				// type ("x As T()") or after the name ("x() As T").
				if (hasInitializer || hasTypeArguments)
				{
					if (Options.CSharpConversionOptions.UseArraySpecifierAfterType)
						line = line + " " + names[i] + " " + VBKeywords.As + " " + typeName + typeArguments + arrayRank;
					else
						line = line + " " + names[i] + arrayRank + " " + VBKeywords.As + " " + typeName + typeArguments;

					if (initializers[i].Length > 0)
					{
						string initializer = initializers[i];
						// The initializer text is replaced only when ConvertInitializer reports
						// success; otherwise the parsed text is appended unchanged.
						if (DeclarationHelper.ConvertInitializer(ref initializer, typeName, typeArguments, arrayRank))
						{
							initializers[i] = initializer;
						}
						line = line + " = " + initializers[i];
					}
				}
				else
				{
					// Without initializers the names are listed bare, and a single As clause is
					// appended after the loop.
					line = line + " " + names[i];
					if (Options.CSharpConversionOptions.UseArraySpecifierAfterType == false)
						line = line + arrayRank;
				}
				if ((i < names.Count - 1))
					line = line + ",";

				if (isClassLevel)
				{
					// isShared here means the accumulated line contains "Private ".
					// needsInstanceCheck is true only for a non-Private line that has Protected
					// but not Friend.
					bool isShared = CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.Private + " ", 0, true) > -1;
					bool needsInstanceCheck;
					if (isShared == true)
						needsInstanceCheck = false;
					else
						needsInstanceCheck = CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.Protected, 0, true) > -1 && CodeText.IndexOfWordOutsideLiterals(line, VBKeywords.Friend, 0, true) == -1;
					SymbolTable.Instance.AddField(names[i], isShared, currentMember, typeName, (CodeText.IndexOfWordOutsideLiterals(modifiers, VBKeywords.Const, 0, true) > -1), isConstant, typeArguments, arrayRank, true, needsInstanceCheck);
					if (isConstant && tracker != null)
						tracker.AddFieldSymbol(names[i], (arrayRank.Length > 0), MemberOrigin.UserCode, isShared);
				}
				else
				{
					string existingType;
					RenameReason declarationKind;
					// Local-scope names the symbol table has renamed get a rename note unless the
					// rename reason is Required.
					if (SymbolTable.Instance.TryGetRenamedVariable(names[i], out existingType, out declarationKind) && declarationKind != RenameReason.Required)
						SymbolTable.Instance.AddRenameNote(names[i], false, false, declarationKind);
				}
			}
			if (hasInitializer == false && hasTypeArguments == false)
			{
				line = line + " " + VBKeywords.As + " " + typeName;
				if (Options.CSharpConversionOptions.UseArraySpecifierAfterType)
					line = line + arrayRank;
			}
		}
	}

	/// <summary>
	/// Locals always start with Dim or Const. The whole line is left unchanged when
	/// ParseDeclaration fails, and each name is recorded with the method's current block depth.
	/// </summary>
	public static void ConvertLocalDeclaration(ref string line, CSharpToVbConverter method, System.Collections.Generic.List<string> lines, ref int lineIndex)
	{
		string modifiers;
		string typeName;
		string arrayRank;
		System.Collections.Generic.List<string> names;
		bool hasInitializer;
		System.Collections.Generic.List<string> initializers;
		bool hasTypeArguments;
		string typeArguments;
		// With parseModifiers false, modifiers can only collect Const, so a Const local starts
		// with Const instead of Dim.
		if (ParseDeclaration(line, false, out modifiers, out typeName, out arrayRank, out names, out hasInitializer, out initializers, out hasTypeArguments, out typeArguments))
		{
			if (modifiers.Length > 0)
			{
				if (CodeText.StartsWithAtIndex(modifiers, 0, VBKeywords.Const, false, true))
					line = CodeText.GetLeadingWhitespace(line) + modifiers;
				else
					line = CodeText.GetLeadingWhitespace(line) + VBKeywords.Dim + " " + modifiers;
			}
			else
				line = CodeText.GetLeadingWhitespace(line) + VBKeywords.Dim;

			for (int i = 0; i < names.Count; i++)
			{
				int foundIndex;
				// The first uninitialized name that is found as "out name" later in the block sets
				// every still-uninitialized declarator to Nothing. The loop then stops, because
				// one match already covers all of them.
				if (initializers[i].Length == 0)
				{
					if (BlockLines.FindInBlock(lines, CSharpKeywords.Out + " " + names[i], lineIndex, false, false, out foundIndex, "", false))
					{
						hasInitializer = true;
						for (int j = 0; j < names.Count; j++)
						{
							if (initializers[j].Length == 0)
								initializers[j] = "Nothing";
						}
						break;
					}
				}
			}

			for (int i = 0; i < names.Count; i++)
			{
				string inferredType = "";
				string inferredTypeArguments = "";
				string inferredArrayRank = "";
				if (hasInitializer || hasTypeArguments)
				{
					if (hasInitializer)
					{
						// A lambda written as Function( is turned into Sub when the declared
						// delegate type, with its type-argument count, is one that
						// PostConversionAction.IsSubDelegate accepts.
						if (StringUtils.StartsWithOrdinal(initializers[i], "Function(") && PostConversionAction.IsSubDelegate(typeName, GenericsHelper.CountTypeArguments(typeArguments)))
							initializers[i] = CodeText.ReplaceWordOutsideLiterals(initializers[i], VBKeywords.Function, VBKeywords.Sub, false, true);

						if (typeName == CSharpKeywords.Var)
						{
							// For an anonymous object such as "new{Id = 1}", each "member = value"
							// whose value type can be inferred is recorded as variable
							// "name.member", so later member access can be typed.
							if (StringUtils.StartsWithOrdinal(initializers[i], "new{"))
							{
								int bracePos = initializers[i].IndexOf('{');
								int closeBracePos = Brackets.FindClosingBracket(initializers[i], bracePos);
								if (closeBracePos > -1)
								{
									System.Collections.Generic.List<string> members = CodeText.SplitAtTopLevel(Brackets.GetContents(initializers[i], bracePos, closeBracePos), ',', false);
									foreach (string member in members)
									{
										int equalsPos = member.IndexOf('=');
										if (equalsPos > -1)
										{
											string memberName = member.Substring(0, equalsPos).Trim();
											string memberValue = member.Substring(equalsPos + 1).Trim();
											if (memberName.Length > 0 && memberValue.Length > 0)
											{
												string memberType;
												string memberTypeArguments;
												string memberArrayRank;
												if (TypeAnalysis.TryGetExpressionType(memberValue, out memberType, out memberTypeArguments, out memberArrayRank, false, false))
													SymbolTable.Instance.AddVariable(names[i] + "." + memberName, false, memberType, method.OpenBlocks.Count, false, memberTypeArguments, memberArrayRank, false, method.MethodName, (method.MethodReturnType.Length > 0));
											}
										}
									}
								}
							}
							else
								TypeAnalysis.TryGetExpressionType(initializers[i], out inferredType, out inferredTypeArguments, out inferredArrayRank, false, false);
						}
					}

					if (initializers[i].Length > 0 && typeName == CSharpKeywords.Var)
					{
						line = line + " " + names[i];
						// An inferred As clause is written only when the variable's own
						// unqualified name appears in its initializer and a type was inferred.
						// Otherwise the declaration relies on inference and the integer-division
						// flag is raised.
						int namePos = CodeText.IndexOfWordOutsideLiterals(initializers[i], names[i], 0, false);
						if (namePos > -1 && inferredType.Length > 0 && IdentifierHelper.HasQualifier(initializers[i], namePos) == false)
						{
							if (Options.CSharpConversionOptions.UseArraySpecifierAfterType)
								line = line + " " + VBKeywords.As + " " + inferredType + inferredTypeArguments + inferredArrayRank;
							else
								line = line + inferredArrayRank + " " + VBKeywords.As + " " + inferredType + inferredTypeArguments;
						}
						else
							OptionProcessor.ProcessIntegerSlashIntegerIssue = true;
						line = line + " = " + initializers[i];
					}
					else
					{
						// Explicitly typed declarators follow the same As clause and initializer
						// rules as fields.
						if (Options.CSharpConversionOptions.UseArraySpecifierAfterType)
							line = line + " " + names[i] + " " + VBKeywords.As + " " + typeName + typeArguments + arrayRank;
						else
							line = line + " " + names[i] + arrayRank + " " + VBKeywords.As + " " + typeName + typeArguments;
						if (initializers[i].Length > 0)
						{
							string initializer = initializers[i];
							if (DeclarationHelper.ConvertInitializer(ref initializer, typeName, typeArguments, arrayRank))
							{
								initializers[i] = initializer;
							}
							line = line + " = " + initializers[i];
						}
					}
				}
				else
				{
					line = line + " " + names[i];
					if (Options.CSharpConversionOptions.UseArraySpecifierAfterType == false)
						line = line + arrayRank;
				}
				if ((i < names.Count - 1))
					line = line + ",";

				// The recorded type prefers the inferred type, then the constraint type when
				// typeName is a method type parameter, then the declared type name.
				string recordedType;
				if (inferredType.Length > 0)
					recordedType = inferredType;
				else if (method.TypeParameterConstraints != null && method.TypeParameterConstraints.ContainsKey(typeName))
					recordedType = method.TypeParameterConstraints[typeName];
				else
					recordedType = typeName;

				string recordedTypeArguments;
				if (inferredTypeArguments.Length > 0)
					recordedTypeArguments = inferredTypeArguments;
				else
					recordedTypeArguments = typeArguments;

				string recordedArrayRank;
				if (inferredArrayRank.Length > 0)
					recordedArrayRank = inferredArrayRank;
				else
					recordedArrayRank = arrayRank;

				bool hasModifier = CodeText.IndexOfWordOutsideLiterals(modifiers, VBKeywords.Const, 0, true) > -1;
				SymbolTable.Instance.AddVariable(names[i], false, recordedType, method.OpenBlocks.Count, hasModifier, recordedTypeArguments, recordedArrayRank, true, method.MethodName, (method.MethodReturnType.Length > 0));
			}

			if (hasInitializer == false && hasTypeArguments == false)
			{
				line = line + " " + VBKeywords.As + " " + typeName;
				if (Options.CSharpConversionOptions.UseArraySpecifierAfterType)
					line = line + arrayRank;
			}

			// assignPos is the first "=" in the rebuilt line. A brace directly after it on an
			// array declaration marks an array initializer whose items are converted in place.
			int assignPos = line.IndexOf('=');
			if (arrayRank.Length > 0 && assignPos > -1 && CodeText.NextNonWhitespaceChar(line, assignPos + 1) == '{')
			{
				int bracePos = line.IndexOf('{', assignPos + 1);
				int closeBracePos = Brackets.FindClosingBracket(line, bracePos);
				DeclarationHelper.ConvertCollectionInitializerItems(ref line, typeName, CollectionInitializerKind.ArrayType, bracePos, ref closeBracePos);
			}
		}
	}

	/// <summary>
	/// Only lines starting with "(" are converted, as in "(int a, string b) pair = ...". At class
	/// level the access, static and readonly modifiers are moved into a prefix in that order, with
	/// Private as the default access.
	/// </summary>
	public static void ConvertTupleDeclaration(ref string line, bool isClassLevel)
	{
		string modifierPrefix = "";
		if (isClassLevel)
		{
			string accessModifier = DeclarationParser.GetAccessModifier(line);
			if (accessModifier.Length > 0)
			{
				int accessPos = CodeText.IndexOfWordOutsideLiterals(line, accessModifier, 0, true);
				line = line.Remove(accessPos, (accessModifier + " ").Length);
				modifierPrefix = modifierPrefix + AccessModifierHelper.ConvertAccessModifier(accessModifier) + " ";
			}
			else
				modifierPrefix += "Private ";

			int staticPos = CodeText.IndexOfWordOutsideLiterals(line, "static ", 0, true);
			if (staticPos > -1)
			{
				line = line.Remove(staticPos, "static ".Length);
				modifierPrefix += "Shared ";
			}

			int readonlyPos = CodeText.IndexOfWordOutsideLiterals(line, "readonly ", 0, true);
			if (readonlyPos > -1)
			{
				line = line.Remove(readonlyPos, "readonly ".Length);
				modifierPrefix += "ReadOnly ";
			}
		}

		if (CodeText.StartsWithAtIndex(line, 0, '(', true))
		{
			int openParenPos = line.IndexOf('(');
			int closeParenPos = Brackets.FindClosingBracket(line, openParenPos);
			// The closing parenthesis must be found and followed by more text, which holds the
			// name.
			if (closeParenPos > -1 && closeParenPos + 1 < line.Length)
			{
				int nameStart;
				string arrayRank;
				// An array rank after the tuple type is kept and placed after the VB tuple type;
				// unbalanced brackets abandon the conversion.
				if (CodeText.NextNonWhitespaceChar(line, closeParenPos + 1) == '[')
				{
					int openBracketPos = line.IndexOf('[', closeParenPos + 1);
					int closeBracketPos = Brackets.FindArrayBracketsEnd(line, openBracketPos);
					if (closeBracketPos == -1)
						return;
					arrayRank = line.Substring(openBracketPos, 1 + closeBracketPos - openBracketPos);
					nameStart = closeBracketPos + 1;
				}
				else
				{
					arrayRank = "";
					nameStart = closeParenPos + 1;
				}

				string name = IdentifierHelper.ParseQualifiedNameAt(line, nameStart);
				if (name.Length > 0)
				{
					// nameEnd is searched from nameStart, so a name that also appears inside the
					// tuple element list is not matched there.
					int nameEnd = StringUtils.IndexOfOrdinal(line, name, nameStart) + name.Length;
					char nextChar = CodeText.NextNonWhitespaceChar(line, nameEnd);
					// Only a name that ends the line or is followed by "=" is treated as a
					// declaration.
					if (nameEnd == line.Length || nextChar == '=')
					{
						// The tuple's element list is converted through the parameter-list
						// converter, and its converted text becomes the inside of the VB tuple
						// type.
						string tupleTypes = MethodHeaderConverter.ConvertParameterList(Brackets.GetContents(line, openParenPos, closeParenPos), true, null, out System.Collections.Generic.List<string> tupleNames, out int tupleCount, "", false, false, false, -1, true);

						string initializer;
						// The initializer is copied from nameEnd onward, "=" included, without
						// further conversion here.
						if (nextChar == '=')
							initializer = line.Substring(nameEnd);
						else
							initializer = "";

						if (isClassLevel)
							line = CodeText.GetLeadingWhitespace(line) + modifierPrefix + name + " As (" + tupleTypes + ")" + arrayRank + initializer;
						else
							line = CodeText.GetLeadingWhitespace(line) + "Dim " + name + " As (" + tupleTypes + ")" + arrayRank + initializer;
					}
				}
			}
		}
	}

	/// <summary>
	/// Matches the three words exactly and case-sensitively; ParseDeclaration drops these words
	/// with a note.
	/// </summary>
	private static bool IsUnsupportedModifier(string word)
	{
		if (word == "volatile" || word == "checked" || word == "unchecked")
			return true;
		return false;
	}
}
