using System.Collections.ObjectModel;

namespace AvaloniaMVVM.ViewModels;

public class CustomStringReplacementsViewModel : ViewModelBase
{
	public ObservableCollection<_g482> _stringReplacementList { get; }

	public CustomStringReplacementsViewModel()
	{
		_stringReplacementList = new ObservableCollection<_g482>(_g1632.Copyright_LorriVik_g1451);
	}

} // class CustomStringReplacementsViewModel
