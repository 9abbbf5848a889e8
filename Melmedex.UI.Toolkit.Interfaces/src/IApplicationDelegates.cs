/*
 * Declares the delegate shapes for idle notification and for reporting an unhandled exception
 * together with the IApplication that raised it.
 */
using System;

namespace Melmedex.UI.Toolkit.Interfaces
{
  public delegate void IdleHandler();
  public delegate void UnhandledExceptionHandler(IApplication sender, System.Exception exception);
}
