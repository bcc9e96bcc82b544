/*
 * Collects project-wide facts while C# sources and project files are converted to Visual Basic,
 * and rewrites the MSBuild project file and XAML markup to match. One shared instance keeps this
 * state between calls. It records which import namespaces the references imply, which XAML
 * attributes are numeric, and which XAML root classes were seen with their modifiers and base
 * types. It also records the special designer files met and the new root namespace.
 * ConvertXmlProject emits the imports that ConvertImportsCS marked, and stores the namespace that
 * ConvertXaml later strips from :Class values, so the project file must be handled before its
 * XAML. Clear resets everything between runs.
 */
using System.Collections.Generic;
using System.Text;

namespace LorriVik;

public sealed partial class GeneralConverter : Converter
{
    /// <summary>
    /// Attribute names in first-seen order. Duplicates are kept out by
    /// AddNumericAttributeEncountered rather than by the collection type.
    /// </summary>
    private readonly List<string> NumericAttributesEncountered = [];

    /// <summary>
    /// Maps each known import namespace to whether the converted project should import it. Keys are
    /// seeded in the constructor; ConvertImportsCS sets values to true, and ConvertXmlProject
    /// writes out the true ones.
    /// </summary>
    private readonly Dictionary<string, bool> ImportDefaults = [];

    /// <summary>
    /// Root classes found in XAML markup by AddXamlClass, searched in insertion order by
    /// TryGetXamlClass.
    /// </summary>
    private readonly List<XamlClass> XamlClasses = [];

    /// <summary>
    /// Private so that Instance is the only object. Every import from the four constant lists
    /// starts as false; TryAdd silently skips a name that appears in more than one list.
    /// </summary>
    private GeneralConverter()
    {
        foreach (string Import in GeneralConstants.CommonResourceReferences)
            _ = ImportDefaults.TryAdd(Import, false);

        foreach (string Import in GeneralConstants.WindowsFormsReferences_VB)
            _ = ImportDefaults.TryAdd(Import, false);

        foreach (string Import in GeneralConstants.WindowsWPFReferences_VB)
            _ = ImportDefaults.TryAdd(Import, false);

        foreach (string Import in GeneralConstants.AspNetWebReferences_VB)
            _ = ImportDefaults.TryAdd(Import, false);
    }

    /// <summary>
    /// Created once at type initialisation. Its collections live for the whole process and are
    /// emptied only by Clear.
    /// </summary>
    public static GeneralConverter Instance { get; } = new();

    /// <summary>
    /// Holds the newRootNamespace passed to ConvertXmlProject; ConvertXaml strips this prefix from
    /// :Class values when the matching option is on.
    /// </summary>
    public string ClassNamespaceDifference { get; private set; } = "";

    // the qualified name of the type with the static Main method (set from its header)
    public string StartupObject { get; private set; } = "";

    /// <summary>
    /// A set, so reporting the same special file twice has no effect.
    /// </summary>
    public HashSet<ProjectSpecialFile> ProjectSpecialFilesEncountered { get; private set; } = [];

    /// <summary>
    /// Import flags are reset to false but their keys are kept. This happens only for C# input with
    /// project-level imports enabled, the one case where ConvertXmlProject reads them. All other
    /// collections and both strings are always emptied before the base state is cleared.
    /// </summary>
    public override void Clear()
    {
        if (Options.CSharpConversionOptions.AddProjectLevelImports && !IsVBInput)
            foreach (string Key in ImportDefaults.Keys)
                ImportDefaults[Key] = false;

        ProjectSpecialFilesEncountered.Clear();
        NumericAttributesEncountered.Clear();
        XamlClasses.Clear();
        ClassNamespaceDifference = "";
        StartupObject = "";
        base.Clear();
    }

    public void AddProjectSpecialFileEncountered(ProjectSpecialFile file)
    {
        _ = ProjectSpecialFilesEncountered.Add(file);
    }

    public void SetStartupObject(string text)
    {
        StartupObject = text;
    }

    /// <summary>
    /// Linear Contains check, so the list stays free of duplicates at the cost of a scan per call.
    /// </summary>
    public void AddNumericAttributeEncountered(string attribute)
    {
        if (!NumericAttributesEncountered.Contains(attribute))
            NumericAttributesEncountered.Add(attribute);
    }

    /// <summary>
    /// Marks every attribute in GeneralConstants.XamlNumericAttributes as seen, going through the
    /// de-duplicating add.
    /// </summary>
    public void AddAllNumericAttributesEncountered()
    {
        foreach (string Attribute in GeneralConstants.XamlNumericAttributes)
            AddNumericAttributeEncountered(Attribute);
    }

    /// <summary>
    /// Merges into the caller's list without adding names it already holds. For example, with seen
    /// {Width, Height} and list {Height}, the list becomes {Height, Width}.
    /// </summary>
    public void CopyNumericAttributesTo(List<string> list)
    {
        foreach (string Attribute in NumericAttributesEncountered)
            if (!list.Contains(Attribute))
                list.Add(Attribute);
    }

    internal bool XamlNumericAttributesContains(string attribute)
    {
        return NumericAttributesEncountered.Contains(attribute);
    }

    /// <summary>
    /// Finds the first :Class="..." value and records it with its modifier and the type of the root
    /// element. For example, in a WPF project the markup &lt;Window x:Class="Demo.MainWindow"
    /// ...&gt; becomes XamlClass("Demo.MainWindow", "public", "System.Windows.Window"). Nothing is
    /// recorded if there is no :Class attribute, no closing quote, or no element tag.
    /// </summary>
    public void AddXamlClass(string code)
    {
        int Index = StringUtils.IndexOfOrdinal(code, ":Class=\"");
        if (Index > -1)
        {
            // s1 is the opening quote that ends the searched text; s2 is the closing quote.
            // Without s2 the value cannot be cut, so the method gives up.
            int s1 = code.IndexOf('"', Index);
            int s2 = code.IndexOf('"', s1 + 1);
            if (s2 > -1)
            {
                string qualifiedClassName = code.Substring(s1 + 1, s2 - s1 - 1);

                // The modifier keeps the C# spelling as written. When no ClassModifier attribute
                // exists it defaults to "public". When the attribute exists but has no closing
                // quote it stays empty.
                string modifier = "";
                int modifierIndex = StringUtils.IndexOfOrdinal(code, ":ClassModifier=\"");
                if (modifierIndex > -1)
                {
                    int modifierStart = code.IndexOf('"', modifierIndex);
                    int modifierFinish = code.IndexOf('"', modifierStart + 1);
                    if (modifierFinish > -1)
                        modifier = code.Substring(modifierStart + 1, modifierFinish - modifierStart - 1);
                }
                else
                    modifier = "public";

                // Finds the root element by skipping any '<' that is not followed by an identifier
                // start character. This passes over declarations such as <?xml ...?> and comments
                // such as <!-- -->. The loop ends at the first real tag or when no '<' remains.
                int leftIndex = -1, tagIndex = -1;
                while (leftIndex == -1)
                {
                    tagIndex = code.IndexOf('<', tagIndex + 1);
                    if (tagIndex == -1)
                        break;
                    if (tagIndex + 1 < code.Length && IdentifierHelper.IsIdentifierStartCharacter(code[tagIndex + 1]))
                        leftIndex = tagIndex;
                }

                if (leftIndex > -1)
                {
                    string typeName;
                    // Parses the identifier right after the '<', from a substring that begins at
                    // that character.
                    string rootElementName = IdentifierHelper.ParseIdentifierAt(code[(leftIndex + 1)..], 0);
                    if (rootElementName.Length > 0)
                    {
                        // In WPF projects the two common roots map directly to their framework
                        // types. Any other root name, and every name outside WPF, goes through the
                        // referenced-type conversion.
                        if (IsWpfProject)
                        {
                            if (rootElementName == "Application")
                                typeName = "System.Windows.Application";
                            else if (rootElementName == "Window")
                                typeName = "System.Windows.Window";
                            else
                                typeName = PostConversionAction.ConvertReferencedTypeFromCSharpToVB(rootElementName, 0);
                        }
                        else
                            typeName = PostConversionAction.ConvertReferencedTypeFromCSharpToVB(rootElementName, 0);
                    }
                    else
                        typeName = "";

                    // Added even when typeName is empty, so a class with an unparsable root still
                    // supplies its modifier.
                    XamlClasses.Add(new XamlClass(qualifiedClassName, modifier, typeName));
                }
            }
        }
    }

    /// <summary>
    /// Returns the result of the first recorded class whose TryMatch accepts the name. On no match
    /// both outputs are empty strings and the result is false.
    /// </summary>
    internal bool TryGetXamlClass(string className, out string modifier, out string baseType)
    {
        foreach (XamlClass xamlClass in XamlClasses)
            if (xamlClass.TryMatch(className, out modifier, out baseType))
                return true;

        modifier = "";
        baseType = "";
        return false;
    }

    /// <summary>
    /// Decides which project-level imports a C# project needs. The common resource imports are
    /// always marked. Web projects also get the whole ASP.NET list and skip the reference scan.
    /// Other projects mark imports from their &lt;Reference Include="..."&gt; lines, based on the
    /// project kind.
    /// </summary>
    public void ConvertImportsCS(string code)
    {
        foreach (string Import in GeneralConstants.CommonResourceReferences)
            ImportDefaults[Import] = true;

        if (IsWebProject)
        {
            foreach (string Import in GeneralConstants.AspNetWebReferences_VB)
                ImportDefaults[Import] = true;
            return;
        }

        // Reads the project text line by line. InExtendedList turns on at the first reference
        // line, so the scan ends at the first </ItemGroup> after it rather than at an earlier,
        // unrelated group.
        string[] Lines = code.Split('\n');
        bool InExtendedList = false;

        foreach (string OriginalLine in Lines)
        {
            string Line = OriginalLine.TrimEnd();
            try
            {
                if (Line.Contains("<Reference Include") || Line.Contains("< Reference Include"))
                {
                    InExtendedList = true;

                    // Normalises a spaced "Include =" so the exact-match checks below also find
                    // references written that way.
                    Line = Line.Replace("Reference Include =", "Reference Include=");
                    try
                    {
                        if (IsWindowsFormsProject)
                        {
                            // The indexer set adds the key if it is missing, so these names need
                            // not be among the seeded defaults.
                            if (Line.Contains("Reference Include=\"System.Data\""))
                                ImportDefaults["System.Data"] = true;
                            else if (Line.Contains("Reference Include=\"System.Drawing\""))
                                ImportDefaults["System.Drawing"] = true;
                            else if (Line.Contains("Reference Include=\"System.Windows.Forms\""))
                                ImportDefaults["System.Windows.Forms"] = true;
                        }
                        else if (IsWpfProject)
                        {
                            if (Line.Contains("Reference Include=\"System.Data\""))
                                ImportDefaults["System.Data"] = true;
                            else if (Line.Contains("Reference Include=\"PresentationFramework\""))
                            {
                                ImportDefaults["System.Windows.Controls"] = true;
                                ImportDefaults["System.Windows.Data"] = true;
                                ImportDefaults["System.Windows.Shapes"] = true;
                            }
                            else if (Line.Contains("Reference Include=\"PresentationCore\""))
                            {
                                ImportDefaults["System.Windows"] = true;
                                ImportDefaults["System.Windows.Documents"] = true;
                                ImportDefaults["System.Windows.Input"] = true;
                                ImportDefaults["System.Windows.Media"] = true;
                                ImportDefaults["System.Windows.Media.Imaging"] = true;
                                ImportDefaults["System.Windows.Navigation"] = true;
                            }
                        }
                    }
                    catch { }
                }
                else
                {
                    // Stops scanning once the item group that held the references closes. Later
                    // reference groups are not examined.
                    if (InExtendedList && StringUtils.TrimWhitespace(Line).Contains("</ItemGroup>"))
                        break;
                }
            }
            catch { }
        }
    }

    /// <summary>
    /// Ensures the Visual Basic project carries a RemoveIntegerChecks setting. The value follows
    /// each group's CheckForOverflowUnderflow and, failing that,
    /// Options.Instance.RemoveIntegerChecks. Conditional property groups and the first
    /// unconditional group are rewritten in place, and the method returns early when a group or
    /// element is left unclosed.
    /// </summary>
    private void SetDefaultConstantsIfNonePresent(ref string output)
    {
        bool DefineConstantsTagFound = false;
        bool ProperGroupTagFound = false;

        int PropertyGroup = -1;
        // Visits every "<PropertyGroup" occurrence. Each search starts one past the previous hit,
        // which also keeps a continue from looping forever.
        while ((PropertyGroup = StringUtils.IndexOfOrdinal(output, "<PropertyGroup", PropertyGroup + 1)) > -1)
        {
            int Start = PropertyGroup + "<PropertyGroup".Length;
            // The tag's next character tells the two cases apart. '>' marks an unconditional
            // group; " Condition" marks a conditional one, such as a Debug or Release group.
            bool NoConditionCheck = output[Start] == '>';
            bool NoConditionHasDefineConstants =
                !NoConditionCheck &&
                CodeText.StartsWithAtIndex(output, Start, " Condition", false, false);

            if (NoConditionHasDefineConstants)
                DefineConstantsTagFound = true;
            else if (NoConditionCheck)
            {
                // Only the first unconditional group is processed; later unconditional groups are
                // skipped entirely.
                if (ProperGroupTagFound)
                    continue;

                ProperGroupTagFound = true;
            }

            if (NoConditionCheck || NoConditionHasDefineConstants)
            {
                int Terminate = StringUtils.IndexOfOrdinal(output, "</PropertyGroup>", PropertyGroup);
                if (Terminate == -1)
                    return;

                bool OverflowIsTrue = false;
                // Searches forward from the group start. A hit past this group's closing tag
                // belongs to a later group and is ignored by resetting FoundIndex.
                int FoundIndex = StringUtils.IndexOfOrdinal(output, "<CheckForOverflowUnderflow>", PropertyGroup);
                int E1 = -1;
                if (FoundIndex > -1)
                {
                    if (FoundIndex > Terminate)
                        FoundIndex = -1;
                    else
                    {
                        E1 = StringUtils.IndexOfOrdinal(output, "</CheckForOverflowUnderflow>", FoundIndex);
                        if (E1 > -1 && E1 < Terminate)
                        {
                            int s2 = FoundIndex + "<CheckForOverflowUnderflow>".Length;
                            int e2 = E1;
                            // Only the exact trimmed text "true" counts. Any other value, such as
                            // "True", leaves overflow checking off for the choice below.
                            if (output[s2..e2].Trim() == "true")
                                OverflowIsTrue = true;
                        }
                        else
                            return;
                    }
                }

                string InsertText;
                // RemoveIntegerChecks is the inverse of CheckForOverflowUnderflow. It is false
                // when the project checked overflow or the option does not ask to remove checks,
                // and true otherwise.
                if (OverflowIsTrue || !Options.Instance.RemoveIntegerChecks)
                    InsertText = "<RemoveIntegerChecks>false</RemoveIntegerChecks>";
                else
                    InsertText = "<RemoveIntegerChecks>true</RemoveIntegerChecks>";

                if (FoundIndex > -1)
                {
                    // E2 is the '>' of the closing tag. The range from the opening '<' through
                    // that '>' is therefore the whole CheckForOverflowUnderflow element, and it is
                    // swapped for the RemoveIntegerChecks element.
                    int E2 = output.IndexOf('>', E1);

                    int s1 = FoundIndex;
                    int l1 = 1 + E2 - FoundIndex;
                    string s2 = InsertText;
                    output = StringUtils.ReplaceRange(output, s1, l1, s2);
                }
                else if (NoConditionHasDefineConstants)
                    output = output.Insert(Terminate, "  " + InsertText + "\r\n  ");
            }
        }

        // If no conditional group was seen, the first bare <PropertyGroup> gets a setting taken
        // only from the option. It is added only when that group has no RemoveIntegerChecks text
        // yet, so a value written by the loop is not duplicated.
        if (!DefineConstantsTagFound)
        {
            int FirstPropertyGroup = StringUtils.IndexOfOrdinal(output, "<PropertyGroup>", 0);
            if (FirstPropertyGroup > -1)
            {
                int FirstPropertyGroupClosingTag = StringUtils.IndexOfOrdinal(output, "</PropertyGroup>", FirstPropertyGroup);
                if (FirstPropertyGroupClosingTag == -1)
                    return;

                int RemoveIntegerChecksTag = StringUtils.IndexOfOrdinal(output, "RemoveIntegerChecks", FirstPropertyGroup);
                if (RemoveIntegerChecksTag == -1 || RemoveIntegerChecksTag > FirstPropertyGroupClosingTag)
                {
                    if (Options.Instance.RemoveIntegerChecks)
                        output = output.Insert(FirstPropertyGroupClosingTag, "  <RemoveIntegerChecks>true</RemoveIntegerChecks>\r\n  ");
                    else
                        output = output.Insert(FirstPropertyGroupClosingTag, "  <RemoveIntegerChecks>false</RemoveIntegerChecks>\r\n  ");
                }
            }
        }
    }

    /// <summary>
    /// Rewrites a C# project file into a Visual Basic one line by line. Lines are dropped, edited,
    /// or joined, and extra lines are appended to the builder just before the line they belong
    /// ahead of. Elements spread over two or three lines are joined onto their opening line, and
    /// the consumed lines are replaced by the marker "ignore". Any exception while handling a line
    /// makes it pass through unchanged.
    /// </summary>
    public void ConvertXmlProject(string input, ref string output, bool useApiDefinitions, List<string> apiConversionDefinitions, List<string> apiConversionExclusions, string newRootNamespace)
    {
        ClassNamespaceDifference = newRootNamespace;
        // Runs on the whole text before the line split, so the inserted RemoveIntegerChecks lines
        // then go through the same per-line rewriting.
        SetDefaultConstantsIfNonePresent(ref output);

        // VB input emits its own global imports. C# input emits the ImportDefaults flagged by
        // ConvertImportsCS, and only when that option is on. The flag turns off after the one
        // ItemGroup is written.
        bool ProjectNeedsImports = IsVBInput && CodeConverter.HasGlobalImports || !IsVBInput && Options.CSharpConversionOptions.AddProjectLevelImports;
        bool InResxItemGroup = false;
        bool InSettingsItemGroup = false;
        bool FoundStartOfCompile = false;

        string SpacesLeftOfTag = "";
        bool FileDefinedRootNamespace = StringUtils.IndexOfOrdinal(output, "<RootNamespace") > -1;

        StringBuilder builder = new();
        List<string> Lines = CodeText.SplitLines(output);
        for (int i = 0; i < Lines.Count; i++)
        {
            string OriginalLine = Lines[i].TrimEnd();
            // Lines already consumed when a multi-line element was joined onto its opening line.
            if (OriginalLine == "ignore")
                continue;

            string Line = OriginalLine;
            try
            {
                // Lone closing tags of these elements are dropped, because the code below handles
                // them only as part of the joined opening line.
                if (CodeText.IsAtTrimmedStart(OriginalLine.TrimStart(), "</DefineConstants>"))
                    continue;
                if (CodeText.IsAtTrimmedStart(OriginalLine.TrimStart(), "</RootNamespace>"))
                    continue;
                if (CodeText.IsAtTrimmedStart(OriginalLine.TrimStart(), "</StartupObject>"))
                    continue;

                Line = CodeText.ReplaceText(Line, "ResXFileCodeGenerator", "VbMyResourcesResXFileCodeGenerator", false, false);

                if (CodeText.IsAtTrimmedStart(Line.TrimStart(), "<Compile Include"))
                {
                    // The C# resources and settings designer items are dropped from the project.
                    // If the item spans lines, every line through its </Compile> is skipped by
                    // moving i there. The file is recorded as a special file for other parts of
                    // the converter.
                    if (StringUtils.IndexOfOrdinal(Line, "Properties\\Resources.Designer.cs") > -1 ||
                        StringUtils.IndexOfOrdinal(Line, "Properties/Resources.Designer.cs") > -1)
                    {
                        if (!StringUtils.EndsWithOrdinal(Line, "/>"))
                        {
                            for (int j = i + 1; j < Lines.Count; j++)
                            {
                                if (CodeText.IsAtTrimmedStart(Lines[j].Trim(), "</Compile>"))
                                {
                                    i = j;
                                    break;
                                }
                            }
                        }
                        AddProjectSpecialFileEncountered(ProjectSpecialFile.ResourcesDesigner);
                        continue;
                    }

                    if (StringUtils.IndexOfOrdinal(Line, "Properties\\Settings.Designer.cs") > -1 ||
                        StringUtils.IndexOfOrdinal(Line, "Properties/Settings.Designer.cs") > -1)
                    {
                        if (!StringUtils.EndsWithOrdinal(Line, "/>"))
                        {
                            for (int j = i + 1; j < Lines.Count; j++)
                            {
                                if (CodeText.IsAtTrimmedStart(Lines[j].Trim(), "</Compile>"))
                                {
                                    i = j;
                                    break;
                                }
                            }
                        }
                        AddProjectSpecialFileEncountered(ProjectSpecialFile.SettingsDesigner);
                        continue;
                    }
                }
                else if (Line.Contains("<EmbeddedResource") && !StringUtils.EndsWithOrdinal(Line, "/>"))
                {
                    // Marks the start of a multi-line Resources.resx item. Its closing line then
                    // gets a CustomToolNamespace of My.Resources emitted just before it, indented
                    // two spaces deeper than the closing tag.
                    if (Line.Contains("Properties\\Resources.resx") || Line.Contains("Properties/Resources.resx"))
                        InResxItemGroup = true;
                }
                else if (InResxItemGroup && Line.Contains("</EmbeddedResource>"))
                {
                    builder.Append("\r\n" + CodeText.GetLeadingWhitespace(Line) + "  <CustomToolNamespace>My.Resources</CustomToolNamespace>");
                    InResxItemGroup = false;
                }
                else if (Line.Contains("<None Include") && !StringUtils.EndsWithOrdinal(Line, "/>"))
                {
                    // The Settings.settings item is handled the same way, with CustomToolNamespace
                    // My.
                    if (Line.Contains("Properties\\Settings.settings") || Line.Contains("Properties/Settings.settings"))
                        InSettingsItemGroup = true;
                }
                else if (InSettingsItemGroup && Line.Contains("</None>"))
                {
                    builder.Append("\r\n" + CodeText.GetLeadingWhitespace(Line) + "  <CustomToolNamespace>My</CustomToolNamespace>");
                    InSettingsItemGroup = false;
                }

                string TrimmedLine = StringUtils.TrimWhitespace(Line);

                // Self-closing Using items and enabled implicit usings are C#-only project
                // settings and are removed.
                if (StringUtils.StartsWithOrdinal(Line.TrimStart(), "<Using Include=") && StringUtils.EndsWithOrdinal(TrimmedLine, "/>"))
                    continue;

                if (TrimmedLine == "<ImplicitUsings>enable</ImplicitUsings>" || TrimmedLine == "<ImplicitUsings>true</ImplicitUsings>")
                    continue;

                // Any single-line LangVersion is replaced with latest, keeping its indentation.
                if (CodeText.IsAtTrimmedStart(Line.TrimStart(), "<LangVersion>") && CodeText.EndsWithAtIndex(Line, Line.Length - 1, "</LangVersion>", true, true))
                    Line = CodeText.GetLeadingWhitespace(Line) + "<LangVersion>latest</LangVersion>";

                if (ProjectNeedsImports)
                {
                    // The import ItemGroup is placed before the first line that opens an ItemGroup
                    // or closes the project. The triggering line is then appended as-is, and the
                    // checks below are skipped for it.
                    if (TrimmedLine.Contains("<ItemGroup>") || TrimmedLine.Contains("</Project>"))
                    {
                        ProjectNeedsImports = false;
                        string spaces = CodeText.GetLeadingWhitespace(Line);
                        builder.Append("\r\n" + spaces + "<ItemGroup>");
                        if (IsVBInput)
                            foreach (Import Item in CodeConverter.GlobalImports)
                                if (Item.Alias.Length > 0)
                                    builder.Append("\r\n" + spaces + "  <Import Include=\"" + Item.Alias + " = " + Item.Namespace + "\" />");
                                else
                                    builder.Append("\r\n" + spaces + "  <Import Include=\"" + Item.Namespace + "\" />");
                        else if (Options.CSharpConversionOptions.AddProjectLevelImports)
                            foreach (string Name in ImportDefaults.Keys)
                                if (ImportDefaults[Name])
                                    builder.Append("\r\n" + spaces + "  <Import Include=\"" + Name + "\" />");
                        builder.Append("\r\n" + spaces + "</ItemGroup>");
                        builder.Append("\r\n" + Line);
                        continue;
                    }
                }

                if (CodeText.IsAtTrimmedStart(Line.TrimStart(), "<WarningLevel>") || CodeText.IsAtTrimmedStart(Line.TrimStart(), "</WarningLevel>"))
                    continue;

                if (CodeText.IsAtTrimmedStart(Line.TrimStart(), "<AppDesignerFolder>") || CodeText.IsAtTrimmedStart(Line.TrimStart(), "</AppDesignerFolder>"))
                    continue;

                // Turns C# DefineConstants into the Visual Basic form, joining the closing tag
                // from up to two following lines. For example, "DEBUG;TRACE;FOO" emits DefineDebug
                // true and DefineTrace true before the line and leaves
                // <DefineConstants>FOO=True</DefineConstants>. When only DEBUG and TRACE were
                // present, the line is dropped.
                int s = StringUtils.IndexOfOrdinal(Line, "<DefineConstants>", 0);
                if (s > -1)
                {
                    int e = StringUtils.IndexOfOrdinal(Line, "</DefineConstants>", s);
                    if (e == -1)
                    {
                        if (i + 1 < Lines.Count && StringUtils.IndexOfOrdinal(Lines[i + 1], "</DefineConstants>") > -1)
                        {
                            Line += Lines[i + 1].Trim();
                            Lines[i + 1] = "ignore";
                            e = StringUtils.IndexOfOrdinal(Line, "</DefineConstants>", s);
                        }
                        else if (i + 2 < Lines.Count && StringUtils.IndexOfOrdinal(Lines[i + 2], "</DefineConstants>") > -1)
                        {
                            Line += Lines[i + 1].Trim();
                            Line += Lines[i + 2].Trim();
                            Lines[i + 1] = "ignore";
                            Lines[i + 2] = "ignore";
                            e = StringUtils.IndexOfOrdinal(Line, "</DefineConstants>", s);
                        }
                    }

                    if (e > -1)
                    {
                        int s2 = s + "<DefineConstants>".Length;
                        int length = e - s2;
                        string constants = Line[s2..(s2 + length)].Trim();
                        string converted = ConvertDefineConstantsToXml(constants, out bool hasConstants, out bool debug, out bool trace);

                        string d;
                        if (debug)
                            d = "true";
                        else
                            d = "false";

                        string t;
                        if (trace)
                            t = "true";
                        else
                            t = "false";

                        builder.Append("\r\n" + CodeText.GetLeadingWhitespace(Line) + "<DefineDebug>" + d + "</DefineDebug>");
                        builder.Append("\r\n" + CodeText.GetLeadingWhitespace(Line) + "<DefineTrace>" + t + "</DefineTrace>");

                        if (hasConstants)
                            Line = StringUtils.ReplaceRange(Line, s2, length, converted);
                        else
                            continue;
                    }
                }

                // When a new root namespace is given and the option to keep the C# default
                // namespace is off, the RootNamespace element is emptied in place. For example,
                // <RootNamespace>Foo</RootNamespace> becomes <RootNamespace></RootNamespace>.
                if (FileDefinedRootNamespace)
                {
                    int s1 = StringUtils.IndexOfOrdinal(Line, "<RootNamespace>", 0);
                    if (s1 > -1)
                    {
                        int e = StringUtils.IndexOfOrdinal(Line, "</RootNamespace>", s1);
                        if (e == -1)
                        {
                            if (i + 1 < Lines.Count && StringUtils.IndexOfOrdinal(Lines[i + 1], "</RootNamespace>") > -1)
                            {
                                Line += Lines[i + 1].Trim();
                                Lines[i + 1] = "ignore";
                                e = StringUtils.IndexOfOrdinal(Line, "</RootNamespace>", s1);
                            }
                            else if (i + 2 < Lines.Count && StringUtils.IndexOfOrdinal(Lines[i + 2], "</RootNamespace>") > -1)
                            {
                                Line += Lines[i + 1].Trim();
                                Line += Lines[i + 2].Trim();
                                Lines[i + 1] = "ignore";
                                Lines[i + 2] = "ignore";
                                e = StringUtils.IndexOfOrdinal(Line, "</RootNamespace>", s1);
                            }
                        }

                        if (e > -1)
                        {
                            int s2 = s1 + "<RootNamespace>".Length;
                            if (newRootNamespace.Length > 0 && !Options.CSharpConversionOptions.UseCSharpDefaultNamespaceAsVBRootNamespace)
                                Line = Line.Remove(s2, e - s2);
                        }
                    }
                }

                if (CodeText.IsAtTrimmedStart(Line.TrimStart(), "<ProjectTypeGuids>"))
                    GeneralConstants.ConvertProjectType(ref Line);

                // A documentation path under $(SolutionDir) is reduced to the text after its last
                // path separator, or after the ')' if none. For example,
                // $(SolutionDir)docs\Foo.xml becomes Foo.xml.
                if (CodeText.IsAtTrimmedStart(TrimmedLine, "<DocumentationFile>$(SolutionDir)"))
                {
                    int e = StringUtils.IndexOfOrdinal(Line, "</DocumentationFile>", 0);
                    if (e == -1)
                    {
                        if (i + 1 < Lines.Count && StringUtils.IndexOfOrdinal(Lines[i + 1], "</DocumentationFile>") > -1)
                        {
                            Line += Lines[i + 1].Trim();
                            Lines[i + 1] = "ignore";
                            e = StringUtils.IndexOfOrdinal(Line, "</DocumentationFile>", 0);
                        }
                        else if (i + 2 < Lines.Count && StringUtils.IndexOfOrdinal(Lines[i + 2], "</DocumentationFile>") > -1)
                        {
                            Line += Lines[i + 1].Trim();
                            Line += Lines[i + 2].Trim();
                            Lines[i + 1] = "ignore";
                            Lines[i + 2] = "ignore";
                            e = StringUtils.IndexOfOrdinal(Line, "</DocumentationFile>", 0);
                        }
                    }

                    if (e > -1)
                    {
                        int s1 = Line.IndexOf('$');
                        string text = Line[s1..e];
                        int rightIndex = text.IndexOf(')');
                        if (rightIndex > -1)
                        {
                            string converted;
                            int dash = StringUtils.LastIndexOfPathSeparator(text, -1);
                            if (dash == -1)
                                converted = text[(rightIndex + 1)..].Trim();
                            else
                                converted = text[(dash + 1)..].Trim();

                            Line = StringUtils.ReplaceRange(Line, s1, e - s1, converted);
                        }
                    }
                }

                // An empty StartupObject, or one reading "Not Set" in any case, becomes Sub Main.
                // Any other value is kept.
                int s3 = StringUtils.IndexOfOrdinal(Line, "<StartupObject>", 0);
                if (s3 > -1)
                {
                    int e = StringUtils.IndexOfOrdinal(Line, "</StartupObject>", s3);
                    if (e == -1)
                    {
                        if (i + 1 < Lines.Count && StringUtils.IndexOfOrdinal(Lines[i + 1], "</StartupObject>") > -1)
                        {
                            Line += Lines[i + 1].Trim();
                            Lines[i + 1] = "ignore";
                            e = StringUtils.IndexOfOrdinal(Line, "</StartupObject>", s3);
                        }
                        else if (i + 2 < Lines.Count && StringUtils.IndexOfOrdinal(Lines[i + 2], "</StartupObject>") > -1)
                        {
                            Line += Lines[i + 1].Trim();
                            Line += Lines[i + 2].Trim();
                            Lines[i + 1] = "ignore";
                            Lines[i + 2] = "ignore";
                            e = StringUtils.IndexOfOrdinal(Line, "</StartupObject>", s3);
                        }
                    }

                    if (e > -1)
                    {
                        int s1 = s3 + "<StartupObject>".Length;
                        string startupObject = Line[s1..e].Trim();
                        if (startupObject.Length == 0)
                            Line = Line.Insert(s1, "Sub Main");
                        else if (StringUtils.EqualsIgnoreCase(startupObject, "Not Set"))
                            Line = StringUtils.ReplaceRange(Line, s1, startupObject.Length, "Sub Main");
                    }
                }

                // Switches C# build targets to the Visual Basic ones and moves Properties paths,
                // whether in element text or quoted attributes, to the My Project folder.
                Line = Line.Replace(".CSharp.", ".VisualBasic.");
                Line = Line.Replace(".CSHARP.", ".VisualBasic.");
                Line = Line.Replace("CSharp.Targets", "VisualBasic.Targets");
                Line = Line.Replace("CSHARP.Targets", "VisualBasic.Targets");
                Line = Line.Replace(">Properties\\", ">My Project\\");
                Line = Line.Replace(">Properties/", ">My Project/");
                Line = Line.Replace("\"Properties\\", "\"My Project\\");
                Line = Line.Replace("\"Properties/", "\"My Project/");

                if (IsWpfProject)
                {
                    // The code-behind replacements run first. Otherwise the plain "App.xaml" rule
                    // would turn "App.xaml.cs" into "Application.xaml.cs" and the .vb mapping
                    // would never match.
                    Line = Line.Replace("\"App.xaml.cs", "\"Application.xaml.vb");
                    Line = Line.Replace("\"App.xaml.CS", "\"Application.xaml.vb");
                    Line = Line.Replace("\"App.xaml", "\"Application.xaml");
                    Line = Line.Replace(">App.xaml", ">Application.xaml");
                    Line = Line.Replace("> App.xaml", ">Application.xaml");
                }

                if (useApiDefinitions)
                    GeneralConstants.ConvertMultipleLines(input, ref Line, apiConversionDefinitions, Options.CSharpConversionOptions.TypeApiConversions, apiConversionExclusions);

                // VBNames.MyPrefix is replaced only where it is not followed by '-', '.', an
                // identifier character or a digit, or where it ends the line. The search resumes
                // one past each hit.
                int k = -1;
                while ((k = StringUtils.IndexOfOrdinal(Line, VBNames.MyPrefix, k + 1)) > -1)
                {
                    int l = VBNames.MyPrefix.Length;
                    if (Line.Length <= k + l || (Line[k + l] != '-' && Line[k + l] != '.' && !IdentifierHelper.IsIdentifierStartCharacter(Line[k + l]) && !char.IsDigit(Line[k + l])))
                        Line = StringUtils.ReplaceRange(Line, k, l, VBNames.MyReplacement);
                }

                // Before the first </PropertyGroup> line, C# input gets the four Option settings.
                // A project without its own RootNamespace gets an empty one. Both use the previous
                // line's indentation, kept in SpacesLeftOfTag.
                if (!FoundStartOfCompile && StringUtils.IndexOfOrdinal(Line, "</PropertyGroup>", 0) > -1)
                {
                    FoundStartOfCompile = true;
                    if (!IsVBInput)
                        builder.Append("\r\n" + SpacesLeftOfTag + "<OptionExplicit>On</OptionExplicit>\r\n" + SpacesLeftOfTag + "<OptionCompare>Binary</OptionCompare>" + "\r\n" + SpacesLeftOfTag + "<OptionStrict>Off</OptionStrict>\r\n" + SpacesLeftOfTag + "<OptionInfer>On</OptionInfer>");
                    if (!FileDefinedRootNamespace)
                        builder.Append("\r\n" + SpacesLeftOfTag + "<RootNamespace />");
                }

                // Only the first line goes in without a leading CRLF, which keeps the output free
                // of a blank first line.
                if (i == 0)
                    builder.Append(Line);
                else
                    builder.Append("\r\n" + Line);
                SpacesLeftOfTag = CodeText.GetLeadingWhitespace(Line);
            }
            catch
            {
                builder.Append("\r\n" + OriginalLine);
            }
        }
        output = builder.ToString();
    }

    /// <summary>
    /// Converts a semicolon-separated C# constant list into the comma-separated Visual Basic form.
    /// It reports DEBUG and TRACE, in any case, through the flags instead of the text. For example,
    /// "$(DefineConstants);DEBUG;FOO" gives "$(DefineConstants), FOO=True" with debug true and
    /// hasConstants true.
    /// </summary>
    private string ConvertDefineConstantsToXml(string input, out bool hasConstants, out bool debug, out bool trace)
    {
        hasConstants = false;
        debug = false;
        trace = false;

        // A single pair of surrounding quotes is stripped. A trailing quote is removed only when a
        // leading one was present.
        if (StringUtils.StartsWithOrdinal(input, "\""))
        {
            input = input[1..];
            if (StringUtils.EndsWithOrdinal(input, "\""))
                input = input[..^1];
        }

        string converted;
        if (input.Length == 0)
            converted = "";
        else
        {
            converted = "";
            List<string> constituents = CodeText.SplitAtTopLevel(input, ';', false);
            for (int i = 0; i < constituents.Count; i++)
            {
                string value = constituents[i].Trim();
                if (value.Length == 0)
                    continue;

                if (StringUtils.EqualsIgnoreCase(value, "Debug"))
                    debug = true;
                else if (StringUtils.EqualsIgnoreCase(value, "Trace"))
                    trace = true;
                else
                {
                    // A compiler-style "/define:" prefix is dropped, leaving the bare name.
                    if (CodeText.IsAtTrimmedStart(value, "/define:"))
                        value = value["/define:".Length..];

                    if (hasConstants)
                        converted += ", ";
                    else
                        hasConstants = true;

                    // Items starting with '$' are property references and are kept verbatim; every
                    // other name is given the value True.
                    if (value.StartsWith('$'))
                        converted += value;
                    else
                        converted = converted + value + "=True";
                }
            }
        }
        return converted;
    }

    /// <summary>
    /// Adapts XAML for a Visual Basic project. It removes the root namespace prefix from :Class
    /// values, renames App.xaml to Application.xaml in both outputs, and rewrites ClassModifier and
    /// FieldModifier style values to Visual Basic keywords. Lines are rejoined with CRLF.
    /// </summary>
    public void ConvertXaml(ref string markup, ref string filename, ref string pathAndFilename)
    {
        // Relies on ClassNamespaceDifference, set by ConvertXmlProject. Only a prefix followed by
        // '.' directly after the opening quote is stripped. For example,
        // :Class="Root.Demo.MainWindow" with Root stored becomes :Class="Demo.MainWindow".
        if (Options.CSharpConversionOptions.UseCSharpDefaultNamespaceAsVBRootNamespace && ClassNamespaceDifference.Length > 0)
            markup = markup.Replace(":Class=\"" + ClassNamespaceDifference + ".", ":Class=\"");

        if (StringUtils.EqualsIgnoreCase(filename, "App.xaml"))
        {
            string OldFilename = filename;
            filename = "Application.xaml";
            // The filename test ignores case, but the path replacement uses the filename exactly
            // as passed in.
            pathAndFilename = pathAndFilename.Replace(OldFilename, filename);
        }

        StringBuilder builder = new();
        List<string> Lines = CodeText.SplitLines(markup);
        for (int i = 0; i < Lines.Count; i++)
        {
            string Line = Lines[i];
            if (StringUtils.IndexOfOrdinal(Line, "Modifier=") > -1)
            {
                // Each value is matched with its quotes. "protected internal" therefore survives
                // the plain "protected" rule and is mapped on its own line, as is its reversed
                // spelling.
                Line = Line.Replace("Modifier=\"public\"", "Modifier=\"Public\"");
                Line = Line.Replace("Modifier=\"private\"", "Modifier=\"Private\"");
                Line = Line.Replace("Modifier=\"internal\"", "Modifier=\"Friend\"");
                Line = Line.Replace("Modifier=\"protected\"", "Modifier=\"Protected\"");
                Line = Line.Replace("Modifier=\"protected internal\"", "Modifier=\"Protected Friend\"");
                Line = Line.Replace("Modifier=\"internal protected\"", "Modifier=\"Protected Friend\"");
            }

            if (builder.Length == 0)
                builder.Append(Line);
            else
                builder.Append("\r\n" + Line);
        }
        markup = builder.ToString();
    }
}
