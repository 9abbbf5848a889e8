namespace Melmedex.UI.Toolkit {

	//--------------------------------------------------

	public class NavigatorWindow : System.IDisposable {

		public delegate void ItemActivated(object tag);

		//-----

		private Window           _navigatorWindow;
		private ListView         _windowList;
		private ListView         _viewList;
		private TableLayoutPanelObsolete _panel;
		private ListViewItem     _itemUnderMouse;

		//-----

		public NavigatorWindow(string windowText, string viewListText, string windowListText) {
			_navigatorWindow = new Window();
			_navigatorWindow.TopMost = true;
			_navigatorWindow.Style = DialogStyle.PopupWindow;

			try {
				Screen screen = Screen.PrimaryScreen;
				_navigatorWindow.Location = new Drawing.Point(
					screen.Bounds.CenterPoint.X - screen.Bounds.Width / 4,
					screen.Bounds.CenterPoint.Y - screen.Bounds.Height / 4);
				_navigatorWindow.Size = new Drawing.Size(
					screen.Bounds.Width / 2, screen.Bounds.Height / 2);
			} catch {
			}

			_navigatorWindow.Text = windowText;

			_panel = new TableLayoutPanelObsolete();
			_panel.AddColumn(SizeType.Percent, 50);
			_panel.AddColumn(SizeType.Percent, 50);
			_panel.AddRow(SizeType.Percent, 100);

			_viewList = new ListView();
			_viewList.IsHeaderClickable = false;
			_viewList.AreColumnsReorderable = false;
			_viewList.IsMultiSelectable = false;
			_viewList.Columns.Add(viewListText);
			_viewList.MouseUp += List_MouseUp;
			_viewList.MouseDown += List_MouseDown;

			_windowList = new ListView();
			_windowList.IsHeaderClickable = false;
			_windowList.AreColumnsReorderable = false;
			_windowList.IsMultiSelectable = false;
			_windowList.Columns.Add(windowListText);
			_windowList.KeyUp += WindowList_KeyUp;
			_windowList.KeyDown += WindowList_KeyDown;
			_windowList.MouseUp += List_MouseUp;
			_windowList.MouseDown += List_MouseDown;

			_panel.SetCell(_viewList, 0, 0);
			_panel.SetCell(_windowList, 0, 1);

			_navigatorWindow.Add(_panel);
		}

		public void Show() {
			// With two or more entries the second is preselected, so releasing the key right away
			// switches to the previous window rather than the current one.
			if (WindowList.Items.Count > 1) {
				WindowList.Items[1].IsSelected = true;
			} else if (WindowList.Items.Count > 0) {
				WindowList.Items[0].IsSelected = true;
			}
			// Height grows with the longer list: 64 plus two rows of (point size + 3) per item
			// plus one for the header, e.g. 10 pt and 5 items gives 64 + 26 * 6 = 220.
			_navigatorWindow.Size = new Drawing.Size(_navigatorWindow.Size.Width,
				64 + (int) (2 * (WindowList.Font.PointSize + 3) * System.Math.Max(ViewList.Items.Count + 1,
					WindowList.Items.Count + 1)));
			// Width is set after resizing so the single column fills the list minus a 4-pixel
			// margin.
			ViewList.Columns[0].Width = ViewList.Width - 4;
			WindowList.Columns[0].Width = WindowList.Width - 4;
			// Toggling TopMost off and on forces the window back above others that became topmost
			// since it was created.
			_navigatorWindow.TopMost = false;
			_navigatorWindow.TopMost = true;
			_navigatorWindow.Show();
			OSWindowManager.ActivateWindow(_navigatorWindow.Handle);
			WindowList.Focus();
			// Focus handlers are attached only after focus is set, so the focus change made by
			// showing cannot hide the window at once; Clear detaches them again.
			_windowList.LostFocus += _control_LostFocus;
			_viewList.LostFocus += _control_LostFocus;
		}

		public void Hide() {
			// Clear runs first, so items and focus handlers are dropped even when the window is
			// already hidden.
			Clear();
			if ((_navigatorWindow != null) && _navigatorWindow.Visible) {
				_navigatorWindow.Hide();
			}
		}

		public void Clear() {
			_itemUnderMouse = null;

			if (_windowList != null) {
				_windowList.LostFocus -= _control_LostFocus;
				_windowList.Items.Clear();
			}

			if (_viewList != null) {
				_viewList.LostFocus -= _control_LostFocus;
				_viewList.Items.Clear();
			}
		}

		public void AddViewItem(string displayText, Image image, object tag, ItemActivated onActivated) {
			ListViewItem item = _viewList.Items.Add();
			item.Text = displayText;
			item.Image = image;
			item.Tag = new ClientPacket(tag, onActivated);
		}

		public void AddWindowItem(string displayText, Image image, object tag, ItemActivated onActivated) {
			ListViewItem item = _windowList.Items.Add();
			item.Text = displayText;
			item.Image = image;
			item.Tag = new ClientPacket(tag, onActivated);
		}

		public bool IsDisposed {
			get { return (_navigatorWindow == null) || _navigatorWindow.IsDisposed; }
		}

		/// <summary>
		/// Window, panel and lists are only unreferenced here, never disposed.
		/// </summary>
		public void Dispose() {
			Hide();
			_itemUnderMouse = null;

			if (_windowList != null) {
				_windowList.KeyUp -= WindowList_KeyUp;
				_windowList.KeyDown -= WindowList_KeyDown;
				_windowList.MouseUp -= List_MouseUp;
				_windowList.MouseDown -= List_MouseDown;
				_windowList = null;
			}

			if (_viewList != null) {
				_viewList.MouseUp -= List_MouseUp;
				_viewList.MouseDown -= List_MouseDown;
				_viewList = null;
			}

			if (_panel != null) {
				_panel = null;
			}

			if (_navigatorWindow != null) {
				_navigatorWindow = null;
			}
		}

		private void _control_LostFocus(object sender, EventArgs args) {
			// Hides only when focus has left the window and both lists, so moving between the two
			// lists keeps it open.
			if (!_navigatorWindow.Focused && !_windowList.Focused && !_viewList.Focused) {
				Hide();
			}
		}

		private void WindowList_KeyDown(object sender, KeyEventArgs args) {
			if (args.KeyCode == Keys.Tab) {
				ListView.SelectedListViewIndicesCollection indices = WindowList.SelectedIndices;
				int selectedIndex = 0;
				if (indices.Count == 0) {
					selectedIndex = 0;
				} else {
					// Tab advances one item and wraps past the last back to the first.
					selectedIndex = indices[0] + 1;
					if (selectedIndex == WindowList.Items.Count) {
						selectedIndex = 0;
					}
				}
				foreach (ListViewItem item in WindowList.SelectedItems) {
					item.IsSelected = false;
				}
				if (WindowList.Items.Count > 0) {
					WindowList.Items[selectedIndex].IsSelected = true;
				}
			}
		}

		private void List_MouseDown(object sender, MouseEventArgs args) {
			ListView listView = sender as ListView;
			if (listView == null) {
				return;
			}
			ListViewItem item = listView.GetItemAtPoint(args.Location);
			if (item != null) {
				item.IsSelected = true;
			}
			// Remembered so that a click counts only if the button is released over the same item
			// it was pressed on.
			_itemUnderMouse = item;
		}

		private void List_MouseUp(object sender, MouseEventArgs args) {
			if (_itemUnderMouse == null) {
				return;
			}
			ListView listView = sender as ListView;
			if (listView == null) {
				return;
			}
			// Releasing over a different item, or over empty space, cancels the activation.
			if (_itemUnderMouse != listView.GetItemAtPoint(args.Location)) {
				_itemUnderMouse = null;
				return;
			}
			ClientPacket data = _itemUnderMouse.Tag as ClientPacket;
			data.Callback(data.Tag);
			Hide();
		}

		private void WindowList_KeyUp(object sender, KeyEventArgs args) {
			// Releasing any key other than with Control held activates the selected window item,
			// so letting go of the switching key picks the current selection.
			if (!args.Control && (WindowList.SelectedItems != null) && (WindowList.SelectedItems.Count > 0)) {
				ClientPacket data = WindowList.SelectedItems[0].Tag as ClientPacket;
				data.Callback(data.Tag);
				Hide();
			}
		}

		private ListView ViewList {
			get { return _viewList; }
		}

		private ListView WindowList {
			get { return _windowList; }
		}

		private string WindowText {
			get { return _navigatorWindow.Text; }
			set { _navigatorWindow.Text = value; }
		}

		internal class ClientPacket {
			internal object Tag;
			internal ItemActivated Callback;

			internal ClientPacket(object tag, ItemActivated callback) {
				Tag = tag;
				Callback = callback;
			}
		}
	}
}
