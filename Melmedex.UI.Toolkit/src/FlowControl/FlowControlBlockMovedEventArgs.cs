/*
 * Passes the moved blocks to BlockMoved handlers; the array is kept and returned as given, not
 * copied.
 */
namespace Melmedex.UI.Toolkit.FlowControl
{
    public class FlowControlBlockMovedEventArgs
    {
        private Block[] _blocks;

        public FlowControlBlockMovedEventArgs(Block[] blocks)
        {
            this._blocks = blocks;
        }

        public Block[] Blocks
        {
            get
            {
                return this._blocks;
            }
        }
    }
}
