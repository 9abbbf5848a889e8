/*
 * Data carrier for IClipboard and IControl.DoDragDrop. It has typed setters and getters for an
 * image, a file path list and text, with a Contains check for each. Untyped SetData and GetData
 * look data up by System.Type, and GetFormats returns format names as strings.
 */
using System.Collections.Specialized;
using Melmedex.UI.Toolkit.Interfaces.Drawing;

namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IDataObject : System.IDisposable
    {
        bool ContainsImage();

        bool ContainsFileDropList();

        bool ContainsText();

        object Tag
        {
            get;
            set;
        }

        void SetImage(IImage image);

        void SetFileDropList(StringCollection filePaths);

        void SetText(string text);

        void SetData(object data);

        string[] GetFormats();

        IImage GetImage();
        
        StringCollection GetFileDropList();
        
        string GetText();
        
        object GetData(System.Type format);
    }
}
