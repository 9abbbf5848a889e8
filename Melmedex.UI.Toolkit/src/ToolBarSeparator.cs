/*
 * A toolbar separator backed by an IToolBarSeparator from UIFactory, whose Tag points back to this
 * wrapper for collection lookups. Visible is its only setting, and InternalToolBarItem hands the
 * backend to the base class for Bounds and Dispose.
 */
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    [PublishedAttribute]
    public class ToolBarSeparator : ToolBarItem
    {
        private IToolBarSeparator _separator;

        [PublishedAttribute]
        public ToolBarSeparator()
        {
            _separator = UIFactory.newToolBarSeparator();
            _separator.Tag = this;
        }

        [PublishedAttribute]
        public bool Visible
        {
            set
            {
                _separator.Visible = value;
            }

            get
            {
                return _separator.Visible;
            }
        }

        internal IToolBarSeparator InternalObject
        {
            get
            {
                return _separator;
            }
        }

        internal override IToolBarItem InternalToolBarItem
        {
            get
            {
                return this.InternalObject;
            }
        }
    }
}
