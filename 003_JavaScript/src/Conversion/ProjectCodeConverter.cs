using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;

// Converts the code files of a project (or folder) to VB files. The source-info passes go over all files
// first, so the types and members of each file are known in the others; then each file is converted and
// written to the target folder, in its relative folder there, with the encoding of its source.
// A cancelled conversion (AppCore.CancelRequested) stops between files.
public sealed class ProjectCodeConverter
{
    private readonly List<string> _sourceFiles;
    private readonly string _targetDir;
    private readonly List<string> _sourceFileDirs;
    private readonly bool _isSubconversion;

    // sourceFiles: full paths; sourceFileDirs: the folder of each file relative to sourceDir ("" for sourceDir itself),
    // which becomes its folder relative to targetDir; isSubconversion as for ConvertCode.
    public ProjectCodeConverter(List<string> sourceFiles, string sourceDir, string targetDir, List<string> sourceFileDirs, bool isSubconversion)
    {
        _sourceFiles = sourceFiles;
        _targetDir = targetDir;
        _sourceFileDirs = sourceFileDirs;
        _isSubconversion = isSubconversion;
    }

    public int ConvertedCount { get; private set; }

    // source path -> target path of each converted file, in conversion order
    public Dictionary<string, string> FileMapping { get; } = [];

    public Task ConvertAsync() => Task.Run(Convert);

    private void Convert()
    {
        ConvertCode.Start();
        List<ConvertCode> conversions = [];
        List<Encoding> encodings = [];
        foreach (string sourceFile in _sourceFiles)
        {
            FileSystemIO.ReadAllText(sourceFile, out string code, out Encoding encoding);
            conversions.Add(new ConvertCode(code, _isSubconversion, Path.GetFileNameWithoutExtension(sourceFile)));
            encodings.Add(encoding);
        }
        ConvertCode.AcquireSourceInfo(conversions);

        for (int index = 0; index < conversions.Count && !AppCore.CancelRequested; index++)
        {
            conversions[index].Convert();
            if (AppCore.CancelRequested)
                return;

            string targetPath = Path.GetFullPath(Path.Combine(_targetDir, _sourceFileDirs[index], Path.GetFileNameWithoutExtension(_sourceFiles[index]) + InstantVBGlobals.TargetFileExt));
            FileSystemIO.WriteAllText(targetPath, conversions[index].ConvertedCode, encodings[index]);
            FileMapping[_sourceFiles[index]] = targetPath;
            ConvertedCount++;
        }
    }
}
