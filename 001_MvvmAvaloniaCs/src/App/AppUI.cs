using System.Threading.Tasks;

// The project conversion flow's view of the main window (_g3170.cs calls it _g2812).
internal static class AppUI
{
    public static Dorbevo.MainWindow MainWindow => Dorbevo.MainWindow.Instance;

    public static Task ShowMessage(string text)
    {
        return Dorbevo.MainWindow.ShowMessage(text);
    }

    public static Task<bool> Confirm(string question)
    {
        return Dorbevo.MainWindow.MessageBox(question, true);
    }
}
