/*
 * Builds a dialog whose content is a two-row table: a stretching top row for a caller-supplied
 * control and a bottom row holding a set of buttons chosen by the DialogButtons value. The
 * constructor sizes the table's columns from that value, creates and places the matching buttons,
 * and installs the table as the dialog's content. SetControl then puts the caller's control into
 * the top row instead of replacing the content. OK, Cancel, Yes, No and Close set DialogResult and
 * close the dialog, while Apply only raises ApplyButtonClicked.
 */
using System;

namespace Melmedex.UI.Toolkit
{
	/// <summary> 
	/// An Melmedex UI Toolkit prebuilt dialog that supports OK/Cancel/Apply, 
	/// Yes/No/Cancel, OK/Cancel, and Yes/No as its buttons. 
	/// </summary>
	public partial class PrebuiltDialog : Dialog
	{
		/// <summary>
		/// Table installed as the dialog's content by the constructor; row 0 holds the child
		/// control and row 1 the buttons, one per column from column 1 onward.
		/// </summary>
		private TableLayoutPanelObsolete _tableLayout = null;
		private Control _childControl = null;
		private DialogButtons _buttons;
		/// <summary>
		/// Set by AddColumns and used by SetControl to size the child's column span. If the
		/// DialogButtons value matches no case in ConstructTable, it stays 0 and no columns are
		/// added.
		/// </summary>
		private int _numOfButtons = 0;
		private Button _okButton = null;
		private Button _cancelButton = null;
		private Button _applyButton = null;
		private Button _yesButton = null;
		private Button _noButton = null;
		private Button _closeButton = null;
		/// <summary>
		/// Occurs when Apply Button is clicked. 
		/// </summary>
		public new event EventDelegate ApplyButtonClicked;

		/// <summary>
		/// Initializes a new instance of the <see cref="PrebuiltDialog"/> class.
		/// </summary>
		/// <param name="buttons">The buttons.</param>
		public PrebuiltDialog(DialogButtons buttons)
		{
			_buttons = buttons;

			// The table and its columns must exist before AddButtons places buttons into cells,
			// and _numOfButtons must be set before any later SetControl call.
			ConstructTable();
			AddButtons();

			// Calls the base implementation directly, because this class's SetControl override
			// places controls inside the table rather than replacing the dialog content.
			base.SetControl(_tableLayout);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PrebuiltDialog"/> class.
		/// </summary>
		/// <param name="buttons">The buttons.</param>
		/// <param name="style">The style.</param>
		public PrebuiltDialog(DialogButtons buttons, DialogStyle style)
			: this(buttons)
		{
			// Style is applied only after the chained constructor has already built the table and
			// buttons.
			this.Style = style;
		}

		/// <summary>
		/// Returns OK button.
		/// </summary>
		public Button OkButton
		{
			get
			{
				return _okButton;
			}
		}

		/// <summary>
		/// Returns Cancel button.
		/// </summary>
		public Button CancelButton
		{
			get
			{
				return _cancelButton;
			}
		}

		/// <summary>
		/// Returns Apply button.
		/// </summary>
		public Button ApplyButton
		{
			get
			{
				return _applyButton;
			}
		}

		/// <summary>
		/// Returns Yes button.
		/// </summary>
		public Button YesButton
		{
			get
			{
				return _yesButton;
			}
		}

		/// <summary>
		/// Returns No button.
		/// </summary>
		public Button NoButton
		{
			get
			{
				return _noButton;
			}
		}

		/// <summary>
		/// Returns close button.
		/// </summary>
		public Button CloseButton
		{
			get
			{
				return _closeButton;
			}
		}

		/// <summary>
		/// A child control to this prebuilt dialog. 
		/// </summary>
		/// <param name="ctrl">The control.</param>
		public override void SetControl(Control ctrl)
		{
			_childControl = ctrl;
			// Places the control at row 0, column 0 with spans of 1 row and _numOfButtons + 1
			// columns, which equals the table's column count; for example, OKCancelApply gives a
			// column span of 4.
			_tableLayout.SetCell(ctrl, 0, 0, 1, _numOfButtons + 1);
		}

		private void ConstructTable()
		{
			_tableLayout = new TableLayoutPanelObsolete();

			AddRows();

			// Column counts mirror AddButtons. Column 0 stretches and each button gets its own
			// column; for example, YesNoCancel adds 3 button columns for Yes at 1, No at 2 and
			// Cancel at 3.
			switch (_buttons)
			{
				case DialogButtons.OK:
				case DialogButtons.Close:
					AddColumns(1);

					break;

				case DialogButtons.OKCancel:
					AddColumns(2);

					break;

				case DialogButtons.YesNo:
					AddColumns(2);

					break;

				case DialogButtons.OKCancelApply:
				case DialogButtons.YesNoCancel:
					AddColumns(3);

					break;
			}
		}

		private void AddRows()
		{
			// Row 0 takes the remaining height for the child control, and row 1 uses AutoSize with
			// the value 29 for the button strip.
			_tableLayout.AddRow(SizeType.AbsolutePercent, 100);
			_tableLayout.AddRow(SizeType.AutoSize, 29);
		}

		private void AddColumns(int numOfButtons)
		{
			_numOfButtons = numOfButtons;

			// Column 0 absorbs the spare width, so the button columns of size 78 sit after it.
			_tableLayout.AddColumn(SizeType.AbsolutePercent, 100);

			for (int i = 0; i < numOfButtons; i++)
			{
				_tableLayout.AddColumn(SizeType.AutoSize, 78);
			}
		}

		private void AddButtons()
		{
			// Each case fills columns 1..n in order. Cancel takes column 2 after OK but column 3
			// after Yes and No, which is why AddCancelButton takes the column as a parameter.
			switch (_buttons)
			{
				case DialogButtons.OK:
					AddOKButton();

					break;

				case DialogButtons.OKCancel:
					AddOKButton();
					AddCancelButton(2);

					break;

				case DialogButtons.OKCancelApply:
					AddOKButton();
					AddCancelButton(2);
					AddApplyButton();

					break;

				case DialogButtons.YesNo:
					AddYesButton();
					AddNoButton();

					break;

				case DialogButtons.YesNoCancel:
					AddYesButton();
					AddNoButton();
					AddCancelButton(3);

					break;

				case DialogButtons.Close:
					AddCloseButton();

					break;
			}
		}

		private void AddOKButton()
		{
			_okButton = new Button("&OK");

			// Makes OK the dialog's accept button; AddYesButton does the same for Yes.
			this.AcceptButton = _okButton;
			_okButton.Click += new EventDelegate(okButton_Click);

			_tableLayout.SetCell(_okButton, 1, 1);
		}

		private void okButton_Click(object sender, EventArgs args)
		{
			this.DialogResult = Melmedex.UI.Toolkit.DialogResult.OK;

			Close();
		}

		private void AddCancelButton(int column)
		{
			_cancelButton = new Button("&Cancel");

			// Registers Cancel as the dialog's cancel button through the base property, because
			// this class's own CancelButton property only returns the field.
			base.CancelButton = _cancelButton;
			_cancelButton.Click += new EventDelegate(cancelButton_Click);

			_tableLayout.SetCell(_cancelButton, 1, column);
		}

		private void cancelButton_Click(object sender, EventArgs args)
		{
			this.DialogResult = Melmedex.UI.Toolkit.DialogResult.Cancel;

			Close();
		}

		private void AddApplyButton()
		{
			_applyButton = new Button("&Apply");
			// Apply starts disabled. Its click neither sets DialogResult nor closes the dialog; it
			// only forwards to OnApplyButtonClick.
			_applyButton.Enabled = false;
			_applyButton.Click += new EventDelegate(OnApplyButtonClick);

			_tableLayout.SetCell(_applyButton, 1, 3);
		}

		private void AddYesButton()
		{
			_yesButton = new Button("&Yes");

			this.AcceptButton = _yesButton;
			_yesButton.Click += new EventDelegate(yesButton_Click);

			_tableLayout.SetCell(_yesButton, 1, 1);
		}

		private void yesButton_Click(object sender, EventArgs args)
		{
			this.DialogResult = Melmedex.UI.Toolkit.DialogResult.Yes;

			Close();
		}

		private void AddNoButton()
		{
			_noButton = new Button("&No");

			_noButton.Click += new EventDelegate(noButton_Click);

			_tableLayout.SetCell(_noButton, 1, 2);
		}

		private void noButton_Click(object sender, EventArgs args)
		{
			this.DialogResult = Melmedex.UI.Toolkit.DialogResult.No;

			Close();
		}

		private void AddCloseButton()
		{
			_closeButton = new Button("&Close");

			_closeButton.Click += new EventDelegate(closeButton_Click);

			_tableLayout.SetCell(_closeButton, 1, 1);
		}

		private void closeButton_Click(object sender, EventArgs args)
		{
			// Close reports DialogResult.None rather than OK or Cancel.
			this.DialogResult = Melmedex.UI.Toolkit.DialogResult.None;

			Close();
		}

		/// <summary>
		/// Raises ApplyButtonClicked with this dialog as sender and new EventArgs, and the null
		/// check skips raising when nobody subscribed. Subclasses can override it to handle Apply
		/// without subscribing.
		/// </summary>
		protected virtual void OnApplyButtonClick(object sender, EventArgs args)
		{
			if (ApplyButtonClicked != null)
			{
				ApplyButtonClicked(this, new EventArgs());
			}
		}
	}
}
