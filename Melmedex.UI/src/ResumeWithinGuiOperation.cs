using Melmedex.Core.Commands;
using Melmedex.Utilities;
using System.Threading;

namespace Melmedex.UI
{
    /// <summary>
    /// Lets a background command hand control to the GUI thread while it is suspended, blocking a
    /// GUI operation until the command suspends or completes.
    /// </summary>
    public class ResumeWithinGuiOperation : CommandAsyncResult.ISuspendResumeCommands
    {
        private AutoResetEvent suspendSignal = new AutoResetEvent(false);
        private ManualResetEvent lastSuspensionNotified = new ManualResetEvent(false);
        private bool haveResumed;

        private OpClass _opClassesEnabled;

        public ResumeWithinGuiOperation() : this(OpClass.None) { }
        public ResumeWithinGuiOperation(OpClass opClassesEnabled)
        {
            _opClassesEnabled = opClassesEnabled;
            // The non-transaction lock taken here is released only in Complete.
            if(_opClassesEnabled != OpClass.None)
                UIManager.Instance.StartNonTransactionLock(_opClassesEnabled);
        }
        public void Suspend(CommandAsyncResult sender)
        {
            // Reset before signalling so a following Resume waits until the GUI operation has
            // observed this suspension.
            lastSuspensionNotified.Reset();
            suspendSignal.Set();
        }
        public void Resume(CommandAsyncResult sender)
        {
            // If an earlier GUI operation ran, wait until it noticed the suspension so two
            // operations never overlap.
            if (haveResumed)
            {
                lastSuspensionNotified.WaitOne();
            }
            haveResumed = false;
            suspendSignal.Reset();
            ManualResetEvent signal = new ManualResetEvent(false);
            UIManager.Instance.InvokeOperationAsync("background task callback", () =>
            {
                haveResumed = true;
                signal.Set();

                // Keeps the GUI operation running until Suspend or Complete sets the signal.
                ThreadWaitNotifier.Wait(suspendSignal);
                lastSuspensionNotified.Set();
            }, true);

            // Wait for the operatin to handle the signal before we return from Resume.
            // lastSuspensionNotified gets reset in the next invocation to Suspend().
            // We need to wait for that state to be set before we allow the next Resume to proceed.
            ThreadWaitNotifier.Wait(signal);
        }
        public void Complete(CommandAsyncResult sender)
        {
            // Fundamentally, Complete is the same as resume. Shouldn't need to check again to see if operation is running
            // Just need to let the waiting operation know it is OK to go forth and continue
            if(_opClassesEnabled != OpClass.None)
                UIManager.Instance.EndNonTransactionLock(_opClassesEnabled);
            // Releases any GUI operation still waiting in Resume.
            suspendSignal.Set();
        }
    }
}
