using Xunit;

// Array declarations (bounds from the created lengths, jagged arrays, rows of a multi-dimensional initializer)
// and the angle brackets of VB attributes, which are no type argument lists.
public class ArrayAndAttributeTests
{
    [Fact]
    public void ArrayCreationLengthsBecomeUpperBounds()
    {
        var conversion = new ConvertCode("class A\r{\r\tint[][] a = new int[2][];\r\tz[] b = new z[n];\r\tvoid M()\r\t{\r\t\tshort[,] c = {{1,2}, {3,4}};\r\t}\r}", false, "");
        conversion.Run();
        string[] lines = conversion.ConvertedCode.Replace("\r\n", "\n").Split('\n');

        Assert.Equal("\tPrivate a(1)() As Integer", lines[1]);
        Assert.Equal("\tPrivate b(n - 1) As z", lines[2]);
        Assert.Equal(new[] { "\t\tDim c(,) As Short = {", "\t\t\t{1, 2},", "\t\t\t{3, 4}", "\t\t}" }, lines[4..8]);
    }

    [Fact]
    public void AttributeBracketsAreNoTypeArgumentLists()
    {
        string header = "\tPublic Function F(<A> ByVal x As Integer) As <R> Integer";
        string classHeader = "Public Class C <T>";

        GenericsVB.ConvertVBGenericsSyntax(ref header);
        GenericsVB.ConvertVBGenericsSyntax(ref classHeader);

        Assert.Equal("\tPublic Function F(<A> ByVal x As Integer) As <R> Integer", header);
        Assert.Equal("Public Class C (Of T)", classHeader);
    }
}
