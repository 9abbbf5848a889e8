/*
 * Abstract base for toolbar items: subclasses supply the backend through InternalToolBarItem, and
 * Bounds and Dispose delegate to it. Tag is a free slot on the wrapper, separate from the backend
 * Tag that maps back to wrappers.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    [PublishedAttribute]
    public abstract class ToolBarItem: IDisposable
    {
        private object _tag;

        public Object Tag
        {
            get
            {
                return _tag;
            }

            set
            {
                _tag = value;
            }
        }

        public Rectangle Bounds
        {
            get
            {
                return InternalToolBarItem.Bounds;
            }
        }

        [PublishedAttribute]
        public void Dispose()
        {
            InternalToolBarItem.Dispose();
        }

        internal abstract IToolBarItem InternalToolBarItem { get; }
    }
}
