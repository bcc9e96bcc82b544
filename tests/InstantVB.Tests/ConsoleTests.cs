using System;
using System.IO;
using Xunit;

public class ConsoleTests
{
    private static int RunConsole(out string output, params string[] args)
    {
        var writer = new StringWriter();
        var original = Console.Out;
        Console.SetOut(writer);
        try
        {
            return Program.Main(args);
        }
        finally
        {
            Console.SetOut(original);
            output = writer.ToString();
        }
    }

    private static string[] TrimmedLines(string path)
    {
        return Array.ConvertAll(File.ReadAllText(path).Replace("\r\n", "\n").TrimEnd().Split('\n'), line => line.Trim());
    }

    private static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "InstantVBConsoleTests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    [Fact]
    public void WithoutArgumentsPrintsUsageAndFails()
    {
        Assert.NotEqual(0, RunConsole(out string output));
        Assert.StartsWith("Usage: InstantVBConsole", output);
    }

    // The derived class overrides only the getter of a read-write property declared in the other file:
    // VB needs the whole property, so the override gets a Set that calls the base (known only from the other file).
    [Fact]
    public void FolderConvertsEachFileKnowingTheOthersTypes()
    {
        string source = NewFolder();
        string target = NewFolder();
        File.WriteAllText(Path.Combine(source, "Base.cs"), "public class Base\n{\n    public virtual int Size { get; set; }\n}\n");
        File.WriteAllText(Path.Combine(source, "Derived.cs"), "public class Derived : Base\n{\n    public override int Size\n    {\n        get\n        {\n            return 3;\n        }\n    }\n}\n");

        Assert.Equal(0, RunConsole(out string output, source, target));

        Assert.Equal(new[] { "Public Class Base", "Public Overridable Property Size As Integer", "End Class" }, TrimmedLines(Path.Combine(target, "Base.vb")));
        Assert.Equal(new[]
        {
            "Public Class Derived", "Inherits Base", "",
            "Public Overrides Property Size As Integer", "Get", "Return 3", "End Get",
            "Set(ByVal value As Integer)", "MyBase.Size = value", "End Set",
            "End Property", "End Class"
        }, TrimmedLines(Path.Combine(target, "Derived.vb")));
        Assert.Contains("2 files converted", output);
    }

    [Fact]
    public void MissingSourceFailsWithItsMessage()
    {
        string missing = Path.Combine(NewFolder(), "Missing.cs");

        Assert.NotEqual(0, RunConsole(out string output, missing));
        Assert.Equal("The source " + missing + " was not found.", output.Trim());
    }

    // The Free Edition line limit holds for console conversions too.
    [Fact]
    public void LongFileIsConvertedUpToTheFreeEditionLimit()
    {
        string source = NewFolder();
        var code = new System.Text.StringBuilder("public class Big\n{\n");
        for (int field = 0; field < AppCore.FreeEditionLineLimit + 20; field++)
        {
            code.Append("    public int F" + field + ";\n");
        }
        File.WriteAllText(Path.Combine(source, "Big.cs"), code.Append("}\n").ToString());

        Assert.Equal(0, RunConsole(out string output, Path.Combine(source, "Big.cs")));

        string converted = File.ReadAllText(Path.Combine(source, "Big.vb"));
        Assert.Contains("Free Edition: the remaining lines were not converted", converted);
        Assert.DoesNotContain("Public F" + AppCore.FreeEditionLineLimit + " As Integer", converted);
        Assert.Contains("The conversion is incomplete", output);
    }
}
