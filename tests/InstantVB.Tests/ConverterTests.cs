using Xunit;
using static UiDriver;

// Ordinary C# outside the samples: parameterless constructors, generic and escaped names in headers,
// comparisons that look like type argument lists, locals and fields renamed for VB, array creation items,
// the type written for var locals, and blocks written on their header's line.
public class ConverterTests
{
    [Fact]
    public void ParameterlessConstructorBecomesSubNewAndTheMembersAfterItConvert()
    {
        string[] lines = Converted("public class Greeter\n{\n\tpublic Greeter()\n\t{\n\t\tInit();\n\t}\n\tpublic void Foo()\n\t{\n\t\tint x = 0;\n\t}\n}");

        Assert.Equal(["Public Class Greeter", "\tPublic Sub New()", "\t\tInit()", "\tEnd Sub", "\tPublic Sub Foo()", "\t\tDim x As Integer = 0", "\tEnd Sub", "End Class"], lines);
    }

    [Fact]
    public void HeaderTypeArgumentsGetVBNamesEscapesGetBracketsAndComparisonsStay()
    {
        string[] lines = Converted("public class A\n{\n\tpublic List<int> M(int @operator, int y, int z)\n\t{\n\t\tbool q = @operator < y && y > z;\n\t\treturn null;\n\t}\n}");

        Assert.Equal("\tPublic Function M(ByVal [operator] As Integer, ByVal y As Integer, ByVal z As Integer) As List(Of Integer)", lines[1]);
        Assert.Equal("\t\tDim q As Boolean = [operator] < y AndAlso y > z", lines[2]);
    }

    [Fact]
    public void RenamedParameterAndLocalAreUsedUnderTheirNewNamesOnlyInTheirMember()
    {
        string[] lines = Converted("public class A\n{\n\tpublic int Count(int count)\n\t{\n\t\treturn count;\n\t}\n\tpublic int Total()\n\t{\n\t\tint count = 2;\n\t\tint total = count;\n\t\treturn total;\n\t}\n}");

        Assert.Equal("\tPublic Function Count(ByVal count_Renamed As Integer) As Integer", lines[2]);
        Assert.Equal("\t\tReturn count_Renamed", lines[3]);
        Assert.Equal("\t\tDim count_Renamed As Integer = 2", lines[6]);
        Assert.Equal("\t\tDim total_Renamed As Integer = count_Renamed", lines[8]);
        Assert.Equal("\t\tReturn total_Renamed", lines[9]);
    }

    [Fact]
    public void ArrayCreationItemsGetTheElementTypeAndBareFieldInitializersStay()
    {
        string[] lines = Converted("class A\n{\n\tulong[] big = new ulong[] {18446744073709551615,1};\n\tshort[] bare = {1,2};\n\tvoid M()\n\t{\n\t\tshort[] local = new short[2] {1,2};\n\t}\n}");

        Assert.Equal("\tPrivate big() As ULong = {18446744073709551615UL, 1}", lines[1]);
        Assert.Equal("\tPrivate bare() As Short = {1,2}", lines[2]);
        Assert.Equal("\t\tDim local() As Short = {1, 2}", lines[4]);
    }

    [Fact]
    public void VarLocalGetsItsCreatedTypeOnlyWhenItsNameIsAWordOfTheInitializer()
    {
        string[] lines = Converted("class A\n{\n\tvoid M()\n\t{\n\t\tvar list = new List<int>();\n\t\tvar e = new List<int>();\n\t}\n}");

        Assert.Contains("\t\tDim list As New List(Of Integer)()", lines);
        Assert.Contains("\t\tDim e = New List(Of Integer)()", lines);
    }

    [Fact]
    public void BlocksWrittenOnTheirHeaderLineAreSplitIntoStatements()
    {
        string[] lines = Converted("class A\n{\n\tint x;\n\tint Read() { return x; }\n\tint P { get { return x; } set { x = value; } }\n\tvoid M() { if (x > 1) { x = 2; } else { x = 3; } }\n}");

        Assert.Equal(["\tPrivate Function Read() As Integer", "\t\tReturn x", "\tEnd Function"], lines[2..5]);
        Assert.Equal(["\tPrivate Property P As Integer", "\t\tGet", "\t\t\tReturn x", "\t\tEnd Get", "\t\tSet(ByVal value As Integer)", "\t\t\tx = value", "\t\tEnd Set", "\tEnd Property"], lines[5..13]);
        Assert.Equal(["\tPrivate Sub M()", "\t\tIf x > 1 Then", "\t\t\tx = 2", "\t\tElse", "\t\t\tx = 3", "\t\tEnd If", "\tEnd Sub"], lines[13..20]);
    }

    [Fact]
    public void FieldNamedLikeAPropertyIsRenamedWithANoteWhereverItIsUsed()
    {
        string[] lines = Converted("public class Person\n{\n\tprivate string name;\n\tpublic Person(string name)\n\t{\n\t\tthis.name = name;\n\t}\n\tpublic string Name { get { return name; } }\n}");

        Assert.StartsWith("' INSTANT VB NOTE: 'name' was renamed since Visual Basic does not allow fields", lines[1]);
        Assert.Equal("\tPrivate name_Renamed As String", lines[2]);
        Assert.Equal("\t\tMe.name_Renamed = name_Renamed", lines[4]);
        Assert.Equal("\t\t\tReturn name_Renamed", lines[8]);
    }
}
