/*
 * Turns Windows Forms mouse and wheel events into toolkit MouseEventArgs. Both event converters
 * add the current modifier keys and cursor screen position, reading them from global state at
 * conversion time rather than from the event, so late conversion can pick up newer values.
 */
using Melmedex.UI.Toolkit.Base;
using swf = System.Windows.Forms;
using fd = System.Drawing;

namespace Melmedex.UI.Toolkit.SWF.UtilityFunctions
{
    internal class MouseFunctions
    {
        internal static MouseEventArgs ConvertSWFMouseEvent(swf.MouseEventArgs e)
        {
            MouseButton button = ConvertSWFMouseButton(e.Button);
            Keys key = KeyFunctions.ConvertSWFKeysToMelvirenKeys(swf.Control.ModifierKeys);
            fd.Point screenPoint = swf.Cursor.Position;

            return new MouseEventArgs(button, e.X, e.Y, screenPoint.X, screenPoint.Y, key);
        }

        /// <summary>
        /// Passes Delta where the other converter passes the button, so the result carries the
        /// wheel amount, commonly 120 or -120 per notch.
        /// </summary>
        internal static MouseEventArgs ConvertSWFWheelEvent(swf.MouseEventArgs e)
        {
            Keys key = KeyFunctions.ConvertSWFKeysToMelvirenKeys(swf.Control.ModifierKeys);
            fd.Point screenPoint = swf.Cursor.Position;

            return new MouseEventArgs(e.Delta, e.X, e.Y, screenPoint.X, screenPoint.Y, key);
        }

        internal static MouseButton ConvertSWFMouseButton(swf.MouseButtons button)
        {
            MouseButton result;
            // Matches exact values only, so a combination such as Left | Right, or any unlisted
            // value, gives NoButton instead of throwing.
            switch (button)
            {
                case swf.MouseButtons.None:
                    result = MouseButton.NoButton;
                    break;
                case swf.MouseButtons.Left:
                    result = MouseButton.Left;
                    break;
                case swf.MouseButtons.Right:
                    result = MouseButton.Right;
                    break;
                case swf.MouseButtons.Middle:
                    result = MouseButton.Middle;
                    break;
                case swf.MouseButtons.XButton1:
                    result = MouseButton.XButton1;
                    break;
                case swf.MouseButtons.XButton2:
                    result = MouseButton.XButton2;
                    break;
                default:
                    result = MouseButton.NoButton;
                    break;
            }

            return result;
        }
    }
}
