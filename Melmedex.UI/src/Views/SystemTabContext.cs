/*
 * Describes a system-owned tab through the TabContext base with no explore context, marking it as
 * a system tab and using its name as Source.
 */
namespace Melmedex.UI.Views
{
    internal class SystemTabContext : TabContext, Interfaces.IExploreTabContext
    {
        readonly string _tooltip;
        public SystemTabContext(TabContextView view, string name, string label, string tooltip, Toolkit.Image image)
            : base(view, null)
        {
            _systemTab = true;
            _name = name;
            _label = label;

            _icon = image;
            _tooltip = tooltip;
            _source = name;
        }

        public string Tooltip
        {
            get
            {
                // A null or empty tooltip falls back to the tab name.
                if (string.IsNullOrEmpty(this._tooltip))
                {
                    return this.Name;
                }
                
                return this._tooltip;
            }
        }
    }
}
