/*
 * Converts alignment and key values between the toolkit's enums and the Windows Forms ones. The
 * other alignment conversions go by member name through a case-sensitive Enum.Parse, so they
 * succeed only where the target enum has a member spelled the same way, and otherwise they throw
 * ArgumentException. Content alignment toward Windows Forms is computed from flags instead. Key
 * conversion treats modifier keys pressed on their own as special cases and otherwise passes
 * values straight through or converts them by name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Melmedex.UI.Toolkit.SWF.UtilityFunctions
{
    internal class AlignmentFunctions
    {
        internal static ContentAlignment ConvertMelvirenAlignmentToSWFAlignment(Alignment melvirenAlign)
        {
            // Converts by the flags, since a value can carry several names: ContentAlignment
            // holds a bit per cell, row by row (TopLeft 1 ... BottomRight 1024); no vertical flag
            // means the middle row.
            int column = (melvirenAlign & Alignment.Right) != 0 ? 2 : (melvirenAlign & Alignment.HorizontallyCentered) != 0 ? 1 : 0;
            // Right wins over HorizontallyCentered, and Bottom wins over Top, when both are set.
            // Example: Top | HorizontallyCentered gives row 0, column 1, so 1 << 1 = 2, TopCenter.
            int row = (melvirenAlign & Alignment.Bottom) != 0 ? 2 : (melvirenAlign & Alignment.Top) != 0 ? 0 : 1;
            return (ContentAlignment)(1 << (row * 4 + column));
        }

        internal static Alignment ConvertSWFAlignmentToMelvirenAlignment(ContentAlignment swfAlign)
        {
            // ToString of a single ContentAlignment value gives its name, such as TopLeft, which
            // Alignment must also define or Enum.Parse throws.
            return (Alignment)Enum.Parse(typeof(Alignment), swfAlign.ToString(), false);
        }

        internal static System.Windows.Forms.HorizontalAlignment ConvertMelvirenHorizontalAlignmentToSWFHorizontalAlignment(HorizontalAlignment melvirenAlign)
        {
            // Matched by name, so each toolkit member needs a Windows Forms counterpart with the
            // same spelling.
            return (System.Windows.Forms.HorizontalAlignment)Enum.Parse(typeof(System.Windows.Forms.HorizontalAlignment), melvirenAlign.ToString(), false);
        }

        internal static HorizontalAlignment ConvertSWFHorizontalAlignmentToMelvirenHorizontalAlignment(System.Windows.Forms.HorizontalAlignment swfAlign)
        {
            return (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), swfAlign.ToString(), false);
        }
    }

    internal class KeyFunctions
    {

        internal static System.Windows.Forms.Keys ConvertMelvirenKeysToSWFKeys(Keys melvirenKeys)
        {
            // Splits the toolkit value: the low 16 bits are compared with Alt, and the high 16
            // bits are kept as the key.
            int modifier = ((int)melvirenKeys) & 0x0000FFFF;
            Keys key = (Keys)(((int)melvirenKeys) & unchecked((int)0xFFFF0000));

            // Only the ALT-alone modifier gets this mapping, to the framework Menu key plus the
            // key by name; other values convert by value, which both enums share (names such as
            // AltKey and MetaKey are the toolkit's own).
            if (modifier == (int)Keys.Alt)
            {
                // If the key's name has no Windows Forms member, Enum.Parse throws here; unlike
                // the reverse conversion, this is not caught.
                return System.Windows.Forms.Keys.Menu | (System.Windows.Forms.Keys)Enum.Parse
                    (typeof(System.Windows.Forms.Keys), key.ToString(), false);
            }

            return (System.Windows.Forms.Keys)melvirenKeys;
        }

        internal static Keys ConvertSWFKeysToMelvirenKeys(System.Windows.Forms.Keys swfKeys)
        {
            // Splits with the Windows Forms masks: KeyCode gives the key, and Modifiers gives the
            // held Shift, Control and Alt flags.
            System.Windows.Forms.Keys mainKey =  (swfKeys & System.Windows.Forms.Keys.KeyCode);
            System.Windows.Forms.Keys modifier = (swfKeys & System.Windows.Forms.Keys.Modifiers);

            // A modifier key pressed on its own comes back as the matching toolkit flag plus the
            // other held modifiers, which are parsed by name. Several flags print as a comma list,
            // which Enum.Parse accepts. Example: LControlKey with Shift held gives Control |
            // Shift.
            switch (mainKey)
            {
                case System.Windows.Forms.Keys.Menu:
                case System.Windows.Forms.Keys.LMenu:
                case System.Windows.Forms.Keys.RMenu:
                    return Keys.Alt | (Keys)Enum.Parse(typeof(Keys),
                        modifier.ToString(), false);
                case System.Windows.Forms.Keys.LControlKey:
                case System.Windows.Forms.Keys.RControlKey:
                    return Keys.Control | (Keys)Enum.Parse(typeof(Keys),
                        modifier.ToString(), false);
                case System.Windows.Forms.Keys.LShiftKey:
                case System.Windows.Forms.Keys.RShiftKey:
                    return Keys.Shift | (Keys)Enum.Parse(typeof(Keys),
                        modifier.ToString(), false);
                case System.Windows.Forms.Keys.LWin:
                case System.Windows.Forms.Keys.RWin:
                    return Keys.MetaKey | (Keys)Enum.Parse(typeof(Keys),
                        modifier.ToString(), false);
            }
            
            try
            {
                // Anything else is converted by its name; a combined value prints as a comma list
                // and is parsed the same way.
                return (Keys)Enum.Parse(typeof(Keys), swfKeys.ToString(), false);
            }
            catch
            {
                return default(Keys);  // The least harmful one
            }
        }
    }
}
