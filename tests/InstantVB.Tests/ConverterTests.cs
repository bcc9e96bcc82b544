using Xunit;

// Ordinary C# outside the samples: parameterless constructors, generic and escaped names in headers,
// comparisons that look like type argument lists, and locals renamed for VB.
public class ConverterTests
{
    private static string[] Convert(string source)
    {
        var conversion = new ConvertCode(source, false, "");
        conversion.Run();
        return conversion.ConvertedCode.Replace("\r\n", "\n").TrimEnd().Split('\n');
    }

    [Fact]
    public void ParameterlessConstructorBecomesSubNewAndTheMembersAfterItConvert()
    {
        string[] lines = Convert("public class Greeter\n{\n\tpublic Greeter()\n\t{\n\t\tInit();\n\t}\n\tpublic void Foo()\n\t{\n\t\tint x = 0;\n\t}\n}");

        Assert.Equal(["Public Class Greeter", "\tPublic Sub New()", "\t\tInit()", "\tEnd Sub", "\tPublic Sub Foo()", "\t\tDim x As Integer = 0", "\tEnd Sub", "End Class"], lines);
    }

    [Fact]
    public void HeaderTypeArgumentsGetVBNamesEscapesGetBracketsAndComparisonsStay()
    {
        string[] lines = Convert("public class A\n{\n\tpublic List<int> M(int @operator, int y, int z)\n\t{\n\t\tbool q = @operator < y && y > z;\n\t\treturn null;\n\t}\n}");

        Assert.Equal("\tPublic Function M(ByVal [operator] As Integer, ByVal y As Integer, ByVal z As Integer) As List(Of Integer)", lines[1]);
        Assert.Equal("\t\tDim q As Boolean = [operator] < y AndAlso y > z", lines[2]);
    }

    [Fact]
    public void RenamedParameterAndLocalAreUsedUnderTheirNewNamesOnlyInTheirMember()
    {
        string[] lines = Convert("public class A\n{\n\tpublic int Count(int count)\n\t{\n\t\treturn count;\n\t}\n\tpublic int Total()\n\t{\n\t\tint count = 2;\n\t\tint total = count;\n\t\treturn total;\n\t}\n}");

        Assert.Equal("\tPublic Function Count(ByVal count_Renamed As Integer) As Integer", lines[2]);
        Assert.Equal("\t\tReturn count_Renamed", lines[3]);
        Assert.Equal("\t\tDim count As Integer = 2", lines[6]);
        Assert.Equal("\t\tDim total_Renamed As Integer = count", lines[8]);
        Assert.Equal("\t\tReturn total_Renamed", lines[9]);
    }
}
