using System;
using System.Threading;

namespace Melmedex.UI.Toolkit.Base
{
    /// <summary>
    /// Represents an OpenGL Context. 
    /// </summary>
    public interface IGLContext : IDisposable
    {
        /// <summary>
        /// Makes the GL context current, so any OpenGL rendering will go to the associated GL surface.
        /// </summary>
        /// <returns>True if successful</returns>
        bool MakeCurrent();

        /// <summary>
        /// Clears the GL current context.
        /// </summary>
        /// <remarks>
        /// On Windows, this method only works if MakeCurrent was called with NULL before.
        /// </remarks>
        /// <returns>True if successful</returns>
        bool ClearCurrent();

        /// <summary>
        /// Swaps the frame buffers. By default, called at the end of the paint event of the GLWidget.
        /// </summary>
        /// <returns>True if swaps the frame buffers in double buffered mode.</returns>
        bool SwapBuffers();

        /// <summary>
        /// Counts how many times the context is currently held. Keep it paired with CurrentThreadId
        /// so that nested holds by the same thread can be told apart.
        /// </summary>
        int LockCount { get; set; }

        /// <summary>
        /// Auto-reset event: each Set wakes exactly one waiting thread and then resets on its own.
        /// </summary>
        AutoResetEvent WaitHandle { get; }

        /// <summary>
        /// Id of the thread that now holds the context, read-only to callers.
        /// </summary>
        int CurrentThreadId { get; }
    }
}
