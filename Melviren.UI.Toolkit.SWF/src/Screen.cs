using System.Collections.Generic;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.SD.UtilityFunctions;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// The Screen class.
    /// </summary>
    public class Screen : IScreen
    {
        #region Internal Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        internal Screen()
        {
        }

        /// <summary>
        /// Constructor with underlying System.Windows.Forms.Screen to use.
        /// </summary>
        /// <param name="screen">Screen used for this object to wrap around.</param>
        private Screen(System.Windows.Forms.Screen screen)
        {
            // Only instances built through this constructor have _screen set. The internal
            // parameterless constructor leaves it null, so Bounds and WorkingArea cannot be used
            // on such an instance.
            _screen = screen;
        }

        #endregion // Internal Constructors

        #region Public Properties

        /// <summary>
        /// Number of screens connected to the machine.
        /// </summary>
        public int NumberOfScreens
        {
            // The instance members ignore _screen and always describe the machine as a whole. Any
            // Screen instance, including an empty one, can be used to query them.
            get { return Screen.NumberOfScreens_Static; }
        }

        /// <summary>
        /// Primary monitor.
        /// </summary>
        public IScreen PrimaryScreen
        {
            get { return Screen.PrimaryScreen_Static; }
        }

        /// <summary>
        /// List of screens available.
        /// </summary>
        public IScreen[] Screens
        {
            get { return Screen.Screens_Static; }
        }

        /// <summary>
        /// Gets the bounds of the screen in pixels
        /// </summary>
        public Rectangle Bounds
        {
            get
            {
                return DrawingFunctions.ConvertSDRectangle(_screen.Bounds);
            }
        }

        /// <summary>
        /// Gets the working area of the screen in pixels
        /// </summary>
        public Rectangle WorkingArea
        {
            get
            {
                return DrawingFunctions.ConvertSDRectangle(_screen.WorkingArea);
            }
        }

        #endregion // Public Properties

        #region Internal Static Properties

        /// <summary>
        /// Number of screens connected to the machine.
        /// </summary>
        internal static int NumberOfScreens_Static
        {
            get
            {
                // Read fresh on every call, so the count reflects monitors added or removed since
                // the last call.
                return System.Windows.Forms.Screen.AllScreens.Length;
            }
        }

        /// <summary>
        /// Primary screen.
        /// </summary>
        internal static IScreen PrimaryScreen_Static
        {
            get
            {
                // Returns a new wrapper each time, so two reads are never the same reference even
                // for the same monitor.
                return new Screen(System.Windows.Forms.Screen.PrimaryScreen);
            }
        }

        /// <summary>
        /// Returns list of screens in the machine.
        /// </summary>
        internal static IScreen[] Screens_Static
        {
            get
            {
                // AllScreens is read once into a local, so the length and the elements come from
                // the same snapshot.
                System.Windows.Forms.Screen[] allScreens = System.Windows.Forms.Screen.AllScreens;

                int numScreens = allScreens.Length;

                IScreen[] screens = new IScreen[numScreens];

                for (int i = 0; i < numScreens; i++)
                {
                    screens[i] = new Screen(allScreens[i]);
                }

                return screens;
            }
        }
        #endregion // Internal Static Properties

      #region Fields

        private System.Windows.Forms.Screen _screen;

        #endregion // Fields
    }
}
