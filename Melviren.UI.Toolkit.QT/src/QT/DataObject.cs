using System;
using System.Collections.Specialized;
using Interop = Melmedex.UI.Toolkit.QTC;
using Drawing = Melmedex.UI.Toolkit.QT.Drawing;
using Melmedex.UI.Toolkit.QT.CustomMarshalers;
using Melmedex.Utilities;
using System.Text.RegularExpressions;

namespace Melmedex.UI.Toolkit.QT
{
    /// <summary>
    /// Provides an abstraction for data transfer using the mime type system.
    /// </summary>
    public class DataObject : Interfaces.IDataObject
    {
        /// <summary>
        /// Zero marks disposal. Every public member except Dispose checks it through CheckDisposed.
        /// </summary>
        private IntPtr _pDataObject = System.IntPtr.Zero;
        private object _tag = null;

        /// <summary>
        /// Construct a DataObject.       
        /// </summary>
        public DataObject()
        {
            _pDataObject = Interop.DataObject.new_melviren_qt_DataObject();
        }

        /// <summary>
        /// Construct a DataObject based on existing native data object pointer.       
        /// </summary>
        internal DataObject(IntPtr pDataObject)
        {
            // Takes ownership of the pointer as given. Dispose deletes it, so it must not also be
            // deleted elsewhere.
            _pDataObject = pDataObject;
        }
        /// <summary>
        /// Sets/Returns the opaque type object.
        /// </summary>
        public object Tag
        {
            get
            {
                CheckDisposed();
                return _tag;
            }
            set
            {
                CheckDisposed();
                _tag = value;
            }
        }

        /// <summary>
        /// Returns true if the data object contains an image
        /// </summary>
        /// <returns>Boolean</returns>
        public bool ContainsImage()
        {
            CheckDisposed();
            bool returnVal;
            // The native call writes the answer through the out parameter.
            Interop.DataObject.melviren_qt_DataObject_getContainsImage(_pDataObject, out returnVal);
            return returnVal;
        }

        /// <summary>
        /// Returns true if the data object contains file paths to be dropped.
        /// </summary>
        /// <returns>Boolean</returns>
        public bool ContainsFileDropList()
        {
            CheckDisposed();
            bool returnVal;
            Interop.DataObject.melviren_qt_DataObject_getContainsFileDropList(_pDataObject, out returnVal);
            return returnVal;
        }

        /// <summary>
        /// Returns true if the data object contains a text string.
        /// </summary>
        /// <returns>Boolean</returns>
        public bool ContainsText()
        {
            CheckDisposed();
            bool returnVal;
            Interop.DataObject.melviren_qt_DataObject_getContainsText(_pDataObject, out returnVal);
            return returnVal;
        }

        /// <summary>
        /// Populates the data object with an image.
        /// </summary>
        /// <param name="image"></param>
        public void SetImage(Interfaces.Drawing.IImage image)
        {
            CheckDisposed();
            // A null image also fails this cast and throws ArgumentException.
            var qtImage = image as Drawing.Image;
            if (qtImage == null)
            {
                throw new System.ArgumentException("Type mismatch. Incorrect Image type.");
            }
            Interop.DataObject.melviren_qt_DataObject_setImage(_pDataObject, qtImage.InternalObject);


        }

        /// <summary>
        /// Populates the data object with a list of file paths.
        /// </summary>
        /// <param name="filePaths"></param>
        public void SetFileDropList(StringCollection filePaths)
        {
            CheckDisposed();
            // Copied into a plain array for the native call. A null collection throws here, and an
            // empty one sends an empty array.
            int count = filePaths.Count;
            string[] paths = new string[count];
            for (int i = 0; i < count; i++)
            {
                paths[i] = filePaths[i];
            }
            Interop.DataObject.melviren_qt_DataObject_setFileDropList(_pDataObject, paths);
        }

        /// <summary>
        /// Populates the data object with a text string.
        /// </summary>
        /// <param name="text"></param>
        public void SetText(string text)
        {
            CheckDisposed();
            Interop.DataObject.melviren_qt_DataObject_setText(_pDataObject, text);
        }

        /// <summary>
        /// Populates the data object with a data in any format.
        /// </summary>
        /// <param name="data"></param>
        public void SetData(object data)
        {
            CheckDisposed();
            // The format key is the runtime type's full name, for example "System.String". GetData
            // must be passed the same Type to find the data again.
            var format = data.GetType().ToString();
            // The managed object is marshaled to a native pointer before being handed to the data
            // object under that format key.
            System.IntPtr dataPtr = QT.CustomMarshalers.Object.MarshalManagedToNative(data);
            QT.CustomMarshalers.Object.CleanUpManagedData(data);
            Interop.DataObject.melviren_qt_DataObject_setData(_pDataObject, format, dataPtr);
        }

        /// <summary>
        /// Returns the allowed formats that this data object supports.
        /// </summary>
        /// <returns></returns>
        public string[] GetFormats()
        {
            CheckDisposed();
            System.IntPtr pFormats = Interop.DataObject.melviren_qt_DataObject_getFormats(_pDataObject);
            // The native buffer is freed right after it is copied into the managed array, so
            // pFormats must not be used afterwards.
            var formats = StringArray.MarshalNativeToManaged(pFormats) as string[];
            StringArray.CleanUpNativeData(pFormats);
            return formats;
        }

        /// <summary>
        /// Returns the image in the data object.
        /// </summary>
        /// <returns></returns>
        public Interfaces.Drawing.IImage GetImage()
        {
            CheckDisposed();
            // Each call returns a new Image wrapper around the native image.
            return new Drawing.Image(Interop.DataObject.melviren_qt_DataObject_getImageAsQImage(_pDataObject));
        }

        /// <summary>
        /// Returns the file paths list in the data object.
        /// </summary>
        /// <returns></returns>
        public StringCollection GetFileDropList()
        {
            CheckDisposed();
            System.IntPtr pList = Interop.DataObject.melviren_qt_DataObject_getFileDropList(_pDataObject);
            var list = StringArray.MarshalNativeToManaged(pList) as string[];
            StringArray.CleanUpNativeData(pList);
            StringCollection stringCollection = new StringCollection();
            for (int i = 0; i < list.Length; i++)
            {
                // Separators are converted for the current platform before the paths are returned.
                stringCollection.Add(FileSystem.ConvertPathSeparator(list[i]));
            }
            return stringCollection;
        }

        /// <summary>
        /// Returns the string in the data object.
        /// </summary>
        /// <returns></returns>

        public string GetText()
        {
            CheckDisposed();
            System.IntPtr pText = Interop.DataObject.melviren_qt_DataObject_getText(_pDataObject);
            // The native string is freed right after copying, so only the managed copy is used
            // from here on.
            string text = QT.CustomMarshalers.String.MarshalNativeToManaged(pText) as string;
            QT.CustomMarshalers.String.CleanUpNativeData(pText);
            // Line endings are normalized so callers always receive the platform's convention,
            // whatever the source wrote.
            text = NormalizeLineEndings(text);
            return text;
        }


        /// <summary>
        /// Gets the data in the specified format.
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        public object GetData(System.Type format)
        {
            CheckDisposed();
            // format.ToString() produces the same key that SetData stored under the object's
            // runtime type.
            System.IntPtr pData = Interop.DataObject.melviren_qt_DataObject_getData(_pDataObject, format.ToString());
            object data = QT.CustomMarshalers.Object.MarshalNativeToManaged(pData);
            QT.CustomMarshalers.Object.CleanUpManagedData(pData);
            return data;
        }

        public void Dispose()
        {
            // A second Dispose is a no-op instead of a second native delete.
            if (_pDataObject == System.IntPtr.Zero)
            {
                return;
            }

            Interop.DataObject.delete_melviren_qt_DataObject(_pDataObject);
            _pDataObject = System.IntPtr.Zero;
            _tag = null;
        }

        internal IntPtr InternalObject => _pDataObject;

        private void CheckDisposed()
        {
            if (_pDataObject == System.IntPtr.Zero)
            {
                // Every member that touches the native pointer throws once the object is disposed.
                throw new System.ObjectDisposedException(GetType().ToString());
            }
        }

        /// <summary>
        /// Normalizes all line endings in the input string to match the Windows convention (\r\n),
        /// or the Linux convention (\n), depending on the platform.
        /// </summary>
        private string NormalizeLineEndings(string input)
        {
            var normalizedInput = string.Empty;
            if (ApplicationConfiguration.DefaultConfiguration.IsUnix)
            {
                // On Unix, "a\r\nb" becomes "a\nb". A lone \r is left as it is.
                normalizedInput = input.Replace("\r\n", "\n");
            }
            else
            {
                // The negative lookbehind converts only a bare \n, so "a\nb\r\nc" becomes
                // "a\r\nb\r\nc" and the existing pair is not doubled.
                normalizedInput = Regex.Replace(input, @"(?<!\r)\n", "\r\n");
            }
            return normalizedInput;
        }
    }
}
