using System;

using Melmedex.UI.Toolkit.Interfaces.Drawing;

namespace Melmedex.UI.Toolkit.Drawing
{
    /// <summary>
    /// Defines objects used to fill the interiors of closed shapes.
    /// </summary>
    public abstract class Brush : IDisposable
    {
        #region Fields (1)

        /// <summary>
        /// Assigned by subclasses; Dispose casts it to IDisposable and throws if it is null or is
        /// not disposable.
        /// </summary>
        protected IBrush _brush;
        internal IBrush InternalBrush => _brush;

        #endregion Fields

        #region  Members

        /// <summary>
        /// Disposes the wrapped brush every time it is called, without guarding against repeat
        /// calls.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)_brush).Dispose();
        }

        #endregion end
    }
}
