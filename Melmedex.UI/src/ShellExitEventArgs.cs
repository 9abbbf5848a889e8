/*
 * Event arguments that add no members to System.EventArgs.
 */
using System;

namespace Melmedex.UI
{
    public class ShellExitEventArgs : EventArgs
    {
    }
}
