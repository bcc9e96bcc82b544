using System.IO;
using Xunit;

public class ConsoleTests
{
    [Fact]
    public void WithoutArgumentsPrintsUsageAndFails()
    {
        var output = new StringWriter();
        var original = System.Console.Out;
        System.Console.SetOut(output);
        try
        {
            Assert.NotEqual(0, Program.Main(new string[0]));
        }
        finally
        {
            System.Console.SetOut(original);
        }
        Assert.StartsWith("Usage: InstantVBConsole", output.ToString());
    }
}
