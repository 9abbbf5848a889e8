/*
 * Builds and holds the UI side of the program from a kernel. The constructor creates the event
 * manager, the image and icon stores and the registries, Initialize fills them, and CreateWindow
 * opens workspaces that are kept in a list. Every operation, whichever overload starts it, runs
 * through RunOperation, which tracks the executing name and the foreground transaction level and
 * turns exceptions into published events. Refreshing is deferred: events only set NeedRefresh, and
 * the idle handler or the end of the outermost operation calls Refresh, which walks all
 * workspaces. Quit sets IsShuttingDown first, which stops further refreshes and lets the main
 * window close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Core;
using Melmedex.Core.Commands;
using Melmedex.Core.Events;
using Melmedex.Core.Locale;
using Melmedex.Core.Messaging;
using Melmedex.Core.Preference.Commands;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using Melmedex.UI.Views.Property;
using Melmedex.UI.Workspaces;
using Melmedex.Utilities;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI
{
    /// <summary>
    /// The UI singleton: owns the registries, the UI event manager and the windows, and runs the
    /// operations that the menus, toolbars and views invoke.
    /// </summary>
    [Published(SupportLevel.Supported)]
    public class UIManager : IEventObserver
    {
        /// <summary>
        /// Set by the constructor, so Instance and the static context properties refer to the most
        /// recently built manager. It is null before one exists.
        /// </summary>
        private static UIManager _instance;
        private readonly List<Workspace> _workspaces = new List<Workspace>();
        private SplashScreen _splashScreen;
        /// <summary>
        /// The nesting depth of Refresh. InRefresh is true while it is above zero, and Refresh
        /// returns at once when called inside itself.
        /// </summary>
        private int _refreshLevel;

        internal UIManager(Kernel kernel)
        {
            _instance = this;
            Kernel = kernel;
            IsRunningInteractively = true;
            Transaction = new TransactionLevel(this);
            // The UI event manager wraps the kernel's event manager and root command context, and
            // this manager subscribes to it as an observer.
            EventManager = new UIEventManager(kernel.EventManager, kernel.CommandManager.RootContext);
            EventManager.Subscribe(this);
            UIEventSource = new UIEventSource();
            ImageLibrary = new ImageLibrary();
            IconLibrary = new Dictionary<string, Melmedex.UI.Toolkit.Drawing.Icon>();
            GuiOperationRegistry = new GuiOperationRegistry(new GuiOperationContext());
            ViewRegistry = new ViewRegistry();
            TreeModelRegistry = new TreeModelRegistry();
            TableModelRegistry = new TableModelRegistry();
            ToolboxModelRegistry = new ToolboxModelRegistry();
            WorkspaceRegistry = new WorkspaceRegistry();
            TransformationRegistry = new TransformationRegistry();
        }

        /// <summary>
        /// Shows the splash screen (until the main window shows) and reads the preferences, then
        /// registers this assembly's operations and views and the observers that turn kernel
        /// events into UI updates; add-ins loaded after this get their GUI through AddinRegistrar.
        /// </summary>
        internal void Initialize()
        {
            _splashScreen = new SplashScreen();
            _splashScreen.Start(ImageLibrary["splash"]);
            _splashScreen.Kernel = Kernel;
            OptionsHelper.ReloadPreference(null);
            CreateGuiDefineContext().RegisterAllFromAssembly(typeof(UIManager).Assembly);
            GuiOperationRegistry.LoadAllImages();
            ProgressManager.Instance = new ProgressManager();
            EventManager.Subscribe(ProgressManager.Instance);
            AddProgressMonitorForFlaggedCommands.Install(Kernel.CommandManager.RootContext);
            MessageHandler.Instance = new MessageHandler(this);
            new UIMediatingEventObserver(this);
            new AddinRegistrar(this);
            new LanguageChangeHandler();
            new PreferenceChangeWarnings();
            new DefaultProjectFolderChangeHandler();
        }

        [Published]
        public static UIManager Instance { get { return _instance; } }

        public static bool IsRunningInteractively { get; internal set; }

        public static IQueryContext SafeQueryContext
        {
            // Falls back to the kernel's root command context when the current context offers no
            // query context.
            get { return CurrentContext.AsQueryContext ?? _instance.Kernel.RootCommandContext; }
        }

        public static IProtectedContext SafeCommandContext
        {
            // Falls back to the command manager's root context when the current context offers no
            // command context.
            get { return CurrentContext.AsCommandContext ?? _instance.Kernel.CommandManager.RootContext; }
        }

        public Kernel Kernel { get; private set; }
        public UIEventManager EventManager { get; private set; }
        public ImageLibrary ImageLibrary { get; private set; }
        public Dictionary<string, Melmedex.UI.Toolkit.Drawing.Icon> IconLibrary { get; private set; }
        public MainWindow MainWindow { get; internal set; }
        public UIEventSource UIEventSource { get; private set; }
        internal TransactionLevel Transaction { get; private set; }
        internal GuiOperationRegistry GuiOperationRegistry { get; private set; }
        internal ViewRegistry ViewRegistry { get; private set; }
        internal TreeModelRegistry TreeModelRegistry { get; private set; }
        internal TableModelRegistry TableModelRegistry { get; private set; }
        internal ToolboxModelRegistry ToolboxModelRegistry { get; private set; }
        internal WorkspaceRegistry WorkspaceRegistry { get; private set; }
        internal TransformationRegistry TransformationRegistry { get; private set; }
        /// <summary>
        /// Both are null until a main window exists, which is why Receive checks ToolbarManager
        /// before use.
        /// </summary>
        internal ToolbarManager ToolbarManager { get { return MainWindow == null ? null : MainWindow.ToolbarManager; } }
        internal ContextMenuManager ContextMenuManager { get { return MainWindow == null ? null : MainWindow.ContextMenuManager; } }

        public IEnumerable<Workspace> AllWorkspaces { get { return _workspaces; } }
        /// <summary>
        /// With no active workspace this gives the main window, which is itself null before the
        /// first CreateWindow.
        /// </summary>
        public FrameWindow ActiveWindow { get { return Workspace.ActiveWorkspace == null ? MainWindow : Workspace.ActiveWorkspace.FrameWindow; } }

        public bool ExecutingScript { get; set; }
        public bool IsExecutingScriptInShell { get; set; }
        public string ExecutingOp { get; private set; }
        public bool NeedRefresh { get; set; }
        internal bool NeedRefreshAfterMinimized { get; set; }
        public bool InRefresh { get { return _refreshLevel > 0; } }
        public bool IsShuttingDown { get; private set; }
        /// <summary>
        /// Busy means at least one background lock is open. Foreground operations alone do not
        /// count.
        /// </summary>
        public bool IsBusy { get { return Transaction.BackgroundLevels > 0; } }
        public bool ShowPriorities { get; set; }
        public bool ShowGuiOperations { get; set; }
        public bool IgnoreCallbacks { get; set; }
        public bool SuppressAllErrorDialogs { get; set; }
        public bool IsLicenseTimeoutReadOnlyMode { get; private set; }

        internal GuiDefineContext CreateGuiDefineContext()
        {
            return new GuiDefineContext(GuiOperationRegistry, ViewRegistry, TreeModelRegistry, TableModelRegistry, ToolboxModelRegistry, WorkspaceRegistry);
        }

        public Workspace GetActiveWorkspace()
        {
            return Workspace.ActiveWorkspace;
        }

        public Workspace GetWorkspace(FrameWindow window)
        {
            // Returns the first match, or null for a window that belongs to no workspace.
            return _workspaces.FirstOrDefault(ws => ws.FrameWindow == window);
        }

        public Workspace GetWorkspace(Window window)
        {
            return _workspaces.FirstOrDefault(ws => ws.FrameWindow.Window == window);
        }

        /// <summary>
        /// Opens a main window with the named workspace, at the size and place the registry
        /// remembers, in its Schematic layout.
        /// </summary>
        internal Workspace CreateWindow(string workspaceName)
        {
            WindowState state = WindowState.Normal;
            // These defaults apply only where the registry holds nothing, since
            // GetApplicationWindowState overwrites by reference whatever it has stored.
            int x = 50, y = 50, width = 1280, height = 800, navX = 0, navY = 0, navWidth = 0, navHeight = 0;
            UIRegistry.GetApplicationWindowState(ref state, ref x, ref y, ref width, ref height, ref navX, ref navY, ref navWidth, ref navHeight);
            MainWindow window = new MainWindow();
            // Only the first window opened becomes MainWindow. Later windows are extra workspaces,
            // and closing one only removes it from the list.
            if (MainWindow == null)
                MainWindow = window;
            // The last argument numbers the workspace, counted before it is added: 1 for the first
            // window, 2 for the second.
            Workspace workspace = window.Create(workspaceName, x, y, width, height, state, _workspaces.Count + 1);
            _workspaces.Add(workspace);
            // The lambda captures this workspace, so each window's close is handled for its own
            // workspace.
            window.Window.BeforeClose += (sender, args) => Close(workspace, args);
            window.Menubar.ErrorEncountered += ErrorEncountered;
            window.ToolbarManager.ErrorEncountered += ErrorEncountered;
            ActivateDefaultLayout(workspace, true);
            window.Show(true);
            // The splash ends once the first window is shown. Later windows find the field null,
            // so nothing happens.
            StopSplashScreen();
            // The panes restored at start were shown before any pane event was hooked.
            foreach (View view in workspace.Views)
                if (view.Visible)
                    view.OnVisibilityChange(true);
            workspace.Refresh(true);
            return workspace;
        }

        private void Close(Workspace workspace, WindowCloseEventArgs args)
        {
            if (workspace.FrameWindow == MainWindow)
            {
                // Closing the main window goes the way File > Exit goes; Exit's own quit closes it.
                args.InterruptClose = !IsShuttingDown;
                if (!IsShuttingDown)
                    InvokeOperation(typeof(Standard.ExitOperation));
                return;
            }
            // A secondary window leaves the list here and so gets no further refreshes or shutdown
            // handling.
            workspace.AboutToShutDown();
            _workspaces.Remove(workspace);
        }

        public static void ActivateDefaultLayout(Workspace workspace, bool startup)
        {
            Workspace.ActivateWorkspace(workspace, Workspace.SchematicLayout, "Default");
        }

        public static bool IsMergingProject(IEvent eventInfo)
        {
            // Equals on the boxed value is true only when the Merge data is the boolean true.
            // Missing or null data gives false.
            return Equals(eventInfo.GetData("Merge"), true);
        }

        public void ResetWindowLayout()
        {
            foreach (Workspace workspace in _workspaces)
                workspace.ResetAllWorkspaceLayouts();
        }

        public void Refresh()
        {
            // Returns when a refresh is already running, so a refresh triggered from inside a
            // workspace refresh is dropped. It also does nothing once shutdown has begun.
            if (InRefresh || IsShuttingDown)
                return;
            _refreshLevel++;
            try
            {
                // Cleared before the walk, so anything that sets NeedRefresh during it is kept for
                // the next idle pass.
                NeedRefresh = false;
                // Walks a copy, so the list may change during the walk without breaking the loop.
                foreach (Workspace workspace in _workspaces.ToList())
                    workspace.Refresh(true);
            }
            finally
            {
                _refreshLevel--;
            }
        }

        internal void RefreshAfterMinimized()
        {
            if (NeedRefreshAfterMinimized)
            {
                // Reset before refreshing, so one restore from minimized gives one refresh.
                NeedRefreshAfterMinimized = false;
                Refresh();
            }
        }

        internal void OnIdle()
        {
            // Runs on each idle of the message loop once Program hooks it, and this is where
            // deferred refreshes happen.
            if (NeedRefresh && !InRefresh)
                Refresh();
        }

        #region Operations

        internal void InvokeOperation(GuiOperationMetaData metaData)
        {
            RunOperation(metaData.Name, () => metaData.UiContext.Invoke(metaData));
        }

        internal void InvokeOperation(GuiOperationMetaData metaData, GuiOperationArgs args)
        {
            RunOperation(metaData.Name, () => metaData.UiContext.Invoke(metaData, args));
        }

        internal void InvokeOperation(GuiOperationMetaData metaData, GuiOperationArgs args, GuiInformationContext context)
        {
            // A null context falls back to the overload that leaves the operation's Source as it
            // is.
            if (context == null)
                InvokeOperation(metaData, args);
            else
                RunOperation(metaData.Name, () => { metaData.UiContext.Source = context.Source; metaData.UiContext.Invoke(metaData, args); });
        }

        public void InvokeOperation(Type type)
        {
            InvokeOperation(type, null, null);
        }

        public void InvokeOperation(Type type, GuiOperationArgs args)
        {
            InvokeOperation(type, null, args);
        }

        public void InvokeOperation(Type type, View view, GuiOperationArgs args)
        {
            GuiOperationMetaData metaData = GuiOperationRegistry.GetMetaDataForType(type);
            // Each call builds a fresh context for the given view, which may be null, around the
            // registered metadata for the type.
            RunOperation(metaData.Name, () => new GuiOperationContext(view).Invoke(metaData, args));
        }

        public void InvokeOperation(string name, View.OperationDelegate callback, bool ignored, bool alsoIgnored = false)
        {
            RunOperation(name, () => callback());
        }

        public void InvokeUIOperation(string name, View.OperationDelegate callback, bool ignored)
        {
            RunOperation(name, () => callback());
        }

        public void InvokeOperationAsync(string name, View.OperationDelegate callback, bool ignored)
        {
            // Declared null first so the lambda can refer to itself when it unhooks.
            Melmedex.UI.Toolkit.Interfaces.IdleHandler once = null;
            once = () =>
            {
                // Unhooked before running, so the callback runs on the next idle exactly once.
                Melmedex.UI.Toolkit.Application.OnIdle -= once;
                InvokeUIOperation(name, callback, ignored);
            };
            Melmedex.UI.Toolkit.Application.OnIdle += once;
        }

        /// <summary>
        /// Runs one operation as a foreground transaction level: errors become messages, and the
        /// UI is refreshed once the outermost operation ends.
        /// </summary>
        private void RunOperation(string name, Action operation)
        {
            // The previous name is restored in finally, so a nested operation hands ExecutingOp
            // back to its caller when it ends.
            string previous = ExecutingOp;
            ExecutingOp = name;
            Transaction.IncreaseForegroundLevel(name);
            try
            {
                operation();
            }
            catch (Exception e)
            {
                // Reflection-invoked operations wrap their errors in TargetInvocationException, so
                // the inner exception is published to show the real cause. Nothing is rethrown,
                // and the caller carries on after a failed operation.
                PublishException(e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e, name, null);
            }
            finally
            {
                ExecutingOp = previous;
                // Refreshes only when the level that DecreaseForegroundLevel returns reaches zero.
                // Example: operation A invokes B, B's end leaves A's level open, and only A's end
                // refreshes. During shutdown no refresh follows.
                if (Transaction.DecreaseForegroundLevel(name) == 0 && !IsShuttingDown)
                    Refresh();
            }
        }

        internal void StartNonTransactionLock(OpClass enabledOpClass)
        {
            Transaction.StartBackgroundLock(enabledOpClass);
        }

        internal void EndNonTransactionLock(OpClass enabledOpClass)
        {
            Transaction.EndBackgroundLock(enabledOpClass);
        }

        internal TransactionLevelState GetTransactionLevelState(GuiEntity entity)
        {
            return Transaction.GetTransactionLevelState(entity);
        }

        internal void SetGuiOperationState(OpClass opClass, bool visible, bool enabled, bool isChecked, string image, string text)
        {
            GuiEntity.PresetRefreshInformation(opClass, visible, enabled, isChecked, image, text);
        }

        internal void ClearGuiOperationState(OpClass opClass)
        {
            GuiEntity.ClearPresetRefreshInformation(opClass);
        }

        public bool AdditionalBusyCheck(out string message)
        {
            // A message is produced only while a background lock is open. The return value tells
            // whether one was set.
            message = IsBusy && Transaction.BackgroundLevels > 0 ? Message.Format("An operation is still running.") : null;
            return message != null;
        }

        #endregion

        #region Errors

        public void PublishException(Exception exception, string source, string message)
        {
            // An empty or null message falls back to the exception's own text.
            EventManager.PublishAndWait(MessageExtractor.GetEventForException(exception, string.IsNullOrEmpty(message) ? exception.Message : message));
        }

        public void PublishExceptionAsWarning(Exception exception, string message)
        {
            IEvent eventInfo = MessageExtractor.GetEventForException(exception, message);
            // Only a StandardEvent gets the warning type added. Other event kinds are published
            // without it.
            if (eventInfo is StandardEvent)
                ((StandardEvent)eventInfo).AddData("MessageType", MessageType.Warning);
            EventManager.PublishAndWait(eventInfo);
        }

        public void SignalUnexpectedException(Exception exception)
        {
            PublishException(exception, "UI", Message.Format("Unexpected error: {0}", exception.Message));
        }

        internal void ErrorEncountered(IEvent eventInfo)
        {
            EventManager.PublishAndWait(eventInfo);
        }

        internal void StopSplashScreen()
        {
            // Can be called repeatedly, because after the first call the field is null.
            if (_splashScreen != null)
                _splashScreen.End();
            _splashScreen = null;
        }

        #endregion

        public void OpenURL(string url)
        {
            System.Diagnostics.Process.Start(url);
        }

        internal void OnUIEventManagerIncomingEvent(IEvent eventInfo)
        {
            // Any incoming event only marks the UI as stale, and the refresh waits for idle.
            NeedRefresh = true;
        }

        public void Receive(IEvent eventInfo)
        {
            // Only events on the Data topic mark the UI as stale here.
            if (eventInfo.Topic == "Data")
                NeedRefresh = true;
            // A preference set through this command reloads just that preference, by name. It also
            // restyles the toolbars when a main window exists.
            if (eventInfo.Source == SetPreferenceValueCommand.Name)
            {
                OptionsHelper.ReloadPreference(eventInfo.GetData("Name") as string);
                if (ToolbarManager != null)
                    ToolbarManager.ResetToolbarStyle();
            }
        }

        internal void OnSetupStatusBar(StatusBar statusBar) { }
        internal void OnUpdateStatusBar(StatusBar statusBar) { }
        internal void OnUnhookStatusBar(StatusBar statusBar) { }

        /// <summary>
        /// Saves the window state and the settings registry, then ends the message loop.
        /// </summary>
        public void Quit()
        {
            // Repeated calls return at once. The flag also makes Close let the main window go and
            // stops Refresh and RunOperation from refreshing.
            if (IsShuttingDown)
                return;
            IsShuttingDown = true;
            foreach (Workspace workspace in _workspaces)
            {
                // Each workspace's window state is saved before its floating panes close. The
                // registry is saved after all workspaces and before the message loop ends.
                workspace.SaveWindowStateBeforeShutdown();
                workspace.AboutToShutDown();
                workspace.FrameWindow.WindowManager.CloseAllFloatingPanes();
            }
            UIRegistry.Save();
            Melmedex.UI.Toolkit.Application.Quit();
        }

        internal void ShutDown()
        {
            // Called by Program after the message loop returns, and the UI event manager stops
            // before the kernel.
            EventManager.Stop();
            Kernel.Stop();
        }
    }
}
