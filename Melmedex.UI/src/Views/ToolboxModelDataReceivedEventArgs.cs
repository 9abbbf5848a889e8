namespace Melmedex.UI.Views
{
    /// <summary>
    /// Generic argument that contains data received from the UI event.
    /// </summary>
    public class ToolboxModelDataReceivedEventArgs
    {
        private object _data;

        /// <summary>
        /// The data is kept as passed, which may be null.
        /// </summary>
        public ToolboxModelDataReceivedEventArgs(object data)
        {
            _data = data;
        }

        /// <summary>
        /// Data received with the UI event.
        /// </summary>
        public object Data
        {
            get { return _data; }
        }
    }
}
