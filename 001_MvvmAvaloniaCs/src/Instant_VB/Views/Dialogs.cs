using Avalonia.Controls;
using System.Threading.Tasks;

namespace Dorbevo
{
    public enum WinOutcome
    {
        OK,
        Cancel
    }

    public enum MessageButtons
    {
        OK,
        Cancel
    }

    internal static class MyMethods
    {
        public static Task ShowErrorMessageBox(Window owner, string text)
        {
            return MainWindow.MessageBox(text, false, owner);
        }
    }
}
