using System;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Event handler delegate type for unhandled exceptions.
    /// </summary>
    /// <param name="exception"></param>
    public delegate void UnhandledExceptionHandler(Exception exception);
}
