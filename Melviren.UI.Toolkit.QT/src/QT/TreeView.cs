using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.QT.UtilityFunctions;
using Melmedex.UI.Toolkit.QTC;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.QT
{
	/// <summary>
	/// Tree control backed by a native tree widget. Each node gets an integer ID from _nodeList,
	/// and native callbacks report nodes only by that ID, so every lookup goes back through
	/// _nodeList.
	/// </summary>
	public class TreeView : Control, ITreeView
	{
		#region Constructor

		public TreeView() 
		{			
			// The native widget is created first because every callback registration below needs
			// _pTreeView.
			_pTreeView = QTC.TreeView.new_melviren_qt_TreeView(out _pMelvirenCtrl, _deletedDel);
			_rootNode = new QT.RootNode(this);
			_nodeList = new Id2ObjectList<TreeNode>();
			_selectedNodes = new Dictionary<int, TreeNode>();
			_selectedNodesFromLastSelectionChangedEvent = new Dictionary<int, TreeNode>(100);

			// Each delegate is kept in a field for the control's lifetime. Native code holds only
			// a function pointer, so a delegate that was not referenced here could be garbage
			// collected while the widget still calls it.
			_selectionChangedDel = new QTC.TreeView.melviren_qt_TreeView_selectionChangedEvent(OnSelectionChanged);
			QTC.TreeView.melviren_qt_TreeView_setSelectionChangedEventCallback(_pTreeView, _selectionChangedDel);

			_contextMenuDel = new QTC.TreeView.melviren_qt_TreeView_contextMenuEvent(OnBeforeShowContextMenu);
			QTC.TreeView.melviren_qt_TreeView_setContextMenuEventCallback(_pTreeView, _contextMenuDel);

			_afterExpandDel = new QTC.TreeView.melviren_qt_TreeView_afterExpand(OnAfterExpand);
			QTC.TreeView.melviren_qt_TreeView_setAfterExpandCallback(_pTreeView, _afterExpandDel);

			_afterCollapseDel = new QTC.TreeView.melviren_qt_TreeView_afterCollapse(OnAfterCollapse);
			QTC.TreeView.melviren_qt_TreeView_setAfterCollapseCallback(_pTreeView, _afterCollapseDel);

			_itemDragDel = new QTC.TreeView.melviren_qt_TreeView_itemDrag(OnItemDrag);
			QTC.TreeView.melviren_qt_TreeView_setItemDragCallback(_pTreeView, _itemDragDel);

			_itemDoubleClickedDel = new QTC.TreeView.melviren_qt_TreeView_itemDoubleClickedEvent(OnItemDoubleClicked);
			QTC.TreeView.melviren_qt_TreeView_setItemDoubleClickedEventCallback(_pTreeView, _itemDoubleClickedDel);
			// Runs only after all callbacks are registered, so events raised during initialization
			// already reach the handlers.
			InitializeControl();
		} 
		#endregion


		#region ITreeView

		/// <summary>
		/// Gets the root node of the TreeView. Nodes may be added and removed from this collection
		/// </summary>
		public ITreeNodeCollection Nodes
		{
			get  { return _rootNode.Nodes; }
		}

		/// <summary>
		/// Gets or sets if the user may select multiple nodes at a time
		/// </summary>
		public bool MultiSelect
		{
			get
			{
				CheckDisposed();
				return _multiSelect;
			}
			set
			{
				CheckDisposed();
				_multiSelect = value;
				QTC.TreeView.melviren_qt_TreeView_multiSelect(_pTreeView, _multiSelect);
			}
		}


		/// <summary>
		/// Gets and sets if check boxes are enabled for the TreeView
		/// </summary>
		public bool CheckBoxes
		{
			get
			{
				CheckDisposed();
				bool checkBoxes;
				QTC.TreeView.melviren_qt_TreeView_getCheckBoxes(_pTreeView, out checkBoxes);
				return checkBoxes;
			}
			set
			{
				CheckDisposed();
				QTC.TreeView.melviren_qt_TreeView_setCheckBoxes(_pTreeView, value);
			}
		}

		/// <summary>
		/// Gets or sets the TreeView border style
		/// </summary>
		public TreeViewBorderStyle BorderStyle
		{
			get
			{
				CheckDisposed();
				return QTC.TreeView.melviren_qt_TreeView_getBorderStyle(_pTreeView);
			}
			set
			{
				CheckDisposed();
				QTC.TreeView.melviren_qt_TreeView_setBorderStyle(_pTreeView, value);
			}
		}

		/// <summary>
		/// Gets or sets whether a scroll bar is present in the TreeView
		/// </summary>
		public bool Scrollable
		{
			get
			{
				CheckDisposed();
				bool scrollable;
				QTC.TreeView.melviren_qt_TreeView_getScrollable(_pTreeView, out scrollable);
				return scrollable;
			}
			set
			{
				CheckDisposed();
				QTC.TreeView.melviren_qt_TreeView_setScrollable(_pTreeView, value);
			}
		}

		/// <summary>
		/// Gets or sets whether context menu events are raised
		/// </summary>
		public bool ContextMenuEventsEnabled
		{
			get
			{
				return _contextMenuEventsEnabled;
			}

			set
			{
				_contextMenuEventsEnabled = value;
			}
		}

		/// <summary>
		/// Gets all currently selected nodes
		/// </summary>
		public ITreeNode[] SelectedNodes
		{
			get 
			{
				TreeNode[] tempArray = new TreeNode[_selectedNodes.Values.Count];
				_selectedNodes.Values.CopyTo(tempArray, 0);
				return tempArray;
			}
			set 
			{ 
				// Both the native selection and the local map are cleared first. Setting Selected
				// on each node then rebuilds the selection one node at a time.
				QTC.TreeView.melviren_qt_TreeView_clearSelection(_pTreeView);
				_selectedNodes.Clear();
				foreach(TreeNode treeNode in value)
				{					
					// Nodes whose ID is not in _nodeList are skipped, so nodes that were generated
					// but never added, or were already removed, cannot be selected.
					if(_nodeList.GetItem(treeNode.ID) != null)
					{
						treeNode.Selected = true;						
					}
				}
			}
		}

		/// <summary>
		/// Generates a new node that can be added to the TreeView
		/// </summary>
		public ITreeNode GenerateNode()
		{
			return new QT.TreeNode(this);
		}

		/// <summary>
		/// Generates a new node that can be added to the TreeView
		/// </summary>
		public ITreeNode GenerateNode(string text)
		{
			return new QT.TreeNode(this, text);
		}

		/// <summary>
		/// Returns the node specified at the passed Point
		/// </summary>
		public ITreeNode GetNodeAt(Point pt)
		{
			int nodeID = QTC.TreeView.melviren_qt_TreeView_getNodeAt(_pTreeView, pt);
			// -1 is the native result for a point with no node under it.
			if(nodeID == -1) return null;
			else return _nodeList.GetItem(nodeID);
		}

		
		public void EnsureTreeNodeIsInVisibleRegion(ITreeNode node)
		{			
			QTC.TreeView.melviren_qt_TreeView_ensureTreeNodeIsInVisibleRegion(_pTreeView, MiscFunctions.ITreeNodeToTreeNode(node).InternalObject);
		}

		public void ExpandAll()
		{
			QTC.TreeView.melviren_qt_TreeView_expandAll(_pTreeView);
		}

		public void BeginUpdate()
		{
			QTC.TreeView.melviren_qt_TreeView_BeginUpdate(_pTreeView);
		}

		public void EndUpdate()
		{
			QTC.TreeView.melviren_qt_TreeView_EndUpdate(_pTreeView);
		}

		/// <summary>
		/// Internally used
		/// </summary>
		/// <param name="node"></param>
		internal int GenerateID(TreeNode node)
		{
			return _nodeList.AddItem(node);
		}

		/// <summary>
		/// Internally used
		/// </summary>
		/// <param name="node"></param>
		internal void RemoveNodeFromNodeList(TreeNode node)
		{
			_nodeList.RemoveItem(node.ID);
		}
		#endregion

		#region IControl

		internal override IntPtr InternalQtControl
		{
			get
			{
				CheckDisposed();
				return _pTreeView;
			}
		}

		protected override IntPtr InternalQtDisposableObject
		{
			get {return _pTreeView;}
		}

		/// <summary>
		/// Clearing the pointer marks the control as disposed, which is what the CheckDisposed
		/// calls in the property accessors test for.
		/// </summary>
		protected override void MarkDisposed()
		{
			_pTreeView = IntPtr.Zero;
		}

		protected override void Dispose(bool explicitCall)
		{
			if(IsDisposed)
				return;

			if(explicitCall)
			{
				// only need to explicitly dispose if Nodes have not been added to the tree.
				foreach (TreeNode node in _nodeList.ObjectsToArray())
				{
					if(node != null && !node.Disposed && !node.ConnectedToTree)
					{
						node.Dispose();
					}
				}

				_selectedNodes.Clear();
				_selectedNodesFromLastSelectionChangedEvent.Clear();
				
				_rootNode = null;
				_nodeList = null;
				_selectedNodes = null;
				_selectedNodesFromLastSelectionChangedEvent = null;
				_callbackObj = null;
				_selectionChangedDel = null;
				_contextMenuDel = null;
				_afterExpandDel = null;
			}
			// The native widget is deleted on both the explicit and the finalizer path. Managed
			// state is released only on the explicit path.
			QTC.TreeView.delete_melviren_qt_TreeView(_pTreeView);
		}

		/// <summary>
		/// Sets the ToolkitCallback obj up
		/// </summary>
		/// <param name="obj"></param>
		public void SetCallbackObject(ITreeViewCallback obj)
		{
			_callbackObj = obj;
		}

		protected override IControlCallback ControlCallbackObj
		{
			get
			{
				return _callbackObj;
			}
		}

		#endregion

		#region EventHandling

		/// <summary>
		/// Called when the selected nodes change, also keeps internal track of selected nodes
		/// </summary>
		protected virtual void OnSelectionChanged(int count, IntPtr currentlySelectedNodesPtr)
		{
			// When no callback object is set, both _selectedNodes and the last-event snapshot stay
			// as they were. Selection changes made while no callback is set are therefore not
			// tracked.
			if (_callbackObj == null) return;

			// The native side passes count node IDs as a contiguous int array. With a count of 0
			// the selection becomes empty.
			int[] currentIDs = new int[count];
			Marshal.Copy(currentlySelectedNodesPtr, currentIDs, 0, count);
			
			_selectedNodes = new Dictionary<int, TreeNode>(count);
			foreach(int id in currentIDs)
			{
				// Add throws if the same ID appears twice in the array. An ID no longer in
				// _nodeList is stored with a null value.
				_selectedNodes.Add(id, _nodeList.GetItem(id));
			}

			TreeNode[] addedNodes;
			TreeNode[] removedNodes;
			DetermineSelectionChanges(out addedNodes, out removedNodes);

			// Native code can report a selection change when the set of selected IDs is the same
			// as before. Those reports are absorbed here and no event is raised.
			if(addedNodes.Length == 0 && removedNodes.Length == 0)
			{
				// No need to call the selection changed callback function if nodes were equal
				// that can happen when selection change is expected but did not really change from the users standpoint
				_selectedNodesFromLastSelectionChangedEvent = new Dictionary<int, TreeNode>(_selectedNodes);
				return;
			}

			TreeViewSelectionChangedEventArgs ete = new TreeViewSelectionChangedEventArgs();

			ete.AddedNodes = addedNodes;
			
			ete.RemovedNodes = removedNodes;
			
			TreeNode[] tempArray = new TreeNode[_selectedNodes.Count];
			_selectedNodes.Values.CopyTo(tempArray, 0);
			ete.SelectedNodes = tempArray;

			_callbackObj.OnSelectionChanged(ete);
			// The snapshot is copied after the callback so that the next event is compared against
			// what the application last saw.
			_selectedNodesFromLastSelectionChangedEvent = new Dictionary<int, TreeNode>(_selectedNodes);
		}

		/// <summary>
		/// Iterates over the smaller of the two maps. The helpers remove entries from a dictionary
		/// as they go, so the leftover entries are the nodes of the opposite kind.
		/// </summary>
		private void DetermineSelectionChanges(out TreeNode[] addedNodes, out TreeNode[] removedNodes)
		{
			if (_selectedNodes.Count > _selectedNodesFromLastSelectionChangedEvent.Count)
				DetermineSelectionChangesIterOverPreviouslySelected(out addedNodes, out removedNodes);
			else
				DetermineSelectionChangesIterOverCurrentlySelected(out addedNodes, out removedNodes);
		}

		/// <summary>
		/// Removes from _selectedNodesFromLastSelectionChangedEvent every ID that is still
		/// selected. Whatever remains is reported as removed. This consumes the snapshot, which the
		/// caller then replaces.
		/// </summary>
		private void DetermineSelectionChangesIterOverCurrentlySelected(out TreeNode[] addedNodes,
			out TreeNode[] removedNodes)
		{
			Dictionary<int, TreeNode>.Enumerator selectEnumerator = _selectedNodes.GetEnumerator();
			List<TreeNode> tempAddedNodes = new List<TreeNode>(10000);
			while (selectEnumerator.MoveNext())
			{
				int currentCheckID = selectEnumerator.Current.Key;
				if (!_selectedNodesFromLastSelectionChangedEvent.ContainsKey(currentCheckID))
				{
					tempAddedNodes.Add(selectEnumerator.Current.Value);
				}
				else
				{
					// Remove from the dictionary everything that is the same
					// so that we are left with nodes that were removed
					_selectedNodesFromLastSelectionChangedEvent.Remove(currentCheckID);
				}
			}

			addedNodes = tempAddedNodes.ToArray();
			
			// Example: previous selection {1,2,3} and current selection {2,4}. The loop adds 4 and
			// removes 2 from the snapshot, leaving {1,3} as the removed nodes.
			removedNodes = new TreeNode[_selectedNodesFromLastSelectionChangedEvent.Count];
			_selectedNodesFromLastSelectionChangedEvent.Values.CopyTo(removedNodes, 0);
		}

		/// <summary>
		/// Works on a copy of the current selection, so _selectedNodes stays intact for building
		/// SelectedNodes in the event args.
		/// </summary>
		private void DetermineSelectionChangesIterOverPreviouslySelected(out TreeNode[] addedNodes,
			out TreeNode[] removedNodes)
		{
			// Make a copy so we can remove the nodes that were the same
			Dictionary<int, TreeNode> tempCurrentlySelectedNodes = new Dictionary<int, TreeNode>(_selectedNodes);

			Dictionary<int, TreeNode>.Enumerator selectEnumerator = _selectedNodesFromLastSelectionChangedEvent.GetEnumerator();
			List<TreeNode> tempRemovedNodes = new List<TreeNode>(10000);
			while (selectEnumerator.MoveNext())
			{
				int currentCheckID = selectEnumerator.Current.Key;
				if (!tempCurrentlySelectedNodes.ContainsKey(currentCheckID))
				{
					tempRemovedNodes.Add(selectEnumerator.Current.Value);
				}
				else
				{
					// Remove from the dictionary everything that is the same
					// so that we are left with nodes that were added
					tempCurrentlySelectedNodes.Remove(currentCheckID);
				}
			}

			removedNodes = tempRemovedNodes.ToArray();

			// Example: previous selection {1} and current selection {1,5,6}. 1 is taken out of the
			// copy, so the added nodes are {5,6} and there are no removed nodes.
			addedNodes = new TreeNode[tempCurrentlySelectedNodes.Count];
			tempCurrentlySelectedNodes.Values.CopyTo(addedNodes, 0);
		}

		/// <summary>
		/// Called before the context menu shows
		/// </summary>
		protected virtual void OnBeforeShowContextMenu(int reason, int x, int y, int globalX, int globalY)
		{
			if (!_contextMenuEventsEnabled || _callbackObj == null)
				return;

			RequestedBy reqBy;
			// Native reason codes: 0 means keyboard, 1 means right mouse click, and any other
			// value is treated as unknown.
			if (reason == 0)
				reqBy = RequestedBy.KeyBoard;
			else if (reason == 1)
				reqBy = RequestedBy.MouseRightClick;
			else
				reqBy = RequestedBy.Unknown;


			TreeNode[] tempArray = new TreeNode[_selectedNodes.Count];
			_selectedNodes.Values.CopyTo(tempArray, 0);
			ITreeNode[] selectedNodes = tempArray;
			TreeViewContextMenuEventArgs tvceArgs =
				new TreeViewContextMenuEventArgs(selectedNodes, reqBy, x, y, globalX, globalY);

			_callbackObj.OnBeforeShowContextMenu(tvceArgs);
		}
		#endregion

		#region ExpandOnNodeDoubleClickSupport

		public bool ExpandNodeOnDoubleClickEnabled
		{
			get
			{
				CheckDisposed();
				return _expandOnNodeDoubleClick;
			}

			set
			{
				CheckDisposed();
				_expandOnNodeDoubleClick = value;
				QTC.TreeView.melviren_qt_TreeView_expandNodeOnDoubleClick(_pTreeView, _expandOnNodeDoubleClick);
			}
		}

		protected virtual void OnAfterExpand(int nodeID)
		{
			if (_callbackObj == null) return;

			// An ID with no node in _nodeList, such as one for a node already removed, raises no
			// event.
			TreeNode tn = _nodeList.GetItem(nodeID);
			if (tn == null) return;

			_callbackObj.OnAfterExpand(new TreeViewEventArgs(tn));
		}

		protected virtual void OnAfterCollapse(int nodeID)
		{
			if (_callbackObj == null) return;

			TreeNode tn = _nodeList.GetItem(nodeID);
			if (tn == null) return;

			_callbackObj.OnAfterCollapse(new TreeViewEventArgs(tn));
		}

		protected virtual void OnItemDrag(int nodeID, int mouseButton)
		{
			if (_callbackObj == null) return;

			TreeNode tn = _nodeList.GetItem(nodeID);
			if (tn == null) return;

			// The native mouse button code is converted to the toolkit's button value before it
			// reaches the application.
			_callbackObj.OnItemDrag(new ItemDragEventArgs(tn, MouseFunctions.ConvertQtMouseButton(mouseButton)));			
		}

		protected virtual void OnItemDoubleClicked(int x, int y, int globalX, int globalY)
		{
			if (_callbackObj == null) return;

			TreeNode[] tempArray = new TreeNode[_selectedNodes.Count];
			_selectedNodes.Values.CopyTo(tempArray, 0);
		
			// Uses the first entry of the cached selection, so the double-clicked node is
			// whichever node the selection map returns first.
			TreeViewItemDoubleClickedEventArgs doubleClickedArgs =
				new TreeViewItemDoubleClickedEventArgs(tempArray[0], x, y, globalX, globalY);

			_callbackObj.OnItemDoubleClicked(doubleClickedArgs);
		}
		#endregion
		#region fields

		private IntPtr _pTreeView;
		
		private RootNode _rootNode;
		private bool _multiSelect;

		// New selection support
		private bool _expandOnNodeDoubleClick;
		private Id2ObjectList<TreeNode> _nodeList;
		private Dictionary<int, TreeNode> _selectedNodes;
		private Dictionary<int, TreeNode> _selectedNodesFromLastSelectionChangedEvent;
		private ITreeViewCallback _callbackObj;

		private QTC.TreeView.melviren_qt_TreeView_selectionChangedEvent _selectionChangedDel;
		private QTC.TreeView.melviren_qt_TreeView_contextMenuEvent _contextMenuDel;
		private QTC.TreeView.melviren_qt_TreeView_afterExpand _afterExpandDel;
		private QTC.TreeView.melviren_qt_TreeView_afterCollapse _afterCollapseDel;
		private QTC.TreeView.melviren_qt_TreeView_itemDrag _itemDragDel;
		private QTC.TreeView.melviren_qt_TreeView_itemDoubleClickedEvent _itemDoubleClickedDel;

		private bool _contextMenuEventsEnabled;
		#endregion

	}
}
