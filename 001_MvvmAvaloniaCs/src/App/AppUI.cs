using System.Threading.Tasks;

// The main window's question and messages of the project conversion flow.
internal static class AppUI
{
    public static Task<bool> Confirm(string question)
    {
        return Dorbevo.MainWindow.MessageBox(question, true);
    }

    // the .NET system assemblies could not all be read
    public static Task ShowSystemAssembliesNotReadMessage() => MainWindow.ShowMessage("Some of the .NET system assemblies could not be read, so the conversion does not know their types.");

    // the assemblies of the project's references could not all be read
    public static Task ShowReferencedAssembliesNotReadMessage() => MainWindow.ShowMessage("Some of the assemblies referenced by the project could not be read, so the conversion does not know their types.");
}
