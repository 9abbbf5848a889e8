/*
 * Clipboard access that reads and writes whole IDataObject instances.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IClipboard
    {
        IDataObject GetDataObject();

        void SetDataObject(IDataObject value);
    }
}
