using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using System;
using System.Collections;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataSpecs;
using Melmedex.UI.Workspaces;
using Melmedex.UI.Interfaces;
using Melmedex.Core.Commands;
using System.Threading;
using Melmedex.Utilities;

namespace Melmedex.UI
{
    /// <summary>
    /// Provides a class to temporarily execute a block of code in a GUI operation under some policy for OS events.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This should be the default class to use to mark a block of code in a GUI operation. If a GUI operation runs a block of code, and the block 
    /// of code processes OS events or takes long to run, some warpper function needs to be called to "protect" the block of code to disallow 
    /// background tasks to run. Otherwise, the calculated MBD or other background objects could be out of synch with the model result
    /// by the time a background task gets scheduled and creates an exception. 
    /// </para>
    /// <para>
    /// To use this class, a Waiter object needs to be created in the beginning of a GUI operation block of code. Once the 
    /// object is created, the policy for OS events during the block of the operation is set and enforced. To end the 
    /// protection, the Waiter object must be disposed off.
    /// </para>
    /// </remarks>
    /// <example>
    /// <code>
    /// void SelectCircle(GuiOperationContext context, GuiOperationArgs args)
    /// {
    ///		using (Waiter.PolicyBlock(false))
    ///		{
    ///			UIManager.Instance.ExecuteCommand("PPlotAddCircle");
    ///			
    ///			bool selectionMode = (bool) args["SelectionMode"];
    ///			int circle = (bool) args["Selected"] ? 1 : 0;
    ///			UIManager.Instance.ExecuteCommand("PPlotSelect", new object[] {circle, selectionMode});
    /// 	}
    /// }
    /// </code>
    /// </example>
    public class Waiter : IDisposable
    {
        private static Stack<bool> _doOSEvents = new Stack<bool>();
        private static object _syncLock = new object();

        /// <summary>
        /// Runs on each ThreadWaitNotifier tick while a thread waits. When signalled is false, it
        /// clears queued background-thread events and pumps OS events only if the innermost policy
        /// allows them. When signalled is true, it may refresh the UI instead.
        /// </summary>
        internal static void Callback(bool signalled)
        {
            // Outside interactive runs there is no message loop to pump or refresh, so the whole
            // callback is skipped.
            if (!UIManager.IsRunningInteractively) return;

            // use the root context if we don't have a command context
            IDisposable contextUser = null;
            // Binds the kernel's root command context only while the kernel is running. Otherwise
            // contextUser stays null, and a using block on null is a no-op.
            if (UIManager.Instance!=null && UIManager.Instance.Kernel!=null && UIManager.Instance.Kernel.IsRunning)
                contextUser = CurrentContext.Use(UIManager.Instance.Kernel.RootCommandContext);
            using (contextUser)
            {
                if (!signalled)
                {
                    // Background-thread events are drained on every unsignalled tick, even when
                    // the policy forbids OS events.
                    if (UIManager.Instance!=null && UIManager.Instance.EventManager!=null) UIManager.Instance.EventManager.EmptyBackgroundThreadEvents();
                    bool doOSEvents = false;
                    // The stack is shared with Enter and Leave on other threads, so the peek is
                    // done under the same lock. An empty stack here means no pumping, unlike
                    // CurrentPolicy, which reports true when empty.
                    lock (_syncLock)
                        doOSEvents = _doOSEvents.Count > 0 && _doOSEvents.Peek();
                    if (doOSEvents)
                    {
                        // With the main window minimized, the pump runs in a loop for about 200 ms
                        // rather than once. For example, with 1 ms sleeps this gives up to roughly
                        // 200 pump passes before returning.
                        if (UIManager.Instance != null && UIManager.Instance.MainWindow != null && UIManager.Instance.MainWindow.Window != null && UIManager.Instance.MainWindow.Window.WindowState == WindowState.Minimized)
                        {
                            // crash on exit due to DoEvents with window minimized on OpenGL window
                            // force a wait of 0.2 seconds so that drawing does not happen on a minimized window
                            System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();
                            timer.Start();
                            while (timer.ElapsedMilliseconds < 200)
                            {
                                Melmedex.UI.Toolkit.Application.DoEvents(); // may need more time for CPU intensive apps
                                // Background events that arrive during the loop are drained on
                                // each pass, not only once before it.
                                if (UIManager.Instance.EventManager != null) UIManager.Instance.EventManager.EmptyBackgroundThreadEvents();
                                // The short sleep keeps the loop from spinning the CPU between
                                // pump passes.
                                System.Threading.Thread.Sleep(1);
                            }
                        }
                        else if (UIManager.Instance!=null && !UIManager.Instance.IsShuttingDown)
                        {
                            Melmedex.UI.Toolkit.Application.DoEvents(); 
                        }
                    }
                }
                else if (IsRefreshEnabled)
                {
                    // The refresh is skipped while another thread is waiting for the GL context
                    // lock, so the wait is not stretched by drawing.
                    if (!Toolkit.GLContextLocker.IsWaitingForLock && UIManager.Instance != null)
                        UIManager.Instance.Refresh();
                }
            }
        }

        /// <summary>
        /// Runs once before any Waiter member is first used. It installs Callback as the wait
        /// handler with a 200 ms notify interval, so OS-event policy applies to waits only after
        /// this class is touched.
        /// </summary>
        static Waiter()
        {
            ThreadWaitNotifier.NotifyInterval = 200; // milliseconds
            ThreadWaitNotifier.CurrentThreadWaitHandler = Callback;
        }

        /// <summary>
        /// Pushes the effective policy for a new block. A restriction is sticky: once an outer
        /// block says false, every nested block records false. For example, PolicyBlock(false)
        /// followed by PolicyBlock(true) leaves the stack as [false, false].
        /// </summary>
        private static void Enter(bool allowOSEvents)
        {
            lock (_syncLock)
            {
                if (_doOSEvents.Count > 0 && !_doOSEvents.Peek())
                {
                    // the whole process is restricted at the beginning, irrelevant 
                    // of what the rest of commands want and of how many Waiter objects 
                    // are on the stack
                    allowOSEvents = false;
                }
                // The effective value is pushed, not the requested one, so Peek alone always gives
                // the policy in force.
                _doOSEvents.Push(allowOSEvents);
            }
        }

        /// <summary>
        /// Pops whatever is on top, not the entry of the Waiter being disposed. Blocks must
        /// therefore be disposed in reverse order of creation, which nested using statements
        /// guarantee.
        /// </summary>
        private static void Leave()
        {
            lock (_syncLock)
            {
                // Disposing more Waiters than were created empties the stack, and the next Pop
                // throws InvalidOperationException.
                _doOSEvents.Pop();
            }
        }

        private Waiter(bool allowOSEvents)
        {
            Enter(allowOSEvents);
        }

        /// <summary>
        /// Policy of the innermost block. It is true when no block is open, so OS events are
        /// allowed by default.
        /// </summary>
        internal static bool CurrentPolicy
        {
            get
            {
                bool policy = true;
                lock(_syncLock)
                {
                    if (_doOSEvents.Count > 0)
                        policy = _doOSEvents.Peek();
                }

                return policy;
            }
        }

        /// <summary>
        /// Creates a policy block for a block of code related to GUI operations.
        /// </summary>
        /// <param name="allowOSEvents">True, if OS events are allowed during the block of code and false otherwise</param>
        /// <returns>A Waiter object to use for the duration of a policy block. </returns>
        public static Waiter PolicyBlock(bool allowOSEvents)
        {
            return new Waiter(allowOSEvents);
        }

        /// <summary>
        /// Each Waiter must be disposed exactly once. A second Dispose pops another block's entry.
        /// </summary>
        public void Dispose()
        {
            Leave();
            GC.SuppressFinalize(this);
        }
        
        /// <summary>
        /// Only consulted by Callback when a wait is signalled. When false, signalled waits do
        /// nothing.
        /// </summary>
        internal static bool IsRefreshEnabled = false; // false by default because don't want to batch for interactive applications
    }

    /// <summary>
    /// Base type container class for arguments passed to GuiOperation's Invoke methods.
    /// </summary>
    public class GuiOperationArgs
    {
        /// <summary>
        /// Keys are case-sensitive strings. Reading a key that was never set throws
        /// KeyNotFoundException, so use ContainsData first.
        /// </summary>
        protected Dictionary<string, object> _args = new Dictionary<string, object>();
        private GuiOperationContext _context;

        /// <summary>
        /// Gets the context within which gui operation was invoked.
        /// </summary>
        public GuiOperationContext Context
        {
            // Created lazily, so Context is never null on read unless null was assigned and read
            // back before the next get. In that case a fresh context is created again.
            get 
            {
                if (_context == null)
                {
                    _context = new GuiOperationContext();
                }
                return _context; 
            }
            set { _context = value; }
        }

        /// <summary>
        /// Gets or sets args.
        /// </summary>
        public virtual object this[string index]
        {
            // Throws for an absent key. The setter adds the key or overwrites it.
            get { return _args[index]; }
            set { _args[index] = value; }
        }

        /// <summary>
        /// Called to determine if given index exists as a key.
        /// </summary>
        public bool ContainsData(string index)
        {
            return _args.ContainsKey(index);
        }

        /// <summary>
        /// Enumerates set of keys specified in args.
        /// </summary>
        public virtual IEnumerable<string> Keys
        {
            get
            {
                return _args.Keys;
            }
        }
    }

    /// <summary>
    /// Describes one button shown during an async property edit. UserAction defaults to UserDefined
    /// unless set to Apply or Cancel.
    /// </summary>
    public class PropertyEditAsyncProcessUserAction
    {
        public enum Action
        {
            Apply,
            Cancel,
            UserDefined
        }

        public string Name;
        public string Text;
        public Image Icon;
        public string Tooltip;
        public Action UserAction = Action.UserDefined;
    }

    /// <summary>
    /// Provides Editor with the properties about Async process and how to interact with iput control during Async process.
    /// </summary>
    public class PropertyEditAsyncOptions
    {
        /// <summary>
        /// Status record shared by the cursor and status text members below. It is created once per
        /// options object under the name "PropertyEdit".
        /// </summary>
        internal Workspaces.StatusRecord Status { get { return _asyncStatus; } }
        private bool _editableBeforeAsyncProcessCompleted = false;
        protected bool _endAsyncEditWhenTyping = false;

        /// <summary>
        /// Gets or sets a value indicating whether an edit operation continues when an Async process is incompleted.
        /// </summary>
        public bool EditableBeforeAsyncProcessCompleted 
        { 
            get {  return _editableBeforeAsyncProcessCompleted; }
            set { _editableBeforeAsyncProcessCompleted = value; }
        }

        /// <summary>
        /// Gets a status text describes an Async process, actived by user during an edit operation.
        /// </summary>
        public string StatusText
        {
            // Reads and writes go straight to the status record, so the text is not stored in this
            // object.
            get { return _asyncStatus.StatusText; }
            set { _asyncStatus.StatusText = value; }
        }

        /// <summary>
        /// Set cursor during an Async process, actived by user during an edit operation. The cursor is set until the Async process completes.
        /// </summary>
        /// <param name="view">Name of view in which the cursor is being changed.</param>
        /// <param name="cursor">Cursor to set to.</param>
        public void SetCursor(string view, Cursor cursor)
        {
            // The cursor is tracked per view name in the status record.
            _asyncStatus.SetCursor(view, cursor);
        }

        private StatusRecord _asyncStatus = new StatusRecord("PropertyEdit");

        /// <summary>
        /// Gets or sets an array of buttons to be shown during an edit operation, activiated by user Interaction with Editor during an Async process.
        /// Those user action buttons allow user to commit/cancel an edit and takes additional user defind actions if needed.
        /// </summary>
        public PropertyEditAsyncProcessUserAction[] ActionButtons 
        {
            get{ return _asyncEditShowButtons; }
            set
            { 
                // Null is stored as an empty array, so ActionButtons is never null.
                if (value == null) _asyncEditShowButtons = new PropertyEditAsyncProcessUserAction[0];
                else _asyncEditShowButtons = value;
            }
        }
        private PropertyEditAsyncProcessUserAction[] _asyncEditShowButtons = new PropertyEditAsyncProcessUserAction[0];

        /// <summary>
        /// Gets or sets a value indicating whether to commit an edit when a user user action is triggered for an Async process.
        /// If it's false, after a user action call back to user, it waits for futher action by user, such as commit or cancel an edit.
        /// </summary>
        public bool AutoCommit
        {
            get { return _autoCommit; }
            set { _autoCommit = value; }
        }
        protected bool _autoCommit = true;

        /// <summary>
        /// Gets or sets a value indicating whether Async process terminates when user starts type in during an edit operation.
        /// </summary>
        public bool EndAsyncEditingWithUserEdit
        {
            get { return _endAsyncEditWhenTyping; }
            set { _endAsyncEditWhenTyping = value; }
        }
    }

    /// <summary>
    /// Provides interface between editor and upper level UI components that knows or handles edit operation.
    /// </summary>
    /// <remarks>
    /// Editor interacts with user and ultimately asks upper level UI controls to handle an edit operation. From upper level UI components point of view, 
    /// depends on the requirements, an edit operation can be changed with user's actions. For example, when editing color, a color picker may be invoked to assit users to 
    /// choose a color and the color picker's result is put into edit traction. If a user proceeds with the editor to commit the edit, the result color from the color 
    /// picker needs to be taken into result.
    /// </remarks>
    public class PropertyEditActionArgs : GuiOperationArgs
    {
        private View _invokingView;
        private List<DataReference> _entities;
        private string _property;
        private DataSpec _spec;
        private object _originalValue;
        /// <summary>
        /// Kept separate from _newValue. CurrentValue is the in-progress value and NewValue the
        /// final one.
        /// </summary>
        private object _currentValue; // internal variable set by this Editor to communicate to model objects
        private object _newValue; // result to be used by model object
        private bool _inStateSandbox;
        private bool _cancelled;
        private RectangleF _invokingBound;
        private Point _cursorLocation;

        /// <summary>
        /// Constructs an instance of <see cref="PropertyEditActionArgs" />.
        /// </summary>
        public PropertyEditActionArgs()
        {
        }

        /// <summary>
        /// Constructs an instance of <see cref="PropertyEditActionArgs" />.
        /// </summary>
        public PropertyEditActionArgs(View invokingView, DataReference entity,
            string property, object value)
            : this(invokingView, new DataReference[] { entity }, property, value)
        {
        }

        /// <summary>
        /// Constructs an instance of <see cref="PropertyEditActionArgs" />.
        /// </summary>
        public PropertyEditActionArgs(View invokingView, IEnumerable<DataReference> entities,
            string property, object value)
        {
            // The context is built from the invoking view last, replacing the lazily created
            // default.
            View = invokingView;
            Entities = entities;
            Property = property;
            OriginalValue = value;
            Context = new GuiOperationContext(invokingView);
        }
        

        /// <summary>
        /// Gets or sets the view invoking this gui operation, if it is available.
        /// </summary>
        public View View
        {
            get { return _invokingView; }
            set { _invokingView = value; }
        }

        /// <summary>
        /// Gets or sets the entities on which to invoke the action.
        /// </summary>
        public IEnumerable<DataReference> Entities
        {
            // Created on first read, so Entities is never null.
            get
            {
                if (_entities == null) _entities = new List<DataReference>();
                return _entities;
                
            }
            set
            {
                // The incoming sequence is copied into a new list. Later changes to the caller's
                // collection are not seen, and a null input gives an empty list.
                if (value == null) _entities =  new List<DataReference>();
                else _entities = new List<DataReference>(value);
            }
        }

        /// <summary>
        /// Gets the entity on which to invoke the action. Marked as deprecated because we do not want existing extensions to compile, without changes
        /// </summary>
        [Obsolete("Use Entities instead.")]
        public DataReference Entity
        {
            get
            {
                // Returns only the first entity, or null when there are none.
                DataReference entity =null;
                if (_entities != null && _entities.Count > 0) entity = _entities[0];
                return entity;
            }
        }

        /// <summary>
        /// Gets or sets the property name being edited.
        /// </summary>
        public string Property
        {
            get { return _property; }
            set { _property = value; }
        }

        /// <summary>
        /// Gets or sets specification on the property being edited.
        /// </summary>
        public DataSpec Spec
        {
            get { return _spec; }
            internal set { _spec= value; }
        }

        /// <summary>
        /// Gets or sets the value of the property before the editing started.
        /// </summary>
        public object OriginalValue
        {
            get { return _originalValue; }
            set { _originalValue = value; }
        }

        /// <summary>
        /// Gets or sets intermediary edit values, e.g. in-progress value sent by callers in odd callback scenarios, to clients
        /// The property edit action can work within a state sandbox, e.g. DesignDataController can create a state sandbox. 
        /// If so, every time, CurrentValue is get or set, the new value is set in sandbox, else into the data model.
        /// </summary>
        public object CurrentValue
        {
            get 
            { 
                // A null in-progress value falls back to OriginalValue. Because of this, assigning
                // null to CurrentValue cannot be told apart from never having set it.
                if (_currentValue == null)
                {
                    return _originalValue;
                }
                return _currentValue; 
            }
            internal set { _currentValue = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the setter has to commit the dirty states of its managed objects in the data model into the state database.
        /// The property edit action can work within a state sandbox, e.g. DesignDataController can create a state sandbox.
        /// The setter has in general to take care of committing dirty states in test mode (during cache restore or within context of discarded calc results)
        /// immediately in order to provide within a test mode a valid undo (=ClearImpacts entries in command log) functionality.
        /// </summary>
        public bool ImmediateCommit
        {
            // The flag is stored in _inStateSandbox. Its value is what ImmediateCommit reports.
            get { return _inStateSandbox; }
            internal set { _inStateSandbox = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the edit sequence was cancelled. Useful for 
        /// editors to know if the edit sequence was cancelled.
        /// </summary>
        public bool Cancelled
        {
            get { return _cancelled; }
            set { _cancelled = value; }
        }

        /// <summary>
        /// Gets or sets the final value to use in the property edit action. This is the result of calling all the document service edit fixup methods.
        /// </summary>
        public object NewValue
        {
            get { return _newValue; }
            set { _newValue = value; }
        }

        /// <summary>
        /// Compares OriginalValue with NewValue, not CurrentValue. The comparison uses the original
        /// value's Equals, so a type's own equality decides; with two nulls the result is false.
        /// </summary>
        internal bool IsNewValueDifferent
        {
            get 
            {
                if (_originalValue == null)
                {
                    return _newValue != null;
                }
                else
                {
                    return  ! _originalValue.Equals(_newValue);
                }
            }
        }

        /// <summary>
        /// Defines post GuiOperation mode.
        /// </summary>
        [Flags]
        public enum PostOperationMode
        {
            /// <summary>
            /// Edit operation needs to be committed or cancelled at completion
            /// </summary>
            Commit = 0x1,
            /// <summary>
            /// Edit operation needs to stay in edit mode at completion
            /// </summary>
            StayInEditMode = 0x2,
            /// <summary>
            /// Edit operation needs to be within an Async process at completion
            /// </summary>
            InAsyncProcess = 0x4,
        }

        /// <summary>
        /// Gets or sets a value indicating whether the edit sequence to proceed with Editor and upper level UI 
        /// component that handles edits during and at completion of user operations.
        /// </summary>
        public PostOperationMode PostOperation
        {
            // The mode is a flags value, so Commit, StayInEditMode and InAsyncProcess can be
            // combined.
            get { return _postGuiOpMode; }
            set 
            { 
                _postGuiOpMode = value;
                // Async mode is derived here on every set. Setting a mode without InAsyncProcess
                // also ends async mode, and UpdateAsyncEdit then throws.
                _inAsyncMode = (_postGuiOpMode & PostOperationMode.InAsyncProcess) == PostOperationMode.InAsyncProcess;
            }
        }

        /// <summary>
        /// The obsolete members below all forward to AsyncEditOption, so both paths read and write
        /// the same state.
        /// </summary>
        [Obsolete("Use AsyncEditOption.AsyncStatus")]
        internal Workspaces.StatusRecord AsyncStatus { get { return _asyncEditOption.Status; } }

        [Obsolete("Use AsyncEditOption.StatusText")]
        public string AsyncEditStatusText 
        { 
            get  { return _asyncEditOption.StatusText; }
            set { _asyncEditOption.StatusText = value; }
        }

        [Obsolete("Use AsyncEditOption.SetCursor")]
        public void SetAsyncEditCursor(string view, Cursor cursor)
        {
            _asyncEditOption.SetCursor(view, cursor);
        }

        [Obsolete("Use AsyncEditOption.EditableBeforeAsyncProcessCompleted.")]
        public bool EditableBeforeAsyncProcessCompleted
        {
            get { return _asyncEditOption.EditableBeforeAsyncProcessCompleted; }
            set { _asyncEditOption.EditableBeforeAsyncProcessCompleted = value; }
        }

        [Obsolete("Use AsyncEditOption.AutoCommit.")]
        public bool AutoCommit
        {
            get { return _asyncEditOption.AutoCommit; }
            set { _asyncEditOption.AutoCommit = value; }
        }

        [Obsolete("Use AsyncEditOption.EndAsyncEditingWhenTyping.")]
        public bool EndAsyncEditingWhenTyping
        {
            get { return _asyncEditOption.EndAsyncEditingWithUserEdit; }
            set { _asyncEditOption.EndAsyncEditingWithUserEdit = value; }
        }
        
        private PropertyEditAsyncOptions _asyncEditOption = new PropertyEditAsyncOptions();

        /// <summary>
        /// Gets a PropertyEditAsyncOptions refect Async control of an edit operation.
        /// </summary>
        public PropertyEditAsyncOptions AsyncEditOption
        { 
            // Only a getter exists. The options object is fixed for the life of these args, and
            // callers change it in place.
            get { return _asyncEditOption; }
        }

        /// <summary>
        /// Gets or sets bounding rectangle of the invoking view.
        /// </summary>
        public RectangleF InvokingBound
        {
            get { return _invokingBound; }
            set { _invokingBound = value; }
        }

        /// <summary>
        /// Gets or sets cursor location when this UpdateAsyncEdit is being invoked.
        /// </summary>
        public Point CursorLocation
        {
            get { return _cursorLocation; }
            set { _cursorLocation = value; }
        }

        /// <summary>
        /// Handler type for the internal completion and update events.
        /// </summary>
        internal delegate void AsyncActionHandler(PropertyEditActionArgs args);

        /// <summary>
        /// Event raised when an asynchronous edit operation completes.
        /// </summary>
        internal event AsyncActionHandler AsyncCompleted;

        /// <summary>
        /// Event raised when an asynchronous edit operation is being updated as an intermediate result without completed.
        /// </summary>
        /// <remarks>
        /// Unlike Complete, Updated happens during an edit operation and edit operation continues after Updated.
        /// </remarks>
        internal event AsyncActionHandler AsyncUpdated;

        /// <summary>
        /// Called to update edit value during an asynchronous edit operation.
        /// </summary>
        /// <remarks>
        /// A call back that invokes a lower process with caller ends a pending transaction so that a new edit value can be updated during an edit operation.
        /// </remarks>
        public void UpdateAsyncEdit(bool completed)
        {
            // Only valid after PostOperation has included InAsyncProcess and before a completed
            // update has been handled.
            if (!_inAsyncMode) throw new InvalidOperationException("Edit action is not in Async mode.");

            if (completed)
            {
                // Async mode is cleared only when a completion handler is attached. With no
                // subscriber, a completed call leaves the edit in async mode, and later calls are
                // still accepted.
                if (AsyncCompleted != null)
                {
                    // The flag is cleared before raising, so a handler that checks or re-enters
                    // sees the edit as no longer async.
                    _inAsyncMode  = false;
                    AsyncCompleted(this);
                }
            }
            else
            {
                // An intermediate update does not change the mode, and with no subscriber it does
                // nothing.
                if (AsyncUpdated != null) AsyncUpdated(this);
            }
        }

        [Obsolete("Use UserActionDuringAsyncProcess")]
        internal void InterruptAsyncProcess(TerminateAsyncProcessRequest request)
        {
            // The legacy interrupt callback gets a fresh context, not this edit's Context. The
            // newer user-action callback is then always tried as well, with no value.
            if (OnAsyncProcessInterruptedCallback != null) OnAsyncProcessInterruptedCallback(new GuiOperationContext(), request);
            UserActionDuringAsyncProcess(request, null);
        }

        /// <summary>
        /// Forwards a user action during an async process to OnAsyncProcessUserActionCallback, with
        /// a fresh context. It does nothing when no callback is set.
        /// </summary>
        internal void UserActionDuringAsyncProcess(TerminateAsyncProcessRequest request, object value)
        {
            if (OnAsyncProcessUserActionCallback != null) 
            {
                // value may be null; a non-null value is what the callback can use to reset the
                // edit.
                AsyncProcessCallbackArgs callbackArgs = new AsyncProcessCallbackArgs(request, new GuiOperationContext(), value);
                OnAsyncProcessUserActionCallback(this, callbackArgs);
            }
        }

        /// <summary>
        /// Defines request cause to terminate an async process.
        /// </summary>
        public enum TerminateAsyncProcessRequest
        {
            /// <summary>
            /// Async process commits.
            /// </summary>
            Commit,
            /// <summary>
            /// Async process cancels
            /// </summary>
            Cancel,
            /// <summary>
            /// Async process is waiting for user action.
            /// </summary>
            UserAction,
            /// <summary>
            /// Async process is waiting for user editing.
            /// </summary>
            UserInput,
            /// <summary>
            /// Async process enters when object selection changes.
            /// </summary>
            SelectionChange,
            /// <summary>
            /// Async process continues when another Async process Invokes.
            /// </summary>
            InvokingAnotherInstance,
            /// <summary>
            /// Async process is in Unknown state.
            /// </summary>
            Unknown,
        }

        public delegate void InterrupteAsyncProcessDelegate(GuiOperationContext context, TerminateAsyncProcessRequest request);
        
        [Obsolete("Use OnAsyncProcessUserActionCallback", false), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly")]
        public InterrupteAsyncProcessDelegate OnAsyncProcessInterruptedCallback;
        
		/// <summary>
        /// A delegate used as a call-back for user actions during an async process.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param> 
        public delegate void AsyncProcessUserActionCallbackDelegate(PropertyEditActionArgs sender, AsyncProcessCallbackArgs args);

        /// <summary>
        /// A plain delegate field, not an event, so assigning it replaces any earlier handler.
        /// </summary>
        public AsyncProcessUserActionCallbackDelegate OnAsyncProcessUserActionCallback;

        /// <summary>
        /// A class for defining the parameters of the delegate used during an asynchronous process callback.
        /// </summary>
        public class AsyncProcessCallbackArgs
        {

            private TerminateAsyncProcessRequest _request;
            private GuiOperationContext _context;
            private object _value;

            /// <summary>
            /// A constructor of AsyncProcessCallbackArgs class.
            /// </summary>
            /// <param name="request">Request type</param>
            /// <param name="context">Context of the edit process</param>
            /// <param name="value">Parameter passed to the delegate which can be used to reset the edit to a given value</param>
            public AsyncProcessCallbackArgs(TerminateAsyncProcessRequest request, GuiOperationContext context, object value)
            {
                _request = request;
                _context = context;
                _value = value;
            }

            /// <summary>
            /// Gets the request type of the async user action.
            /// </summary>
            public TerminateAsyncProcessRequest Request
            {
                get {return _request; }
            }
            /// <summary>
            /// Gets the context of the edit process.
            /// </summary>
            public GuiOperationContext Context
            {
                get { return _context; }
            }
            /// <summary>
            /// Gets the parameter passed to the delegate which can be used to reset the edit to a given value.
            /// </summary>
            public object Value
            {
                get { return _value; }
            }
        }

        /// <summary>
        /// Defaults to Commit with async mode off. Assigning _postGuiOpMode directly in a subclass
        /// does not update _inAsyncMode; only the PostOperation setter does.
        /// </summary>
        protected PostOperationMode _postGuiOpMode = PostOperationMode.Commit;
        /// <summary>
        /// Flag indicating the editor is in an asynchronous process.
        /// </summary>
        protected bool _inAsyncMode;
    }

    /// <summary>
    /// Generic GuiOperation base class.
    /// </summary>
    /// <typeparam name="T">Type of parameters to Execute method.</typeparam>
    public class GuiOperation<T> : GuiOperation, IGuiOperationExt, IGuiOperation<T>, ITypedGuiOperationProperties
        where T : GuiOperationArgs
    {
        /// <summary>
        /// Starts as an empty string, but the Label setter accepts null.
        /// </summary>
        private string _label = string.Empty;
        protected bool _enabled = true;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public GuiOperation()
        {
            _label = string.Empty;
        }

        /// <summary>
        /// Gets or sets the label that describes this gui operation.
        /// </summary>
        public virtual string Label
        {
            get
            {
                return _label;
            }
            set
            {
                _label = value;
            }
        }

        /// <summary>
        /// Gets or sets an indication of whether this gui operation is enabled.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
            }
        }

        /// <summary>
        /// Calls the Invoke(GuiOperationContext context, T args) overload.
        /// </summary>
        public void Execute(GuiOperationContext context, GuiOperationArgs args)
        {
            // Arguments not of type T, including null, are silently ignored and nothing runs.
            if (args is T)
                Invoke(context, args as T);
        }

        /// <summary>
        /// Called to invoke this gui operation without any arguments.
        /// </summary>
        /// <param name="context">context within which this gui operation should be invoked.</param>
        /// <remarks>
        /// All derived gui operations should override this method to perform the gui operation. 
        /// Derived classes can choose to hide this method and override only GuiOperation.Invoke(GuiOperationContext context, T args).
        /// Calling of GuiOperation.Hook or GuiOperation.Execute(GuiOperationContext context, GuiOperationArgs args) has no affect on the
        /// GuiOperation.Invoke(GuiOperationContext context, T args) and vice-versa.
        /// </remarks>
        public virtual void Invoke(GuiOperationContext context, T args)
        {
            // The default typed overload falls through to the untyped Invoke, which does nothing
            // unless overridden. An operation that overrides neither has no effect.
            Invoke(context);
        }

        /// <summary>
        /// This method is made obsolete. Use GuiOperation.Execute(GuiOperationContext context, GuiOperationArgs args).
        /// </summary>
        public void GuiItemCallBack(GuiInformationContext context, T args)
        {
        }

        /// <summary>
        /// Empty on purpose for the base generic operation. Derived classes override this or the
        /// typed overload.
        /// </summary>
        public override void Invoke(GuiOperationContext context)
        {
        }

    }

    /// <summary>
    /// A DelegateGuiOperation class derived from GuiOperation.
    /// </summary>
    /// <typeparam name="T">A type parameter of DelegateGuiOperation class.</typeparam>
    public class DelegateGuiOperation<T> : GuiOperation<T> where T : GuiOperationArgs
    {
        private ActionHandler _action;

        /// <summary>
        /// DelegateGuiOperation constructor.
        /// </summary>
        /// <param name="label">Label</param>
        /// <param name="execAction">Action routine for the gui operation dfined in delegate format</param>
        public DelegateGuiOperation(string label, ActionHandler execAction)
        {
            _action = execAction;
            Label = label;
        }

        /// <summary>
        /// This replaces the fallthrough to Invoke(context), so only the delegate runs. A null
        /// delegate makes the operation a no-op.
        /// </summary>
        public override void Invoke(GuiOperationContext context, T args)
        {
            if (_action != null)
                _action(context, args);
        }

        public override bool Equals(object obj)
        {
            // Two instances are equal when their delegates are equal (same target and method) and
            // their labels match by string equality.
            return (obj is DelegateGuiOperation<T>)
                && (_action == (obj as DelegateGuiOperation<T>)._action && Label == (obj as DelegateGuiOperation<T>).Label);
        }

        /// <summary>
        /// Built from the same delegate and label as Equals, so equal instances hash alike. A null
        /// label hashes as an empty string.
        /// </summary>
        public override int GetHashCode()
        {
            if (_action != null)
                return CombineHashCodes.Combine(_action.GetHashCode(),
                                     Label != null ? Label.GetHashCode() : String.Empty.GetHashCode());
            // With no delegate, this falls back to the base hash.
            return base.GetHashCode();
        }

        public delegate void ActionHandler(GuiOperationContext context, T args);
    }

    #region Model Registry

    /// <summary>
    /// Registry entry pairing a tree model type with its mapping name.
    /// </summary>
    internal class TreeModelMetaData
    {
        protected string _mappingName;
        protected Type _modelClass;

        /// <summary>
        /// The mapping name is read from the type's TreeModelAttribute. A type without that
        /// attribute makes LoadData throw IndexOutOfRangeException.
        /// </summary>
        internal TreeModelMetaData(Type type)
        {
            _modelClass = type;
            LoadData();
        }

        /// <summary>
        /// Uses the given mapping name without reading any attribute.
        /// </summary>
        internal TreeModelMetaData(string mappingName, Type type)
        {
            _modelClass = type;
            _mappingName = mappingName;
        }

        internal string MappingName
        {
            get { return _mappingName; }
        }

        internal Type ModelClass
        {
            get { return _modelClass; }
        }

        private void LoadData()
        {
            // Only attributes declared directly on the type are read; inherited ones are not,
            // matching the IsDefined(…, false) filter used at registration.
            TreeModelAttribute ha = (TreeModelAttribute)_modelClass.GetCustomAttributes(typeof(TreeModelAttribute), false)[0];
            _mappingName = ha.MappingName;
        }
    }

    internal class DataReferenceTreeModelMetaData : TreeModelMetaData
    {
        private List<string> _roottypes;
        private List<string> _visibletypes;

        /// <summary>
        /// The arrays are copied into new lists. Null arrays make the List constructor throw
        /// ArgumentNullException.
        /// </summary>
        internal DataReferenceTreeModelMetaData(string mappingname, string[] roottypes, string[] visibletypes)
            : base(mappingname, typeof(DataReferenceTreeModel))
        {
            _roottypes = new List<string>(roottypes);
            _visibletypes = new List<string>(visibletypes);
        }

        /// <summary>
        /// These lists are stored as given, not copied, so the caller's later changes show through
        /// RootTypes and VisibleTypes.
        /// </summary>
        internal DataReferenceTreeModelMetaData(string mappingname, List<string> roottypes, List<string> visibletypes)
            : base(mappingname, typeof(DataReferenceTreeModel))
        {
            _roottypes = roottypes;
            _visibletypes = visibletypes;
        }
        internal List<string> RootTypes
        {
            get
            {
                return _roottypes;
            }
        }

        internal List<string> VisibleTypes
        {
            get
            {
                return _visibletypes;
            }
        }

        private void LoadData()
        {
            TreeModelAttribute ha = (TreeModelAttribute)_modelClass.GetCustomAttributes(typeof(TreeModelAttribute), false)[0];
            _mappingName = ha.MappingName;
        }
    }

    internal class TreeModelRegistry : IEnumerable<TreeModelMetaData>, IRegistryLoadTransaction
    {
        private List<TreeModelMetaData> _registeredModels = new List<TreeModelMetaData>();
        private int _transactionIndex = -1;

        /// <summary>
        /// Returns a snapshot copy, so adding or removing registrations later does not change an
        /// array already returned.
        /// </summary>
        internal TreeModelMetaData[] RegisteredHandlers
        {
            get
            {
                TreeModelMetaData[] registeredModels = new TreeModelMetaData[_registeredModels.Count];
                _registeredModels.CopyTo(registeredModels, 0);
                return registeredModels;
            }
        }

        /// <summary>
        /// Registers every public, concrete, exported TreeModel subclass that declares
        /// TreeModelAttribute directly. The attribute check keeps TreeModelMetaData from failing on
        /// a type without it.
        /// </summary>
        internal void RegisterAllFromAssembly(System.Reflection.Assembly assembly)
        {
            Type baseClass = typeof(TreeModel);
            Type baseAttr = typeof(TreeModelAttribute);
            // Exported types are cached per assembly, so repeated scans of one assembly reflect
            // over it only once.
            var types = ExportedTypeCache.GetTypes(assembly);
            foreach (Type t in types)
            {
                if (t.IsClass && !t.IsAbstract && t.IsPublic && baseClass.IsAssignableFrom(t) && t.IsDefined(baseAttr, false))
                {
                    RegisterModelMetaData(t);
                }
            }
        }

        internal void RegisterModelMetaData(Type type)
        {
            // Duplicates are not checked. Registering a type twice adds two entries.
            _registeredModels.Add(new TreeModelMetaData(type));
        }

        internal void RegisterDataReferenceModelMetaData(string mappingName, string[] roottypes, string[] visibletypes)
        {
            _registeredModels.Add(new DataReferenceTreeModelMetaData(mappingName, roottypes, visibletypes));
        }

        internal void RegisterDataReferenceModelMetaData(string mappingName, List<string> roottypes, List<string> visibletypes)
        {
            _registeredModels.Add(new DataReferenceTreeModelMetaData(mappingName, roottypes, visibletypes));
        }
        
        /// <summary>
        /// Appends entries in enumeration order. These appends count toward an open load
        /// transaction like any other registration.
        /// </summary>
        internal void Add(TreeModelRegistry another)
        {
            foreach (TreeModelMetaData metadata in another)
            {
                _registeredModels.Add(metadata);
            }
        }

        #region IEnumerable<TreeModelMetaData> Members

        public IEnumerator GetEnumerator()
        {
            return _registeredModels.GetEnumerator();
        }

        #endregion

        #region IEnumerable<TreeModelMetaData> Members

        IEnumerator<TreeModelMetaData> IEnumerable<TreeModelMetaData>.GetEnumerator()
        {
            return _registeredModels.GetEnumerator();
        }

        #endregion


        #region IRegistryLoadTransaction Members

        /// <summary>
        /// Records the current count. Everything registered after this point can be removed by
        /// Cancel. Calling it again moves the mark forward.
        /// </summary>
        public void BeginLoading()
        {
            _transactionIndex = _registeredModels.Count;
        }

        public void Commit()
        {
            // Keeps all entries and closes the transaction, so a later Cancel does nothing.
            _transactionIndex = -1;
        }

        /// <summary>
        /// Removes entries added since BeginLoading, then closes the transaction. With no
        /// transaction open it does nothing.
        /// </summary>
        public void Cancel()
        {
            if (_transactionIndex == -1)
            {
                return;
            }
            // Removal runs from the end toward the mark, so indices of entries not yet removed
            // stay valid. For example, with a mark of 3 and 5 entries, indices 4 and 3 are
            // removed, leaving 3.
            for (int ctr = _registeredModels.Count - 1; ctr >= _transactionIndex; ctr--)
            {
                _registeredModels.RemoveAt(ctr);
            }
            _transactionIndex = -1;
        }

        #endregion
    }

#endregion

    #region Model Registry

    /// <summary>
    /// Registry entry pairing a table model type with its mapping name.
    /// </summary>
    internal class TableModelMetaData
    {
        protected string _mappingName;
        protected Type _modelClass;

        /// <summary>
        /// The mapping name is read from the type's TableModelAttribute. A type without that
        /// attribute makes LoadData throw IndexOutOfRangeException.
        /// </summary>
        internal TableModelMetaData(Type type)
        {
            _modelClass = type;
            LoadData();
        }

        internal TableModelMetaData(string mappingName, Type type)
        {
            _modelClass = type;
            _mappingName = mappingName;
        }

        internal string MappingName
        {
            get { return _mappingName; }
        }

        internal Type ModelClass
        {
            get { return _modelClass; }
        }

        private void LoadData()
        {
            TableModelAttribute ha = (TableModelAttribute)_modelClass.GetCustomAttributes(typeof(TableModelAttribute), false)[0];
            _mappingName = ha.MappingName;
        }
    }

    internal class TableModelRegistry : IEnumerable<TableModelMetaData>, IRegistryLoadTransaction
    {
        private List<TableModelMetaData> _registeredModels = new List<TableModelMetaData>();
        private int _transactionIndex = -1;

        /// <summary>
        /// Returns a snapshot copy, so later registrations do not change an array already returned.
        /// </summary>
        internal TableModelMetaData[] RegisteredHandlers
        {
            get
            {
                TableModelMetaData[] registeredModels = new TableModelMetaData[_registeredModels.Count];
                _registeredModels.CopyTo(registeredModels, 0);
                return registeredModels;
            }
        }

        /// <summary>
        /// Registers every public, concrete, exported TableModel subclass that declares
        /// TableModelAttribute directly.
        /// </summary>
        internal void RegisterAllFromAssembly(System.Reflection.Assembly assembly)
        {
            Type baseClass = typeof(TableModel);
            Type baseAttr = typeof(TableModelAttribute);
            var types = ExportedTypeCache.GetTypes(assembly);
            foreach (Type t in types)
            {
                if (t.IsClass && !t.IsAbstract && t.IsPublic && baseClass.IsAssignableFrom(t) && t.IsDefined(baseAttr, false))
                {
                    RegisterModelMetaData(t);
                }
            }
        }

        internal void RegisterModelMetaData(Type type)
        {
            _registeredModels.Add(new TableModelMetaData(type));
        }

       
        /// <summary>
        /// Appends entries in enumeration order. These appends count toward an open load
        /// transaction.
        /// </summary>
        internal void Add(TableModelRegistry another)
        {
            foreach (TableModelMetaData metadata in another)
            {
                _registeredModels.Add(metadata);
            }
        }

        #region IEnumerable<TableModelMetaData> Members

        public IEnumerator GetEnumerator()
        {
            return _registeredModels.GetEnumerator();
        }

        #endregion

        #region IEnumerable<TableModelMetaData> Members

        IEnumerator<TableModelMetaData> IEnumerable<TableModelMetaData>.GetEnumerator()
        {
            return _registeredModels.GetEnumerator();
        }

        #endregion


        #region IRegistryLoadTransaction Members

        /// <summary>
        /// Records the current count so Cancel can remove later registrations.
        /// </summary>
        public void BeginLoading()
        {
            _transactionIndex = _registeredModels.Count;
        }

        public void Commit()
        {
            _transactionIndex = -1;
        }

        /// <summary>
        /// Removes entries from the end down to the mark set by BeginLoading. With no transaction
        /// open it does nothing.
        /// </summary>
        public void Cancel()
        {
            if (_transactionIndex == -1)
            {
                return;
            }
            for (int ctr = _registeredModels.Count - 1; ctr >= _transactionIndex; ctr--)
            {
                _registeredModels.RemoveAt(ctr);
            }
            _transactionIndex = -1;
        }

        #endregion
    }

    #endregion

    /// <summary>
    /// Caches GetExportedTypes results per assembly for the registries. The dictionary is static
    /// and shared by every caller.
    /// </summary>
    internal static class ExportedTypeCache
    {
        private static Dictionary<System.Reflection.Assembly, Type[]> _assemblyTypes = new Dictionary<System.Reflection.Assembly, Type[]>();
        internal static Type[] GetTypes(System.Reflection.Assembly assembly)
        {
            Type[] exportTypes;
            // A cached array is returned as is, so callers share one array per assembly.
            if (!_assemblyTypes.TryGetValue(assembly, out exportTypes))
            {
                exportTypes = assembly.GetExportedTypes();
                _assemblyTypes[assembly] = exportTypes;
            }
            return exportTypes;
        }

        /// <summary>
        /// Drops the cached types, so the next GetTypes call reads the assembly again. An assembly
        /// that is not cached is ignored.
        /// </summary>
        internal static void RemoveAssembly(System.Reflection.Assembly assembly)
        {
            if (_assemblyTypes.ContainsKey(assembly))
            {
                _assemblyTypes.Remove(assembly);
            }
        }
    }


}
