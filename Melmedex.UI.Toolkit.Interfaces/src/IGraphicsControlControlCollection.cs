/*
 * Control collection with an extra Add overload that takes a screenEventsRegardlessOfTransparency
 * flag.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IGraphicsControlControlCollection : IControlCollection
    {
        void Add(IControl control, bool screenEventsRegardlessOfTransparency);
    }
}
