using Xunit;

// Declarations the samples don't show: generic locals (ParseDeclaration sees the type arguments in VB form)
// and event fields whose modifiers are converted before the event name is read.
public class DeclarationConversionTests
{
    private static string[] Convert(string source)
    {
        var conversion = new ConvertCode(source, false, "");
        conversion.Run();
        return conversion.ConvertedCode.Replace("\r\n", "\n").TrimEnd().Split('\n');
    }

    [Fact]
    public void GenericLocalsBecomeDimAsWithOf()
    {
        string[] lines = Convert("void M()\r{\r\tList<int> x = new List<int>();\r\tDictionary<string, int> y;\r}");

        Assert.Equal("\tDim x As New List(Of Integer)()", lines[1]);
        Assert.Equal("\tDim y As Dictionary(Of String, Integer)", lines[2]);
    }

    [Fact]
    public void EventFieldsKeepTheirNameWithSharedAndNullInitializer()
    {
        string[] lines = Convert("public class Foo\r{\r\tpublic static event EventHandler Changed;\r\tprotected event EventHandler<MyArgs> Moved = null;\r}");

        Assert.Equal("\tPublic Shared Event Changed As EventHandler", lines[1]);
        Assert.Equal("\tProtected Event Moved As EventHandler(Of MyArgs)", lines[2]);
    }

    [Theory]
    // constructors: the class name is replaced where it stands alone
    [InlineData("public class P\n{\n\tpublic P()\n\t{\n\t}\n}",
        "Public Class P\n\tPublic Sub New()\n\tEnd Sub\nEnd Class")]
    // parameters named like a member but for case are renamed (VB would read the member as the parameter);
    // the types after a one-line constructor are known too
    [InlineData("public class Item\n{\n\tpublic string Name { get; set; }\n\tpublic Item(string name)\n\t{\n\t\tName = name;\n\t}\n}",
        "Public Class Item\n\tPublic Property Name As String\n\tPublic Sub New(ByVal name_Renamed As String)\n\t\tName = name_Renamed\n\tEnd Sub\nEnd Class")]
    [InlineData("public class A\n{\n\tpublic A() { }\n}\npublic struct Pt\n{\n\tpublic int X;\n\tpublic Pt(int x)\n\t{\n\t\tX = x;\n\t}\n}",
        "Public Class A\n\tPublic Sub New()\n\tEnd Sub\nEnd Class\nPublic Structure Pt\n\tPublic X As Integer\n\tPublic Sub New(ByVal x_Renamed As Integer)\n\t\tX = x_Renamed\n\tEnd Sub\nEnd Structure")]
    // identifiers that are VB keywords are escaped
    [InlineData("void M()\n{\n\tint next = 1;\n\tConsole.WriteLine(next);\n}",
        "Private Sub M()\n\tDim [next] As Integer = 1\n\tConsole.WriteLine([next])\nEnd Sub")]
    public void DeclarationConvertsToVB(string source, string expected)
    {
        var conversion = new ConvertCode(source, false, "");
        conversion.Run();

        Assert.Equal(UiDriver.Lines(expected), UiDriver.Lines(conversion.ConvertedCode));
    }
}
