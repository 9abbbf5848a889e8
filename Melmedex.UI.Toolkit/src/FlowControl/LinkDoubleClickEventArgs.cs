/*
 * Carries the double-clicked link together with two click positions, one local and one global,
 * plus integer X and Y shortcuts for each. All values are set once in the constructor and are
 * read-only after that.
 */
namespace Melmedex.UI.Toolkit.FlowControl
{
    using Melmedex.UI.Toolkit.Drawing;

    public class LinkDoubleClickEventArgs
    {
        Link _selectedLink;
        Point _location;
        Point _globalLocation;
        /// <summary>
        /// Both points are stored exactly as given; nothing here converts between the two
        /// coordinate spaces.
        /// </summary>
        public LinkDoubleClickEventArgs(Link selectedLink, Point location, Point globalLocation)
        {
            _selectedLink = selectedLink;
            _location = location;
            _globalLocation = globalLocation;
        }
        #region Public Properties

        public Link SelectedLink
        {
            get { return _selectedLink; }
        }
        public Point Location
        {
            get { return _location; }
        }
        public int X
        {
            get { return _location.X; }
        }
        public int Y
        {
            get { return _location.Y; }
        }
        public Point GlobalLocation
        {
            get { return _globalLocation; }
        }
        public int GlobalX
        {
            get { return _globalLocation.X; }
        }
        public int GlobalY
        {
            get { return _globalLocation.Y; }
        }
        #endregion
    }
}
