using System;
using System.Collections.Generic;

/// <summary>Known namespaces (user namespaces from the pre-pass, and imported ones).</summary>
internal static class KnownNamespaces
{
    private static readonly HashSet<string> namespaces = [];

    public static void Add(string namespaceName) => namespaces.Add(namespaceName);

    public static bool Contains(string namespaceName) => namespaces.Contains(namespaceName);

    public static void Remove(string namespaceName) => namespaces.Remove(namespaceName);
}

/// <summary>One `global using` directive of the project (as a `using` line).</summary>
internal sealed class GlobalUsing
{
    public string Code { get; }

    public GlobalUsing(string code)
    {
        Code = code;
    }
}

/// <summary>The project's `global using` directives, collected from the files.</summary>
internal static class GlobalUsings
{
    public static List<GlobalUsing> Directives { get; } = [];

    /// <summary>Collect the `global using` lines of a file.</summary>
    public static void Collect(List<string> lines)
    {
        foreach (string line in lines)
        {
            string text = line.Trim();
            if (text.StartsWith("global using ", StringComparison.Ordinal))
            {
                Directives.Add(new GlobalUsing(text.Substring("global ".Length)));
            }
        }
    }
}

/// <summary>How a C# `using` namespace maps to VB.</summary>
internal static class NamespaceMappings
{
    /// <summary>C# namespaces VB code does not import, with the VB namespace that replaces them ("" for none).</summary>
    private static readonly Dictionary<string, string> csharpOnlyNamespaces = new()
    {
        ["Microsoft.CSharp"] = "Microsoft.VisualBasic",
        ["Microsoft.CSharp.RuntimeBinder"] = ""
    };

    public static void Lookup(string namespaceName, bool isAlias, out bool isRecognized, out bool isSystem, out bool hasEquivalent, out string equivalent)
    {
        isSystem = namespaceName == "System" || namespaceName.StartsWith("System.", StringComparison.Ordinal);
        isRecognized = !isAlias && csharpOnlyNamespaces.ContainsKey(namespaceName);
        equivalent = isRecognized ? csharpOnlyNamespaces[namespaceName] : namespaceName;
        hasEquivalent = equivalent.Length > 0;
    }
}

/// <summary>Whether a member access expression has a value type.</summary>
internal sealed class ValueTypeAnalysis
{
    public static ValueTypeAnalysis Instance { get; } = new ValueTypeAnalysis();

    public bool IsValueTypeMember(string expression, string typeName)
    {
        if (TypeAnalysis.TryGetExpressionType(expression, out string expressionType, out string typeArguments, out string arraySuffix, false, false))
        {
            return typeArguments.Length == 0 && arraySuffix.Length == 0 && TypeAnalysis.IsValueType(expressionType);
        }
        string memberName = expression.Substring(expression.LastIndexOf('.') + 1).Trim();
        return typeName.Length > 0 && SymbolTable.Instance.TryGetMemberType(memberName, typeName, out string memberType) && TypeAnalysis.IsValueType(memberType);
    }
}

/// <summary>An indexer of a type: name, return type and parameter counts.</summary>
internal sealed class IndexerInfo
{
    public string Name { get; }
    public string ReturnType { get; }
    public int MinParameters { get; }
    public int MaxParameters { get; }

    public IndexerInfo(string name, string returnType, int minParameters, int maxParameters)
    {
        Name = name;
        ReturnType = returnType;
        MinParameters = minParameters;
        MaxParameters = maxParameters;
    }
}

/// <summary>The declared type of a user property, for a name that is not a type.</summary>
internal sealed class PropertyTypeMap
{
    public static PropertyTypeMap Instance { get; } = new PropertyTypeMap();

    public string GetReplacementType(string propertyName)
    {
        VariableSymbol property = SymbolTable.Instance.FindVariable(propertyName);
        return property == null ? "" : property.TypeText + property.TypeArguments + property.ArraySuffix;
    }
}

/// <summary>VB primitive type names and VB forms of type parts.</summary>
internal static class VbTypeNames
{
    private static readonly string[] primitiveNames = ["Boolean", "Byte", "SByte", "Char", "Short", "UShort", "Integer", "UInteger", "Long", "ULong", "Single", "Double", "Decimal", "Date", "String", "Object"];
    private static readonly string[] clrNames = ["Boolean", "Byte", "SByte", "Char", "Int16", "UInt16", "Int32", "UInt32", "Int64", "UInt64", "Single", "Double", "Decimal", "DateTime", "String", "Object"];

    /// <summary>Add the VB primitive type names and their System names.</summary>
    public static void AddPrimitiveTypeNames(List<string> names)
    {
        names.AddRange(primitiveNames);
        foreach (string clrName in clrNames)
        {
            names.Add("System." + clrName);
        }
    }

    /// <summary>VB keyword of a primitive type name (VB, C# or System form).</summary>
    public static string ToVbKeyword(string typeName)
    {
        PrimitiveType kind = TypeAnalysis.GetPrimitiveType(typeName);
        int index = Array.IndexOf(primitiveNames, kind.ToString() switch
        {
            "Int" => "Integer",
            "UnsignedInt" => "UInteger",
            "UnsignedShort" => "UShort",
            "UnsignedLong" => "ULong",
            "Float" => "Single",
            string name => name
        });
        return index > -1 ? primitiveNames[index] : typeName;
    }

    /// <summary>Generic part to `(Of ...)` and array suffix to VB brackets.</summary>
    public static void ConvertTypeParts(ref string genericPart, ref string arraySuffix)
    {
        if (genericPart.Length > 0 && !genericPart.StartsWith("(Of ", StringComparison.Ordinal))
        {
            genericPart = GenericsHelper.ConvertGenericArgumentSyntax(genericPart);
        }
        arraySuffix = CodeParser.ConvertArrayRank(arraySuffix);
    }
}

/// <summary>C# type names that have another name in VB ("int" -> "Integer").</summary>
internal sealed class TypeMappings
{
    public static TypeMappings Current { get; } = new TypeMappings();

    public bool TryGetMapping(string typeName, int arity, out TypeMapping mapping)
    {
        string vbName = PostConversionAction.ToVBTypeName(typeName);
        mapping = vbName != typeName ? new TypeMapping(vbName, arity) : null;
        return mapping != null;
    }
}

internal sealed class TypeMapping
{
    public string Name { get; }
    public int Arity { get; }

    public TypeMapping(string name, int arity)
    {
        Name = name;
        Arity = arity;
    }
}
