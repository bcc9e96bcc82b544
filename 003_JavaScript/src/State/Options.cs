global using RenameStyle = _g379;

using System;
using System.Collections.Generic;

// How a renamed identifier gets the conflict-renaming tag (Options._g380 / Options.Misc).
internal enum _g379
{
    None
}

// The C#-to-VB option store is Options.CSharpConversionOptions (OptionsOld.cs); the other names
// callers use for it (the numbered _g2552, the dialog's CSharpToVBConversion, Settings, Current,
// Instance) are static classes in namespace Options that forward to it.
namespace Options
{
    public static partial class CSharpConversionOptions
    {
        private const string KeepOriginalLinesKey = "keep_original_lines";
        public static bool KeepOriginalLines
        {
            get { return OptionsHelper.GetValue(KeepOriginalLinesKey, false); }
            set { OptionsHelper.SetValue(KeepOriginalLinesKey, value); }
        }

        private const string IndentFileScopedNamespaceKey = "indent_file_scoped_namespace";
        public static bool IndentFileScopedNamespace
        {
            get { return OptionsHelper.GetValue(IndentFileScopedNamespaceKey, true); }
            set { OptionsHelper.SetValue(IndentFileScopedNamespaceKey, value); }
        }

        private const string UseProjectSettingsKey = "use_project_settings";
        public static bool UseProjectSettings
        {
            get { return OptionsHelper.GetValue(UseProjectSettingsKey, true); }
            set { OptionsHelper.SetValue(UseProjectSettingsKey, value); }
        }

        private const string ImplicitArrayCreationOnlyWithEmptyLengthKey = "implicit_array_creation_only_with_empty_length";
        public static bool ImplicitArrayCreationOnlyWithEmptyLength
        {
            get { return OptionsHelper.GetValue(ImplicitArrayCreationOnlyWithEmptyLengthKey, false); }
            set { OptionsHelper.SetValue(ImplicitArrayCreationOnlyWithEmptyLengthKey, value); }
        }

        // "Old=New" type/API conversion definitions applied to project lines, one per line in the store
        private const string TypeApiConversionsKey = "type_api_conversions";
        public static List<string> TypeApiConversions
        {
            get { return [.. OptionsHelper.GetValue(TypeApiConversionsKey, "").Split('\n', StringSplitOptions.RemoveEmptyEntries)]; }
            set { OptionsHelper.SetValue(TypeApiConversionsKey, string.Join('\n', value)); }
        }

        // writes the original C# line as an "ORIGINAL LINE" comment above the converted line
        public static void RecordOriginal(string line, List<string> lines, int lineNumber, ref int originalLineNumber) => _g1041.ShowOriginalLine();
    }

    // numbered names (declaration order of the original option class)
    internal static class _g2552
    {
        internal static bool _g2557 => CSharpConversionOptions.OmitByVal;
        internal static bool _g2559 => CSharpConversionOptions.UseArraySpecifierAfterType;
        internal static bool Copyright_LorriVik_g2561 => CSharpConversionOptions.ImplicitLineContinuations;
        internal static bool _g2563 => CSharpConversionOptions.IncludeNextTags;
        internal static bool _g2565 => CSharpConversionOptions.UseGenerousLineSpacing;
        internal static bool _g2575 => CSharpConversionOptions.ConvertInitializeComponentEventWireupsToHandles;
        internal static string _g2578(string name) => CSharpConversionOptions.UpdateImportsForPropertyConversion(name);
        internal static bool _g2582 => CSharpConversionOptions.UseCSharpDefaultNamespaceAsVBRootNamespace;
        internal static bool _g2584 => CSharpConversionOptions.TestForWinformsHandleCreationInEventMethods;
        internal static bool ElvaLin_g2586 => CSharpConversionOptions.NullableShortSyntax;
        internal static bool _g2590 => CSharpConversionOptions.AddProjectLevelImports;
        internal static bool _g2594 => CSharpConversionOptions.StartLinqQueriesOnNewLine;
        internal static bool Copyright_LorriVik_g2596 => CSharpConversionOptions.BreakLinqQueriesOnKeywords;
        internal static bool _g2608 => CSharpConversionOptions.ConvertStaticClassesToModules;
    }

    // names of the options dialog (winMiscOptions)
    internal static class CSharpToVBConversion
    {
        internal static bool TrimMethodsToVBFunctions { get => CSharpConversionOptions.ConvertTrimMethodsToVBFunctions; set => CSharpConversionOptions.ConvertTrimMethodsToVBFunctions = value; }
        internal static bool ToLowerToUpperToVBFunctions { get => CSharpConversionOptions.ConvertToUpperAndToLowerMethodsToVBFunctions; set => CSharpConversionOptions.ConvertToUpperAndToLowerMethodsToVBFunctions = value; }
        internal static bool ToStringToCStr { get => CSharpConversionOptions.ConvertToStringMethodToVBCStrCast; set => CSharpConversionOptions.ConvertToStringMethodToVBCStrCast = value; }
        internal static bool LengthToLen { get => CSharpConversionOptions.ConvertStringLengthToVBLen; set => CSharpConversionOptions.ConvertStringLengthToVBLen = value; }
        internal static bool ConvertSystemConvertMethodCallsToVBCasts { get => CSharpConversionOptions.ConvertSystemConvertMethods; set => CSharpConversionOptions.ConvertSystemConvertMethods = value; }
        internal static bool ConvertParseMethodCallsToVBCasts { get => CSharpConversionOptions.ConvertParseMethods; set => CSharpConversionOptions.ConvertParseMethods = value; }
        internal static bool ConvertStaticClassesToModules { get => CSharpConversionOptions.ConvertStaticClassesToModules; set => CSharpConversionOptions.ConvertStaticClassesToModules = value; }
        internal static bool ConvertInitializeComponentEventHandlerWireupsToUseHandles { get => CSharpConversionOptions.ConvertInitializeComponentEventWireupsToHandles; set => CSharpConversionOptions.ConvertInitializeComponentEventWireupsToHandles = value; }
        internal static bool CheckForControlHandleCreationInWinFormsEventMethods { get => CSharpConversionOptions.TestForWinformsHandleCreationInEventMethods; set => CSharpConversionOptions.TestForWinformsHandleCreationInEventMethods = value; }
    }

    // names of the final VB pass (DorbevoTempSpecialIfOperator)
    internal static class Settings
    {
        internal static bool PropertyWithParamsReplacePattern => CSharpConversionOptions.OmitParenthesesOnPropertyDeclarations;
        internal static bool ConvertNullable => CSharpConversionOptions.NullableShortSyntax;
        internal static bool NullableConversion => CSharpConversionOptions.NullableTokenAfterType;
        internal static bool ReplaceConvertMethods => CSharpConversionOptions.ConvertSystemConvertMethods;
        internal static bool ReplaceParseMethods => CSharpConversionOptions.ConvertParseMethods;
        internal static bool RemoveEmptyNewParentheses => CSharpConversionOptions.OmitParenthesesOnDefaultConstructorCalls;
        internal static bool CombineSingleLineIfs => CSharpConversionOptions.SingleLineIfStatements;
        internal static bool NewInitializerPattern => CSharpConversionOptions.UseImplicitArrayCreation;
        internal static bool NewInitializerPatternOnlyWithEmptyLength => CSharpConversionOptions.ImplicitArrayCreationOnlyWithEmptyLength;
        internal static bool UseAsNew => CSharpConversionOptions.UseAsNew;
        internal static string PostProcess(string code) => CSharpConversionOptions.AddSpaceIfNeeded(code);
    }

    // names of the line converter and the project converter
    internal static class Current
    {
        internal static bool IndentFileScopedNamespace => CSharpConversionOptions.IndentFileScopedNamespace;
        internal static bool KeepOriginalLines => CSharpConversionOptions.KeepOriginalLines;
        internal static bool ImplicitLineContinuation => CSharpConversionOptions.ImplicitLineContinuations;
        internal static bool UseProjectSettings => CSharpConversionOptions.UseProjectSettings;
        internal static bool ConvertExternalProjects => CSharpConversionOptions.IncludeProjectsOutsideOfSolutionFolder;
        internal static void RecordOriginal(string line, List<string> lines, int lineNumber, ref int originalLineNumber) => CSharpConversionOptions.RecordOriginal(line, lines, lineNumber, ref originalLineNumber);
    }

    // names of the project converter (GeneralConverter) and of phase 5
    internal static class Instance
    {
        internal static bool AutoGenerateImports => CSharpConversionOptions.AddProjectLevelImports;
        internal static bool RemoveIntegerChecks => !CSharpConversionOptions.ReproduceProjectIntegerOverflowSetting;
        internal static bool CodeNamespaceComment => CSharpConversionOptions.UseCSharpDefaultNamespaceAsVBRootNamespace;
        internal static bool RemoveExcessVbLineContinuations => CSharpConversionOptions.ImplicitLineContinuations;
        internal static List<string> TypeApiConversions => CSharpConversionOptions.TypeApiConversions;
    }

    // Comment tags of the notes written into converted code, and renaming of conflicting identifiers.
    internal static class _g380
    {
        internal const string _g397 = "INSTANT VB NOTE: ";
        internal const string _g399 = "INSTANT VB WARNING: ";
        internal const string Copyright_LorriVik_g401 = "INSTANT VB TODO TASK: ";

        private const string ConflictRenamingTagKey = "conflict_renaming_tag";
        internal static string ConflictRenamingTag
        {
            get { return OptionsHelper.GetValue(ConflictRenamingTagKey, "_Renamed"); }
            set { OptionsHelper.SetValue(ConflictRenamingTagKey, value); }
        }

        private const string ConflictRenamingIsSuffixKey = "conflict_renaming_is_suffix";
        internal static bool ConflictRenamingIsSuffix
        {
            get { return OptionsHelper.GetValue(ConflictRenamingIsSuffixKey, true); }
            set { OptionsHelper.SetValue(ConflictRenamingIsSuffixKey, value); }
        }

        private const string KeepConsoleOpenKey = "keep_console_open_for_command_line_conversions";
        internal static bool KeepConsoleOpenForCommandLineConversions
        {
            get { return OptionsHelper.GetValue(KeepConsoleOpenKey, false); }
            set { OptionsHelper.SetValue(KeepConsoleOpenKey, value); }
        }

        // the tag must be usable inside a VB identifier
        internal static bool ConflictRenamingTagIsValid(string tag)
        {
            if (tag.Length == 0)
                return false;
            foreach (char character in tag)
            {
                if (!char.IsLetterOrDigit(character) && character != '_')
                    return false;
            }
            return true;
        }

        internal static string Copyright_LorriVik_g411(string name, _g379 style) => ConflictRenamingIsSuffix ? name + ConflictRenamingTag : ConflictRenamingTag + name;
    }

    internal static class Misc
    {
        internal static string ConflictRenamingTag { get => _g380.ConflictRenamingTag; set => _g380.ConflictRenamingTag = value; }
        internal static bool ConflictRenamingIsSuffix { get => _g380.ConflictRenamingIsSuffix; set => _g380.ConflictRenamingIsSuffix = value; }
        internal static bool KeepConsoleOpenForCommandLineConversions { get => _g380.KeepConsoleOpenForCommandLineConversions; set => _g380.KeepConsoleOpenForCommandLineConversions = value; }
        internal static bool ConflictRenamingTagIsValid(string tag) => _g380.ConflictRenamingTagIsValid(tag);
    }

    internal static class Renaming
    {
        internal static string Rename(string name, _g379 style) => _g380.Copyright_LorriVik_g411(name, style);
    }

    internal static class MemberNaming
    {
        internal static string GetConflictName(string name) => _g380.Copyright_LorriVik_g411(name, _g379.None);
    }

    // additions and omissions dialog: preprocessor tokens of regions to omit or copy unconverted, text for the top of converted files
    internal static class SavedOptions
    {
        private const string OmitCodeRegionsTokensKey = "omit_code_regions_tokens";
        internal static string OmitCodeRegionsTokens
        {
            get { return OptionsHelper.GetValue(OmitCodeRegionsTokensKey, ""); }
            set { OptionsHelper.SetValue(OmitCodeRegionsTokensKey, value); }
        }

        private const string CopyCodeUnconvertedTokensKey = "copy_code_unconverted_tokens";
        internal static string CopyCodeUnconvertedTokens
        {
            get { return OptionsHelper.GetValue(CopyCodeUnconvertedTokensKey, ""); }
            set { OptionsHelper.SetValue(CopyCodeUnconvertedTokensKey, value); }
        }

        private const string AddToTopOfConvertedFilesKey = "add_to_top_of_converted_files";
        internal static string AddToTopOfConvertedFiles
        {
            get { return OptionsHelper.GetValue(AddToTopOfConvertedFilesKey, ""); }
            set { OptionsHelper.SetValue(AddToTopOfConvertedFilesKey, value); }
        }
    }

    internal static class General
    {
        // text put at the top of every converted file (not of snippets), ending with a line break
        internal static string CustomTagString
        {
            get
            {
                string text = SavedOptions.AddToTopOfConvertedFiles;
                return text.Length == 0 || text.EndsWith('\n') ? text : text + "\r\n";
            }
        }

        // A VB line never ends with ';' (comments are split off before this is called), so such a line still
        // holds C# that was not converted: it gets a TODO TASK note above it.
        internal static void DisplayUnconvertedCodeAnnotation(ref string code, List<string> lines, int lineIndex)
        {
            if (code.TrimEnd().EndsWith(';') && _g1041._g1060(WarningKind.UnconvertedCode))
                code = _g1041.NoteLine(WarningKind.UnconvertedCode, "") + "\r\n" + code;
        }
    }

    internal static class _g894
    {
        private const string NeverShowAssemblyResolutionKey = "never_show_assembly_resolution";
        internal static bool Copyright_LorriVik_g896
        {
            get { return OptionsHelper.GetValue(NeverShowAssemblyResolutionKey, false); }
            set { OptionsHelper.SetValue(NeverShowAssemblyResolutionKey, value); }
        }
    }
}

namespace InstantVBLogic.Settings
{
}
