using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

// The Project tab as a user drives it: ProjectConversion (ProjectConversion.cs) and InstantVBConvertProject joined to the main window.
public class ProjectConversionTests
{
    private static readonly string[] ProjectFiles =
    [
        "Demo.csproj", "<Project Sdk=\"Microsoft.NET.Sdk\">\r\n  <PropertyGroup>\r\n    <OutputType>WinExe</OutputType>\r\n    <TargetFramework>net8.0-windows</TargetFramework>\r\n    <UseWPF>true</UseWPF>\r\n    <RootNamespace>Demo</RootNamespace>\r\n  </PropertyGroup>\r\n</Project>\r\n",
        "Greeter.cs", "namespace Demo\r\n{\r\n    public class Greeter\r\n    {\r\n        public string Greet(string name)\r\n        {\r\n            return \"Hello \" + name;\r\n        }\r\n    }\r\n}\r\n",
        "Startup.cs", "namespace Demo\r\n{\r\n    public static class Startup\r\n    {\r\n        public static string Welcome()\r\n        {\r\n            Greeter greeter = new Greeter();\r\n            return greeter.Greet(\"World\");\r\n        }\r\n\r\n        public static int Twice(int value)\r\n        {\r\n            checked\r\n            {\r\n                return value * 2;\r\n            }\r\n        }\r\n    }\r\n}\r\n",
        "MainWindow.xaml", "<Window x:Class=\"Demo.MainWindow\" x:ClassModifier=\"internal\"\r\n        xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"\r\n        xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\">\r\n    <Button Name=\"cmdGreet\" Click=\"cmdGreet_Click\" Content=\"Greet\"/>\r\n</Window>\r\n",
        "MainWindow.xaml.cs", "using System.Windows;\r\n\r\nnamespace Demo\r\n{\r\n    internal partial class MainWindow : Window\r\n    {\r\n        private void cmdGreet_Click(object sender, RoutedEventArgs e)\r\n        {\r\n            Title = Startup.Welcome();\r\n        }\r\n    }\r\n}\r\n",
        "App.config", "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<configuration>\r\n  <system.codedom>\r\n    <compilers>\r\n      <compiler language=\"c#;cs;csharp\" extension=\".cs\" type=\"Microsoft.CSharp.CSharpCodeProvider\"/>\r\n    </compilers>\r\n  </system.codedom>\r\n</configuration>\r\n",
    ];

    private static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "ivb-project-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    private static string WriteProject(string folder)
    {
        for (int i = 0; i < ProjectFiles.Length; i += 2)
            File.WriteAllText(Path.Combine(folder, ProjectFiles[i]), ProjectFiles[i + 1]);
        return Path.Combine(folder, "Demo.csproj");
    }

    private static void Click(Control control)
    {
        control.RaiseEvent(new RoutedEventArgs(control is MenuItem ? MenuItem.ClickEvent : Button.ClickEvent));
    }

    private static string DialogText(Window dialog) => string.Join("\n", dialog.GetVisualDescendants().OfType<TextBlock>().Where(text => text.FindAncestorOfType<Button>() == null).Select(text => text.Text));

    // Runs a conversion from the Project tab as a user does: answers the message boxes (No to "Cancel conversion?",
    // OK otherwise), stops at the unresolved references, closes the Free Edition notice, and returns the texts
    // of the dialogs until the last message.
    private static List<string> Convert(Dorbevo.MainWindow window, string source, string target, string lastMessage)
    {
        window.SpecifiedProjectSource = source;
        window.SpecifiedTarget = target;
        Click(window.FindControl<Button>("cmdConvertProject"));
        var messages = new List<string>();
        var until = DateTime.Now.AddSeconds(60);
        while (DateTime.Now < until && !(messages.Any(message => message.StartsWith(lastMessage, StringComparison.Ordinal)) && window.OwnedWindows.Count == 0))
        {
            Dispatcher.UIThread.RunJobs();
            foreach (var dialog in window.OwnedWindows.ToList())
            {
                if (dialog is Dorbevo.winWait)
                    continue;
                var buttons = dialog.GetVisualDescendants().OfType<Button>().ToList();
                if (dialog is not Dorbevo.winFreeEditionNag)
                    messages.Add(DialogText(dialog));
                Click(buttons.FirstOrDefault(button => (button.Content as string) == "No" || (button.Content as string) == "Stop") ?? buttons.FirstOrDefault(button => button.IsDefault) ?? buttons.First());
                Dispatcher.UIThread.RunJobs();
                if (dialog.IsVisible)
                    dialog.Close();
            }
            Thread.Sleep(10);
        }
        return messages;
    }

    private static string[] Lines(string path) => File.ReadAllText(path).Replace("\r\n", "\n").TrimEnd().Split('\n');

    [AvaloniaFact]
    public void ConvertWritesTheVBProjectWithItsConvertedFilesAndTheViewMenuShowsTheConversion()
    {
        string source = NewFolder();
        string target = NewFolder();
        var window = new Dorbevo.MainWindow();
        window.Show();

        var messages = Convert(window, WriteProject(source), target, "The conversion is complete");

        Assert.Collection(messages,
            message => Assert.StartsWith("No assembly was found in the bin folder for the Demo.csproj project", message),
            message => Assert.StartsWith("The conversion is complete: 3 files converted", message));
        Assert.Equal(new[] { "App.config", "Demo.vbproj", "Greeter.vb", "MainWindow.xaml", "MainWindow.xaml.vb", "Startup.vb" }, Directory.GetFiles(target).Select(Path.GetFileName).Order());
        Assert.Contains("<OutputType>WinExe</OutputType>", File.ReadAllText(Path.Combine(target, "Demo.vbproj")));
        Assert.Equal(new[] { "Namespace Demo", "    Public Class Greeter", "        Public Function Greet(ByVal name As String) As String", "            Return \"Hello \" & name", "        End Function", "    End Class", "End Namespace" }, Lines(Path.Combine(target, "Greeter.vb")));
        Assert.Equal(new[] { "Namespace Demo", "    Public Module Startup", "        Public Function Welcome() As String", "            Dim greeter As New Greeter()", "            Return greeter.Greet(\"World\")", "        End Function", "",
            "        Public Function Twice(ByVal value As Integer) As Integer", "' INSTANT VB TODO TASK: There is no equivalent to a 'checked' block in VB:", "            'checked", "                Return value * 2",
            "' INSTANT VB TODO TASK: End of the original C# 'checked' block.", "        End Function", "    End Module", "End Namespace" }, Lines(Path.Combine(target, "Startup.vb")));
        Assert.Equal(new[] { "Imports System.Windows", "", "Namespace Demo", "Partial Friend Class MainWindow", "Inherits Window", "", "Private Sub cmdGreet_Click(ByVal sender As Object, ByVal e As RoutedEventArgs)", "Title = Startup.Welcome()", "End Sub", "End Class", "End Namespace" },
            Lines(Path.Combine(target, "MainWindow.xaml.vb")).Select(line => line.Trim()));
        Assert.Contains("x:ClassModifier=\"Friend\"", File.ReadAllText(Path.Combine(target, "MainWindow.xaml")));
        Assert.Contains("language=\"vb;vbs;visualbasic;vbscript\" extension=\".vb\" type=\"Microsoft.VisualBasic.VBCodeProvider\"", File.ReadAllText(Path.Combine(target, "App.config")));

        Click(window.FindControl<MenuItem>("mnuMessages"));
        var messagesWindow = Assert.IsType<Dorbevo.winMessages>(Assert.Single(window.OwnedWindows));
        var notes = ((AvaloniaMVVM.ViewModels.MessagesViewModel)messagesWindow.DataContext)._messageList;
        Assert.Equal(new[] { "Task: There is no equivalent to a 'checked' block in VB", "Task: End of the original C# 'checked' block." }, notes.Select(note => note._lineText));
        Assert.All(notes, note => Assert.Equal(Path.Combine(target, "Startup.vb"), note._file));
        messagesWindow.Close();

        Click(window.FindControl<MenuItem>("mnuHistory"));
        var historyWindow = Assert.IsType<Dorbevo.winHistory>(Assert.Single(window.OwnedWindows));
        var latest = ((AvaloniaMVVM.ViewModels.MainWindowHistoryViewModel)historyWindow.DataContext)._historyItemList.First();
        Assert.Equal((Path.Combine(source, "Demo.csproj"), target), (latest._sourceLocation, latest._targetLocation));
        historyWindow.Close();
    }

    // A code file outside the project's folder is converted with the others: included by the project with backslashes,
    // as Visual Studio writes them, or through a local targets file that the project imports.
    [AvaloniaTheory]
    [InlineData("  <ItemGroup>\r\n    <Compile Include=\"..\\Common\\Helper.cs\" />\r\n  </ItemGroup>\r\n", null)]
    [InlineData("  <Import Project=\"Shared.targets\" />\r\n", "<Project>\r\n  <ItemGroup>\r\n    <Compile Include=\"../Common/Helper.cs\" />\r\n  </ItemGroup>\r\n</Project>\r\n")]
    public void ACodeFileIncludedFromAnotherFolderIsConverted(string projectItems, string targets)
    {
        string source = NewFolder();
        string target = NewFolder();
        Directory.CreateDirectory(Path.Combine(source, "Demo"));
        string project = WriteProject(Path.Combine(source, "Demo"));
        File.WriteAllText(project, File.ReadAllText(project).Replace("</Project>", projectItems + "</Project>"));
        if (targets != null)
            File.WriteAllText(Path.Combine(source, "Demo", "Shared.targets"), targets);
        Directory.CreateDirectory(Path.Combine(source, "Common"));
        File.WriteAllText(Path.Combine(source, "Common", "Helper.cs"), "namespace Demo\r\n{\r\n    public class Helper\r\n    {\r\n    }\r\n}\r\n");
        var window = new Dorbevo.MainWindow();
        window.Show();

        var messages = Convert(window, project, Path.Combine(target, "Demo"), "The conversion is complete");

        Assert.StartsWith("The conversion is complete: 4 files converted", messages.Last());
        Assert.Equal(new[] { "Namespace Demo", "    Public Class Helper", "    End Class", "End Namespace" }, Lines(Path.Combine(target, "Common", "Helper.vb")));
    }

    [AvaloniaFact]
    public void ConvertOfASolutionWritesTheVBSolutionAndItsProjectsAndItsHistoryRowCountsThem()
    {
        string source = NewFolder();
        string target = NewFolder();
        Directory.CreateDirectory(Path.Combine(source, "Demo"));
        WriteProject(Path.Combine(source, "Demo"));
        Directory.CreateDirectory(Path.Combine(source, "Other"));
        WriteProject(Path.Combine(source, "Other"));
        File.WriteAllText(Path.Combine(source, "Demo.sln"), "Microsoft Visual Studio Solution File, Format Version 12.00\r\n" +
            "Project(\"{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}\") = \"Demo\", \"Demo\\Demo.csproj\", \"{11111111-2222-3333-4444-555555555555}\"\r\nEndProject\r\n" +
            "Project(\"{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}\") = \"Other\", \"Other\\Demo.csproj\", \"{22222222-2222-3333-4444-555555555555}\"\r\nEndProject\r\n");
        var window = new Dorbevo.MainWindow();
        window.Show();

        var messages = Convert(window, Path.Combine(source, "Demo.sln"), target, "The conversion is complete");

        Assert.Contains(messages, message => message.StartsWith("The conversion is complete: 6 files converted", StringComparison.Ordinal));
        Assert.Equal(new[] { "Microsoft Visual Studio Solution File, Format Version 12.00", "Project(\"{F184B08F-C81C-45F6-A57F-5ABD9991F28F}\") = \"Demo\", \"Demo\\Demo.vbproj\", \"{11111111-2222-3333-4444-555555555555}\"", "EndProject",
            "Project(\"{F184B08F-C81C-45F6-A57F-5ABD9991F28F}\") = \"Other\", \"Other\\Demo.vbproj\", \"{22222222-2222-3333-4444-555555555555}\"", "EndProject" }, Lines(Path.Combine(target, "Demo.sln")));
        Assert.True(File.Exists(Path.Combine(target, "Demo", "Greeter.vb")));
        Assert.True(File.Exists(Path.Combine(target, "Other", "Greeter.vb")));

        Click(window.FindControl<MenuItem>("mnuHistory"));
        var historyWindow = Assert.IsType<Dorbevo.winHistory>(Assert.Single(window.OwnedWindows));
        Assert.EndsWith("(2 projects)", ((AvaloniaMVVM.ViewModels.MainWindowHistoryViewModel)historyWindow.DataContext)._historyItemList.First()._originalMessages);
        historyWindow.Close();
    }

    [AvaloniaFact]
    public void AProjectGroupConvertsEachOfItsProjectsIntoItsTargetFolder()
    {
        string source = NewFolder();
        string target = NewFolder();
        Directory.CreateDirectory(Path.Combine(source, "Demo"));
        WriteProject(Path.Combine(source, "Demo"));
        File.WriteAllText(Path.Combine(source, "Group.txt"), "Demo/Demo.csproj\t" + target + "\r\n");
        var window = new Dorbevo.MainWindow();
        window.Show();

        var messages = Convert(window, Path.Combine(source, "Group.txt"), "", "The conversion of the project group");

        Assert.Equal("The conversion of the project group " + Path.Combine(source, "Group.txt") + " is complete.", messages.Last());
        Assert.True(File.Exists(Path.Combine(target, "Demo.vbproj")));
        Assert.True(File.Exists(Path.Combine(target, "Greeter.vb")));
    }

    [AvaloniaFact]
    public void AnUnresolvedPackageReferenceOpensTheResolutionWindowWhoseStopConvertsNoFile()
    {
        string source = NewFolder();
        string target = NewFolder();
        string project = WriteProject(source);
        File.WriteAllText(project, File.ReadAllText(project).Replace("</Project>", "  <ItemGroup>\r\n    <PackageReference Include=\"Unknown.Package\" Version=\"1.0.0\" />\r\n  </ItemGroup>\r\n</Project>"));
        var window = new Dorbevo.MainWindow();
        window.Show();

        var messages = Convert(window, project, target, "The conversion is complete");

        Assert.Contains(messages, message => message.StartsWith("These references of Demo.csproj were not found.", StringComparison.Ordinal) && message.Contains("\nUnknown.Package"));
        Assert.Empty(Directory.GetFiles(target));
    }

    [AvaloniaFact]
    public void ConvertRefusesATargetFolderInsideTheSourceFolder()
    {
        string source = NewFolder();
        string target = Path.Combine(source, "VB");
        var window = new Dorbevo.MainWindow();
        window.Show();

        var messages = Convert(window, WriteProject(source), target, "The target folder");

        Assert.Equal("The target folder cannot be inside the source folder.", Assert.Single(messages));
        Assert.False(Directory.Exists(target));
    }
}
