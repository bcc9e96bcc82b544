using Avalonia.Controls;
using Avalonia.Interactivity;

namespace Dorbevo
{
    // Shown after a conversion in the Free Edition: tells the user what the Free Edition is.
    internal partial class winFreeEditionNag : Window
    {
        public winFreeEditionNag()
        {
            InitializeComponent();
            lblMessage.Text = Licensing.FreeEditionNagText;
        }

        private void cmdOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
