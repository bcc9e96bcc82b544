using InstantVBLogic;
using Options;
using System;
using System.Linq;
using Xunit;

// The engine's state layer (options, messages) and what the pre-pass and the framework lookups tell the converter.
public class EngineStateTests
{
    [Fact]
    public void AnOptionSetIsReadBackAfterTheStoreIsReloaded()
    {
        bool original = CSharpConversionOptions.ConvertStaticClassesToModules;
        try
        {
            CSharpConversionOptions.ConvertStaticClassesToModules = !original;
            OptionsHelper.Reload();

            Assert.Equal(!original, CSharpConversionOptions.ConvertStaticClassesToModules);
        }
        finally
        {
            CSharpConversionOptions.ConvertStaticClassesToModules = original;
        }
    }

    [Fact]
    public void EveryMessageKindHasItsTextAndADisabledKindIsNotRecorded()
    {
        Assert.All(Enum.GetValues<WarningKind>(), kind => Assert.False(string.IsNullOrWhiteSpace(ConversionNotes.Messages[kind].ToString())));
        try
        {
            ConversionNotes.SetEnabled(WarningKind.CheckedBlock, false);

            Assert.False(ConversionNotes.IsEnabled(WarningKind.CheckedBlock));
        }
        finally
        {
            ConversionNotes.SetEnabled(WarningKind.CheckedBlock, true);
        }
    }

    [Fact]
    public void ThePrePassTellsTheConverterWhatTheCodeDeclares()
    {
        string code = "namespace Demo\r\n{\r\n    public delegate void ChangedHandler(object sender, int value);\r\n\r\n    public class Widget\r\n    {\r\n" +
            "        private int count;\r\n        public event ChangedHandler Changed;\r\n        public string Name { get; set; }\r\n" +
            "        public void Resize(int width)\r\n        {\r\n            count = width;\r\n        }\r\n" +
            "        public void Resize(int width, int height)\r\n        {\r\n            count = width * height;\r\n        }\r\n    }\r\n}\r\n";
        ConvertCode.Start();
        ConvertCode.AcquireSourceInfo([new ConvertCode(code, false, "Widget.cs")]);
        var scope = InstantVBLogic.Conversion.ConversionScope.Instance;
        scope.Reset(false, "Widget.cs");
        scope.EnterNamespace("Demo");
        scope.EnterType("Widget", null, null, TypeKind.ClassType, null);
        var symbols = InstantVBLogic.Symbols.SymbolTable.Instance;

        Assert.True(symbols.IsProperty("Name"));
        Assert.True(symbols.IsField("count"));
        Assert.Equal(2, symbols.FindMethods("Resize").Count);
        Assert.True(symbols.IsEventInCurrentType("Changed"));
        Assert.False(symbols.IsEventInCurrentType("Resize"));
    }

    [Fact]
    public void TheFrameworkLookupKnowsConsoleWriteLineAsASubAndStringLengthAsAProperty()
    {
        var writeLine = OperationSupport.Instance.GetCustomMethod("System.Console.WriteLine", 1);
        var length = OperationSupport.Instance.GetCustomMethod("String.Length", 0);

        Assert.Equal(MemberKind.Methods, writeLine.Kind);
        Assert.False(writeLine.IsFunction);
        Assert.Equal(MemberKind.Properties, length.Kind);
        Assert.Equal("Integer", length.ReturnTypeName);
    }
}
