using Avalonia.Interactivity;
using AvaloniaMVVM.ViewModels;
using System;

namespace Dorbevo;

// The Project tab (a project, a solution or a project group to convert, and the target folder) and the View menu's
// conversion messages and history.
public partial class MainWindow
{
    private async void cmdConvertProject_Click(object sender, RoutedEventArgs e)
    {
        InstantVBOper.ResetMappingFile();
        if (SpecifiedProjectSource.EndsWith(".sln", StringComparison.OrdinalIgnoreCase))
            await InstantVBConvertProject.ConvertSolution(SpecifiedProjectSource, SpecifiedTarget, false);
        else if (SpecifiedProjectSource.EndsWith(".txt", StringComparison.OrdinalIgnoreCase))
            await ProjectConversion.ConvertProjectGroupAsync(SpecifiedProjectSource);
        else
            await ProjectConversion.ConvertProjectAsync(SpecifiedProjectSource, SpecifiedTarget, false);
    }

    private async void mnuMessages_Click(object sender, RoutedEventArgs e)
    {
        var viewModel = new MessagesViewModel(InstantVBOper.ConvertedFiles(), out bool noMessages);
        if (noMessages)
            await ShowMessage("The converted files of the last conversion have no notes, warnings or tasks.");
        else
            await new winMessages(viewModel).ShowDialog(this);
    }

    private async void mnuHistory_Click(object sender, RoutedEventArgs e)
    {
        await new winHistory().ShowDialog(this);
    }
}
