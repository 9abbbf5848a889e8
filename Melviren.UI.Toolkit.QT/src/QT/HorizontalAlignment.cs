namespace Melmedex.UI.Toolkit.QT
{
	/// <summary>
	/// Specifies the horizontal alignment of the text in a frame ,a label or in a tab control ,if applicable.
	/// </summary>
	public enum HorizontalAlignment
	{
		/// <summary>
		/// Left align according to the locale.
		/// </summary>
		Left = 1,
		/// <summary>
		/// Center align
		/// </summary>
		Center = 4,
		/// <summary>
		/// Right align according to the locale.
		/// </summary>
		Right = 2
    }		
}
