using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace AvaloniaMVVM.ViewModels;

public class MessagesViewModel : ViewModelBase
{
	public ObservableCollection<Message> _messageList { get; }

	[DynamicDependency(DynamicallyAccessedMemberTypes.All, typeof(Message))] // So XAML binding sees all properties and fields.
	public MessagesViewModel(List<string> files, out bool noMessages)
	{
		_messageList = new ObservableCollection<Message>();

		for (int x = 0; x < files.Count; x++)
		{
			_g2880._g2889(files[x], out string text);

			List<string> lines = CodeText.SplitLines(text);

			// Collect the Notes, Warnings, and Task messages.
			for (int y = 0; y < lines.Count; y++)
			{
				string commentChars = _g65._g85 ? "#" : Comments.VBCommentToken;

				if (CodeText.StartsWithAtIndex(lines[y], 0, commentChars, true, true))
				{
					if (StringUtils.IndexOfOrdinal(lines[y], Options._g380._g399) > -1 || StringUtils.IndexOfOrdinal(lines[y], Options._g380._g397) > -1 || StringUtils.IndexOfOrdinal(lines[y], Options._g380.Copyright_LorriVik_g401) > -1)
					{
						int lineNumber = y + 1;
						string messageText = lines[y].Trim().Substring(commentChars.Length).TrimStart().TrimEnd(':');

						if (StringUtils.StartsWithOrdinal(messageText, Options._g380._g397))
							messageText = "Note: " + messageText.Substring(Options._g380._g397.Length);
						else if (StringUtils.StartsWithOrdinal(messageText, Options._g380._g399))
							messageText = "Warning: " + messageText.Substring(Options._g380._g399.Length);
						else if (StringUtils.StartsWithOrdinal(messageText, Options._g380.Copyright_LorriVik_g401))
							messageText = "Task: " + messageText.Substring(Options._g380.Copyright_LorriVik_g401.Length);

						_messageList.Add(new Message(files[x], lineNumber, messageText));
					}
				}
			}
		}

		noMessages = _messageList.Count == 0;
	}

} // class MessagesViewModel

public class Message
{
	public string _file { get; }
	public int _lineNumber { get; }
	public string _lineText { get; }

	public Message(string file, int lineNumber, string lineText)
	{
		_file = file;
		_lineNumber = lineNumber;
		_lineText = lineText;
	}

} // class Message
