using Melmedex.Utilities.Sdk;

using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// Menu Separator.
	/// </summary>
	public class MenuSeparator
		: MenuEntity
	{
		private IMenuSeparator _separator;

		[PublishedAttribute]
		public MenuSeparator()
		{
			_separator = UIFactory.newMenuSeparator();
			// Tag links the native separator back to this wrapper so entity collections can return
			// it.
			_separator.Tag = this;
		}
	
		/// <summary>
		/// Gets or sets a value indicating if the menu entity is visible.
		/// </summary>
		[PublishedAttribute]
		public bool Visible
		{
			get { return _separator.Visible; }
			set { _separator.Visible = value; }
		}

		internal IMenuSeparator InternalObject
		{
			get { return _separator; }
		}

		internal override IMenuEntity InternalEntityObject
		{
			get { return _separator; }
		}
	}
}
