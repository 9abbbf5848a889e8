using System;
using Melmedex.Core.Events;
using Melmedex.Core.Messaging;
using Melmedex.UI.Interfaces;
using Melmedex.Utilities;
using Melmedex.Utilities.MelvirenTiming;


namespace Melmedex.UI
{
    /// <summary>
    /// Event observer for registering and unregistering addins in a 
    /// user interface environment.
    /// </summary>
    internal class AddinRegistrar : IEventObserver
    {
        private UIManager _uiManager;


        // Construct a register object that will watch for addins being
        // loaded and unloaded, so that it can register or unregister
        // a user interface for the addin at this time.
        internal AddinRegistrar(UIManager ui)
        {
            // register an event observer pattern to receive notification
            // when addins are loaded or unloaded.
            ui.Kernel.EventManager.Subscribe(this, new StandardFrameworkEventFilter("Addin"));
            // Subscription happens before _uiManager is set; an event delivered synchronously in
            // between would see a null manager.
            _uiManager = ui;
        }


        // Register the GUI for the addin represented by the
        // specified identifier.  There should be at most
        // one GUI for an addin in any given UI environment.
        internal void RegisterAddin(string addinName)
        {
            // if the return object does not implement the IDefineGui
            // interface, it is not interested in defining its user-interface
            // at all.
            IDefineGui guiDefinition = _uiManager.Kernel.AddinManager.GetAddin(addinName) as IDefineGui;
            // Add-ins that do not implement IDefineGui are skipped silently.
            if (guiDefinition != null)
            {
                using (new TimerScope("Loading addin GUI"))
                {
                    // pass the kernel context to the addin class method.
                    GuiDefineContext context = _uiManager.CreateGuiDefineContext();
                    try
                    {
                        // This context object supports transactions during the loading
                        // process.  This allows us to properly support canceling the
                        // loading of an addin if there are errors during the loading
                        // process.
                        context.BeginAddinLoadingTransaction();

                        guiDefinition.Load(context);

                        context.CommitAddinLoadingTransaction();
                    }
                    catch (Exception e)
                    {
                        // roll back the addin loading, so we don't have a partially constructed
                        // addin.
                        context.CancelAddinLoadingTransaction();

                        // report the error with the UI to the user.
                        EventManager.FrameworkInstance.PublishAndWait(MessageExtractor.GetEventForException(e,
                            Melmedex.Core.Locale.Message.Format("Error loading GUI for addin {0}", addinName)));
                    }
                }
            }
        }


        // Remove all the GUI widgets for the addin represented
        // by the specified identifier.  This implies that there
        // should be at most one GUI for an addin in any given UI environment.
        internal void UnregisterAddin(string addinName)
        {
            // GUI declarations are released directly.  Since there is likely
            // nothing unique about the interface declarations, we simply allow
            // them to be released.
            
        }


        // Define the callback method for the observer pattern, so that we
        // can register and unregister addins appropriately.
        public void Receive(IEvent eventInfo)
        {
            string addinName = eventInfo.GetData("addinName") as string;
            // A missing "operation" entry throws here; unknown operation values are ignored.
            switch (eventInfo.GetData("operation").ToString())
            {
                case "loaded":
                    RegisterAddin(addinName);
                    break;

                case "unloaded":
                    UnregisterAddin(addinName);
                    break;
            }
        }

    }  //AddinRegistrar class 


}  // namespace
