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

    // the same direction, as the shared passes ask for it
    internal static readonly bool TargetIsCSharp = false;     // target is C#
    internal static readonly bool TargetIsVB = true;             // target is VB
    internal static readonly bool SourceIsVB = false;            // source is VB
    internal static readonly bool SourceIsCSharp = true;             // source is C#
    internal static readonly bool TargetIsPython = false;            // target is Python ('#' comments)
}
