#region Using Directives

using System;

#endregion

namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// TreeNode-like grid grouper. The row that owns this object acts as the
	/// parent and the rows in its Children collection act as child items of the
	/// parent. This hieracrhical structure allows parent rows to be expanded or
	/// collapsed; effectively showing or hiding the child rows.
	/// </summary>
	public class GridViewGroup
	{
		private GridViewRow _parent;
		private GridViewChildrenCollection _children;
		private bool _isExpanded;
		private bool _hideExpansionBoxForParent;
		private int _hieracrhyLevel;

		public GridViewGroup(GridViewRow parent)
		{
			_children = new GridViewChildrenCollection(this);
			_isExpanded = true;
			Parent = parent;
		}

		/// <summary>
		/// Parent row (the row that maintains this GridViewGroup object.
		/// </summary>
		public GridViewRow Parent
		{
			get
			{
				return _parent;
			}
			set
			{
				// Assigning the current parent again is a no-op, so the row links and level below
				// are not rebuilt.
				if (Parent == value)
					return;

				// Detach from the old parent row. When a new parent follows, whatever group that
				// row still points at is also cut loose from it.
				if (_parent != null && _parent.AssociatedGroups.ParentOf != null)
				{
					if (value != null && _parent.AssociatedGroups.ParentOf != this)
						_parent.AssociatedGroups.ParentOf.Parent = null;
					_parent.AssociatedGroups.InternalSetParentOf = null;
				}

				// A row parents at most one group, so any group the new row already parents loses
				// its parent first.
				if (value != null && value.AssociatedGroups.ParentOf != null)
				{
					value.AssociatedGroups.ParentOf.Parent = null;
					value.AssociatedGroups.InternalSetParentOf = null;
				}

				if (value != null)
					value.AssociatedGroups.InternalSetParentOf = this;

				_parent = value;

				// Level is one deeper than the group the parent belongs to. A parent outside any
				// group gives level 1, no parent gives 0.
				if (Parent != null)
					if (Parent.AssociatedGroups.MemberOf != null)
						SetHiearchyLevel(Parent.AssociatedGroups.MemberOf.HierarchyLevel + 1);
					else
						SetHiearchyLevel(1);
				else
					SetHiearchyLevel(0);
			}
		}

		/// <summary>
		/// Gets the list of child rows maintained by this group.
		/// </summary>
		public GridViewChildrenCollection Children
		{
			get
			{
				return _children;
			}
		}

		/// <summary>
		/// True if the group is expanded; false otherwise.
		/// </summary>
		public bool IsExpanded
		{
			get
			{
				return _isExpanded;
			}
		}

		/// <summary>
		/// True if the group is collapsed; false otherwise.
		/// </summary>
		public bool IsCollapsed
		{
			get
			{
				return !_isExpanded;
			}
		}

		/// <summary>
		/// True if the expansion box should be hidden for the parent; false otherwise.
		/// </summary>
		public bool HideExpansionBoxForParent
		{
			get
			{
				return _hideExpansionBoxForParent;
			}
			set
			{
				if (value == _hideExpansionBoxForParent)
					return;

				_hideExpansionBoxForParent = value;
				GridView gridView = FindAssociatedGridView();
				if (gridView != null)
					gridView.Invalidate();
			}
		}

		/// <summary>
		/// Expand the group, making the children visible.
		/// </summary>
		public void Expand()
		{
			SetIsExpanded(true);
		}

		/// <summary>
		/// Collapse the group, hiding the children.
		/// </summary>
		public void Collapse()
		{
			SetIsExpanded(false);
		}

		/// <summary>
		/// Walks up through each parent's member group and stops at a row with no member group, so
		/// a top-level group only needs itself expanded.
		/// </summary>
		internal bool IsGroupAndAllParentGroupsExpanded
		{
			get
			{
				if (!IsExpanded)
					return false;
				GridViewRow parent = Parent;
				while (parent != null)
				{
					if (parent.AssociatedGroups.MemberOf == null)
						break;
					if (!parent.AssociatedGroups.MemberOf.IsExpanded)
						return false;
					parent = parent.AssociatedGroups.MemberOf.Parent;
				}
				return true;
			}
		}

		internal int HierarchyLevel
		{
			get
			{
				return _hieracrhyLevel;
			}
		}

		/// <summary>
		/// Recounts the depth by walking parent rows upward and fixes the cached level if it
		/// drifted. For example, a parent whose member group has a top-level parent gives 2.
		/// </summary>
		internal void CheckHierarchyLevel()
		{
			int level = 0;
			GridViewRow row = Parent;
			while (row != null)
			{
				level++;
				if (row.AssociatedGroups.MemberOf == null)
					break;
				row = row.AssociatedGroups.MemberOf.Parent;
			}
			if (level != HierarchyLevel)
				SetHiearchyLevel(level);
		}

		internal void Toggle()
		{
			if (IsExpanded)
				Collapse();
			else
				Expand();
		}

		protected virtual void OnHiearchyLevelChanged(EventArgs args)
		{
			if (HiearchyLevelChanged != null)
				HiearchyLevelChanged(this, args);
		}


		/// <summary>
		/// Prefers the parent row's grid, then the first child that has one; returns null when no
		/// row is attached, and callers then skip the redraw.
		/// </summary>
		private GridView FindAssociatedGridView()
		{
			if (Parent != null && Parent.ParentGridView != null)
				return Parent.ParentGridView;
			foreach (GridViewRow row in Children)
			{
				if (row.ParentGridView != null)
					return row.ParentGridView;
			}
			return null;
		}

		private void SetIsExpanded(bool isExpanded)
		{
			if (isExpanded == IsExpanded)
				return;
			 _isExpanded = isExpanded;

			GridView gridView = FindAssociatedGridView();
			if (gridView != null)
			{
				// Row positions are recomputed from the parent row onward, because hiding or
				// showing children moves every later row.
				gridView.Rows.SetRowLocations(Parent.Index);
				gridView.Invalidate();
			}
		}

		/// <summary>
		/// Equal levels return early, which also ends the recursion down the tree. A change raises
		/// the event and pushes level + 1 into each child's own group.
		/// </summary>
		private void SetHiearchyLevel(int level)
		{
			if (level == _hieracrhyLevel)
				return;

			_hieracrhyLevel = level;
			OnHiearchyLevelChanged(new EventArgs());

			foreach (GridViewRow row in Children)
			{
				if (row.AssociatedGroups.ParentOf != null)
					row.AssociatedGroups.ParentOf.SetHiearchyLevel(level + 1);
			}
		}

		/// <summary>
		/// Occurs when the hieracrhy level changes for the children assigned to
		/// this group.
		/// </summary>
		public event EventHandler HiearchyLevelChanged;
	}
}
