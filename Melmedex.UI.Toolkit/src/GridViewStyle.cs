/*
 * Bundles the per-style parts of a grid: a selection renderer, an input handler, and whether
 * navigation is allowed during editing. Each nested style builds its handler once in its
 * constructor, bound to the grid passed in, and returns that same instance on every read.
 */
namespace Melmedex.UI.Toolkit
{
    internal abstract class GridViewStyle
    {
        internal class DefaultStyle : GridViewStyle
        {
            private GridViewHidHandler _hidHandler;

            public DefaultStyle(GridView gridView)
            {
                _hidHandler = new GridViewDefaultHidHandler (gridView);
            }

            public override GridViewSelectionRenderer SelectionRenderer
            {
                get { return GridViewSelectionRenderer.Default; }
            }

            public override GridViewHidHandler HidHandler
            {
                get { return _hidHandler; }
            }

            /// <summary>
            /// The default style allows navigation while a cell is being edited.
            /// </summary>
            public override bool NavigateOnEditing
            {
                get { return true; }
            }
        }

        internal class TreeStyle : GridViewStyle
        {
            private GridViewHidHandler _hidHandler;

            public TreeStyle(GridView gridView)
            {
                // The tree style pairs the tree handler with the tree renderer and turns off
                // navigation during editing.
                _hidHandler = new GridViewTreeStyleHidHandler (gridView);
            }

            public override GridViewSelectionRenderer SelectionRenderer
            {
                get { return GridViewSelectionRenderer.TreeStyle; }
            }

            public override GridViewHidHandler HidHandler
            {
                get { return _hidHandler; }
            }

            public override bool NavigateOnEditing
            {
                get { return false; }
            }
        }

        public abstract GridViewSelectionRenderer SelectionRenderer { get; }
        public abstract GridViewHidHandler HidHandler { get; }
        public abstract bool NavigateOnEditing { get; }
    }
}
