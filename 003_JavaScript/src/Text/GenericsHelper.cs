using System;
using System.Collections.Generic;
using System.Text;

// Generic argument lists ("<A, B>", "(Of A, B)", "A, B"): arity, splitting, VB form, type-parameter resolution.
internal static class GenericsHelper
{
    // The text inside "<...>" or "(Of ...)"; a bare list is returned as it is.
    private static string Inner(string genericPart)
    {
        string text = genericPart.Trim();
        if (text.StartsWith('<') && Brackets.FindClosingBracket(text, 0) is int angleClose && angleClose > -1)
            return text.Substring(1, angleClose - 1).Trim();
        if (text.StartsWith("(Of ", StringComparison.Ordinal) && Brackets.FindClosingBracket(text, 0) is int close && close > -1)
            return text.Substring(4, close - 4).Trim();
        return text;
    }

    // Splits a comma list at the top level (commas inside brackets, generics and literals are kept).
    public static IReadOnlyList<string> SplitCommaList(string list)
    {
        var parts = new List<string>();
        int depth = 0;
        int start = 0;
        for (int i = 0; i < list.Length; i++)
        {
            int end = Brackets.LiteralEnd(list, i);
            if (end > i)
            {
                i = end;
                continue;
            }
            char c = list[i];
            if (c == '(' || c == '[' || c == '{' || c == '<')
                depth++;
            else if (c == ')' || c == ']' || c == '}' || c == '>')
                depth--;
            else if (c == ',' && depth == 0)
            {
                parts.Add(list.Substring(start, i - start).Trim());
                start = i + 1;
            }
        }
        if (list.Trim().Length > 0 || parts.Count > 0)
            parts.Add(list.Substring(start).Trim());
        return parts;
    }

    // The type arguments of a generic part.
    public static IReadOnlyList<string> GetTypeArgumentList(string genericPart) => SplitCommaList(Inner(genericPart));

    // Number of type arguments (0 for no generic part; "<,>" counts 2).
    public static int CountTypeArguments(string genericPart) => genericPart.Trim().Length == 0 ? 0 : GetTypeArgumentList(genericPart).Count;

    // The first (or only) type argument; "" if none.
    public static string GetFirstGenericArgument(string genericPart)
    {
        IReadOnlyList<string> arguments = GetTypeArgumentList(genericPart);
        return arguments.Count > 0 ? arguments[0] : "";
    }

    // Type argument at index; "" if there is none.
    public static string GetTypeArgument(string genericPart, int index)
    {
        IReadOnlyList<string> arguments = GetTypeArgumentList(genericPart);
        return index >= 0 && index < arguments.Count ? arguments[index] : "";
    }

    // The type argument of declaredType that a generic parameter named "T<n>" stands for.
    public static string GetTypeArgument(string declaredType, string parameterName)
    {
        CodeParser.SplitTypeName(declaredType, out _, out string genericPart, out _);
        return parameterName.StartsWith('T') && int.TryParse(parameterName.Substring(1), out int index) ? GetTypeArgument(genericPart, index) : "";
    }

    // A C# type in VB form: type names converted, "<...>" -> "(Of ...)", "[]" -> "()".
    private static string TypeToVB(string type, bool convertNames)
    {
        CodeParser.SplitTypeName(type, out string baseName, out string genericPart, out string suffix);
        string name = convertNames ? PostConversionAction.ToVBTypeName(baseName) : baseName;
        return name + (genericPart.Length > 0 ? "(Of " + ListToVB(Inner(genericPart), convertNames) + ")" : "") + CodeParser.ConvertArrayRank(suffix);
    }

    private static string ListToVB(string list, bool convertNames)
    {
        var result = new StringBuilder();
        foreach (string argument in SplitCommaList(list))
            result.Append(result.Length > 0 ? ", " : "").Append(argument.Length > 0 ? TypeToVB(argument, convertNames) : "");
        return result.ToString();
    }

    // Generic arguments in VB form: "<int, string>" -> "(Of Integer, String)"; a bare list stays bare.
    public static string ConvertGenericArguments(string genericPart)
    {
        string text = genericPart.Trim();
        bool bare = !text.StartsWith('<') && !text.StartsWith("(Of ", StringComparison.Ordinal);
        string converted = ListToVB(Inner(text), true);
        return bare ? converted : "(Of " + converted + ")";
    }

    // As ConvertGenericArguments, keeping the type names as they are.
    public static string ConvertGenericArgumentSyntax(string genericPart) => "(Of " + ListToVB(Inner(genericPart), false) + ")";

    // VB "(Of ...)" groups turned into "<...>" (for declaration parsing).
    public static string ConvertOfToAngleBrackets(string line)
    {
        string result = line;
        int index;
        while ((index = result.IndexOf("(Of ", StringComparison.Ordinal)) > -1)
        {
            int close = Brackets.FindClosingBracket(result, index);
            if (close == -1)
                break;
            result = result.Substring(0, index) + "<" + result.Substring(index + 4, close - index - 4).Trim() + ">" + result.Substring(close + 1);
        }
        return result;
    }

    // "A.B<int>.C(Of T)" -> "A.B.C".
    public static string RemoveGenericArguments(string name)
    {
        var result = new StringBuilder();
        for (int i = 0; i < name.Length; i++)
        {
            if (name[i] == '<' || string.CompareOrdinal(name, i, "(Of ", 0, 4) == 0)
            {
                int close = Brackets.FindClosingBracket(name, i);
                if (close > -1)
                {
                    i = close;
                    continue;
                }
            }
            result.Append(name[i]);
        }
        return result.ToString();
    }

    // Whether typeName is a type parameter of the current method or type; scopes lists the method's and the
    // type's type parameters. Gives its position among the method's or the type's (the other -1), as the member
    // keys (GetSignatureTypeKey) take them.
    public static bool TryFindTypeParameter(IReadOnlyList<IReadOnlyList<string>> scopes, string typeName, string typeArguments, out int methodIndex, out int typeIndex)
    {
        methodIndex = typeIndex = -1;
        if (typeArguments.Length > 0 || scopes == null)
            return false;
        for (int scope = 0; scope < scopes.Count; scope++)
        {
            for (int i = 0; scopes[scope] != null && i < scopes[scope].Count; i++)
            {
                if (scopes[scope][i] == typeName)
                {
                    if (scope == 0)
                        methodIndex = i;
                    else
                        typeIndex = i;
                    return true;
                }
            }
        }
        return false;
    }

    // The type a parameter of a generic method stands for, taken from the explicit type arguments of the call
    // (for a parameter typed by a method type parameter, or an array of one). With useVBSyntax the result is in VB form.
    public static bool TryResolveGenericType(string typeArguments, GenericParameterInfo context, string target, ref string typeName, ref string genericPart, ref string arraySuffix, bool useVBSyntax)
    {
        int position = context.MethodPosition > -1 ? context.MethodPosition : context.MethodArrayPosition;
        if (position < 0 || typeArguments.Trim().Length == 0)
            return false;
        string argument = GetTypeArgument(typeArguments, position);
        if (argument.Length == 0)
            return false;
        CodeParser.SplitTypeName(argument, out string name, out string argumentGeneric, out string argumentSuffix);
        typeName = name;
        genericPart = useVBSyntax && argumentGeneric.Length > 0 ? ConvertGenericArguments(argumentGeneric) : argumentGeneric;
        string suffix = argumentSuffix + (context.MethodArrayPosition > -1 ? arraySuffix : "");
        arraySuffix = useVBSyntax ? CodeParser.ConvertArrayRank(suffix) : suffix;
        return true;
    }

    public static bool Resolve(string methodName, GenericParameterInfo context, string typeArguments, ref string typeName, ref string genericPart, ref string arraySuffix, bool useVBSyntax)
        => TryResolveGenericType(typeArguments, context, methodName, ref typeName, ref genericPart, ref arraySuffix, useVBSyntax);

    // Infers "(Of ...)" for a generic method call from literal arguments; "" when not every type parameter is known.
    public static string InferTypeArguments(string line, int nameIndex, int limit, IReadOnlyList<ParameterSymbol> parameters)
    {
        int open = line.IndexOf('(', Math.Max(nameIndex, 0));
        if (open == -1 || (limit > nameIndex && open > limit) || parameters == null)
            return "";
        IReadOnlyList<string> arguments = SplitCommaList(Brackets.GetContents(line, open));
        var inferred = new SortedDictionary<int, string>();
        int count = 0;
        for (int i = 0; i < parameters.Count; i++)
        {
            int position = parameters[i].GenericMap.MethodPosition;
            if (position < 0)
                continue;
            count = Math.Max(count, position + 1);
            string type = i < arguments.Count ? LiteralType(arguments[i]) : "";
            if (type.Length > 0)
                inferred.TryAdd(position, type);
        }
        if (count == 0 || inferred.Count < count)
            return "";
        return "(Of " + string.Join(", ", inferred.Values) + ")";
    }

    // VB type of a literal; "" when the text is not a literal.
    private static string LiteralType(string literal)
    {
        string text = literal.Trim();
        if (text == "true" || text == "false" || text == "True" || text == "False")
            return "Boolean";
        if (text.Length > 1 && text[0] == '\'' && Brackets.LiteralEnd(text, 0) == text.Length - 1)
            return "Char";
        if (text.Length > 1 && (text[0] == '"' || text[0] == '@') && Brackets.LiteralEnd(text, 0) == text.Length - 1)
            return "String";
        if (!KnownNames.IsNumericLiteral(text))
            return "";
        char suffix = char.ToUpperInvariant(text[text.Length - 1]);
        bool isHex = text.StartsWith("0x", StringComparison.OrdinalIgnoreCase);
        if (!isHex && (suffix == 'F' || suffix == 'D' || suffix == 'M'))
            return suffix == 'F' ? "Single" : suffix == 'D' ? "Double" : "Decimal";
        if (suffix == 'L')
            return "Long";
        return !isHex && (text.IndexOf('.') > -1 || text.IndexOfAny(new[] { 'e', 'E' }) > -1) ? "Double" : "Integer";
    }
}
