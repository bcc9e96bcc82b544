using System;

// The x:Class of a XAML file: its class name, modifier and VB base type.
internal sealed class XamlClass
{
    private readonly string QualifiedName;

    private readonly string Modifier;

    private readonly string BaseType;

    internal XamlClass(string qualifiedName, string modifier, string baseType)
    {
        QualifiedName = qualifiedName;
        Modifier = modifier;
        BaseType = baseType;
    }

    // The class name may be qualified or short.
    internal bool TryMatch(string className, out string modifier, out string baseType)
    {
        bool matches = className == QualifiedName || QualifiedName.EndsWith("." + className, StringComparison.Ordinal);
        modifier = matches ? Modifier : "";
        baseType = matches ? BaseType : "";
        return matches;
    }
}

// Auto-generated project files that are left out of the converted project (the driver calls them UnhandledFilePattern).
public enum ProjectSpecialFile
{
    ResourcesDesigner,
    SettingsDesigner,
    ResourceDesignerFile = ResourcesDesigner,
    SettingsDesignerFile = SettingsDesigner
}

// A project-level import of VB input: Imports Alias = Namespace.
internal sealed class Import
{
    internal string Alias { get; }

    internal string Namespace { get; }

    internal Import(string alias, string importedNamespace)
    {
        Alias = alias;
        Namespace = importedNamespace;
    }
}
