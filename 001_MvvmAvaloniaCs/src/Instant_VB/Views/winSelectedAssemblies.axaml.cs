using Avalonia.Controls;
using Avalonia.Interactivity;
using AvaloniaMVVM.ViewModels;

namespace Dorbevo
{
    // The assemblies of the .NET version of snippet and folder conversions, checked if the converter reads their types; OK saves the checked ones.
    internal partial class winSelectedAssemblies : Window
    {
        private readonly SnippetAndFolderDotNetOptions _options = SnippetAndFolderDotNetOptions.Saved;
        private readonly SnippetAndFolderDotNetCoreSelectedAssembliesViewModel _viewModel;

        public winSelectedAssemblies()
        {
            InitializeComponent();
            // without a saved selection every assembly is read
            if (_options.SelectedAssemblies.Count == 0)
                _options.SelectedAssemblies.AddRange(AssemblyResolution.GetAssembliesOfVersion(_options.DotNetVersion) ?? []);
            _viewModel = new SnippetAndFolderDotNetCoreSelectedAssembliesViewModel(_options);
            DataContext = _viewModel;
        }

        private void cmdOK_Click(object sender, RoutedEventArgs e)
        {
            _options.SelectedAssemblies.Clear();
            foreach (NETAssembly assembly in _viewModel._assemblies)
            {
                if (assembly._selected)
                    _options.SelectedAssemblies.Add(assembly._name);
            }
            _options.Save();
            Close();
        }

        private void cmdCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
