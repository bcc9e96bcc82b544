using Xunit;
using static UiDriver;

// Statements written over several lines: block braces at a line end, lambda bodies on their own lines,
// LINQ queries and declarations continued on the next lines.
public class MultiLineStatementTests
{
    [Fact]
    public void BraceAtTheEndOfAControlHeaderOpensItsBlock()
    {
        string[] lines = Converted("void M()\r{\r\tif (a) {\r\t\tb();\r\t}\r}");

        Assert.Equal(new[] { "Private Sub M()", "\tIf a Then", "\t\tb()", "\tEnd If", "End Sub" }, lines);
    }

    [Fact]
    public void LambdaBodyThatReturnsAValueIsAFunctionIndentedUnderItsLine()
    {
        string[] lines = Converted("void M()\r{\r\tf = Foo(x =>\r\t{\r\t\t\t\treturn x + 1;\r\t});\r}");

        Assert.Equal(new[] { "Private Sub M()", "\tf = Foo(Function(x)", "\t\tReturn x + 1", "\tEnd Function)", "End Sub" }, lines);
    }

    [Fact]
    public void QueryIsJoinedAndBrokenOnItsKeywords()
    {
        string[] lines = Converted("void M()\r{\r\tvar r = from x in items\r\t\torderby x.Name descending\r\t\tselect x;\r\tint total =\r\t\ta + b;\r}");

        Assert.Equal("\tDim r = From x In items", lines[3]);
        Assert.Equal("\t\tOrder By x.Name Descending", lines[4]);
        Assert.Equal("\t\tSelect x", lines[5]);
        Assert.Equal("\tDim total As Integer = a + b", lines[6]);
    }

    [Fact]
    public void QueryInAForEachHeaderLeavesTheLoopBodyAlone()
    {
        string[] lines = Converted("void M()\r{\r\tforeach (var y in from z in list select z)\r\t{\r\t\tUse(y);\r\t}\r}");

        Assert.Equal("\t\tUse(y)", lines[^3]);
        Assert.Equal("\tNext y", lines[^2]);
    }

    // Ordinary layouts are laid out one statement or brace a line before they are converted.
    [Theory]
    // one-line bodies of control statements
    [InlineData("string Sign(int n)\r{\r\tif (n < 0) return \"neg\";\r\treturn \"pos\";\r}",
        "Private Function Sign(ByVal n As Integer) As String\r\tIf n < 0 Then\r\t\tReturn \"neg\"\r\tEnd If\r\tReturn \"pos\"\rEnd Function")]
    [InlineData("void M(int[] a)\r{\r\tfor (int i = 0; i < a.Length; i++) a[i] = i;\r\tforeach (int v in a) Use(v);\r\twhile (k < 3) k++;\r}",
        "Private Sub M(ByVal a() As Integer)\r\tFor i As Integer = 0 To a.Length - 1\r\t\ta(i) = i\r\tNext i\r\tFor Each v As Integer In a\r\t\tUse(v)\r\tNext v\r\tDo While k < 3\r\t\tk += 1\r\tLoop\rEnd Sub")]
    [InlineData("void M(bool a)\r{\r\tif (a) /* note */ B(); // tail\r}",
        "Private Sub M(ByVal a As Boolean)\r\t' note tail\r\tIf a Then\r\t\tB()\r\tEnd If\rEnd Sub")]
    [InlineData("void M(bool a)\r{\r\tif (a) B(); else C();\r}",
        "Private Sub M(ByVal a As Boolean)\r\tIf a Then\r\t\tB()\r\tElse\r\t\tC()\r\tEnd If\rEnd Sub")]
    // an else-if branch without braces closes like a braced one; an if/else as its body keeps its own else
    [InlineData("void M(int n)\r{\r\tif (n < 10)\r\t\ts = 1;\r\telse if (n < 100)\r\t\ts = 2;\r\telse if (n < 900)\r\t\tif (k) s = 3;\r\t\telse s = 4;\r\telse\r\t\ts = 5;\r}",
        "Private Sub M(ByVal n As Integer)\r\tIf n < 10 Then\r\t\ts = 1\r\tElseIf n < 100 Then\r\t\ts = 2\r\tElseIf n < 900 Then\r\t\tIf k Then\r\t\t\ts = 3\r\t\tElse\r\t\t\ts = 4\r\t\tEnd If\r\tElse\r\t\ts = 5\r\tEnd If\rEnd Sub")]
    // an else-if with its statement on its line ends the body of the if around it
    [InlineData("void M(bool a, bool b, bool c)\r{\r\tif (a)\r\t\tif (b) X();\r\t\telse if (c) Y();\r\tZ();\r}",
        "Private Sub M(ByVal a As Boolean, ByVal b As Boolean, ByVal c As Boolean)\r\tIf a Then\r\t\tIf b Then\r\t\t\tX()\r\t\tElseIf c Then\r\t\t\tY()\r\t\tEnd If\r\tEnd If\r\tZ()\rEnd Sub")]
    // an assignment in a loop condition runs before the loop and at the end of each pass
    [InlineData("void M(StringReader r)\r{\r\tstring line;\r\twhile ((line = r.ReadLine()) != null)\r\t\tUse(line);\r}",
        "Private Sub M(ByVal r As StringReader)\r\tDim line As String\r\tline = r.ReadLine()\r' INSTANT VB WARNING: An assignment within expression was extracted from the following statement:\r' ORIGINAL LINE: while ((line = r.ReadLine()) != null)\r\tDo While line IsNot Nothing\r\t\tUse(line)\r\t\tline = r.ReadLine()\r\tLoop\rEnd Sub")]
    // an increment in an else-if condition can't run before it: it stays, marked as not extracted
    [InlineData("void M(int n)\r{\r\tif (n < 10)\r\t\ts = 1;\r\telse if (++i < 100)\r\t\ts = 2;\r}",
        "Private Sub M(ByVal n As Integer)\r\tIf n < 10 Then\r\t\ts = 1\r' INSTANT VB TODO TASK: The following line contains an assignment within expression that was not extracted by Instant VB:\r' ORIGINAL LINE: else if (++i < 100)\r\tElseIf ++i < 100 Then\r\t\ts = 2\r\tEnd If\rEnd Sub")]
    // braced bodies on their header's line
    [InlineData("string Sign(int n)\r{\r\tif (n == 0) { Console.Write(\"z\"); return \"zero\"; }\r\twhile (k < 3) { k++; }\r\treturn \"pos\";\r}",
        "Private Function Sign(ByVal n As Integer) As String\r\tIf n = 0 Then\r\t\tConsole.Write(\"z\")\r\t\tReturn \"zero\"\r\tEnd If\r\tDo While k < 3\r\t\tk += 1\r\tLoop\r\tReturn \"pos\"\rEnd Function")]
    [InlineData("void M()\r{\r\tdo { i++; } while (i < 3);\r}",
        "Private Sub M()\r\tDo\r\t\ti += 1\r\tLoop While i < 3\rEnd Sub")]
    // a while loop or a statement after a block's closing brace is not the end of a do loop
    [InlineData("void M(int n)\r{\r\tif (n < 10) { s = 1; } while (k < 3) k++;\r}",
        "Private Sub M(ByVal n As Integer)\r\tIf n < 10 Then\r\t\ts = 1\r\tEnd If\r\tDo While k < 3\r\t\tk += 1\r\tLoop\rEnd Sub")]
    [InlineData("void M(bool a)\r{\r\tif (a) { B(); } whileCount = F(a);\r}",
        "Private Sub M(ByVal a As Boolean)\r\tIf a Then\r\t\tB()\r\tEnd If\r\twhileCount = F(a)\rEnd Sub")]
    [InlineData("void M()\r{\r\ttry { F(); } catch (ArgumentException ex) when (ex.ParamName == \"a\") { G(); }\r}",
        "Private Sub M()\r\tTry\r\t\tF()\r\tCatch ex As ArgumentException When ex.ParamName = \"a\"\r\t\tG()\r\tEnd Try\rEnd Sub")]
    [InlineData("public class A\r{\r\tpublic void Log(string text) { Console.WriteLine(text); }\r}",
        "Public Class A\r\tPublic Sub Log(ByVal text As String)\r\t\tConsole.WriteLine(text)\r\tEnd Sub\rEnd Class")]
    [InlineData("public enum Color { Red = 1, Green = 5 }\rpublic class P\r{\r}",
        "Public Enum Color\r\tRed = 1\r\tGreen = 5\rEnd Enum\rPublic Class P\rEnd Class")]
    [InlineData("public interface IAccount { void Bump(); }",
        "Public Interface IAccount\r\tSub Bump()\rEnd Interface")]
    // an interface's static member with a body is commented out (VB has no Shared interface members)
    [InlineData("public interface IShape\r{\r\tdouble Area();\r\tstatic int Twice(int x) => x * 2;\r}",
        "Public Interface IShape\r\tFunction Area() As Double\r\t'static int Twice(int x) => x * 2\rEnd Interface")]
    // braces at the end of header lines
    [InlineData("public class Calc {\r\tpublic int Max(int a, int b) {\r\t\tif (a > b) {\r\t\t\treturn a;\r\t\t} else if (a == b) {\r\t\t\treturn 0;\r\t\t} else {\r\t\t\treturn b;\r\t\t}\r\t}\r}",
        "Public Class Calc\r\tPublic Function Max(ByVal a As Integer, ByVal b As Integer) As Integer\r\t\tIf a > b Then\r\t\t\tReturn a\r\t\tElseIf a = b Then\r\t\t\tReturn 0\r\t\tElse\r\t\t\tReturn b\r\t\tEnd If\r\tEnd Function\rEnd Class")]
    [InlineData("public class Box {\r\tint n;\r\tpublic int Size {\r\t\tget { return n; }\r\t\tset {\r\t\t\tn = value;\r\t\t}\r\t}\r}",
        "Public Class Box\r\tPrivate n As Integer\r\tPublic Property Size As Integer\r\t\tGet\r\t\t\tReturn n\r\t\tEnd Get\r\t\tSet(ByVal value As Integer)\r\t\t\tn = value\r\t\tEnd Set\r\tEnd Property\rEnd Class")]
    // several statements a line, case sections on their label's line
    [InlineData("void M(List<string> list)\r{\r\tlist.Add(\"a\"); list.Add(\"b\");\r\tz += 5; z -= 3;\r}",
        "Private Sub M(ByVal list As List(Of String))\r\tlist.Add(\"a\")\r\tlist.Add(\"b\")\r\tz += 5\r\tz -= 3\rEnd Sub")]
    [InlineData("void M(int n)\r{\r\tswitch (n)\r\t{\r\t\tcase 1: Console.WriteLine(\"one\"); break;\r\t\tdefault: Console.WriteLine(\"other\"); break;\r\t}\r}",
        "Private Sub M(ByVal n As Integer)\r\tSelect Case n\r\t\tCase 1\r\t\t\tConsole.WriteLine(\"one\")\r\t\tCase Else\r\t\t\tConsole.WriteLine(\"other\")\r\tEnd Select\rEnd Sub")]
    // case labels on lines of their own are joined, their char literals converted
    [InlineData("void M(char c)\r{\r\tswitch (c)\r\t{\r\t\tcase 'a':\r\t\tcase '\\t':\r\t\t\tn++;\r\t\t\tbreak;\r\t}\r}",
        "Imports Microsoft.VisualBasic\r\rPrivate Sub M(ByVal c As Char)\r\tSelect Case c\r\t\tCase \"a\"c, ControlChars.Tab\r\t\t\tn += 1\r\tEnd Select\rEnd Sub")]
    // a statement continued on lines that start with . or an operator
    [InlineData("void M(List<int> numbers)\r{\r\tList<int> big = numbers\r\t\t.Where(n => n > 2)\r\t\t.ToList();\r\tstring message = \"found \"\r\t\t+ big.Count;\r}",
        "Private Sub M(ByVal numbers As List(Of Integer))\r\tDim big As List(Of Integer) = numbers.Where(Function(n) n > 2).ToList()\r\tDim message As String = \"found \" & big.Count\rEnd Sub")]
    // constructor initializers on the line after the header are left out as on the header line
    [InlineData("public class B : A\r{\r\tpublic B()\r\t\t: this(7)\r\t{\r\t}\r\tpublic B(int n)\r\t\t: base(\"p\")\r\t{\r\t\tCount = n;\r\t}\r}",
        "Public Class B\r\tInherits A\r\r\tPublic Sub New()\r\tEnd Sub\r\tPublic Sub New(ByVal n As Integer)\r\t\tCount = n\r\tEnd Sub\rEnd Class")]
    // initializers: brace on the next line, inside an argument
    [InlineData("void M()\r{\r\tvar names = new List<string>\r\t{\r\t\t\"a\",\r\t\t\"b\"\r\t};\r}",
        "Option Infer On\r\rPrivate Sub M()\r\tDim names = New List(Of String) From {\"a\", \"b\"}\rEnd Sub")]
    [InlineData("void M()\r{\r\tCount(new List<int> { 5, 6 });\r}",
        "Private Sub M()\r\tCount(New List(Of Integer) From {5, 6})\rEnd Sub")]
    public void LayoutConvertsToVB(string source, string expected)
    {
        Assert.Equal(Lines(expected), Converted(source));
    }
}
