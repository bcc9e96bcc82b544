/// <summary>
/// Initializer forms that must be rewritten before the declaration is converted.
/// </summary>
internal static class Initializers
{
    private static readonly string[] Modifiers = { "public", "private", "protected", "internal", "static", "readonly", "new", "volatile", "required" };

    /// <summary>
    /// A target-typed `new(...)` (C# 9) gets the declared type: `T x = new(a)` becomes `T x = new T(a)`.
    /// </summary>
    public static void Convert(ref string line)
    {
        int newIndex = CodeText.IndexOfOutsideLiterals(line, "= new(", 0, true);
        if (newIndex == -1)
            newIndex = CodeText.IndexOfOutsideLiterals(line, "= new (", 0, true);
        if (newIndex == -1)
            return;
        string declaration = line.Substring(0, newIndex).Trim();
        string name = IdentifierHelper.ParseIdentifierBefore(declaration, -1);
        string type = declaration.Substring(0, declaration.Length - name.Length).Trim();
        bool removed = true;
        while (removed)
        {
            removed = false;
            foreach (string modifier in Modifiers)
            {
                if (type.StartsWith(modifier + " ", System.StringComparison.Ordinal))
                {
                    type = type.Substring(modifier.Length).TrimStart();
                    removed = true;
                }
            }
        }
        if (name.Length == 0 || type.Length == 0 || type == CSharpKeywords.Var)
            return;
        int parenIndex = line.IndexOf('(', newIndex);
        line = line.Substring(0, parenIndex).TrimEnd() + " " + type + line.Substring(parenIndex);
    }
}
