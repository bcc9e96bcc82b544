using Avalonia.Controls;
using Avalonia.Interactivity;

namespace Dorbevo
{
    // Shows a help text (paragraphs separated by blank lines) under the given title.
    internal partial class winHelp : Window
    {
        public winHelp()
        {
            InitializeComponent();
        }

        public winHelp(string title, string text) : this()
        {
            Title = title;
            lblText.Text = text;
        }

        private void cmdOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
