using Avalonia.Controls;
using Avalonia.Interactivity;
using System;
using System.Threading.Tasks;

namespace Dorbevo
{
    // A modal "please wait" window: runs the work when it opens and closes when the work is done.
    // Cancel sets the converter's cancel flag, which the conversion checks as it goes.
    internal partial class winWait : Window
    {
        private readonly Func<Task> work;

        public winWait()
        {
            InitializeComponent();
        }

        public winWait(string caption, string detail, bool allowCancel, Func<Task> work) : this()
        {
            this.work = work;
            Title = caption;
            lblCaption.Text = caption;
            lblDetail.Text = detail;
            lblDetail.IsVisible = detail.Length > 0;
            cmdCancel.IsVisible = allowCancel;
            AppCore.CancelRequested = false;
            Opened += async (_, _) =>
            {
                try
                {
                    await this.work();
                }
                finally
                {
                    Close();
                }
            };
        }

        private void cmdCancel_Click(object sender, RoutedEventArgs e)
        {
            AppCore.CancelRequested = true;
            cmdCancel.IsEnabled = false;
            lblDetail.Text = "Cancelling...";
            lblDetail.IsVisible = true;
        }
    }
}
