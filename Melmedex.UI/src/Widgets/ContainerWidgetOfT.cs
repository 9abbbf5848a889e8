/*
 * Wraps a UI object with no data spec and keeps child widgets in insertion order; AddWidget
 * appends without checking for duplicates.
 */
using System.Collections.Generic;

namespace Melmedex.UI.Widgets
{
    internal class ContainerWidget<T> : Widget<T>
        where T : class
    {
        private List<WidgetBase> _children;
        public ContainerWidget(T uiObject)
            : base(null, uiObject)
        {
            _children = new List<WidgetBase>();
        }
        public void AddWidget(WidgetBase widget)
        {
            _children.Add(widget);
        }
    }
}
