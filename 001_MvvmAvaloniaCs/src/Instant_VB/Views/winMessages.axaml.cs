using Avalonia.Controls;
using Avalonia.Interactivity;
using AvaloniaMVVM.ViewModels;

namespace Dorbevo
{
    // The notes, warnings and tasks the conversion wrote into the converted files: file, line and text.
    internal partial class winMessages : Window
    {
        public winMessages()
        {
            InitializeComponent();
        }

        public winMessages(MessagesViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }

        private void cmdOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
