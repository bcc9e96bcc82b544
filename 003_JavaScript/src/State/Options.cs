using System;
using System.Collections.Generic;

// How a renamed identifier gets the conflict-renaming tag (Options.MiscOptions.Rename).
internal enum RenameStyle
{
    None
}

// The C#-to-VB option store, Options.CSharpConversionOptions (CSharpConversionOptions.cs holds its other part), and the
// other option classes of namespace Options.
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
        public static void RecordOriginal(string line, List<string> lines, int lineNumber, ref int originalLineNumber) => ConversionNotes.ShowOriginalLine();
    }

    // an option the project converter derives from a stored one
    internal static class Instance
    {
        internal static bool RemoveIntegerChecks => !CSharpConversionOptions.ReproduceProjectIntegerOverflowSetting;
    }

    // Comment tags of the notes written into converted code, and renaming of conflicting identifiers.
    internal static class MiscOptions
    {
        internal const string NoteTag = "INSTANT VB NOTE: ";
        internal const string WarningTag = "INSTANT VB WARNING: ";
        internal const string TodoTaskTag = "INSTANT VB TODO TASK: ";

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

        internal static string Rename(string name, RenameStyle style) => ConflictRenamingIsSuffix ? name + ConflictRenamingTag : ConflictRenamingTag + name;
    }

    internal static class MemberNaming
    {
        internal static string GetConflictName(string name) => MiscOptions.Rename(name, RenameStyle.None);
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
            if (code.TrimEnd().EndsWith(';') && ConversionNotes.IsEnabled(WarningKind.UnconvertedCode))
                code = ConversionNotes.NoteLine(WarningKind.UnconvertedCode, "") + "\r\n" + code;
        }
    }

    internal static class AssemblyResolutionOptions
    {
        private const string NeverShowAssemblyResolutionKey = "never_show_assembly_resolution";
        internal static bool NeverShowAssemblyResolution
        {
            get { return OptionsHelper.GetValue(NeverShowAssemblyResolutionKey, false); }
            set { OptionsHelper.SetValue(NeverShowAssemblyResolutionKey, value); }
        }
    }
}
