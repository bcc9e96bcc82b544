/*
 * Turns each row of ConversionHistory.HistoryRows into a read-only HistoryItem and keeps them in
 * an observable collection for display. Rows are string arrays read by position, and HistoryItem
 * only stores the four values it is given.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace AvaloniaMVVM.ViewModels;

public class MainWindowHistoryViewModel : ViewModelBase
{
	public ObservableCollection<HistoryItem> _historyItemList { get; }

	[DynamicDependency(DynamicallyAccessedMemberTypes.All, typeof(HistoryItem))] // So XAML binding sees all properties and fields.
	public MainWindowHistoryViewModel()
	{
		_historyItemList = new ObservableCollection<HistoryItem>();

		foreach (string[] item in ConversionHistory.HistoryRows)
		{
			// The columns are read by position as source, target, date and original messages. A
			// row with fewer than four entries throws IndexOutOfRangeException, and any extra
			// entries are ignored.
			var historyItem = new HistoryItem(item[0], item[1], item[2], item[3]);
			_historyItemList.Add(historyItem);
		}
	}

} // class MainWindowHistoryViewModel

public class HistoryItem
{
	public string _sourceLocation { get; }
	public string _targetLocation { get; }
	public string _dateConverted { get; }
	public string _originalMessages { get; }

	public HistoryItem(string sourceLocation, string targetLocation, string dateConverted, string originalMessages)
	{
		_sourceLocation = sourceLocation;
		_targetLocation = targetLocation;
		_dateConverted = dateConverted;
		_originalMessages = originalMessages;
	}

} // class HistoryItem
