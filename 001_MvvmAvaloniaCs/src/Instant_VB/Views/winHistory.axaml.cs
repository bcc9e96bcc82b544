using Avalonia.Controls;
using Avalonia.Interactivity;
using AvaloniaMVVM.ViewModels;

namespace Dorbevo
{
    // The projects and solutions converted so far, latest first: source, target, date and outcome.
    internal partial class winHistory : Window
    {
        public winHistory()
        {
            InitializeComponent();
            DataContext = new MainWindowHistoryViewModel();
        }

        private void cmdOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
