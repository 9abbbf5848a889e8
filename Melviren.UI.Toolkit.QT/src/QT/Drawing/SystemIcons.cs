/*
 * Hands out standard message icons by asking the native side for a new icon and wrapping its
 * handle in an Icon. That Icon takes the handle over and frees it on Dispose. Every read of an
 * icon property creates a fresh native icon, so the caller owns each result.
 */
using System;
using Interfaces = Melmedex.UI.Toolkit.Interfaces;
using QTProxy = Melmedex.UI.Toolkit.QTC;

namespace Melmedex.UI.Toolkit.QT.Drawing
{
	internal class SystemIcons: Interfaces.Drawing.ISystemIcons
	{
		private object _tag = null;

		#region IDrawingObject Members

		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		#endregion

		#region ISystemIcons Members

		public Interfaces.Drawing.IIcon Application
		{
			get {
				// No application icon is provided, so reading this always throws.
				throw new NotSupportedException("The application icon is not supported.");
			}
		}

		public Interfaces.Drawing.IIcon Asterisk
		{
			get 
			{
				// Asterisk and Information both map to the native information icon. Null is passed
				// where other constructors pass a deletion callback.
				IntPtr pIcon = QTProxy.Drawing.SystemIcons.new_melviren_qt_InformationIcon(null);
				return new Icon(pIcon);
			}
		}

		public Interfaces.Drawing.IIcon Error
		{
			get 
			{
				IntPtr pIcon = QTProxy.Drawing.SystemIcons.new_melviren_qt_ErrorIcon(null);
				return new Icon(pIcon);
			}
		}

		public Interfaces.Drawing.IIcon Exclamation
		{
			get 
			{
				// Exclamation and Warning share the native warning icon.
				IntPtr pIcon = QTProxy.Drawing.SystemIcons.new_melviren_qt_WarningIcon(null);
				return new Icon(pIcon);
			}
		}

		public Interfaces.Drawing.IIcon Hand
		{
			get 
			{
				// Hand maps to the same native error icon as Error.
				IntPtr pIcon = QTProxy.Drawing.SystemIcons.new_melviren_qt_ErrorIcon(null);
				return new Icon(pIcon);
			}
		}

		public Interfaces.Drawing.IIcon Information
		{
			get 
			{
				IntPtr pIcon = QTProxy.Drawing.SystemIcons.new_melviren_qt_InformationIcon(null);
				return new Icon(pIcon);
			}
		}

		public Interfaces.Drawing.IIcon Question
		{
			get 
			{
				IntPtr pIcon = QTProxy.Drawing.SystemIcons.new_melviren_qt_QuestionIcon(null);
				return new Icon(pIcon);
			}
		}

		public Interfaces.Drawing.IIcon Warning
		{
			get 
			{
				IntPtr pIcon = QTProxy.Drawing.SystemIcons.new_melviren_qt_WarningIcon(null);
				return new Icon(pIcon);
			}
		}

		public Interfaces.Drawing.IIcon WinLogo
		{
			get {
				// Also unsupported, so reading it always throws.
				throw new NotSupportedException("The Windows logo icon is not supported.");
			}
		}

		#endregion
	}
}
