/*
 * Converts raw Qt mouse and wheel event data into toolkit MouseEventArgs, translating the button
 * code through ConvertQtMouseButton and the modifiers through KeyFunctions.
 */
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.QT.UtilityFunctions
{
    internal class MouseFunctions
    {
        internal static MouseEventArgs ConvertQtMouseEvent(int button, int x, int y, int globalX, int globalY, Melmedex.UI.Toolkit.QT.Keys modifiers)
        {
            MouseButton mouseButton = ConvertQtMouseButton(button);
            Melmedex.UI.Toolkit.Keys modifierKeys = QT.UtilityFunctions.KeyFunctions.ConvertQtKeysToMelvirenKeys(modifiers);

            return new MouseEventArgs(mouseButton, x, y, globalX, globalY, modifierKeys);
        }

        internal static MouseEventArgs ConvertQtWheelEvent(int delta, int x, int y, int globalX, int globalY, Melmedex.UI.Toolkit.QT.Keys modifiers)
        {
            Melmedex.UI.Toolkit.Keys modifierKeys = QT.UtilityFunctions.KeyFunctions.ConvertQtKeysToMelvirenKeys(modifiers);

            // Wheel events carry no button, so this uses the MouseEventArgs constructor that takes
            // the delta instead of a MouseButton.
            return new MouseEventArgs(delta, x, y, globalX, globalY, modifierKeys);
        }

        internal static MouseButton ConvertQtMouseButton(int button)
        {
            MouseButton mouseButton = new MouseButton();
            // Only the single-bit codes 1, 2, 4, 8 and 16 map to a button. A combined code such as
            // 3, or 0, falls to default and yields MouseButton.None.
            switch (button)
            {
                case 1:
                    mouseButton = MouseButton.Left;
                    break;

                case 2:
                    mouseButton = MouseButton.Right;
                    break;

                case 4:
                    mouseButton = MouseButton.Middle;
                    break;

                case 8:
                    mouseButton = MouseButton.Back;
                    break;

                case 16:
                    mouseButton = MouseButton.Forward;
                    break;

                default:
                    mouseButton = MouseButton.None;
                    break;
            }
            return mouseButton;
        }
    }
}
