using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

// File system helpers of file, folder and project conversions.
internal static class FileSystemIO
{
    // write converted files with a UTF-8 byte order mark
    internal static bool EmitUtf8Bom
    {
        get { return OptionsHelper.GetValue("emit_utf8_bom", true); }
        set { OptionsHelper.SetValue("emit_utf8_bom", value); }
    }

    // false with a message if the target folder can't receive the converted files of sourceFolder
    internal static bool ValidateTargetDirectory(string targetFolder, string sourceFolder, out string message)
    {
        message = "";
        if (string.IsNullOrWhiteSpace(targetFolder))
            message = "Specify a target folder.";
        else if (string.Equals(Path.GetFullPath(targetFolder).TrimEnd(Path.DirectorySeparatorChar), Path.GetFullPath(sourceFolder).TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
            message = "The target folder must be different from the source folder.";
        else if (Path.GetFullPath(targetFolder).StartsWith(Path.GetFullPath(sourceFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            message = "The target folder cannot be inside the source folder.";
        else
        {
            try
            {
                Directory.CreateDirectory(targetFolder);
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is ArgumentException || exception is NotSupportedException)
            {
                message = "The target folder " + targetFolder + " cannot be created: " + exception.Message;
            }
        }
        return message.Length == 0;
    }

    // read a text file; the encoding is that of its byte order mark, else UTF-8 without one
    internal static void ReadAllText(string path, out string text) => ReadAllText(path, out text, out _);

    internal static void ReadAllText(string path, out string text, out Encoding encoding)
    {
        using StreamReader reader = new(path, new UTF8Encoding(false), true);
        text = reader.ReadToEnd();
        encoding = reader.CurrentEncoding;
    }

    internal static void WriteAllText(string path, string text, Encoding encoding)
    {
        string folder = Path.GetDirectoryName(Path.GetFullPath(path));
        Directory.CreateDirectory(folder);
        File.WriteAllText(path, text, encoding);
    }

    // add the files matching pattern under folder (and its subfolders unless topFolderOnly) to files
    internal static void FindFiles(string folder, string pattern, List<string> files, bool topFolderOnly)
    {
        if (Directory.Exists(folder))
            files.AddRange(Directory.GetFiles(folder, pattern, topFolderOnly ? SearchOption.TopDirectoryOnly : SearchOption.AllDirectories));
    }

    internal static bool FilesExist(string folder, string pattern)
    {
        List<string> files = [];
        FindFiles(folder, pattern, files, false);
        return files.Count > 0;
    }

    // find fileName in folder or its subfolders
    internal static bool FindFile(string folder, string fileName, out string path)
    {
        List<string> files = [];
        FindFiles(folder, fileName, files, false);
        path = files.Count > 0 ? files[0] : "";
        return files.Count > 0;
    }

    // path relative to baseFolder (a relative path is taken as relative to baseFolder already)
    internal static string GetRelativePath(string baseFolder, string path) => Path.GetRelativePath(baseFolder, Path.Combine(baseFolder, ToLocalSeparators(path)));

    // full path of a path relative to baseFolder, as project files write them ("..\Shared\File.cs")
    internal static string GetFullPath(string baseFolder, string relativePath) => Path.GetFullPath(Path.Combine(baseFolder, ToLocalSeparators(relativePath)));

    // true if one folder is inside the other (or they are the same)
    internal static bool FoldersOverlap(string sourceFolder, string targetFolder)
    {
        string source = Path.GetFullPath(sourceFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string target = Path.GetFullPath(targetFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return source.StartsWith(target, StringComparison.OrdinalIgnoreCase) || target.StartsWith(source, StringComparison.OrdinalIgnoreCase);
    }

    internal static void CopyFile(string sourcePath, string targetPath)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(targetPath)));
        File.Copy(sourcePath, targetPath, true);
    }

    // build output and editor folders, and the source project and solution files, are not copied to the target
    internal static bool IsExcludedFile(string path)
    {
        foreach (string folder in ToLocalSeparators(path).Split(Path.DirectorySeparatorChar))
        {
            if (folder.Equals("bin", StringComparison.OrdinalIgnoreCase) || folder.Equals("obj", StringComparison.OrdinalIgnoreCase) || folder.Equals(".vs", StringComparison.OrdinalIgnoreCase))
                return true;
        }
        foreach (string extension in new[] { ".suo", ".user", ".sln", ".csproj", ".vbproj" })
        {
            if (path.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
                return true;
        }
        return false;
    }

    internal static string ToLocalSeparators(string path) => path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
}
