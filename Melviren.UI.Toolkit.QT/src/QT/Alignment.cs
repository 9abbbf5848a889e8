namespace Melmedex.UI.Toolkit.QT
{
	///<summary>
	/// Specifies horizontal and vertical alignment.
	/// </summary>
	public enum Alignment
	{
		///<summary>
		///Top left alignment.
		///</summary>
		TopLeft = 33,
		///<summary>
		///TopCenter alignment.
		///</summary>
		TopCenter = 36,
		///<summary>
		///Top right alignment.
		///</summary>
		TopRight	= 34,
		///<summary>
		///Middle left alignment.
		///</summary>
		MiddleLeft	= 129,
		///<summary>
		///Middle center alignment.
		///</summary>
		MiddleCenter	= 132,
		///<summary>
		///Middle right alignment.
		///</summary>
		MiddleRight		= 130,
		///<summary>
		///Bottom left alignment.
		///</summary>
		BottomLeft	= 65,
		///<summary>
		///Bottom center alignment.
		///</summary>
		BottomCenter	= 68,
		///<summary>
		///Bottom right alignment.
		///</summary>
		BottomRight		= 66
		}
}
