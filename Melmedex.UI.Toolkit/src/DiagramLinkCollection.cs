using System.Collections.Generic;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Represents a collection of DiagramLinks
    /// </summary>
    public class DiagramLinkCollection : IEnumerable<DiagramLink>
    {
        /// <summary>
        /// Owner must not be null: Add and Remove call RefreshRegion on it unconditionally.
        /// </summary>
        private Diagram _owner;
        private List<DiagramLink> _links;

        #region Constructor(s)

        /// <summary>
        /// Constructs a DiagramLinkCollection
        /// </summary>
        public DiagramLinkCollection(Diagram owner)
        {
            _links = new List<DiagramLink>();
            _owner = owner;
        }

        #endregion

        #region Public interface

        /// <summary>
        /// Adds a DiagramLink to the collection
        /// </summary>
        /// <param name="link">DiagramLink to be added</param>
        public void Add(DiagramLink link)
        {
            _links.Add(link);
            // Adding claims ownership of the link; adding the same link twice stores it twice,
            // since List allows duplicates.
            link.ParentDiagram = _owner;
            // An empty rectangle is passed as the refresh region.
            _owner.RefreshRegion(new Melmedex.UI.Toolkit.Drawing.RectangleF());
        }
        /// <summary>
        /// Removes given DiagramLink from the collection
        /// </summary>
        /// <param name="link">DiagramLink to be removed</param>
        public void Remove(DiagramLink link)
        {
            _links.Remove(link);
            // Deselecting while the link still has its owner drops it from the diagram's
            // selected-link list.
            if (link.Selected)
            {
                // Throws if the link is selected but no longer selectable.
                link.Selected = false;
            }
            link.ParentDiagram = null;
            _owner.RefreshRegion(new Melmedex.UI.Toolkit.Drawing.RectangleF());
        }
        /// <summary>
        /// Removes all DiagramLinks from the collection
        /// </summary>
        public void Clear()
        {
            // Clear deselects without checking Selected; a non-selectable link that was never
            // selected hits the no-change early return, so it does not throw. Unlike Add and
            // Remove, Clear does not refresh the owner.
            foreach (DiagramLink link in _links)
            {
                link.ParentDiagram = null;
                link.Selected = false;
            }
            _links.Clear();
        }

        #endregion
        
        #region IEnumerable<DiagramLink> Members

        /// <summary>
        /// Retrieves an IEnumerator for iterating through DiagramLinks in the collection
        /// </summary>
        /// <returns>IEnumerator object</returns>
        public IEnumerator<DiagramLink> GetEnumerator()
        {
            return _links.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
