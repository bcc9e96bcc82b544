// One enum member of a C# enum member line ("A=1" or "B").
internal static class EnumConversion
{
    // Trims the member and, when spaceAroundEquals, writes "name = value".
    public static void SeparateEnumDim(ref string member, bool spaceAroundEquals)
    {
        member = member.Trim();
        int equalsIndex = CodeText.IndexOfOutsideLiterals(member, '=', 0);
        if (equalsIndex > -1 && spaceAroundEquals)
            member = member.Substring(0, equalsIndex).Trim() + " = " + member.Substring(equalsIndex + 1).Trim();
    }
}
