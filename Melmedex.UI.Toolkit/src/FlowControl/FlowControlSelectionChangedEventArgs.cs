/*
 * Holds three pairs of block and link arrays, named Selected, Added and Removed, for
 * SelectionChanged handlers. The public constructor leaves every array null. Code in this assembly
 * fills them through internal write-only setters, and handlers receive the object through
 * FlowControl.OnSelectionChanged and can only read it. Any array that is never set stays null, so
 * a handler should check before iterating.
 */
namespace Melmedex.UI.Toolkit.FlowControl
{
    public class FlowControlSelectionChangedEventArgs
    {
        public FlowControlSelectionChangedEventArgs()
            : base()
        {
        }

        #region Properties

        /// <summary>
        /// Each value has an internal setter and a public getter, so only this assembly can assign
        /// it while anyone can read it. Each setter stores the array as given.
        /// </summary>
        internal Block[] SetSelectedBlocks
        {
            set
            {
                this._selectedBlocks = value;
            }
        }

        public Block[] SelectedBlocks
        {
            get
            {
                return this._selectedBlocks;
            }
        }

        internal Link[] SetSelectedLinks
        {
            set
            {
                this._selectedLinks = value;
            }
        }

        public Link[] SelectedLinks
        {
            get
            {
                return this._selectedLinks;
            }
        }

        /// <summary>
        /// The added and removed arrays are set independently of the selected ones, and nothing
        /// here checks that they agree.
        /// </summary>
        internal Block[] SetAddedBlocks
        {
            set
            {
                this._addedBlocks = value;
            }
        }

        public Block[] AddedBlocks
        {
            get
            {
                return this._addedBlocks;
            }
        }


        internal Link[] SetAddedLinks
        {
            set
            {
                this._addedLinks = value;
            }
        }

        public Link[] AddedLinks
        {
            get
            {
                return this._addedLinks;
            }
        }

        internal Block[] SetRemovedBlocks
        {
            set
            {
                this._removedBlocks = value;
            }
        }

        public Block[] RemovedBlocks
        {
            get
            {
                return this._removedBlocks;
            }
        }

        internal Link[] SetRemovedLinks
        {
            set
            {
                this._removedLinks = value;
            }
        }

        public Link[] RemovedLinks
        {
            get
            {
                return this._removedLinks;
            }
        }
        #endregion

        #region Members

        /// <summary>
        /// All six fields start null and change only through the internal setters.
        /// </summary>
        private Block[] _selectedBlocks;
        private Link[] _selectedLinks;
        private Block[] _addedBlocks;
        private Link[] _addedLinks;
        private Block[] _removedBlocks;
        private Link[] _removedLinks;
        #endregion
    }
}
