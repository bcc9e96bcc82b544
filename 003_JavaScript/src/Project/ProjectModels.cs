/*
 * Holds two plain data records: a project's name and file, and a class's name, file and the names
 * of its declared properties, which callers add after construction.
 */
using System.Collections.Generic;

public class Project
{
    public string Name { get; }
    public string Filename { get; }
    public Project(string name, string filename)
    {
        this.Name = name;
        this.Filename = filename;
    }
}

public partial class ClassInfo
{
    public string ClassName { get; }
    /// <summary>
    /// Starts empty and has no setter, so callers add to this same list, and nothing here stops
    /// duplicates.
    /// </summary>
    public List<string> DeclaredProperties { get; } = new List<string>();
    public string Filename { get; }
    public ClassInfo(string className, string filename)
    {
        this.ClassName = className;
        this.Filename = filename;
    }
}
