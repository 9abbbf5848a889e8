/*
 * Watches one directory tree and batches its file-system notifications into StandardEvents
 * published through the UI event manager. Watcher callbacks record the latest relevant change per
 * full path in separate file and directory maps under a shared lock, dropping temp files and
 * internal check directories. A one-second timer drains each map under the lock, turns the entries
 * into file or directory events, and publishes them outside the lock, files before directories.
 * The watcher raises nothing until SetFileSystemWatcher gets an existing directory, and
 * EventManager must be set before the timer finds anything to publish.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Melmedex.Core.Events;
using Melmedex.Utilities;
using System.ComponentModel;
using System.Timers;
using Melmedex.Core.Commands;
using System.Threading;


namespace Melmedex.UI
{

    /// <summary>
    /// This class fixes some glitch in .NET File System Watcher which sometimes gives extra events.
    /// </summary>
    public class FileSystemEventConsolidater
    {
        /// <summary>
        /// The single instance comes from the static field initializer; the getter only logs and
        /// returns it.
        /// </summary>
        internal static FileSystemEventConsolidater Instance
        {
            get
            {
                LogService.Debug("FSEC instance");
                return _instance;
            }
        }


        /// <summary>
        /// Builds the watcher and the timer but sets no path, so no events arrive until
        /// SetFileSystemWatcher enables raising.
        /// </summary>
        private FileSystemEventConsolidater()
        {
            LogService.Debug("Constructing FS event consolidator");

            LogService.Debug("Constructing System.IO.FileSystemWatcher");
            try
            {
                _fswatcher = new System.IO.FileSystemWatcher();
            }
            catch (Exception e)
            {
                LogService.Debug("Error from FSW: {0}", e.Message);
                LogService.Debug(Melmedex.Utilities.Diagnostics.FullExceptionTrace(e));
            }

            LogService.Debug("Configuring filter");
            // Size, LastWrite and CreationTime changes all surface as Changed events, which the
            // receiver folds into one modification per path.
            _fswatcher.NotifyFilter = (NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.CreationTime);
            // The "*" filter passes every file name.
            _fswatcher.Filter = "*";

            // This hook prevents exceptions calling the user function when trying to get CommandExecutionAllowed from another thread.
            _fswatcher.SynchronizingObject = new InvokeOnSameThread();

            LogService.Debug("Configuring events");
            _fswatcher.Changed += new FileSystemEventHandler(FileSystemChangeReceiver);
            _fswatcher.Created += new FileSystemEventHandler(FileSystemChangeReceiver);
            _fswatcher.Deleted += new FileSystemEventHandler(FileSystemChangeReceiver);
            _fswatcher.Renamed += new RenamedEventHandler(FileSystemRenameReceiver);

            LogService.Debug("Setting timer");
            // The interval is in milliseconds, so queued events are flushed about once a second,
            // and repeated notifications for one path within that window collapse into one event.
            _timer = new System.Timers.Timer(1000);
            _timer.Elapsed += new ElapsedEventHandler(OnTimeHandler);
            // With empty maps each tick does nothing, so the timer can run before any path is set.
            _timer.Enabled = true;

            // set timer regardless of whether tree is present or not
            LogService.Debug("Constructed FSEC");
        }

        private static FileSystemEventConsolidater _instance = new FileSystemEventConsolidater();

        /// <summary>
        /// Write-only; the timer handler publishes through this manager, so it must be assigned
        /// before events are queued.
        /// </summary>
        internal UIEventManager EventManager { set { _eventManager = value; } }

        /// <summary>
        /// Records Changed, Created and Deleted notifications. For a path that is an existing
        /// directory only creation is kept, in the directory map, and other notifications are
        /// dropped. For files, an entry already queued is replaced only by a Created or Deleted, so
        /// repeated Changed events collapse while a creation or deletion is never hidden by a later
        /// modification.
        /// </summary>
        private void FileSystemChangeReceiver(object sender, FileSystemEventArgs args)
        {
            lock (_eventSync)
            {
                LogService.Debug("***** FileSystemChangeReceiver: Received " + args.ChangeType + " event for "+args.Name);

                // Ignore temp files (i.e. starting with '~') since these are temporary files that get created and destroyed.
                string leafname = System.IO.Path.GetFileName(args.Name);
                if (leafname.IndexOf('~') == 0 || args.FullPath.ToUpperInvariant().EndsWith(".TMP"))
                    return;

                // Ignore internal check-test directories
                if (Melmedex.Utilities.FileSystem.IsInternalCheckDirectory(leafname))
                    return;

                // The check reads the disk now, so a directory that was just deleted no longer
                // exists and its Deleted event is queued as a file entry.
                if (System.IO.Directory.Exists(args.FullPath))
                {
                    if (args.ChangeType == WatcherChangeTypes.Created)
                        _dirEventMap[args.FullPath] = args;
                    else
                        LogService.Debug("***** FileSystemChangeReceiver: Directory exists");
                    return;
                }
                LogService.Debug("***** FileSystemChangeReceiver: Directory does not exist");
                // Example: Created then two Changed events for the same path within one tick leave
                // the Created entry, so one SystemFileCreated is published.
                if (!_fileEventMap.ContainsKey(args.FullPath) ||
                    args.ChangeType == WatcherChangeTypes.Created || args.ChangeType == WatcherChangeTypes.Deleted)
                    _fileEventMap[args.FullPath] = args;
            }
        }

        /// <summary>
        /// Handles renames. A renamed directory is queued as deletion of the old path and creation
        /// of the new one. A renamed file is stored with its RenamedEventArgs so the timer can
        /// report both paths, overwriting any entry already queued for the new path.
        /// </summary>
        private void FileSystemRenameReceiver(object sender, RenamedEventArgs args)
        {
            lock (_eventSync)
            {
                if (args.FullPath == null)
                {
                    LogService.Debug("FileSystemEventConsolidater.FileSystemRenameReceiver: no full path for old path {0}, ignoring", args.OldFullPath);
                    return;
                }

                string leafname = System.IO.Path.GetFileName(args.Name);
                // Ignore temp files (i.e. starting with '~') since these are temporary files that get created and destroyed.
                if (leafname == null || leafname.IndexOf('~') == 0 || args.FullPath.ToUpperInvariant().EndsWith(".TMP"))
                {
                    LogService.Debug("FileSystemEventConsolidater.FileSystemRenameReceiver: invalid filename {0} from Name argument {1} for old path {2}, ignoring",
                        leafname, args.Name, args.OldFullPath);
                    return;
                }

                if (System.IO.Directory.Exists(args.FullPath))
                {
                    // The "new way" of using Dependency Manager checks for empty folders too. A rename event causes the
                    // folder to disappear and reappear in the Dependency Manager Tree dialog. I don't think it causes recovery,
                    // but it does mean that selections are lost on simple rename.
                    // Renaming a folder must thus be communicated as deletion/creation of the folder.
                    if (args.OldFullPath == null)
                    {
                        LogService.Debug("FileSystemEventConsolidater.FileSystemRenameReceiver: no old path for renamed directory {0}, not registering deletion", args.FullPath);
                    }
                    else
                    {
                        // Only ChangeType of these args is read later, since the timer takes the
                        // path from the map key.
                        _dirEventMap[args.OldFullPath] = new FileSystemEventArgs(WatcherChangeTypes.Deleted, System.IO.Path.GetPathRoot(args.OldFullPath), args.OldName);
                    }

                    _dirEventMap[args.FullPath] = new FileSystemEventArgs(WatcherChangeTypes.Created, System.IO.Path.GetPathRoot(args.FullPath), args.Name);

                    return;
                }

                // Keyed by the new path; entries queued under the old path are left as they are.
                _fileEventMap[args.FullPath] = args;
            }
        }

        /// <summary>
        /// Latest pending change per full file path, drained and cleared by each timer tick.
        /// </summary>
        private Dictionary<string, FileSystemEventArgs> _fileEventMap = new Dictionary<string, FileSystemEventArgs>();
        /// <summary>
        /// Pending directory creations and deletions per full path, published after the file events
        /// of the same tick.
        /// </summary>
        private Dictionary<string, FileSystemEventArgs> _dirEventMap = new Dictionary<string, FileSystemEventArgs>();

        /// <summary>
        /// Guards both maps between the watcher callbacks and the timer.
        /// </summary>
        private object _eventSync = new object();
        /// <summary>
        /// Held for a whole tick, so a tick that starts while the previous one is still publishing
        /// returns at once rather than running alongside it.
        /// </summary>
        private object _inTimer = new object();
        private UIEventManager _eventManager;
        private System.IO.FileSystemWatcher _fswatcher;
        private System.Timers.Timer _timer;

        /// <summary>
        /// File events are copied out and the map cleared under the lock, then published with
        /// PublishAndWait outside it, so watcher callbacks are not blocked while publishing;
        /// directory events follow the same way. Changes that arrive meanwhile wait for the next
        /// tick.
        /// </summary>
        private void OnTimeHandler(object sender, ElapsedEventArgs args)
        {
            if (!Monitor.TryEnter(_inTimer))
                return;

            try
            {
                List<Melmedex.Core.Events.StandardEvent> fileEventList = new List<Melmedex.Core.Events.StandardEvent>();
                lock (_eventSync)
                {
                    if (_fileEventMap.Count > 0)
                    {
                        foreach (var keyValuePair in _fileEventMap)
                        {
                            string fileFullPath = keyValuePair.Key;
                            FileSystemEventArgs fileEventArgs = keyValuePair.Value;
                            if (fileEventArgs != null)
                            {
                                Melmedex.Core.Events.StandardEvent file_event;

                                // A rename also carries OldFullPath when the stored args are
                                // RenamedEventArgs.
                                if (fileEventArgs.ChangeType == WatcherChangeTypes.Renamed)
                                {
                                    file_event = new StandardEvent("SystemFileRenamed", "File", "FileSystem");
                                    file_event.AddData("FullPath", fileFullPath);
                                    RenamedEventArgs renamedEventArgs = fileEventArgs as RenamedEventArgs;
                                    if (renamedEventArgs != null)
                                        file_event.AddData("OldFullPath", renamedEventArgs.OldFullPath);
                                    fileEventList.Add(file_event);
                                }
                                else
                                {
                                    // Changed, and any type other than Created or Deleted, is
                                    // reported as a modification.
                                    string file_event_type = "SystemFileModified";
                                    if (fileEventArgs.ChangeType == WatcherChangeTypes.Deleted)
                                        file_event_type = "SystemFileDeleted";
                                    else if (fileEventArgs.ChangeType == WatcherChangeTypes.Created)
                                        file_event_type = "SystemFileCreated";

                                    file_event = new StandardEvent(file_event_type, "File", "FileSystem");
                                    file_event.AddData("FullPath", fileFullPath);
                                    fileEventList.Add(file_event);
                                }
                            }
                        }
                        _fileEventMap.Clear();
                    }
                }

                foreach (Melmedex.Core.Events.StandardEvent fileEvent in fileEventList)
                {
                    _eventManager.PublishAndWait(fileEvent);
                }

                List<Melmedex.Core.Events.StandardEvent> dirEventList = new List<Melmedex.Core.Events.StandardEvent>();
                lock (_eventSync)
                {
                    if (_dirEventMap.Count > 0)
                    {
                        foreach (var keyValuePair in _dirEventMap)
                        {
                            string dirFullPath = keyValuePair.Key;
                            FileSystemEventArgs dirEventArgs = keyValuePair.Value;
                            if (dirEventArgs != null)
                            {
                                // Any change type other than Created is reported as a deletion.
                                var dirEvent = new Melmedex.Core.Events.StandardEvent(dirEventArgs.ChangeType == WatcherChangeTypes.Created ? "SystemDirectoryCreated" : "SystemDirectoryDeleted", "File", "FileSystem");
                                dirEvent.AddData("FullPath", dirFullPath);
                                dirEventList.Add(dirEvent);
                            }
                        }
                        _dirEventMap.Clear();
                    }
                }

                foreach (Melmedex.Core.Events.StandardEvent dirEvent in dirEventList)
                {
                    _eventManager.PublishAndWait(dirEvent);
                }

            }
            finally
            {
                // Released in finally, so a failure while publishing does not block later ticks.
                Monitor.Exit(_inTimer);
            }
        }
        /// <summary>
        /// Points the watcher at dir, including subdirectories, and starts both the watcher and the
        /// timer. A missing directory stops both instead, and any entries still queued wait until
        /// the timer is enabled again.
        /// </summary>
        internal void SetFileSystemWatcher(string dir)
        {
            if (System.IO.Directory.Exists(dir))
            {
                _fswatcher.Path = dir;
                _fswatcher.IncludeSubdirectories = true;
                _fswatcher.EnableRaisingEvents = true;
                _timer.Enabled = true;
            }
            else
            {
                _timer.Enabled = false;
                _fswatcher.EnableRaisingEvents = false;
                _fswatcher.IncludeSubdirectories = false;
            }
        }



        /// <summary>
		/// Override for the Framework.InvokeOnSameThread class which doesn't need a SynchronizationContext to do the work.
        /// </summary>
        private class InvokeOnSameThread : ISynchronizeInvoke
        {
            /// <summary>
            /// Calls the delegate synchronously on the calling thread, with no marshalling to
            /// another thread.
            /// </summary>
            public object Invoke(Delegate method, object[] args)
            {
                return method.DynamicInvoke(args);
            }

            /// <summary>
            /// The delegate has already run when this returns, so there is no asynchronous result
            /// to hand back.
            /// </summary>
            public IAsyncResult BeginInvoke(Delegate method, object[] args)
            {
                this.Invoke(method, args);
                return null;
            }

            public object EndInvoke(IAsyncResult result)
            {
                return null;
            }

            /// <summary>
            /// Always false, which tells the watcher it may call handlers directly.
            /// </summary>
            public bool InvokeRequired
            {
                get
                {
                    return false;
                }
            }
        }
    }
}
