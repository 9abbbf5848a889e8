/*
 * Fills the base SplitContainer's native field from UIFactory.newHSplitContainer, attaches the
 * shared callback, then initializes the base control.
 */
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    public class HSplitContainer : SplitContainer
    {
        public HSplitContainer()
        {
            _splitContainer = UIFactory.newHSplitContainer();
            _splitContainer.SetCallbackObject( new SplitContainer.Callback(this) );
            InitializeControl();
        }
    }
}
