/*
 * Scans each given file for comment lines that contain the warning, note or to-do task tag. Each
 * match is listed with its file and 1-based line number. The out parameter tells the caller
 * whether nothing was found.
 */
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
			FileSystemIO.ReadAllText(files[x], out string text);

			List<string> lines = CodeText.SplitLines(text);

			// Collect the Notes, Warnings, and Task messages.
			for (int y = 0; y < lines.Count; y++)
			{
				// The comment token is "#" when the target is Python and the VB comment token
				// otherwise. It is the same for every line.
				string commentChars = InstantVBGlobals.TargetIsPython ? "#" : Comments.VBCommentToken;

				if (CodeText.StartsWithAtIndex(lines[y], 0, commentChars, true, true))
				{
					// A tag anywhere on the comment line makes it qualify. Only a tag right after
					// the comment token is replaced by a label below; otherwise the text is kept
					// unchanged.
					if (StringUtils.IndexOfOrdinal(lines[y], Options.MiscOptions.WarningTag) > -1 || StringUtils.IndexOfOrdinal(lines[y], Options.MiscOptions.NoteTag) > -1 || StringUtils.IndexOfOrdinal(lines[y], Options.MiscOptions.TodoTaskTag) > -1)
					{
						int lineNumber = y + 1;
						// The line is trimmed first so that Substring removes the token even when
						// the line is indented. Trailing colons are also stripped.
						string messageText = lines[y].Trim().Substring(commentChars.Length).TrimStart().TrimEnd(':');

						if (StringUtils.StartsWithOrdinal(messageText, Options.MiscOptions.NoteTag))
							messageText = "Note: " + messageText.Substring(Options.MiscOptions.NoteTag.Length);
						else if (StringUtils.StartsWithOrdinal(messageText, Options.MiscOptions.WarningTag))
							messageText = "Warning: " + messageText.Substring(Options.MiscOptions.WarningTag.Length);
						else if (StringUtils.StartsWithOrdinal(messageText, Options.MiscOptions.TodoTaskTag))
							messageText = "Task: " + messageText.Substring(Options.MiscOptions.TodoTaskTag.Length);

						_messageList.Add(new Message(files[x], lineNumber, messageText));
					}
				}
			}
		}

		// This is true when no file produced any matching line, including when files is empty.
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
