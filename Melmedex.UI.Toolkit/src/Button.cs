using System;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Models an Melmedex UI Toolkit user interface Button.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Application designers can bind an application set of logic to a Button click.
    /// Buttons can also contain images or text.
    /// </para>
    /// <para>
    /// A Button responds to a count operation by invoking the UI Toolkit, causing
    /// any Click event handlers bound to the Button to be executed.
    /// </para>
    /// <para>
    /// Buttons can be used as modal, toggle or radio buttons.  The modal button
    /// (the default) acts exactly as the name implies.  The mode can be changed to
    /// pushbutton or radiobtton by using the ButtonAppearance property.
    /// </para>
    /// </remarks>
    [Published]
    public class Button : Control
    {
        #region Events

        /// <summary>
        /// What to do when the Button is clicked.
        /// </summary>
        [Published]
        public event EventDelegate Click;

        #endregion

        /// <summary>
        /// Constructs a new Button instance.
        /// </summary>
        [Published]
        public Button()
        {
            // Call the factory to get the appropriate object.
            _button = UIFactory.newButton();
            // The native button raises clicks through this callback. It must be set before any
            // event can arrive.
            _button.SetCallbackObject(new Callback(this));

            // Done after the native object exists because the base setup works on InternalControl.
            InitializeControl();
        }

        /// <summary>
        /// Constructs a new Button instance with some displayed text.
        /// </summary>
        /// <param name="text">The initial text field to display.</param>
        [Published]
        public Button(string text) : this()
        {
            // Sets the native text directly. This gives the same result as the Text property.
            _button.Text = text;
        }

        /// <summary>
        /// Constructs a new Button instance with an image.
        /// </summary>
        /// <param name="image">The starting image.</param>
        [Published]
        public Button(Image image) : this()
        {
            Image = image;
        }

        /// <summary>
        /// Constructs a new Button instance with text and an image.
        /// </summary>
        /// <param name="text">The initial text field to display.</param>
        /// <param name="image">The starting image.</param>
        [Published]
        public Button(string text, Image image) : this()
        {
            Text = text;
            Image = image;
        }

        /// <summary>
        /// Gets the text displayed by the Button.
        /// </summary>
        [Published]
        public string Text
        {
            get 
            {
                return _button.Text;
            }
            set 
            {
                _button.Text = value;
            }
        }

        /// <summary>
        /// Gets the Image the Button holds as its graphic.
        /// </summary>
        [Published]
        public Image Image
        {
            get
            {
                if (_button.Image == null)
                {
                    return null;
                }
                else
                {
                    // The native image carries its wrapper in Tag. An image that has no wrapper
                    // comes back as null.
                    return _button.Image.Tag as Image;
                }
            }
            set
            {
                // null clears the native image. Otherwise the wrapper's internal image is passed
                // through.
                _button.Image = (value != null) ? value.InternalImage : null;
            }
        }

        /// <summary>
        /// Simulated click of the Button.
        /// </summary>
        [Published]
        public void PerformClick()
        {
            // Goes through the native button, so Click is raised through the callback, just as for
            // a real click.
            _button.PerformClick();
        }

        /// <summary>
        /// Disposes of the Button.
        /// </summary>
        [Published]
        public override void Dispose()
        {
            _button.Dispose();
        }

        /// <summary>
        /// Protected method for raising the Click event.
        /// </summary>
        /// <param name="args">Arguments for the event.</param>
        protected void OnClick(EventArgs args)
        {
            // With no handlers attached, the click is ignored.
            if (Click != null)
            {
                Click(this, args);
            }
        }

        /*
         * NOT EXPORTED.
         * 
         * This class is how the UIToolkit ctrl can call back into the Framework class; while
         * the callback method is public, this class isn't, so only the class that knows of it
         * it able to call the callback.
         */
        private class Callback : ControlCallback, Interfaces.IButtonCallback
        {
            internal Callback(Button callback)
                : base(callback)
            {
                // Keeps the Button so native clicks can reach its protected OnClick.
                _callback = callback;
            }

            #region IButtonCallback Members

            public void OnClick(EventArgs args)
            {
                _callback.OnClick(args);
            }

            #endregion

            private Button _callback;
        }

        internal Interfaces.IButton InternalObject
        {
            get { return _button; }
        }

        /// <summary>
        /// Gets the internal UIObject defining this object.  This should never be exposed
        /// to an end user.
        /// </summary>
        internal override Interfaces.IControl InternalControl
        {
            get { return _button; }
        }

        private Interfaces.IButton _button;
    }
}
