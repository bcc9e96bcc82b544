using Xunit;
using static UiDriver;

// Expressions the samples don't show: each row is one construct, C# in and the VB it converts to.
public class ExpressionConversionTests
{
    [Theory]
    // type tests: TypeOf goes before the operand, not into it
    [InlineData("bool M(object obj)\r{\r\treturn obj is string;\r}",
        "Private Function M(ByVal obj As Object) As Boolean\n\tReturn TypeOf obj Is String\nEnd Function")]
    // integer division: also of a parenthesized sum and of a negated operand
    [InlineData("int M(int x, int y)\r{\r\treturn (x + 1) / y + (-x) / y;\r}",
        "Private Function M(ByVal x As Integer, ByVal y As Integer) As Integer\n\tReturn (x + 1) \\ y + (-x) \\ y\nEnd Function")]
    // C# multiplies and divides from left to right: a double product before the / keeps it a division
    [InlineData("double M(double c, int n)\r{\r\treturn c * 9 / 5 + n * 2 / 4;\r}",
        "Private Function M(ByVal c As Double, ByVal n As Integer) As Double\n' INSTANT VB WARNING: Instant VB cannot determine whether both operands of this division are integer types - if they are then you should use the VB integer division operator:\n\tReturn c * 9 / 5 + n * 2 \\ 4\nEnd Function")]
    // a chain of ?. is the left operand of ??
    [InlineData("string M(Person p)\r{\r\treturn p?.Manager?.Name ?? \"none\";\r}",
        "Private Function M(ByVal p As Person) As String\n\tReturn If(p?.Manager?.Name, \"none\")\nEnd Function")]
    // string concatenation: each + that adds to a string concatenates
    [InlineData("string M(int n)\r{\r\treturn \"n=\" + n + 1;\r}",
        "Private Function M(ByVal n As Integer) As String\n\tReturn \"n=\" & n & 1\nEnd Function")]
    // the rules of an operand's type: a string-returning method of the file concatenates, an enum or a class or
    // interface of the file is concatenated by its ToString(), a char in arithmetic is its code
    [InlineData("string Sign()\r{\r\treturn \"a\";\r}\rvoid M()\r{\r\tConsole.Write(Sign() + 1);\r}",
        "Private Function Sign() As String\n\tReturn \"a\"\nEnd Function\nPrivate Sub M()\n\tConsole.Write(Sign() & 1)\nEnd Sub")]
    [InlineData("enum Color\r{\r\tRed = 0\r}\rstring M(Color c)\r{\r\treturn c + \" \";\r}",
        "Enum Color\n\tRed = 0\nEnd Enum\nPrivate Function M(ByVal c As Color) As String\n\tReturn c.ToString() & \" \"\nEnd Function")]
    [InlineData("interface IJob\r{\r}\rclass Job : IJob\r{\r}\rstring M(Job a, IJob b)\r{\r\treturn a + \" \" + b;\r}",
        "Friend Interface IJob\nEnd Interface\nFriend Class Job\n\tImplements IJob\n\nEnd Class\nPrivate Function M(ByVal a As Job, ByVal b As IJob) As String\n\tReturn a.ToString() & \" \" & b.ToString()\nEnd Function")]
    // an expression that starts with a literal has not the literal's type: a string's length is added, a sum with a Double is no integer division
    [InlineData("void M(int n, double y)\n{\n\tConsole.Write(\"abc\".Length + n);\n\tConsole.Write((1 + y) / 2);\n}",
        "Private Sub M(ByVal n As Integer, ByVal y As Double)\n\tConsole.Write(\"abc\".Length + n)\n' INSTANT VB WARNING: Instant VB cannot determine whether both operands of this division are integer types - if they are then you should use the VB integer division operator:\n\tConsole.Write((1 + y) / 2)\nEnd Sub")]
    [InlineData("char M(char ch)\r{\r\treturn (char)(ch + 1);\r}",
        "Private Function M(ByVal ch As Char) As Char\n\tReturn ChrW(AscW(ch) + 1)\nEnd Function")]
    [InlineData("void M(char ch)\r{\r\tch++;\r}",
        "Private Sub M(ByVal ch As Char)\n\tch = ChrW(AscW(ch) + 1)\nEnd Sub")]
    // a char that is a call's argument is not the operand of the operator after the call
    [InlineData("int M(string s, char c)\r{\r\treturn s.IndexOf(c) + (c);\r}",
        "Private Function M(ByVal s As String, ByVal c As Char) As Integer\n\tReturn s.IndexOf(c) + AscW((c))\nEnd Function")]
    // a value typed by a type parameter is concatenated by its ToString(): a field, a property, a method's parameter
    [InlineData("class Box<T>\r{\r\tT item;\r\tpublic T First { get; set; }\r\tpublic string Show<U>(U extra)\r\t{\r\t\treturn \"<\" + item + \", \" + First + \", \" + extra;\r\t}\r}",
        "Friend Class Box(Of T)\n\tPrivate item As T\n\tPublic Property First As T\n\tPublic Function Show(Of U)(ByVal extra As U) As String\n\t\tReturn \"<\" & item.ToString() & \", \" & First.ToString() & \", \" & extra.ToString()\n\tEnd Function\nEnd Class")]
    // an indexed list is concatenated by its element, not by the list
    [InlineData("void M(List<int> xs)\r{\r\tConsole.Write(\" \" + xs[0]);\r}",
        "Private Sub M(ByVal xs As List(Of Integer))\n\tConsole.Write(\" \" & xs(0))\nEnd Sub")]
    // an indexed dictionary is concatenated by its value
    [InlineData("void M(Dictionary<string, int> ages)\r{\r\tConsole.Write(\"ann: \" + ages[\"ann\"]);\r}",
        "Private Sub M(ByVal ages As Dictionary(Of String, Integer))\n\tConsole.Write(\"ann: \" & ages(\"ann\"))\nEnd Sub")]
    // a lambda whose body is a conditional
    [InlineData("void M()\r{\r\tFunc<int, int> abs = x => x >= 0 ? x : -x;\r}",
        "Private Sub M()\n\tDim abs As Func(Of Integer, Integer) = Function(x) If(x >= 0, x, -x)\nEnd Sub")]
    // a string field in a concatenation
    [InlineData("public class Counter\n{\n\tprivate string label = \"n\";\n\tprivate int count;\n\tpublic string Show()\n\t{\n\t\treturn label + count;\n\t}\n}",
        "Public Class Counter\n\tPrivate label As String = \"n\"\n\tPrivate count As Integer\n\tPublic Function Show() As String\n\t\tReturn label & count\n\tEnd Function\nEnd Class")]
    // literals: a char literal cast to int, a hex constant with a type suffix
    [InlineData("int M()\r{\r\treturn (int)'A';\r}",
        "Private Function M() As Integer\n\tReturn AscW(\"A\"c)\nEnd Function")]
    [InlineData("uint M()\r{\r\treturn 0xFFu;\r}",
        "Private Function M() As UInteger\n\tReturn &HFFUI\nEnd Function")]
    // verbatim strings keep their backslashes; their doubled quotes stay doubled
    [InlineData("string M()\r{\r\treturn @\"C:\\temp\\new.txt\" + @\"say \"\"hi\"\"\";\r}",
        "Private Function M() As String\n\tReturn \"C:\\temp\\new.txt\" & \"say \"\"hi\"\"\"\nEnd Function")]
    // a backslash char or string before the end of a call
    [InlineData("int M(string path)\r{\r\tint slash = path.LastIndexOf('\\\\');\r\tConsole.Write(string.Join(\"\\\\\", new string[] { \"a\" }));\r\treturn slash;\r}",
        "Private Function M(ByVal path As String) As Integer\n\tDim slash As Integer = path.LastIndexOf(\"\\\"c)\n\tConsole.Write(String.Join(\"\\\", New String() { \"a\" }))\n\tReturn slash\nEnd Function")]
    // delegates: a method group gets AddressOf; an anonymous method of one statement becomes a one-line lambda
    [InlineData(
        "class Program\r\n{\r\n    static int Plus(int a, int b)\r\n    {\r\n        return a + b;\r\n    }\r\n    static void Main()\r\n    {\r\n        BinaryOp f = Plus;\r\n    }\r\n}",
        "Friend Class Program\r\n    Private Shared Function Plus(ByVal a As Integer, ByVal b As Integer) As Integer\r\n        Return a + b\r\n    End Function\r\n    Shared Sub Main()\r\n        Dim f As BinaryOp = AddressOf Plus\r\n    End Sub\r\nEnd Class")]
    [InlineData(
        "class Program\r\n{\r\n    static void Main()\r\n    {\r\n        BinaryOp g = delegate (int a, int b) { return a - b; };\r\n    }\r\n}",
        "Friend Class Program\r\n    Shared Sub Main()\r\n        Dim g As BinaryOp = Function(a As Integer, b As Integer) a - b\r\n    End Sub\r\nEnd Class")]
    // an anonymous method whose body follows on its own lines, or has several statements, becomes a multi-line lambda
    [InlineData(
        "class Program\r\n{\r\n    static void Main()\r\n    {\r\n        Func<int, int> square = delegate (int v)\r\n        {\r\n            int r = v * v;\r\n            return r;\r\n        };\r\n        Action show = delegate { Console.Write(1); Console.Write(2); };\r\n    }\r\n}",
        "Friend Class Program\r\n    Shared Sub Main()\r\n        Dim square As Func(Of Integer, Integer) = Function(v As Integer)\r\n        \tDim r As Integer = v * v\r\n        \tReturn r\r\n        End Function\r\n        Dim show As Action = Sub()\r\n        \tConsole.Write(1)\r\n        \tConsole.Write(2)\r\n        End Sub\r\n    End Sub\r\nEnd Class")]
    // a delegate created from a delegate creation around a lambda: the lambda's call keeps its own closing parenthesis
    [InlineData("void M()\r{\r\tAction a = new Action(new Action(() => Console.WriteLine(1, 2)));\r}",
        "Private Sub M()\n\tDim a As New Action(Sub() Console.WriteLine(1, 2))\nEnd Sub")]
    // events: a lambda subscribed with += becomes AddHandler; so does a method group after a class with a one-line constructor
    [InlineData(
        "class Program\r\n{\r\n    static void Main()\r\n    {\r\n        c.Changed += (sender, n) => Console.WriteLine(n);\r\n    }\r\n}",
        "Friend Class Program\r\n    Shared Sub Main()\r\n        AddHandler c.Changed, Sub(sender, n) Console.WriteLine(n)\r\n    End Sub\r\nEnd Class")]
    [InlineData(
        "class Savings\r\n{\r\n    public Savings() { }\r\n}\r\nclass Program\r\n{\r\n    static void OnLog(object sender, string msg)\r\n    {\r\n    }\r\n    static void Main()\r\n    {\r\n        a.Logged += OnLog;\r\n    }\r\n}",
        "Friend Class Savings\r\n    Public Sub New()\r\n    End Sub\r\nEnd Class\r\nFriend Class Program\r\n    Private Shared Sub OnLog(ByVal sender As Object, ByVal msg As String)\r\n    End Sub\r\n    Shared Sub Main()\r\n        AddHandler a.Logged, AddressOf OnLog\r\n    End Sub\r\nEnd Class")]
    public void ExpressionConvertsToVB(string source, string expected)
    {
        Assert.Equal(Lines(expected), Converted(source));
    }
}
