/*
 * Wraps a native Qt text box as a toolkit control and passes its text-changed and text-finalized
 * events to a callback object. Native strings arrive as pointers, which are converted with the
 * custom string marshaler and then freed. The isDirty flag links the two events: a change sets it,
 * and a finalize is reported only while it is set, which clears it. On explicit disposal the
 * current text is copied into _textMirror, so Text can still be read after the native handle is
 * zero.
 */
using System;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.QT
{
	public class TextBox : Control, ITextBox
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public TextBox()
		{
			_pTextBox = QTC.TextBox.new_melviren_qt_TextBox(out _pMelvirenCtrl, _deletedDel);
			isDirty = false;
		    
            // Connect underlying events (callbacks)
			_textChangedEventDel = new QTC.TextBox.melviren_qt_TextBox_textChangedEvent(this.OnTextChanged);
			Melmedex.UI.Toolkit.QTC.TextBox.melviren_qt_TextBox_setTextChangedEventCallback(_pTextBox, _textChangedEventDel);
            _textFinalizedEventDel = new QTC.TextBox.melviren_qt_TextBox_textFinalizedEvent(this.OnTextFinalized);
			Melmedex.UI.Toolkit.QTC.TextBox.melviren_qt_TextBox_setTextFinalizedEventCallback(_pTextBox, _textFinalizedEventDel);
			
			this.InitializeControl();
		}

		#region ITextBox Members

		public string Text
		{
			get 
			{
				// After disposal the handle is zero, and the getter returns the text saved by
				// Dispose instead of calling native code.
				if(_pTextBox != IntPtr.Zero)
				{
					IntPtr unmanagedText = QTC.TextBox.melviren_qt_TextBox_get_Text(_pTextBox);
					string textString = QT.CustomMarshalers.String.MarshalNativeToManaged(unmanagedText) as string;
					// The native buffer is freed right after conversion; the managed string stays
					// usable.
					QT.CustomMarshalers.String.CleanUpNativeData(unmanagedText);
					return textString;
				}
                return _textMirror;
			}
			set 
			{
				CheckDisposed();
				QTC.TextBox.melviren_qt_TextBox_put_Text(_pTextBox, value);
			}
		}

		public Melmedex.UI.Toolkit.HorizontalAlignment Alignment
		{
			get
			{
				CheckDisposed();
				int val = QTC.TextBox.melviren_qt_TextBox_getAlignment(_pTextBox);
				// Converts the native alignment value into the toolkit's enum; the setter converts
				// in the other direction.
				return UI.Toolkit.QT.UtilityFunctions.AlignmentFunctions.ConvertQtHorizontalAlignmentToMelvirenHorizontalAlignment(val);
			}
			set
			{
				CheckDisposed();
				QTC.TextBox.melviren_qt_TextBox_setAlignment(_pTextBox, (int)UI.Toolkit.QT.UtilityFunctions.AlignmentFunctions.ConvertMelvirenHorizontalAlignmentToQtHorizontalAlignment(value));
			}
		}

		public bool ShowFrame
		{
			get
			{
				CheckDisposed();
				Boolean shown;
				QTC.TextBox.melviren_qt_TextBox_getFrameShown(_pTextBox, out shown);
				return shown;
			}
			set
			{
				CheckDisposed();
				QTC.TextBox.melviren_qt_TextBox_setFrameShown(_pTextBox, value);
			}
		}

		public bool PasswordMask
		{
			get
			{
				CheckDisposed();
				Boolean masked;
				QTC.TextBox.melviren_qt_TextBox_getPasswordMask(_pTextBox, out masked);
				return masked;
			}
			set
			{
				CheckDisposed();
				QTC.TextBox.melviren_qt_TextBox_setPasswordMask(_pTextBox, value);
			}
		}

		public void SelectAll()
		{
			CheckDisposed();
			QTC.TextBox.melviren_qt_TextBox_selectAll(_pTextBox);
		}

		public void SetCallbackObject(ITextBoxCallback obj)
		{
			CheckDisposed();
			_callbackObj = obj;
		}

		#endregion

		#region Private methods

		internal override IntPtr InternalQtControl
		{
			get 
			{
				this.CheckDisposed();
				return _pTextBox; 
			}
		}
		protected override IntPtr InternalQtDisposableObject
		{
			get { return _pTextBox; }
		}
		protected override IControlCallback ControlCallbackObj
		{
			get { return _callbackObj; }
		}
		protected override void MarkDisposed()
		{
			_pTextBox = IntPtr.Zero;
		}
		protected override void Dispose(bool explicitCall)
		{
			if (this.IsDisposed)
				return;

			if (explicitCall)
			{
                // Copies the text before the native box is deleted below, so Text keeps returning
                // it afterwards.
                IntPtr unmanagedText = QTC.TextBox.melviren_qt_TextBox_get_Text(_pTextBox);
			    _textMirror = QT.CustomMarshalers.String.MarshalNativeToManaged(unmanagedText) as string;
			    QT.CustomMarshalers.String.CleanUpNativeData(unmanagedText);
				_callbackObj = null;
				_textChangedEventDel = null;
				_textFinalizedEventDel = null;
			}

			QTC.TextBox.delete_melviren_qt_TextBox(_pTextBox);

			base.Dispose(explicitCall);
		}
		/// <summary>
		/// Marks the text dirty even when no callback is set. The native text is converted and
		/// freed only when a callback exists.
		/// </summary>
		protected virtual void OnTextChanged(IntPtr text)
		{
			isDirty = true;
			if (_callbackObj != null)
			{
				System.String textString = QT.CustomMarshalers.String.MarshalNativeToManaged(text) as System.String;
				QT.CustomMarshalers.String.CleanUpNativeData(text);
				_callbackObj.OnTextChanged(new Melmedex.UI.Toolkit.TextBoxTextChangedEventArgs(textString));
			}
		}
		/// <summary>
		/// Reports only if some change happened since the last report, so repeated finalizes
		/// without edits are dropped. For example: edit, then finalize (reported), then finalize
		/// again (ignored).
		/// </summary>
		protected virtual void OnTextFinalized(IntPtr text)
		{
			if (isDirty)
			{
				isDirty = false;
				if (_callbackObj != null)
				{
					System.String textString = QT.CustomMarshalers.String.MarshalNativeToManaged(text) as System.String;
					QT.CustomMarshalers.String.CleanUpNativeData(text);
					_callbackObj.OnTextFinalized(new Melmedex.UI.Toolkit.TextBoxTextFinalizedEventArgs(textString));
				}
			}
		}

		#endregion

		#region Private Data
		IntPtr _pTextBox;
        String _textMirror;
        bool isDirty;
		Interfaces.ITextBoxCallback _callbackObj;
		/// <summary>
		/// The delegates are kept in fields so they stay reachable while native code holds them as
		/// callbacks.
		/// </summary>
		QTC.TextBox.melviren_qt_TextBox_textChangedEvent _textChangedEventDel;
		QTC.TextBox.melviren_qt_TextBox_textFinalizedEvent _textFinalizedEventDel;
		#endregion
	}
}
