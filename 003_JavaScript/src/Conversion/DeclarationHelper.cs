using System.Collections.Generic;
using InstantVBLogic.Utilities.SourceObjects;

// Declaration and argument-list helpers of the main pass: modifiers VB lacks, initializers converted to the
// declared type, named arguments, collection initializer items, using-alias replacement and attribute sections.
internal static class DeclarationHelper
{
    // Removes the C# modifiers a VB member declaration has no counterpart for ("required" gets a note).
    public static void RemoveUnsupportedModifiers(ref string line)
    {
        foreach (string modifier in new[] { "required", "unsafe", "file" })
        {
            int index = CodeText.IndexOfWordOutsideLiterals(line, modifier + " ", 0, true);
            if (index > -1 && (line.IndexOf('(') == -1 || index < line.IndexOf('(')))
            {
                line = line.Remove(index, modifier.Length + 1);
                if (modifier == "required")
                    ConversionNotes.Add(WarningKind.NoEquivalentToWord, modifier);
            }
        }
    }

    // Converts the initializer of a field or property ("value", or " = value;" after an auto-property) to the declared type.
    public static bool ConvertInitializer(ref string initializer, string typeName, string typeArguments, string arraySuffix)
    {
        string value = initializer.Trim();
        bool hasEquals = value.StartsWith('=');
        bool hasSemicolon = value.EndsWith(';');
        value = value.TrimStart('=').TrimEnd(';').Trim();
        // An array creation "new T[n] {...}": its items are converted to the element type.
        int braceIndex = arraySuffix.Length > 0 && value.StartsWith("new ", System.StringComparison.Ordinal) ? CodeParser.FindInitializerBrace(value, 0) : -1;
        int closeBraceIndex = braceIndex > -1 ? Brackets.FindClosingBracket(value, braceIndex) : -1;
        if (closeBraceIndex > -1)
            ConvertCollectionInitializerItems(ref value, typeName + typeArguments, CollectionInitializerKind.ArrayType, braceIndex, ref closeBraceIndex);
        else if (value.Length == 0 || !new DeclaredTypeInfo(typeName, typeArguments, arraySuffix).TryConvertValue(ref value))
            return false;

        initializer = (hasEquals ? " = " : "") + value + (hasSemicolon ? ";" : "");
        return true;
    }

    // Removes a C# "readonly" member modifier (VB has no read-only struct members); true if one was removed.
    public static bool RemoveReadOnlyModifier(ref string line)
    {
        int index = CodeText.IndexOfWordOutsideLiterals(line, "readonly ", 0, true);
        if (index == -1 || line.IndexOf('(') > -1 && index > line.IndexOf('('))
            return false;

        line = line.Remove(index, "readonly ".Length);
        return true;
    }

    // Puts named arguments ("name: value") in parameter order. positions[i] is the parameter index of the i-th
    // argument as written (-1 when positional); arguments becomes the values in parameter order (omitted
    // parameters left empty). Returns true if there are named arguments; unresolved is set for an unknown name.
    public static bool ResolveNamedArguments(ref string arguments, int maximumArgumentCount, IReadOnlyList<ParameterSymbol> parameters, out List<int> positions, out bool unresolved)
    {
        positions = null;
        unresolved = false;
        List<string> items = CodeText.SplitAtTopLevel(arguments, ',');
        if (parameters == null || !items.Exists(item => NamedArgumentColon(item) > -1))
            return false;

        string[] ordered = new string[System.Math.Max(System.Math.Max(maximumArgumentCount, items.Count), parameters.Count)];
        int lastUsed = -1;
        positions = new List<int>();
        for (int index = 0; index < items.Count; index++)
        {
            string item = items[index].Trim();
            int colon = NamedArgumentColon(item);
            int parameterIndex = -1;
            if (colon > -1)
            {
                string name = item.Substring(0, colon).Trim().TrimStart('@');
                for (int candidate = 0; candidate < parameters.Count && parameterIndex == -1; candidate++)
                {
                    if (parameters[candidate]._name.TrimStart('@') == name)
                        parameterIndex = candidate;
                }
                if (parameterIndex == -1)
                {
                    unresolved = true;
                    return true;
                }
                item = item.Substring(colon + 1).Trim();
            }

            int slot = parameterIndex == -1 ? index : parameterIndex;
            ordered[slot] = item;
            lastUsed = System.Math.Max(lastUsed, slot);
            positions.Add(parameterIndex);
        }

        List<string> values = new List<string>();
        for (int slot = 0; slot <= lastUsed; slot++)
            values.Add(ordered[slot] ?? "");
        arguments = string.Join(", ", values);
        return true;
    }

    // Index of the ':' after the parameter name of a named argument ("count: 3"), or -1.
    private static int NamedArgumentColon(string argument)
    {
        string name = IdentifierHelper.ParseIdentifierAt(argument, 0);
        if (name.Length == 0)
            return -1;

        int colon = argument.IndexOf(name, System.StringComparison.Ordinal) + name.Length;
        while (colon < argument.Length && argument[colon] == ' ')
            colon++;
        return colon < argument.Length - 1 && argument[colon] == ':' && argument[colon + 1] != ':' ? colon : -1;
    }

    // Converts the items of a collection initializer {..} (braceIndex..closeBraceIndex) to the element type:
    // list and array items (the rows of a multi-dimensional array in turn), or the values of dictionary entries; C# index initializers "[key] = value"
    // become "{key, value}" entries. The items are separated by ", "; blanks inside the braces stay.
    public static void ConvertCollectionInitializerItems(ref string line, string elementType, CollectionInitializerKind kind, int braceIndex, ref int closeBraceIndex)
    {
        string content = line.Substring(braceIndex + 1, closeBraceIndex - braceIndex - 1);
        if (string.IsNullOrWhiteSpace(content))
            return;

        CodeParser.SplitTypeName(elementType, out string typeName, out string typeArguments, out string arraySuffix);
        DeclaredTypeInfo valueType = new DeclaredTypeInfo(typeName, typeArguments, arraySuffix);
        List<string> items = CodeText.SplitAtTopLevel(content, ',');
        for (int index = 0; index < items.Count; index++)
        {
            string item = items[index].Trim();
            if (kind == CollectionInitializerKind.DictionaryType)
            {
                string key, value;
                int equalsIndex = CodeText.IndexOfOutsideLiterals(item, '=', 0);
                if (item.StartsWith('[') && equalsIndex > -1 && Brackets.FindClosingBracket(item, 0) > -1)
                {
                    key = Brackets.GetContents(item, 0);
                    value = item.Substring(equalsIndex + 1).Trim();
                }
                else if (item.StartsWith('{') && Brackets.FindClosingBracket(item, 0) == item.Length - 1 && CodeText.SplitAtTopLevel(Brackets.GetContents(item, 0), ',').Count == 2)
                {
                    List<string> pair = CodeText.SplitAtTopLevel(Brackets.GetContents(item, 0), ',');
                    key = pair[0].Trim();
                    value = pair[1].Trim();
                }
                else
                    continue;

                valueType.TryConvertValue(ref value);
                items[index] = "{" + key + ", " + value + "}";
            }
            else
            {
                int rowClose = item.Length - 1;
                if (kind == CollectionInitializerKind.ArrayType && item.StartsWith('{') && Brackets.FindClosingBracket(item, 0) == rowClose)
                    ConvertCollectionInitializerItems(ref item, elementType, kind, 0, ref rowClose);
                else
                    valueType.TryConvertValue(ref item);
                items[index] = item;
            }
        }

        string newContent = content.Substring(0, content.Length - content.TrimStart().Length) + string.Join(", ", items) + content.Substring(content.TrimEnd().Length);
        line = line.Substring(0, braceIndex + 1) + newContent + line.Substring(closeBraceIndex);
        closeBraceIndex = braceIndex + 1 + newContent.Length;
    }

    // Replaces the names of recorded using aliases by their targets (alias -> target).
    public static void ReplaceUsingAliases(ref string line, Dictionary<string, string> aliases)
    {
        foreach (KeyValuePair<string, string> alias in aliases)
        {
            if (CodeText.IndexOfWordOutsideLiterals(line, alias.Key, 0, true) > -1)
                line = CodeText.ReplaceWordOutsideLiterals(line, alias.Key, alias.Value, true, true);
        }
    }

    // Takes the leading attribute sections ("[A] [B(x)]") off a declaration and returns them (with brackets).
    public static void ExtractAttributeSections(ref string declaration, out List<string> sections)
    {
        sections = new List<string>();
        string indent = CodeText.GetLeadingWhitespace(declaration);
        string rest = declaration.TrimStart();
        while (rest.StartsWith('['))
        {
            int close = Brackets.FindClosingBracket(rest, 0);
            if (close == -1)
                break;

            sections.Add(rest.Substring(0, close + 1));
            rest = rest.Substring(close + 1).TrimStart();
        }

        if (sections.Count > 0)
            declaration = indent + rest;
    }
}
