using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// <see cref="ShellStyleTextBox"/> conforms to the conventions of a shell-style terminal interface.
	/// </summary>
	public class ShellStyleTextBox : RichTextBox
	{

		/// <summary>
		/// Most recent command first. _index points at the entry last recalled; Up moves toward
		/// older entries and Down toward newer ones.
		/// </summary>
		private class CommandHistory
		{
			public void Add(string command)
			{

				if (String.IsNullOrEmpty(command)) return;

				// Multi-line input is stored one line at a time. An existing command is not moved;
				// the index is set just before it, so the next Up recalls it.
				foreach (string currentCommand in _newlinePattern.Split(command))
				{
					if (currentCommand == String.Empty) continue;

					_index = _history.IndexOf(currentCommand);
					if (_index == -1)
					{
						_history.Insert(0, currentCommand);
					}
					else
					{
						_index--;
					}
				}
			}

			public string GetNext()
			{
				// GetNext returns the same entry at index 0 rather than stepping past the newest
				// command.
				if (_history.Count == 0 || _index == -1) return null;

				if (_index > 0)
					_index--;
				return _history[_index];
			}

			public string GetPrevious()
			{
				if (_history.Count == 0) return null;

				if (_index < _history.Count - 1)
					_index++;
				return _history[_index];
			}

			private List<string> _history = new List<string>();
			private int _index;
			private static Regex _newlinePattern = new Regex("\r?\n", RegexOptions.Compiled);
		}

		/// <summary>
		/// Everything before this offset is prompt or output that the user must not edit; it is
		/// reset to the end whenever Text or AppendText runs.
		/// </summary>
		private int _inputStartPos;
		private CommandHistory _commandHistory = new CommandHistory();
		private Font _font;

		/// <summary>
		/// Instantiates a new <see cref="ShellStyleTextBox"/> object with initial settings.
		/// </summary>
		public ShellStyleTextBox()
		{
			Font = _font = new Font("Courier New", 11);

			AllowDrop = false;
		}


		/// <summary>
		/// Gets or sets the contents including prompt and output text.
		/// </summary>
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
				MarkShellInputStartPos();
				EnforceShellInputArea();
			}
		}

		/// <summary>
		/// Gets the text the user inputted following the prompt.
		/// </summary>
		public string ShellInput
		{
			get
			{
				try
				{
					// Substring throws when the text was shortened below the mark by other means,
					// and that case returns null.
					return Text.Substring(_inputStartPos);
				}
				catch (ArgumentOutOfRangeException)
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Appends text at end of the contents, at the point before any user input has been provided.
		/// </summary>
		/// <param name="text">Text to append.</param>
		public override void AppendText(string text)
		{
			base.AppendText(text);

			MarkShellInputStartPos();
			EnforceShellInputArea();

			SelectionStart = TextLength;
		}

		/// <summary>
		/// Sets existing shell input area contents to specified inputText.
		/// </summary>
		/// <param name="inputText">Text to replace user input area contents.</param>
		public void SetInputText(string inputText)
		{
			// Text is set first so the mark lands at the prompt end; base.AppendText then adds the
			// input without moving the mark.
			Text = Text.Substring(0, _inputStartPos);
			base.AppendText(inputText);
			SelectionStart = TextLength;
		}

		/// <summary>
		/// Disposes of this <see cref="ShellStyleTextBox"/> object.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			// The font is disposed after base.Dispose so the control never holds a disposed font
			// while alive.
			_font.Dispose();
		}

		/// <summary>
		/// Called when the Enter key is pressed.
		/// </summary>
		/// <param name="args">EventArgs parameter.</param>		
		protected override void OnEnterKeyPressed(EventArgs args)
		{
			// History is recorded before the base handler, which may change the text.
			_commandHistory.Add(ShellInput);
			base.OnEnterKeyPressed(args);
		}

		/// <summary>
		/// Invoked when the user depresses a key while focused on this <see cref="ShellStyleTextBox"/> object.
		/// </summary>
		/// <param name="e">Specifies parameters relevant to the key event.</param>		
		protected override void OnKeyDown(KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Up:
				case Keys.PageUp:
					string prevCommand = _commandHistory.GetPrevious();
					if (prevCommand != null) SetInputText(prevCommand);
					e.SuppressKeyPress = true;
					break;
				case Keys.Down:
				case Keys.PageDown:
					string nextCommand = _commandHistory.GetNext();
					if (nextCommand != null) SetInputText(nextCommand);
					e.SuppressKeyPress = true;
					break;
				case Keys.Left:
					EnforceShellInputArea();

					// Left moves only while the caret is past the prompt; at the prompt boundary
					// the key is swallowed.
					if (SelectionStart > _inputStartPos)
					{
						break;
					}
					e.SuppressKeyPress = true;
					break;
				case Keys.Home:
					SelectionStart = _inputStartPos;
					e.SuppressKeyPress = true;
					break;
				case Keys.End:
					SelectionStart = TextLength;
					e.SuppressKeyPress = true;
					break;
				case Keys.Back:
					EnforceShellInputArea();

					if (SelectionStart > _inputStartPos)
					{
						break;
					}
					e.SuppressKeyPress = true;

					break;
				case Keys.Enter:
					SelectionStart = TextLength;
					break;
				case Keys.ShiftKey:
				case Keys.ControlKey:
				case Keys.Menu:
				case Keys.LWin:
				case Keys.Apps:
				case Keys.Alt:
					break;
				default:
					// Copy with Ctrl+C or Ctrl+Insert is allowed anywhere. Other keys first move
					// the caret into the input area, and pasting empty clipboard text is
					// suppressed.
					if (e.Modifiers != Keys.Control || (e.KeyCode != Keys.C && e.KeyCode != Keys.Insert))
					{
						if (e.Modifiers == Keys.Control && (e.KeyCode == Keys.V || e.KeyCode == Keys.Insert))
						{
							if (Clipboard.GetDataObject().GetText().Length == 0)
							{
								e.SuppressKeyPress = true;
							}
						}
						EnforceShellInputArea();
					}

					break;
			}
			base.OnKeyDown(e);
		}

		/// <summary>
		/// Ensures the "typed" cursor is placed before any response text communication and set within the visible text area (not scrolling off left)
		/// </summary>
		private void EnforceShellInputArea()
		{
			if (SelectionStart < _inputStartPos)
			{
				// Protect text before the input point
				SelectionStart = TextLength;
			}
		}

		/// <summary>
		/// Stores the position at the "end" of the shell text.
		/// </summary>
		private void MarkShellInputStartPos()
		{
			_inputStartPos = TextLength;

		}

	}
}
