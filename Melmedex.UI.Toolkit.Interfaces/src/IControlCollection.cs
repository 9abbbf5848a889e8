/*
 * Child list of a control: an IToolkitList of IControl with its Owner, a Tag, indexed read access
 * and SetChildIndex to move a child.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IControlCollection : IToolkitList<IControl>
    {
        IControl Owner
        {
            get;
        }

        object Tag
        {
            get;
            set;
        }

        IControl this[int index]
        {
            get;
        }

        void SetChildIndex(IControl child, int index);
    }
}
