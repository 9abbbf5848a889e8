/*
 * Wraps a platform tab page that UIFactory creates. The constructor registers a
 * ControlCallback-based callback and then runs InitializeControl. Text, image and content go
 * through _tab. InternalObject and InternalControl both return the same platform tab, so code that
 * holds a Tab can hand the platform object to a tab collection or container.
 */
#region Using Directives

using Melmedex.UI.Toolkit.Interfaces;

using SdkAttribute = Melmedex.Utilities.Sdk.PublishedAttribute;

#endregion


namespace Melmedex.UI.Toolkit
{
	public class Tab : Control
	{
        private Interfaces.ITab _tab;

        #region Constructors

        public Tab() : base()
        {
            // The platform tab must exist before InitializeControl, because InternalControl
            // returns _tab.
            _tab = UIFactory.newTab();
            _tab.SetCallbackObject(new Callback(this));
            
            InitializeControl();
        }

        /// <summary>
        /// Chaining to this() ensures the platform tab exists before Text is written.
        /// </summary>
        public Tab(string text) : this()
        {
            this.Text = text;
        }

        #endregion


        #region Public Methods

        public string Text
        {
            get
            {
                return _tab.Text;
            }
            set
            {
                _tab.Text = value;
            }
        }

        public Image Image
        {
            get
            {
                // The wrapper is recovered from the platform image's Tag; null when no image is set.
                return _tab.Image == null ? null : _tab.Image.Tag as Image;
            }
            set
            {
                _tab.Image = value.InternalImage;
            }
        }

        /// <summary>
        /// The getter reads the first entry of Controls, while the setter hands the wrapped
        /// control's platform object to the tab through SetControl.
        /// </summary>
        public Control Control
        {
            get
            {
                return this.Controls[0];
            }
            set
            {
                SetControl(value);
            }
        }

        public void SetControl(Control ctrl)
        {
            _tab.SetControl(ctrl.InternalControl);
        }

        public override void Dispose()
        {
            _tab.Dispose();
        }

        #endregion


        #region Internal Methods

        /// <summary>
        /// This is the same object as InternalControl, typed as ITab for callers that need
        /// tab-specific members.
        /// </summary>
        internal Interfaces.ITab InternalObject
        {
            get
            {
                return _tab;
            }
        }

        internal override Interfaces.IControl InternalControl
        {
            get
            {
                return _tab;
            }
        }

        #endregion

        #region Callback class

        private class Callback : ControlCallback, ITabCallback
        {
            private Tab _callback;

            // Maintain Constructor
            internal Callback(Tab callback)
                : base(callback)
            {
                _callback = callback;
            }
        }

        #endregion
    }
}
