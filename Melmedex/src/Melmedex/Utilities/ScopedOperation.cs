using System;

namespace Melmedex.Utilities
{
    /// <summary>
    /// Stores a pointer onto the stack that will be cleaned-up when the scoped function falls out of scope. This
    /// is used to implement C++ style RAII. Do not copy a ScopedOperation.
    /// Example:
    /// <code>
    /// using (new ScopedOperation(RenderContext_EndFrame))
    /// {
    ///    // call work in frame
    ///    // call RenderContext_EndFrame()
    /// }
    /// </code>
    ///</summary>
    public class ScopedOperation : IDisposable{

    /// <summary>
    /// Calls onDispose when the operation is disposed.
    /// </summary>    
    public ScopedOperation(ScopedOperationCallback onDispose)
    {
        // Checked at construction so that a null delegate fails here and not later, at the end of
        // the using block.
        if (onDispose == null)
        {
            throw new ArgumentNullException("onDispose");
        }
        this._onDispose = onDispose;
    }

    public void Dispose()
    {
        this._onDispose();
    }

    private readonly ScopedOperationCallback _onDispose;
    }
}
