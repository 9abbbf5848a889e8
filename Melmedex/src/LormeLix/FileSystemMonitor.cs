/*
 * Wraps a FileSystemWatcher so callers get created, renamed, deleted and changed notifications,
 * and watcher errors, through two events of its own. Every constructor chains down to the
 * single-argument one, which calls Reset to build the watcher and attach a handler for each change
 * type flagged in the watching mask, plus the error handler. Path, filter, notify filter and
 * subdirectory settings live in fields and are copied onto the watcher only by Start, so changes
 * to them take effect at the next Start. Each handler records the event in the Current and Old
 * fields, then raises FileSystemChanged with arguments built from those fields.
 */
#region Using directives

using System;
using System.IO;

#endregion
namespace LormeLix
{
    #region FileSystemErrorEventArgs
    /// <summary>
    /// Carries an exception from the watcher's Error event to FileSystemErrorOccured subscribers,
    /// who read it through the inherited GetException.
    /// </summary>
    public class FileSystemErrorEventArgs : ErrorEventArgs
    {
        public FileSystemErrorEventArgs(Exception e)
            : base(e)
        {

        }
    }

    #endregion

    #region FileSystemChangedEventArgs

    /// <summary>
    /// Read-only snapshot of one file-system change; the Old values are filled only for renames and
    /// are empty strings for the other change types.
    /// </summary>
    public class FileSystemChangedEventArgs : EventArgs
    {
        #region Members

        string _name = string.Empty;
        string _path = string.Empty;
        string _oldPath = string.Empty;
        string _oldName = string.Empty;
        WatcherChangeTypes _changedType;

        #endregion
        /// <summary>
        /// Parameters run name, path, oldPath, oldName, so the old path comes before the old name,
        /// unlike the property order; the monitor's handlers pass them in this order.
        /// </summary>
        public FileSystemChangedEventArgs(string name, string path, string oldPath, string oldName, WatcherChangeTypes changeType)
        {
            _path = path;
            _name = name;
            _oldName = oldName;
            _oldPath = oldPath;
            _changedType = changeType;
        }

        #region Properties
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

        #endregion


    }
    #endregion

    #region FileSystemMonitor

    public class FileSystemMonitor : IDisposable
    {
        #region Members
        /// <summary>
        /// Defaults for shorter constructors; Reset builds the watcher from these values before any
        /// longer constructor body overwrites them.
        /// </summary>
        private string _rootPath = ".";
        private string _filter = "*.*";
        private NotifyFilters _nofityFilter = NotifyFilters.FileName | NotifyFilters.LastWrite;
        /// <summary>
        /// Details of the most recent handled event; each handler overwrites all five fields, so
        /// they describe only the last change.
        /// </summary>
        private string _currentName = string.Empty;
        private string _currentPath = string.Empty;
        private string _oldPath = string.Empty;
        private string _oldName = string.Empty;
        /// <summary>
        /// Mask of change types to forward; Reset reads it once during construction and there is no
        /// setter, so handlers never change afterwards.
        /// </summary>
        private WatcherChangeTypes _watchingChangeType = WatcherChangeTypes.Changed;
        private WatcherChangeTypes _currentChangedType;

        private FileSystemWatcher _watcher;

        private bool _includeSubDirectories;

        #endregion

        #region Events

        public delegate void FileSystemChangedEventHandler(object sender, FileSystemChangedEventArgs args);
        public delegate void FileSystemErrorEventHandler(object sender, FileSystemErrorEventArgs args);

        public event FileSystemChangedEventHandler FileSystemChanged;
        public event FileSystemErrorEventHandler FileSystemErrorOccured;
        #endregion

        /// <summary>
        /// The mask is set before Reset because Reset attaches handlers by it; every longer
        /// constructor chains here first, so the watcher exists once construction finishes.
        /// </summary>
        public FileSystemMonitor(WatcherChangeTypes watchingChangeType)
        {
            _watchingChangeType = watchingChangeType;
            Reset();
        }

        public FileSystemMonitor(WatcherChangeTypes watchingChangeType,
            NotifyFilters nofityFilter)
            : this(watchingChangeType)
        {
            _nofityFilter = nofityFilter;
        }

        public FileSystemMonitor(WatcherChangeTypes watchingChangeType,
            NotifyFilters nofityFilter, string path)
            : this(watchingChangeType, nofityFilter)
        {
            _rootPath = path;
        }

        public FileSystemMonitor(WatcherChangeTypes watchingChangeType,
            NotifyFilters nofityFilter, string path, string filter)
            : this(watchingChangeType, nofityFilter, path)
        {
            _filter = filter;
        }

        public FileSystemMonitor(WatcherChangeTypes watchingChangeType,
            NotifyFilters nofityFilter, string path, string filter, bool includeSubDirectories)
            : this(watchingChangeType, nofityFilter, path, filter)
        {
            _includeSubDirectories = includeSubDirectories;
        }

        #region Properties
        public string RootPath
        {
            set { _rootPath = value; }
            get { return _rootPath; }
        }

        public string Filter
        {
            set { _filter = value; }
            get { return _filter; }
        }

        public NotifyFilters NotifyFilters
        {
            set { _nofityFilter = value; }
            get { return _nofityFilter; }
        }

        public bool IncludeSubDirectories
        {
            set { _includeSubDirectories = value; }
            get { return _includeSubDirectories; }
        }

        /// <summary>
        /// Reflects the watcher's EnableRaisingEvents flag, which Start sets and Stop clears.
        /// </summary>
        public bool IsStarted
        {
            get { return _watcher.EnableRaisingEvents; }
        }

        public string CurrentName
        {
            get { return _currentName; }
        }

        public string CurrentPath
        {
            get { return _currentPath; }
        }

        public string OldName
        {
            get { return _oldName; }
        }

        public string OldPath
        {
            get { return _oldPath; }
        }

        public WatcherChangeTypes CurrentChangedType
        {
            get { return _currentChangedType; }
        }

        public WatcherChangeTypes WatchingChangeType
        {
            get { return _watchingChangeType; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies the stored settings onto the watcher before enabling events, because the watcher
        /// built by Reset still holds the default path and filter when a longer constructor or the
        /// setters supplied others. If the root directory does not exist it throws
        /// InvalidOperationException and leaves the watcher unchanged.
        /// </summary>
        public void Start()
        {
            if (Directory.Exists(_rootPath))
            {
                _watcher.Path = _rootPath;
                _watcher.Filter = _filter;
                _watcher.NotifyFilter = _nofityFilter;
                _watcher.IncludeSubdirectories = _includeSubDirectories;
                _watcher.EnableRaisingEvents = true;
            }
            else
            {
                throw new InvalidOperationException("Directory must exit in order to monitor it.");
            }
        }

        /// <summary>
        /// Only disables event raising; the watcher and its handlers stay attached, so a later
        /// Start resumes monitoring.
        /// </summary>
        public void Stop()
        {
            _watcher.EnableRaisingEvents = false;
        }

        /// <summary>
        /// Blocks the calling thread until the watcher reports a change of the given type and
        /// returns its details.
        /// </summary>
        public WaitForChangedResult WaitForChanged(WatcherChangeTypes changedType)
        {
            return _watcher.WaitForChanged(changedType);
        }

        /// <summary>
        /// Gives up after timeout milliseconds, in which case the result's TimedOut is true.
        /// </summary>
        public WaitForChangedResult WaitForChanged(WatcherChangeTypes changedType, int timeout)
        {
            return _watcher.WaitForChanged(changedType, timeout);
        }

        #endregion

        #region IDisposable

        #region Members

        /// <summary>
        /// Guards Dispose(bool) so repeated Dispose calls release the watcher only once.
        /// </summary>
        bool disposed = false;

        #endregion

        #region Methods

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only when Dispose was never called; passes false so the watcher, itself a managed
        /// object that may already be finalized, is not touched.
        /// </summary>
        ~FileSystemMonitor()
        {
            Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                _watcher.Dispose();
            }
            disposed = true;
        }

        #endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// The watcher built here raises nothing until Start enables it. Each flag is tested
        /// separately, so a mask of Created | Deleted attaches only OnCreated and OnDeleted, and
        /// renames and content changes go unreported.
        /// </summary>
        void Reset()
        {
            _watcher = new FileSystemWatcher(_rootPath, _filter);

            if ((WatchingChangeType & WatcherChangeTypes.Created) == WatcherChangeTypes.Created)
            {
                _watcher.Created += new FileSystemEventHandler(OnCreated);
            }

            if ((WatchingChangeType & WatcherChangeTypes.Renamed) == WatcherChangeTypes.Renamed)
            {
                _watcher.Renamed += new RenamedEventHandler(OnRenamed);
            }
            if ((WatchingChangeType & WatcherChangeTypes.Deleted) == WatcherChangeTypes.Deleted)
            {
                _watcher.Deleted += new FileSystemEventHandler(OnDeleted);
            }

            if ((WatchingChangeType & WatcherChangeTypes.Changed) == WatcherChangeTypes.Changed)
            {
                _watcher.Changed += new FileSystemEventHandler(OnChanged);
            }

            // Attached regardless of the mask, so watcher failures reach any
            // FileSystemErrorOccured subscribers.
            _watcher.Error += new ErrorEventHandler(OnError);
        }

        /// <summary>
        /// Raises only when a handler is subscribed, since invoking a null delegate would throw;
        /// subclasses can override it to intercept changes.
        /// </summary>
        protected virtual void SignalChanged(FileSystemChangedEventArgs e)
        {
            if (FileSystemChanged != null)
            {
                FileSystemChanged(this, e);
            }
        }

        protected virtual void SignalError(FileSystemErrorEventArgs e)
        {
            if (FileSystemErrorOccured != null)
            {
                FileSystemErrorOccured(this, e);
            }
        }
        #endregion

        #region Events


        /// <summary>
        /// Old values are cleared so names from an earlier rename do not carry into this event.
        /// </summary>
        private void OnCreated(object source, FileSystemEventArgs e)
        {
            _currentName = e.Name;
            _currentPath = e.FullPath;
            _oldName = string.Empty;
            _oldPath = string.Empty;
            _currentChangedType = WatcherChangeTypes.Created;
            SignalChanged(new FileSystemChangedEventArgs(_currentName,
                _currentPath, _oldPath, _oldName, _currentChangedType));
        }

        /// <summary>
        /// Only renames fill the Old fields, from the watcher's previous name and full path, while
        /// Name and FullPath hold the new ones.
        /// </summary>
        private void OnRenamed(object source, RenamedEventArgs e)
        {
            _currentName = e.Name;
            _currentPath = e.FullPath;
            _oldName = e.OldName;
            _oldPath = e.OldFullPath;
            _currentChangedType = WatcherChangeTypes.Renamed;
            SignalChanged(new FileSystemChangedEventArgs(_currentName,
               _currentPath, _oldPath, _oldName, _currentChangedType));
        }

        private void OnDeleted(object source, FileSystemEventArgs e)
        {
            _currentName = e.Name;
            _currentPath = e.FullPath;
            _oldName = string.Empty;
            _oldPath = string.Empty;
            _currentChangedType = WatcherChangeTypes.Deleted;
            SignalChanged(new FileSystemChangedEventArgs(_currentName,
                _currentPath, _oldPath, _oldName, _currentChangedType));
        }

        private void OnChanged(object source, FileSystemEventArgs e)
        {
            _currentName = e.Name;
            _currentPath = e.FullPath;
            _oldName = string.Empty;
            _oldPath = string.Empty;
            _currentChangedType = WatcherChangeTypes.Changed;
            SignalChanged(new FileSystemChangedEventArgs(_currentName,
                _currentPath, _oldPath, _oldName, _currentChangedType));
        }

        /// <summary>
        /// Takes the watcher's exception and rewraps it in the monitor's own argument type before
        /// raising the error event.
        /// </summary>
        private void OnError(object source, ErrorEventArgs e)
        {
            SignalError(new FileSystemErrorEventArgs(e.GetException()));
        }

        #endregion
    }

    #endregion
}
