using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Platform.Storage;
using System.Collections.Generic;
using System.IO;

namespace Dorbevo
{
    // The references of a project that were not found: the user may locate each one's assembly (remembered for
    // the project's later conversions), then continue the conversion or stop it.
    internal partial class winAssemblyResolution : Window
    {
        private readonly string _projectFolder;
        private readonly List<UnresolvedReference> _references;
        private readonly List<TextBox> _paths = [];

        public winAssemblyResolution()
        {
            InitializeComponent();
        }

        // cancel: there is nothing to locate, so the window need not open
        public winAssemblyResolution(string projectFolder, string projectFileName, List<UnresolvedReference> references, out bool cancel) : this()
        {
            _projectFolder = projectFolder;
            _references = references;
            cancel = references.Count == 0;
            lblIntro.Text = "These references of " + projectFileName + " were not found. Locate their assemblies so that the conversion knows their types, or continue without them.";
            foreach (UnresolvedReference reference in references)
            {
                var path = new TextBox { Width = 440 };
                var browse = new Button { Content = "Browse..." };
                browse.Click += async (_, _) => await Browse(reference, path);
                var row = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 6 };
                row.Children.Add(new TextBlock { Text = reference.Name + (reference.IsComReference ? " (COM)" : ""), Width = 160, VerticalAlignment = VerticalAlignment.Center });
                row.Children.Add(path);
                row.Children.Add(browse);
                pnlReferences.Children.Add(row);
                _paths.Add(path);
            }
        }

        public bool ContinueWithConversion { get; private set; }

        private async System.Threading.Tasks.Task Browse(UnresolvedReference reference, TextBox path)
        {
            var files = await StorageProvider.OpenFilePickerAsync(new FilePickerOpenOptions
            {
                Title = "Locate " + reference.Name,
                FileTypeFilter = [new FilePickerFileType("Assemblies") { Patterns = ["*.dll", "*.exe"] }],
                SuggestedStartLocation = await StorageProvider.TryGetFolderFromPathAsync(ProjectConversion.LastAssemblyResolutionFolder)
            });
            if (files.Count > 0)
                path.Text = files[0].TryGetLocalPath();
        }

        // The located assemblies are remembered and read for this conversion.
        private void cmdContinue_Click(object sender, RoutedEventArgs e)
        {
            var located = new List<ReferencedAssembly>();
            for (int i = 0; i < _references.Count; i++)
            {
                string path = (_paths[i].Text ?? "").Trim();
                if (File.Exists(path))
                {
                    ConversionHistory.SetResolvedAssembly(_projectFolder, _references[i].Name, path);
                    ProjectConversion.LastAssemblyResolutionFolder = Path.GetDirectoryName(path);
                    located.Add(new ReferencedAssembly(path, _references[i].IsComReference));
                }
            }
            if (located.Count > 0)
                ProjectConversion.LoadPackageAssemblies(located, null);
            ContinueWithConversion = true;
            Close();
        }

        private void cmdStop_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
