/*
 * Hosts a set of named layouts of panes inside one user control, switching the active one and
 * showing, hiding, floating and bottom-docking panes across them. Most changes wrap their work in
 * BeginUpdate and EndUpdate, which also set the static Layout.EnableControlUpdate, then call
 * UpdateAll to fit the active layout's window list into the client area minus any dock strip.
 * Panes that keep their visibility across layouts are changed in every layout, usually by moving
 * that layout to its "Default" sub-layout, saving it there, and then putting the previous
 * sub-layout back. Layouts, pane settings and the bottom dock order are written to and read from a
 * registry key named "WindowManager", guarded by a version number. Listeners learn of visibility,
 * location and docking changes through OnPaneEvent.
 */
using System;
using Melmedex.Utilities;
using System.Collections;
using System.Collections.Generic;

namespace Melmedex.UI.Toolkit.WindowManager
{
	public class WindowManager : Melmedex.UI.Toolkit.UserControl
	{
		/// <summary>
		/// Raised through FirePaneEvent with the pane and the kind of change. The list overloads of
		/// Show, Hide, ShowInAllLayouts and HideInAllLayouts fire it only after their EndUpdate and
		/// UpdateAll have run.
		/// </summary>
		public event PaneEventDelegate OnPaneEvent;

		/// <summary>
		/// When set, the AdjustedParent overloads return these instead of the given parent's own
		/// window or dialog, and move and size them to match that parent. Because they are static,
		/// they apply to every WindowManager instance.
		/// </summary>
		internal static Melmedex.UI.Toolkit.Interfaces.IWindow ActingParentWindow = null;
		internal static Melmedex.UI.Toolkit.Interfaces.IDialog ActingParentDialog = null;

		/// <summary>
		/// Layouts keyed by name. CreateNewLayout adds an entry only when the name is new, so each
		/// name maps to one Layout object, and the constructor always adds "Default".
		/// </summary>
		private Dictionary<string, Layout> _layouts = new Dictionary<string, Layout>();
		/// <summary>
		/// The layout whose window list is laid out in this control. UpdateAll, painting and mouse
		/// handling all read it, and the ActivateLayout overloads set it.
		/// </summary>
		private Layout _activeLayout;

		/// <summary>
		/// Thickness in pixels of a dock strip. UpdateAll subtracts it once for each occupied side,
		/// and the bottom buttons are drawn and hit-tested inside a band this tall.
		/// </summary>
		private int dockSize = 20;

		/// <summary>
		/// Record of a pane minimized to the bottom strip. It keeps the pane's visible-controls
		/// string and header text from the moment it was built, so the same controls can be
		/// reactivated later. It also keeps the button rectangle from the last paint for the mouse
		/// handlers.
		/// </summary>
		internal class DockedPane
		{
			internal DockedPane(Pane pane)
			{
				_pane = pane;
				_activeControl = pane.VisibleControls;
				_title = pane.GetVisibleControlHeaderText();
			}
			internal Pane Pane { get { return _pane; } }

			/// <summary>
			/// Written on every paint by DrawDockedWindowButton and read by OnMouseMove and
			/// OnMouseDown, so hit-testing uses the position from the last paint.
			/// </summary>
			internal Drawing.Rectangle Bounds { get { return _bounds; } set { _bounds = value; } }

			/// <summary>
			/// Set by OnMouseMove while the cursor is over the button and cleared by OnMouseLeave.
			/// DrawDockedWindowButton fills the button background when it is true.
			/// </summary>
			internal bool Highlighted { get { return _highlighted; } set { _highlighted = value; } }

			internal string ActiveControls { get { return _activeControl; } }
			internal string Header { get { return _title; } }

			private Pane _pane;
			private string _activeControl;
			private string _title;
			private Drawing.Rectangle _bounds;
			private bool _highlighted;
		}

		/// <summary>
		/// Written as the "Version" value on save. The InitFromRegistry overloads and the public
		/// InitPane compare the stored value with this one and skip the load on a mismatch.
		/// </summary>
		private int _version = 1;

		/// <summary>
		/// Panes minimized to each edge. Only _dockedBottom is painted, clicked and saved. The left
		/// and right lists reserve a dockSize margin in UpdateAll whenever they are not empty.
		/// </summary>
		private List<DockedPane>_dockedLeft = new List<DockedPane>();
		private List<DockedPane>_dockedRight = new List<DockedPane>();
		private List<DockedPane>_dockedBottom = new List<DockedPane>();

		///////////////////////////// Constructors ///////////////////////////////

		public WindowManager()
		{
			// SplitterColor is static, so this overwrites it for every instance with this
			// control's background color.
			SplitterColor = BackColor;

			// A new manager starts with one layout named "Default" and makes it active through the
			// full name-based activation. AllLayouts leaves this layout out.
			string name = "Default";
			CreateNewLayout(name);
			ActivateLayout(name);
		}

		/// <summary>
		/// Picks the window that acts as parent: the given window's InternalWindow, or
		/// ActingParentWindow when that is set, in which case it takes the parent's location and
		/// size. The result is brought to the front unless it is TopMost, and outside Unix it is
		/// also raised through WinOsWinMgr. Any change from the given parent is written to the
		/// console. The result is null when both parent and ActingParentWindow are null.
		/// </summary>
		internal static Melmedex.UI.Toolkit.Interfaces.IWindow AdjustedParent(Melmedex.UI.Toolkit.Window parent)
		{
			Melmedex.UI.Toolkit.Interfaces.IWindow adjusted = null;
			if (parent != null)
				adjusted = parent.InternalWindow;
			if (ActingParentWindow != null)
			{
				adjusted = ActingParentWindow;
				if (parent != null)
				{
					adjusted.Location = parent.Location;
					adjusted.Size = parent.Size;
				}
			}
			if (adjusted != null && !adjusted.TopMost)
			{
				adjusted.BringToFront();
				if (!Melmedex.Utilities.ApplicationConfiguration.DefaultConfiguration.IsUnix)
					WinOsWinMgr.BringWindowToTop(adjusted.Handle);
			}
			if (parent != null)
			{
				if (adjusted != parent.InternalWindow)
					System.Console.WriteLine("Parent adjusted from " + parent.Text + " to " + (adjusted == null ? "null" : adjusted.Text));
			}
			else if (adjusted != null)
				System.Console.WriteLine("Parent adjusted from null to " + adjusted.Text);
			return adjusted;
		}

		/// <summary>
		/// Same choice as the window overload, but for dialogs. It uses the parent's
		/// InternalControl cast to IDialog, which is null if the control is not a dialog, or
		/// ActingParentDialog when that is set. Unlike the window overload, it logs nothing.
		/// </summary>
		internal static Melmedex.UI.Toolkit.Interfaces.IDialog AdjustedParent(Dialog parent)
		{
			Melmedex.UI.Toolkit.Interfaces.IDialog adjusted = null;
			if (parent != null)
				adjusted = parent.InternalControl as Melmedex.UI.Toolkit.Interfaces.IDialog;
			if (ActingParentDialog != null)
			{
				adjusted = ActingParentDialog;
				if (parent != null)
				{
					adjusted.Location = parent.Location;
					adjusted.Size = parent.Size;
				}
			}
			if (adjusted != null && !adjusted.TopMost)
			{
				adjusted.BringToFront();
				if (!Melmedex.Utilities.ApplicationConfiguration.DefaultConfiguration.IsUnix)
					WinOsWinMgr.BringWindowToTop(adjusted.Handle);
			}
			return adjusted;
		}

		public override void BeginUpdate()
		{
			base.BeginUpdate();
			// Layout.EnableControlUpdate is set to the negation of IsUpdating as the base call
			// leaves it. Because the flag is static, every Layout sees it.
			Layout.EnableControlUpdate = !IsUpdating;
		}

		public override void EndUpdate()
		{
			base.EndUpdate();
			Layout.EnableControlUpdate = !IsUpdating;
		}

		public Layout ActiveLayout
		{
			get { return _activeLayout; }
		}

		/// <summary>
		/// Every layout except "Default". ImportLayoutState walks only this sequence, so state is
		/// never imported into "Default".
		/// </summary>
		internal IEnumerable<Layout> AllLayouts
		{
			get
			{
				foreach (Layout layout in _layouts.Values)
					if (layout.Name != "Default")
						yield return layout;
			}
		}

		/// <summary>
		/// The panes in the static Pane.AllPanes list whose WindowManager is this instance. The
		/// filter is re-evaluated lazily each time the sequence is enumerated.
		/// </summary>
		private IEnumerable<Pane> Panes
		{
			get
			{
				foreach (Pane pane in Pane.AllPanes)
					if (pane.WindowManager == this)
						yield return pane;
			}
		}

		internal void FirePaneEvent(Pane pane, PaneEventArgs.ChangeType change)
		{
			if(OnPaneEvent != null)
				OnPaneEvent(this, new PaneEventArgs(pane, change));
		}

		/// <summary>
		/// Returns the existing layout when the name is already taken, so two calls with "A" return
		/// the same object. A new layout is built over InternalUserControl and stored under its
		/// name.
		/// </summary>
		public Layout CreateNewLayout(string name)
		{
			Layout layout;
			if(!_layouts.TryGetValue(name, out layout))
			{
				layout = new Layout(name, InternalUserControl);
				_layouts.Add(name, layout);
			}
			return layout;
		}

		public Layout FindLayout(string name)
		{
			Layout layout;
			if (_layouts.TryGetValue(name, out layout))
				return layout;
			return null;
		}

		/// <summary>
		/// Sets the active layout directly and lays it out. It skips the sub-layout saving,
		/// window-list switching and floating-pane sync done by the name-based overloads.
		/// </summary>
		public void ActivateLayout(Layout layout)
		{
			_activeLayout = layout;
			UpdateAll();
		}

		/// <summary>
		/// Splits the full name with LayoutName.Parse into layout name, sub-layout and persist
		/// context id, then activates it. This overload always leaves navigator mode.
		/// </summary>
		public Layout ActivateLayout(string fullLayoutName)
		{
			string name;
			string subLayout = string.Empty;
			string persistContextId = string.Empty;
			LayoutName.Parse(fullLayoutName, out name, out subLayout, out persistContextId);
			return ActivateLayout(name, subLayout, persistContextId, true);
		}

		/// <summary>
		/// An unknown name leaves the active layout as it is, and only the final sync and relayout
		/// run. Reactivating the current layout saves its sub-layout, passes through "Default" when
		/// moving between two other sub-layouts, and switches its own window list again. Switching
		/// to another layout first parks the old one on its saved "Default" sub-layout and then
		/// swaps window lists. The layout active at the end is returned.
		/// </summary>
		public Layout ActivateLayout(string name, string subLayout, string persistContextId, bool exitNavMode)
		{
			if (exitNavMode)
			{
				// Panes in navigator state leave it before the update bracket opens, so that exit
				// is not deferred by BeginUpdate.
				foreach (Pane pane in Panes)
				{
					NavigatorState navigatorState = pane.ActiveState as NavigatorState;
					if (navigatorState != null)
						navigatorState.ExitState();
				}
			}
			BeginUpdate();
			Layout layout;
			if (_layouts.TryGetValue(name, out layout))
			{
				if (_activeLayout == layout)			// Re-open layout
				{
					layout.SaveSubLayout();				// Save the current SubLayout
					// Going from sub-layout "A" to "B" first switches to "Default" and saves it
					// there. The static DuringTemporalSubLayoutSwitch flag is raised only around
					// this intermediate step.
					if (layout.SubLayout != "Default" && subLayout != "Default" && !string.IsNullOrEmpty(subLayout))
					{
						Layout.DuringTemporalSubLayoutSwitch = true;
						layout.SetSubLayout("Default", true);
						layout.SaveSubLayout();
						Layout.DuringTemporalSubLayoutSwitch = false;
					}
					// Switch gets no old window list here, because the list being shown is the one
					// that was already active.
					Layout.Switch(InternalUserControl, null, layout.WindowList);
					// The context id is stored before SetSubLayout, so the requested sub-layout is
					// applied under the new id.
					layout.StateContextId = persistContextId;
					layout.SetSubLayout(subLayout, true);
				}
				else									// Switch to new layout...
				{
					WindowList oldWindowList = null;
					if (_activeLayout != null)
						oldWindowList = _activeLayout.WindowList;

					WindowList newWindowList = null;
					if (_activeLayout != null)
					{
						_activeLayout.SaveSubLayout();	// Save SubLayout
						// The outgoing layout is left on its "Default" sub-layout and saved there
						// before the window lists are swapped.
						if (_activeLayout.SubLayout != "Default")
						{						
							_activeLayout.SetSubLayout("Default", true);
							_activeLayout.SaveSubLayout();
						}
					}
					// InActiveLayout is cleared on the old list before _activeLayout changes, and
					// set on the new list before Layout.Switch runs.
					if (oldWindowList != null)
						oldWindowList.InActiveLayout = false;
					_activeLayout = layout;
					if (_activeLayout != null)
					{
						newWindowList = _activeLayout.WindowList;
					}
					if (newWindowList != null)
						newWindowList.InActiveLayout = true;

					Layout.Switch(InternalUserControl, oldWindowList, newWindowList);

					// For a named sub-layout, the layout is first set to "Default" with false,
					// then the context id is stored, then the requested sub-layout is applied with
					// true. An empty or "Default" name only sets "Default" with false.
					if (subLayout != "Default" && !string.IsNullOrEmpty(subLayout))
					{
						layout.SetSubLayout("Default", false);
						layout.StateContextId = persistContextId;
						layout.SetSubLayout(subLayout, true);
					}
					else
						layout.SetSubLayout("Default", false);
				}
			}

			SyncDockedPanes(_activeLayout);
			SyncFloatingPanes(_activeLayout);

			// EndUpdate must come before the final UpdateAll, because UpdateAll returns at once
			// while IsUpdating is true.
			EndUpdate();
			HideControlsFromNonActiveLayouts(); // Ensure that controls are not visible...
			UpdateAll();

			return _activeLayout;
		}

		/// <summary>
		/// Walks every pane in the process, not only this manager's. Panes that are not in floated
		/// state have their floating window closed. Floated panes are marked hidden when the given
		/// layout does not contain them.
		/// </summary>
		private void SyncFloatingPanes(Layout activeLayout)
		{
			foreach (Pane pane in Pane.AllPanes)
			{
				if (pane.ActiveState != pane.FloatedState)
					pane.FloatedState.CloseFloatingPane();
				if (pane.ActiveState == pane.FloatedState)
					pane.FloatedState.HiddenFromActiveLayout = !activeLayout.HasPane(pane);
			}
		}

		/// <summary>
		/// For each layout other than the active one, Layout.ExcludeControls is given this control,
		/// that layout and the active layout, so the inactive layout's controls stay out of view.
		/// </summary>
		public void HideControlsFromNonActiveLayouts()
		{
			foreach (Layout layout in _layouts.Values)
				if (layout != _activeLayout)
					Layout.ExcludeControls(InternalUserControl, layout, _activeLayout);
		}

		/// <summary>
		/// Shows several panes inside one update bracket and one relayout. Panes kept visible
		/// across layouts go to ShowInAllLayouts, except while restoring from the registry. Floated
		/// panes get their floating window. Other panes leave the bottom dock and are shown in the
		/// active layout if its window list holds them. Every listed pane then gets a visibility
		/// event; panes sent to ShowInAllLayouts also received one from that method.
		/// </summary>
		internal void Show(List<Pane> panesToShow)
		{
			BeginUpdate();
			foreach (Pane pane in panesToShow)
			{
				if (pane.MaintainVisibilityForAllLayouts && !RestoringLayoutFromRegistry)
					ShowInAllLayouts(pane);
				else if (pane.ActiveState is FloatingPaneState)
				{
					ShowFloatingPane(pane);
					RemovePaneFromDockedList(pane);
				}
				else
				{
					RemovePaneFromDockedList(pane);
					Window window;
					WindowList windowList;
					if (ActiveLayout.WindowList.Find(pane, out window, out windowList))
						windowList.Show(window);
				}
			}
			EndUpdate();
			UpdateAll();

			foreach (Pane pane in panesToShow)
				FirePaneEvent(pane, PaneEventArgs.ChangeType.Visibility);
		}

		public void Show(Pane paneToShow)
		{
			Show(ActiveLayout, paneToShow);
		}
		/// <summary>
		/// Same routing as the list overload, for one pane and a chosen layout. The update bracket
		/// opens only when that layout is the active one. UpdateAll(layout) then lays out the
		/// layout passed in, which need not be the active one.
		/// </summary>
		internal void Show(Layout layout, Pane paneToShow)
		{
			if (paneToShow.MaintainVisibilityForAllLayouts && !RestoringLayoutFromRegistry)
			{
				ShowInAllLayouts(paneToShow);
				return;
			}

			if (paneToShow.ActiveState is FloatingPaneState)
			{
				ShowFloatingPane(paneToShow);
				FirePaneEvent(paneToShow, PaneEventArgs.ChangeType.Visibility);

				// A relayout is needed only when the pane had a bottom dock entry, because
				// removing it can change whether the bottom strip takes space.
				if (RemovePaneFromDockedList(paneToShow))
					UpdateAll();
				return;
			}

			RemovePaneFromDockedList(paneToShow);

			if (layout == _activeLayout)
				BeginUpdate();
			Window window;
			WindowList windowList;
			if (layout.WindowList.Find(paneToShow, out window, out windowList))
				windowList.Show(window);
			if (layout == _activeLayout)
				EndUpdate();
			UpdateAll(layout);

			FirePaneEvent(paneToShow, PaneEventArgs.ChangeType.Visibility);
		}

		/// <summary>
		/// Forwards to the active layout's Add, and does nothing when no layout is active.
		/// </summary>
		[Obsolete("Use Layout.Add")]
		public void Add(Pane paneToAdd, Pane paneToSplit, WindowDockLocation docLoc, float splitPercent)
		{
			if (_activeLayout != null)
				_activeLayout.Add(paneToAdd, paneToSplit, docLoc, splitPercent);
		}

		public void Hide(Pane paneToHide)
		{
			Hide(ActiveLayout, paneToHide);
		}
		/// <summary>
		/// A window-list hide happens only when the pane's window is found and visible. The pane's
		/// controls are hidden first, and the visibility event fires only in that case. The
		/// floating branch fires its event unconditionally. Unlike Show, the bracket opens
		/// whichever layout is passed.
		/// </summary>
		internal void Hide(Layout layout, Pane paneToHide)
		{
			if (paneToHide.MaintainVisibilityForAllLayouts && !RestoringLayoutFromRegistry)
			{
				HideInAllLayouts(paneToHide);
				return;
			}

			if (paneToHide.ActiveState is FloatingPaneState)
			{
				HideFloatingPane(paneToHide);
				FirePaneEvent(paneToHide, PaneEventArgs.ChangeType.Visibility);
				RemovePaneFromDockedList(paneToHide);
				return;
			}

			RemovePaneFromDockedList(paneToHide);

			bool visibleStateChanged = false;

			BeginUpdate();

			Window window;
			WindowList windowList;
			if (layout.WindowList.Find(paneToHide, out window, out windowList) && window.Visible)
			{
				paneToHide.HideAllControls();
				windowList.Hide(window);
				visibleStateChanged = true;
			}
			EndUpdate();
			UpdateAll(layout);

			if (visibleStateChanged)
				FirePaneEvent(paneToHide, PaneEventArgs.ChangeType.Visibility);
		}

		/// <summary>
		/// Shows the pane in every layout that holds it. With MaintainSizePerSubLayout, it is shown
		/// in whatever sub-layout each layout is on. Otherwise, a layout on sub-layout "X" is
		/// saved, moved temporarily to "Default", the pane is shown there and "Default" is saved,
		/// and then "X" is reapplied. A floated pane only gets its floating window.
		/// </summary>
		public void ShowInAllLayouts(Pane paneToShow)
		{
			if (paneToShow.ActiveState is FloatingPaneState)
			{
				ShowFloatingPane(paneToShow);
				FirePaneEvent(paneToShow, PaneEventArgs.ChangeType.Visibility);
				if (RemovePaneFromDockedList(paneToShow))
					UpdateAll();
				return;
			}
			RemovePaneFromDockedList(paneToShow);
			BeginUpdate();
			foreach (Layout layout in _layouts.Values)
			{
				Window window;
				WindowList windowList;
				if (layout.WindowList.Find(paneToShow, out window, out windowList))
				{
					if (window.Pane.MaintainSizePerSubLayout)
					{
						windowList.UpdateSplitterVisibilities(); // (we might have floated down the only pane that has tabs...)
						windowList.Show(window);
					}
					else
					{
						//	1. Set to Subname = Default
						//	2. Show
						//	3. Save tabs/splitters for subname "default"
						//	4. Re set to active subname

						string oldSubLayout = layout.SubLayout;
						if (oldSubLayout != "Default")
						{
							// The window list is brought up to date before each SaveSubLayout, so
							// the saved data matches the current layout pass.
							layout.WindowList.UpdateAll();
							layout.SaveSubLayout();
							Layout.DuringTemporalSubLayoutSwitch = true;
							layout.SetSubLayout("Default", true); // default
							Layout.DuringTemporalSubLayoutSwitch = false;
						}
						windowList.UpdateSplitterVisibilities();
						windowList.Show(window);
						layout.WindowList.UpdateAll();
						layout.SaveSubLayout();

						if (oldSubLayout != "Default")
						{
							// Reapplied with DuringTemporalSubLayoutSwitch already lowered, so
							// returning to the old sub-layout is a normal switch.
							layout.SetSubLayout(oldSubLayout, true);
						}
					}
				}
			}
			EndUpdate();
			UpdateAll();
			FirePaneEvent(paneToShow, PaneEventArgs.ChangeType.Visibility);
		}

		/// <summary>
		/// List form of ShowInAllLayouts, using one bracket and one final relayout. Floated panes
		/// only get their floating window and leave the dock. Every listed pane gets a visibility
		/// event at the end.
		/// </summary>
		internal void ShowInAllLayouts(List<Pane> panesToShow)
		{
			BeginUpdate();

			foreach (Pane paneToShow in panesToShow)
			{
				if (paneToShow.ActiveState is FloatingPaneState)
				{
					ShowFloatingPane(paneToShow);
					RemovePaneFromDockedList(paneToShow);
					continue;
				}

				RemovePaneFromDockedList(paneToShow);

				foreach (Layout layout in _layouts.Values)
				{
					Window window;
					WindowList windowList;
					if (layout.WindowList.Find(paneToShow, out window, out windowList))
					{
						if (window.Pane.MaintainSizePerSubLayout)
						{
							windowList.UpdateSplitterVisibilities(); // (we might have floated down the only pane that has tabs...)
							windowList.Show(window);
						}
						else
						{
							//	1. Set to Subname = Default
							//	2. Show
							//	3. Save tabs/splitters for subname "default"
							//	4. Re set to active subname

							string oldSubLayout = layout.SubLayout;
							if (oldSubLayout != "Default")
							{
								layout.WindowList.UpdateAll();
								layout.SaveSubLayout();
								Layout.DuringTemporalSubLayoutSwitch = true;
								layout.SetSubLayout("Default", true); // default
								Layout.DuringTemporalSubLayoutSwitch = false;
							}
							windowList.UpdateSplitterVisibilities();
							windowList.Show(window);
							layout.WindowList.UpdateAll();
							layout.SaveSubLayout();

							if (oldSubLayout != "Default")
							{
								layout.SetSubLayout(oldSubLayout, true);
							}
						}
					}
				}
			}
			EndUpdate();
			UpdateAll();
			foreach (Pane pane in panesToShow)
				FirePaneEvent(pane, PaneEventArgs.ChangeType.Visibility);
		}

		internal void Hide(List<Pane> panesToHide)
		{
			// Collects only panes whose visibility actually changed: floated panes whose floating
			// window was visible, and panes whose window was visible in the active layout. Panes
			// routed to HideInAllLayouts get their event from that method instead.
			List<Pane> visibleStateChanged = new List<Pane>();
			BeginUpdate();
			foreach (Pane pane in panesToHide)
			{
				if (pane.MaintainVisibilityForAllLayouts && !RestoringLayoutFromRegistry)
					HideInAllLayouts(pane);
				else if (pane.ActiveState is FloatingPaneState)
				{
					if (pane.FloatedState.FloatingPane != null && pane.FloatedState.FloatingPane.Visible)
						visibleStateChanged.Add(pane);
					HideFloatingPane(pane);
					RemovePaneFromDockedList(pane);
				}
				else
				{
					RemovePaneFromDockedList(pane);

					Window window;
					WindowList windowList;
					if (ActiveLayout.WindowList.Find(pane, out window, out windowList) && window.Visible)
					{
						windowList.Hide(window);
						visibleStateChanged.Add(pane);
					}
				}
			}
			EndUpdate();
			UpdateAll();

			foreach (Pane pane in visibleStateChanged)
				FirePaneEvent(pane, PaneEventArgs.ChangeType.Visibility);
		}

		/// <summary>
		/// Hiding counterpart of ShowInAllLayouts. The pane's controls are hidden once. In each
		/// layout that holds it, splitter visibilities are updated before the hide. Panes without
		/// MaintainSizePerSubLayout are hidden while that layout is on "Default", which is then
		/// saved, and the previous sub-layout is then reapplied.
		/// </summary>
		public void HideInAllLayouts(Pane paneToHide)
		{
			if (paneToHide.ActiveState is FloatingPaneState)
			{
				HideFloatingPane(paneToHide);
				FirePaneEvent(paneToHide, PaneEventArgs.ChangeType.Visibility);
				RemovePaneFromDockedList(paneToHide);
				return;
			}
			RemovePaneFromDockedList(paneToHide);
			paneToHide.HideAllControls();
			BeginUpdate();
			foreach (Layout layout in _layouts.Values)
			{
				Window window;
				WindowList windowList;
				if (layout.WindowList.Find(paneToHide, out window, out windowList))
				{
					windowList.UpdateSplitterVisibilities(); // (we might have floated down the only pane that has tabs...)
					if (window.Pane.MaintainSizePerSubLayout)
					{
						windowList.Hide(window);
						layout.WindowList.UpdateAll();
					}
					else
					{
						//	1. Set to Subname = Default
						//	2. Hide
						//	3. Save tabs/splitters for subname "default"
						//	4. Re set to active subname
						string oldSubLayout = layout.SubLayout;
						if (oldSubLayout != "Default")
						{
							layout.WindowList.UpdateAll();
							layout.SaveSubLayout();
							Layout.DuringTemporalSubLayoutSwitch = true;
							layout.SetSubLayout("Default", true); // default
							Layout.DuringTemporalSubLayoutSwitch = false;
						}
						windowList.Hide(window);
						layout.WindowList.UpdateAll();
						layout.SaveSubLayout();

						if (oldSubLayout != "Default")
						{
							layout.SetSubLayout(oldSubLayout, true);
						}
					}
				}
			}
			EndUpdate();
			UpdateAll();
			FirePaneEvent(paneToHide, PaneEventArgs.ChangeType.Visibility);
		}

		/// <summary>
		/// List form of HideInAllLayouts, using one bracket and one final relayout. Floated panes
		/// only lose their floating window and leave the dock, and every listed pane gets a
		/// visibility event at the end.
		/// </summary>
		internal void HideInAllLayouts(List<Pane> panesToHide)
		{
			BeginUpdate();
			foreach (Pane paneToHide in panesToHide)
			{
				if (paneToHide.ActiveState is FloatingPaneState)
				{
					HideFloatingPane(paneToHide);
					RemovePaneFromDockedList(paneToHide);
					continue;
				}
				RemovePaneFromDockedList(paneToHide);

				foreach (Layout layout in _layouts.Values)
				{
					Window window;
					WindowList windowList;
					if (layout.WindowList.Find(paneToHide, out window, out windowList))
					{
						windowList.UpdateSplitterVisibilities(); // (we might have floated down the only pane that has tabs...)
						if (window.Pane.MaintainSizePerSubLayout)
						{
							windowList.Hide(window);
							UpdateAll(layout);
						}
						else
						{
							//	1. Set to Subname = Default
							//	2. Hide
							//	3. Save tabs/splitters for subname "default"
							//	4. Re set to active subname
							string oldSubLayout = layout.SubLayout;
							if (oldSubLayout != "Default")
							{
								layout.WindowList.UpdateAll();
								layout.SaveSubLayout();
								Layout.DuringTemporalSubLayoutSwitch = true;
								layout.SetSubLayout("Default", true); // default
								Layout.DuringTemporalSubLayoutSwitch = false;
							}
							windowList.Hide(window);
							layout.WindowList.UpdateAll();
							layout.SaveSubLayout();

							if (oldSubLayout != "Default")
							{
								layout.SetSubLayout(oldSubLayout, true);
							}
						}
					}
				}
			}
			EndUpdate();
			UpdateAll();
			foreach (Pane pane in panesToHide)
				FirePaneEvent(pane, PaneEventArgs.ChangeType.Visibility);
		}

		/// <summary>
		/// When the pane has no floating window yet, or is not in floated state, it is floated with
		/// FloatPane(false) instead. Otherwise its existing floating window is made visible.
		/// </summary>
		internal void ShowFloatingPane(Pane paneToShow)
		{
			if (paneToShow.FloatedState.FloatingPane == null || paneToShow.ActiveState != paneToShow.FloatedState)
			{
				paneToShow.FloatPane(false);
				return;
			}

			paneToShow.FloatedState.FloatingPane.Visible = true;
		}
		/// <summary>
		/// Does nothing when there is no floating window. Otherwise the pane's controls are hidden
		/// before the window itself.
		/// </summary>
		private void HideFloatingPane(Pane paneToHide)
		{
			if (paneToHide.FloatedState.FloatingPane != null)
			{
				paneToHide.HideAllControls();
				paneToHide.FloatedState.FloatingPane.Visible = false;
			}
		}

		/// <summary>
		/// Non-floating panes are ignored. For a floating pane, the floated state is exited only
		/// when a floating window exists, but the location event fires in either case.
		/// </summary>
		public void Unfloat(Pane paneToUnfloat)
		{
			if (!(paneToUnfloat.ActiveState is FloatingPaneState))
				return;

			if (paneToUnfloat.FloatedState.FloatingPane != null)
				paneToUnfloat.FloatedState.ExitState();

			FirePaneEvent(paneToUnfloat, PaneEventArgs.ChangeType.Location);
		}

		/// <summary>
		/// Removes the pane from every layout's window list by floating it. Inactive layouts are
		/// re-laid and have their default state updated only for panes kept visible across layouts;
		/// the final UpdateAll re-lays the active one. A pane that is already floating is only
		/// removed from the dock.
		/// </summary>
		internal void FloatInAllLayout(Pane paneToFloat)
		{
			if (paneToFloat.ActiveState is FloatingPaneState)
			{
				if (RemovePaneFromDockedList(paneToFloat))
					UpdateAll();
				return;
			}
			BeginUpdate();
			RemovePaneFromDockedList(paneToFloat);
			foreach (Layout layout in _layouts.Values)
			{
				layout.WindowList.FloatPane(paneToFloat);

				if (layout != _activeLayout && paneToFloat.MaintainVisibilityForAllLayouts)
				{
					layout.WindowList.UpdateAll();
					layout.UpdateDefaultState();
				}
			}
			EndUpdate();
			UpdateAll();
			FirePaneEvent(paneToFloat, PaneEventArgs.ChangeType.Location);
		}

		/// <summary>
		/// Acts only once the pane is in docked state. The active layout shows it through Show,
		/// which can route it to ShowInAllLayouts. Each other layout restores it into its window
		/// list, and is re-laid only when the pane is kept visible across layouts.
		/// </summary>
		internal void UnFloatInAllLayout(Pane pane)
		{
			if (pane.ActiveState is DockedPaneState)
			{
				BeginUpdate();
				foreach (Layout layout in _layouts.Values)
				{
					if (layout == ActiveLayout)
					{
						Show(pane);
					}
					else
					{
						layout.WindowList.RestoreFloatingPane(pane);

						if (pane.MaintainVisibilityForAllLayouts)
						{
							layout.WindowList.UpdateAll();
							layout.UpdateDefaultState();
						}
					}
				}
				EndUpdate();
				UpdateAll();
				FirePaneEvent(pane, PaneEventArgs.ChangeType.Location);
			}
		}

		/// <summary>
		/// Unlike SyncFloatingPanes, this touches only this manager's panes, and only those that
		/// are floating and have a floating window.
		/// </summary>
		public void CloseAllFloatingPanes()
		{
			foreach (Pane pane in Panes)
				if (pane.ActiveState is FloatingPaneState && pane.FloatedState.FloatingPane != null)
					pane.FloatedState.CloseFloatingPane();
		}

		/// <summary>
		/// Sets the pane window's size along its list's direction and keeps its position. In a
		/// horizontal list, newSize 300 gives width 300 and the old height; otherwise it gives
		/// height 300. Nothing happens if the active layout does not hold the pane.
		/// </summary>
		public void Resize(Pane paneToResize, int newSize)
		{
			WindowList windowList;
			Window window;
			if (_activeLayout.WindowList.Find(paneToResize, out window, out windowList))
			{
				if (windowList.IsHorizontal)
					window.setRectangle(window.X, window.Y, newSize, window.Height);
				else
					window.setRectangle(window.X, window.Y, window.Width, newSize);

				UpdateAll();
			}
		}

		public void UpdateAll()
		{
			UpdateAll(_activeLayout);
		}

		/// <summary>
		/// Activates each layout in turn by name, so each one goes through the full path that
		/// leaves navigator mode and saves sub-layouts. It then reactivates the layout that was
		/// active before.
		/// </summary>
		public void UpdateAllLayouts()
		{
			Layout oldLayout = _activeLayout;
			foreach (Layout layout in _layouts.Values)
			{
				ActivateLayout(layout.Name);
				UpdateAll();
			}
			if (oldLayout != null)
				ActivateLayout(oldLayout.Name);
		}

		/// <summary>
		/// Fits a layout's window list into the client area minus the dock strips. It returns early
		/// while updating, after disposal, or when either dimension is zero. Example: an 800 by 600
		/// control with a visible bottom button and no side docks gives the list the rectangle (0,
		/// 0, 800, 580). For the active layout it also brackets its own work, turns control updates
		/// on, restores window positions and repaints.
		/// </summary>
		protected void UpdateAll(Layout layout)
		{
			if (IsUpdating)
			{
				return;
			}
			if (IsDisposed)
			{
				return;
			}
			if (Width == 0 || Height == 0)
			{
				return;
			}

			if (layout == _activeLayout)
				BeginUpdate();

			int top = 0;
			// Side margins count any entry in the side lists. The bottom margin counts only bottom
			// panes that the active layout holds.
			int left = _dockedLeft.Count == 0 ? 0 : dockSize;
			int right = _dockedRight.Count == 0 ? 0 : dockSize;
			int bottom = !HasVisibleDockedPane ? 0 : dockSize;

			layout.WindowList.setRectangle(left, top, Width - (left + right), Height - (top + bottom));
			layout.WindowList.UpdateAll();
			if (layout == _activeLayout)
			{
				Layout.EnableControlUpdate = true;
				layout.WindowList.Restore();
				Invalidate();
				EndUpdate();
			}
		}

		/// <summary>
		/// True when at least one bottom-docked pane belongs to the active layout. Entries for
		/// panes of other layouts stay in the list, but they take no space and get no button.
		/// </summary>
		private bool HasVisibleDockedPane
		{
			get
			{
				foreach (DockedPane dockedPane in _dockedBottom)
					if (_activeLayout.HasPane(dockedPane.Pane))
						return true;
				return false;
			}
		}

		public int Version
		{
			get{return _version;}
			set{_version = value;}
		}
		private int _minorVersion;

		private int MinorVersion
		{
			get { return _minorVersion; }
			set { _minorVersion = value; }
		}

		/// <summary>
		/// Replaces the whole "WindowManager" subtree under root. Any failure while deleting the
		/// old subtree is swallowed. A new key then gets Version and the V1 data. Errors while
		/// writing go to the console and are not rethrown. Each layout's pending DockedPanes and
		/// UndockedPanes lists are emptied first.
		/// </summary>
		public void SaveToRegistry(string root)
		{
			foreach (Layout layout in _layouts.Values)
			{
				SyncDockedPanes(layout);
				layout.DockedPanes.Clear();
				layout.UndockedPanes.Clear();
			}

			Melmedex.Utilities.Registry.RegistryKey parentKey = Melmedex.Utilities.Registry.Registry.CreateKey(root);

			try
			{
				parentKey.DeleteSubKeyRecursive("WindowManager");
			}
			catch
			{
			}

			try
			{
				Melmedex.Utilities.Registry.RegistryKey winMgrKey = parentKey.CreateSubKey("WindowManager");
				winMgrKey.SetValue("Version", Version);

				SaveToRegistryV1(winMgrKey);

				winMgrKey.Close();
				parentKey.Close();
			}
			catch (Exception e)
			{
				System.Console.WriteLine("WindowManager Exception during save:");
				System.Console.WriteLine(e.Message);
				System.Console.WriteLine(e.StackTrace);
			}
		}

		/// <summary>
		/// Raised by InitFromRegistryV1 while layouts load. While it is set, Show and Hide treat
		/// panes kept visible across layouts like ordinary panes, instead of changing every layout.
		/// </summary>
		internal bool RestoringLayoutFromRegistry
		{
			get { return _restoringLayoutFromRegistry; }
			set { _restoringLayoutFromRegistry = value; }
		}

		private bool _restoringLayoutFromRegistry = false;

		/// <summary>
		/// Set when a layout's InitFromRegistry or InitPredefinedLayout returns false. The public
		/// loaders then call Registry.Save.
		/// </summary>
		internal bool InvalidWindowState
		{
			get
			{
				return _invalidWindowState;
			}
		}
		private bool _invalidWindowState = false;

		/// <summary>
		/// Loads everything saved under root and returns quietly when the root or "WindowManager"
		/// key is missing. A stored version that differs from Version skips the load with a console
		/// message. The registry is saved afterwards when any layout failed to load.
		/// </summary>
		public void InitFromRegistry(string root)
		{
			foreach (Layout layout in _layouts.Values)
			{
				SyncDockedPanes(layout);
				layout.DockedPanes.Clear();
				layout.UndockedPanes.Clear();
			}

			Melmedex.Utilities.Registry.RegistryKey parentKey = Melmedex.Utilities.Registry.Registry.TryOpenKey(root);
			if (parentKey != null)
			{
				Melmedex.Utilities.Registry.RegistryKey winMgrKey = parentKey.TryOpenSubKey("WindowManager");
				if (winMgrKey != null)
				{
					if (winMgrKey.GetInt32Value("Version") == Version)
						InitFromRegistryV1(winMgrKey);
					else
						System.Console.WriteLine("Unknown window manager registry version. Skipping load...");

					winMgrKey.Close();
				}
				parentKey.Close();
				if (InvalidWindowState)
					Melmedex.Utilities.Registry.Registry.Save();
			}
		}
		/// <summary>
		/// Like InitFromRegistry(root), but restores only the layout named layoutName. Pane,
		/// navigator and dock data are still loaded in full.
		/// </summary>
		public void InitFromRegistry(string root, string layoutName)
		{
			Melmedex.Utilities.Registry.RegistryKey parentKey = Melmedex.Utilities.Registry.Registry.OpenKey(root);
			Melmedex.Utilities.Registry.RegistryKey winMgrKey = parentKey.OpenSubKey("WindowManager");
			if (winMgrKey.GetInt32Value("Version") == Version)
				InitFromRegistryV1(winMgrKey, layoutName);
			else
				System.Console.WriteLine("Unknown window manager registry version. Skipping load...");

			winMgrKey.Close();
			parentKey.Close();

			if (InvalidWindowState)
				Melmedex.Utilities.Registry.Registry.Save();
		}
		/// <summary>
		/// Loads only when a subkey named after the workpage exists under "WindowManager", and then
		/// restores the layout with that name. The workpage key serves only as that check and is
		/// closed at the end.
		/// </summary>
		public void InitFromRegistryForNewWorkpage(string root, string workpage)
		{
			Melmedex.Utilities.Registry.RegistryKey parentKey = Melmedex.Utilities.Registry.Registry.OpenKey(root);
			if (parentKey == null)
				return;
			Melmedex.Utilities.Registry.RegistryKey winMgrKey = parentKey.OpenSubKey("WindowManager");
			if (winMgrKey == null)
				return;
			Melmedex.Utilities.Registry.RegistryKey workpageKey = winMgrKey.TryOpenSubKey(workpage);
			if (workpageKey == null)
				return;
			if (winMgrKey.GetInt32Value("Version") == Version)
				InitFromRegistryV1(winMgrKey, workpage);
			else
				System.Console.WriteLine("Unknown window manager registry version. Skipping load...");
			workpageKey.Close();
			winMgrKey.Close();
			parentKey.Close();

			if (InvalidWindowState)
				Melmedex.Utilities.Registry.Registry.Save();
		}

		/// <summary>
		/// Writes four parts in order: per-pane settings under "AllPanes", navigator options under
		/// "NavigatorState", each layout through Layout.SaveToRegistry, and the bottom dock order
		/// under "DockedPanes".
		/// </summary>
		private void SaveToRegistryV1(Melmedex.Utilities.Registry.RegistryKey winMgrKey)
		{
			// If we are in nav mode, but we have not been able to bring focus to the
			// layout manager, we will have inconsistant data in the registry...
			if (Melmedex.UI.Toolkit.Window.MainWindow.NavMode)
			{
				foreach (Pane pane in Panes)
				{
					if (pane.ActiveState is NavigatorState)
					{
						Show((pane.ActiveState as NavigatorState).HiddenPanes);
						break;
					}
				}
			}

			// Save pane info
			Melmedex.Utilities.Registry.RegistryKey paneKey = winMgrKey.CreateSubKey("AllPanes");
			foreach (Pane pane in Panes)
			{
				Melmedex.Utilities.Registry.RegistryKey subKey = paneKey.CreateSubKey(pane.Name);
				subKey.SetValue("HorizontalScaleOnResize", pane.HorizontalScaleOnResize);
				subKey.SetValue("VerticalScaleOnResize", pane.VerticalScaleOnResize);
				subKey.SetValue("FloatingX", pane.FloatingLocation.X);
				subKey.SetValue("FloatingY", pane.FloatingLocation.Y);
				subKey.SetValue("FloatingWidth", pane.FloatingSize.Width);
				subKey.SetValue("FloatingHeight", pane.FloatingSize.Height);
				subKey.SetValue("FloatingState", pane.FloatingWindowState.ToString());
				// Stores the floating window's visibility, or false when the pane has no floating
				// window. InitPane reads it back only for panes saved as floating.
				subKey.SetValue("Visible", pane.FloatedState != null && pane.FloatedState.FloatingPane != null && pane.FloatedState.FloatingPane.Visible);
				subKey.SetValue("VisibleControls", pane.VisibleControls);
				// A pane in none of these three states gets no ActiveState value.
				if (pane.ActiveState is NavigatorState)
					subKey.SetValue("ActiveState", "Navigator");
				else if (pane.ActiveState is FloatingPaneState)
					subKey.SetValue("ActiveState", "Floating");
				else if (pane.ActiveState is DockedPaneState)
					subKey.SetValue("ActiveState", "Docked");
				subKey.Close();
			}
			paneKey.Close();

			Melmedex.Utilities.Registry.RegistryKey navKey = winMgrKey.CreateSubKey("NavigatorState");
			foreach (Pane pane in Panes)
			{
				// Navigator options come only from the pane named "ProjectPane". If this manager
				// has no such pane, the key is created empty.
				if (pane.Name != "ProjectPane")
					continue;

				navKey.SetValue("ShowMenuBars", pane.NavigatorState.ShowMenuBars);
				navKey.SetValue("ShowStatusBar", pane.NavigatorState.ShowStatusBar);
				navKey.SetValue("ShowToolBars", pane.NavigatorState.ShowToolBars);
				navKey.SetValue("AlwaysOnTop", pane.AlwaysOnTop);
				navKey.SetValue("KeepOpen", !pane.Autohide);
				break;
			}
			navKey.Close();

			// Save all layouts
			foreach (System.Collections.Generic.KeyValuePair<string, Layout> entry in _layouts)
				entry.Value.SaveToRegistry(winMgrKey);

			// Save dock info
			Melmedex.Utilities.Registry.RegistryKey dockKey = winMgrKey.CreateSubKey("DockedPanes");
			// Order numbers follow the list and start at 0, so three docked panes are saved as 0,
			// 1 and 2. Entries are written whichever layout they belong to.
			int order = 0;
			foreach (DockedPane dockedPane in _dockedBottom)
			{
				Melmedex.Utilities.Registry.RegistryKey subKey = dockKey.CreateSubKey(dockedPane.Pane.Name);
				subKey.SetValue("DockedOrder", order++);
				subKey.Close();
			}
			dockKey.Close();

			// If we are in nav mode, we have to hide the panes again after save...
			if (Melmedex.UI.Toolkit.Window.MainWindow.NavMode)
			{
				foreach (Pane pane in Panes)
				{
					if (pane.ActiveState is NavigatorState)
					{
						Hide((pane.ActiveState as NavigatorState).HiddenPanes);
						break;
					}
				}
			}
		}
		private void InitFromRegistryV1(Melmedex.Utilities.Registry.RegistryKey winMgrKey)
		{
			InitFromRegistryV1(winMgrKey, null);
		}
		/// <summary>
		/// Reads in a fixed order: pane settings, navigator options, layouts with
		/// RestoringLayoutFromRegistry set, then the bottom dock order, and only at the end floats
		/// the panes saved as floating. A null or empty layoutName loads every layout; otherwise
		/// only the matching key is loaded. Only the active layout's window list is restored.
		/// </summary>
		private void InitFromRegistryV1(Melmedex.Utilities.Registry.RegistryKey winMgrKey, string layoutName)
		{
			// Reset so that InvalidWindowState reflects only this load.
			_invalidWindowState = false;
			System.Collections.Generic.Dictionary<Pane, WindowState> floatingPanes = new System.Collections.Generic.Dictionary<Pane, WindowState>();
			System.Collections.Generic.List<Pane> floatingPanesToHide = new System.Collections.Generic.List<Pane>();

			// Load all panes' info
			Melmedex.Utilities.Registry.RegistryKey paneKey = winMgrKey.TryOpenSubKey("AllPanes");
			if (paneKey != null)
			{
				foreach (Pane pane in Panes)
				{
					Melmedex.Utilities.Registry.RegistryKey subKey = paneKey.TryOpenSubKey(pane.Name);
					if (subKey != null)
					{
						bool floating;
						bool visibleWhenFloating;
						InitPane(pane, subKey, out floating, out visibleWhenFloating);
						if (floating)
						{
							// floatingPanes holds every pane saved as floating.
							// floatingPanesToHide holds those whose floating window was visible at
							// save time.
							floatingPanes.Add(pane, pane.FloatingWindowState);
							if (visibleWhenFloating)
								floatingPanesToHide.Add(pane);
						}
						subKey.Close();
					}
				}
				paneKey.Close();
			}

			Melmedex.Utilities.Registry.RegistryKey navKey = winMgrKey.TryOpenSubKey("NavigatorState");
			if (navKey != null)
			{
				Pane projectPane = Pane.GetPaneByName("ProjectPane");
				if (projectPane != null)
				{
					projectPane.NavigatorState.ShowMenuBars = navKey.GetBoolValue("ShowMenuBars");
					projectPane.NavigatorState.ShowStatusBar = navKey.GetBoolValue("ShowStatusBar");
					projectPane.NavigatorState.ShowToolBars = navKey.GetBoolValue("ShowToolBars");
					projectPane.AlwaysOnTop = navKey.GetBoolValue("AlwaysOnTop");
					projectPane.Autohide = !navKey.GetBoolValue("KeepOpen");
				}
				navKey.Close();
			}

			RestoringLayoutFromRegistry = true;
			foreach (System.Collections.Generic.KeyValuePair<string, Layout> entry in _layouts)
			{
				// Load all layouts
				if (string.IsNullOrEmpty(layoutName) || layoutName == entry.Key)
				{
					// A false result from any layout marks the window state invalid, and the
					// public loaders then save the registry.
					if (!entry.Value.InitFromRegistry(winMgrKey))
						_invalidWindowState = true;

					// Restore positions and sizes of windows
					if (entry.Value == _activeLayout)
						entry.Value.WindowList.Restore();
				}
			}
			// Controls of the other layouts are hidden once every selected layout has loaded.
			HideControlsFromNonActiveLayouts();
			RestoringLayoutFromRegistry = false;

			Dictionary<int, Pane> dockedPanes = new Dictionary<int, Pane>();

			// Load dock info
			Melmedex.Utilities.Registry.RegistryKey dockKey = winMgrKey.TryOpenSubKey("DockedPanes");
			if (dockKey != null)
			{
				foreach (Pane pane in Panes)
				{
					Melmedex.Utilities.Registry.RegistryKey subKey = dockKey.TryOpenSubKey(pane.Name);
					if (subKey != null)
					{
						// If reading the order throws, that pane is left out of the dock.
						try
						{
							dockedPanes[subKey.GetInt32Value("DockedOrder")] = pane;
						}
						catch
						{
						}
						subKey.Close();
					}
				}
				dockKey.Close();
			}

			// Rebuilds the bottom dock order from the saved DockedOrder values, taken in ascending
			// order, so gaps in the saved orders are skipped. Two panes with the same order
			// collapse into one dictionary entry, the later pane winning.
			List<Pane> _dockedPanes = new List<Pane>();
			List<int> savedOrders = new List<int>(dockedPanes.Keys);
			savedOrders.Sort();
			foreach (int savedOrder in savedOrders)
				_dockedPanes.Add(dockedPanes[savedOrder]);

			// The dock list is replaced, not merged. Each new DockedPane takes its visible
			// controls and header from the pane as it is at this point.
			_dockedBottom.Clear();
			foreach (Pane pane in _dockedPanes)
				_dockedBottom.Add(new DockedPane(pane));

			// With all the dock info read and the layouts set up, we finally
			// take the floating panes and float them
			foreach (KeyValuePair<Pane, WindowState> keyValuePair in floatingPanes)
			{
				// Every pane saved as floating is floated again. Those whose window was not
				// visible at save time are then hidden, so they return floating but out of view.
				keyValuePair.Key.FloatPane(false);
				if (!floatingPanesToHide.Contains(keyValuePair.Key))
					HideFloatingPane(keyValuePair.Key);
			}
		}
		/// <summary>
		/// Loads the named layout, or every layout when layoutName is null or empty, through
		/// Layout.InitPredefinedLayout. Unlike the other loaders, it does no version check and
		/// loads no pane or dock data. A missing root or "WindowManager" key returns quietly.
		/// </summary>
		public void InitPredefinedLayout(string root, string layoutName)
		{
			_invalidWindowState = false;
			Melmedex.Utilities.Registry.RegistryKey parentKey = Melmedex.Utilities.Registry.Registry.TryOpenKey(root);
			if (parentKey == null)
				return;
			Melmedex.Utilities.Registry.RegistryKey winMgrKey = parentKey.TryOpenSubKey("WindowManager");
			if (winMgrKey == null)
				return;

			foreach (KeyValuePair<string, Layout> entry in _layouts)
			{
				// Load all layouts
				if (string.IsNullOrEmpty(layoutName) || layoutName == entry.Key)
				{
					if (!entry.Value.InitPredefinedLayout(winMgrKey))
						_invalidWindowState = true;
				}
			}

			winMgrKey.Close();
			parentKey.Close();

			if (InvalidWindowState)
				Melmedex.Utilities.Registry.Registry.Save();
		}

		/// <summary>
		/// Restores one pane's settings from the "AllPanes" data under registryRoot when the stored
		/// version matches. The floating status read there is discarded, so the pane is not
		/// floated.
		/// </summary>
		public void InitPane(Pane pane, string registryRoot)
		{
			Melmedex.Utilities.Registry.RegistryKey parentKey = Melmedex.Utilities.Registry.Registry.TryOpenKey(registryRoot);
			if (parentKey == null)
				return;
			Melmedex.Utilities.Registry.RegistryKey winMgrKey = parentKey.TryOpenSubKey("WindowManager");
			if (winMgrKey == null)
				return;

			if (winMgrKey.GetInt32Value("Version") == Version)
			{
				Melmedex.Utilities.Registry.RegistryKey paneKey = winMgrKey.TryOpenSubKey("AllPanes");
				if (paneKey != null)
				{
					Melmedex.Utilities.Registry.RegistryKey subKey = paneKey.TryOpenSubKey(pane.Name);
					if (subKey != null)
					{
						bool floating;
						bool visibleWhenFloating;
						InitPane(pane, subKey, out floating, out visibleWhenFloating);
						subKey.Close();
					}
					paneKey.Close();
				}
			}
			winMgrKey.Close();
			parentKey.Close();
		}


		/// <summary>
		/// Copies scale flags, floating position, size and window state from a pane key. When
		/// StartFloatingPaneInNormalState is set, Normal replaces the saved state. Otherwise the
		/// saved state is parsed with Enum.Parse, which throws for a name that is not a WindowState
		/// member. visibleWhenFloating is read only when ActiveState is "Floating".
		/// </summary>
		private void InitPane(Pane pane, Melmedex.Utilities.Registry.RegistryKey paneKey, out bool floating, out bool visibleWhenFloating)
		{
			pane.HorizontalScaleOnResize = paneKey.GetBoolValue("HorizontalScaleOnResize");
			pane.VerticalScaleOnResize = paneKey.GetBoolValue("VerticalScaleOnResize");
			int x = paneKey.GetInt32Value("FloatingX");
			int y = paneKey.GetInt32Value("FloatingY");
			int width = paneKey.GetInt32Value("FloatingWidth");
			int height = paneKey.GetInt32Value("FloatingHeight");
			pane.FloatingLocation = new Drawing.Point(x, y);
			pane.FloatingSize = new Drawing.Size(width, height);
			string sFloatState = paneKey.GetStringValue("FloatingState");
			if (!StartFloatingPaneInNormalState)
				pane.FloatingWindowState = (Melmedex.UI.Toolkit.WindowState)Enum.Parse(typeof(Melmedex.UI.Toolkit.WindowState), sFloatState);
			else
				pane.FloatingWindowState = Melmedex.UI.Toolkit.WindowState.Normal;
			string state = paneKey.GetStringValue("ActiveState");
			floating = state == "Floating";
			if (floating)
				visibleWhenFloating = paneKey.GetBoolValue("Visible");
			else
				visibleWhenFloating = false;
		}

		/// <summary>
		/// Passes state to every non-Default layout whose name matches the parsed name. The
		/// sub-layout name is rebuilt from the parsed sub-layout and context id.
		/// </summary>
		internal void ImportLayoutState(string fullLayoutName, object state)
		{
			string name;
			string subLayout;
			string persistContextId;
			LayoutName.Parse(fullLayoutName, out name, out subLayout, out persistContextId);

			foreach (Layout layout in AllLayouts)
			{
				if (name == layout.Name)
					layout.ImportLayoutState(LayoutName.BuildSubLayoutName(subLayout, persistContextId), state);
			}
		}

		////////////////////////////// Base Overrides /////////////////////////////

		override public void Dispose()
		{
			// Panes are disposed before the base control, from a list built up front rather than
			// from the lazy Panes sequence.
			List<Pane> panes = new List<Pane>(Panes);
			foreach (Pane pane in panes)
				pane.Dispose();

			base.Dispose();
		}

		/// <summary>
		/// Called when the size of our container has been changed.
		/// </summary>
		protected override void OnSizeChanged(SizeChangedEventArgs args)
		{
			// Re-lays the active layout on every size change. UpdateAll itself ignores a zero
			// width or height.
			UpdateAll();
		}

		protected override void OnMouseLeave(EventArgs args)
		{
			// Without a visible bottom button there is nothing to unhighlight or repaint.
			if (!HasVisibleDockedPane)
			{
				return;
			}
			// Clears every highlight and repaints only the bottom band, which is dockSize pixels
			// tall.
			foreach (DockedPane dockedPane in _dockedBottom)
				dockedPane.Highlighted = false;
			Invalidate(new Drawing.Rectangle(0, Height - dockSize, Width, dockSize));
		}

		protected override void OnMouseMove(MouseEventArgs args)
		{
			if (!HasVisibleDockedPane)
			{
				return;
			}
			// Recomputes each highlight from the bounds of the last paint, then repaints the
			// bottom band.
			foreach (DockedPane dockedPane in _dockedBottom)
				dockedPane.Highlighted = dockedPane.Bounds.Contains(args.Location);
			Invalidate(new Drawing.Rectangle(0, Height - dockSize, Width, dockSize));
		}

		protected override void OnMouseDown(MouseEventArgs args)
		{
			// Only clicks in the bottom band count: with Height 600 and dockSize 20, Y must be
			// greater than 580. The first active-layout button whose bounds contain the point is
			// undocked.
			if (args.Y > Height - dockSize)
			{
				foreach (DockedPane dockedPane in _dockedBottom)
				{
					if (_activeLayout.HasPane(dockedPane.Pane))
					{
						if (dockedPane.Bounds.Contains(args.Location))
						{
							UndockPane(dockedPane.Pane);
							return;
						}
					}
				}
			}
		}

		protected override void OnPaint(Melmedex.UI.Toolkit.Drawing.PaintEventArgs args)
		{
			// Buttons for the active layout's bottom-docked panes are laid out left to right, each
			// starting where the previous one's measured width ended. With Height 600, y is 579,
			// the buttons start at 583 and the separator line is at 580.
			int x = Left;
			int y = Height - (dockSize + 1);

			foreach (DockedPane pane in _dockedBottom)
			{
				if (_activeLayout.HasPane(pane.Pane))
				{
					int width;
					DrawDockedWindowButton(args, x, y, pane, out width);
					x += width;
				}
			}

			if (HasVisibleDockedPane)
				args.Graphics.DrawLine(Drawing.Pens.LightGray, 0, y + 1, Width - 1, y + 1);

			base.OnPaint(args);
		}

		private bool RemovePaneFromDockedList(Pane pane)
		{
			// Removes every entry for the pane and, for each, reactivates the controls saved at
			// dock time with false as the second argument. Returns true if anything was removed,
			// and callers use that to decide whether a relayout is needed.
			int removed = _dockedBottom.RemoveAll(target =>
			{
				if (target.Pane == pane)
				{
					target.Pane.ActivateControls(target.ActiveControls, false, null);
					return true;
				}
				return false;
			});
			return removed > 0;
		}

		private void SyncDockedPanes(Layout layout)
		{
		}

		/// <summary>
		/// Records a dock for every layout other than the active one. A pending undock of the pane
		/// in that layout cancels out; otherwise the pane is added to its DockedPanes.
		/// RemovePendingDockedPaneFromNonActiveLayouts does the reverse, so for a pane in neither
		/// list, a dock followed by an undock leaves both lists as they were.
		/// </summary>
		private void AddPendingDockedPaneToNonActiveLayouts(Pane pane)
		{
			foreach (Layout layout in _layouts.Values)
			{
				if (_activeLayout != layout)
				{
					if (layout.UndockedPanes.Contains(pane))
						layout.UndockedPanes.Remove(pane);
					else
						layout.DockedPanes.Add(pane);
				}
			}
		}

		private void RemovePendingDockedPaneFromNonActiveLayouts(Pane pane)
		{
			foreach (Layout layout in _layouts.Values)
			{
				if (_activeLayout != layout)
				{
					if (layout.DockedPanes.Contains(pane))
						layout.DockedPanes.Remove(pane);
					else
						layout.UndockedPanes.Add(pane);
				}
			}
		}

		private void DrawDockedWindowButton(Melmedex.UI.Toolkit.Drawing.PaintEventArgs args, int x, int y, DockedPane pane, out int width)
		{
			Melmedex.UI.Toolkit.Drawing.SizeF size = args.Graphics.MeasureString(pane.Header, Theme.ControlFont);
			// A button is the header's measured width, plus 16 pixels for the icon column before
			// the text, plus a further 8. A header 50 pixels wide gives a width of 74. The
			// rectangle drawn here becomes Bounds for hit-testing.
			width = (int)(size.Width + 16 + 8);
			if (pane.Highlighted)
			{
				using (Melmedex.UI.Toolkit.Drawing.SolidBrush highlightBrush = new Melmedex.UI.Toolkit.Drawing.SolidBrush(new Color(224, 224, 252)))
					args.Graphics.FillRoundedRectangle(highlightBrush, x, y + 4, width, dockSize, 6);
			}

			args.Graphics.DrawRoundedRectangle(Melmedex.UI.Toolkit.Drawing.Pens.Gray, x, y + 4, width, dockSize, 6);
			args.Graphics.DrawImage(pane.Pane.DockedIcon, new Drawing.Point(x + 1, y + 6));
			args.Graphics.DrawText(Melmedex.UI.Toolkit.Drawing.Pens.Black, Theme.ControlFont, new Drawing.RectangleF(x + 16, y + 4, width - 16, dockSize - 2), pane.Header);
			pane.Bounds = new Melmedex.UI.Toolkit.Drawing.Rectangle(x, y + 4, width, dockSize);
		}

		internal void Dock(Pane pane)
		{
			// A pane that already has a bottom entry is ignored, so each pane has at most one
			// entry added here.
			foreach (DockedPane dockedPane in _dockedBottom)
				if (dockedPane.Pane == pane)
					return;

			BeginUpdate();
			// The record is built before Hide, so it keeps the controls and header visible before
			// the hide. It is added to _dockedBottom only after Hide, because Hide removes the
			// pane from that list.
			DockedPane dockPane = new DockedPane(pane);

			Hide(ActiveLayout, pane);
			_dockedBottom.Add(dockPane);

			AddPendingDockedPaneToNonActiveLayouts(pane);

			EndUpdate();
			UpdateAll();
			FirePaneEvent(pane, PaneEventArgs.ChangeType.Docking);
		}

		internal void UndockPane(Pane pane)
		{
			// Show removes this entry from _dockedBottom while the loop is still running, so the
			// method returns right after. The controls saved at dock time are then activated with
			// true, using the entry still held in dockArea.
			foreach (DockedPane dockArea in _dockedBottom)
			{
				if (dockArea.Pane == pane)
				{
					BeginUpdate();
					Show(pane);
					pane.ActivateControls(dockArea.ActiveControls, true, null);

					RemovePendingDockedPaneFromNonActiveLayouts(pane);

					EndUpdate();
					UpdateAll();
					FirePaneEvent(pane, PaneEventArgs.ChangeType.Docking);
					return;
				}
			}
		}

		/// <summary>
		/// True when the pane has a bottom dock entry, whether or not the active layout holds it.
		/// </summary>
		internal bool IsPaneMinimized(Pane pane)
		{
			foreach (DockedPane dockedPane in _dockedBottom)
				if (dockedPane.Pane == pane)
					return true;
			return false;
		}

		/// <summary>
		/// Shared by all instances, and each constructor sets it to that instance's BackColor.
		/// </summary>
		public static Melmedex.Utilities.Color SplitterColor = Melmedex.Utilities.Palette.LightGray;

		/// <summary>
		/// When true, panes loaded from the registry use Normal window state instead of their saved
		/// floating state.
		/// </summary>
		public static bool StartFloatingPaneInNormalState = false;
	}
}
