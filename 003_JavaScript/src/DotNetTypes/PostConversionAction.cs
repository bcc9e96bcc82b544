using System;
using System.Collections.Generic;

internal static partial class PostConversionAction
{
	public static bool copiedDynamicSubstitute{get;private set;} = false;
	public static bool usesMyForm{get;private set;} = false;

	public static void RecordDynamicSubstitution()
	{
		usesMyForm = true;
		ConversionNotes.Request(WarningKind.SubstitutedObjectForDynamic);
	}

	public static void RevertSubstitutions()
	{
		usesMyForm = false;
		copiedDynamicSubstitute = false;
	}

	public static string DoSubstitutions(string unified)
	{
		foreach(var pair in primitiveNameTranslations)
		{
			unified = CodeText.ReplaceWordOutsideLiterals(unified, pair.Key, pair.Value, true, true);
		}
		return unified;
	}

	public static string SubstitutionKeyForValue(string value)
	{
		foreach(var item in primitiveNameTranslations.Keys)
		{
			if(value == primitiveNameTranslations[item])
			{
				return item;
			}
		}
		return "";
	}

	public static void FixGeneratedContent(ref string content)
	{
		foreach (string name in classNames.Keys)
		{
			if (StringUtils.IndexOfOrdinal(content, name) > -1)
			{
				if (ConversionOptions.languageCompatibility || !ToResourcesXmlTypes.Instance.ContainsKey(name))
				{
					int position = -1;
					while ((position = CodeText.IndexOfWordOutsideLiterals(content, name, position + 1, true)) > -1)
					{
						if (AppCore.CancelRequested) return;

						if (!CommonTypeResolution.IsMemberName(content, position, name, false))
						{
							content = StringUtils.ReplaceRange(content, position, name.Length, classNames[name]);
						}
					}
				}
			}
		}
	}
	public static bool IsDotNetType(string name)
	{
		if (!TypeNameValidation.IsValidTypeName(name))
		{
			return false;
		}
		CSharpConversionUsageType usageType=CommonTypeResolution.GetUsageType(name);
		switch (usageType)
		{
		case CSharpConversionUsageType.String:
			return true;
		case CSharpConversionUsageType.None:
			if (CommonTypeResolution.IsKnownCodeType(name))
			{
				return false;
			}

			TypeEntry entry;
			if (!ConversionOptions.languageCompatibility && ToResourcesXmlTypes.Instance.ContainsKey(name, out entry))
			{
				return entry.ReferenceType == CSharpConversionReferenceType.ClassType || entry.ReferenceType == CSharpConversionReferenceType.InterfaceType;
			}

			if (InstantVBLogic.OperationSupport.Instance.IsKnownType(name))
			{
				return true;
			}
			return false;
		case CSharpConversionUsageType.Object:
			return true;
		default:
			return false;
		}
	}
	public static bool IsCustomType(string name)
	{
		CSharpConversionUsageType usageType=CommonTypeResolution.GetUsageType(name);
		switch (usageType)
		{
		case CSharpConversionUsageType.String:
			return false;
		case CSharpConversionUsageType.None:
			if (CommonTypeResolution.IsKnownCodeType(name))
			{
				return true;
			}
			if (!ConversionOptions.languageCompatibility)
			{
				if (ToResourcesXmlTypes.Instance.ContainsType(name) || ToResourcesXmlTypes.Instance.Contains1DimensionalArrayName(name))
				{
					return true;
				}
			}
			if (InstantVBLogic.OperationSupport.Instance.ContainsType(name) || InstantVBLogic.OperationSupport.Instance.Contains1DimensionalArrayName(name))
			{
				return true;
			}
			break;
		case CSharpConversionUsageType.Object:
			return false;
		default:
			return true;
		}
		return false;
	}

	public static bool IsXNamespaceType(string name)
	{
		if (name == "XNamespace" || name == "System.Xml.Linq.XNamespace")
		{
			return true;
		}
		return false;
	}

	public static bool IsConverterFrameworkCustomType(string name)
	{
		switch (name)
		{
		case "Uri":
		case "System.Uri":
		case "MethodBase":
		case "XName":
		case "System.Xml.Linq.XName":
		case "Type":
		case "System.Type":
		case "IDictionary":
		case "System.Reflection.MethodBase":
		case "System.Collections.IDictionary":
			return true;
		default:
			return false;
		}
	}

	public static bool IsXElementType(string name)
	{
		if (name == "XElement" || name == "System.Xml.Linq.XElement")
		{
			return true;
		}
		return false;
	}

	private static readonly Dictionary<string, string> classNames = new Dictionary<string, string>
	{
		{"Delegate", "System.Delegate"},
		{"Assembly", "System.Reflection.Assembly"},
		{"Module", "System.Reflection.Module"},
		{"Enum", "System.Enum"}
	};

	private static readonly Dictionary<string, string> primitiveNameTranslations = new Dictionary<string, string>
	{
		{"int", "Integer"},
		{"double", "Double"},
		{"string", "String"},
		{"bool", "Boolean"},
		{"object", "Object"},
		{"short", "Short"},
		{"long", "Long"},
		{"decimal", "Decimal"},
		{"float", "Single"},
		{"char", "Char"},
		{"byte", "Byte"},
		{"sbyte", "SByte"},
		{"ushort", "UShort"},
		{"uint", "UInteger"},
		{"ulong", "ULong"},
		{"nint", "System.IntPtr"},
		{"nuint", "System.UIntPtr"}
	};

	public static string ConvertTypeNameToVB(string unifiedTypeName)
	{
		if (ConversionFlags.CheckSubstitutedTypeName && unifiedTypeName == SubstitutionNames.DynamicSubstituteTypeName)
		{
			copiedDynamicSubstitute = true;
		}
		string newName;
		if (primitiveNameTranslations.TryGetValue(unifiedTypeName, out newName))
		{
			return newName;
		}
		switch (unifiedTypeName)
		{
		case "Int32":
		case "System.Int32":
			return "Integer";
		case "Int64":
		case "System.Int64":
			return "Long";
		case "Int16":
		case "System.Int16":
			return "Short";
		case "System.Boolean":
			return "Boolean";
		case "System.Byte":
			return "Byte";
		case "System.SByte":
			return "SByte";
		case "System.Object":
			return "Object";
		case "System.Char":
			return "Char";
		case "System.Double":
			return "Double";
		case "System.Single":
			return "Single";
		case "System.String":
			return "String";
		case "System.Decimal":
			return "Decimal";
		case "System.UInt32":
		case "UInt32":
			return "UInteger";
		case "System.UInt64":
		case "UInt64":
			return "ULong";
		case "System.UInt16":
		case "UInt16":
			return "UShort";
		}
		if (unifiedTypeName=="dynamic")
		{
			PostConversionAction.RecordDynamicSubstitution();
			return "Object";
		}
		if (classNames.ContainsKey(unifiedTypeName))
		{
			if (ConversionOptions.languageCompatibility)
			{
				return classNames[unifiedTypeName];
			}
			if (ToResourcesXmlTypes.Instance.ContainsKey(unifiedTypeName))
			{
				return unifiedTypeName;
			}
			return classNames[unifiedTypeName];
		}
		return unifiedTypeName;
	}

	public static bool IsArrayList(string unifiedTypeName)
	{
		if (unifiedTypeName == "ArrayList" || unifiedTypeName == "Hashtable" || unifiedTypeName == "Queue" || unifiedTypeName == "Stack" || unifiedTypeName == "StringCollection")
		{
			return true;
		}
		return false;
	}

	public static string ApproximateConvertUnifiedPrimitiveNumericTypeToNet(string unifiedTypeName)
	{
		switch (unifiedTypeName)
		{
		case "Short":
			return "Int16";
		case "Integer":
			return "Int32";
		case "Long":
			return "Int64";
		case "UShort":
			return "UInt16";
		case "UInteger":
			return "UInt32";
		case "ULong":
			return "UInt64";
		default:
			return CodeParser.GetBaseName(unifiedTypeName);
		}
	}

}
