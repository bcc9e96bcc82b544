/*
 * Lists every assembly path reported for the chosen .NET version. Each NETAssembly is marked
 * selected when options.SelectedAssemblies already contains that path.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace AvaloniaMVVM.ViewModels;

public class SnippetAndFolderDotNetCoreSelectedAssembliesViewModel : ViewModelBase
{
	public ObservableCollection<NETAssembly> _assemblies { get; }

	[DynamicDependency(DynamicallyAccessedMemberTypes.All, typeof(NETAssembly))] // So XAML binding sees all properties and fields.
	public SnippetAndFolderDotNetCoreSelectedAssembliesViewModel(SnippetAndFolderDotNetOptions options)
	{
		_assemblies = new ObservableCollection<NETAssembly>();

		IReadOnlyList<string> assemblyLocations = AssemblyResolution.GetAssembliesOfVersion(options.DotNetVersion);
		// A null result leaves the collection empty instead of throwing.
		if (assemblyLocations == null)
			return;

		foreach (string path in assemblyLocations)
			_assemblies.Add(new NETAssembly(path, options.SelectedAssemblies.Contains(path)));
	}

} // class SnippetAndFolderDotNetCoreSelectedAssembliesViewModel

public class NETAssembly
{
	public string _name { get; }
	/// <summary>
	/// This property is settable so a bound checkbox can change the selection. Nothing here writes
	/// it back to the options.
	/// </summary>
	public bool _selected { get; set; }

	public NETAssembly(string name, bool selected)
	{
		_name = name;
		_selected = selected;
	}
} // class NETAssembly
