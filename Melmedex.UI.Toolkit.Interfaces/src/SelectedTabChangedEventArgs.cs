/*
 * Event data that carries the selected ITab, fixed by the constructor. The getter returns whatever
 * was passed, including null.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public class SelectedTabChangedEventArgs : EventArgs
    {
        private ITab _selectedTab;
        public SelectedTabChangedEventArgs(ITab tab)
        {
            _selectedTab = tab;
        }

        public ITab SelectedTab
        {
            get
            {
                return _selectedTab;
            }
        }
    }
}
