using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using InstantVBLogic;

public sealed class SourceFileEntry
{
    public string FullPath { get; }
    public string BaseName { get; }
    public bool InitialFlag { get; }
    public bool IsMarked { get; set; }

    public SourceFileEntry(string fullPath, bool initialFlag)
    {
        FullPath = fullPath;
        InitialFlag = initialFlag;
        int separatorIndex = _g1432._g1434(fullPath, -1);
        string fileName;
        if (separatorIndex > -1) {
            fileName = fullPath.Substring(separatorIndex + 1);
        } else {
            fileName = fullPath;
        }
        int dotIndex = fileName.LastIndexOf('.');
        if (dotIndex > -1) {
            BaseName = fileName.Substring(0, dotIndex);
        } else {
            BaseName = fileName;
        }
    }
}

internal static class Program
{
    internal const string Usage = "Usage: InstantVBConsole <C# file or folder> [<target folder>]";

    internal static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine(Usage);
            return 1;
        }

        string source = Path.GetFullPath(args[0]);
        string target = args.Length > 1 ? Path.GetFullPath(args[1]) : Path.GetDirectoryName(source);
        var entries = new List<SourceFileEntry>();
        if (File.Exists(source))
        {
            entries.Add(new SourceFileEntry(source, true));
        }
        else if (Directory.Exists(source))
        {
            foreach (string file in Directory.GetFiles(source, "*.cs", SearchOption.AllDirectories))
            {
                entries.Add(new SourceFileEntry(file, true));
            }
        }
        else
        {
            Console.WriteLine("The source " + source + " was not found.");
            return 2;
        }

        foreach (SourceFileEntry entry in entries)
        {
            Console.WriteLine(entry.FullPath + " -> " + Path.Combine(target, entry.BaseName + ".vb"));
        }
        return 0;
    }
}
