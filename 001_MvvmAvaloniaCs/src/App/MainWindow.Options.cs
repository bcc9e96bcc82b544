using Avalonia.Interactivity;

namespace Dorbevo;

// The Options and Help menus.
public partial class MainWindow
{
    private async void mnuMiscOptions_Click(object sender, RoutedEventArgs e)
    {
        await new winMiscOptions().ShowDialog(this);
    }

    private async void mnuAdditionsAndOmissions_Click(object sender, RoutedEventArgs e)
    {
        await new winAdditionsAndOmissions().ShowDialog(this);
    }

    private async void mnuMessageActivation_Click(object sender, RoutedEventArgs e)
    {
        await new winMessageActivation().ShowDialog(this);
    }

    private async void mnuCustomStringReplacements_Click(object sender, RoutedEventArgs e)
    {
        await new winCustomStringReplacements().ShowDialog(this);
    }

    private async void mnuSelectedAssemblies_Click(object sender, RoutedEventArgs e)
    {
        await new winSelectedAssemblies().ShowDialog(this);
    }

    private async void mnuHelpText_Click(object sender, RoutedEventArgs e)
    {
        await new winHelp(AppCore.CurrentProductName + " Help", fSnippetConversion.HelpText).ShowDialog(this);
    }

    private async void mnuLicenseAgreement_Click(object sender, RoutedEventArgs e)
    {
        await new winHelp(EUAText.SectionTitles[0], EUAText.LicenseText(InstantVBGlobals.SourceLanguage, InstantVBGlobals.TargetLanguage)).ShowDialog(this);
    }

    private async void mnuHomePage_Click(object sender, RoutedEventArgs e)
    {
        await fLaunch.OpenUrl(Sites.HomePageUrl);
    }
}
