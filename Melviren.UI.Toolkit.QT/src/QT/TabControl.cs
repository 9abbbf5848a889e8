/*
 * Wraps a native Qt tab widget as a toolkit control and keeps a managed list of tabs in step with
 * the tab order of the native widget. The constructor creates the native object, builds the tab
 * collection and registers a selection-changed delegate that native code calls back into. Adds and
 * removes made through Tabs pass through the owner's Controls list, which reaches AddControl,
 * InsertControl or RemoveControl. Those methods update the collection only when it does not
 * already reflect the change, then mirror the change to the native widget. Selection changes come
 * from native code through OnSelectionChanged to the registered callback object.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using ITab = Melmedex.UI.Toolkit.Interfaces.ITab;

namespace Melmedex.UI.Toolkit.QT
{
	public class TabControl : Control, ITabControl
	{
		public TabControl()
		{
			// The native constructor also fills the inherited _pMelvirenCtrl through the out
			// parameter and receives the inherited _deletedDel.
			_pTabControl = QTC.TabControl.new_melviren_qt_TabControl(out _pMelvirenCtrl, _deletedDel);
			_tabs = new TabCollection(this);
			// The delegate is stored in a field so it stays reachable while native code holds it
			// as a callback; a garbage-collected delegate could no longer be invoked.
			_onSelectionChangedDel = new QTC.TabControl.melviren_qt_TabControl_selectionChangedEvent(OnSelectionChanged);
			Melmedex.UI.Toolkit.QTC.TabControl.melviren_qt_TabControl_setSelectionChangedEventCallback(_pTabControl, _onSelectionChangedDel);
			this.InitializeControl();
		}

		public ITabCollection Tabs
		{
			get { return _tabs; }
		}

		public TabAlignment TabAlignment
		{
			get
			{
				CheckDisposed();
				return (TabAlignment)QTC.TabControl.melviren_qt_TabControl_getTabAlignment(_pTabControl);
			}
			set
			{
				CheckDisposed();
				QTC.TabControl.melviren_qt_TabControl_setTabAlignment(_pTabControl, (int)value);
			}
		}

		public ITab SelectedTab
		{
			get
			{
				CheckDisposed();
				// A negative native index means no tab is selected, and the getter returns null
				// instead of indexing the collection.
				int index = QTC.TabControl.melviren_qt_TabControl_getSelectedIndex(_pTabControl);
				if (index < 0 || index > _tabs.Count)
					return null;
				return _tabs[index];
			}
			set
			{
				CheckDisposed();
				// Only this toolkit's Tab type can be selected; null or any other ITab
				// implementation raises ArgumentException.
				Tab tab = value as Tab;
				if (tab == null)
					throw new ArgumentException("Type mismatch. Incorrect Tab type.");

				QTC.TabControl.melviren_qt_TabControl_setSelectedIndex(_pTabControl, _tabs.IndexOf(tab));
			}
		}

		public int SelectedIndex
		{
			get 
			{
				CheckDisposed();
				return QTC.TabControl.melviren_qt_TabControl_getSelectedIndex(_pTabControl);
			}
			set
			{
				CheckDisposed();
				// The valid range is 0 to Count - 1. For example, with 3 tabs a value of 2 selects
				// the last tab and 3 throws.
				if (value < 0 || value > (_tabs.Count - 1))
					throw new ArgumentOutOfRangeException("value");

				QTC.TabControl.melviren_qt_TabControl_setSelectedIndex(_pTabControl, value);
			}
		}

		public Rectangle GetTabRect(int index)
		{
			Rectangle rect;
			QTC.TabControl.melviren_qt_TabControl_getTabRect(_pTabControl, index, out rect);
			return rect;
		}

		/// <summary>
		/// Runs when a child joins Controls. The Contains check keeps a tab from being listed
		/// twice, whether the add started from Controls or from Tabs, whose AddItem routes back
		/// here.
		/// </summary>
		protected override void AddControl(Control childControl)
		{
			if (!_tabs.Contains(childControl as Tab))
				_tabs.Add(childControl as Tab);

			QTC.TabControl.melviren_qt_TabControl_addTab(InternalQtControl, childControl.InternalQtControl);
		}

		protected override void InsertControl(int index, Control childControl)
		{
			if (!_tabs.Contains(childControl as Tab))
				_tabs.Insert(index, childControl as Tab);

			QTC.TabControl.melviren_qt_TabControl_insertTab(InternalQtControl, index, childControl.InternalQtControl);
		}

		/// <summary>
		/// The index is read before any removal so that the native widget drops the same position.
		/// TabCollection.RemoveItemAt sets IsRemoveFromTabs when the removal started from Tabs, and
		/// in that case only the native tab is removed here. The flag is then reset, so the next
		/// removal through Controls updates the collection again.
		/// </summary>
		protected override void RemoveControl(Control childControl)
		{
			int index = _tabs.IndexOf(childControl as Tab);
			if (_tabs.IsRemoveFromTabs == false)
			{
				if (_tabs.Contains(childControl as Tab))
					_tabs.RemoveAt(index);
			}
			_tabs.IsRemoveFromTabs = false;
			QTC.TabControl.melviren_qt_TabControl_removeTabAt(InternalQtControl, index);
		}

		public void SetCallbackObject(ITabControlCallback obj)
		{
			CheckDisposed();
			_callbackObj = obj;
		}

		internal override IntPtr InternalQtControl
		{
			get
			{
				CheckDisposed();
				return _pTabControl;
			}
		}

		protected override IntPtr InternalQtDisposableObject
		{
			get { return _pTabControl; }
		}

		protected override IControlCallback ControlCallbackObj
		{
			get { return _callbackObj; }
		}

		/// <summary>
		/// Zeroes the handle so that later reads of InternalQtDisposableObject find no native
		/// object.
		/// </summary>
		protected override void MarkDisposed()
		{
			_pTabControl = IntPtr.Zero;
		}

		/// <summary>
		/// Managed references are dropped only on explicit disposal, but the native widget is
		/// deleted on both the explicit path and the finalizer path before the base class finishes.
		/// </summary>
		protected override void Dispose(bool explicitCall)
		{
			if (IsDisposed)
				return;

			if (explicitCall)
			{
				_tabs = null;
				_callbackObj = null;
				_onSelectionChangedDel = null;
			}

			QTC.TabControl.delete_melviren_qt_TabControl(_pTabControl);

			base.Dispose(explicitCall);
		}
		
		/// <summary>
		/// Invoked from native code with the new index. Indices outside the tab list, such as
		/// negative ones, are not reported to the callback.
		/// </summary>
		protected virtual void OnSelectionChanged(int index)
		{
			if(_callbackObj != null)
			{
				if(index >= 0 && index < _tabs.Count)
				{
					_callbackObj.OnSelectedTabChanged(new SelectedTabChangedEventArgs(_tabs[index]));
				}
			}
		}
		

		/// <summary>
		/// Tab list whose add, insert and remove hooks forward to the owner's Controls list, so
		/// changes made through Tabs reach the native widget through the owner's control overrides.
		/// </summary>
		private class TabCollection : QtToolkitList<ITab, Tab>, ITabCollection
		{
			public TabCollection(TabControl owner)
			{
				_owner = owner;
			}

			public new ITab this[int index]
			{
				get { return base.GetItemAt(index); }
				set { base.SetItemAt(index, value); }
			}

			protected override void AddItem(Tab tab)
			{
				_owner.CheckDisposed();
				if(!_owner.Controls.Contains(tab))
					_owner.Controls.Add(tab);
			}

			protected override void InsertItem(int index, Tab tab)
			{
				_owner.CheckDisposed();
				if (!_owner.Controls.Contains(tab))
					_owner.Controls.Insert(index, tab);
			}

			protected override void RemoveItemAt(int index)
			{
				_owner.CheckDisposed();
				// Tells the owner's RemoveControl that this removal started here, so it does not
				// remove the collection entry a second time.
				_removeFromTabs = true;
				Control childControl = _items[index] as Control;
				if (_owner.Controls.Contains(childControl))
					_owner.Controls.RemoveAt(index);
			}

			internal bool IsRemoveFromTabs
			{
				get { return _removeFromTabs; }
				set { _removeFromTabs = value; }
			}

			#region Private Data
			private TabControl _owner;
			private bool _removeFromTabs = false;
			#endregion
		}

		#region Private data
		private IntPtr _pTabControl;
		private TabCollection _tabs;
		private ITabControlCallback _callbackObj;
		private QTC.TabControl.melviren_qt_TabControl_selectionChangedEvent _onSelectionChangedDel;
		#endregion
	}
}
