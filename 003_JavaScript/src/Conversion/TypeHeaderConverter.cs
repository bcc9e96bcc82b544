using System.Collections.Generic;

// Type headers: class, structure and interface declarations with their base lists. The modifiers become VB
// modifiers ("static"/"sealed" -> NotInheritable, "abstract" -> MustInherit, "partial" -> Partial first),
// the base list is taken off the header (the caller writes the Inherits/Implements lines) and "where"
// constraints move into the "(Of T As ...)" list.
internal static class TypeHeaderConverter
{
    // Class header. baseTypeName/baseTypeArguments: the base class ("" if none) and its "(Of ...)" part;
    // the interfaces go to implementsList (VB names) and inheritedInterfaces.
    public static void ConvertClassHeader(ref string line, string className, int typeParameterCount, List<string> implementsList, List<BaseTypeReference> inheritedInterfaces, ClassScope classInfo, out string baseTypeName, out string baseTypeArguments, out bool implementsInterfaces)
    {
        baseTypeName = "";
        baseTypeArguments = "";
        ConvertModifiers(ref line, "class", VBKeywords.Class);
        List<string> baseList = TakeBaseList(ref line);
        for (int index = 0; index < baseList.Count; index++)
        {
            string written = baseList[index];
            SplitBaseType(written, out string name, out string arguments, out List<string> typeArguments);
            bool isBaseClass = classInfo != null ? classInfo.BaseType != null && (name == classInfo.BaseType.Name || name == classInfo.BaseType.FullName || StringUtils.EndsWithOrdinal(name, "." + classInfo.BaseType.Name)) : index == 0 && !IsInterfaceName(name, typeArguments.Count);
            string vbType = ToVBTypeName(written);
            if (isBaseClass)
            {
                baseTypeName = GenericsVB.SplitTypeArguments(vbType, out _, out baseTypeArguments);
                continue;
            }

            implementsList.Add(vbType);
            inheritedInterfaces.Add(new BaseTypeReference(name, IdentifierHelper.ParseIdentifierBefore(name, -1), arguments, typeArguments));
        }

        implementsInterfaces = implementsList.Count > 0;
    }

    // Structure header: its interfaces go to implementsList (VB names) and baseTypes.
    public static void ConvertStructureHeader(ref string line, ClassScope typeInfo, List<string> implementsList, List<string> baseTypes)
    {
        ConvertModifiers(ref line, "struct", "Structure");
        foreach (string written in TakeBaseList(ref line))
        {
            string vbType = ToVBTypeName(written);
            implementsList.Add(vbType);
            baseTypes.Add(vbType);
        }
    }

    // Interface header: inheritsLine = "Inherits I1, I2" ("" if the interface has no base interfaces).
    public static void ConvertInterfaceHeader(ref string line, ClassScope typeInfo, out string inheritsLine)
    {
        ConvertModifiers(ref line, "interface", "Interface");
        List<string> baseInterfaces = new List<string>();
        foreach (string written in TakeBaseList(ref line))
            baseInterfaces.Add(ToVBTypeName(written));
        inheritsLine = baseInterfaces.Count == 0 ? "" : VBKeywords.Inherits + " " + string.Join(", ", baseInterfaces);
    }

    private static void ConvertModifiers(ref string line, string csKeyword, string vbKeyword)
    {
        AccessModifierHelper.ConvertModifiers(ref line, ConversionScope.Instance.GetCurrentTypeShortName().Length == 0, true);
        int keywordIndex = CodeText.IndexOfWordOutsideLiterals(line, csKeyword, 0, true);
        if (keywordIndex == -1)
            return;

        bool isPartial = false;
        List<string> modifiers = new List<string>();
        foreach (string word in line.Substring(0, keywordIndex).Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
        {
            switch (word)
            {
                case "partial":
                case "Partial":
                    isPartial = true;
                    break;
                case "abstract":
                    modifiers.Add("MustInherit");
                    break;
                case "sealed":
                case "static":
                    modifiers.Add(VBKeywords.NotInheritable);
                    break;
                case "new":
                    modifiers.Add(VBKeywords.Shadows);
                    break;
                case "unsafe":
                case "readonly":
                case "ref":
                case "file":
                    break;
                default:
                    modifiers.Add(word);
                    break;
            }
        }

        if (isPartial)
            modifiers.Insert(0, "Partial");
        modifiers.Add(vbKeyword);
        line = CodeText.GetLeadingWhitespace(line) + string.Join(" ", modifiers) + line.Substring(keywordIndex + csKeyword.Length);
    }

    // Takes ": A, B<C>" off the header (before any "where" clause) and converts the where clauses; returns the
    // base types as written.
    private static List<string> TakeBaseList(ref string line)
    {
        List<string> baseList = new List<string>();
        int whereIndex = CodeText.IndexOfWordOutsideLiterals(line, "where", 0, true);
        int colonIndex = CodeText.IndexOfOutsideLiterals(line, ":", 0, true);
        if (colonIndex > -1 && (whereIndex == -1 || colonIndex < whereIndex))
        {
            int listEnd = whereIndex == -1 ? line.Length : whereIndex;
            foreach (string item in CodeText.SplitAtTopLevel(line.Substring(colonIndex + 1, listEnd - colonIndex - 1), ',', true))
            {
                if (item.Trim().Length > 0)
                    baseList.Add(item.Trim());
            }
            line = line.Substring(0, colonIndex).TrimEnd() + (whereIndex == -1 ? "" : " " + line.Substring(whereIndex));
        }

        GenericsVB.ConvertVBGenericsSyntax(ref line);
        if (CodeText.IndexOfWordOutsideLiterals(line, "where", 0, true) > -1)
            GenericsVB.ConvertGenericAssignments(ref line, null);
        line = line.TrimEnd();
        return baseList;
    }

    private static string ToVBTypeName(string written)
    {
        string typeName = written;
        GenericsVB.ConvertVBGenericsSyntax(ref typeName);
        Adjustments.ConvertTypeNames(ref typeName);
        return typeName;
    }

    // "A<B, C>" or "A(Of B, C)" -> name "A", arguments "<B, C>" / "(Of B, C)", typeArguments [B, C].
    private static void SplitBaseType(string written, out string name, out string arguments, out List<string> typeArguments)
    {
        int angleIndex = written.IndexOf('<');
        if (angleIndex > -1)
        {
            name = written.Substring(0, angleIndex).Trim();
            arguments = written.Substring(angleIndex);
        }
        else
            name = GenericsVB.SplitTypeArguments(written, out _, out arguments);

        string inner = arguments.Length == 0 ? "" : arguments.StartsWith('<') ? arguments.Substring(1, arguments.Length - 2) : arguments.Substring("(Of".Length, arguments.Length - "(Of".Length - 1);
        typeArguments = new List<string>();
        foreach (string argument in CodeText.SplitAtTopLevel(inner, ',', true))
        {
            if (argument.Trim().Length > 0)
                typeArguments.Add(argument.Trim());
        }
    }

    // Without symbol information: a user interface, or the .NET naming convention "IName".
    private static bool IsInterfaceName(string name, int arity)
    {
        string simpleName = IdentifierHelper.ParseIdentifierBefore(name, -1);
        return SymbolTable.Instance.IsInterface(name, arity) || simpleName.Length > 1 && simpleName[0] == 'I' && char.IsUpper(simpleName[1]);
    }
}
