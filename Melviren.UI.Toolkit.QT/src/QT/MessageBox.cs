using System;
using Melmedex.UI.Toolkit.QT;
using Melmedex.UI.Toolkit.QT.UtilityFunctions;
using Melmedex.UI.Toolkit.QTC;
using Melmedex.UI.Toolkit.QT.CustomMarshalers;
using Melviren_UI_Toolkit = Melmedex.UI.Toolkit.QTC;

namespace Melmedex.UI.Toolkit.QT 
{
  /// <summary>
  /// Provides the Qt implementation of a MessageBox dialog. A MessageBox is a
  /// modal dialog that provides thematically relevant buttons for user
  /// action for an associated message.
  ///
  /// @internal This is intended for consumption from the Melmedex.UI.
  /// </summary>
  public class MessageBox : Interfaces.IMessageBox
  {
    /// <summary>
    /// Displays a Qt messagebox dialog box with a message, a caption,
    /// buttons and type corresponding to the provided options.
    /// </summary>
    ///
    /// <param name="parent"> The parent window to display the dialog with. </param>
    /// <param name="message"> The text to display in the dialog body. </param>
    /// <param name="caption"> The text to display in the dialog caption. </param>
    /// <param name="messageType"> The type of message box to display. </param>
    /// <param name="buttons"> The buttons to display in the dialog. </param>
    /// @returns The clicked button's result.
    public DialogResult Show(Interfaces.IWindow parent,
      string message,
      string caption,
      MessageBoxType messageType,
      MessageBoxButtons buttons,
      MessageBoxDefaultButton defaultButton)
    {
      // A null parent is passed to the shim as IntPtr.Zero.
      IntPtr pWindow = IntPtr.Zero;
      if (parent != null)
      {
        // The parent must be this toolkit's Qt Window. Any other IWindow throws
        // InvalidCastException.
        pWindow = ((Window)parent).InternalQtControl;
      }

      // The shim's result is returned directly as the clicked button's DialogResult.
      return Melviren_UI_Toolkit.MessageBox.melviren_qt_MessageBox_showWithWindowAsParent
      (
        pWindow,
        message,
        caption,
        messageType,
        buttons,
        defaultButton
      );
    }

    public DialogResult Show(Interfaces.IDialog parent,
      string message,
      string caption,
      MessageBoxType messageType,
      MessageBoxButtons buttons,
      MessageBoxDefaultButton defaultButton)
    {
      // A null parent is passed to the shim as IntPtr.Zero.
      IntPtr pDialog = IntPtr.Zero;
      if (parent != null)
      {
        // The parent must be this toolkit's Qt Dialog. Any other IDialog throws
        // InvalidCastException.
        pDialog = ((Dialog)parent).InternalQtControl;
      }

      return Melviren_UI_Toolkit.MessageBox.melviren_qt_MessageBox_showWithDialogAsParent
      (
        pDialog,
        message,
        caption,
        messageType,
        buttons,
        defaultButton
      );
    }

    #region IDisposable members.
    /// <summary>
    /// It's not supposed to be implement, being an empty implementation.
    ///
    /// @internal This method is implemented only because IMessageBox interface demands it.
    /// </summary>
    public void Dispose()
    {
    }
    #endregion

  }
}
