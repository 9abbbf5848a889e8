/*
 * Lazily loads PNG images embedded in the toolkit assembly and keeps each one in a static field,
 * so every later read of the same property returns the same object. Each image property checks its
 * field for null and calls ReadInImage on first use, which opens the manifest resource stream and
 * writes the decoded image straight into that field. The two icon properties go through the
 * matching logo property and convert the result with IconFromImage, caching the icon in a field of
 * its own. Dispose releases every cached object and resets its field, so a later read loads a
 * fresh copy from the resources.
 */
using System;
using System.IO;
using System.Reflection;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
  public static class EmbeddedImageAndIconLibrary
  {
    /// <summary>
    /// Cache fields for the image properties; null means not yet loaded or already released by
    /// Dispose. Callers receive the cached object itself, so a caller that disposes a returned
    /// image leaves a disposed object in the field until Dispose resets it.
    /// </summary>
    static Image _melmedexLogo_16x16;
    /// <summary>
    /// Icon caches are separate objects built from the logo images, so they are created, held and
    /// released independently of the image fields.
    /// </summary>
    static Icon _melmedexLogo_16x16_AsIcon;
    static Image _melmedexLogo_32x32;
    static Icon _melmedexLogo_32x32_AsIcon;
    static Image _checkBox_Checked_13x13;
    static Image _checkBox_Indeterminate_13x13;
    static Image _checkBox_Unchecked_13x13;
    static Image _radioButton_Checked_12x12;
    static Image _radioButton_Unchecked_12x12;
    static Image _dropDownButton_16x16;
    static Image _dropDownButton_Depressed_16x16;
    static Image _infoOverlay_32x32;
    static Image _pinned_16x16;
    static Image _unpinned_16x16;
    static Image _X_16x16;
    static Image _littleX_16x16;
    static Image _dropdownBlackSmall_16x16;
    static Image _dropdownBlueSmall_16x16;
    static Image _dropdownBlack_16x16;
    static Image _dropdownWhite_16x16;
    static Image _droprightBlack_16x16;

    static Image _keepOnTop_16x16;
    static Image _keepOpen_16x16;
    static Image _minimize_16x16;
    static Image _minimizeSmall_16x16;
    static Image _maximize_16x16;
    static Image _restore_16x16;
    static Image _restoreFullMode_16x16;
    static Image _arrangeHorizontally_16x16;
    static Image _arrangeVertically_16x16;
    static Image _closeWindows_16x16;
    static Image _tabCloseButton_16x16;

    public static Image MelmedexLogo_16x16
    {
      get
      {
        // Only null marks an unloaded field. ReadInImage assigns null to the field before it can
        // throw, so a failed load leaves the field null and the next read tries again.
        if (_melmedexLogo_16x16 == null)
        {
          // The field is passed as the out argument, so ReadInImage writes the loaded image
          // straight into the cache.
          ReadInImage("melmedexLogo_16x16.png", out _melmedexLogo_16x16);
        }
        return _melmedexLogo_16x16;
      }
    }

    public static Image MelmedexLogo_32x32
    {
      get
      {
        if (_melmedexLogo_32x32 == null)
        {
          ReadInImage("melmedexLogo_32x32.png", out _melmedexLogo_32x32);
        }
        return _melmedexLogo_32x32;
      }
    }

    public static Image CheckBox_Checked_13x13
    {
      get
      {
        if (_checkBox_Checked_13x13 == null)
        {
          ReadInImage("checkBox_Checked_13x13.png", out _checkBox_Checked_13x13);
        }
        return _checkBox_Checked_13x13;
      }
    }

    public static Image CheckBox_Indeterminate_13x13
    {
      get
      {
        if (_checkBox_Indeterminate_13x13 == null)
        {
          ReadInImage("checkBox_Indeterminate_13x13.png", out _checkBox_Indeterminate_13x13);
        }
        return _checkBox_Indeterminate_13x13;
      }
    }

    public static Image CheckBox_Unchecked_13x13
    {
      get
      {
        if (_checkBox_Unchecked_13x13 == null)
        {
          ReadInImage("checkBox_Unchecked_13x13.png", out _checkBox_Unchecked_13x13);
        }
        return _checkBox_Unchecked_13x13;
      }
    }

    public static Image RadioButton_Checked_12x12
    {
      get
      {
        if (_radioButton_Checked_12x12 == null)
        {
          ReadInImage("radioButton_Checked_12x12.png", out _radioButton_Checked_12x12);
        }
        return _radioButton_Checked_12x12;
      }
    }

    public static Image RadioButton_Unchecked_12x12
    {
      get
      {
        if (_radioButton_Unchecked_12x12 == null)
        {
          ReadInImage("radioButton_Unchecked_12x12.png", out _radioButton_Unchecked_12x12);
        }
        return _radioButton_Unchecked_12x12;
      }
    }

    public static Image DropDownButton_16x16
    {
      get
      {
        if (_dropDownButton_16x16 == null)
        {
          ReadInImage("dropDownButton_16x16.png", out _dropDownButton_16x16);
        }
        return _dropDownButton_16x16;
      }
    }

    public static Image DropDownButton_Depressed_16x16
    {
      get
      {
        if (_dropDownButton_Depressed_16x16 == null)
        {
          ReadInImage("dropDownButton_Depressed_16x16.png", out _dropDownButton_Depressed_16x16);
        }
        return _dropDownButton_Depressed_16x16;
      }
    }

    public static Image Pinned_16x16
    {
      get
      {
        if (_pinned_16x16 == null)
        {
          // Unlike the size-suffixed names above, this resource name carries no size; the property
          // and the embedded file are tied only by this literal, and manifest resource lookup is
          // case-sensitive, so the case here must match the embedded file exactly.
          ReadInImage("Pinned.png", out _pinned_16x16);
        }
        return _pinned_16x16;
      }
    }

    public static Image Unpinned_16x16
    {
      get
      {
        if (_unpinned_16x16 == null)
        {
          ReadInImage("Unpinned.png", out _unpinned_16x16);
        }
        return _unpinned_16x16;
      }
    }

    public static Image Minimize_16x16
    {
      get
      {
        if (_minimize_16x16 == null)
        {
          ReadInImage("Minimize.png", out _minimize_16x16);
        }
        return _minimize_16x16;
      }
    }

    public static Image MinimizeSmall_16x16
    {
      get
      {
        if (_minimizeSmall_16x16 == null)
        {
          // The resource name is written 'Minimize_small.png' while the property says
          // MinimizeSmall; renaming the embedded file means editing this literal as well.
          ReadInImage("Minimize_small.png", out _minimizeSmall_16x16);
        }
        return _minimizeSmall_16x16;
      }
    }

    public static Image Maximize_16x16
    {
      get
      {
        if (_maximize_16x16 == null)
        {
          ReadInImage("Maximize.png", out _maximize_16x16);
        }
        return _maximize_16x16;
      }
    }

    public static Image Restore_16x16
    {
      get
      {
        if (_restore_16x16 == null)
        {
          ReadInImage("Restore.png", out _restore_16x16);
        }
        return _restore_16x16;
      }
    }

    public static Image RestoreFullMode_16x16
    {
      get
      {
        if (_restoreFullMode_16x16 == null)
        {
          ReadInImage("RestoreFullMode.png", out _restoreFullMode_16x16);
        }
        return _restoreFullMode_16x16;
      }
    }

    public static Image X_16x16
    {
      get
      {
        if (_X_16x16 == null)
        {
          ReadInImage("X.png", out _X_16x16);
        }
        return _X_16x16;
      }
    }

    public static Image LittleX_16x16
    {
      get
      {
        if (_littleX_16x16 == null)
        {
          ReadInImage("littleX.png", out _littleX_16x16);
        }
        return _littleX_16x16;
      }
    }

    public static Image KeepOpen_16x16
    {
      get
      {
        if (_keepOpen_16x16 == null)
        {
          ReadInImage("KeepOpen.png", out _keepOpen_16x16);
        }
        return _keepOpen_16x16;
      }
    }

    public static Image KeepOnTop_16x16
    {
      get
      {
        if (_keepOnTop_16x16 == null)
        {
          ReadInImage("KeepOnTop.png", out _keepOnTop_16x16);
        }
        return _keepOnTop_16x16;
      }
    }

    public static Image ArrangeHorizontally_16x16
    {
      get
      {
        if (_arrangeHorizontally_16x16 == null)
        {
          ReadInImage("ArrangeHorizontally.png", out _arrangeHorizontally_16x16);
        }
        return _arrangeHorizontally_16x16;
      }
    }

    public static Image ArrangeVertically_16x16
    {
      get
      {
        if (_arrangeVertically_16x16 == null)
        {
          ReadInImage("ArrangeVertically.png", out _arrangeVertically_16x16);
        }
        return _arrangeVertically_16x16;
      }
    }

    public static Image CloseWindows_16x16
    {
      get
      {
        if (_closeWindows_16x16 == null)
        {
          ReadInImage("CloseWindows.png", out _closeWindows_16x16);
        }
        return _closeWindows_16x16;
      }
    }

    public static Image DropdownBlack_16x16
    {
      get
      {
        if (_dropdownBlack_16x16 == null)
        {
          ReadInImage("DropdownBlack.png", out _dropdownBlack_16x16);
        }
        return _dropdownBlack_16x16;
      }
    }

    public static Image DropdownWhite_16x16
    {
      get
      {
        if (_dropdownWhite_16x16 == null)
        {
          ReadInImage("DropdownWhite.png", out _dropdownWhite_16x16);
        }
        return _dropdownWhite_16x16;
      }
    }

    public static Image DropdownBlackSmall_16x16
    {
      get
      {
        if (_dropdownBlackSmall_16x16 == null)
        {
          ReadInImage("DropdownBlack_small.png", out _dropdownBlackSmall_16x16);
        }
        return _dropdownBlackSmall_16x16;
      }
    }

    public static Image DropdownBlueSmall_16x16
    {
      get
      {
        if (_dropdownBlueSmall_16x16 == null)
        {
          ReadInImage("DropdownBlue_small.png", out _dropdownBlueSmall_16x16);
        }
        return _dropdownBlueSmall_16x16;
      }
    }

    public static Image DroprightBlack_16x16
    {
      get
      {
        if (_droprightBlack_16x16 == null)
        {
          ReadInImage("DroprightBlack.png", out _droprightBlack_16x16);
        }
        return _droprightBlack_16x16;
      }
    }

    public static Icon MelmedexLogo_16x16_AsIcon
    {
      get
      {
        if (_melmedexLogo_16x16_AsIcon == null)
        {
          // Going through the MelmedexLogo_16x16 property loads the source image first if needed.
          // The icon is then cached separately, so Dispose must release both.
          _melmedexLogo_16x16_AsIcon = IconFromImage(MelmedexLogo_16x16);
        }
        return _melmedexLogo_16x16_AsIcon;
      }
    }

    public static Icon MelmedexLogo_32x32_AsIcon
    {
      get
      {
        // If MelmedexLogo_32x32 comes back null, IconFromImage returns null and the field stays
        // null, so each later read tries to build the icon again.
        if (_melmedexLogo_32x32_AsIcon == null)
        {
          _melmedexLogo_32x32_AsIcon = IconFromImage(MelmedexLogo_32x32);
        }
        return _melmedexLogo_32x32_AsIcon;
      }
    }

    public static Image InfoOverlay_32x32
    {
      get
      {
        if (_infoOverlay_32x32 == null)
        {
          ReadInImage("infoOverlay_32x32.png", out _infoOverlay_32x32);
        }
        return _infoOverlay_32x32;
      }
    }

    public static Image TabCloseButton_16x16
    {
      get
      {
        if (_tabCloseButton_16x16 == null)
        {
          ReadInImage("tabCloseButton_16x16.png", out _tabCloseButton_16x16);
        }
        return _tabCloseButton_16x16;
      }
    }

    /// <summary>
    /// Releases every cached image and icon and resets its field, so the next property read reloads
    /// from the embedded resources instead of returning a disposed object. Being internal, it can
    /// only be called from within the toolkit assembly.
    /// </summary>
    internal static void Dispose()
    {
      // The null check skips fields that were never loaded, and setting null right after Dispose
      // makes a repeated Dispose call skip them too.
      if (_melmedexLogo_16x16 != null)
      {
        _melmedexLogo_16x16.Dispose();
        _melmedexLogo_16x16 = null;
      }
      if (_melmedexLogo_16x16_AsIcon != null)
      {
        _melmedexLogo_16x16_AsIcon.Dispose();
        _melmedexLogo_16x16_AsIcon = null;
      }
      if (_melmedexLogo_32x32 != null)
      {
        _melmedexLogo_32x32.Dispose();
        _melmedexLogo_32x32 = null;
      }
      if (_melmedexLogo_32x32_AsIcon != null)
      {
        _melmedexLogo_32x32_AsIcon.Dispose();
        _melmedexLogo_32x32_AsIcon = null;
      }
      if (_checkBox_Checked_13x13 != null)
      {
        _checkBox_Checked_13x13.Dispose();
        _checkBox_Checked_13x13 = null;
      }
      if (_checkBox_Indeterminate_13x13 != null)
      {
        _checkBox_Indeterminate_13x13.Dispose();
        _checkBox_Indeterminate_13x13 = null;
      }
      if (_checkBox_Unchecked_13x13 != null)
      {
        _checkBox_Unchecked_13x13.Dispose();
        _checkBox_Unchecked_13x13 = null;
      }
      if (_radioButton_Checked_12x12 != null)
      {
        _radioButton_Checked_12x12.Dispose();
        _radioButton_Checked_12x12 = null;
      }
      if (_radioButton_Unchecked_12x12 != null)
      {
        _radioButton_Unchecked_12x12.Dispose();
        _radioButton_Unchecked_12x12 = null;
      }
      if (_dropDownButton_16x16 != null)
      {
        _dropDownButton_16x16.Dispose();
        _dropDownButton_16x16 = null;
      }
      if (_dropDownButton_Depressed_16x16 != null)
      {
        _dropDownButton_Depressed_16x16.Dispose();
        _dropDownButton_Depressed_16x16 = null;
      }
      if (_infoOverlay_32x32 != null)
      {
        _infoOverlay_32x32.Dispose();
        _infoOverlay_32x32 = null;
      }
      if (_minimize_16x16 != null)
      {
        _minimize_16x16.Dispose();
        _minimize_16x16 = null;
      }
      if (_minimizeSmall_16x16 != null)
      {
        _minimizeSmall_16x16.Dispose();
        _minimizeSmall_16x16 = null;
      }
      if (_maximize_16x16 != null)
      {
        _maximize_16x16.Dispose();
        _maximize_16x16 = null;
      }
      if (_pinned_16x16 != null)
      {
        _pinned_16x16.Dispose();
        _pinned_16x16 = null;
      }
      if (_unpinned_16x16 != null)
      {
        _unpinned_16x16.Dispose();
        _unpinned_16x16 = null;
      }
      if (_X_16x16 != null)
      {
        _X_16x16.Dispose();
        _X_16x16 = null;
      }
      if (_littleX_16x16 != null)
      {
        _littleX_16x16.Dispose();
        _littleX_16x16 = null;
      }
      if (_restore_16x16 != null)
      {
        _restore_16x16.Dispose();
        _restore_16x16 = null;
      }
      if (_restoreFullMode_16x16 != null)
      {
        _restoreFullMode_16x16.Dispose();
        _restoreFullMode_16x16 = null;
      }
      if (_keepOnTop_16x16 != null)
      {
        _keepOnTop_16x16.Dispose();
        _keepOnTop_16x16 = null;
      }
      if (_keepOpen_16x16 != null)
      {
        _keepOpen_16x16.Dispose();
        _keepOpen_16x16 = null;
      }
      if (_arrangeHorizontally_16x16 != null)
      {
        _arrangeHorizontally_16x16.Dispose();
        _arrangeHorizontally_16x16 = null;
      }
      if (_arrangeVertically_16x16 != null)
      {
        _arrangeVertically_16x16.Dispose();
        _arrangeVertically_16x16 = null;
      }
      if (_closeWindows_16x16 != null)
      {
        _closeWindows_16x16.Dispose();
        _closeWindows_16x16 = null;
      }
      if (_dropdownBlack_16x16 != null)
      {
        _dropdownBlack_16x16.Dispose();
        _dropdownBlack_16x16 = null;
      }
      if (_dropdownWhite_16x16 != null)
      {
        _dropdownWhite_16x16.Dispose();
        _dropdownWhite_16x16 = null;
      }
      if (_dropdownBlackSmall_16x16 != null)
      {
        _dropdownBlackSmall_16x16.Dispose();
        _dropdownBlackSmall_16x16 = null;
      }
      if (_dropdownBlueSmall_16x16 != null)
      {
        _dropdownBlueSmall_16x16.Dispose();
        _dropdownBlueSmall_16x16 = null;
      }
      if (_droprightBlack_16x16 != null)
      {
        _droprightBlack_16x16.Dispose();
        _droprightBlack_16x16 = null;
      }
      if (_tabCloseButton_16x16 != null)
      {
        _tabCloseButton_16x16.Dispose();
        _tabCloseButton_16x16 = null;
      }
    }

    /// <summary>
    /// Looks up the image under the "Melmedex.UI.Toolkit.Resources." prefix, so the resource must
    /// be embedded in that folder. For example, "X.png" resolves to
    /// "Melmedex.UI.Toolkit.Resources.X.png". The output is null only when no executing assembly is
    /// found.
    /// </summary>
    internal static void ReadInImage(String imageName, out Image image)
    {
      // The out parameter is set before anything else, so the early return, the throw for a
      // missing resource and any failure while decoding all leave the caller's field null; only a
      // completed load stores an image.
      image = null;
      // GetExecutingAssembly yields the assembly containing this method, so resources are always
      // looked up in the toolkit assembly, whichever assembly reads the property.
      Assembly asm = Assembly.GetExecutingAssembly();
      if (asm == null)
      {
        return;
      }
      // The resource name is the fixed prefix plus imageName exactly as given, with no case
      // folding or path handling.
      Stream rstream = asm.GetManifestResourceStream("Melmedex.UI.Toolkit.Resources." + imageName);
      if (rstream == null)
      {
        // A missing resource throws instead of yielding null, so a misspelled literal fails on
        // first access with a message naming the file, such as Missing embedded image 'X.png'.
        throw new InvalidOperationException(string.Format("Missing embedded image '{0}'", imageName));
      }
      // Reached only with a non-null stream; the decoded image is assigned directly into the
      // caller's cache field.
      image = Image.FromStream(rstream);
    }

    /// <summary>
    /// Passes a null image through as a null icon without constructing an Icon, which lets the icon
    /// properties stay null and retry when their logo failed to load.
    /// </summary>
    private static Icon IconFromImage(Image image)
    {
      if (image == null)
        return null;
      return new Icon(image);
    }
  }
}
