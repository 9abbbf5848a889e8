/*
 * Builds and shows a modal dialog with one checkbox per archive option known to ArchiveSettings,
 * plus Archive and Cancel buttons. The constructor lays out a nested table: a margin column, a
 * description row, one row per labelled option, a spacer row and a button row. It sizes the window
 * from the longest option label, measured with the label font. Each checkbox writes its state
 * straight back to ArchiveSettings.Instance when toggled. The buttons and the Escape key only set
 * DialogResult.
 */
using System;
using System.Collections.Generic;
using Melmedex.Core.Locale;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;
using EventArgs = Melmedex.UI.Toolkit.EventArgs;

namespace Melmedex.UI.Dialogs
{
	/// <summary>
	/// A dialog in which the user can select archive options
	/// </summary>
	public class ArchiveDialog : Dialog
	{
		private GuiOperationContext _context;

		private Button _buttonArchive;
		private Label _label;
		/// <summary>
		/// Longest option label, compared by character count, and that count; the constructor
		/// measures this string to size the row height and the window width.
		/// </summary>
		private string _longItem;
		private long _length;

		/// <summary>
		/// Starts at 280 and only grows, when two buttons need more room.
		/// </summary>
		private int _minWidth; 
		private const int _minHeight = 180;
		private const int _minButtonHeight = 36;
		private const int _minButtonWidth = 80;
		private const int _leftMargin = 8;
		private const int _topMargin = 8;

		/// <summary>
		/// Constructor
		/// </summary>
		public ArchiveDialog(GuiOperationContext context, string heading, string description, string button) : this(context)
		{
			// These run after the default constructor has already sized the window, so the size
			// comes from the default description and the option labels, not from these strings.
			Text = heading;
			_label.Text = description;
			_buttonArchive.Text = button;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public ArchiveDialog(GuiOperationContext context)
		{
			this._minWidth = 280;
			this._context = context;
			_longItem = String.Empty;
			_length = 0;
			Text = Message.Format("Archive Options");
			MinimizeBox = false;
			MaximizeBox = false;
			Margins = new Padding(_leftMargin, _topMargin - 2, 6, 6);
			int width = 0;
			int height = 0;
			TableLayoutPanelObsolete panel = new TableLayoutPanelObsolete();
			panel.Margins = new Padding(_leftMargin, _topMargin - 2, 6, 6);
			panel.AddColumn(SizeType.AutoSize, _leftMargin);
			width += _leftMargin;
			panel.AddColumn(SizeType.Percent, 100);	//Content
			SetControl(panel);

			//Calculate width of the content.
			List<string> options = new List<string>(ArchiveSettings.Instance.ArchiveOptions.Keys);
			// Each option row gets an equal share, and the description row gets what is left. With
			// 3 options, percent = 100/4 = 25 and the description row gets 100 - 75 = 25. With 6
			// options, percent = 14 and it gets 100 - 84 = 16.
			int percent = 100 / (options.Count + 1);	//Spacer + items
			panel.AddRow(SizeType.AutoSize, _topMargin);
			height += _topMargin;
			panel.AddRow(SizeType.Percent, 100 - (percent * options.Count));

			_label = new Label(Message.Format("Select optional items to be archived:"));
			panel.SetCell(_label, panel.RowCount - 1, 1);

			foreach (string item in options)
			{
				// InsertCheckBox returns an empty string for an option without a label, so that
				// option adds no row and can never become the longest item.
				string label = InsertCheckBox(panel, item, percent);
				int length = label.Length;
				if (length > _length)
				{
					//Find the longest item.
					_length = length;
					_longItem = label;
				}
			}
			int buttonHeight = _minButtonHeight;
			// Newlines become spaces so the label is measured as a single line. If no option had a
			// label, the empty string is measured.
			SizeF size = Toolkit.Drawing.Graphics.MeasureStringWithNonspecificGraphics(_longItem.Replace('\n', ' '), _label.Font);

			// Twice the text height, but never below 36. A text height of 15 gives 30, which is
			// raised to 36.
			buttonHeight = (int)(2*size.Height);
			buttonHeight = buttonHeight > _minButtonHeight ? buttonHeight : _minButtonHeight;

			//Calculate the height of the content.
			height += (int)(1.75 * size.Height * (2 + options.Count));
			// Example: a longest label 200 wide adds 250 to the 8-pixel margin, so width = 258.
			// That is below 280, so the window ends up 280 wide.
			width += (int)(size.Width * 1.25);	//Length of longest string plus some space.

			panel.AddRow(SizeType.AutoSize, _topMargin);
			height += _topMargin;
			panel.SetCell(new Label(), panel.RowCount - 1, 1);

			panel.AddRow(SizeType.AutoSize, buttonHeight);
			height += buttonHeight;
			int buttonWidth = 0;
			size = Toolkit.Drawing.Graphics.MeasureStringWithNonspecificGraphics("Archive", _label.Font);
			// One and a half times the measured text width, at least 80. A width of 48 gives 72,
			// which is raised to 80; the window minimum then needs 160, which is below 280.
			buttonWidth = (int)(1.5 * size.Width);
			buttonWidth = buttonWidth > _minButtonWidth ? buttonWidth : _minButtonWidth;
			if (2 * buttonWidth > _minWidth)
			{
				_minWidth = 2 * buttonWidth;
			}

			TableLayoutPanelObsolete panelButton = new TableLayoutPanelObsolete();
			panel.SetCell(panelButton, panel.RowCount - 1, 1);

			//Space Archive Cancel
			panelButton.AddRow(SizeType.Percent, 100);

			// The percent column takes the spare width, so the two fixed-width buttons sit at the
			// right edge.
			panelButton.AddColumn(SizeType.Percent, 100);
			panelButton.AddColumn(SizeType.AutoSize, buttonWidth);
			panelButton.AddColumn(SizeType.AutoSize, buttonWidth);

			_buttonArchive = new Button(Message.Format("&Archive"));
			_buttonArchive.Click += ArchiveDelegate;
			_buttonArchive.KeyDown += KeyDownDelegate;
			panelButton.SetCell(_buttonArchive, 0, 1);

			Button buttonCancel = new Button(Message.Format("&Cancel"));
			buttonCancel.Click += CancelDelegate;
			buttonCancel.KeyDown += KeyDownDelegate;
			panelButton.SetCell(buttonCancel, 0, 2);

			// Clamp both dimensions to their minimums; the computed values are only estimates from
			// string measurements.
			Width = width > _minWidth ? width : _minWidth;
			Height = height > _minHeight ? height : _minHeight;
		}

		/// <summary>
		/// Shows the dialog modally
		/// </summary>
		public new DialogResult ShowDialog()
		{
			// Parent the dialog to the main window when the UI manager and its window exist;
			// otherwise show it without an owner.
			if(UIManager.Instance != null && UIManager.Instance.MainWindow != null && UIManager.Instance.MainWindow.Window != null)
				return ShowDialog(UIManager.Instance.MainWindow.Window);
			else
				return base.ShowDialog();
		}
		/// <summary>
		/// Shows the dialog modally
		/// </summary>
		public new DialogResult ShowDialog(Window parent)
		{
			// A null parent falls back to the parameterless overload, which looks up the main
			// window.
			if(parent == null)
				return ShowDialog();
			return base.ShowDialog(parent);
		}

		protected override void OnShown(EventArgs args)
		{
			base.OnShown(args);
			// Focus is set after the window is shown, so the Archive button holds focus when the
			// dialog opens.
			_buttonArchive.Focus();
		}

		/// <summary>
		/// Inserts a new row containing a checkbox
		/// </summary>
		private string InsertCheckBox(TableLayoutPanelObsolete panel, string name, int percent)
		{
			// Returns an empty string without adding a row, so the caller treats the option as
			// having no label.
			if (panel == null || String.IsNullOrEmpty(name))
				return String.Empty;

			string label = ArchiveSettings.Instance.GetArchiveLabel(name);

			if (String.IsNullOrEmpty(label))
				return String.Empty;

			panel.AddRow(SizeType.Percent, percent);


			CheckBox checkbox = new CheckBox(label);
			// The option key is kept in Tag so CheckStateChangedDelegate can write the new state
			// back to the same setting.
			checkbox.Tag = name;
			checkbox.IsChecked = ArchiveSettings.Instance.GetArchiveOption(name);
			checkbox.CheckStateChanged += CheckStateChangedDelegate;

			// The user-files option can be ticked only when the project's user files directory
			// contains files; its stored checked state is still shown.
			if ("UserFiles" == name)
			{
				if (Utilities.FileSystem.DoesDirectoryContainFiles(UIManager.Instance.Kernel.Project.FileManager.GetUserFilesDirectoryPath()))
					checkbox.Enabled = true;
				else
					checkbox.Enabled = false;
			}

			panel.SetCell(checkbox, panel.RowCount - 1, 1);
			return label;
		}

		/// <summary>
		/// The delegate to execute when a archive check box changes state
		/// </summary>
		private void CheckStateChangedDelegate(object sender, EventArgs args)
		{
			CheckBox checkbox = sender as CheckBox;
			if (checkbox != null)
				ArchiveSettings.Instance.SetArchiveOption(checkbox.Tag as string, checkbox.IsChecked);
		}

		/// <summary>
		/// The delegate to handle the archive onClick event
		/// </summary>
		private void ArchiveDelegate(object sender, EventArgs args)
		{
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// The delegate to handle the cancel onClick event
		/// </summary>
		private void CancelDelegate(object sender, EventArgs args)
		{
			DialogResult = DialogResult.Cancel;
		}
		/// <summary>
		/// Handles key down events
		/// </summary>
		private void KeyDownDelegate(object sender, KeyEventArgs args)
		{
			// Escape on either button closes the dialog as cancelled.
			if (args.KeyCode == Keys.Escape)
				DialogResult = DialogResult.Cancel;
		}
	}
}
