using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit.WebBrowser
{
    /// <summary>
    /// Defines a list of Web navigation actions.
    /// </summary>
    public enum NavigationType
    {
        /// <summary>
        /// The user activates a given link. The link can be any UI element that the browser processes as a link; it's not restricted to anchors.
        /// </summary>
        LinkClicked = 0,

        /// <summary>
        /// A user submits an HTML form.
        /// </summary>
        FormSubmitted = 1,

        /// <summary>
        /// The user taps the Back or Forward buttons.
        /// </summary>
        BackOrForward = 2,

        /// <summary>
        /// A user taps the Reload button.
        /// </summary>
        Reload = 3,

        /// <summary>
        /// A user attempts to resubmit an HTML form by tapping the Back, Forward, or Reload buttons.
        /// </summary>
        FormResubmitted = 4,

        /// <summary>
        /// Some other action occurred.
        /// </summary>
        Other = 5
    }
}
