using Melmedex.UI.Toolkit.Drawing;
using System;
using System.Collections;
using System.Collections.Generic;
namespace Melmedex.UI.Toolkit.PodsAndExplorers
{
    /// <summary>
    /// Represents a collection of ToolBarButton objects.
    /// </summary>
    public class ToolBarButtonCollection : IEnumerable<ToolBarButtonBase>
    {
        /// <summary>
        /// Every change to the list lays the owner tool bar out again and raises its added or
        /// removed event.
        /// </summary>
        private ToolBar _parentToolBar;
        private List<ToolBarButtonBase> _buttons;

        internal ToolBarButtonCollection(ToolBar parentToolBar)
        {
            _parentToolBar = parentToolBar;
            _buttons = new List<ToolBarButtonBase>();
        }

        /// <summary>
        /// Gets the numer of ToolBarButtons in the collection.
        /// </summary>
        public int Count
        {
            get { return _buttons.Count; }
        }

        /// <summary>
        /// Gets or sets the ToolBarButton at the index; raises the ButtonRemoved and ButtonAdded
        /// events when a different button is set.
        /// </summary>
        public ToolBarButtonBase this[int index]
        {
            get { return _buttons[index]; }

            set
            {
                // The replaced button's parent is cleared and the new button is given this tool bar
                // as parent before layout, so its text is measured with the tool bar's font.
                if (this[index] != value)
                {
                    _buttons[index].InternalSetParentPodToolBar(null);
                    _buttons[index] = value;
                    value.InternalSetParentPodToolBar(_parentToolBar);
                    _parentToolBar.LayoutButtons(true);
                    _parentToolBar.ProcessButtonRemoved(new EventArgs());
                    _parentToolBar.ProcessButtonAdded(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Adds a ToolBarButton to the collection.
        /// </summary>
        /// <param name="button">Button to add.</param>
        public void Add(ToolBarButtonBase button)
        {
            // Duplicates are not checked, so adding the same button twice lists it twice.
            _buttons.Add(button);
            // The parent must be set before layout so the button's text is measured with the tool
            // bar's font.
            button.InternalSetParentPodToolBar(_parentToolBar);
            _parentToolBar.LayoutButtons(true);
            _parentToolBar.ProcessButtonAdded(new EventArgs());
        }

        /// <summary>
        /// Removes a ToolBarButton from the collection.
        /// </summary>
        /// <param name="button">Button to remove.</param>
        public void Remove(ToolBarButtonBase button)
        {
            // The parent is cleared and events raised even when the button was not in this
            // collection.
            _buttons.Remove(button);
            button.InternalSetParentPodToolBar(null);
            _parentToolBar.LayoutButtons(true);
            _parentToolBar.ProcessButtonRemoved(new EventArgs());
        }

        /// <summary>
        /// Removes a ToolBarButton from the collection.
        /// </summary>
        /// <param name="index">Index of the button in the collection to remove.</param>
        public void RemoveAt(int index)
        {
            this.Remove(_buttons[index]);
        }

        /// <summary>
        /// Removes all the ToolBarButtons from the collection.
        /// </summary>
        public void Clear()
        {
            // Parents are cleared before the list is emptied; one removed event is raised for the
            // whole clear, even when it was already empty.
            foreach (ToolBarButtonBase button in _buttons)
                button.InternalSetParentPodToolBar(null);

            _buttons.Clear();
            _parentToolBar.LayoutButtons(true);
            _parentToolBar.ProcessButtonRemoved(new EventArgs());
        }

        public IEnumerator<ToolBarButtonBase> GetEnumerator()
        {
            return _buttons.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
