using Xunit;
using static UiDriver;

// Expressions the samples don't show: each row is one construct, C# in and the VB it converts to.
public class ExpressionConversionTests
{
    [Theory]
    // delegates: a method group gets AddressOf; an anonymous method of one statement becomes a one-line lambda
    [InlineData(
        "class Program\r\n{\r\n    static int Plus(int a, int b)\r\n    {\r\n        return a + b;\r\n    }\r\n    static void Main()\r\n    {\r\n        BinaryOp f = Plus;\r\n    }\r\n}",
        "Friend Class Program\r\n    Private Shared Function Plus(ByVal a As Integer, ByVal b As Integer) As Integer\r\n        Return a + b\r\n    End Function\r\n    Shared Sub Main()\r\n        Dim f As BinaryOp = AddressOf Plus\r\n    End Sub\r\nEnd Class")]
    [InlineData(
        "class Program\r\n{\r\n    static void Main()\r\n    {\r\n        BinaryOp g = delegate (int a, int b) { return a - b; };\r\n    }\r\n}",
        "Friend Class Program\r\n    Shared Sub Main()\r\n        Dim g As BinaryOp = Function(a As Integer, b As Integer) a - b\r\n    End Sub\r\nEnd Class")]
    // events: a lambda subscribed with += becomes AddHandler; so does a method group after a class with a one-line constructor
    [InlineData(
        "class Program\r\n{\r\n    static void Main()\r\n    {\r\n        c.Changed += (sender, n) => Console.WriteLine(n);\r\n    }\r\n}",
        "Friend Class Program\r\n    Shared Sub Main()\r\n        AddHandler c.Changed, Sub(sender, n) Console.WriteLine(n)\r\n    End Sub\r\nEnd Class")]
    [InlineData(
        "class Savings\r\n{\r\n    public Savings() { }\r\n}\r\nclass Program\r\n{\r\n    static void OnLog(object sender, string msg)\r\n    {\r\n    }\r\n    static void Main()\r\n    {\r\n        a.Logged += OnLog;\r\n    }\r\n}",
        "Friend Class Savings\r\n    Public Sub New()\r\n    End Sub\r\nEnd Class\r\nFriend Class Program\r\n    Private Shared Sub OnLog(ByVal sender As Object, ByVal msg As String)\r\n    End Sub\r\n    Shared Sub Main()\r\n        AddHandler a.Logged, AddressOf OnLog\r\n    End Sub\r\nEnd Class")]
    public void ExpressionConvertsToVB(string source, string expected)
    {
        var conversion = new ConvertCode(source, false, "");
        conversion.Run();

        Assert.Equal(Lines(expected), Lines(conversion.ConvertedCode));
    }
}
