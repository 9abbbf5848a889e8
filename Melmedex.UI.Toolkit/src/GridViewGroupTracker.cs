namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// Keeps track of multiple GridViewGroup objects, added so that a row can
	/// be member of one group while maintaining another group. For example, a
	/// group may be formed based on data and that group may have a 
	/// master/detail group for formatting purposes.
	/// </summary>
	public class GridViewGroupTracker
	{
		/// <summary>
		/// Owning row, kept but not read by the members shown here.
		/// </summary>
		private GridViewRow _row;
		private GridViewGroup _parentOf;
		private GridViewGroup _memberOf;

		internal GridViewGroupTracker(GridViewRow owner)
		{
			_row = owner;
		}

		/// <summary>
		/// Gets the group for which the row is the parent.
		/// </summary>
		public GridViewGroup ParentOf
		{
			get
			{
				return _parentOf;
			}
		}

		/// <summary>
		/// Gets the group of which the row is a member.
		/// </summary>
		public GridViewGroup MemberOf
		{
			get
			{
				return _memberOf;
			}
		}

		/// <summary>
		/// Internal setters only assign the link; GridViewGroup.Parent keeps both sides consistent,
		/// so other code should go through it.
		/// </summary>
		internal GridViewGroup InternalSetParentOf
		{
			set
			{
				if (ParentOf != value)
					_parentOf = value;
			}
		}
		/// <summary>
		/// Only updates this side; the group's Children collection is not touched here.
		/// </summary>
		internal GridViewGroup InternalSetMemberOf
		{
			set
			{
				if (MemberOf != value)
					_memberOf = value;
			}
		}

	}
}
