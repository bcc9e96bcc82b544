using System;

/// <summary>
/// Classification of declaration and statement lines for the line converter.
/// </summary>
internal static class StatementTypes
{
    private static readonly string[] CompoundAssignmentOperators = { "+=", "-=", "*=", "/=", "%=", "&=", "|=", "^=", "<<=", ">>=", ">>>=" };

    /// <summary>
    /// A property with accessor declarations only: `{ get; set; }`.
    /// </summary>
    public static bool IsAutoProperty(string line)
    {
        int open = CodeText.IndexOfOutsideLiterals(line, '{', 0);
        if (open == -1)
            return false;
        int close = Brackets.FindClosingBracket(line, open);
        if (close == -1)
            return false;
        string accessors = StringUtils.RemoveWhitespace(line.Substring(open + 1, close - open - 1));
        return accessors.Length > 0 && accessors.EndsWith(';') && accessors.IndexOf('{') == -1 && accessors.IndexOf("=>", StringComparison.Ordinal) == -1;
    }

    /// <summary>
    /// A member without a body: abstract/extern/expression-bodied, or (the converter has already dropped the ';')
    /// a source line that ends with ';' (interface members, partial and abstract declarations).
    /// </summary>
    public static bool IsBodyless(string line)
    {
        // a class or structure auto-property has accessors (unless abstract or extern)
        if (IsAutoProperty(line) && ConversionScope.Instance.CurrentTypeCategory != TypeKind.InterfaceType)
            return CodeText.IndexOfWordOutsideLiterals(line, "abstract", 0, true) > -1 || CodeText.IndexOfWordOutsideLiterals(line, "extern", 0, true) > -1;
        if (DeclarationParser.IsBodiless(line))
            return true;
        string original = ConversionState.OriginalLine ?? "";
        Comments.SplitTrailingComment(ref original, out _);
        original = original.TrimEnd();
        return original.EndsWith(';') && CodeText.IndexOfOutsideLiterals(original, "{", 0, true) == -1;
    }

    /// <summary>
    /// Declarations VB cannot express at all: unsafe members, pointer and function-pointer types, ref structs.
    /// </summary>
    public static bool IsUnconvertible(string line)
    {
        return CodeText.IndexOfWordOutsideLiterals(line, "unsafe", 0, true) > -1 || CodeText.IndexOfOutsideLiterals(line, "delegate*", 0, true) > -1 ||
               CodeText.IndexOfOutsideLiterals(line, "ref struct", 0, true) > -1 || CodeText.IndexOfOutsideLiterals(line, "*", 0, true) > -1 && IsPointerDeclaration(line);
    }

    /// <summary>
    /// A user-defined compound assignment operator (`operator +=`), which VB has no counterpart for.
    /// </summary>
    public static bool IsCompoundAssignmentOperator(string line)
    {
        int index = CodeText.IndexOfWordOutsideLiterals(line, "operator", 0, true);
        if (index == -1)
            return false;
        string rest = line.Substring(index + "operator".Length).TrimStart();
        foreach (string op in CompoundAssignmentOperators)
        {
            if (rest.StartsWith(op, StringComparison.Ordinal))
                return true;
        }
        return false;
    }

    /// <summary>
    /// An instance (non-static) `operator ++` or `operator --`.
    /// </summary>
    public static bool IsInstanceIncrementOrDecrementOperator(string line)
    {
        int index = CodeText.IndexOfWordOutsideLiterals(line, "operator", 0, true);
        if (index == -1 || CodeText.IndexOfWordOutsideLiterals(line, "static", 0, true) > -1)
            return false;
        string rest = line.Substring(index + "operator".Length).TrimStart();
        return rest.StartsWith("++", StringComparison.Ordinal) || rest.StartsWith("--", StringComparison.Ordinal);
    }

    /// <summary>
    /// Nothing is left to convert: the line is empty, consumed ("ignore") or already a VB comment.
    /// </summary>
    public static bool IsComplete(string line)
    {
        string trimmed = line.Trim();
        return trimmed.Length == 0 || trimmed == "ignore" || trimmed.StartsWith(Comments.VBCommentToken, StringComparison.Ordinal);
    }

    /// <summary>
    /// Kinds that the general declaration switch converts even inside an interface (nested types);
    /// members (methods, properties, events) are converted by the interface-member path.
    /// </summary>
    public static bool IsInterfaceMemberType(StatementType type)
    {
        switch (type)
        {
            case StatementType.ClassHeader:
            case StatementType.StructureHeader:
            case StatementType.InterfaceHeader:
            case StatementType.EnumHeader:
            case StatementType.RecordHeader:
            case StatementType.DelegateDeclaration:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// A partial member declaration without a body (`partial void M();`).
    /// </summary>
    public static bool IsPartialMember(string line, bool isFollowedByBlock)
    {
        int partialIndex = CodeText.IndexOfWordOutsideLiterals(line, "partial", 0, true);
        int parenIndex = line.IndexOf('(');
        return !isFollowedByBlock && partialIndex > -1 && (parenIndex == -1 || partialIndex < parenIndex);
    }

    /// <summary>
    /// A partial event declaration (C# 14).
    /// </summary>
    public static bool IsPartialEvent(string line, bool isFollowedByBlock)
    {
        int partialIndex = CodeText.IndexOfWordOutsideLiterals(line, "partial", 0, true);
        int eventIndex = CodeText.IndexOfWordOutsideLiterals(line, "event", 0, true);
        return partialIndex > -1 && eventIndex > partialIndex;
    }

    /// <summary>
    /// `foreach (...)` or `await foreach (...)`.
    /// </summary>
    public static bool IsForEach(string line, out bool isAwaitForEach)
    {
        string trimmed = line.TrimStart();
        isAwaitForEach = StartsWithWord(trimmed, "await") && StartsWithWord(trimmed.Substring("await".Length).TrimStart(), CSharpKeywords.ForEach);
        return isAwaitForEach || StartsWithWord(trimmed, CSharpKeywords.ForEach);
    }

    /// <summary>
    /// A local function header (`int Twice(int x)` followed by its body); gives its return type, name and parameters.
    /// </summary>
    public static bool IsLocalFunction(string line, string typeName, out string returnType, out string name, out string parameters)
    {
        returnType = "";
        name = "";
        parameters = "";
        if (!DeclarationParser.IsLocalFunction(line))
            return false;
        int open = line.IndexOf('(');
        int close = open > -1 ? Brackets.FindClosingBracket(line, open) : -1;
        if (close == -1)
            return false;
        name = IdentifierHelper.ParseIdentifierBefore(line, open - 1);
        returnType = line.Substring(0, open).Trim();
        returnType = returnType.Substring(0, Math.Max(0, returnType.Length - name.Length)).Trim();
        parameters = line.Substring(open + 1, close - open - 1);
        return name.Length > 0;
    }

    /// <summary>
    /// Notes for statement syntax that has no VB counterpart: switch expressions and ref locals.
    /// </summary>
    public static void CheckUnsupported(string line)
    {
        int switchIndex = CodeText.IndexOfWordOutsideLiterals(line, "switch", 0, true);
        if (switchIndex > 0 && !StartsWithWord(line.TrimStart(), "switch"))
            ConversionNotes.Add(WarningKind.UnsupportedFeature);
        else if (CodeText.IndexOfOutsideLiterals(line, "= ref ", 0, true) > -1 || StartsWithWord(line.TrimStart(), "ref"))
            ConversionNotes.Add(WarningKind.UnsupportedFeature);
    }

    private static bool IsPointerDeclaration(string line)
    {
        int star = CodeText.IndexOfOutsideLiterals(line, "*", 0, true);
        return star > 0 && IdentifierHelper.IsIdentifierCharacter(line[star - 1]) && star + 1 < line.Length && (line[star + 1] == ' ' || line[star + 1] == '*');
    }

    private static bool StartsWithWord(string text, string word)
    {
        return text.StartsWith(word, StringComparison.Ordinal) && (text.Length == word.Length || !IdentifierHelper.IsIdentifierCharacter(text[word.Length]));
    }
}
