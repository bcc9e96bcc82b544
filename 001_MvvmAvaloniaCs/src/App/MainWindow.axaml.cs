using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Platform.Storage;
using System.Threading.Tasks;

namespace Dorbevo;

public partial class MainWindow : Window
{
    public static MainWindow Instance { get; private set; }

    public MainWindow()
    {
        InitializeComponent();
        Instance = this;
        foreach (var sample in System.Enum.GetValues<Sample>())
        {
            var item = new MenuItem { Header = Samples.DisplayedName(sample) };
            item.Click += async (_, _) => await fSnippetConversion.ConvertSample(sample);
            mnuSamples.Items.Add(item);
        }
    }

    public string SourceCode
    {
        get => txtSourceCode.Text ?? "";
        set => txtSourceCode.Text = value;
    }

    public string OutputCode
    {
        get => txtOutputCode.Text ?? "";
        set => txtOutputCode.Text = value;
    }

    public string SpecifiedProjectSource
    {
        get => (txtProjectSource.Text ?? "").Trim();
        set => txtProjectSource.Text = value;
    }

    public string SpecifiedTarget
    {
        get => (txtTarget.Text ?? "").Trim();
        set => txtTarget.Text = value;
    }

    public bool SnippetConversionEnabled
    {
        get => cmdConvertSnippet.IsEnabled;
        set => cmdConvertSnippet.IsEnabled = value;
    }

    public bool ProjectConversionEnabled
    {
        get => cmdConvertProject.IsEnabled;
        set => cmdConvertProject.IsEnabled = value;
    }

    public bool SolutionConversionEnabled
    {
        get => cmdConvertProject.IsEnabled;
        set => cmdConvertProject.IsEnabled = value;
    }

    public void SetConvertedCode(string code)
    {
        OutputCode = code;
        txtOutputCode.CaretIndex = 0;
    }

    public void FocusOnSnippetSource()
    {
        tabMain.SelectedItem = tabSnippet;
        txtSourceCode.Focus();
    }

    public void FocusOnProjectSource()
    {
        tabMain.SelectedItem = tabProject;
        txtProjectSource.Focus();
    }

    public void FocusOnTarget()
    {
        tabMain.SelectedItem = tabProject;
        txtTarget.Focus();
    }

    // The program only runs as the Free Edition: the caption says so.
    public void RevertToFreeEdition()
    {
        Title = "Instant VB - Free Edition";
    }

    // Gives the window a moment to show what has just changed before a message box appears.
    public static Task ShortDelay()
    {
        return Task.Delay(250);
    }

    public static Task ShowMessage(string text)
    {
        return MessageBox(text, false);
    }

    // A modal message box over the main window (or another owner); with askYesNo it has Yes/No buttons and returns true for Yes.
    public static async Task<bool> MessageBox(string text, bool askYesNo, Window owner = null)
    {
        var answer = false;
        var dialog = new Window
        {
            Title = "Instant VB",
            SizeToContent = SizeToContent.WidthAndHeight,
            CanResize = false,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            ShowInTaskbar = false
        };
        var buttons = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 6, HorizontalAlignment = HorizontalAlignment.Right };
        var ok = new Button { Content = askYesNo ? "Yes" : "OK", IsDefault = true, Width = 80 };
        ok.Click += (_, _) => { answer = true; dialog.Close(); };
        buttons.Children.Add(ok);
        if (askYesNo)
        {
            var no = new Button { Content = "No", IsCancel = true, Width = 80 };
            no.Click += (_, _) => dialog.Close();
            buttons.Children.Add(no);
        }
        var panel = new StackPanel { Margin = new Avalonia.Thickness(18), Spacing = 12, MaxWidth = 600 };
        panel.Children.Add(new TextBlock { Text = text, TextWrapping = Avalonia.Media.TextWrapping.Wrap });
        panel.Children.Add(buttons);
        dialog.Content = panel;
        await dialog.ShowDialog(owner ?? Instance);
        return answer;
    }

    private async void cmdConvertSnippet_Click(object sender, RoutedEventArgs e)
    {
        await fSnippetConversion.ConvertSnippet(SourceCode, "");
    }

    private async void cmdSaveSnippet_Click(object sender, RoutedEventArgs e)
    {
        var file = await StorageProvider.SaveFilePickerAsync(new FilePickerSaveOptions
        {
            Title = "Save Converted Code",
            SuggestedFileName = "Converted.vb",
            DefaultExtension = "vb",
            SuggestedStartLocation = await StorageProvider.TryGetFolderFromPathAsync(dOpenAndSave.LastDirectory)
        });
        string path = file?.TryGetLocalPath();
        if (path != null)
        {
            fSnippetConversion.SaveConvertedSnippet(path, OutputCode);
        }
    }

    private void mnuExit_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }
}
