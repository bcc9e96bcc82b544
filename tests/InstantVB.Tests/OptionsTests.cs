using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using System;
using System.IO;
using System.Linq;
using Xunit;
using static UiDriver;

// The Options and Help menus' dialogs as a user drives them, and their effect on the next conversion.
// Each test runs on an empty settings folder of its own (ApplicationData is XDG_CONFIG_HOME here), so it neither
// reads the machine's settings file nor leaves changed options behind.
public class OptionsTests : IDisposable
{
    private readonly string _originalConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
    private readonly string _configHome = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
    private readonly Dorbevo.MainWindow _window;

    public OptionsTests()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _configHome);
        OptionsHelper.Reload();
        _window = new Dorbevo.MainWindow();
        _window.Show();
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _originalConfigHome);
        OptionsHelper.Reload();
        InstantVBLogic.OperationSupport.Instance.CoreAssemblies.Reload();
        if (Directory.Exists(_configHome))
        {
            Directory.Delete(_configHome, true);
        }
    }

    // Opens a dialog from its menu item for the test to drive; whatever is still open afterwards is closed
    // (a headless test that ends with such a dialog open does not finish).
    private void WithDialog<T>(string menuItemName, Action<T> drive) where T : Window
    {
        try
        {
            _window.FindControl<MenuItem>(menuItemName).RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
            RunUntil(() => _window.OwnedWindows.OfType<T>().Any());
            var dialog = _window.OwnedWindows.OfType<T>().Single();
            dialog.UpdateLayout();
            drive(dialog);
        }
        finally
        {
            CloseOwnedWindows(_window);
        }
    }

    private static CheckBox CheckBoxOf(Window window, string text)
    {
        return window.GetVisualDescendants().OfType<CheckBox>().Single(box => (string)box.Content == text);
    }

    private string[] ConvertSnippet(string source)
    {
        _window.OutputCode = "";
        _window.SourceCode = source;
        try
        {
            Click(_window, "cmdConvertSnippet");
            RunUntil(() => _window.OutputCode.Length > 0);
        }
        finally
        {
            CloseOwnedWindows(_window); // the Free Edition nag after the first conversion
        }
        return _window.OutputCode.Replace("\r\n", "\n").TrimEnd().Split('\n');
    }

    [AvaloniaFact]
    public void MiscOptionsOkWithAnEmptyRenamingTagIsRefusedAndSavesNothing()
    {
        WithDialog<Dorbevo.winMiscOptions>("mnuMiscOptions", options =>
        {
            options.FindControl<TextBox>("txtConflictRenamingTag").Text = " ";
            options.FindControl<CheckBox>("chkConvertStaticClassesToModules").IsChecked = false;

            Click(options, "cmdOK");
            RunUntil(() => options.OwnedWindows.Count == 1);

            var message = options.OwnedWindows[0].GetVisualDescendants().OfType<TextBlock>().Select(text => text.Text);
            Assert.Contains("Enter a renaming tag identifier.", message);
            Assert.True(options.IsVisible);
            Assert.False(File.Exists(Path.Combine(OptionsHelper.SettingsFolder, "Settings.txt")));
            Assert.Equal("_Renamed", Options.MiscOptions.ConflictRenamingTag);
            Assert.True(Options.CSharpConversionOptions.ConvertStaticClassesToModules);
        });
    }

    [AvaloniaFact]
    public void MiscOptionsReachTheNextConversion()
    {
        string source = "public static class Util\n{\n\tpublic static string Up(string s)\n\t{\n\t\treturn s.ToUpper();\n\t}\n}";
        Assert.Contains("Public Module Util", ConvertSnippet(source));

        WithDialog<Dorbevo.winMiscOptions>("mnuMiscOptions", options =>
        {
            options.FindControl<CheckBox>("chkConvertStaticClassesToModules").IsChecked = false;
            options.FindControl<CheckBox>("chkToLowerToUpperToVBFunctions").IsChecked = true;
            Click(options, "cmdOK");
            Assert.False(options.IsVisible);
        });

        var converted = ConvertSnippet(source);
        Assert.Contains("Public NotInheritable Class Util", converted);
        Assert.Contains("\tPrivate Sub New()", converted);
        Assert.Contains("\t\tReturn UCase(s)", converted);
    }

    [AvaloniaFact]
    public void AnUncheckedMessageKindIsNoLongerWrittenIntoConvertedCode()
    {
        string source = "void Count(int x)\n{\n\tchecked\n\t{\n\t\tx++;\n\t}\n}";
        Assert.Contains("' INSTANT VB TODO TASK: There is no equivalent to a 'checked' block in VB:", ConvertSnippet(source));

        WithDialog<Dorbevo.winMessageActivation>("mnuMessageActivation", activation =>
        {
            CheckBoxOf(activation, "There is no equivalent to a 'checked' block in VB:").IsChecked = false;
            Click(activation, "cmdOK");
        });

        var converted = ConvertSnippet(source);
        Assert.DoesNotContain("' INSTANT VB TODO TASK: There is no equivalent to a 'checked' block in VB:", converted);
        Assert.Contains("' INSTANT VB TODO TASK: End of the original C# 'checked' block.", converted);
    }

    [AvaloniaFact]
    public void AnAddedStringReplacementAppliesToTheNextConversion()
    {
        WithDialog<Dorbevo.winCustomStringReplacements>("mnuCustomStringReplacements", replacements =>
        {
            Click(replacements, "cmdAdd");
            replacements.UpdateLayout();
            var row = replacements.GetVisualDescendants().OfType<TextBox>().ToList();
            row.Single(box => box.Name == "txtFind").Text = "Console.WriteLine";
            row.Single(box => box.Name == "txtReplacement").Text = "Debug.Print";
            Click(replacements, "cmdOK");
        });

        Assert.Equal(new[] { "Debug.Print(\"x\")" }, ConvertSnippet("Console.WriteLine(\"x\");"));
    }

    [AvaloniaFact]
    public void TextForTheTopOfConvertedFilesHeadsAConvertedFileButNotASnippet()
    {
        WithDialog<Dorbevo.winAdditionsAndOmissions>("mnuAdditionsAndOmissions", additions =>
        {
            Assert.Equal("Add to the top of converted files", additions.FindControl<Label>("lblAddToTopOfFiles").Content);
            Assert.False(additions.FindControl<TextBox>("txtAddToTopOfImplementationFiles").IsVisible);
            additions.FindControl<TextBox>("txtAddToTopOfFiles").Text = "' Converted by Instant VB";
            Click(additions, "cmdOK");
            Assert.Equal(Dorbevo.MessageButtons.OK, additions.MessageBoxResult);
        });

        var file = new ConvertCode("class A\n{\n}", false, "A");
        file.Run();
        Assert.StartsWith("' Converted by Instant VB\r\n", file.ConvertedCode, StringComparison.Ordinal);
        Assert.Equal("Friend Class A", ConvertSnippet("class A\n{\n}")[0]);
    }

    [AvaloniaFact]
    public void RegionsOfTheOmitAndCopyTokensAreLeftOutOrCopiedUnconverted()
    {
        WithDialog<Dorbevo.winAdditionsAndOmissions>("mnuAdditionsAndOmissions", additions =>
        {
            additions.FindControl<TextBox>("txtOmitFromConversionTokens").Text = "TRACE; OMIT";
            additions.FindControl<TextBox>("txtCopyUnconvertedTokens").Text = "COPY";
            Click(additions, "cmdOK");
        });

        var file = new ConvertCode("class A\n{\n#if OMIT\n\tint a;\n#endif\n#if COPY\n\tint b = $\"{a}\";\n#else\n\tint c;\n#endif\n\tint d;\n}", false, "");
        file.Run();
        Assert.Equal("Friend Class A\r\n#If COPY Then\r\n\tint b = $\"{a}\";\r\n#End If\r\n\tPrivate d As Integer\r\nEnd Class", file.ConvertedCode.TrimEnd());
    }

    [AvaloniaFact]
    public void AnUnselectedAssemblyLeavesItsTypesUnknownToTheNextConversion()
    {
        string source = "System.Timers.ElapsedEventHandler h = new System.Timers.ElapsedEventHandler(OnElapsed);";
        Assert.Equal(new[] { "Dim h As System.Timers.ElapsedEventHandler = New System.Timers.ElapsedEventHandler(AddressOf OnElapsed)" }, ConvertSnippet(source));

        WithDialog<Dorbevo.winSelectedAssemblies>("mnuSelectedAssemblies", assemblies =>
        {
            var boxes = assemblies.GetVisualDescendants().OfType<CheckBox>().ToList();
            Assert.All(boxes, box => Assert.True(box.IsChecked));
            boxes.Single(box => Path.GetFileName((string)box.Content) == "System.ComponentModel.TypeConverter.dll").IsChecked = false;
            Click(assemblies, "cmdOK");
        });

        Assert.Equal(new[] { "Dim h As System.Timers.ElapsedEventHandler = New System.Timers.ElapsedEventHandler(OnElapsed)" }, ConvertSnippet(source));
    }

    [AvaloniaFact]
    public void TheLicenseAgreementOpensFromTheHelpMenu()
    {
        WithDialog<Dorbevo.winHelp>("mnuLicenseAgreement", license =>
        {
            Assert.Equal("License Agreement", license.Title);
            Assert.StartsWith("Instant VB® Copyright © 2004-", license.FindControl<TextBlock>("lblText").Text, StringComparison.Ordinal);
        });
    }

    [AvaloniaFact]
    public void OpeningAMissingFileFolderSaysSo()
    {
        string missing = Path.Combine(_configHome, "missing.cs");

        _ = fLaunch.OpenFileFolder(missing);
        RunUntil(() => _window.OwnedWindows.Count == 1);

        var message = _window.OwnedWindows[0].GetVisualDescendants().OfType<TextBlock>().Select(text => text.Text);
        CloseOwnedWindows(_window);
        Assert.Contains("The file " + missing + " was not found.", message.ToList());
    }
}
