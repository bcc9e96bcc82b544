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

    // the .NET system assemblies could not all be read
    public static Task _g2813() => ShowMessage("Some of the .NET system assemblies could not be read, so the conversion does not know their types.");

    // the assemblies of the project's references could not all be read
    public static Task _g2814() => ShowMessage("Some of the assemblies referenced by the project could not be read, so the conversion does not know their types.");

    public static Dorbevo.MainWindow Copyright_LorriVik_g2816 => MainWindow;

    public static Task _g2818(string text) => ShowMessage(text);

    public static Task<bool> Copyright_LorriVik_g2821(string question) => Confirm(question);
}
