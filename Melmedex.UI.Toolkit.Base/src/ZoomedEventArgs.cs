using System;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// EventArgs for scale events.
    /// </summary>
    [Melmedex.Utilities.Sdk.Published]
    public class ZoomedEventArgs : EventArgs
    {
        /// <summary>
        /// Both scales are set once in the constructor and are read-only afterwards.
        /// </summary>
        private float _curXScale;

        private float _curYScale;

        /// <summary>
        /// Constructor
        /// </summary>
        public ZoomedEventArgs(float curXScale, float curYScale)
        {
            // The values are stored as given, with no check for zero or negative scales.
            _curXScale = curXScale;
            _curYScale = curYScale;
        }

        /// <summary>
        /// The current scale of the X direction.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public float CurrentXScale
        {
            get
            {
                return _curXScale;
            }
        }

        /// <summary>
        /// The current scale of the Y direction.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public float CurrentYScale
        {
            // This is read separately from the X scale, so a zoom can scale the two axes unevenly.
            get { return _curYScale; }
        }
    }
}
