using Avalonia.Controls;
using Avalonia.Interactivity;
using AvaloniaMVVM.ViewModels;

namespace Dorbevo
{
    // Each kind of note the converter writes into converted code, checked if it is written; OK switches off the unchecked kinds.
    internal partial class winMessageActivation : Window
    {
        private readonly MessageActivationViewModel _viewModel = new MessageActivationViewModel();

        public winMessageActivation()
        {
            InitializeComponent();
            DataContext = _viewModel;
        }

        private void cmdOK_Click(object sender, RoutedEventArgs e)
        {
            foreach (SingleMessage message in _viewModel._messages)
            {
                if (message._selected != ConversionNotes.IsEnabled(message._messageEnum))
                    ConversionNotes.SetEnabled(message._messageEnum, message._selected);
            }
            Close();
        }

        private void cmdCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
