using System.Collections.Generic;

// Project-level Imports collected from VB input (the engine converts C# input, so none are collected).
internal static class CodeConverter
{
    internal static List<Import> GlobalImports { get; } = [];

    internal static bool HasGlobalImports => GlobalImports.Count > 0;
}
