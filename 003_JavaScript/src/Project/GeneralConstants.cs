using System;
using System.Collections.Generic;

// Project-level constants for .csproj to .vbproj conversion.
internal static class GeneralConstants
{
    // VB project-level imports every converted project gets
    internal static readonly string[] CommonResourceReferences = ["Microsoft.VisualBasic", "System", "System.Collections", "System.Collections.Generic", "System.Diagnostics", "System.Linq", "System.Xml.Linq", "System.Threading.Tasks"];

    internal static readonly string[] WindowsFormsReferences_VB = ["System.Data", "System.Drawing", "System.Windows.Forms"];

    internal static readonly string[] WindowsWPFReferences_VB = ["System.Data", "System.Windows", "System.Windows.Controls", "System.Windows.Data", "System.Windows.Documents", "System.Windows.Input", "System.Windows.Media", "System.Windows.Media.Imaging", "System.Windows.Navigation", "System.Windows.Shapes"];

    internal static readonly string[] AspNetWebReferences_VB = ["System.Data", "System.Collections.Specialized", "System.Configuration", "System.Text", "System.Text.RegularExpressions", "System.Web", "System.Web.Caching", "System.Web.SessionState", "System.Web.Security", "System.Web.Profile", "System.Web.UI", "System.Web.UI.WebControls", "System.Web.UI.WebControls.WebParts", "System.Web.UI.HtmlControls"];

    // XAML attributes whose values are numbers
    internal static readonly string[] XamlNumericAttributes = ["Width", "Height", "MinWidth", "MinHeight", "MaxWidth", "MaxHeight", "FontSize", "Opacity", "Grid.Row", "Grid.Column", "Grid.RowSpan", "Grid.ColumnSpan", "Canvas.Left", "Canvas.Top", "Panel.ZIndex"];

    private const string CSharpProjectGuid = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";

    private const string VBProjectGuid = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}";

    private const string CSharpSdkProjectGuid = "{9A19103F-16F7-4668-BE54-9A1E7A4F7556}";

    private const string VBSdkProjectGuid = "{778DAE3C-4631-46EA-AA77-85C1314464D9}";

    // <ProjectTypeGuids> and .sln project lines: the C# language GUID becomes the VB one (the other GUIDs name the project kind and stay).
    internal static void ConvertProjectType(ref string line)
    {
        line = line.Replace(CSharpProjectGuid, VBProjectGuid, StringComparison.OrdinalIgnoreCase).Replace(CSharpSdkProjectGuid, VBSdkProjectGuid, StringComparison.OrdinalIgnoreCase);
    }

    // Applies user API/type conversion definitions ("Old=New") to a project line, except those whose old text is excluded.
    internal static void ConvertMultipleLines(string input, ref string line, List<string> apiDefinitions, IEnumerable<string> typeDefinitions, List<string> exclusions)
    {
        foreach (IEnumerable<string> definitions in new[] { apiDefinitions, typeDefinitions })
            foreach (string definition in definitions)
            {
                int equals = definition.IndexOf('=');
                if (equals > 0 && !exclusions.Contains(definition[..equals]))
                    line = line.Replace(definition[..equals], definition[(equals + 1)..], StringComparison.Ordinal);
            }
    }
}

// Tokens rewritten in project lines: the C# code-file extension (not ".csproj", ".cs-CZ" or ".cs." culture names) becomes the VB one.
internal static class VBNames
{
    internal const string MyPrefix = ".cs";

    internal const string MyReplacement = ".vb";
}
