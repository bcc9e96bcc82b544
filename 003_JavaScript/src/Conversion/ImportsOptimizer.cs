using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;

internal sealed class ImportsOptimizer
{
    private sealed class NamespaceEntry
    {
        public string _name {get;}
        public bool IsSystem {get;}
        public bool _active;
        public List<string> TypeNames {get;} = new List<string>();
        public NamespaceEntry(string name, IReadOnlyList<string> typeNames)
        {
            _name = name; IsSystem = name == @"System";
            foreach (string typeName in typeNames)
            {
                if (!SymbolTable.Instance.TypeExists(typeName, 0))
                {
                    if (!InstantVBLogic.OperationSupport.Instance.IsProjectAssemblyType(typeName, 0))
                        TypeNames.Add(typeName);
                }
            }
        }
    }

    private static bool _usesLinq;
    private readonly List<NamespaceEntry> _namespaces = new List<NamespaceEntry>();
    public ImportsOptimizer()
    {
        _usesLinq = false;
        _namespaces.Add(new NamespaceEntry(@"Microsoft.VisualBasic", new string[] {@"Constants", @"ControlChars", @"Strings"}));
        _namespaces.Add(new NamespaceEntry(@"System", new string[] {@"DateTime", @"Environment", @"Math", @"MathF", @"Nullable"}));
        _namespaces.Add(new NamespaceEntry(@"System.Runtime.CompilerServices", new string[] {@"Extension"}));
        _namespaces.Add(new NamespaceEntry(@"System.Runtime.InteropServices", new string[] {@"Out"}));
    }
    public ImportsOptimizer Clone
    {
        get
        {
            return (ImportsOptimizer)MemberwiseClone();
        }
    }
    public static void MarkLinqUsed()
    {
        _usesLinq = true;
    }
    public void RemoveQualifiers(ref string line)
    {
        if (InstantVBGlobals.cSharpToVB)
        {
            if (StringUtils.StartsWithOrdinal(line, @"Imports "))
                return;
        }
        foreach (NamespaceEntry entry in _namespaces)
        {
            if (RemoveQualifier(ref line, entry))
                entry._active = true;
        }
    }
    private bool RemoveQualifier(ref string line, NamespaceEntry entry)
    {
        if (line.IndexOf('.') == -1)
            return false;
        bool changed = false;
        int index = -1;
        while ((index = CodeText.IndexOfWordOutsideLiterals(line, entry._name, index + 1, true)) > -1)
        {
            if (AppCore.CancelRequested)
                return false;
            if (index > 0 && (line[index - 1] == '.' || line[index - 1] == ':'))
                continue;
            if (CodeText.NextNonWhitespaceChar(line, index + entry._name.Length) == '.')
            {
                bool isNullable = false;
                bool isOtherType = false;
                bool remove = false;
                string memberName = "";
                int afterDot = index + (entry._name + ".").Length;
                if (entry.TypeNames.Count > 0)
                {
                    string identifier = IdentifierHelper.ParseIdentifierAt(line, afterDot);
                    if (identifier.Length > 0)
                    {
                        foreach (string typeName in entry.TypeNames)
                        {
                            if (identifier == typeName)
                            {
                                if (!SymbolTable.Instance.IsLocalVariable(typeName))
                                {
                                    if (!SymbolTable.Instance.IsMethod(typeName))
                                    {
                                        if (!SymbolTable.Instance.IsField(typeName))
                                        {
                                            if (!SymbolTable.Instance.IsNestedType(typeName))
                                            {
                                                if (!SymbolTable.Instance.IsProperty(typeName))
                                                {
                                                    if (!SymbolTable.Instance.IsEventInCurrentType(typeName))
                                                    {
                                                        if (!SymbolTable.Instance.IsEventInTypeHierarchy(typeName))
                                                        {
                                                            if (typeName == @"Nullable")
                                                                isNullable = true;
                                                            else
                                                                isOtherType = true;
                                                            remove = true;
                                                            if (entry._name == @"Microsoft.VisualBasic" && (typeName == @"Constants" || typeName == @"Strings"))
                                                                memberName = typeName;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                    remove = true;
                if (remove)
                {
                    if (memberName.Length > 0)
                        line = line.Remove(index, (entry._name + "." + memberName).Length + 1);
                    else
                        line = line.Remove(index, entry._name.Length + 1);
                    if (!(Options.CSharpConversionOptions.NullableShortSyntax && isNullable) || isOtherType)
                        changed = true;
                }
            }
        }
        return changed;
    }
    public IReadOnlyList<string> NamespacesToImport
    {
        get
        {
            List<string> result = new List<string>();
            foreach (NamespaceEntry entry in _namespaces)
            {
                if (entry._active)
                {
                    if (ConversionState.IsSnippet || LorriVik.GeneralConverter.Instance.IsSdkStyleProject || !Options.CSharpConversionOptions.AddProjectLevelImports || !ProjectImports.CommonImports.Contains(entry._name) && (!LorriVik.GeneralConverter.Instance.IsWindowsFormsProject || !ProjectImports.WindowsFormsImports.Contains(entry._name)))
                        result.Add(entry._name);
                }
            }
            if (_usesLinq)
                result.Add(@"System.Linq");
            return result;
        }
    }
}
