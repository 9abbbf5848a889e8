using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Provides methods for placing data on the clipboard.
    /// </summary>
    public static class Clipboard
    {
        /// <summary>
        /// Created on first use and then shared by every caller for the life of the process.
        /// </summary>
        private static IClipboard _staticInstance;

        /// <summary>
        /// Retrieves the object currently stored on the Clipboard.
        /// </summary>
        /// <returns>An <see cref="DataObject"/> representing the object currently stored on the clipboard, or null if there is no data on the clipboard.</returns>
        public static DataObject GetDataObject()
        {
            CheckForStaticInstance();

            // Each call wraps the platform object in a new DataObject.
            return new DataObject(_staticInstance.GetDataObject());
        }

        /// <summary>
        /// Replaces the data currently on the Clipboard with the specified data.
        /// </summary>
        /// <param name="value">The data to place on the Clipboard.</param>
        public static void SetDataObject(DataObject value)
        {
            CheckForStaticInstance();

            _staticInstance.SetDataObject(value.InternalObject);
        }

        private static void CheckForStaticInstance()
        {
            if (_staticInstance == null)
            {
                _staticInstance = UIFactory.newClipboard();
            }
        }
    }
}
