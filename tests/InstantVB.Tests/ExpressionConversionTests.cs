using Xunit;
using static UiDriver;

// Expressions the samples don't show: each C# method converts to the VB given.
public class ExpressionConversionTests
{
    [Theory]
    // type tests: TypeOf goes before the operand, not into it
    [InlineData("bool M(object obj)\r{\r\treturn obj is string;\r}",
        "Private Function M(ByVal obj As Object) As Boolean\n\tReturn TypeOf obj Is String\nEnd Function")]
    public void ExpressionConvertsToVB(string source, string expected)
    {
        var conversion = new ConvertCode(source, false, "");
        conversion.Run();

        Assert.Equal(Lines(expected), Lines(conversion.ConvertedCode));
    }
}
