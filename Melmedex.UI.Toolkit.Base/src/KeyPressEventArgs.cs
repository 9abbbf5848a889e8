using Melmedex.Utilities.Sdk;
namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Provides data for <see cref="KeyPress"/> events.
    /// </summary>
    [Published]
    public class KeyPressEventArgs: EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KeyPressEventArgs"/> class.
        /// </summary>
        /// <param name="character">The character for the key pressed.</param>
        public KeyPressEventArgs(char character)
        {
            // The character is kept as given; a char holds one UTF-16 unit, so it is not limited
            // to ASCII.
            _char = character;
        }

        /// <summary>
        /// Gets the character corresponding to the key pressed.
        /// </summary>
        /// <value>The ASCII character corresponding to the key pressed.</value>
        [Published]
        public char Character { get { return _char; } }

        /// <summary>
        /// Gets or sets a value indicating whether the key event should be passed on to the
        /// control for further processing.
        /// </summary>
        /// <value><c>true</c> if the control should not process the key; 
        /// otherwise <c>false</c>.</value>
        [Published]
        public bool Handled
        {
            // Starts false; setting it true tells the control not to process the key further.
            get { return _handled; }
            set { _handled = value; }
        }

        /// <summary>
        /// Fields sit below the members that use them; their order has no effect on behaviour.
        /// </summary>
        char _char;
        bool _handled;
    }
}
