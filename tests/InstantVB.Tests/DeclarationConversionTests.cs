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
}
