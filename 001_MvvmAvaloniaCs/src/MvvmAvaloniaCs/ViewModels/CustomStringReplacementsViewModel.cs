/*
 * Exposes the user's custom string replacements as an observable collection that a view can bind
 * to.
 */
using System.Collections.ObjectModel;

namespace AvaloniaMVVM.ViewModels;

public class CustomStringReplacementsViewModel : ViewModelBase
{
	public ObservableCollection<StringReplacement> _stringReplacementList { get; }

	public CustomStringReplacementsViewModel()
	{
		// The constructor copies the current entries once, so later changes to
		// UserFiles.CustomStringReplacements do not show up here.
		_stringReplacementList = new ObservableCollection<StringReplacement>(UserFiles.CustomStringReplacements);
	}

} // class CustomStringReplacementsViewModel
