/*
 * Builds the program's core objects in a fixed order, then drives start, add-in loading, stop and
 * project replacement. The command manager comes first, because the event manager is built on its
 * root context, and that same root context becomes the default current context. Start and
 * LoadAddins only report progress through StartupProgressEvent, so a listener must subscribe
 * before they are called to see those steps. Replacing the project publishes one event before the
 * swap and one after it, and waits for each.
 */
using System;
using System.IO;
using Melmedex.Core.Addins;
using Melmedex.Core.Commands;
using Melmedex.Core.Events;
using Melmedex.Core.Persistence;
using Melmedex.Core.Persistence.Commands;
using Melmedex.Core.Preference;
using Melmedex.Core.Project;

namespace Melmedex.Core
{
    /// <summary>
    /// The program's core: its event manager, its commands (and their root context), its add-ins and
    /// the project that is open.
    /// </summary>
    public class Kernel
    {
        public Kernel()
        {
            // Must precede the event manager, which takes CommandManager.RootContext as its
            // context.
            CommandManager = new CommandManager(this);
            // Made the framework-wide instance on the next line, so static users of
            // EventManager.FrameworkInstance get this kernel's manager.
            EventManager = new EventManager("Framework", CommandManager.RootContext, false);
            EventManager.FrameworkInstance = EventManager;
            CurrentContext.Default = CommandManager.RootContext;
            AddinManager = new AddinManager(this);
            Session = new Session();
            // The preferences file sits in the user's application-data folder under Melmedex, as
            // Preferences.xml.
            Preferences = new PreferenceManager(Path.Combine(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Melmedex"), "Preferences.xml"));
            // Built after the event manager and add-in manager, which it may reach through this
            // kernel; Project is still null while it is constructed.
            Project = new ProjectModel(this);
            StandardCommands.RegisterAll(CommandManager);
        }

        /// <summary>Reports each step of the start.</summary>
        public event AddinManager.AddinManagerEventDelegate StartupProgressEvent;

        public EventManager EventManager { get; private set; }
        public CommandManager CommandManager { get; private set; }
        public AddinManager AddinManager { get; private set; }
        public ProjectModel Project { get; internal set; }
        public Session Session { get; private set; }
        public PreferenceManager Preferences { get; private set; }
        public bool IsRunning { get; private set; }

        public RootCommandContext RootCommandContext
        {
            get { return CommandManager.RootContext; }
        }

        /// <summary>
        /// Only sets the flag and reports; no add-ins are loaded here.
        /// </summary>
        public void Start()
        {
            IsRunning = true;
            ReportProgress(Locale.Message.Format("Workbench started"));
        }

        /// <summary>Loads the add-ins found in the Addins folder of the install root (once the user interface observes their events).</summary>
        public void LoadAddins()
        {
            ReportProgress(Locale.Message.Format("Loading addins..."));
            AddinManager.LoadAddins(Path.Combine(Melmedex.Utilities.ApplicationConfiguration.DefaultConfiguration.WorkbenchInstallRootDirectoryPath, "Addins"));
        }

        /// <summary>
        /// The open project's file manager is closed before the event manager stops.
        /// </summary>
        public void Stop()
        {
            IsRunning = false;
            Project.FileManager.Close();
            EventManager.Stop();
        }

        /// <summary>Puts a new project in place of the open one and tells the observers.</summary>
        internal void ReplaceProject(ProjectModel project)
        {
            // The old project is kept so that it can be closed after the swap.
            ProjectModel old = Project;
            // Published and waited for before the swap, so observers still see the old project
            // through Project.
            EventManager.PublishAndWait(new StandardEvent("ProjectAboutToReplace", "Project", "Kernel"));
            Project = project;
            // Command history is cleared on every replacement, even when the same project is put
            // back.
            CommandManager.ClearHistory();
            // Passing the project that is already open does not close its file manager.
            if (old != null && old != project)
                old.FileManager.Close();
            EventManager.PublishAndWait(new StandardEvent("ProjectReplaced", "Project", "Kernel"));
        }

        private void ReportProgress(string message)
        {
            // The handler is copied first, so a listener that unsubscribes after the null check
            // cannot cause a null call; with no listener the message is dropped.
            var handler = StartupProgressEvent;
            if (handler != null)
                handler(new StandardMessageEvent(Messaging.MessageType.Info, "StartupProgress", "Kernel", message, null));
        }
    }
}
