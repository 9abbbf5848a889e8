using System.Collections.Generic;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Widgets
{
    /// <summary>
    /// This is the base class for creating containers for Widgets (GroupBox, GroupWidget, TabWidget, etc)
    /// </summary>
    internal class ContainerWidget
    {
        /// <summary>
        /// The wrapped toolkit control, replaceable through InternalControl.
        /// </summary>
        protected Control _toolkitControl;
        protected List<Control> _childControls = new List<Control>();

        public ContainerWidget(Control control)
        {
            _toolkitControl = control;
        }

        private ContainerWidget() { }

        internal virtual Control InternalControl
        {
            get { return _toolkitControl; }
            set {_toolkitControl = value;}
        }

        public virtual List<Control> ChildControls
        {
            get { return _childControls; } 
        }
    }
}
