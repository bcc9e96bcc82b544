using System;
using System.Collections.Generic;

/// <summary>Pre-pass helpers: #if branches, type-name qualification and splitting.</summary>
internal static class CodeHelper
{
    /// <summary>The #if that ends before `fromLine` has an #else or #elif branch.</summary>
    public static bool HasAlternativeBranch(List<string> lines, int fromLine)
    {
        int depth = 0;
        for (int index = fromLine; index < lines.Count; index++)
        {
            string text = lines[index].Trim();
            if (text.StartsWith("#if", StringComparison.OrdinalIgnoreCase))
            {
                depth++;
            }
            else if (text.StartsWith("#endif", StringComparison.OrdinalIgnoreCase) || text.StartsWith("#End If", StringComparison.OrdinalIgnoreCase))
            {
                if (depth == 0)
                {
                    return false;
                }
                depth--;
            }
            else if (depth == 0 && (text.StartsWith("#else", StringComparison.OrdinalIgnoreCase) || text.StartsWith("#elif", StringComparison.OrdinalIgnoreCase) || text.StartsWith("#ElseIf", StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>Enum member value as an expression (trimmed, without a trailing long suffix).</summary>
    public static string NormalizeExpression(string value)
    {
        string text = value.Trim();
        return text.Length > 1 && char.IsDigit(text[^2]) && (text.EndsWith('L') || text.EndsWith('l')) ? text.Substring(0, text.Length - 1) : text;
    }

    /// <summary>Full name of a user type, or the name as written.</summary>
    public static string QualifyTypeName(string name)
    {
        ClassScope type = SymbolTable.Instance.FindTypeByName(name);
        return type == null ? name : type.FullName;
    }
}

/// <summary>Pre-pass line normalisation.</summary>
internal static class LinePreprocessor
{
    public static void RemoveAttributes(ref string line)
    {
        string text = line.TrimStart();
        while (text.StartsWith('['))
        {
            int closeIndex = Brackets.FindClosingBracket(text, 0);
            if (closeIndex == -1)
            {
                break;
            }
            text = text.Substring(closeIndex + 1).TrimStart();
        }
        line = CodeText.GetLeadingWhitespace(line) + text;
    }

    /// <summary>Drop `global::` qualifiers and tabs inside the line.</summary>
    public static void NormalizeLine(ref string line)
    {
        string indent = CodeText.GetLeadingWhitespace(line);
        line = indent + CodeText.ReplaceWordOutsideLiterals(line.Substring(indent.Length), "global::", "", true, true).Replace('\t', ' ');
    }

    /// <summary>Replace `using` alias names by their targets.</summary>
    public static void ApplyAliases(ref string line, Dictionary<string, string> aliases)
    {
        foreach (KeyValuePair<string, string> alias in aliases)
        {
            if (CodeText.IndexOfWordOutsideLiterals(line, alias.Key, 0, true) > -1)
            {
                line = CodeText.ReplaceWordOutsideLiterals(line, alias.Key, alias.Value, true, true);
            }
        }
    }

    /// <summary>Join the following lines while parentheses are open (a header spread over lines).</summary>
    public static void JoinContinuedLines(ref string line, List<string> lines, int lineIndex, ref string comment)
    {
        int nextIndex = lineIndex + 1;
        while (OpenBrackets(line) > 0 && nextIndex < lines.Count)
        {
            string nextLine = lines[nextIndex];
            Comments.SplitTrailingComment(ref nextLine, out string nextComment);
            line = line.TrimEnd() + " " + nextLine.Trim();
            comment += nextComment;
            lines[nextIndex] = "ignore";
            nextIndex++;
        }
        line = line.TrimEnd(';', ' ');
    }

    private static int OpenBrackets(string line)
    {
        int count = 0;
        foreach (char current in line)
        {
            count += current == '(' ? 1 : current == ')' ? -1 : 0;
        }
        return count;
    }

    public static void StripEnumAttributes(ref string line, out bool hadAttributes)
    {
        string original = line;
        List<string> members = CodeText.SplitAtTopLevel(line, ',', false);
        for (int index = 0; index < members.Count; index++)
        {
            string member = members[index];
            RemoveAttributes(ref member);
            members[index] = member.Trim();
        }
        line = string.Join(", ", members);
        hadAttributes = line.Length != original.Replace(" ", "").Length && original.Contains('[');
    }

    /// <summary>An event declaration with an initializer spread over lines: join it.</summary>
    public static void JoinEventLines(ref string line, List<string> lines, int lineIndex)
    {
        string comment = "";
        JoinContinuedLines(ref line, lines, lineIndex, ref comment);
    }
}

/// <summary>Puts braces that open or close a block (of a type, namespace, constructor, method or operator) on their own lines before the pre-pass reads them.</summary>
internal static class LinePreparer
{
    public static void Prepare(List<string> lines)
    {
        for (int index = 0; index < lines.Count; index++)
        {
            string line = lines[index];
            string indent = CodeText.GetLeadingWhitespace(line);
            string code = line.Trim();
            Comments.SplitTrailingComment(ref code, out string comment);
            code = code.Trim();
            if (code.Length > 1 && code.EndsWith('{') && Brackets.FindClosingBracket(code, code.Length - 1) == -1 && CodeText.IndexOfOutsideLiterals(code, "{", 0) == code.Length - 1)
            {
                lines[index] = indent + code.Substring(0, code.Length - 1).TrimEnd() + comment;
                lines.Insert(index + 1, indent + "{");
            }
            else if (code.Length > 1 && code.Contains('{') && DeclarationParser.Categorize(code, false, "", false, out _) is StatementType.ClassHeader or StatementType.StructureHeader or StatementType.InterfaceHeader or StatementType.EnumHeader or StatementType.NamespaceStatement or StatementType.ConstructorMethodHeader or StatementType.StandardMethodHeader or StatementType.OperatorMethodHeader)
            {
                int braceIndex = CodeText.IndexOfOutsideLiterals(code, "{", 0);
                int closeIndex = Brackets.FindClosingBracket(code, braceIndex);
                string body = code.Substring(braceIndex + 1, (closeIndex > -1 ? closeIndex : code.Length) - braceIndex - 1).Trim();
                lines[index] = indent + code.Substring(0, braceIndex).TrimEnd() + comment;
                lines.Insert(index + 1, indent + "{");
                if (body.Length > 0)
                {
                    lines.Insert(index + 2, indent + body);
                }
                if (closeIndex > -1)
                {
                    lines.Insert(index + (body.Length > 0 ? 3 : 2), indent + code.Substring(closeIndex));
                }
            }
            else if (code.Length > 1 && code[0] == '}' && code[1] != ')' && code[1] != ';' && code[1] != ',')
            {
                lines[index] = indent + "}";
                lines.Insert(index + 1, indent + code.Substring(1).TrimStart() + comment);
            }
        }
    }
}

/// <summary>The file that declares each user type (per pre-pass run).</summary>
internal static class TypeRegistry
{
    private static readonly Dictionary<string, string> fileNames = [];

    public static void Clear() => fileNames.Clear();

    public static void Register(string fileName, string typeName) => fileNames[typeName] = fileName;
}

/// <summary>Derived type to base type records from the Types pass.</summary>
internal sealed class InheritanceMap
{
    private readonly Dictionary<string, HashSet<string>> _baseTypes = [];

    public static InheritanceMap Instance { get; } = new InheritanceMap();

    public void Add(string baseName, string qualifiedBaseName, string derivedName, int arity)
    {
        _baseTypes.TryAdd(derivedName, []);
        _baseTypes[derivedName].Add(TypeAnalysis.WithArity(qualifiedBaseName, arity));
    }
}

/// <summary>Members inherited from user base types.</summary>
internal static class BaseTypeLoader
{
    /// <summary>Copy the non-private events of the user base class into the type.</summary>
    public static void LoadMembers(ClassScope type)
    {
        if (type == null || type.BaseType == null)
        {
            return;
        }
        ClassScope baseType = SymbolTable.Instance.FindTypeByName(type.BaseType.Name + type.BaseType.Arguments);
        if (baseType != null)
        {
            SymbolTable.Instance.InheritEvents(baseType.FullName, "", "", type.FullName);
        }
    }

    /// <summary>Resolve a base class that is not a user type in the loaded assemblies.</summary>
    public static void LoadBaseClass(string name, string typeArguments, int arity)
    {
        if (SymbolTable.Instance.FindType(name, arity) == null)
        {
            InstantVBLogic.OperationSupport.Instance.FindType(name, arity);
        }
    }

    /// <summary>Resolve a base interface that is not a user interface in the loaded assemblies.</summary>
    public static void LoadInterface(string name, string fullName, List<string> typeArguments)
    {
        int arity = typeArguments == null ? 0 : typeArguments.Count;
        if (!SymbolTable.Instance.IsInterface(name, arity))
        {
            InstantVBLogic.OperationSupport.Instance.FindType(fullName, arity);
        }
    }
}

/// <summary>The other parts of partial types, as registered by the Types pass of earlier files.</summary>
internal sealed class PartialTypeMap
{
    public static PartialTypeMap Instance { get; } = new PartialTypeMap();

    public bool IsLoaded => SymbolTable.Instance.HasTypes;

    /// <summary>Access and base class of a partial type already registered from another file.</summary>
    public bool TryGetPartner(string fullName, out string access, out string baseName)
    {
        ClassScope partner = SymbolTable.Instance.FindTypeExact(fullName, ConversionScope.Instance.CurrentTypeArity);
        access = partner == null ? "" : partner.BaseTypeName;
        baseName = partner?.BaseType == null ? "" : partner.BaseType.Name;
        return partner != null && partner.IsInheritable;
    }
}

/// <summary>Field lines of the Members pass: canonical form.</summary>
internal static class FieldNormalizer
{
    /// <summary>Drop attributes, a trailing `;` and the modifiers `new`, `volatile`, `unsafe` and `fixed`.</summary>
    public static void Normalize(ref string line)
    {
        LinePreprocessor.RemoveAttributes(ref line);
        string indent = CodeText.GetLeadingWhitespace(line);
        string[] words = line.Trim().TrimEnd(';', ' ').Split(' ');
        List<string> kept = [];
        bool inModifiers = true;
        foreach (string word in words)
        {
            inModifiers = inModifiers && word is "public" or "private" or "protected" or "internal" or "static" or "readonly" or "const" or "new" or "volatile" or "unsafe" or "fixed";
            if (!inModifiers || word is not ("new" or "volatile" or "unsafe" or "fixed"))
            {
                kept.Add(word);
            }
        }
        line = indent + string.Join(" ", kept);
    }
}

/// <summary>Field declarations of the Members pass: register each declared field.</summary>
internal static class InitializerHelper
{
    /// <summary>Register the fields the line declares (the types as VB names).</summary>
    public static void Process(ref string line, bool isClassLevel)
    {
        List<string> declarators = CodeText.SplitAtTopLevel(line, ',', true);
        if (declarators.Count == 0 || !isClassLevel)
        {
            return;
        }
        string typeText = DeclarationParser.GetReturnType(StripInitializer(declarators[0]));
        bool isStatic = CodeText.IndexOfWordOutsideLiterals(line, "static", 0, true) > -1;
        bool isConstant = CodeText.IndexOfWordOutsideLiterals(line, "const", 0, true) > -1;
        CodeParser.SplitTypeName(typeText, out string typeName, out string typeArguments, out string arraySuffix);
        string vbTypeArguments = typeArguments.Length > 0 ? GenericsHelper.ConvertGenericArgumentSyntax(typeArguments) : "";
        for (int index = 0; index < declarators.Count; index++)
        {
            string declarator = StripInitializer(declarators[index]);
            string name = index == 0 ? DeclarationParser.GetMemberName(declarator) : declarator.Trim();
            if (name.Length > 0)
            {
                SymbolTable.Instance.AddField(name, false, ConversionScope.Instance.GetCurrentTypeShortName(), PostConversionAction.ToVBTypeName(typeName), isStatic, isConstant, vbTypeArguments, CodeParser.ConvertArrayRank(arraySuffix), true, false);
            }
        }
    }

    private static string StripInitializer(string declarator)
    {
        int equalsIndex = CodeText.IndexOfOutsideLiterals(declarator, "=", 0);
        return equalsIndex > -1 ? declarator.Substring(0, equalsIndex).TrimEnd() : declarator;
    }
}

/// <summary>Removes locals from a local list.</summary>
internal static class LocalRegistry
{
    public static void RemoveLocal(string name, List<VariableSymbol> locals) => locals.RemoveAll(local => local._name == name);
}

/// <summary>Overload bookkeeping when a method is registered.</summary>
internal static class OverloadTracker
{
    /// <summary>Drop an earlier registration of the same member (same name and parameter types) from its type.</summary>
    public static void RegisterMethod(EventConversion method, Dictionary<string, List<EventConversion>> methods, string extendedTypeName)
    {
        string typeName = extendedTypeName.Length > 0 ? extendedTypeName : ConversionScope.Instance.CurrentTypeName;
        if (methods.TryGetValue(typeName, out List<EventConversion> typeMethods))
        {
            typeMethods.RemoveAll(existing => existing.Signature._name == method.Signature._name && existing.Signature.IsProperty == method.Signature.IsProperty && SameParameters(existing, method));
        }
    }

    public static bool SameParameters(EventConversion first, EventConversion second)
    {
        IReadOnlyList<string> firstTypes = first.GenericParameters ?? [];
        IReadOnlyList<string> secondTypes = second.GenericParameters ?? [];
        if (firstTypes.Count != secondTypes.Count)
        {
            return false;
        }
        for (int index = 0; index < firstTypes.Count; index++)
        {
            if (firstTypes[index] != secondTypes[index])
            {
                return false;
            }
        }
        return true;
    }
}
