namespace Melmedex.UI.Toolkit
{
    using System;
    using Melmedex.Utilities;
    using Melmedex.Utilities.Sdk;
    using Melmedex.UI.Toolkit.Interfaces;
    using IUIUserControl = global::Melmedex.UI.Toolkit.Interfaces.IUserControl;
    using Melmedex.UI.Toolkit.Drawing;


    /// <summary>
    /// Provides a container that can host other Controls.
    /// </summary>
    [Published]
    public class UserControl : Control
    {
        IUIUserControl _userControl;
        /// <summary>
        /// Nesting depth of BeginUpdate calls; painting is deferred while it is above zero.
        /// </summary>
        int _updating;
        bool _needsRedraw;
        /// <summary>
        /// Union of the bounds of all paints deferred since the last real paint; it is not cleared
        /// after a flush, so later batches keep growing the area.
        /// </summary>
        Rectangle _dirtyRegion;

        LayoutEngine _layoutEngine;

        /// <summary>
        /// Initializes a new instance of the <see cref="Melmedex.UI.Toolkit.UserControl"/> class.
        /// </summary>
        [Published]
        public UserControl()
        {
            // The virtual InstantiateControl runs inside the base constructor chain, so overrides
            // see derived fields not yet initialized.
            _userControl = InstantiateControl();
            InitializeControl();
        }
        /// <summary>
        /// Gets or sets the flag that indicates whether tab key events are treated as input keys.
        /// </summary>
        public bool IsTabAnInputKey
        {
            get
            {
                return _userControl.IsTabAnInputKey;
            }
            set
            {
                _userControl.IsTabAnInputKey = value;
            }
        }

        /// <summary>
        /// Stops control from updating until EndUpdate() is called.
        /// </summary>
        [Published]
        public virtual void BeginUpdate()
        {
            // Calls nest: two BeginUpdate calls need two EndUpdate calls before painting resumes.
            _updating++;
        }

        /// <summary>
        /// Starts updating the control if it was previously in a updating state.
        /// </summary>
        [Published]
        public virtual void EndUpdate()
        {
            // Extra EndUpdate calls are ignored rather than driving the count below zero.
            if (_updating > 0)
            {
                _updating--;
            }
            
            // The repaint happens only when a paint was actually deferred; with no deferred paint,
            // ending an update does nothing visible.
            if (_updating == 0 && _needsRedraw)
            {
                Invalidate(_dirtyRegion);
                // Update forces the invalidated area to be painted now rather than on a later
                // cycle.
                Update();
            }
        }

        /// <summary>
        /// Opportunity to perform clean-up of the object; clients should call this before releasing rererences to the object.
        /// </summary>
        [Published]
        public override void Dispose()
        {
            _userControl.Dispose();
        }

        internal override IControl InternalControl
        {
            get
            {
                return _userControl;
            }
        }

        internal LayoutEngine LayoutEngine
        {
            get
            {
                return _layoutEngine;
            }
        }

        /// <summary>
        /// Get the internal object.
        /// </summary>
        protected IUIUserControl InternalUserControl
        {
            get
            {
                return _userControl;
            }
        }

        /// <summary>
        /// True if updates have been suppressed.
        /// </summary>
        protected bool IsUpdating
        {
            get
            {
                return _updating > 0;
            }
        }

        /// <summary>
        /// Gets the number of control updates that are pending.
        /// </summary>
        protected int UpdateCount
        {
            get
            {
                return _updating;
            }
        }

        /// <summary>
        /// This method instantiates a new internal control.  It is a factory method specific to this class.
        /// </summary>
        /// <returns></returns>
        protected virtual IUIUserControl InstantiateControl()
        {
            return UIFactory.newUserControl();
        }

        /// <summary>
        /// Initializes the control.
        /// </summary>
        protected override void InitializeControl()
        {
            // The callback has to be registered before base initialization so that early paint and
            // size events reach this wrapper.
            InternalUserControl.SetCallbackObject(new Callback(this));
            OwnerDrawn = true;
            base.InitializeControl();
        }

        /// <summary>
        /// Used to set the window mnemonic flag for a character.
        /// </summary>
        /// <param name="characterCode">this is the character that should be the mnemonic.</param>
        protected void SetMnemonic(char characterCode)
        {
            _userControl.SetMnemonic(characterCode);
        }

        /// <summary>
        /// Called when a mnemonic is triggered.
        /// </summary>
        /// <param name="args"></param>
        [Published]
        protected virtual void OnMnemonicTriggered(EventArgs args)
        {

        }

        /// <summary>
        /// Used to set the layout.
        /// </summary>
        /// <param name="layoutEngine"></param>
        protected void SetLayout(LayoutEngine layoutEngine)
        {
            _layoutEngine = layoutEngine;
            // The engine gets its parent before the backend receives it, so the engine can resolve
            // the parent during layout.
            layoutEngine.SetParent(this);
            _userControl.SetLayout(layoutEngine.InternalLayoutEngine);
        }

        class Callback : Control.ControlCallback, IUserControlCallback
        {
            UserControl _callback;
            
            internal Callback(UserControl callback) : base(callback)
            {
                _callback = callback;
            }

            /// <summary>
            /// A callback for when the control needs repainting.
            /// </summary>
            /// <param name="args"></param>
            public override void OnPaint(Interfaces.PaintEventArgs args)
            {
                // While an update is in progress the paint is recorded but not drawn; EndUpdate
                // replays the accumulated area. For example, bounds (0,0,10,10) and (20,0,10,10)
                // merge to (0,0,30,10).
                if (_callback._updating > 0)
                {
                    _callback._needsRedraw = true;
                    _callback._dirtyRegion = Rectangle.Union(args.Bounds, _callback._dirtyRegion);
                }
                else
                {
                    base.OnPaint(args);
                    // Cleared only after a real paint, so a deferred paint is still pending until
                    // drawing resumes.
                    _callback._needsRedraw = false;
                }
            }       

            public void OnPreferredSizeRequested(PreferredSizeRequestEventArgs args)
            {
                // A preferred size is supplied only when the runtime type itself declares
                // PreferredSize; if only a base class defines it, the backend keeps its own size.
                // The lookup assumes such a property exists, since prop is used without a null
                // check.
                var controlType = _callback.GetType();
                var prop = controlType.GetProperty("PreferredSize");
                var method = prop.GetGetMethod();
                var declaringType = method.DeclaringType;
                if (declaringType != controlType)
                    return;
                args.PreferredSize = _callback.GetPreferredSize();
            }

            public void OnMnemonicTriggered(EventArgs args)
            {
                _callback.OnMnemonicTriggered(args);
            }
        }
    }
}
