/*
 * Translates the C# attribute sections in front of a declaration into Visual Basic attribute
 * blocks. ConvertAttributes peels each bracketed section off the declaration and splits it into
 * single attributes. "return:" attributes go into a separate output, and the rest into the main
 * one. ConvertAttribute rewrites one attribute by posing it as a "New" expression for the general
 * code translator. It then strips the temporary prefix and "Attribute" suffix and puts back the
 * named arguments it held aside. The original text of each non-empty section is also collected, so
 * callers can still see the source form.
 */
using System.Collections.Generic;

internal static class AttributeConverter
{
	/// <summary>
	/// Wraps an attribute as "foo = New X(...)" so the general translator treats it as a
	/// constructor call. The prefix is cut off the result afterwards.
	/// </summary>
	public const string DummyAssignmentPrefix = "foo = New ";
	public static void ConvertAttributes(ref string declaration, out string attributes, out string returnAttributes, out bool hasAttributes, out string originalAttributes)
	{
		hasAttributes = false;
		returnAttributes = "";
		attributes = "";
		originalAttributes = "";
		List<string> sections;
		// Each section still carries its square brackets. The Substring below drops the first and
		// last character, and a section that is empty inside, such as "[]", adds nothing to any
		// output.
		DeclarationHelper.ExtractAttributeSections(ref declaration, out sections);
		foreach (string section in sections)
		{
			string content = section.Substring(1, section.Length - 2).Trim();
			if (content.Length != 0)
			{
				originalAttributes = originalAttributes + "[" + content + "]";
				content = CodeText.ReplaceWordOutsideLiterals(content, "assembly:", "Assembly:", true, true);
				string returnList = "";
				string attributeList = "";
				foreach (string item in CodeText.SplitAtTopLevel(content, ',', false))
				{
					string attribute = item.Trim();
					string compact = StringUtils.RemoveWhitespace(attribute);
					bool isReturnAttribute = false;
					// The test runs on the whitespace-free form, so "return : Foo" matches as well
					// as "return:Foo". Only the text after the first colon is kept as the
					// attribute.
					if (CodeText.StartsWithAtIndex(compact, 0, "return:", false, false))
					{
						isReturnAttribute = true;
						int colonIndex = attribute.IndexOf(':');
						if (returnAttributes.Length == 0)
						{
							attribute = attribute.Substring(colonIndex + 1).Trim();
						}
						else
						{
							attribute = attribute.Substring(colonIndex + 1).Trim();
						}
					}
					else if (compact == "DefaultValue(Nothing)" || compact == "System.ComponentModel.DefaultValue(Nothing)")
					{
						// A bare Nothing argument would be ambiguous for the DefaultValue
						// constructor, so it is cast to Object.
						attribute = "System.ComponentModel.DefaultValue(CType(Nothing, Object))";
					}
					else if (attribute == "Out")
					{
						attribute = "Out()";
					}
					if (!ConverterOptions.Instance.LeaveAttributesUnconverted)
					{
						ConvertAttribute(ref attribute);
						// Only attributes with a named Target argument get their resource paths
						// rewritten.
						if (StringUtils.IndexOfIgnoreCase(StringUtils.RemoveWhitespace(attribute), "Target:=") > -1)
						{
							attribute = attribute.Replace(".Properties.Settings", ".Settings");
							int resourcesIndex = -1;
							// Each pass replaces the matched "Properties.Resources", so the loop
							// ends once none remain. The one exception is the break below.
							while ((resourcesIndex = StringUtils.IndexOfOrdinal(attribute, "Properties.Resources")) > -1)
							{
								if (AppCore.CancelRequested)
								{
									return;
								}
								// For a dotted path inside a string, everything from the opening
								// quote through "Properties.Resources" is replaced. For example,
								// "Foo.Properties.Resources" becomes "My.Resources.Resources".
								if (resourcesIndex > 0 && attribute[resourcesIndex - 1] == '.')
								{
									int quoteIndex = StringUtils.LastIndexOfOrdinal(attribute, "\"", resourcesIndex);
									if (quoteIndex > -1)
									{
										attribute = StringUtils.ReplaceRange(attribute, quoteIndex + 1, resourcesIndex - quoteIndex - 1 + "Properties.Resources".Length, "My.Resources.Resources");
									}
									else
									{
										break;
									}
								}
								else
								{
									attribute = StringUtils.ReplaceRange(attribute, resourcesIndex, "Properties.Resources".Length, "My.Resources.Resources");
								}
							}
						}
					}
					if (isReturnAttribute)
					{
						if (returnList.Length > 0)
						{
							returnList += ", ";
						}
						returnList += attribute;
					}
					else
					{
						if (attributeList.Length > 0)
						{
							attributeList += ", ";
						}
						attributeList += attribute;
					}
				}
				if (returnList.Length > 0)
				{
					// Each source section becomes its own angle-bracket block, so "[A, B][C]"
					// gives "<A, B><C>".
					returnAttributes = returnAttributes + "<" + returnList + ">";
				}
				if (attributeList.Length > 0)
				{
					attributes = attributes + "<" + attributeList + ">";
				}
			}
		}
		hasAttributes = attributes.Length > 0;
	}
	private static void ConvertAttribute(ref string attribute)
	{
		string namedArguments = "";
		int openIndex = attribute.IndexOf('(');
		int closeIndex;
		if (openIndex > -1)
		{
			closeIndex = Brackets.FindClosingBracket(attribute, openIndex);
			if (closeIndex > -1)
			{
				string argumentText = Brackets.GetContents(attribute, openIndex, closeIndex);
				if (argumentText.Length > 0)
				{
					List<string> argumentList = CodeText.SplitAtTopLevel(argumentText, ',', false);
					attribute = attribute.Substring(0, openIndex);
					string positionalArguments = "";
					// Once one argument contains "=" outside literals, every later argument is
					// also treated as named, matching C# ordering rules.
					bool inNamedArguments = false;
					for (int index = 0; index < argumentList.Count; index++)
					{
						string argument = argumentList[index].Trim();
						if (inNamedArguments || CodeText.IndexOfOutsideLiterals(argument, '=', 0) > -1)
						{
							if (namedArguments.Length > 0)
							{
								namedArguments += ", ";
							}
							argument = InstantVBLogic.VBHelper.TranslateCode(argument + ";", true, null, false);
							// Named arguments are translated one at a time, then "=" becomes ":=".
							// They are kept out of the attribute and reinserted after the
							// constructor translation.
							argument = CodeText.ReplaceWordOutsideLiterals(argument, "=", ":=", false, true);
							namedArguments += argument;
							inNamedArguments = true;
						}
						else
						{
							if (positionalArguments.Length > 0)
							{
								positionalArguments += ", ";
							}
							positionalArguments += argument;
						}
					}
					attribute = attribute + "(" + positionalArguments + ")";
				}
			}
			else
			{
				// An unmatched "(" leaves the attribute unchanged.
				return;
			}
		}
		string target;
		// "Assembly:" was normalised earlier, so only that target is split off here, and it is
		// reattached with ": " at the end.
		if (StringUtils.StartsWithOrdinal(attribute, "Assembly:"))
		{
			int colonIndex = attribute.IndexOf(':');
			target = attribute.Substring(0, colonIndex);
			attribute = attribute.Substring(colonIndex + 1).TrimStart();
		}
		else
		{
			target = "";
		}
		bool addedSuffix = false;
		openIndex = attribute.IndexOf('(');
		bool hadNoArguments;
		// Without arguments, for example "Serializable" becomes "SerializableAttribute()" for
		// translation. The loop then removes both the suffix and the "()" again.
		if (openIndex == -1)
		{
			hadNoArguments = true;
			if (!StringUtils.EndsWithOrdinal(attribute, "Attribute"))
			{
				addedSuffix = true;
				attribute += "Attribute";
			}
			attribute += "()";
		}
		else
		{
			hadNoArguments = false;
			string typeName = attribute.Substring(0, openIndex).TrimEnd();
			if (!StringUtils.EndsWithOrdinal(typeName, "Attribute"))
			{
				addedSuffix = true;
				attribute = typeName + "Attribute" + attribute.Substring(openIndex);
			}
		}
		attribute = InstantVBLogic.VBHelper.TranslateCode(DummyAssignmentPrefix + attribute + ";", true, null, false);
		if (StringUtils.StartsWithOrdinal(attribute, DummyAssignmentPrefix))
		{
			attribute = attribute.Substring(DummyAssignmentPrefix.Length);
		}
		openIndex = attribute.IndexOf('(');
		if (openIndex > -1)
		{
			// The suffix is removed only if this method added it, so a source name that already
			// ended in "Attribute" keeps it.
			if (addedSuffix)
			{
				string convertedName = attribute.Substring(0, openIndex).TrimEnd();
				if (StringUtils.EndsWithOrdinal(convertedName, "Attribute"))
				{
					attribute = convertedName.Substring(0, convertedName.Length - "Attribute".Length) + attribute.Substring(openIndex);
				}
			}
			if (hadNoArguments && StringUtils.EndsWithOrdinal(attribute, "()"))
			{
				attribute = attribute.Substring(0, attribute.Length - "()".Length);
			}
			if (namedArguments.Length > 0)
			{
				openIndex = attribute.IndexOf('(');
				closeIndex = Brackets.FindClosingBracket(attribute, openIndex);
				if (closeIndex > -1)
				{
					// Named arguments are inserted just before the closing parenthesis, with a
					// leading comma only when positional arguments are already there. For example,
					// "Obsolete(\"x\")" becomes "Obsolete(\"x\", Error:=...)".
					if (CodeText.PreviousNonWhitespaceChar(attribute, closeIndex - 1) == '(')
					{
						attribute = attribute.Insert(closeIndex, namedArguments);
					}
					else
					{
						attribute = attribute.Insert(closeIndex, ", " + namedArguments);
					}
				}
			}
		}
		attribute = (target.Length > 0 ? target + ": " : "") + attribute;
	}
}
