using Melmedex.Core.DataSpecs;
using Melmedex.UI.Toolkit;
using System;
using EventArgs = Melmedex.UI.Toolkit.EventArgs;

namespace Melmedex.UI.Widgets
{
    /// <summary>
    /// Gridview widget class for handling Hyperlink cell
    /// </summary>
    internal class HyperlinkCellWidget : TextCellWidget
    {
        /// <summary>
        /// Constructor for the Hyperlink cell widget.
        /// </summary>
        /// <param name="spec"></param>
        /// <param name="uiObject"></param>
        public HyperlinkCellWidget(StringSpec spec, GridViewHyperlinkCell uiObject)
            : base(spec, null)
        {
            // The base receives a null cell; the hyperlink cell is assigned here only when given,
            // so _uiObject stays null otherwise.
            _spec = spec;
            if (uiObject != null)
            {
                _uiObject = uiObject;
                uiObject.Text = spec.Label;
                uiObject.Tag = this;
                // Subscribed only when a cell exists; DisconnectCell removes this handler again.
                uiObject.LinkClicked += new EventDelegate(uiObject_LinkClicked);
            }
        }

        /// <summary>
        /// Event invoked when an event is clicked
        /// </summary>
        public event EventDelegate LinkClicked;


        /// <summary>
        /// Handles whenthe link is clicked. Invokes event if there is an event else it does invokes the URI
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void uiObject_LinkClicked(object sender, EventArgs args)
        {
            // A subscriber replaces the default action: the URL is opened only when nobody handles
            // the event.
            if (LinkClicked != null)
            {
                LinkClicked(sender, args);
                return;
            }
            string link = Link;
            if (!string.IsNullOrEmpty(link))
            {
                UIManager.Instance.OpenURL(link);
            }
        }

        /// <summary>
        /// Returns the value of the link saved in the hyperlink cell widget from tag or from the text field and validates if it is valid absolute URI and returns it.
        /// </summary>
        public string Link
        {
            get
            {
                // Tag takes priority over the cell text; each is used only if it is a well-formed
                // absolute URI, so relative paths are ignored.
                string value = Tag as string;
                if (!string.IsNullOrEmpty(value) && Uri.IsWellFormedUriString(value, UriKind.Absolute))
                {
                    return value;
                }

                value = _uiObject.Text;
                if (!string.IsNullOrEmpty(value) && Uri.IsWellFormedUriString(value, UriKind.Absolute))
                {
                    return value;
                }

                // Empty rather than null when neither source is a valid link, so callers can test
                // with IsNullOrEmpty.
                return string.Empty;
            }
        }

        /// <summary>
        /// Function to dispose the cells widget and hendlers created to the cell. unregister it from the events
        /// </summary>
        protected internal override void DisconnectCell()
        {
            // Removing a new delegate for the same method detaches the earlier subscription,
            // because delegates compare by target and method.
            base.DisconnectCell();

            (_uiObject as GridViewHyperlinkCell).LinkClicked -= new EventDelegate(uiObject_LinkClicked);
        }
        
    }
}
