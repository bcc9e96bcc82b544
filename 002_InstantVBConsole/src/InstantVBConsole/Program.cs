using System;
using System.Collections.Generic;
using System.IO;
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
        int separatorIndex = StringUtils.LastIndexOfPathSeparator(fullPath, -1);
        string fileName;
        if (separatorIndex > -1) {
            fileName = fullPath.Substring(separatorIndex + 1);
        } else {
            fileName = fullPath;
        }
        // Only the last extension is cut: "x.g.cs" gives "x.g", and a name without a dot is kept
        // whole.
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

    // Converts a C# file, or the C# files of a folder or of a .csproj's folder, to VB files under the target folder
    // (default: the source folder), each in its folder relative to the source folder.
    internal static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine(Usage);
            return 1;
        }

        string source = Path.GetFullPath(args[0]);
        if (!File.Exists(source) && !Directory.Exists(source))
        {
            Console.WriteLine("The source " + source + " was not found.");
            return 2;
        }
        string folder = Directory.Exists(source) ? source : Path.GetDirectoryName(source);
        string target = args.Length > 1 ? Path.GetFullPath(args[1]) : folder;

        Convert(SourceFiles(source, folder), folder, target);
        // ReadKey fails when input is redirected, so the prompt is shown only for an interactive
        // console.
        if (Options.MiscOptions.KeepConsoleOpenForCommandLineConversions && !Console.IsInputRedirected)
        {
            Console.WriteLine("Press any key to close.");
            Console.ReadKey(true);
        }
        return 0;
    }

    // converts the files together (each knows the others' types) and prints what it wrote
    private static void Convert(List<SourceFileEntry> entries, string folder, string target)
    {
        List<string> files = entries.ConvertAll(entry => entry.FullPath);
        // Each file's folder relative to the source folder, e.g. C:\src\a\b.cs under C:\src gives
        // "a", and a file directly in C:\src gives ".".
        List<string> fileDirs = entries.ConvertAll(entry => Path.GetRelativePath(folder, Path.GetDirectoryName(entry.FullPath)));
        int startTicks = Environment.TickCount;
        var converter = new ProjectCodeConverter(files, folder, target, fileDirs, false);
        // Blocks until conversion ends; a failure surfaces as an AggregateException.
        converter.ConvertAsync().Wait();

        foreach (KeyValuePair<string, string> file in converter.FileMapping)
        {
            Console.WriteLine(file.Key + " -> " + file.Value);
        }
        Console.WriteLine(ConversionMessages.CompletedMessage(startTicks, converter.ConvertedCount));
        if (AppCore.ConversionIncomplete)
        {
            Console.WriteLine(ConversionMessages.IncompleteMessage);
        }
    }

    // the source file itself, or the .cs files under the folder of a folder or .csproj source (build output folders excepted)
    private static List<SourceFileEntry> SourceFiles(string source, string folder)
    {
        var entries = new List<SourceFileEntry>();
        // A .csproj source is not converted itself; it falls through so that every .cs file under
        // its folder is taken, as with a folder source.
        if (File.Exists(source) && !source.EndsWith(InstantVBGlobals.SourceProjectFileExt, StringComparison.OrdinalIgnoreCase))
        {
            entries.Add(new SourceFileEntry(source, true));
            return entries;
        }
        foreach (string file in Directory.GetFiles(folder, "*" + InstantVBGlobals.SourceFileExt, SearchOption.AllDirectories))
        {
            // Exclusion is checked on the path relative to the source folder.
            if (!FileSystemIO.IsExcludedFile(Path.GetRelativePath(folder, file)))
            {
                entries.Add(new SourceFileEntry(file, true));
            }
        }
        return entries;
    }
}
