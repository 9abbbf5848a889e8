/*
 * Two event-argument types for file-system notifications: one wraps an exception as an error
 * event, the other carries a change's kind together with its current and previous name and path,
 * all set once by the constructor and read-only afterwards.
 */
using System;
using System.IO;

namespace Melmedex.Utilities
{
    public class FileSystemErrorEventArgs : ErrorEventArgs
    {
        public FileSystemErrorEventArgs(Exception e) : base(e)
        {
        }
    }

    public class FileSystemChangedEventArgs : EventArgs
    {
        /// <summary>
        /// These fields start as empty strings and the default change type, but the constructor
        /// overwrites each one, so a null argument stays null.
        /// </summary>
        private WatcherChangeTypes _changedType = default(WatcherChangeTypes);
        private string _name = string.Empty;
        private string _path = string.Empty;

        private string _oldPath = string.Empty;
        private string _oldName = string.Empty;

        public FileSystemChangedEventArgs(string name, string path, string oldPath, string oldName, WatcherChangeTypes changeType)
        {
            _path = path;
            _name = name;
            _oldName = oldName;
            _oldPath = oldPath;
            _changedType = changeType;
        }

        public string Name
        {
            get { return _name; }
        }

        public string OldName
        {
            get { return _oldName; }
        }

        public string Path
        {
            get { return _path; }
        }

        public string OldPath
        {
            get { return _oldPath; }
        }

        public WatcherChangeTypes ChangedType
        {
            get { return _changedType; }
        }
    }
}
