internal static class AccessModifierHelper
{
    public static bool HasVBAccessModifier(string line)
    {
        return CodeText.IndexOfWordOutsideLiterals(line, "Public", 0, true) > -1 || CodeText.IndexOfWordOutsideLiterals(line, "Protected", 0, true) > -1 || CodeText.IndexOfWordOutsideLiterals(line, "Friend", 0, true) > -1 || CodeText.IndexOfWordOutsideLiterals(line, "Private", 0, true) > -1;
    }

    public static string ConvertAccessModifier(string csharpModifier)
    {
        switch (csharpModifier)
        {
            case "private":
                return "Private";
            case "public":
                return "Public";
            case "internal":
                return "Friend";
            case "protected":
                return "Protected";
            case "protected internal":
                return "Protected Friend";
            case "private protected":
                return "Private Protected";
            default:
                return "";
        }
    }

    public static void ConvertModifiers(ref string line, bool isTypeDeclaration, bool addDefaultModifier)
    {
        if (!DeclarationParser.HasAccessModifier(line))
        {
            if (addDefaultModifier)
            {
                if (ConversionOptions.IsEnabled(ProgramSettings.SettingKind.SkipDefaultModifierOnPartial) && CodeText.IndexOfWordOutsideLiterals(line, "partial", 0, true) > -1)
                    return;
                if (isTypeDeclaration)
                    line = CodeText.GetLeadingWhitespace(line) + VBKeywords.Friend + " " + line.Trim();
                else
                    line = CodeText.GetLeadingWhitespace(line) + VBKeywords.Private + " " + line.Trim();
            }
        }
        else
        {
            if (CodeText.IndexOfWordOutsideLiterals(line, CSharpKeywords.Private + " " + CSharpKeywords.Protected, 0, true) > -1)
            {
                line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Private + " " + CSharpKeywords.Protected, VBKeywords.Private + " " + VBKeywords.Protected, false, true);
                return;
            }

            line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Public, VBKeywords.Public, false, true);
            line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Protected, VBKeywords.Protected, false, true);
            line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Internal, VBKeywords.Friend, false, true);
            line = CodeText.ReplaceWordOutsideLiterals(line, CSharpKeywords.Private, VBKeywords.Private, false, true);
        }
    }
}
