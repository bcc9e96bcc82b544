global using DeclarationParser = InstantVBLogic.Parsing.DeclarationParser;
using System;
using System.Collections.Generic;

namespace InstantVBLogic.Parsing;

/// <summary>C# declaration parsing: line categories, names, modifiers, type parameters, parameters, accessors, base lists.</summary>
internal static class DeclarationParser
{
    /// <summary>The parts of a declaration line.</summary>
    private sealed class Declaration
    {
        public readonly List<string> Modifiers = [];
        /// <summary>class, struct, interface, enum, record, delegate, event, operator, or "".</summary>
        public string Kind = "";
        public string Type = "";
        public string Name = "";
        /// <summary>Text after the name (type parameters, parameter list, accessors, initializer).</summary>
        public string After = "";
    }

    private static readonly HashSet<string> modifierWords = ["public", "private", "protected", "internal", "static", "readonly", "const", "volatile", "virtual", "override", "abstract", "sealed", "extern", "unsafe", "new", "partial", "async", "required", "file", "fixed", "ref"];
    private static readonly HashSet<string> kindWords = ["class", "struct", "interface", "enum", "record", "delegate", "event"];
    private static readonly HashSet<string> statementWords = ["return", "await", "throw", "yield", "else", "case", "default", "goto", "using", "lock", "if", "while", "for", "foreach", "switch", "do", "try", "catch", "finally", "break", "continue", "typeof", "nameof", "sizeof", "checked", "unchecked", "new", "this", "base", "get", "set", "init", "add", "remove", "value", "true", "false", "null", "var", "when", "where"];
    private static readonly string[] accessWords = ["public", "protected", "internal", "private"];
    private static readonly HashSet<string> knownOperators = [];

    // line parts

    private static string StripAttributes(string line)
    {
        string text = line.Trim();
        while (text.StartsWith('['))
        {
            int closeIndex = Brackets.FindClosingBracket(text, 0);
            if (closeIndex == -1)
            {
                break;
            }
            text = text.Substring(closeIndex + 1).TrimStart();
        }
        return text;
    }

    private static string LeadingWord(string text)
    {
        int end = 0;
        while (end < text.Length && IdentifierHelper.IsIdentifierCharacter(text[end]))
        {
            end++;
        }
        return text.Substring(0, end);
    }

    /// <summary>Length of the type at the start of the text (identifiers, '.', type arguments, tuples, '?', '*', array ranks).</summary>
    private static int TypeLength(string text)
    {
        int index = 0;
        if (text.StartsWith('('))
        {
            index = Brackets.FindClosingBracket(text, 0) + 1;
            if (index == 0)
            {
                return 0;
            }
        }
        else
        {
            while (index < text.Length && (IdentifierHelper.IsIdentifierCharacter(text[index]) || text[index] == '.' || text[index] == ':' || text[index] == '@'))
            {
                index++;
            }
            if (index < text.Length && (text[index] == '<' || CodeText.StartsWithAtIndex(text, index, "(Of ", false, true)))
            {
                int closeIndex = Brackets.FindClosingBracket(text, index);
                if (closeIndex == -1)
                {
                    return index;
                }
                index = closeIndex + 1;
                while (index < text.Length && text[index] == '.' || index < text.Length && IdentifierHelper.IsIdentifierCharacter(text[index]) && text[index - 1] != '>')
                {
                    index++;
                }
            }
        }
        while (index < text.Length && (text[index] == '?' || text[index] == '*' || text[index] == '[' || text[index] == '('))
        {
            if (text[index] == '[' || text[index] == '(')
            {
                int closeIndex = Brackets.FindClosingBracket(text, index);
                if (closeIndex == -1 || text.Substring(index + 1, closeIndex - index - 1).Trim(',', ' ').Length > 0)
                {
                    break;
                }
                index = closeIndex;
            }
            index++;
        }
        return index;
    }

    /// <summary>Length of a (possibly qualified) member name: `Name`, `IFoo.Name`, `IFoo&lt;T&gt;.Name`, `this`.</summary>
    private static int NameLength(string text)
    {
        int index = 0;
        while (index < text.Length)
        {
            int start = index;
            while (index < text.Length && (IdentifierHelper.IsIdentifierCharacter(text[index]) || text[index] == '@'))
            {
                index++;
            }
            if (index == start)
            {
                return start > 0 ? start - 1 : 0;
            }
            if (index < text.Length && (text[index] == '<' || CodeText.StartsWithAtIndex(text, index, "(Of ", false, true)))
            {
                int closeIndex = Brackets.FindClosingBracket(text, index);
                if (closeIndex > -1 && closeIndex + 1 < text.Length && text[closeIndex + 1] == '.')
                {
                    index = closeIndex + 2;
                    continue;
                }
                return index;
            }
            if (index < text.Length && text[index] == '.')
            {
                index++;
                continue;
            }
            return index;
        }
        return index;
    }

    private static Declaration Parse(string line)
    {
        string text = StripAttributes(line).TrimEnd(';', ' ');
        Declaration declaration = new();
        string word = LeadingWord(text);
        while (modifierWords.Contains(word) && text.Length > word.Length && char.IsWhiteSpace(text[word.Length]))
        {
            declaration.Modifiers.Add(word);
            text = text.Substring(word.Length).TrimStart();
            word = LeadingWord(text);
        }
        if (kindWords.Contains(word) && text.Length > word.Length && (char.IsWhiteSpace(text[word.Length]) || word == "delegate"))
        {
            declaration.Kind = word;
            text = text.Substring(word.Length).TrimStart();
            if (word == "record" && (LeadingWord(text) == "class" || LeadingWord(text) == "struct"))
            {
                text = text.Substring(LeadingWord(text).Length).TrimStart();
            }
            if (word != "delegate" && word != "event")
            {
                int nameLength = NameLength(text);
                declaration.Name = text.Substring(0, nameLength);
                declaration.After = text.Substring(nameLength);
                return declaration;
            }
            if (text.StartsWith('(') || text.StartsWith('{'))
            {
                return null;
            }
        }
        int typeLength = TypeLength(text);
        if (typeLength == 0)
        {
            return null;
        }
        if (text.Substring(0, typeLength).EndsWith("()") && LeadingWord(text.Substring(typeLength).TrimStart()).Length == 0)
        {
            typeLength -= 2; // `Name()` of a parameterless constructor, not an array type
        }
        declaration.Type = text.Substring(0, typeLength);
        string rest = text.Substring(typeLength);
        if (declaration.Type is "implicit" or "explicit")
        {
            rest = rest.TrimStart();
        }
        else if (rest.Length == 0 || !char.IsWhiteSpace(rest[0]))
        {
            declaration.After = rest;
            return declaration;
        }
        rest = rest.TrimStart();
        if (LeadingWord(rest) == "operator")
        {
            declaration.Kind = "operator";
            int parenIndex = rest.IndexOf('(');
            declaration.Name = parenIndex > -1 ? rest.Substring(0, parenIndex).Trim() : rest;
            declaration.After = parenIndex > -1 ? rest.Substring(parenIndex) : "";
            return declaration;
        }
        int length = NameLength(rest);
        declaration.Name = rest.Substring(0, length);
        declaration.After = rest.Substring(length);
        return declaration;
    }

    private static string ShortName(string name) => name.Substring(name.LastIndexOf('.') + 1);

    // categories

    /// <summary>Kind of declaration the line starts; StatementType.None for statements.</summary>
    public static StatementType Categorize(string line, bool isFollowedByBlock, string typeName, bool inInterface, out bool isConstantField)
    {
        isConstantField = false;
        string text = StripAttributes(line).TrimEnd(';', ' ');
        if (text.Length == 0 || text[0] == '#' || text.StartsWith("//", StringComparison.Ordinal) || text[0] == '{' || text[0] == '}')
        {
            return StatementType.None;
        }
        string word = LeadingWord(text);
        if (word == "using" && text.Length > 5)
        {
            string rest = text.Substring(5).TrimStart();
            return rest.StartsWith('(') || LeadingWord(rest) is "var" or "await" ? StatementType.None : StatementType.UsingDirective;
        }
        if (word == "namespace")
        {
            return StatementType.NamespaceStatement;
        }
        if (text[0] == '~')
        {
            return StatementType.StandardMethodHeader;
        }
        if (word == "extension" && text.Substring(word.Length).TrimStart().StartsWith('('))
        {
            return StatementType.ExtensionBlock;
        }
        Declaration declaration = Parse(text);
        if (declaration == null || statementWords.Contains(declaration.Type))
        {
            return StatementType.None;
        }
        string after = declaration.After.TrimStart();
        switch (declaration.Kind)
        {
            case "class":
                return StatementType.ClassHeader;
            case "struct":
                return StatementType.StructureHeader;
            case "interface":
                return StatementType.InterfaceHeader;
            case "enum":
                return StatementType.EnumHeader;
            case "record":
                return StatementType.RecordHeader;
            case "delegate":
                return StatementType.DelegateDeclaration;
            case "event":
                return isFollowedByBlock || after.StartsWith('{') ? StatementType.CustomEventHeader : StatementType.EventDeclaration;
            case "operator":
                return StatementType.OperatorMethodHeader;
        }
        if (declaration.Name.Length == 0)
        {
            if (after.StartsWith('(') && (declaration.Type == typeName || typeName.Length == 0 && declaration.Modifiers.Count > 0))
            {
                bool hasBody = isFollowedByBlock || after.Contains("=>", StringComparison.Ordinal) || after.EndsWith('}');
                return declaration.Modifiers.Contains("partial") && !hasBody ? StatementType.PartialConstructorDefinition : StatementType.ConstructorMethodHeader;
            }
            return StatementType.None;
        }
        if (IsIndexerName(declaration.Name) && after.StartsWith('['))
        {
            return StatementType.PropertyMethodHeader;
        }
        if (after.StartsWith('(') || after.StartsWith('<'))
        {
            return declaration.Modifiers.Contains("extern") ? StatementType.APIDeclaration : StatementType.StandardMethodHeader;
        }
        if (after.StartsWith('{') || after.StartsWith("=>", StringComparison.Ordinal))
        {
            return StatementType.PropertyMethodHeader;
        }
        if (after.Length == 0 && isFollowedByBlock && !declaration.Modifiers.Contains("const"))
        {
            return StatementType.PropertyMethodHeader;
        }
        if (after.Length == 0 || after[0] == '=' || after[0] == ',' || after[0] == '[')
        {
            isConstantField = declaration.Modifiers.Contains("const");
            return StatementType.FieldDeclaration;
        }
        return StatementType.None;
    }

    public static bool IsTypeDeclaration(string line)
    {
        Declaration declaration = Parse(line);
        return declaration != null && declaration.Kind is "class" or "struct" or "interface" or "enum" or "record" or "delegate";
    }

    /// <summary>A local-style declaration: no modifiers, a type, a name and an initializer.</summary>
    public static bool IsLocalDeclaration(string line)
    {
        Declaration declaration = Parse(line);
        return declaration != null && declaration.Kind.Length == 0 && declaration.Modifiers.Count == 0 && declaration.Name.Length > 0 && !statementWords.Contains(declaration.Type) && declaration.After.TrimStart().StartsWith('=') && !declaration.After.TrimStart().StartsWith("=>", StringComparison.Ordinal);
    }

    /// <summary>The statement declares no variable (e.g. "x=foo;" or "return x;" rather than "int x=foo;").</summary>
    public static bool DeclaresNoVariable(string statement)
    {
        Declaration declaration = Parse(statement);
        return declaration == null || declaration.Name.Length == 0 || declaration.Type is "return" or "throw" || declaration.Type == "await" && declaration.Name != "using";
    }

    public static bool IsEventMember(string line) => Parse(line)?.Kind == "event";

    public static bool IsReadonlyMember(string line) => Parse(line)?.Modifiers.Contains("readonly") == true;

    /// <summary>Explicit interface implementation: the member name is qualified.</summary>
    public static bool HasQualifiedName(string header)
    {
        Declaration declaration = Parse(header);
        return declaration != null && declaration.Name.Contains('.');
    }

    public static bool IsIndexer(string line)
    {
        Declaration declaration = Parse(line);
        return declaration != null && IsIndexerName(declaration.Name) && declaration.After.TrimStart().StartsWith('[');
    }

    /// <summary>`this` (or `Me` once the converter replaced it), possibly qualified by an interface.</summary>
    private static bool IsIndexerName(string name) => ShortName(name) is "this" or "Me";

    /// <summary>
    /// The member has no body block on the following lines: abstract/extern, `=>`, inline `{...}`, or a `;` at its end
    /// (also when the caller trimmed the `;`: the original source line of the member ends with it).
    /// </summary>
    public static bool IsBodiless(string line)
    {
        string text = line.TrimEnd();
        Declaration declaration = Parse(text);
        return text.EndsWith(';') || text.EndsWith('}') || CodeText.IndexOfOutsideLiterals(text, "=>", 0) > -1 || declaration != null && (declaration.Modifiers.Contains("abstract") || declaration.Modifiers.Contains("extern") || OriginalLineEndsDeclaration(GetMemberName(text)));
    }

    private static bool OriginalLineEndsDeclaration(string memberName)
    {
        string original = ConversionState.OriginalLine;
        Comments.SplitTrailingComment(ref original, out _);
        original = original.TrimEnd();
        return memberName.Length > 0 && original.EndsWith(';') && CodeText.IndexOfWordOutsideLiterals(original, memberName, 0, true) > -1;
    }

    /// <summary>A method header met while another member is open (a local function).</summary>
    public static bool IsLocalFunction(string line)
    {
        Declaration declaration = Parse(line);
        string memberName = ConversionScope.Instance.MemberName;
        return declaration != null && declaration.Kind.Length == 0 && declaration.Name.Length > 0 && declaration.After.TrimStart().StartsWith('(') && memberName.Length > 0 && memberName != ShortName(declaration.Name);
    }

    /// <summary>Members VB has no counterpart for: ref returns, static abstract/virtual interface members.</summary>
    public static bool IsUnsupportedMember(string line)
    {
        Declaration declaration = Parse(line);
        return declaration != null && (declaration.Modifiers.Contains("ref") || declaration.Modifiers.Contains("static") && (declaration.Modifiers.Contains("abstract") || declaration.Modifiers.Contains("virtual")));
    }

    /// <summary>Operator declared earlier in the current type.</summary>
    public static bool IsKnownOperator(string line) => knownOperators.Contains(OperatorKey(line));

    public static void RecordOperator(string line) => knownOperators.Add(OperatorKey(line));

    private static string OperatorKey(string line) => ConversionScope.Instance.CurrentTypeName + ":" + StringUtils.RemoveWhitespace(StripAttributes(line));

    /// <summary>Definition part of a partial method (the implementation part is registered).</summary>
    internal static bool IsPartialDefinition(string line, bool isFollowedByBlock)
    {
        Declaration declaration = Parse(line);
        return declaration != null && declaration.Modifiers.Contains("partial") && !isFollowedByBlock && CodeText.IndexOfOutsideLiterals(line, "=>", 0) == -1 && !line.TrimEnd().EndsWith('}');
    }

    /// <summary>The header ends with `{` (its block opens on this line).</summary>
    public static bool OpensBlock(string line) => line.TrimEnd().EndsWith('{');

    /// <summary>`await` at this index is the operator (followed by an operand), not an identifier.</summary>
    public static bool IsAwaitOperator(string line, int index)
    {
        int after = index + "await".Length;
        if (after >= line.Length || !char.IsWhiteSpace(line[after]) || index > 0 && IdentifierHelper.IsIdentifierCharacter(line[index - 1]))
        {
            return false;
        }
        char next = CodeText.NextNonWhitespaceChar(line, after);
        return next != '=' && next != ';' && next != ',' && next != ')' && next != '.' && next != '\0' || CodeText.StartsWithAtIndex(line, after, "==", true, true);
    }

    public static bool IsExpressionBodied(string header, out int arrowIndex)
    {
        arrowIndex = CodeText.IndexOfOutsideLiterals(header, "=>", 0);
        return arrowIndex > -1;
    }

    // names

    public static string GetMemberName(string header)
    {
        Declaration declaration = Parse(header);
        if (declaration == null)
        {
            return "";
        }
        if (declaration.Name.Length == 0)
        {
            return declaration.After.TrimStart().StartsWith('(') ? declaration.Type : "";
        }
        return ShortName(declaration.Name);
    }

    public static string GetDelegateName(string line) => Parse(line)?.Kind == "delegate" ? GetMemberName(line) : "";

    /// <summary>Return (or property/field/delegate) type as written.</summary>
    public static string GetReturnType(string header)
    {
        Declaration declaration = Parse(header);
        return declaration == null || declaration.Name.Length == 0 ? "" : declaration.Type;
    }

    /// <summary>Name after a type keyword (C# or VB: class/Class, struct/Structure, interface/Interface, enum/Enum).</summary>
    private static string GetTypeName(string line, string keyword, string vbKeyword)
    {
        int index = CodeText.IndexOfWordOutsideLiterals(line, keyword, 0, true);
        string found = keyword;
        if (index == -1)
        {
            index = CodeText.IndexOfWordOutsideLiterals(line, vbKeyword, 0, true);
            found = vbKeyword;
        }
        if (index == -1)
        {
            return "";
        }
        string rest = line.Substring(index + found.Length).TrimStart();
        if (found == "record" && LeadingWord(rest) is "class" or "struct")
        {
            rest = rest.Substring(LeadingWord(rest).Length).TrimStart();
        }
        return rest.Substring(0, NameLength(rest)).TrimStart('@');
    }

    public static string GetClassName(string line) => GetTypeName(line, "class", "Class");
    public static string GetStructName(string line) => GetTypeName(line, "struct", "Structure");
    public static string GetInterfaceName(string line) => GetTypeName(line, "interface", "Interface");
    public static string GetEnumName(string line) => GetTypeName(line, "enum", "Enum");

    public static string GetNamespaceName(string line)
    {
        string text = line.Trim();
        return text.Substring(text.IndexOf(' ') + 1).Trim().TrimEnd(';', '{', ' ');
    }

    public static void GetEventTypeAndName(string line, out string typeName, out string eventName)
    {
        Declaration declaration = Parse(line);
        bool isEvent = declaration?.Kind == "event";
        typeName = isEvent ? declaration.Type : "";
        eventName = isEvent ? ShortName(declaration.Name) : "";
    }

    public static string GetEventName(string line)
    {
        // the converter asks after turning the modifiers into VB ("Private event x y"): the event clause decides
        int eventIndex = CodeText.IndexOfWordOutsideLiterals(line, "event", 0, true);
        GetEventTypeAndName(eventIndex > -1 ? line.Substring(eventIndex) : line, out _, out string eventName);
        return eventName;
    }

    /// <summary>Access modifier words in source order ("public", "protected internal"...), or "".</summary>
    public static string GetAccessModifier(string line)
    {
        Declaration declaration = Parse(line);
        return declaration == null ? "" : string.Join(" ", declaration.Modifiers.FindAll(modifier => Array.IndexOf(accessWords, modifier) > -1));
    }

    public static bool HasAccessModifier(string line) => GetAccessModifier(line).Length > 0;

    // type parameters and base lists

    /// <summary>Names in a type parameter list "T, in U, out V" (attributes and variance removed).</summary>
    public static List<string> SplitTypeParameters(string list)
    {
        List<string> names = [];
        foreach (string item in CodeText.SplitAtTopLevel(list, ',', true))
        {
            string name = StripAttributes(item);
            if (LeadingWord(name) is "in" or "out")
            {
                name = name.Substring(3).TrimStart();
            }
            names.Add(name.Trim());
        }
        return names;
    }

    /// <summary>Type parameters of a type or method header, and its `where` constraints.</summary>
    public static void GetTypeParameters(string line, out List<string> typeParameters, out Dictionary<string, List<string>> constraints)
    {
        typeParameters = null;
        constraints = null;
        string text = line;
        int whereIndex = CodeText.IndexOfWordOutsideLiterals(text, "where", 0, true);
        if (whereIndex > -1)
        {
            constraints = [];
            foreach (string clause in text.Substring(whereIndex).Split("where ", StringSplitOptions.RemoveEmptyEntries))
            {
                int colonIndex = clause.IndexOf(':');
                if (colonIndex > 0)
                {
                    List<string> parts = [];
                    foreach (string part in CodeText.SplitAtTopLevel(clause.Substring(colonIndex + 1).Trim().TrimEnd('{', ';', ' '), ',', true))
                    {
                        parts.Add(part.Trim());
                    }
                    constraints[clause.Substring(0, colonIndex).Trim()] = parts;
                }
            }
            text = text.Substring(0, whereIndex);
        }
        Declaration declaration = Parse(text);
        if (declaration == null)
        {
            return;
        }
        string after = declaration.Name.Length > 0 ? declaration.After.TrimStart() : "";
        if (after.StartsWith('<'))
        {
            int closeIndex = Brackets.FindClosingBracket(after, 0);
            if (closeIndex > 0)
            {
                typeParameters = SplitTypeParameters(after.Substring(1, closeIndex - 1));
            }
        }
    }

    /// <summary>Type parameters of a type header (null when not generic).</summary>
    public static List<string> GetTypeParameterNames(string line)
    {
        GetTypeParameters(line, out List<string> typeParameters, out _);
        return typeParameters;
    }

    /// <summary>
    /// Base list of a type header: the base class (first entry of a class that is not an interface), all entries,
    /// and the interfaces.
    /// </summary>
    public static void ParseInheritance(string line, TypeKind kind, out string baseName, out List<BaseTypeReference> baseTypes, out string baseTypeArguments, out List<string> baseTypeArgumentList, out List<string> interfaceNames)
    {
        baseName = "";
        baseTypes = null;
        baseTypeArguments = "";
        baseTypeArgumentList = null;
        interfaceNames = null;
        Declaration declaration = Parse(line);
        if (declaration == null)
        {
            return;
        }
        string after = declaration.After;
        int colonIndex = CodeText.IndexOfOutsideLiterals(after, ":", 0);
        if (colonIndex == -1 || CodeText.IndexOfWordOutsideLiterals(after.Substring(0, colonIndex), "where", 0, true) > -1)
        {
            return; // no base list: a colon after `where` is a constraint's
        }
        string list = after.Substring(colonIndex + 1);
        int whereIndex = CodeText.IndexOfWordOutsideLiterals(list, "where", 0, true);
        if (whereIndex > -1)
        {
            list = list.Substring(0, whereIndex);
        }
        baseTypes = [];
        interfaceNames = [];
        foreach (string item in CodeText.SplitAtTopLevel(list.Trim().TrimEnd('{', ' '), ',', true))
        {
            string entry = item.Trim();
            int parenIndex = entry.IndexOf('(');
            if (parenIndex > 0 && entry.IndexOf('<') is int angleIndex && (angleIndex == -1 || angleIndex > parenIndex))
            {
                entry = entry.Substring(0, parenIndex).Trim();
            }
            if (entry.Length == 0)
            {
                continue;
            }
            CodeParser.SplitTypeName(entry, out string name, out string typeArguments, out _);
            List<string> arguments = typeArguments.Length > 0 ? [.. GenericsHelper.GetTypeArgumentList(typeArguments)] : [];
            BaseTypeReference reference = new(CodeHelper.QualifyTypeName(name), name, typeArguments, arguments);
            baseTypes.Add(reference);
            if (kind == TypeKind.ClassType && baseTypes.Count == 1 && !IsInterface(name, arguments.Count) && !LooksLikeInterfaceName(name))
            {
                baseName = name;
                baseTypeArguments = typeArguments;
                baseTypeArgumentList = arguments;
            }
            else
            {
                interfaceNames.Add(entry);
            }
        }
    }

    private static bool LooksLikeInterfaceName(string name)
    {
        string shortName = ShortName(name);
        return shortName.Length > 1 && shortName[0] == 'I' && char.IsUpper(shortName[1]);
    }

    /// <summary>A user or .NET interface.</summary>
    public static bool IsInterface(string name, int arity) => SymbolTable.Instance.IsInterface(name, arity) || OperationSupport.Instance.IsCoreCustomMethodCall(name, arity);

    /// <summary>An interface with this name and arity in the given table.</summary>
    public static bool ContainsInterface(string name, int arity, IReadOnlyDictionary<string, List<InterfaceSymbol>> interfaces) => PostConversionAction.FindMethodForTypeInHierarchy(name, arity, interfaces) != null;

    /// <summary>A type name of the declared type (`class Foo(int x)`): a primary constructor, which VB lacks.</summary>
    public static void CheckPrimaryConstructor(string line, string typeName)
    {
        int nameIndex = CodeText.IndexOfWordOutsideLiterals(line, typeName, 0, true);
        if (nameIndex == -1)
        {
            return;
        }
        string after = line.Substring(nameIndex + typeName.Length).TrimStart();
        if (after.StartsWith('<'))
        {
            after = after.Substring(Brackets.FindClosingBracket(after, 0) + 1).TrimStart();
        }
        if (after.StartsWith('('))
        {
            ConversionNotes.Add(WarningKind.UnsupportedFeature);
        }
    }

    // parameters

    /// <summary>Index of the '(' that opens the parameter list (not a tuple type, attribute, `(Of` or after an accessor block), or -1.</summary>
    public static int IndexOfParameterList(string header)
    {
        // an operator's parameter list is the first '(' after the operator token ("operator <(", "operator !(")
        int operatorIndex = CodeText.IndexOfWordOutsideLiterals(header, "operator", 0, true);
        if (operatorIndex > -1 && (operatorIndex == 0 || header[operatorIndex - 1] != '@'))
            return header.IndexOf('(', operatorIndex);
        int depth = 0;
        for (int index = 0; index < header.Length; index++)
        {
            char current = header[index];
            if (current == '{' && depth <= 0)
            {
                return -1;
            }
            if (current == '[' || current == '<')
            {
                depth++;
            }
            else if (current == ']' || current == '>' && index > 0 && header[index - 1] != '=')
            {
                depth--;
            }
            else if (current == '"')
            {
                index = header.IndexOf('"', index + 1);
                if (index == -1)
                {
                    return -1;
                }
            }
            else if (current == '(' && depth <= 0 && index > 0 && (IdentifierHelper.IsIdentifierCharacter(header[index - 1]) || header[index - 1] == '>') && !CodeText.StartsWithAtIndex(header, index + 1, "Of ", false, true))
            {
                return index;
            }
        }
        return -1;
    }

    public static int IndexOfMethodEndParen(string header)
    {
        int openIndex = IndexOfParameterList(header);
        return openIndex == -1 ? -1 : Brackets.FindClosingBracket(header, openIndex);
    }

    private static List<string> ParameterItems(string line, bool isIndexer)
    {
        int openIndex = isIndexer ? line.IndexOf('[', Math.Max(0, CodeText.IndexOfWordOutsideLiterals(line, "this", 0, true))) : IndexOfParameterList(line);
        int closeIndex = openIndex > -1 ? Brackets.FindClosingBracket(line, openIndex) : -1;
        if (closeIndex <= openIndex + 1)
        {
            return [];
        }
        List<string> items = CodeText.SplitAtTopLevel(line.Substring(openIndex + 1, closeIndex - openIndex - 1), ',', true);
        items.RemoveAll(item => item.Trim().Length == 0);
        return items;
    }

    /// <summary>Parts of one parameter: modifiers (leading attribute sections, then ref/out/in/params/this), type, name, default value.</summary>
    public static void ParseParameter(string parameter, bool isLambda, out string name, out string typeArguments, out string typeName, out string arraySuffix, out string modifiers, out bool isVoidPointer, out string defaultValue, out bool isArglist, out bool isNullable)
    {
        string text = StripAttributes(parameter);
        defaultValue = "";
        int equalsIndex = CodeText.IndexOfOutsideLiterals(text, "=", 0);
        if (equalsIndex > -1)
        {
            defaultValue = text.Substring(equalsIndex + 1).Trim();
            text = text.Substring(0, equalsIndex).Trim();
        }
        isArglist = text == "__arglist";
        string attributes = parameter.Trim();
        attributes = attributes.Substring(0, attributes.Length - StripAttributes(parameter).Length).TrimEnd();
        List<string> modifierList = attributes.Length > 0 ? [attributes] : [];
        string word = LeadingWord(text);
        while (word is "ref" or "out" or "in" or "params" or "this" or "scoped" or "readonly" or "Me" && text.Length > word.Length)
        {
            modifierList.Add(word);
            text = text.Substring(word.Length).TrimStart();
            word = LeadingWord(text);
        }
        modifiers = string.Join(" ", modifierList);
        int typeLength = TypeLength(text);
        string type = typeLength < text.Length ? text.Substring(0, typeLength) : isLambda ? "" : text;
        name = typeLength < text.Length ? text.Substring(typeLength).Trim() : isLambda ? text : "";
        isVoidPointer = type.StartsWith("void*", StringComparison.Ordinal);
        isNullable = type.EndsWith('?');
        CodeParser.SplitTypeName(type, out typeName, out typeArguments, out arraySuffix);
    }

    /// <summary>Parameter record of one C# parameter, or null for an empty item.</summary>
    public static ParameterSymbol ParseParameter(string parameter)
    {
        ParseParameter(parameter, false, out string name, out string typeArguments, out string typeName, out string arraySuffix, out string modifiers, out _, out string defaultValue, out _, out _);
        if (name.Length == 0 && typeName.Length == 0)
        {
            return null;
        }
        List<string> modifierList = [.. modifiers.Split(' ')];
        return new ParameterSymbol(name, typeName, arraySuffix, typeArguments, defaultValue, modifierList.Contains("ref"), modifierList.Contains("out"), new GenericParameterInfo(typeName, typeArguments), modifierList.Contains("params"));
    }

    public static void CountParameters(string line, bool isIndexer, out int minParameters, out int maxParameters)
    {
        List<string> items = ParameterItems(line, isIndexer);
        maxParameters = items.Count;
        minParameters = 0;
        foreach (string item in items)
        {
            string text = StripAttributes(item);
            if (CodeText.IndexOfOutsideLiterals(text, "=", 0) == -1 && LeadingWord(text) != "params")
            {
                minParameters++;
            }
        }
    }

    /// <summary>Extension method: the parameter list starts with `this`.</summary>
    public static bool IsExtensionMethod(string header)
    {
        List<string> items = ParameterItems(header, false);
        return items.Count > 0 && LeadingWord(StripAttributes(items[0])) == "this";
    }

    /// <summary>Check the parameters of a method header (notes `in` parameters, which VB lacks).</summary>
    public static void CheckParameters(string header, bool isExtensionMethod, out int parameterCount, out bool hasInParameter)
    {
        List<string> items = ParameterItems(header, false);
        parameterCount = isExtensionMethod && items.Count > 0 ? items.Count - 1 : items.Count;
        hasInParameter = items.Exists(item => LeadingWord(StripAttributes(item)) == "in");
        if (hasInParameter)
        {
            ConversionNotes.Add(WarningKind.InParameter);
        }
    }

    /// <summary>Key of a parameter or return type for signature comparisons ("T0"/"M0" for type parameters).</summary>
    public static string GetSignatureTypeKey(string typeName, string firstPart, string secondPart, bool isGenericParameter, int methodIndex, int typeIndex)
    {
        static bool IsGenericPart(string part) => part.Contains('<') || part.Contains("Of ", StringComparison.Ordinal);
        bool firstIsGeneric = IsGenericPart(firstPart); // callers give (generic, array) or (array, generic)
        string genericPart = firstIsGeneric ? firstPart : IsGenericPart(secondPart) ? secondPart : "";
        string arrayPart = firstIsGeneric ? secondPart : genericPart.Length > 0 ? firstPart : firstPart + secondPart;
        string arrayKey = CodeParser.ConvertArrayRank(arrayPart);
        if (isGenericParameter)
        {
            return (methodIndex > -1 ? "M" + methodIndex : "T" + typeIndex) + arrayKey;
        }
        return PostConversionAction.ToVBTypeName(typeName) + StringUtils.RemoveWhitespace(genericPart) + arrayKey;
    }

    // accessors

    /// <summary>Which accessors an accessor block or an expression-bodied property has.</summary>
    public static void ParseAccessors(string accessorText, out bool hasGetter, out bool hasSetter)
    {
        hasGetter = false;
        hasSetter = false;
        string text = accessorText.Trim();
        if (text.StartsWith("=>", StringComparison.Ordinal))
        {
            hasGetter = true;
            return;
        }
        int depth = 0;
        for (int index = 0; index < text.Length; index++)
        {
            char current = text[index];
            if (current == '{')
            {
                depth++;
            }
            else if (current == '}')
            {
                depth--;
            }
            else if (depth == 1 && IdentifierHelper.IsIdentifierCharacter(current) && (index == 0 || !IdentifierHelper.IsIdentifierCharacter(text[index - 1])))
            {
                string word = LeadingWord(text.Substring(index));
                hasGetter |= word == "get";
                hasSetter |= word is "set" or "init";
                index += word.Length - 1;
            }
        }
    }

    public static bool HasInlineAccessors(string header)
    {
        int braceIndex = header.IndexOf('{');
        if (braceIndex == -1)
        {
            return false;
        }
        ParseAccessors(header.Substring(braceIndex), out bool hasGetter, out bool hasSetter);
        return hasGetter || hasSetter;
    }

    /// <summary>
    /// Accessors of the property whose header is at lineIndex and whose block follows:
    /// the get/set lines (-1 if absent) and the line of the closing brace. False when no block follows.
    /// </summary>
    public static bool FindAccessors(List<string> lines, int lineIndex, out int getterLine, out int setterLine, out int endLine)
    {
        getterLine = -1;
        setterLine = -1;
        endLine = -1;
        if (lines == null)
        {
            return false;
        }
        int openLine = CodeParser.NextCodeLine(lines, lineIndex + 1, true);
        if (openLine == -1 || !lines[openLine].Trim().StartsWith('{'))
        {
            return false;
        }
        int depth = 0;
        for (int index = openLine; index < lines.Count; index++)
        {
            string text = StripAttributes(lines[index]);
            string word = LeadingWord(text);
            while (word is "public" or "private" or "protected" or "internal" or "readonly")
            {
                text = text.Substring(word.Length).TrimStart();
                word = LeadingWord(text);
            }
            if (depth == 1 && word == "get")
            {
                getterLine = index;
            }
            else if (depth == 1 && word is "set" or "init")
            {
                setterLine = index;
            }
            foreach (char current in lines[index])
            {
                depth += current == '{' ? 1 : current == '}' ? -1 : 0;
            }
            if (depth <= 0)
            {
                endLine = index;
                return true;
            }
        }
        return true;
    }

    public static void FindAccessors(List<string> lines, int lineIndex, out bool hasGetter, out bool hasSetter, out int getterLine, out int setterLine)
    {
        FindAccessors(lines, lineIndex, out getterLine, out setterLine, out _);
        hasGetter = getterLine > -1;
        hasSetter = setterLine > -1;
    }

    // case labels

    /// <summary>A case label with a pattern variable (`case Foo f:`) or a positional/property pattern (`case (1, 2):`, `case Point { X: 0 }:`).</summary>
    public static void CheckCasePattern(string line, out bool hasPatternVariable, out bool hasPositionalPattern)
    {
        hasPatternVariable = false;
        hasPositionalPattern = false;
        string text = line.Trim();
        if (LeadingWord(text) != "case")
        {
            return;
        }
        string pattern = text.Substring(4).Trim();
        int whenIndex = CodeText.IndexOfWordOutsideLiterals(pattern, "when", 0, true);
        if (whenIndex > -1)
        {
            pattern = pattern.Substring(0, whenIndex).Trim();
        }
        pattern = pattern.TrimEnd(':', ' ');
        int typeLength = TypeLength(pattern);
        string rest = pattern.Substring(typeLength).Trim();
        hasPositionalPattern = pattern.StartsWith('(') || rest.StartsWith('(') || rest.StartsWith('{') || pattern.StartsWith('{');
        hasPatternVariable = !hasPositionalPattern && typeLength > 0 && rest.Length > 0 && NameLength(rest) == rest.Length && !pattern.StartsWith('"');
    }

    // declarations as other callers name them
}
