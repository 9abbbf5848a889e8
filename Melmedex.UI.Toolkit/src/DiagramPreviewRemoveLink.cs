using System;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Provides a <see cref="IDiagramPreviewOperation"/> for previewing the removal of a link.
    /// </summary>
    internal class DiagramPreviewRemoveLink : IDiagramPreviewOperation
    {
        Diagram _diagram;
        DiagramLink _link;

        internal DiagramPreviewRemoveLink(DiagramLink link)
        {
            _link = link;
        }

        /// <summary>
        /// Removes a <see cref="IDiagramLink"/> from <see cref="DiagramLinkCollection"/> for the passed <see cref="Diagram"/>.
        /// </summary>
        /// <param name="diagram">Diagram view object.
        /// <see cref="Diagram"/>.</param>
        public void Do(Diagram diagram)
        {
            _diagram = diagram;
            // The same link object is kept so Undo adds back that instance rather than a copy.
            _diagram.Links.Remove(_link);
        }

        /// <summary>
        /// Adds the removed <see cref="IDiagramLink"/> to <see cref="DiagramLinkCollection"/> for the passed <see cref="Diagram"/>.
        /// </summary>
        public void Undo()
        {
            if (_diagram == null)
            {
                throw new InvalidOperationException("Can't call \'Undo\' before calling \'Do\'");
            }

            // Clearing the diagram below prevents the link from being added a second time.
            _diagram.Links.Add(_link);

            _diagram = null;
        }
    }
}
