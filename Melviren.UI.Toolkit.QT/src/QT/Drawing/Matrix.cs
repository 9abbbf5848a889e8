using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;
using Interfaces = Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.QT.Drawing
{
	///<summary>
	/// Represents a 3x3 matrix that represents a geometric transform that can be used to 
	/// perform rotation, scaling, shearing, translation, and combinations of these geometric 
	/// transformations.
	/// </summary>
	public struct Matrix
	{
		#region Private Fields

		/// <summary>
		/// Private Fields.
		/// </summary>
		private float _m11, _m12, _m21, _m22, _dx, _dy;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the Matrix class.
		/// </summary>
		/// <param name="m11"></param>
		/// <param name="m12"></param>
		/// <param name="m21"></param>
		/// <param name="m22"></param>
		/// <param name="dx"></param>
		/// <param name="dy"></param>
		internal Matrix(float m11, float m12, float m21, float m22, float dx, float dy)
		{
			// The six values are the 2 x 2 linear part plus the translation dx, dy; the third
			// column is implied. default(Matrix) is all zeros, not the identity.
			this._m11 = m11;
			this._m12 = m12;
			this._m21 = m21;
			this._m22 = m22;
			this._dx = dx;
			this._dy = dy;
		}

		#endregion
	}
}
