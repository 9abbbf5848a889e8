/*
 * Wraps a platform data object from UIFactory and passes each query and setter straight through to
 * it. Both constructors set the wrapped object's Tag back to this wrapper, and InternalObject
 * exposes the wrapped object.
 */
namespace Melmedex.UI.Toolkit
{
    using Melmedex.UI.Toolkit.Interfaces;
    using System;
    using System.Collections.Specialized;

    public class DataObject : IDisposable
    {
        private Melmedex.UI.Toolkit.Interfaces.IDataObject _dataObject;

        public DataObject()
        {
            this._dataObject = UIFactory.newDataObject();
            this._dataObject.Tag = this;
        }

        internal DataObject(Melmedex.UI.Toolkit.Interfaces.IDataObject dataObject)
        {
            this._dataObject = dataObject;
            dataObject.Tag = this;
        }

        public bool ContainsFormat(System.Type format)
        {
            // Compares the type's ToString, its full name, with the listed format strings; for
            // typeof(string) it looks for "System.String". A null format throws before any lookup.
            return (Array.IndexOf<string>(this.GetFormats(), format.ToString()) > -1);
        }

        public bool ContainsImage()
        {
            return this._dataObject.ContainsImage();
        }

        public bool ContainsFileDropList()
        {
            return this._dataObject.ContainsFileDropList();
        }

        public bool ContainsText()
        {
            return this._dataObject.ContainsText();
        }

        public void Dispose()
        {
            this._dataObject.Dispose();
        }

        public string[] GetFormats()
        {
            return this._dataObject.GetFormats();
        }

        /// <summary>
        /// GetData takes the Type itself, while ContainsFormat matches by name through GetFormats.
        /// </summary>
        public object GetData(System.Type format)
        {
            return this._dataObject.GetData(format);
        }

        public Melmedex.UI.Toolkit.Image GetImage()
        {
            // Each call wraps the result in a new Image, so two calls give two distinct wrappers.
            return new Melmedex.UI.Toolkit.Image(this._dataObject.GetImage());
        }

        public StringCollection GetFileDropList()
        {
            return this._dataObject.GetFileDropList();
        }

        public string GetText()
        {
            return this._dataObject.GetText();
        }

        public void SetData(object data)
        {
            this._dataObject.SetData(data);
        }

        public void SetImage(Melmedex.UI.Toolkit.Image image)
        {
            // Passes the Image's InternalImage, so a null image fails on that access.
            this._dataObject.SetImage(image.InternalImage);
        }

        public void SetFileDropList(StringCollection filePaths)
        {
            this._dataObject.SetFileDropList(filePaths);
        }

        public void SetText(string text)
        {
            this._dataObject.SetText(text);
        }

        internal Melmedex.UI.Toolkit.Interfaces.IDataObject InternalObject
        {
            get
            {
                return this._dataObject;
            }
        }
    }
}
