/*
 * A dialog window that hosts a floating pane as a two-row table, with the pane's header on top and
 * its active control below. It interrupts closing until AllowClose is set, so the owner closes it
 * through that flag.
 */
namespace Melmedex.UI.Toolkit.WindowManager
{
	public class FloatingPane : CustomDialog
	{
		private TableLayoutPanelObsolete _panel = null;
		private Pane _pane = null;
		private bool _allowClose = false;

		internal FloatingPane(Pane pane, Control parent)
		{
			_pane = pane;

			this.Text = pane.DisplayText;
			this.BeforeClose += new WindowCloseEventDelegate(FloatingPane_BeforeClose);
			this.Parent = parent;

			_panel = new TableLayoutPanelObsolete();
			_panel.BorderStyle = Melmedex.UI.Toolkit.BorderStyle.None;
			_panel.Margins = new Padding(0, 0, 0, 0);

			_pane.Header.Style = Melmedex.UI.Toolkit.WindowManager.Style.Normal;
		}

		private FloatingPane()
		{
		}

		internal virtual void FloatingPane_BeforeClose(object sender, WindowCloseEventArgs args)
		{
			// Interrupts every close while _allowClose is false; once a close is allowed, the
			// handler unhooks itself.
			args.InterruptClose = (_allowClose == true) ? (false) : (true);
			if (_allowClose == true)
			{
				this.BeforeClose -= new WindowCloseEventDelegate(FloatingPane_BeforeClose);
			}
		}

		internal bool AllowClose
		{
			get
			{
				return _allowClose;
			}
			set
			{
				_allowClose = value;
			}
		}

		public override void SetControl(Control ctrl)
		{
			// A column count of zero marks the first call, which builds the table and installs it
			// as the content; later calls only swap cells.
			if (_panel.ColumnCount == 0) // first time this function is called.
			{
				_pane.Header.Margins = new Padding(0, 0, 0, 0);	

				_panel.AddColumn(SizeType.AbsolutePercent, 100);
				// Header margins were just zeroed, so this row's size value works out to 20.
				_panel.AddRow(SizeType.AutoSize, 20 + _pane.Header.Margins.Top + _pane.Header.Margins.Bottom);
				_panel.AddRow(SizeType.AbsolutePercent, 100);
				_panel.SetCell(_pane.Header, 0, 0);
				if (ctrl != null)
				{
					ctrl.Margins = new Padding(0, 0, 0, 0);	
					_panel.SetCell(ctrl, 1, 0);
				}

				base.SetControl(_panel);
			}
			else
			{
				if (ctrl == null)
				{
					// With no control, empty labels take both cells, so the header and the old
					// control leave the panel.
					_panel.SetCell(new Label(), 0, 0);
					_panel.SetCell(new Label(), 1, 0);
				}
				else
				{
					_panel.SetCell(_pane.Header, 0, 0);
					_panel.SetCell(ctrl, 1, 0);
				}
			}
		}

		internal void DoMinimize()
		{
			this.Style = DialogStyle.ToolWindow;

			WindowState = WindowState.Minimized;
			Text = _pane.DisplayText;
		}

		internal void DoMaximize()
		{
			WindowState = WindowState.Maximized;
		}

		internal void DoRestore()
		{
			WindowState = WindowState.Normal;
		}
	}
}
