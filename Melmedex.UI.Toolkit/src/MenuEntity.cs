/*
 * Abstract base for menu items and separators, so collections can reach each entry's wrapped
 * interface object.
 */
using Melmedex.Utilities.Sdk;

using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit
{
	[PublishedAttribute]
	public abstract class MenuEntity
	{
		/// <summary>
		/// Collections pass this object, not the wrapper, to the underlying list.
		/// </summary>
		internal abstract IMenuEntity InternalEntityObject { get; }
	}
}
