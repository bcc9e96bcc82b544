/*
 * Decides whether a method or property can be reached on a type. It looks the type up in a
 * dictionary keyed by base name, then tries the members of the matched InterfaceSymbol, then walks
 * its base types and asks ToResourcesXmlTypes and the OperationSupport metadata sources.
 * FindMethodForTypeInHierarchy supplies the entry, and DoesMethodExist matches a joined key built
 * by GetJoinedMethodName, falling back to keys whose T0, T1 placeholders are swapped for
 * simplified type arguments. When a member is found only on a base type, the out values tell the
 * caller that a cast is needed and which type to convert to. Walking base types stops early when
 * AppCore.CancelRequested is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static partial class PostConversionAction
{

	/// <summary>
	/// With type arguments present, the type itself must be a known code type and its first
	/// argument is tested instead, so an unknown wrapper gives false whatever its arguments are.
	/// Without arguments the name itself is tested.
	/// </summary>
	public static bool IsIntPtrTypeWithArguments(string typeName, string typeArguments)
	{
		string checkedName;
		if (typeArguments.Length > 0)
		{
			if (!CommonTypeResolution.IsKnownCodeType(typeName))
			{
				return false;
			}
			checkedName = GenericsHelper.GetTypeArgument(typeArguments, 0);
		}
		else
		{
			checkedName = typeName;
		}
		return IsIntPtrType(checkedName);
	}

	/// <summary>
	/// Follows the same rule as the IntPtr variant, applied to UIntPtr.
	/// </summary>
	public static bool IsUIntPtrTypeWithArguments(string typeName, string typeArguments)
	{
		string checkedName;
		if (typeArguments.Length > 0)
		{
			if (!CommonTypeResolution.IsKnownCodeType(typeName))
			{
				return false;
			}
			checkedName = GenericsHelper.GetTypeArgument(typeArguments, 0);
		}
		else
		{
			checkedName = typeName;
		}
		return IsUIntPtrType(checkedName);
	}

	/// <summary>
	/// Only an exact, case-sensitive match on the short or System-qualified name counts, so
	/// "intptr" gives false.
	/// </summary>
	public static bool IsIntPtrType(string typeName)
	{
		if(typeName=="IntPtr" || typeName=="System.IntPtr")
		{
			return true;
		}
		return false;
	}

	public static bool IsUIntPtrType(string typeName)
	{
		if(typeName=="UIntPtr" || typeName=="System.UIntPtr")
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The dictionary is keyed by base name, so the bucket is found with the scrubbed name. An
	/// entry must then match the full original name and the parameter count. The first match in
	/// list order wins, and null is returned when nothing matches.
	/// </summary>
	public static InterfaceSymbol? FindMethod(string name, int parameterCount, IReadOnlyDictionary<string,List<InterfaceSymbol>> dataDictionary)
	{
		string scrubbedName = CodeParser.GetBaseName(name);
		if (dataDictionary.ContainsKey(scrubbedName))
		{
			foreach(InterfaceSymbol method in dataDictionary[scrubbedName])
			{
				if(method.ParameterCount==parameterCount && method.Name==name)
				{
					return method;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Unlike FindMethod, matching inside the bucket is left to FindStringInSortedStringList, which
	/// receives the full type name and parameter count. Null is returned when the bucket is absent
	/// or nothing matches.
	/// </summary>
	public static InterfaceSymbol? FindMethodForTypeInHierarchy(string typeName, int parameterCount, IReadOnlyDictionary<string,List<InterfaceSymbol>> dataDictionary)
	{
		string scrubbedName = CodeParser.GetBaseName(typeName);
		if (dataDictionary.ContainsKey(scrubbedName))
		{
			InterfaceSymbol? found=CommonTypeResolution.FindStringInSortedStringList<InterfaceSymbol>(typeName, parameterCount, dataDictionary[scrubbedName]);
			if (found!=null)
			{
				return found;
			}
		}
		return null;
	}

	public static bool DoesMethodExist(bool includeToResourcesTypes, string typeName, string typeArguments, int parameterCount, string methodName, int argumentCount, IReadOnlyList<string> additionalTypeParameters, string continuedTypeParameter, out bool willRequireVbCastDirectiveOfCallingObject, out string possibleOtherTypeName, out bool swapAroundArgmuments, out string possibleConversionToTypeName, out List<string> typeParameters, out string forTypeName, bool fromDefinitionInFiles, IReadOnlyDictionary<string,List<InterfaceSymbol>> forDictionary)
	{
		// Defaults are set first so that the early exit and the direct-match path leave these outs
		// defined; the base-type lookups below overwrite them through their own out parameters.
		typeParameters=null;
		forTypeName="";
		willRequireVbCastDirectiveOfCallingObject=false;
		swapAroundArgmuments=false;

		InterfaceSymbol? found=FindMethodForTypeInHierarchy(typeName,parameterCount,forDictionary);
		if (found==null)
		{
			possibleOtherTypeName="";
			possibleConversionToTypeName="";
			return false;
		}

		// Example: "Add", argumentCount 2, additionalTypeParameters ["int"] and continued "" give
		// "Add.2.int.".
		string searchString=GetJoinedMethodName(methodName,argumentCount,additionalTypeParameters,continuedTypeParameter);

		string actualMethodName="";
		if (found.Methods.ContainsKey(searchString))
		{
			actualMethodName=searchString;
		}
		else
		{
			// Each top-level type argument is reduced to its simple alias name, with a backtick
			// added when it is itself generic, so that it can stand in for the T-index
			// placeholders in stored keys.
			List<string> simpleTypeArguments=null;
			if (!string.IsNullOrWhiteSpace(typeArguments))
			{
				simpleTypeArguments=new List<string>();
				foreach (string typeArgument in CodeText.SplitAtTopLevel(typeArguments, ',', false))
				{
					string baseName, genericPart, suffix;
					CodeParser.SplitTypeName(typeArgument.Trim(), out baseName, out genericPart, out suffix);
					simpleTypeArguments.Add(TypeAliases.GetSimpleName(baseName) + (genericPart.Length > 0 ? "`" : ""));
				}
			}

			// Candidates with a different argument count or method name are skipped. In the rest,
			// each whole word T0, T1 and so on is replaced by the matching simplified argument.
			// For example, with the single argument simplified to A, a stored key "Add.1.T0."
			// becomes "Add.1.A." and matches that search string.
			if (simpleTypeArguments!=null && simpleTypeArguments.Count>0)
			{
				foreach (string key in found.Methods.Keys)
				{
					var candidate=found.Methods[key];
					if (candidate.ArgumentCount!=argumentCount || candidate.MethodName!=methodName)
					{
						continue;
					}

					string substitutedKey=key;
					for (int index=0; index<simpleTypeArguments.Count; index++)
					{
						// An argument that simplifies to "T" leaves its placeholder untouched.
						if (simpleTypeArguments[index]!="T")
						{
							substitutedKey=CodeText.ReplaceWordOutsideLiterals(substitutedKey, "T"+index.ToString(), simpleTypeArguments[index], true, true);
						}
					}
					if (searchString==substitutedKey)
					{
						actualMethodName=key;
						break;
					}
				}
			}
		}

		// On a direct or substituted match, the entry's own name is reported, along with the
		// TypeParameters and ForTypeName of the matched method.
		if (actualMethodName.Length>0 && found.Methods.ContainsKey(actualMethodName))
		{
			possibleOtherTypeName=found.Name;
			possibleConversionToTypeName="";
			typeParameters=found.Methods[actualMethodName].TypeParameters;
			forTypeName=found.Methods[actualMethodName].ForTypeName;
			return true;
		}

		// Otherwise base types are tried in order, and the first one accepted by any lookup wins.
		foreach (BaseTypeData baseType in found.BaseTypes)
		{
			if (AppCore.CancelRequested)
			{
				break;
			}
			// For types defined in files, a base entry identical to the type itself (same name and
			// parameter count) is skipped.
			if (fromDefinitionInFiles && typeName==baseType.TypeName && parameterCount==baseType.ParameterCount)
			{
				continue;
			}

			// The base's generic name is used. When the caller has arguments, the text between its
			// first '<' and the matching '>' is replaced by them, so "IList<T>" with "string"
			// becomes "IList<string>". A bracketless name starting with 'T' is replaced entirely.
			string baseTypeArguments=typeArguments;
			if (baseType.GenericName.Length>0)
			{
				baseTypeArguments=baseType.GenericName;
				if (typeArguments.Length>0)
				{
					int openPosition=baseTypeArguments.IndexOf('<');
					if (openPosition>-1)
					{
						int closePosition=Brackets.FindClosingBracket(baseTypeArguments, openPosition);
						if (closePosition>-1)
						{
							baseTypeArguments=StringUtils.ReplaceRange(baseTypeArguments, openPosition+1, closePosition-openPosition-1, typeArguments);
						}
					}
					else if (baseTypeArguments.StartsWith('T'))
					{
						baseTypeArguments=typeArguments;
					}
				}
			}

			// The lookups short-circuit in order: ToResourcesXmlTypes only when
			// includeToResourcesTypes is true, then the main metadata, then the additional
			// metadata. Only the successful call's out values survive to the code below.
			bool existsOnBaseType=(includeToResourcesTypes && ToResourcesXmlTypes.Instance.DoesMethodExist(baseType.TypeName, baseTypeArguments, baseType.ParameterCount, methodName, argumentCount, additionalTypeParameters, continuedTypeParameter, out willRequireVbCastDirectiveOfCallingObject, out possibleOtherTypeName, out swapAroundArgmuments, out possibleConversionToTypeName, out typeParameters, out forTypeName, true))
				|| InstantVBLogic.OperationSupport.Instance.DoesMethodExistInMetadata(baseType.TypeName, baseTypeArguments, baseType.ParameterCount, methodName, argumentCount, additionalTypeParameters, continuedTypeParameter, out willRequireVbCastDirectiveOfCallingObject, out possibleOtherTypeName, out swapAroundArgmuments, out possibleConversionToTypeName, out typeParameters, out forTypeName, true)
				|| InstantVBLogic.OperationSupport.Instance.DoesMethodExistInAdditionalMetadata(baseType.TypeName, baseTypeArguments, baseType.ParameterCount, methodName, argumentCount, additionalTypeParameters, continuedTypeParameter, out willRequireVbCastDirectiveOfCallingObject, out possibleOtherTypeName, out swapAroundArgmuments, out possibleConversionToTypeName, out typeParameters, out forTypeName, true);

			if (existsOnBaseType)
			{
				// A base-type hit overrides the lookup's cast flag and conversion type. The caller
				// must cast, arguments are swapped when the base has type parameters, and a bare
				// T-prefixed name is replaced only when the parameter counts match.
				willRequireVbCastDirectiveOfCallingObject=true;
				swapAroundArgmuments=baseType.ParameterCount>0;
				possibleConversionToTypeName=baseType.GenericName;
				if (typeArguments.Length>0 && possibleConversionToTypeName.Length>0)
				{
					int openPosition=possibleConversionToTypeName.IndexOf('<');
					if (openPosition>-1)
					{
						int closePosition=Brackets.FindClosingBracket(possibleConversionToTypeName, openPosition);
						if (closePosition>-1)
						{
							possibleConversionToTypeName=StringUtils.ReplaceRange(possibleConversionToTypeName, openPosition+1, closePosition-openPosition-1, typeArguments);
						}
					}
					else if (possibleConversionToTypeName.StartsWith('T') && baseType.ParameterCount==parameterCount)
					{
						possibleConversionToTypeName=typeArguments;
					}
				}
				return true;
			}
		}

		// Reached when no base matched or cancellation ended the loop. The other outs keep their
		// defaults or whatever the last base lookup assigned.
		possibleOtherTypeName="";
		possibleConversionToTypeName="";
		return false;
	}

	/// <summary>
	/// Has the same shape as DoesMethodExist but for properties. It checks the entry's
	/// PropertyNames and then the base types, with no type-argument handling, and
	/// possibleOtherTypeName is its only out.
	/// </summary>
	public static bool DoesPropertyExist(bool includeToResourcesTypes, string typeName, string propertyName, int parameterCount, out string possibleOtherTypeName, bool fromDefinitionInFiles, IReadOnlyDictionary<string,List<InterfaceSymbol>> forDictionary)
	{
		InterfaceSymbol? found=FindMethodForTypeInHierarchy(typeName,parameterCount,forDictionary);
		if (found==null)
		{
			possibleOtherTypeName="";
			return false;
		}

		if (found.PropertyNames.Contains(propertyName))
		{
			possibleOtherTypeName=found.Name;
			return true;
		}

		foreach (BaseTypeData baseType in found.BaseTypes)
		{
			if (AppCore.CancelRequested)
			{
				break;
			}
			if (fromDefinitionInFiles && typeName==baseType.TypeName && parameterCount==baseType.ParameterCount)
			{
				continue;
			}

			if ((includeToResourcesTypes && ToResourcesXmlTypes.Instance.DoesPropertyExist(baseType.TypeName, propertyName, baseType.ParameterCount, out possibleOtherTypeName, true))
				|| InstantVBLogic.OperationSupport.Instance.DoesPropertyExistInMetadata(baseType.TypeName, propertyName, baseType.ParameterCount, out possibleOtherTypeName, true)
				|| InstantVBLogic.OperationSupport.Instance.DoesPropertyExistInAdditionalMetadata(baseType.TypeName, propertyName, baseType.ParameterCount, out possibleOtherTypeName, true))
			{
				return true;
			}
		}

		possibleOtherTypeName="";
		return false;
	}

	/// <summary>
	/// Builds keys of the form name.count, then each additional parameter, then the continued one.
	/// The final dot is always added, so an empty continued parameter leaves a trailing dot, as in
	/// "Get.0.".
	/// </summary>
	public static string GetJoinedMethodName(string methodName, int argumentCount, IReadOnlyList<string> additionalTypeParameters, string continuedTypeParameter)
	{
		string joinedName=methodName+"."+argumentCount.ToString();
		if (additionalTypeParameters!=null)
		{
			foreach (string additionalTypeParameter in additionalTypeParameters)
			{
				joinedName=joinedName+"."+additionalTypeParameter;
			}
		}
		return joinedName+"."+continuedTypeParameter;
	}
}
