using Avalonia.Controls;
using Avalonia.Interactivity;
using AvaloniaMVVM.ViewModels;

namespace Dorbevo
{
    // The user's custom string replacements (text to find in the converted code, its replacement); OK saves the list.
    internal partial class winCustomStringReplacements : Window
    {
        private readonly CustomStringReplacementsViewModel _viewModel = new CustomStringReplacementsViewModel();

        public winCustomStringReplacements()
        {
            InitializeComponent();
            DataContext = _viewModel;
        }

        private void cmdAdd_Click(object sender, RoutedEventArgs e)
        {
            _viewModel._stringReplacementList.Add(new StringReplacement());
        }

        private void cmdRemove_Click(object sender, RoutedEventArgs e)
        {
            _viewModel._stringReplacementList.Remove((StringReplacement)((Control)sender).DataContext);
        }

        private void cmdOK_Click(object sender, RoutedEventArgs e)
        {
            UserFiles.SaveReplacements(_viewModel._stringReplacementList);
            Close();
        }

        private void cmdCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
