// Member accesses on an expression of a user type whose member was renamed for VB (e.g. a field whose name
// differs from another member only in case): "expression.member" becomes "expression.newName".
internal sealed class MemberNameAdjuster
{
    private readonly string _typeName;

    public MemberNameAdjuster(string typeName, string genericArguments, string arraySuffix)
    {
        _typeName = arraySuffix.Length == 0 ? typeName : "";
    }

    // expression[startIndex..endIndex) is an expression of this type; the member accessed after it is renamed.
    public void Adjust(ref string expression, ref int startIndex, ref int endIndex)
    {
        if (_typeName.Length == 0 || endIndex >= expression.Length || !CodeText.StartsWithAtIndex(expression, endIndex, '.', true))
            return;

        int memberIndex = expression.IndexOf('.', endIndex) + 1;
        string member = IdentifierHelper.ParseIdentifierAt(expression, memberIndex);
        if (member.Length == 0)
            return;

        string newName = SymbolTable.Instance.GetRenamedMember(_typeName, member);
        if (newName.Length > 0)
            expression = StringUtils.ReplaceRange(expression, expression.IndexOf(member, memberIndex, System.StringComparison.Ordinal), member.Length, newName);
    }
}
