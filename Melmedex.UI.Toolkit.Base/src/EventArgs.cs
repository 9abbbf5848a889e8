namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Provides data for generic events and is used as the base for all
    /// event arguments related to the AWE.
    /// </summary>
    [Melmedex.Utilities.Sdk.Published]
    public class EventArgs: System.EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EventArgs"/> class.
        /// </summary>
        public EventArgs()
        {
        }
    }
}
