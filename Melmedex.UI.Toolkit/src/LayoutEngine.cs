/*
 * Base class for layout strategies. A subclass implements Layout, and the native engine from
 * UIFactory triggers it through the private Callback. Each pass, whether started by the native
 * engine or by a direct call to PerformLayout, runs Layout and then OnLayoutPerformed. Parent
 * stays null until SetParent is called.
 */
using System;

using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit
{
    public abstract class LayoutEngine
    {
        private ILayoutEngine _layoutEngine;
        private UserControl _parent;

        public LayoutEngine()
        {
            _layoutEngine = UIFactory.newLayoutEngine();
            _layoutEngine.SetCallbackObject(new Callback(this));
        }

        public void PerformLayout()
        {
            // Layout runs first, so OnLayoutPerformed overrides see the finished arrangement.
            Layout();
            OnLayoutPerformed(new EventArgs());
        }

        internal ILayoutEngine InternalLayoutEngine
        {
            get
            {
                return _layoutEngine;
            }
        }

        internal void SetParent(UserControl parent)
        {
            _parent = parent;
        }

        protected virtual void OnLayoutPerformed(EventArgs args)
        {
        }

        protected UserControl Parent
        {
            get
            {
                return _parent;
            }
        }

        protected abstract void Layout();

        private class Callback : ILayoutEngineCallback
        {
            private LayoutEngine _callback;

            internal Callback(LayoutEngine callback)
            {
                _callback = callback;
            }

            public void Layout()
            {
                _callback.PerformLayout();
            }
        }
    }
}
