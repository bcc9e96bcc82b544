using Xunit;

// Statements written over several lines: block braces at a line end, lambda bodies on their own lines,
// LINQ queries and declarations continued on the next lines.
public class MultiLineStatementTests
{
    private static string[] Convert(string source)
    {
        var conversion = new ConvertCode(source, false, "");
        conversion.Run();
        return conversion.ConvertedCode.Replace("\r\n", "\n").TrimEnd().Split('\n');
    }

    [Fact]
    public void BraceAtTheEndOfAControlHeaderOpensItsBlock()
    {
        string[] lines = Convert("void M()\r{\r\tif (a) {\r\t\tb();\r\t}\r}");

        Assert.Equal(new[] { "Private Sub M()", "\tIf a Then", "\t\tb()", "\tEnd If", "End Sub" }, lines);
    }

    [Fact]
    public void LambdaBodyThatReturnsAValueIsAFunctionIndentedUnderItsLine()
    {
        string[] lines = Convert("void M()\r{\r\tf = Foo(x =>\r\t{\r\t\t\t\treturn x + 1;\r\t});\r}");

        Assert.Equal(new[] { "Private Sub M()", "\tf = Foo(Function(x)", "\t\tReturn x + 1", "\tEnd Function)", "End Sub" }, lines);
    }

    [Fact]
    public void QueryIsJoinedAndBrokenOnItsKeywords()
    {
        string[] lines = Convert("void M()\r{\r\tvar r = from x in items\r\t\torderby x.Name descending\r\t\tselect x;\r\tint total =\r\t\ta + b;\r}");

        Assert.Equal("\tDim r = From x In items", lines[3]);
        Assert.Equal("\t\tOrder By x.Name Descending", lines[4]);
        Assert.Equal("\t\tSelect x", lines[5]);
        Assert.Equal("\tDim total As Integer = a + b", lines[6]);
    }

    [Fact]
    public void QueryInAForEachHeaderLeavesTheLoopBodyAlone()
    {
        string[] lines = Convert("void M()\r{\r\tforeach (var y in from z in list select z)\r\t{\r\t\tUse(y);\r\t}\r}");

        Assert.Equal("\t\tUse(y)", lines[^3]);
        Assert.Equal("\tNext y", lines[^2]);
    }
}
