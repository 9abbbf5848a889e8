using System.Collections.Generic;
using System.Diagnostics;

using Melmedex.Utilities.Sdk;

using Melmedex.UI.Abstract;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI
{
    /// <summary>
    /// Class to monitor the lifecycle of other spawned processes started by the application
    /// </summary>
    [PublishedAttribute]
    public sealed class ProcessMonitor : Utilities.Singleton<ProcessMonitor>, IProcessMonitor
    {
        /// <summary>
        /// Private constructor
        /// </summary>
	    private ProcessMonitor() : base()
        {
        }

        /// <summary>
        /// Flag showing if the application is running in interactive mode
        /// </summary>
        internal bool IsRunningInteractively
        {
            get
            {
                // Reads and writes go through the lock because the flag may be set and read on
                // different threads.
                lock (_syncLock)
                {
                    return _isRunningInteractively;
                }
            }
            set
            {
                lock (_syncLock)
                {
                    _isRunningInteractively = value;
                }
            }
        }

        /// <summary>
        /// Obtain the number of responding (running) processes
        /// </summary>
        public int NumRespondingProcesses
        {
            get 
            {
                int result = 0;

                // ExternalProcesses is a copy, so the loop does not hold the lock while querying
                // each process.
                foreach (Process proc in ExternalProcesses)
                {
                    // A process that cannot be refreshed or queried is not counted and does not
                    // stop the count.
                    try
                    {
                        // Refresh drops cached state so HasExited and the window handle reflect
                        // the process now.
                        proc.Refresh();

                        if (!proc.HasExited)
                        {
                            result++;
                        }
                    }
                    catch
                    { 
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Obtain the number of responding (running) processes which have a visible window
        /// </summary>
        public int NumRespondingProcessesWithVisibleWindows
        {
            get
            {
                int result = 0;

                foreach (Process proc in ExternalProcesses)
                {
                    try
                    {
                        proc.Refresh();

                        // Both exited processes and processes whose main window is hidden are left
                        // out.
                        if (!proc.HasExited && GlobalAPI.IsWindowVisible(GlobalAPI.FindMainWindowHandle(proc)))
                        {
                            result++;
                        }
                    }
                    catch
                    { 
                    }
                }

                return result;
            }
        }

        internal List<Process> ExternalProcesses
        {
            // A new list each time, so callers can iterate while registrations change.
            get { lock (_syncLock) { return new List<Process>(Application.RegisteredProcesses); } }
        }

        /// <summary>
        /// Register an external process with another window on the screen that the application will use when the process launches its UI
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute]
        public void RegisterExternalProcess(
            Process process
        )
        {
            // Nothing is registered in non-interactive runs or during shutdown.
            if (!IsRunningInteractively || UIManager.Instance.IsShuttingDown)
            {
                return;
            }

            // Registration is marshalled to the main window's thread; the caller returns before it
            // happens.
            UIManager.Instance.MainWindow.Window.BeginInvoke((System.EventHandler)delegate(object sender, System.EventArgs args)
            {
                lock (_syncLock) { Application.RegisterWindow(process, RaiseCTRLTab); }
            }, new object[2]);
        }

        /// <summary>
        /// Callback which is used to handle CTRL+TAB key presses on registered windows.  This callback will cause the UI to activate the
        /// next window in the list.
        /// </summary>
        internal void RaiseCTRLTab(
           object sender,
           EventArgs args)
        {
            // Guards against reentry if invoking the operation raises another CTRL+TAB on a
            // registered window.
            if (_inRaiseCTRLTab)
            {
                return;
            }

            _inRaiseCTRLTab = true;

            // The sender is the handle of the window where CTRL+TAB was pressed, handed to the
            // operation through a static field.
            Standard.ForeignWindow._ctrlTabSource = (System.IntPtr)sender;
            UIManager.Instance.InvokeOperation(typeof(Standard.CTRLTabOperation));

            _inRaiseCTRLTab = false;
        }

        private bool _isRunningInteractively;
        private bool _inRaiseCTRLTab = false;
        private object _syncLock = new object();
    }

}
