// Final pass: recognises a member variable declaration line (the array creation is then moved into the declaration).
internal static class ArrayParser
{
    private static readonly string[] DeclarationModifiers = { "Public", "Friend", "Protected", "Shared", "Static", "ReadOnly", "WithEvents", "Const" };

    // True if the line starts with a declaration modifier: "Friend x7 As Short() = New Short(1){}".
    public static bool HasFunctionName(string code)
    {
        string firstWord = IdentifierHelper.ParseIdentifierAt(code, 0);
        return System.Array.IndexOf(DeclarationModifiers, firstWord) > -1;
    }
}
