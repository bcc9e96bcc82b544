using System.Collections.Generic;

// Further persisted converter options.
internal sealed class ConverterOptions
{
    internal static ConverterOptions Instance { get; } = new();

    // ChrW(13) instead of ControlChars.Cr for escaped characters
    internal bool UseChrW
    {
        get { return OptionsHelper.GetValue("use_chrw", false); }
        set { OptionsHelper.SetValue("use_chrw", value); }
    }

    internal bool LeaveAttributesUnconverted
    {
        get { return OptionsHelper.GetValue("leave_attributes_unconverted", false); }
        set { OptionsHelper.SetValue("leave_attributes_unconverted", value); }
    }

    // namespaces every converted file sees without an Imports line (the VB project-level imports)
    internal ICollection<string> GetImportedNamespaces() => ProjectImports.CommonImports;
}

internal static class TypeSettings
{
    // keep declared type names as written instead of normalising them
    internal static bool PreserveTypeNames
    {
        get { return OptionsHelper.GetValue("preserve_type_names", false); }
        set { OptionsHelper.SetValue("preserve_type_names", value); }
    }

    internal static readonly HashSet<string> ListTypes =
    [
        "List", "IList", "ICollection", "Collection", "ObservableCollection", "IReadOnlyList", "IReadOnlyCollection",
        "System.Collections.Generic.List", "System.Collections.Generic.IList", "System.Collections.Generic.ICollection",
        "System.Collections.Generic.IReadOnlyList", "System.Collections.Generic.IReadOnlyCollection",
        "System.Collections.ObjectModel.Collection", "System.Collections.ObjectModel.ObservableCollection"
    ];

    internal static readonly HashSet<string> DictionaryTypes =
    [
        "Dictionary", "IDictionary", "SortedDictionary", "SortedList", "ConcurrentDictionary", "IReadOnlyDictionary",
        "System.Collections.Generic.Dictionary", "System.Collections.Generic.IDictionary", "System.Collections.Generic.SortedDictionary",
        "System.Collections.Generic.SortedList", "System.Collections.Concurrent.ConcurrentDictionary", "System.Collections.Generic.IReadOnlyDictionary"
    ];
}

// Option statements the converted file needs at its top (reset per file by StateReset.ResetForFile).
internal static class OptionProcessor
{
    // "Option Infer On": the file uses type inference (var, anonymous types, LINQ)
    internal static bool ProcessIntegerSlashIntegerIssue { get; set; }

    // "Option Strict Off": the file uses late binding (C# dynamic)
    internal static bool ProcessIntegerSlashIntegerIssueOverride { get; set; }
}

internal static class ProgramSettings
{
    internal enum SettingKind
    {
        SkipDefaultModifierOnPartial
    }
}

internal static class ConversionOptions
{
    // true: resolve type names by their names only, without the loaded .NET metadata
    internal static bool languageCompatibility;

    internal static bool IsEnabled(ProgramSettings.SettingKind setting) => OptionsHelper.GetValue("setting_" + setting, false);
}

internal static class ConversionFlags
{
    // record when the substitute type of C# 'dynamic' is used (PostConversionAction.copiedDynamicSubstitute)
    internal static bool CheckSubstitutedTypeName = true;
}

internal static class SubstitutionNames
{
    internal const string DynamicSubstituteTypeName = "dynamic";
}
