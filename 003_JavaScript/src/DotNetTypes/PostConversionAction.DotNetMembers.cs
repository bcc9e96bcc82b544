internal static partial class PostConversionAction
{
	/// <summary>
	/// Asks ToResourcesXmlTypes only when languageCompatibility is off, then falls back to
	/// OperationSupport; the result is true if either one reports the method for that type and
	/// position.
	/// </summary>
	public static bool DoesMethodExistOnDotNetType(string typeName, int position)
	{
		if (!ConversionOptions.languageCompatibility)
		{
			if (ToResourcesXmlTypes.Instance.HasMethod(typeName,position))
			{
				return true;
			}
		}
		if(InstantVBLogic.OperationSupport.Instance.DoesMethodExistOnDotNetType(typeName,position))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Uses the same two-stage lookup as the method check above, but asks both sources about a
	/// property instead.
	/// </summary>
	public static bool DoesPropertyExistOnDotNetType(string typeName, int position)
	{
		if (!ConversionOptions.languageCompatibility)
		{
			if (ToResourcesXmlTypes.Instance.DoesPropertyExistOnDotNetType(typeName,position))
			{
				return true;
			}
		}
		if(InstantVBLogic.OperationSupport.Instance.DoesPropertyExistOnDotNetType(typeName,position))
		{
			return true;
		}
		return false;
	}

}
