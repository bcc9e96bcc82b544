// Brings the generic part and array suffix of a split type name into VB form ("(Of ...)", "()").
internal static class TypeNameNormalizer
{
    public static void Normalize(ref string genericPart, ref string arraySuffix)
    {
        if (genericPart.TrimStart().StartsWith('<'))
            genericPart = GenericsHelper.ConvertGenericArguments(genericPart);
        arraySuffix = CodeParser.ConvertArrayRank(arraySuffix);
    }
}
