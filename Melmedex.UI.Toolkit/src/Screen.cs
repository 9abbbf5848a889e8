using System;

using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit
{

    /// <summary>
    /// This class describes basic display properties.
    /// </summary>
    public class Screen
    {

        /// <summary>
        /// One peer per Screen object. The static peer serves only for enumeration and is created
        /// lazily.
        /// </summary>
        private IScreen _screen;
        private static IScreen _staticInstance;

        private Screen(IScreen screen)
        {
            _screen = screen;
        }

        /// <summary>
        /// The working area of the screen.
        /// </summary>
        /// This property is read-only
        public Rectangle WorkingArea
        {
            get
            {
                return _screen.WorkingArea;
            }
        }

        /// <summary>
        /// The bounds of the screen.
        /// </summary>
        /// This property is read-only
        public Rectangle Bounds
        {
            get
            {
                return _screen.Bounds;
            }
        }

        /// <summary>
        /// This property gets the number of display screens on a specified system.
        /// </summary>
        public static int NumberOfScreens
        {
            get
            {

                CheckForStaticInstance();

                return _staticInstance.NumberOfScreens;
            }
        }

        /// <summary>
        /// "Primary screen" is the screen containing the points (0,0) or (0,1).
        /// </summary>
        public static Screen PrimaryScreen
        {
            get
            {

                CheckForStaticInstance();

                // Each call wraps a new object, so two results are never reference-equal.
                return new Screen(_staticInstance.PrimaryScreen);
            }
        }

        /// <summary>
        /// This property gets an array of all display screens on a specified system.
        /// </summary>
        public static Screen[] Screens
        {
            get
            {

                CheckForStaticInstance();

                IScreen[] screens = _staticInstance.Screens;
                int numberOfScreens = screens.Length;
                Screen[] allScreens = new Screen[numberOfScreens];

                for (int i = 0; i < numberOfScreens; i++)
                {
                    allScreens[i] = new Screen(screens[i]);
                }

                return allScreens;
            }
        }

        /// <summary>
        /// Returns the combined working area of all display screens.
        /// </summary>
        public static Rectangle WorkingAreaAcrossAllScreens
        {
            get
            {
                Rectangle primaryWorkingArea = PrimaryScreen.WorkingArea;
                int left = primaryWorkingArea.Left;
                int right = primaryWorkingArea.Right;
                int top = primaryWorkingArea.Top;
                int bottom = primaryWorkingArea.Bottom;
                Screen[] screens = Screens;
                // Loops to NumberOfScreens, a separate query from the array's own length, and the
                // two are assumed to agree.
                for (int i = 0; i < NumberOfScreens; ++i)
                {
                    Rectangle workingArea = screens[i].WorkingArea;
                    left = System.Math.Min(left, workingArea.Left);
                    right = System.Math.Max(right, workingArea.Right);
                    top = System.Math.Min(top, workingArea.Top);
                    bottom = System.Math.Max(bottom, workingArea.Bottom);
                }
                // Adds 1 to both spans, so the result is one pixel wider and taller than the union
                // of Right and Bottom edges, e.g. 0..1920 gives a width of 1921.
                return new Rectangle(left, top, 1 + right - left, 1 + bottom - top);
            }
        }

        /// <summary>
        /// Returns the combined bounds of all display screens.
        /// </summary>
        public static Rectangle BoundsAcrossAllScreens
        {
            get
            {
                Rectangle primaryBounds = PrimaryScreen.Bounds;
                int left = primaryBounds.Left;
                int right = primaryBounds.Right;
                int top = primaryBounds.Top;
                int bottom = primaryBounds.Bottom;
                Screen[] screens = Screens;
                for (int i = 0; i < NumberOfScreens; ++i)
                {
                    Rectangle bounds = screens[i].Bounds;
                    left = System.Math.Min(left, bounds.Left);
                    right = System.Math.Max(right, bounds.Right);
                    top = System.Math.Min(top, bounds.Top);
                    bottom = System.Math.Max(bottom, bounds.Bottom);
                }
                return new Rectangle(left, top, 1 + right - left, 1 + bottom - top);
            }
        }

        /// <summary>
        /// Retrieves a Screen for the display monitor that contains the largest portion of the specified Control.
        /// </summary>
        /// <param name="control"> The Control for which to retrieve the Screen</param>
        /// <returns>Retrieves a Screen that contains the largest portion of the specified Control</returns>
        public static Screen FindScreenFromControl(Control control)
        {
            // Uses only the control's top-left point rather than the largest overlap, and falls
            // back to the primary screen when no screen contains it.
            Point controlLocation = control.PointToGlobal(control.Location);
            foreach (Screen screen in Screens)
            {
                if (screen.Bounds.Contains(controlLocation))
                {
                    return screen;
                }
            }

            return PrimaryScreen;
        }

        /// <summary>
        /// Retrieves a Screen for the display monitor that contains a specified point.
        /// </summary>
        /// Returns null if there is no screen containing the point.
        /// <param name="pt">Point for which to retrieve the screen</param>
        /// <returns>The screen containing the point</returns>
        public static Screen FindScreenFromPoint(Point pt)
        {
            foreach (Screen screen in Screens)
            {
                if (screen.Bounds.Contains(pt))
                {
                    return screen;
                }
            }

            return null;
        }

        /// <summary>
        /// This method checks that static members of the class are initialized properly,
        /// initializing - if it's necessary.
        ///
        /// This method should be called within all static methods and properties of the class.
        /// </summary>
        private static void CheckForStaticInstance()
        {

            if (_staticInstance == null)
            {
                _staticInstance = UIFactory.newScreen();
            }
        }
    }

}
