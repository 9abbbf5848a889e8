using System;
using Melmedex.UI.Toolkit.QT;
using Melmedex.UI.Toolkit.QT.UtilityFunctions;
using Melmedex.UI.Toolkit.QTC;
using Melmedex.UI.Toolkit.QT.CustomMarshalers;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melmedex.UI.Toolkit.QT.Drawing;
using Image = Melmedex.UI.Toolkit.QT.Drawing.Image;
using Melviren_UI_Toolkit = Melmedex.UI.Toolkit.QTC;
namespace Melmedex.UI.Toolkit.QT 
{
  /// <summary>
  /// Qt specific implementation of the Label interface <see cref="Interfaces.ILabel" />.
  ///
  /// @internal This is intended for consumption from the Melmedex.UI.
  /// </summary>
  public class Label : Control, Interfaces.ILabel
  {
    /// <summary>
    /// Creates a new instance of the Qt Label class <see cref="Label" />.
    /// </summary>
    public Label() : base()
    {
      // The shim returns the label pointer and also fills _pMelvirenCtrl for the base Control.
      // InitializeControl runs only after both pointers are assigned.
      m_pLabel = Melviren_UI_Toolkit.Label.new_melviren_qt_Label(out _pMelvirenCtrl, _deletedDel);
      InitializeControl();
    }
    #region Properties
    /// <inheritdoc cref="Interfaces.ILabel">
    /// 
    /// </inheritdoc>
    public string Text
    {
      get
      {
        // There is no disposal check here. Once MarkDisposed has zeroed m_pLabel, reads fall
        // through to m_textMirror, which explicit disposal filled with the last native text.
        if(m_pLabel != IntPtr.Zero)
        {
          IntPtr ptr = Melviren_UI_Toolkit.Label.melviren_qt_Label_get_Text(m_pLabel);
          string label = CustomMarshalers.String.MarshalNativeToManaged(ptr) as string;
          // The text is copied into a managed string first, so the native buffer can be released
          // before returning.
          CustomMarshalers.String.CleanUpNativeData(ptr);

          return label;
        }

        return m_textMirror;
      }

      set
      {
        if(m_pLabel != IntPtr.Zero)
        {
          Melviren_UI_Toolkit.Label.melviren_qt_Label_put_Text(m_pLabel, value);
        }
        else
        {
          // After disposal, setting Text only updates the mirror. A later read returns that value
          // without touching Qt.
          m_textMirror = value;
        }
      }
    }

    /// <summary>
    /// Gets or sets the image associated to this label.
    /// </summary>
    public Interfaces.Drawing.IImage Image
    {
      get
      {
        CheckDisposed();
        return m_image;
      }

      set
      {
        CheckDisposed();
        // A null value also fails this type test, so assigning null throws ArgumentException.
        if(!( value is Image QtImage ))
        {
          throw new ArgumentException("Type mismatch. Incorrect Image type.");
        }

        Melviren_UI_Toolkit.Label.melviren_qt_Label_set_Image(m_pLabel, QtImage.InternalObject);
        // The managed wrapper is cached, so the getter returns the same Image instance without
        // asking Qt.
        m_image = QtImage;
      }
    }

    /// <summary>
    /// Gets or sets the icon associated to this label.
    /// </summary>
    public Interfaces.Drawing.IIcon Icon
    {
      get
      {
        return null;
      }

      set
      {
        // Setting an icon goes through the Image setter, so its disposal check and type check
        // apply to the converted image.
        Icon icon = (value as Icon);
        Image newImage = new Image();

        Image = newImage.FromIcon(icon);
      }
    }

    /// <summary>
    /// Gets or sets the alignment of the text displayed by the label.
    /// </summary>
    public Melmedex.UI.Toolkit.Alignment Alignment
    {
      get
      {
        CheckDisposed();
        Melmedex.UI.Toolkit.Alignment melvirenAlignment =
          AlignmentFunctions.ConvertQtAlignmentToMelvirenAlignment(Melviren_UI_Toolkit.Label.melviren_qt_Label_getAlignment(m_pLabel));

        return melvirenAlignment;
      }

      set
      {
        CheckDisposed();
        // Alignment is converted between the toolkit's enum and Qt's flags in both directions, and
        // passed to the shim as an int.
        Melviren_UI_Toolkit.Label.melviren_qt_Label_setAlignment(m_pLabel, (int)AlignmentFunctions.ConvertMelvirenAlignmentToQtAlignment(value));
      }
    }

    /// <summary>
    /// Gets or sets the border style of the label.
    /// </summary>
    public BorderStyle BorderStyle
    {
      get
      {
        CheckDisposed();
        return Melviren_UI_Toolkit.Label.melviren_qt_Label_getBorderStyle(m_pLabel);
      }

      set
      {
        CheckDisposed();
        Melviren_UI_Toolkit.Label.melviren_qt_Label_setBorderStyle(m_pLabel, value);
      }
    }

    /// <summary>
    /// Determines the preferred height for the control.
    /// </summary>
    /// <param name="proposedWidth">A proposed width for the control.</param>
    /// <returns>The preferred height for a given width.</returns>
    public int GetPreferredHeight(int proposedWidth)
    {
      CheckDisposed();
      return Melviren_UI_Toolkit.Label.melviren_qt_Label_get_PreferredHeight(m_pLabel, proposedWidth);
    }
    #endregion

    #region Other members

    /// <summary>
    /// Sets the C# <see cref="Interfaces.ILabelCallback" /> that receives the events of the label.
    /// </summary>
    public void SetCallbackObject(Interfaces.ILabelCallback obj)
    {
      CheckDisposed();
      m_callbackObj = obj;
    }
    #endregion

    /// <inheritdoc />
    internal override IntPtr InternalQtControl
    {
      get
      {
        CheckDisposed();
        return m_pLabel;
      }
    }

    /// <inheritdoc />
    protected override IntPtr InternalQtDisposableObject
    {
      get
      {
        return m_pLabel;
      }
    }

    /// <inheritdoc />
    protected override Interfaces.IControlCallback ControlCallbackObj
    {
      get
      {
        return m_callbackObj;
      }
    }

    /// <inheritdoc />
    protected override void MarkDisposed()
    {
      // Text uses a zero m_pLabel as its signal to switch to m_textMirror.
      m_pLabel = IntPtr.Zero;
    }

    /// <inheritdoc />
    protected override void Dispose(bool explicitCall)
    {
      // This early return means the native delete runs at most once per instance.
      if(IsDisposed)
      {
        { return; }
      }

      // Text and the callback are touched only on explicit disposal. On the finalizer path the
      // label's managed references are left alone.
      if (explicitCall)
      {
        // Preserve current text so that is can still be returned
        // after the object has been disposed, as is expected for
        // instances of .NET Framework's System.Windows.Forms.Control.Text property.
        IntPtr ptr = Melviren_UI_Toolkit.Label.melviren_qt_Label_get_Text(m_pLabel);
        m_textMirror = CustomMarshalers.String.MarshalNativeToManaged(ptr) as string;
        CustomMarshalers.String.CleanUpNativeData(ptr);

        // Dropping the callback here means events are no longer forwarded to it after disposal.
        m_callbackObj          = null;
      }

      // In C++, destroys the unmanaged object which in turn destroys the qt object
      Melviren_UI_Toolkit.Label.delete_melviren_qt_Label(m_pLabel);

      base.Dispose(explicitCall);
    }
    #region Private variables
    private IntPtr                        m_pLabel;
    private string                      m_textMirror;
    private Image                         m_image;
    private Interfaces.ILabelCallback m_callbackObj;
    #endregion
  }
}
