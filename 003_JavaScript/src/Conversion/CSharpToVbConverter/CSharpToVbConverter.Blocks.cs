/*
 * Rewrites single C# source lines into Visual Basic text, one construct at a time: block keywords
 * and accessors, typeof, named arguments, the unsigned right shift, await, implicitly typed arrays
 * and inline out variable declarations. Each converter takes the line by ref and edits it in
 * place, mostly by scanning for a token outside string literals and restarting the scan just past
 * each hit. The OpenBlocks stack is the shared state. The caller pushes block headers onto it, and
 * CloseCurrentBlock pops them. The helpers FindInnermostLoop and FindInnermostLoopOrSwitch read
 * the stack without changing it, so that continue and break can be mapped to the right VB exit
 * statement.
 */
using System;
using System.Collections.Generic;
using System.Collections;

internal sealed partial class CSharpToVbConverter
{

		#region VBLogicPartsConverter


		public CSharpToVbConverter()
		{
		}

		#region Stacks

		/// <summary>
		/// Keeps track of each open block the converter is currently inside of.
		/// </summary>
		public System.Collections.Generic.Stack<InstantVBLogic.BlockHeader> OpenBlocks { get; private set; } = new System.Collections.Generic.Stack<InstantVBLogic.BlockHeader>();

		#endregion // Stacks

		#region KeyWord Replacement Dictionaries

		public System.Collections.Generic.Dictionary<string, string> InterfaceAliases { get; private set; } = new System.Collections.Generic.Dictionary<string, string>();

		public System.Collections.Generic.Dictionary<string, string> UsingAliases { get; private set; } = new System.Collections.Generic.Dictionary<string, string>();


		#endregion // KeyWord Replacement Dictionaries

		#region Cached Variables?

		public string MethodName { get; private set; } = "";

		public string MethodReturnType { get; private set; } = "";

		public System.Collections.Generic.Dictionary<string, string> TypeParameterConstraints { get; private set; } = new System.Collections.Generic.Dictionary<string, string>();

		#endregion // Cached Variables?

		private string declaredNamespace = "";
		private System.Collections.Generic.HashSet<string> importedNamespaces = new System.Collections.Generic.HashSet<string>();
		private string currentInterfaceName = "";
		private System.Collections.Generic.List<string> pendingLines = new System.Collections.Generic.List<string>();
		private string currentEnumName = "";
		private string customEventDelegateType = "";
		private string customEventWrappedEvent = "";
		private string customEventBackingField = "";
		/// <summary>
		/// Static, so its contents are shared by every converter instance rather than reset per
		/// object.
		/// </summary>
		private static readonly System.Collections.Generic.HashSet<string> typesWithInterfaceImplementations = new System.Collections.Generic.HashSet<string>();

		/// <summary>
		/// Holds both the unqualified and the fully qualified spelling, so either form of the call
		/// can be matched.
		/// </summary>
		private readonly System.Collections.Generic.IReadOnlyList<string> convertToStringNames = ["Convert.ToString", "System.Convert.ToString"];

		/// <summary>
		/// Maps .NET string trimming method names to their Microsoft.VisualBasic.Strings
		/// counterparts: TrimStart to LTrim and TrimEnd to RTrim.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<string, string> trimMethodReplacements = new System.Collections.Generic.Dictionary<string, string>()
			{
				{"Trim", "Microsoft.VisualBasic.Strings.Trim"},
				{"TrimStart", "Microsoft.VisualBasic.Strings.LTrim"}, 
				{"TrimEnd", "Microsoft.VisualBasic.Strings.RTrim"}
			};

		/// <summary>
		/// Maps the .NET case methods to the VB UCase and LCase functions.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<string, string> caseMethodReplacements = new System.Collections.Generic.Dictionary<string, string>()
			{
				{"ToUpper", "Microsoft.VisualBasic.Strings.UCase"}, 
				{"ToLower", "Microsoft.VisualBasic.Strings.LCase"}
			};


		/// <summary>
		/// Sets exactly one of the out flags, or none of them, to describe the line it matched.
		/// handled starts true and is cleared when nothing applies. Matching is done on the line
		/// with trailing semicolons and spaces removed, but any keyword replacement is applied to
		/// the original line so its indentation survives.
		/// </summary>
		private void ConvertBlockKeyword(ref string line, out bool handled, out bool isDo, out bool isTry, out bool isFinally, out bool isCase, out bool isDefault, out bool isElse, out bool isCatch, out bool isChecked, out bool isUnchecked, out bool isUnsafe, out bool isOpenBrace, out bool isCloseBrace, out bool isSwitchExit, out bool isContinue, out bool isAddAccessor, out bool isRemoveAccessor)
		{
				// For example, "   break; " trims to "break", which then compares equal to the
				// keyword.
				string trimmed = line.TrimEnd(new char[] {';', ' '}).Trim();

				handled = true;
				isDo = false;
				isTry = false;
				isFinally = false;
				isCase = false;
				isDefault = false;
				isElse = false;
				isCatch = false;
				isChecked = false;
				isUnchecked = false;
				isUnsafe = false;
				isOpenBrace = false;
				isCloseBrace = false;
				isSwitchExit = false;
				isContinue = false;
				isAddAccessor = false;
				isRemoveAccessor = false;

				if (trimmed == "{")
				{
					isOpenBrace = true;
				}
				else if (trimmed == "}")
				{
					isCloseBrace = true;
				}
				else
				{
					// Inside an enum body every non-brace line is reported as unhandled. This
					// means an enum member whose name equals a keyword such as add or remove is
					// never taken for one.
					if (inEnum)
					{
						handled = false;
						return;
					}

					if (trimmed == CSharpKeywords.Else)
					{
						line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Else, VBKeywords.Else);
						isElse = true;
					}
					else if (trimmed == VBKeywords.Return)
					{
					}
					else if (trimmed == CSharpKeywords.Get) // Case
					{
						line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Get, VBKeywords.Get);
						isCase = true;
					}
					else if ((CodeText.IndexOfWordOutsideLiterals(trimmed, CSharpKeywords.Get) > -1) && (CodeText.IndexOfWordOutsideLiterals(trimmed, CSharpKeywords.Abstract) == -1)) // Else If - look for other spacing between the words
					{
						string stripped = line;
						// Modifiers are converted on a copy, so the line is only replaced when the
						// result qualifies.
						AccessModifierHelper.ConvertModifiers(ref stripped, false, false);
						trimmed = stripped.TrimEnd(new char[]{';',' '}).Trim();
						bool qualifiedCase = false;
						// Only an accessor preceded by exactly one of these VB modifier sequences
						// qualifies, for example a private accessor written as "private get;". Any
						// other extra text leaves handled false and the line untouched.
						if (trimmed == VBKeywords.Private + " " + CSharpKeywords.Get)
						{
							qualifiedCase = true;
						}
						else if (trimmed == VBKeywords.Friend + " " + CSharpKeywords.Get)
						{
							qualifiedCase = true;
						}
						else if (trimmed == VBKeywords.Protected + " " + CSharpKeywords.Get)
						{
							qualifiedCase = true;
						}
						else if (trimmed == VBKeywords.Protected + " " + VBKeywords.Friend + " " + CSharpKeywords.Get)
						{
							qualifiedCase = true;
						}

						if (qualifiedCase)
						{
							line = stripped;
							line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Get, VBKeywords.Get);
							isCase = true;
						}
						else
						{
							handled = false;
						}
					}
					else if (trimmed == CSharpKeywords.Set) // Default
					{
						line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Set, VBKeywords.Set);
						isDefault = true;
					}
					else if ((CodeText.IndexOfWordOutsideLiterals(trimmed, CSharpKeywords.Set) > -1) && (CodeText.IndexOfWordOutsideLiterals(trimmed, CSharpKeywords.Abstract) == -1)) // Else If - look for other spacing between the words
					{
						string stripped = line;
						AccessModifierHelper.ConvertModifiers(ref stripped, false, false);
						trimmed = stripped.TrimEnd(new char[]{';',' '}).Trim();
						bool qualifiedCase = false;
						if (trimmed == VBKeywords.Private + " " + CSharpKeywords.Set)
						{
							qualifiedCase = true;
						}
						else if (trimmed == VBKeywords.Friend + " " + CSharpKeywords.Set)
						{
							qualifiedCase = true;
						}
						else if (trimmed == VBKeywords.Protected + " " + CSharpKeywords.Set)
						{
							qualifiedCase = true;
						}
						else if (trimmed == VBKeywords.Protected + " " + VBKeywords.Friend + " " + CSharpKeywords.Set)
						{
							qualifiedCase = true;
						}

						if (qualifiedCase)
						{
							line = stripped;
							line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Set, VBKeywords.Set);
							isDefault = true;
						}
						else
						{
							handled = false;
						}
					}
					else if (trimmed == CSharpKeywords.Continue) // Continue
					{
						isContinue = true;
						string replacement = "";
						// A continue outside any loop, or one whose innermost loop is not one of
						// the four listed kinds, leaves replacement empty. In that case the line
						// keeps its C# text, while isContinue is still true.
						InstantVBLogic.BlockHeader loop = FindInnermostLoop();
						if (loop != null)
						{
							switch (loop.BlockType)
							{
								case BlockType.ForBlock:
								case BlockType.ForEachBlock:
									replacement = VBKeywords.ContinueFor;
									break;
								case BlockType.WhileBlock:
								case BlockType.DoWhileBlock:
									replacement = VBKeywords.ContinueDo;
									break;
							}
						}

						if (replacement.Length > 0)
						{
							line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Continue, replacement);
						}
					}
					else if (trimmed == CSharpKeywords.Try) // Do
					{
						line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Try, VBKeywords.Try);
						isDo = true;
					}
					else if (trimmed == CSharpKeywords.Catch) // Try
					{
						line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Catch, VBKeywords.Catch);
						isTry = true;
					}
					else if (trimmed == CSharpKeywords.Finally) // Finally
					{
						line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Finally, VBKeywords.Finally);
						isFinally = true;
					}
					else if (trimmed == CSharpKeywords.Do)
					{
						line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Do, VBKeywords.Do);
						isCatch = true;
					}
					else if (trimmed == CSharpKeywords.Throw) // Throw
					{
						line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Throw, VBKeywords.Throw);
					}
					else if (trimmed == CSharpKeywords.Break) // Exit
					{
						string replacement = "";
						// The innermost enclosing loop or switch decides the exit. For example, a
						// break inside an if inside a for becomes VBKeywords.ExitFor. If a switch
						// is nearer than any loop, isSwitchExit is set and the text is left
						// unchanged.
						InstantVBLogic.BlockHeader block = FindInnermostLoopOrSwitch();
						if (block != null)
						{
							switch (block.BlockType)
							{
								case BlockType.ForBlock:
								case BlockType.ForEachBlock:
									replacement = VBKeywords.ExitFor;
									break;
								case BlockType.WhileBlock:
								case BlockType.DoWhileBlock:
									replacement = VBKeywords.ExitDo;
									break;
								case BlockType.SwitchBlock:
									isSwitchExit = true;
									break;
							}
						}

						if (replacement.Length > 0)
						{
							line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Break, replacement);
						}
					}
					else if (trimmed == "checked") // checked block
					{
						isChecked = true;
					}
					else if (trimmed == "unchecked") // unchecked block
					{
						isUnchecked = true;
					}
					else if (trimmed == "unsafe") // unsafe block
					{
						isUnsafe = true;
					}
					else if (trimmed == "add") // event add accessor
					{
						isAddAccessor = true;
					}
					else if (trimmed == "remove") // event remove accessor
					{
						isRemoveAccessor = true;
					}

					else
					{
						handled = false;
					}
				}
		}

		private void ConvertTypeOf(ref string line)
		{
			int i = -1;
			// The search restarts one character past the previous hit. Since the match text
			// typeof( has just been replaced by GetType(, the same position cannot match again.
			while ((i = CodeText.IndexOfWordOutsideLiterals(line, "typeof(", i + 1, true)) > -1) // typeof becomes GetType
			{
				line = StringUtils.ReplaceRange(line, i, "typeof".Length, "GetType");

				int paren1 = line.IndexOf('(', i);
				int paren2 = Brackets.FindClosingBracket(line, paren1);
				// For example, typeof(int) first becomes GetType(int), and the type between the
				// parentheses is then passed to ConvertTypeNames.
				string type = Brackets.GetContents(line, paren1, paren2);

				string copy = type;
				Adjustments.ConvertTypeNames(ref type); // replacement types
				// The parenthesised text is only rewritten when ConvertTypeNames actually changed
				// the type name.
				if (type != copy)
				{
					line = StringUtils.ReplaceRange(line, paren1 + 1, paren2 - paren1 - 1, type);
				}
			}
		}

		/// <summary>
		/// Turns name: value arguments into the VB name:= value form. For example, Foo(count: 3)
		/// becomes Foo(count:= 3).
		/// </summary>
		private void ConvertNamedArguments(ref string line)
		{
			// A quick exit for the common case of a line with no colon at all.
			if (line.IndexOf(':') == -1)
			{
				return;
			}
			int i = -1;
			while ((i = CodeText.IndexOfOutsideLiterals(line, ':', i + 1)) > -1)
			{
				if (AppCore.CancelRequested)
				{ // KILL
					return;
				}

				if (i == line.Length - 1)
				{ // colon is last char -- bad (converted file wouldn't compile)
					return;
				}

				// A colon that is not inside round brackets, such as a label, ends the scan for
				// the whole line rather than only skipping that colon.
				int brace = Brackets.FindEnclosingBracket(line, i, BracketKind.Round);
				if (brace == -1)
				{
					return;
				}

				// A question mark between the enclosing parenthesis and the colon marks a ternary
				// expression, for example Foo(a ? b : c), so that colon is left alone.
				int question = CodeText.IndexOfOutsideLiterals(line, '?', brace);
				if ((question > -1) && (question < i))
				{ // this is a conditional ternary operator, skip it
					continue;
				}

				// convert to an assignment
				line = line.Insert(i + 1, "=");
			}
		}

		/// <summary>
		/// Rewrites x &gt;&gt;&gt; n as a shift on an unsigned copy of the operand, cast back to
		/// the signed type. For an Integer x, "x &gt;&gt;&gt; 3" becomes "CInt(CUInt(x) &gt;&gt;
		/// 3)".
		/// </summary>
		private void ConvertUnsignedRightShift(ref string line)
		{
			int i = -1;
			while ((i = CodeText.IndexOfOutsideLiterals(line, ">>>", i + 1, true)) > -1)
			{
				if (AppCore.CancelRequested)
				{ // KILL
					return;
				}
				// If these characters close a generic type argument list, they are not a shift
				// operator and are skipped.
				if (Brackets.FindGenericOpeningBracket(line, i + 2) > -1)
				{
					continue;
				}

				string leftHandSide = CodeParser.GetOperandBefore(line, i).Trim();
				string type = TypeAnalysis.GetExpressionType(leftHandSide, false);

				int leftHandStart = StringUtils.LastIndexOfOrdinal(line, leftHandSide, i);

				string castType;
				string castOperand;
				// Short and Long select the 16- and 64-bit casts. Every other inferred type,
				// including an unknown one, falls back to the 32-bit CInt and CUInt pair.
				switch (type)
				{
					case "Short":
						castType = "CShort";
						castOperand = "CUShort(" + leftHandSide + ")";
						break;
					case "Long":
						castType = "CLng";
						castOperand = "CULng(" + leftHandSide + ")";
						break;
					default:
						castType = "CInt";
						castOperand = "CUInt(" + leftHandSide + ")";
						break;
				}

				string rightHandSide = CodeParser.GetOperandAfter(line, i + 2);
				// The edits run from right to left: first the closing parenthesis after the right
				// operand, then the removal of one '>', then the rewrite of the left operand. This
				// order keeps the earlier indices i and leftHandStart valid. If there is no right
				// operand, the line is left unchanged.
				if (rightHandSide.Length > 0)
				{
					int insertAt = StringUtils.IndexOfOrdinal(line, rightHandSide, i + 2) + rightHandSide.Length;
					line = line.Insert(insertAt, ")");
					line = line.Remove(i, 1); // take off third '>'
					line = StringUtils.ReplaceRange(line, leftHandStart, leftHandSide.Length, castType + "(" + castOperand);
				}
			}
		}

		/// <summary>
		/// Only runs for StatementType.None. Within such a line, await is capitalised only where
		/// IsAwaitOperator confirms it is the operator, not an identifier.
		/// </summary>
		private void ConvertAwait(ref string line, StatementType mode)
		{
			if (mode != StatementType.None)
			{
				return;
			}
			int i = -1;
			while ((i = CodeText.IndexOfWordOutsideLiterals(line, "await", i + 1, true)) > -1)
			{ // Await
				if (DeclarationParser.IsAwaitOperator(line, i))
				{
					line = StringUtils.ReplaceRange(line, i, "await".Length, "Await");
				}
			}
		}

		private void ConvertImplicitlyTypedArrays(ref string line)
		{ // ParamArray

			// Normalises "new [" to "new[" so the single search below catches both spellings.
			line = CodeText.ReplaceWordOutsideLiterals(line, KeywordHelper.NewKeyword + " [" , KeywordHelper.NewKeyword + "[", true);

			int i = -1;
			while ((i = CodeText.IndexOfWordOutsideLiterals(line, KeywordHelper.NewKeyword + "[", i + 1, true)) > -1)
			{ // Paramarray
				if (AppCore.CancelRequested)
				{ // KILL
					return;
				}

				int close = Brackets.FindArrayBracketsEnd(line, i + CSharpKeywords.New.Length);
				// Only array brackets that are followed by a brace initializer are rewritten. A
				// plain new[...] without an initializer is skipped.
				if ((close != -1) && (CodeText.NextNonWhitespaceChar(line, close + 1) == '{'))
				{

					// True when the expression sits inside curly braces whose opening brace is not
					// directly preceded by With.
					bool funcDeclaration = Brackets.IsEnclosed(line, i, BracketKind.Curly) && Brackets.FindEnclosingBracket(line, i, BracketKind.Curly) is int open && (open <= -1 || CodeText.EndsWithAtIndex(line, open - 1, "With", true, true) == false);

					if (funcDeclaration)
					{
						int openBrace = CodeText.IndexOfOutsideLiterals(line, '{', close);
						// Steps past any nested opening braces, so that for a jagged initializer
						// like {{1, 2}} the type is taken from the innermost element list.
						for (int j = openBrace + 1; j < line.Length; j++)
						{
							if (char.IsWhiteSpace(line[j]))
							{
								continue;
							}
							if (line[j] == '{')
							{
								openBrace = j;
								continue;
							}
							break;
						}

						string type = Brackets.GetContents(line, openBrace);
						if (type.Length > 0) // Not Array of some type
						{
							string rem;
							string name;
							// The element type is inferred from the first element only. If
							// inference fails and the array is the argument of a generic
							// collection constructor, as in new List<int>(new[] {...}), the
							// collection's type argument is used instead. If neither works, the
							// type defaults to Object.
							if (!TypeAnalysis.TryGetExpressionType(CodeText.SplitAtTopLevel(type, ',')[0].Trim(), out type, out name, out rem, false, false))
							{
								if (StringUtils.EndsWithOrdinal(StringUtils.RemoveWhitespace(line.Substring(0, i)), ">("))
								{
									int genericClose = line.LastIndexOf('>', i);
									int genericOpen = Brackets.FindOpeningBracket(line, genericClose);
									if (genericOpen > -1 && CodeParser.IsGenericCollectionType(IdentifierHelper.ParseQualifiedNameBefore(line, genericOpen - 1)))
									{
										type = Brackets.GetContents(line, genericOpen, genericClose);
									}
								}

								if (type.Length == 0)
								{
									type = "Object";
								}
							}

							if (type.Length > 0)
							{
								// The inferred type is inserted between new and the brackets,
								// giving for example new Integer[] {...}.
								line = line.Insert(i + CSharpKeywords.New.Length, " " + type + name + rem);
							}
						}
					}
					else
					{ // not a function declaration
						// Outside that case, the whole new[...] prefix is deleted so that only the
						// brace initializer remains. Any double space left behind is then
						// collapsed.
						line = line.Remove(i, (1 + close) - i); // take param array out
						CodeText.RemoveDoubleSpaces(ref line);
					}
				}
			}
		}

		/// <summary>
		/// For each parenthesised group, arguments that start with out and have exactly three words
		/// get a separate declaration line inserted before the current line. The argument itself is
		/// shortened to out plus the third word.
		/// </summary>
		private void ExtractOutVariableDeclarations(ref string line, System.Text.StringBuilder output, System.Collections.Generic.List<string> lines, int lineIndex, PreprocessorContext context)
		{

			int i = -1;
			while ((i = CodeText.IndexOfOutsideLiterals(line, '(', i + 1)) > -1)
			{ // parenthesis
				if (AppCore.CancelRequested)
				{ // KILL
					return;
				}
				int close = Brackets.FindClosingBracket(line, i);
				// An unmatched parenthesis stops the scan for the rest of the line.
				if (close == -1)
				{
					return;
				}
				string param = Brackets.GetContents(line, i, close);
				if (param.Length == 0)
				{
					continue;
				}

				bool newlineInitializer = false;
				string newParams = "";

				System.Collections.Generic.List<string> parts = CodeText.SplitAtTopLevel(param, ',');
				for (int j = 0; j < parts.Count; j++)
				{
					if (j > 0)
					{
						newParams += ", ";
					}
					string part = parts[j].Trim();
					if (StringUtils.StartsWithOrdinal(part, CSharpKeywords.Out + " "))
					{
						System.Collections.Generic.List<string> pParts = CodeText.SplitAtTopLevel(part, ' ');
						// Only three-word forms are rewritten; an out argument with any other word
						// count is copied through unchanged.
						if (pParts.Count == 3) // Dim variableInOtherDeclaration As New Blah
						{
							newlineInitializer = true;
							string varName = pParts[1].Trim();
							string varType = pParts[2].Trim();
							string vType = CSharpKeywords.Out + " " + varType;
							newParams += vType;
							// When the line itself opens a block, the new variable is registered
							// one level shallower, at the depth of the code around the block.
							int depth = DeclarationParser.OpensBlock(line) ? OpenBlocks.Count - 1 : OpenBlocks.Count;
							string declaration = varName + " " + varType + ";";
							// The declaration is built from the second and third words and then
							// passed through the C#-to-VB translator before it is inserted.
							declaration = InstantVBLogic.VBHelper.TranslateCode(declaration, true, null, false);
							SymbolTable.Instance.AddVariable(varType, false, varName, depth, false, "", "", true, "", false);
							InsertionPoint indent = CodeParser.IdentifyLineCategory(line);
							bool inserted;
							CodeParser.InsertPrecedingLine(ref line, indent, output, declaration, lines, lineIndex, out inserted, this, "", context);
							// The preceding-line insertion may change line, so the bracket
							// positions are found again before the group is rewritten.
							i = line.LastIndexOf('(', i);
							close = Brackets.FindClosingBracket(line, i);
						}
						else
						{
							newParams += part;
						}
					}
					else
					{
						newParams += part;
					}
				}
				if (newlineInitializer)
				{
					// The argument list is replaced only when at least one out argument was split
					// off.
					line = StringUtils.ReplaceRange(line, i + 1, close - i - 1, newParams);
				}
			}
		}

		/// <summary>
		/// Pops the innermost block and decides whether its VB End statement should be written. The
		/// out flags tell the caller which kind of container or method has just closed. The method
		/// returns null when the stack is empty or when a closing brace arrives for a block that is
		/// not waiting for one.
		/// </summary>
		private InstantVBLogic.BlockHeader CloseCurrentBlock(System.Collections.Generic.List<string> lines, int lineIndex, bool closingBrace, out bool isClass, out bool isModule, out bool isStruct, out bool isEnum, out bool isInterface, out bool isMethod, out bool isNamespace, out bool isCustomEvent)
		{
			isClass = false;
			isModule = false;
			isStruct = false;
			isEnum = false;
			isInterface = false;
			isMethod = false;
			isNamespace = false;
			isCustomEvent = false;

			if (OpenBlocks.Count == 0)
			{ // huh?
				return null;
			}

			InstantVBLogic.BlockHeader block = OpenBlocks.Pop();
			bool emitEnd = true;

			if ((closingBrace == true) && (block.State != BlockState.WaitingForClosingBrace))
			{ // Huh?
				return null;
			}

			switch (block.BlockType)
			{
				// An unknown block closed by a brace produces no End line.
				case BlockType.UnknownBlock:
					if (closingBrace)
					{
						emitEnd = false;
					}
					break;
				// Checked, unchecked and fixed blocks have no VB End statement, so a conversion
				// note is recorded instead.
				case BlockType.CheckedBlock:
					ConversionNotes.Add(WarningKind.EndOfCheckedBlock);
					emitEnd = false;
					break;
				case BlockType.UncheckedBlock:
					ConversionNotes.Add(WarningKind.EndOfUnCheckedBlock);
					emitEnd = false;
					break;
				case BlockType.FixedBlock:
					ConversionNotes.Add(WarningKind.EndOfFixedBlock);
					emitEnd = false;
					break;
				case BlockType.IfBlock:
				case BlockType.ElseIfBlock:
					// The If is left open when the next code line starts with else, so one End If
					// later closes the whole If/Else chain.
					int index = CodeParser.NextCodeLine(lines, lineIndex + 1, true);
					if ((index > -1) && (CodeText.StartsWithAtIndex(lines[index], 0, CSharpKeywords.Else, true) == true))
					{ // If ... Else
						emitEnd = false;
					}
					break;
				case BlockType.DoWhileBlock:
					// We waited for the "Loop While" or "Loop Until" to print the while condition, so don't print a closing double-brace "}}".
					emitEnd = false;
					break;
				case BlockType.TryBlock:
				case BlockType.CatchBlock:
					// Likewise, a Try or Catch block that is followed by another catch or by
					// finally gets no End Try yet.
					index = CodeParser.NextCodeLine(lines, lineIndex + 1, true);
					if (index > -1)
					{
						if ((CodeText.StartsWithAtIndex(lines[index], 0, CSharpKeywords.Catch, true) == true) || (CodeText.StartsWithAtIndex(lines[index], 0, CSharpKeywords.Finally, true) == true))
						{ // Try ... Catch ... Finally
							emitEnd = false;
						}
					}
					break;
				case BlockType.SubBlock:
				case BlockType.FunctionBlock:
				case BlockType.OperatorBlock:
					isMethod = true;
					break;
				case BlockType.CustomEventBlock:
					isMethod = true;
					isCustomEvent = true;
					break;
				case BlockType.PropertyBlock:
					isMethod = true;
					break;
				case BlockType.EnumBlock:
					isEnum = true;
					break;
				case BlockType.InterfaceBlock:
					isInterface = true;
					break;
				case BlockType.ClassBlock:
					isClass = true;
					break;
				case BlockType.ModuleBlock:
					isModule = true;
					break;
				case BlockType.StructBlock:
					isStruct = true;
					break;
				case BlockType.NamespaceBlock:
					isNamespace = true;
					break;
				case BlockType.FinallyBlock:
					break;
				case BlockType.FunctionLambdaBlock:
					break;
				case BlockType.SubLambdaBlock:
					break;
			}

			// With emitEnd false, the block's end text is left out of the output.
			block.SetEnd(emitEnd); // if false, don't include the stack's constructor's block code in the stack element's section of the output.

			return block;
		}

		/// <summary>
		/// Stack.ToArray lists elements in pop order, so index 0 is the innermost block. For a
		/// stack holding Class, Sub, For and If, with If on top, the first match is the For.
		/// </summary>
		private InstantVBLogic.BlockHeader FindInnermostLoop()
		{ // Continue
			if ((OpenBlocks != null) && (OpenBlocks.Count > 0))
			{
				InstantVBLogic.BlockHeader[] blocks = OpenBlocks.ToArray(); // yay ToArray doesn't remove elements.
				for (int i = 0; i < blocks.Length; i++)
				{
					switch (blocks[i].BlockType)
					{
						case BlockType.ForBlock:
						case BlockType.ForEachBlock:
						case BlockType.WhileBlock:
						case BlockType.DoWhileBlock:
							return blocks[i];
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Same walk as FindInnermostLoop, except that a switch also stops the search. A break
		/// inside a switch inside a loop therefore resolves to the switch.
		/// </summary>
		private InstantVBLogic.BlockHeader FindInnermostLoopOrSwitch()
		{ // Exit
			if ((OpenBlocks != null) && (OpenBlocks.Count > 0))
			{
				InstantVBLogic.BlockHeader[] blocks = OpenBlocks.ToArray(); // yay ToArray doesn't remove elements.
				for (int i = 0; i < blocks.Length; i++)
				{
					switch (blocks[i].BlockType)
					{
						case BlockType.ForBlock:
						case BlockType.ForEachBlock:
						case BlockType.WhileBlock:
						case BlockType.DoWhileBlock:
						case BlockType.SwitchBlock:
							return blocks[i];
					}
				}
			}
			return null;
		}
		#endregion // VBLogicPartsConverter
}
