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
