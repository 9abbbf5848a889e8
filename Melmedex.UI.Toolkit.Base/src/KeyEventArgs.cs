using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Provides data for <see cref="Window.KeyDown"/>
    /// and <see cref="Window.KeyUp"/> events.
    /// </summary>
    [Published]
    public class KeyEventArgs: EventArgs
    {
        /// <summary>
        /// Holds key code and modifier flags together in one value; the properties below split it
        /// with masks.
        /// </summary>
        Keys _keys;
        bool _suppressKeyPress;
        /// <summary>
        /// Initializes a new instance of the <see cref="KeyEventArgs"/> class.
        /// </summary>
        public KeyEventArgs(Keys keys)
        {
            _keys = keys;
        }

        /// <summary>
        /// Gets a value indicating whether the Alt key is pressed.
        /// </summary>
        /// <value><c>true</c> if Alt key is pressed;
        /// otherwise <c>false</c>.</value>
        [Published]
        public bool Alt { get { return (_keys & Keys.Alt) == Keys.Alt; } }

        /// <summary>
        /// Gets a value indicating whether the Control key is pressed.
        /// </summary>
        /// <value><c>true</c> if the Control key is pressed;
        /// otherwise <c>false</c>.</value>
        [Published]
        public bool Control { get { return (_keys & Keys.Control) == Keys.Control; } }

        /// <summary>
        /// Gets a value indicating whether the Shift key is pressed.
        /// </summary>
        /// <value><c>true</c> if the Shift key is pressed;
        /// otherwise <c>false</c>.</value>
        [Published]
        public bool Shift { get { return (_keys & Keys.Shift) == Keys.Shift; } }

        /// <summary>
        /// Gets a value indicating the key code modifiers of these keys.
        /// </summary>
        /// <value>A <see cref="Melmedex.UI.Toolkit.Keys"/> enumeration value that contains the current key
        /// state.</value>
        [Published]
        public Keys KeyData { get { return _keys; } }

        /// <summary>
        /// Gets a value indicating the keyboard code for a <see cref="Keyboard.KeyDown"/> or <see cref="Keyboard.KeyUp"/> event.
        /// </summary>
        /// <value>The key code for the key that was pressed. The default is <see cref="Keys.None"/>.</value>
        [Published]
        public Keys KeyCode
        {
            get
            {
                // Masks off the modifier bits; a code with no named Keys member is reported as
                // Keys.None instead of its raw value.
                Keys keyCode = _keys & Keys.KeyCode;
                return
                    System.Enum.IsDefined(typeof(Keys), (int)keyCode) ?
                    keyCode :
                    Keys.None;
            }
        }

        /// <summary>
        /// Gets a value indicating the key value for a <see cref="Keyboard.KeyDown"/> or <see cref="Keyboard.KeyUp"/> event.
        /// </summary>
        /// <value>The key value for the key that was pressed. 
        /// The value of this property is always the same as <see cref="KeyData"/>, but with the modifier information 
        /// removed.</value>
        [Published]
        public int KeyValue { get { return (int)(_keys & Keys.KeyCode); } }

        /// <summary>
        /// Gets a value indicating which modifier keys (CONTROL, SHIFT, and/or ALT) that were pressed.
        /// </summary>
        /// <value>A bitwise combination of the <see cref="Keys"/> values.
        /// The default is <see cref="Keys.None"/>.</value>
        public Keys Modifiers { get { return _keys & Keys.Modifiers; } }

        /// <summary>
        /// Gets or sets a value indicating whether the key event should be passed on
        /// to the control for further processing.
        /// </summary>
        /// <value><c>true</c> if the control should not process the key;
        /// otherwise <c>false</c>.</value>
        [Published]
        public bool SuppressKeyPress
        {
            // Starts false; a handler sets it to stop the control processing the key.
            get { return _suppressKeyPress; }
            set { _suppressKeyPress = value; }
        }
    }
}
