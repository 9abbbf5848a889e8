using Melmedex.UI.Toolkit;
using Microsoft.Win32;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// Interface defining methods to support persisting of simple UI properties
    /// </summary>
    internal interface IPersistenceSupport
    {
        /// <summary>
        /// When false, the registry methods are expected to do nothing; viewName keys the stored
        /// values per view.
        /// </summary>
        bool EnablePersistance { get; }

        void InitFromRegistry(string viewName);

        void SaveToRegistry(string viewName);
    }
}
