/*
 * Wraps a Windows Forms ToolStripDropDownButton behind the toolkit's IToolBarDropDownButton
 * interface. The constructor creates the native button, tags it with this wrapper and builds a
 * root menu over it. Text, visibility, enablement, tool tip and font are forwarded straight to the
 * native button, while Image and ButtonStyle also keep their own copies for the getters. The Font
 * and Image setters accept only this toolkit's SD wrapper types and throw ArgumentException for
 * anything else.
 */
using System;

using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melmedex.UI.Toolkit.Drawing;

using Melmedex.UI.Toolkit.SD.UtilityFunctions;

namespace Melmedex.UI.Toolkit.SWF
{
  using SWF = System.Windows.Forms;

  /// <summary>
  /// Tool bar drop down button. Implements IToolBarDropDownButton
  /// </summary>
  public class ToolBarDropDownButton : ToolBarItem, IToolBarDropDownButton
  {
    #region Private Fields
    /// <summary>
    /// SWF tool bar drop down button
    /// </summary>
    private SWF.ToolStripDropDownButton _button;
    /// <summary>
    /// Image
    /// </summary>
    private SD.Image _image;
    /// <summary>
    /// Tool bar button style
    /// </summary>
    private ToolBarButtonStyle _buttonStyle;
    /// <summary>
    /// Root menu of the drop down button
    /// </summary>
    private Menu _rootMenu;
    #endregion

    #region C'tors
    /// <summary>
    /// C'tor
    /// </summary>
    public ToolBarDropDownButton()
    {
      _button = new SWF.ToolStripDropDownButton();
      // ToolBarItemCollection's enumerator maps native items back through this Tag and skips items
      // whose Tag is not an IToolBarItem, so without it the button would not show up in the
      // collection.
      _button.Tag = this;

      // The root menu is built once, and the Menu getter always returns this same instance.
      _rootMenu = new Menu(_button);

    }
    #endregion

    #region Public Property

    #region IToolBarStripItem Implementation

    /// <summary>
    /// Text for the tool bar drop down button
    /// </summary>
    public string Text
    {
      get
      {
        return _button.Text;
      }
      set
      {
        _button.Text = value;
      }
    }

    /// <summary>
    /// Visible
    /// </summary>
    public bool Visible
    {
      get
      {
        return _button.Visible;
      }
      set
      {
        _button.Visible = value;
      }
    }

    /// <summary>
    /// Enabled
    /// </summary>
    public bool Enabled
    {
      get
      {
        return _button.Enabled;
      }
      set
      {
        _button.Enabled = value;
      }
    }

    /// <summary>
    /// Tool tip text
    /// </summary>
    public string ToolTipText
    {
      get
      {
        return _button.ToolTipText;
      }
      set
      {
        _button.ToolTipText = value;
      }
    }
    #endregion
          
    #region IToolBarButtonEx Implementation

    /// <summary>
    /// Font
    /// </summary>
    public IFont Font
    {
      get
      {
        // Each read wraps the native font in a new SD.Font, so two reads give two distinct
        // objects.
        return new SD.Font(_button.Font);
      }
      set
      {
        // Only SD.Font exposes the native InternalObject; a null or other IFont fails the cast and
        // throws.
        SD.Font f = value as SD.Font;
        
        if (f == null)
        {
          throw new ArgumentException("Type mismatch. Incorrect Font type.");
        }

        _button.Font = f.InternalObject;
      }
    }

    /// <summary>
    /// Menu
    /// </summary>
    public IMenu Menu
    {
      get
      {
        return _rootMenu;
      }
    }

    /// <summary>
    /// Image
    /// </summary>
    public IImage Image
    {
      get
      {
        // Returns the last wrapper that was set, or null before any set; it is not read back from
        // the native button.
        return _image;
      }
      set
      {
        // A null or foreign IImage throws here, before the button or _image is changed.
        SD.Image img = value as SD.Image;
        if (img == null)
        {
          throw new ArgumentException("Type mismatch. Incorrect Image type.");
        }

        _button.Image = img.InternalObject;
        _image = img;

        // If the image has no transparent color, the button's ImageTransparentColor keeps its
        // previous value.
        if (_image.TransparentColor != null)
        {
          // Channels are copied one by one; for example Alpha 255, Red 255, Green 0, Blue 255
          // gives opaque magenta.
          _button.ImageTransparentColor = System.Drawing.Color.FromArgb(_image.TransparentColor.Alpha,
            _image.TransparentColor.Red, _image.TransparentColor.Green, _image.TransparentColor.Blue);
        }
      }
    }

    /// <summary>
    /// Button style
    /// </summary>
    public ToolBarButtonStyle ButtonStyle
    {
      get
      {
        return _buttonStyle;
      }
      set
      {
        // The stored style is returned by the getter even for values the switch does not handle;
        // those leave DisplayStyle unchanged.
        _buttonStyle = value;

        switch (value)
        {
          case ToolBarButtonStyle.IMAGE:
            _button.DisplayStyle = SWF.ToolStripItemDisplayStyle.Image;
            break;
          case ToolBarButtonStyle.TEXT:
            _button.DisplayStyle = SWF.ToolStripItemDisplayStyle.Text;
            break;
          // TextImageRelation only matters under ImageAndText, so both text-with-image styles set
          // both properties.
          case ToolBarButtonStyle.TEXTRIGHT:
            _button.DisplayStyle = SWF.ToolStripItemDisplayStyle.ImageAndText;
            _button.TextImageRelation = SWF.TextImageRelation.ImageBeforeText;
            break;
          case ToolBarButtonStyle.TEXTBOTTOM:
            _button.DisplayStyle = SWF.ToolStripItemDisplayStyle.ImageAndText;
            _button.TextImageRelation = SWF.TextImageRelation.ImageAboveText;
            break;
        }
      }
    }
    #endregion

    #endregion

    #region Internal Properties
    /// <summary>
    /// Internal object
    /// </summary>
    internal SWF.ToolStripDropDownButton InternalObject
    {
      get
      {
        return _button;
      }
    }

    /// <summary>
    /// Internal tool strip item 
    /// </summary>
    internal override SWF.ToolStripItem InternalToolStripItem
    {
      get 
      {
        // The base class uses this item for Bounds and Dispose, and ToolBarItemCollection adds it
        // to the native strip.
        return InternalObject;
      }
    }

    #endregion
  }
}
