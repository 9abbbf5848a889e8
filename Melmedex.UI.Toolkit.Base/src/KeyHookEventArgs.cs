using System;


namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Same key splitting as KeyEventArgs, plus an Accepted flag that hook handlers set.
    /// </summary>
    public class KeyHookEventArgs : EventArgs
    {
        private Keys _keys;
        private bool _accepted;

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyHookEventArgs"/> class.
        /// </summary>
        public KeyHookEventArgs(Keys keys)
        {
            _keys = keys;
        }

        /// <summary>
        /// Gets a value indicating the key code modifiers of these keys.
        /// </summary>
        /// <value>A <see cref="Keys"/> enumeration value that contains the current key
        /// state.</value>
        public Keys KeyData { get { return _keys; } }

        /// <summary>
        /// Gets a value indicating the keyboard code for a <see cref="KeyDown"/> or <see cref="KeyUp"/> event.
        /// </summary>
        /// <value>The key code for the key that was pressed. The default is <see cref="Keys.None"/>.</value>
        public Keys KeyCode
        {
            get
            {
                // Unnamed key codes are reported as Keys.None, so two different unnamed keys look
                // alike here.
                Keys keyCode = _keys & Keys.KeyCode;
                return
                    System.Enum.IsDefined(typeof(Keys), (int)keyCode) ?
                    keyCode :
                    Keys.None;
            }
        }

        /// <summary>
        /// Gets a value indicating the key value for a <see cref="KeyDown"/> or <see cref="KeyUp"/> event.
        /// </summary>
        /// <value>The key value for the key that was pressed. 
        /// The value of this property is always the same as <see cref="KeyData"/>, but with the modifier information 
        /// removed.</value>
        public int KeyValue { get { return (int)(_keys & Keys.KeyCode); } }

        /// <summary>
        /// Gets a value indicating which modifier keys (CONTROL, SHIFT, and/or ALT) that were pressed.
        /// </summary>
        /// <value>A bitwise combination of the <see cref="Keys"/> values.
        /// The default is <see cref="Keys.None"/>.</value>
        public Keys Modifiers { get { return _keys & Keys.Modifiers; } }

        /// <summary>
        /// Indicate whether the hook event has been accepted.
        /// </summary>
        public bool Accepted
        {
            // Starts false; the raiser reads it after handlers run to see whether the hook took
            // the key.
            get { return _accepted; }
            set { _accepted = value; }
        }
    }

}
