using System.IO;
using Melmedex.Core.Messaging;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI
{
    /// <summary>
    /// Small helpers shared by views and property actions: the browse dialogs, the text of a
    /// message's source, and the UI's simple cache.
    /// </summary>
    internal static class UIUtilities
    {
        /// <summary>What a browse dialog hands back: cancelled, or the path chosen.</summary>
        internal class BrowseResult
        {
            public bool UserCancelled;
            public string SelectedPath;
        }

        private static readonly SimpleCache _simpleCache = new SimpleCache();

        internal static void ClearSimpleCache()
        {
            _simpleCache.Clear();
        }

        /// <summary>The text that names a message's source; empty when it has none.</summary>
        internal static string GetSourceCoordinate(ObjectReference source)
        {
            return source == null ? string.Empty : source.ToString();
        }

        /// <summary>Browses for a folder; with startAtCurrent the dialog opens at currentPath.</summary>
        internal static BrowseResult ShowFolderBrowserDialog(string currentPath, bool startAtCurrent)
        {
            string selected;
            DialogResult result = FolderBrowserDialog.ShowFolderBrowserDialog((Window)null, startAtCurrent ? currentPath : null, out selected);
            return new BrowseResult { UserCancelled = result != DialogResult.OK, SelectedPath = selected };
        }

        /// <summary>Browses for a file to open; with startAtCurrent the dialog opens in the folder of currentPath.</summary>
        internal static BrowseResult ShowOpenFileDialog(string title, bool startAtCurrent, string initialFileName, string currentPath, string filter)
        {
            string initialDirectory = null;
            if (startAtCurrent && !string.IsNullOrEmpty(currentPath))
                initialDirectory = Directory.Exists(currentPath) ? currentPath : Path.GetDirectoryName(currentPath);
            string selected;
            int filterIndex;
            DialogResult result = FileDialog.ShowOpenDialog((Window)null, initialDirectory, filter, 0, out selected, out filterIndex, title, initialFileName);
            return new BrowseResult { UserCancelled = result != DialogResult.OK, SelectedPath = selected };
        }
    }
}
