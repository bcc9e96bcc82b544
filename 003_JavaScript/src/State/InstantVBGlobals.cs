global using SourceSettings = InstantVBGlobals;

// Conversion direction and its languages, file and project extensions. This engine converts C# to VB only.
internal static class InstantVBGlobals
{
    internal static readonly bool cSharpToVB = true;
    internal static readonly bool vbToCSharp = false;

    // source language flags of the shared passes
    internal static readonly bool IsVisualBasic = false;
    internal static readonly bool IsJava = false;
    internal static readonly bool IsCpp = false;

    internal const string SourceLanguage = "C#";
    internal const string TargetLanguage = "VB";
    internal const string SourceFileExt = ".cs";
    internal const string TargetFileExt = ".vb";
    internal const string SourceProjectFileExt = ".csproj";
    internal const string TargetProjectFileExt = ".vbproj";

    // folders the current project or solution conversion reads from and writes to
    internal static string sourceStartDir = "";
    internal static string targetStartDir = "";

    // numbered names
    internal static readonly bool ElvaLin_g66 = false;     // target is C#
    internal static bool Copyright_LorriVik_g66 => ElvaLin_g66;
    internal static readonly bool _g67 = true;             // target is VB
    internal static readonly bool _g77 = false;            // source is VB
    internal static readonly bool _g80 = true;             // source is C#
    internal static bool ElvaLin_g81 => cSharpToVB;
    internal static bool Copyright_LorriVik_g81 => cSharpToVB;
    internal static readonly bool _g85 = false;            // target is Python ('#' comments)
    internal const string _g92 = SourceLanguage;
    internal const string _g93 = TargetLanguage;
    internal const string _g94 = SourceFileExt;
    internal const string Copyright_LorriVik_g96 = SourceProjectFileExt;
    internal const string _g97 = TargetProjectFileExt;
}
