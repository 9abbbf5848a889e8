using Melmedex.Core;
using Melmedex.Core.DataSpecs;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Widgets
{
    /// <summary>
    /// Base class for all widgets
    /// </summary>
    public class WidgetBase : IWidget
    {
        #region Data members

        private object _tag;
        private DataSpec _spec;
        private bool _allowEditInBusyState;
        private bool _alteredForBusyState;
        private bool _inBusyState;

        // Having a TargetWidget property on base widget makes things easier, so that the field browser can set the property,
        // and Containers (for example ValueSlider), having a child widget, could use it 
        private WidgetBase _targetWidget;

        #endregion

        #region Constructors & Destructors

        /// <summary>
        /// Hide parameterless constructor
        /// </summary>
        private WidgetBase()
        {
        }

        /// <summary>
        /// Constructor for the widgetbase. Initializes the spec fed in feed in
        /// </summary>
        /// <param name="spec"></param>
        internal WidgetBase(DataSpec spec)
        {
            _spec = spec;
        }

        #endregion

        #region Events

        /// <summary>
        /// Private event; subscribers are added only through AddEventDelegate and fired by
        /// InvokeEventDelegates.
        /// </summary>
        private event EventDelegate SpecValueChanged;
        /// <summary>
        /// Adds a delegate to the specvalue change event
        /// </summary>
        /// <param name="checkSpecValueChanged"></param>
        internal virtual void AddEventDelegate(EventDelegate checkSpecValueChanged)
        {
            SpecValueChanged += checkSpecValueChanged;
        }

        /// <summary>
        /// Invokes all needed eventdelegates during the cellChange
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected internal void InvokeEventDelegates(object sender, EventArgs args)
        {
            // Null check needed because the event is unset until a delegate is added.
            if (SpecValueChanged != null)
            {
                SpecValueChanged(sender, args);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Checks if the string can be accepted by the cells widget and the spec underlying.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal virtual bool CanAccept(string value)
        {
            // Default accepts everything; widgets that validate override this or the two-argument
            // overload.
            return true;
        }

        /// <summary>
        /// Change enable status
        /// </summary>
        /// <param name="enabled"></param>
        internal virtual void SetEnabled(bool enabled)
        {
        }

        /// <summary>
        /// Sets value to the cell widget
        /// </summary>
        /// <param name="displayText"></param>
        internal virtual void SetValue(string displayText)
        {
        }

        /// <summary>
        /// sets the value ot the cell widget 
        /// </summary>
        /// <param name="value"></param>
        internal virtual void SetValue(object value)
        {
        }

        void IWidget.SetValue(object value) { SetValue(value); }

        /// <summary>
        /// returns if the value is evaluated and validated to the type of spec.
        /// </summary>
        /// <param name="oldValue"></param>
        /// <returns></returns>
        internal virtual object GetValue(object oldValue)
        {
            // Null means "no new value" to callers; the base widget never reports a change.
            return null;
        }

        /// <summary>
        /// returns if the value bounded to the cell widget is evaluated and validated to the type of spec.
        /// </summary>
        /// <returns></returns>
        internal object GetValue()
        {
            // Passing null as the old value means the unchanged check never applies.
            return GetValue(null);
        }

        /// <summary>
        /// Returns the value for the display text, using the spec default for empty text of non-string specs
        /// </summary>
        /// <param name="displayText"></param>
        /// <returns></returns>
        internal virtual string GetValueFromDisplay(string displayText)
        {
            // Only exact empty text triggers the default, and string specs are excluded, so an
            // empty string stays a valid string value.
            if (displayText == string.Empty && Spec != null && !(Spec is StringSpec) && Spec.HasDefault)
                displayText = Spec.Default.ToString();
            return displayText;
        }

        /// <summary>
        /// Checks if the spec can accept the value recieved from the ui cell
        /// </summary>
        /// <param name="spec"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        internal virtual bool CanAccept(DataSpec spec, string value)
        {
            // Validation reports failure by throwing; this method itself only ever returns true.
            if (value == null)
            {
                spec.Validate(value, UIManager.SafeQueryContext);
            }
            else if (value == string.Empty)
            {
                if (spec.HasDefault)
                {
                    // String and string-array defaults are validated as they are; other defaults
                    // are validated through their string form.
                    if (spec.Default is string || spec.Default is string[])
                        spec.Validate(spec.Default, UIManager.SafeQueryContext);
                    else
                        spec.Validate(spec.Default.ToString(), UIManager.SafeQueryContext);
                }
                else
                {
                    // Without a default the empty string itself is validated, so the spec decides
                    // whether empty is allowed.
                    spec.Validate(value, UIManager.SafeQueryContext);
                }
            }
            else
            {
                spec.Validate(value, UIManager.SafeQueryContext);
            }

            return true;
        }

        #endregion

        #region Property implementations

        /// <summary>
        /// Get and set tag object of the widget
        /// </summary>
        public object Tag { get { return _tag; } set { _tag = value; } }

        /// <summary>
        /// When the Spec property is assigned, this method fires offering the widget the opportunity to update its 
        /// label or whatever else it needs.  Think of it as an OnSpecChanged event.
        /// </summary>
        /// <param name="oldSpec"></param>
        protected internal virtual void OnDataSpecChange(DataSpec oldSpec)
        {
        }

        /// <summary>
        /// GetSet property for the spec of the cell widget. 
        /// </summary>
        internal virtual DataSpec Spec
        {
            get { return _spec; }
            set
            {
                // The old spec is passed on so overrides can compare it or move away from it; the
                // new spec is already stored when the hook runs.
                DataSpec oldSpec = _spec;
                _spec = value;
                OnDataSpecChange(oldSpec);
            }
        }

        /// <summary>
        /// Disconnect Cell is called when the row is changed once the user moves to other parameter cells or closes the UI 
        /// by unbounding the widgets and releasing the resources used
        /// </summary>
        protected internal virtual void DisconnectCell()
        {
        }

        /// <summary>
        /// GetSet property for allowing editting of a cell in busy state
        /// </summary>
        protected internal virtual bool AllowEditInBusyState { get { return _allowEditInBusyState; } set { _allowEditInBusyState = value; } }

        /// <summary>
        /// GetSet property for maintaining if the UI cell was modified during busy state.
        /// </summary>
        internal bool UIObjectModifiedForBusyState { get { return _alteredForBusyState; } set { _alteredForBusyState = value; } }

        /// <summary>
        /// GetSet Property for maintaining if it is currently in Busystate.
        /// </summary>
        protected internal bool InBusyState { get { return _inBusyState; } set { _inBusyState = value; } }

        /// <summary>
        /// Getter Setter for the underlying widget of the cell in the gridview.This widget is held by another widget.
        /// </summary>
        protected internal WidgetBase TargetWidget { get { return _targetWidget; } set { _targetWidget = value; } }

        #endregion
    }

    /// <summary>
    /// Generic Widget class used for all widgest in the GridView
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class Widget<T> : WidgetBase
        where T : class
    {
        #region Data members

        protected T _uiObject;

        #endregion

        #region Methods

        /// <summary>
        /// Property for getting the UIobject widget in the gridview
        /// gridview
        /// </summary>
        public T UIObject { get { return _uiObject; } }

        #endregion

        #region Constructors & Destructors

        /// <summary>
        /// Constructor for the Generic widget which inherits widgetbase
        /// </summary>
        /// <param name="spec"></param>
        /// <param name="uiObject"></param>
        public Widget(DataSpec spec, T uiObject)
            : base(spec)
        {
            // The cell may be null, as the hyperlink widget passes null and assigns its cell
            // later.
            _uiObject = uiObject;
        }

        /// <summary>
        /// Sets the enable or disable property for the cell having control
        /// </summary>
        /// <param name="enabled"></param>
        internal override void SetEnabled(bool enabled)
        {
            // Only cells that are controls can be enabled or disabled; other cell types ignore the
            // call.
            if (_uiObject is Control)
                (_uiObject as Control).Enabled = enabled;
        }

        #endregion
    }
}
