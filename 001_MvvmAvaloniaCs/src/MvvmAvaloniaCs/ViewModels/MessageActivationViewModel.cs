/*
 * Builds one SingleMessage per warning kind in ConversionNotes.Messages, holding its display text
 * and whether it is currently enabled. The list is sorted by text and exposed for binding. The
 * enabled state is read once, when the view model is built.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace AvaloniaMVVM.ViewModels;

public class MessageActivationViewModel : ViewModelBase
{
	public ObservableCollection<SingleMessage> _messages { get; }

	[DynamicDependency(DynamicallyAccessedMemberTypes.All, typeof(SingleMessage))] // So XAML binding sees all properties and fields.
	public MessageActivationViewModel()
	{
		List<SingleMessage> collection = new List<SingleMessage>();

		foreach (KeyValuePair<WarningKind, WarningMessage> pair in ConversionNotes.Messages)
			collection.Add(new SingleMessage(pair.Key, pair.Value.ToString(), ConversionNotes.IsEnabled(pair.Key)));

		// The sort uses culture-sensitive string.CompareTo on the displayed text, so the order
		// does not depend on enum values or on dictionary order.
		collection.Sort((x, y) => x._text.CompareTo(y._text));

		_messages = new ObservableCollection<SingleMessage>(collection);
	}

} // class MessageActivationViewModel

public class SingleMessage
{
	public WarningKind _messageEnum { get; }
	public string _text { get; }
	/// <summary>
	/// This property is settable so a bound control can toggle it. Its starting value comes from
	/// ConversionNotes.IsEnabled.
	/// </summary>
	public bool _selected { get; set; }

	public SingleMessage(WarningKind messageEnum, string text, bool selected)
	{
		_messageEnum = messageEnum;
		_text = text;
		_selected = selected;
	}

} // class SingleMessage
