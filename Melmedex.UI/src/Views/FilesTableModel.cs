/*
 * Builds the rows and cells of a table that lists project files. The listing merges registered
 * file entities returned by a backend query with untracked files found on disk under the project
 * files directory, keyed by a normalized path key. GetRows rebuilds the file set under a lock
 * while the model is active and tags each row with either the file's data reference or its path
 * key. GetCellData resolves that tag back to a FileRecord and lazily creates and caches one cell
 * per column. Subscribed handlers forward file system and project events to the Handle methods,
 * which edit the file, reference and cell dictionaries incrementally and notify the view. While a
 * full regeneration is pending, those methods return early.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Melmedex.Core;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.Events;
using Melmedex.Core.FileManagement;
using Melmedex.Core.FileManagement.Queries;
using Melmedex.Core.Locale;
using Melmedex.Core.Messaging;

using Melmedex.UI.Standard;
using Melmedex.UI.Toolkit;
using Melmedex.Utilities;
using Palette = Melmedex.Utilities.Palette;

using UT = Melmedex.Utilities.Table;

namespace Melmedex.UI.Views
{
    public class FilesTableModel : TableModel
    {
        #region Special File Record for UI

        /// <summary>
        /// Per-file row state: the on-disk location, the data reference when registered (null for
        /// untracked disk files), and the backend property bag (null when there is none). It also
        /// holds the computed type name and label used for filtering and the Type column, and a
        /// dirty flag that makes GetCellData re-query properties before building cells.
        /// </summary>
        public class FileRecord
        {
            /// <summary>
            /// The table row last assigned to this file by GetRows or AddFile; update and delete
            /// events are raised against it.
            /// </summary>
            public UT.Row Row;
            public string LocalLocation;
            public DataReference FileReference;
            public IDictionary<string, object> Properties;

            public string TypeName;
            public string TypeLabel;

            /// <summary>
            /// Set by AddFile, UpdateFile and HandleFileAssociationChanged. It is cleared by
            /// RefreshFileProperties unless the entity was not found, so a failed refresh is
            /// retried on the next GetCellData.
            /// </summary>
            public bool IsDirty;

            public string DisplayLocation
            {
                get
                {
                    // Untracked files (no property bag) and local registered files fall back to
                    // the on-disk path; only repository files report a separate display location.
                    // A non-null bag is expected to hold an "IsRepositoryFile" boolean, since it
                    // is cast directly.
                    if (Properties == null || (bool) Properties["IsRepositoryFile"] == false)
                        return LocalLocation;
                    return (string) Properties["DisplayLocation"];
                }
            }
        }

        #endregion

        #region Fields

        internal static FilesTableModel Instance = null;
        /// <summary>
        /// Created with this model; VisibleByType passes each file's type name and label to it and
        /// uses its answer to decide whether a row is shown.
        /// </summary>
        internal readonly FileTypeFilterModel FileTypeFilter;

        /// <summary>
        /// These indexes match the positions in ColumnNames, the Tag that CreateColumn stores on
        /// each column, and the keys of each file's cell dictionary, so they must change together.
        /// </summary>
        public const int COLUMN_INDEX_NAME = 0;
        public const int COLUMN_INDEX_COORD = 1;
        public const int COLUMN_INDEX_SIZE = 2;
        public const int COLUMN_INDEX_TYPE = 3;
        public const int COLUMN_INDEX_TIME = 4;
        public const int COLUMN_INDEX_LOCATION = 5;

        /// <summary>
        /// Must equal the number of labels in ColumnNames, because CreateColumnHeaderCell indexes
        /// that array for 0..ColumnCount-1.
        /// </summary>
        private const int ColumnCount = 6;

        /// <summary>
        /// Labels are only marked for translation here; CreateColumnHeaderCell formats them through
        /// Message.Format when the header cells are first built.
        /// </summary>
        private static string COLUMN_LABEL_NAME = Message.MarkAsTranslatable("Name");
        private static string COLUMN_LABEL_COORD = Message.MarkAsTranslatable("Cell ID");
        private static string COLUMN_LABEL_SIZE = Message.MarkAsTranslatable("Size");
        private static string COLUMN_LABEL_TYPE = Message.MarkAsTranslatable("Type");
        private static string COLUMN_LABEL_TIME = Message.MarkAsTranslatable("Date Modified");
        private static string COLUMN_LABEL_LOCATION = Message.MarkAsTranslatable("Location");

        private static string[] ColumnNames = new string[]                                         
            {
                COLUMN_LABEL_NAME,
                COLUMN_LABEL_COORD,
                COLUMN_LABEL_SIZE,
                COLUMN_LABEL_TYPE,
                COLUMN_LABEL_TIME,   
                COLUMN_LABEL_LOCATION,
            };


        private List<UT.Column> _columns;
        /// <summary>
        /// Static, so header cells are built once and shared by every instance of this model.
        /// </summary>
        private static Dictionary<int, TableCellInfo> _columnHeaders = null;

        /// <summary>
        /// Guards the Active setter so that subscribing or unsubscribing runs once per real state
        /// change.
        /// </summary>
        private object _eventSync = new object();
        private bool _active = false;
        /// <summary>
        /// Holds the file event handlers added in the constructor; Start and Suspend switch them on
        /// and off as a group.
        /// </summary>
        private ExclusiveEventObserver<FileViewEventHandlerBase> _observerSubscriber = new ExclusiveEventObserver<FileViewEventHandlerBase>(false);

        /// <summary>
        /// Serializes the rebuild of _allFiles in GetRows with cell creation in GetCellData and
        /// with HandleCreatedSystemFile.
        /// </summary>
        private object _refreshSync = new object();
        /// <summary>
        /// Starts true so the first active GetRows clears every cache. While it is true the Handle
        /// methods ignore incremental events, because the next GetRows rebuilds everything anyway.
        /// </summary>
        private bool _needRegen = true;
        /// <summary>
        /// Keyed by FileSystem.PathKey of the file path; enumeration order of this dictionary is
        /// the row order GetRows produces.
        /// </summary>
        private Dictionary<string, FileRecord> _allFiles = new Dictionary<string, FileRecord>();
        /// <summary>
        /// Maps a registered file's data reference to its path key, so rows tagged with a reference
        /// can find their FileRecord.
        /// </summary>
        private Dictionary<DataReference, string> _pathByReference = new Dictionary<DataReference, string>();
        /// <summary>
        /// Path key, then column index, then cell. Cells are created lazily by
        /// GetOrCreateCellForFile and removed per column or per file to force a rebuild on next
        /// access.
        /// </summary>
        private Dictionary<string, Dictionary<int, TableCellInfo>> _allCells = new Dictionary<string, Dictionary<int, TableCellInfo>>();

        /// <summary>
        /// Set by GatherAllFiles. FillLocationCell uses it to shorten Location text, and
        /// HandleCreatedSystemFile uses it to decide whether an unknown new file belongs in the
        /// table.
        /// </summary>
        private static string _projectFilesDirectory;
        /// <summary>
        /// Static caches shared across instances, both cleared by RegenCellsIfNeeded.
        /// _cachedSystemByDir is also cleared when the coordinate map changes.
        /// </summary>
        private static Dictionary<string, DataReference> _cachedFileTypeByPath = new Dictionary<string, DataReference>();
        private static Dictionary<string, string> _cachedSystemByDir = new Dictionary<string, string>();

        #endregion

        #region Construtor

        /// <summary>
        /// The project transition and replacement handlers receive this model at construction. The
        /// file event handlers are collected in _observerSubscriber so they can be started and
        /// suspended together.
        /// </summary>
        public FilesTableModel()
        {
            Label = " ";

            FileTypeFilter = new FileTypeFilterModel(this);

            // Create observer of project transition
            ProjectTransitionHandler projectTransitionHandler = new ProjectTransitionHandler(this);
            ProjectReplacedHandler projectReplacedHandler = new ProjectReplacedHandler(this);

            // Create observers of system file events
            _observerSubscriber.Add(new SystemFileModifiedHandler(this));
            _observerSubscriber.Add(new SystemFileDeletedHandler(this));
            _observerSubscriber.Add(new SystemFileCreatedHandler(this));
            _observerSubscriber.Add(new SystemFileRenamedHandler(this));

            _observerSubscriber.Add(new FileRegisteredHandler(this));
            _observerSubscriber.Add(new FileUnregisteredHandler(this));
            _observerSubscriber.Add(new FileMovedHandler(this));
            _observerSubscriber.Add(new FileRenamedHandler(this));
            _observerSubscriber.Add(new FileRelinkedHandler(this));
            _observerSubscriber.Add(new FileAssociationChangedHandler(this));

            _observerSubscriber.Add(new CoordinateMapChangedHandler(this));
            _observerSubscriber.Add(new FileUsedLocalCopyHandler(this));
            
            // UI state and model data live with the workspace and are persisted;
            // AdjustSavedUIState supplies column defaults when the saved lists are empty.
            UIStateOption = ViewModelUIStateLifeSpanEnum.WorkspaceAndPersist;
            ModelDataUIOption = ViewModelUIStateLifeSpanEnum.WorkspaceAndPersist;
        }

        #endregion

        #region Override

        /// <summary>
        /// Activation by a view only re-runs subscription, and SubscribeAllFileEventObservers
        /// returns at once unless Active is already true.
        /// </summary>
        public override void OnActivated(View view, bool explicitelyActivated)
        {
            SubscribeAllFileEventObservers();
        }

        /// <summary>
        /// Deactivation by a view unsubscribes without changing Active, so a later OnActivated
        /// resubscribes if Active is still true.
        /// </summary>
        public override void OnDeactivated(View view, bool explicitelyDeactivated)
        {
            UnsubscribeAllFileEventObservers();
        }

        #endregion

        #region Active / File Event Observers

        /// <summary>
        /// Assigning the current value does nothing; a real change subscribes or unsubscribes while
        /// _eventSync is held.
        /// </summary>
        internal bool Active
        {
            get { return _active; }

            set
            {
                lock (_eventSync)
                {
                    if (_active == value)
                        return;

                    _active = value;

                    if (_active == true)
                        SubscribeAllFileEventObservers();
                    else
                        UnsubscribeAllFileEventObservers();
                }
            }
        }

        /// <summary>
        /// Marks a full regeneration without clearing the type filter, so events missed while
        /// inactive are covered by the next GetRows. It then points the shared file system watcher
        /// at the project files directory and starts the handlers.
        /// </summary>
        private void SubscribeAllFileEventObservers()
        {
            if (Active == false)
                return;

            // Regenerate all files from memory and refresh all rows
            MarkNeedRegen(false);

            // Set project files folder, created if not existing.
            var path = UIManager.Instance.Kernel.Project.FileManager.GetProjectFilePath();
            // With no project file path there is no project files directory to watch, and the
            // watcher setting is left unchanged.
            if (!String.IsNullOrEmpty(path))
            {
                FileSystemEventConsolidater.Instance.SetFileSystemWatcher(FileManager.GetProjectFilesDirectory(path));
            }

            // Start system file watcher
            _observerSubscriber.Start();
        }

        /// <summary>
        /// The shared watcher is cleared first, then the handlers are suspended.
        /// </summary>
        private void UnsubscribeAllFileEventObservers()
        {
            // Clear system file watcher
            FileSystemEventConsolidater.Instance.SetFileSystemWatcher(null);

            // Stop system file watcher
            _observerSubscriber.Suspend();
        }

        #endregion

        #region Columns

        /// <summary>
        /// Columns are built on the first call and cached. MarkColumnDirty, UpdateFile and
        /// HandleFileAssociationChanged index _columns, so they need GetColumns to have been called
        /// first.
        /// </summary>
        public override List<UT.Column> GetColumns()
        {
            if (_columns == null)
            {
                _columns = new List<UT.Column>();
                for (int i = 0; i < ColumnCount; ++i)
                {
                    _columns.Add(CreateColumn(i));
                }

                // specify first column as Row Header
                _columns[COLUMN_INDEX_NAME].Style = UT.Column.ColumnStyle.RowHeader;

            }
            return _columns;
        }

        /// <summary>
        /// Column labels come from IDManager's alphabetic labels, and Tag holds the index that
        /// GetCellData casts back to int. Size and time use the custom sorting method, which this
        /// model serves through QueryCellData and Compare on raw values rather than display text.
        /// </summary>
        private UT.Column CreateColumn(int index)
        {
            var result = new UT.Column(IDManager.GetAlphabeticLabelFromIndex(index), index);
            result.Tag = index;

            result.IsSortable = true;

            if (index == COLUMN_INDEX_SIZE || index == COLUMN_INDEX_TIME)
            {
                result.SortingMethod = UT.Column.ColumnSortingMethod.Custom;
            }   

            return result;
        }

        /// <summary>
        /// Returns null for an index outside 0..ColumnCount-1; the shared header cells are built on
        /// first use.
        /// </summary>
        private static TableCellInfo GetColumnHeaderCell(int index)
        {
            CreateColumnHeaders();

            TableCellInfo result;
            bool found = _columnHeaders.TryGetValue(index, out result);
            return found ? result : null;
        }

        private static void CreateColumnHeaders()
        {
            if (_columnHeaders == null)
            {
                _columnHeaders = new Dictionary<int, TableCellInfo>(ColumnCount);
                for (int i = 0; i < ColumnCount; ++i)
                {
                    _columnHeaders[i] = CreateColumnHeaderCell(i);
                }
            }
        }

        /// <summary>
        /// The untranslated label is kept in Tag while the display text is the formatted one.
        /// </summary>
        private static TableCellInfo CreateColumnHeaderCell(int index)
        {
            string tag = ColumnNames[index];
            string text = Message.Format(tag);
            return new TableCellInfo(text, true) { Tag = tag };
        }

        #endregion

        #region Rows

        /// <summary>
        /// Returns no rows when the active workspace is disabled. Row 0 is always the column header
        /// row, and GetCellData serves header cells for index 0. File rows are numbered from 1 and
        /// only visible files consume an index. For example, with three files where the second is
        /// filtered out, the rows are 0, 1 and 2, labelled "1", "2" and "3".
        /// </summary>
        public override List<UT.Row> GetRows()
        {
            List<UT.Row> rows = new List<UT.Row>();

            if (UIManager.Instance.GetActiveWorkspace().Enabled == false)
            {
                return rows;
            }

            // When inactive, rows are produced from _allFiles as last gathered, without rebuilding
            // it or clearing caches.
            if (Active == true)
            {
                lock (_refreshSync)
                {
                    GatherAllFiles();
                    RegenCellsIfNeeded();
                }
            }

            int i = 0;

            UT.Row title = new UT.Row((i + 1).ToString(), i);
            title.Style = UT.Row.RowStyle.ColumnHeader;
            title.Tag = i;

            rows.Add(title);

            ++i;

            foreach (KeyValuePair<string, FileRecord> item in _allFiles)
            {
                // check file visibility by its type
                bool isVisible = VisibleByType(item.Key, item.Value);

                if (isVisible == true)
                {
                    UT.Row row = new UT.Row((i + 1).ToString(), i++);

                    // The row tag is the data reference for registered files and the path key
                    // otherwise; GetCellData resolves either form.
                    row.Tag = item.Value.FileReference ?? ((object)item.Key);
                    rows.Add(row);

                    // Keeping the row on the record lets later update, delete and association
                    // events target it.
                    item.Value.Row = row;
                }
            }

            return rows;
        }

        /// <summary>
        /// Replaces _allFiles with a fresh dictionary; the cleared _pathByReference is refilled by
        /// the static overload.
        /// </summary>
        private void GatherAllFiles()
        {
            _allFiles.Clear();
            _pathByReference.Clear();
            
            _allFiles = GatherAllFiles(UIManager.SafeQueryContext, _pathByReference);
        }

        /// <summary>
        /// Gathers in two passes: first the registered file entities from the backend, then the
        /// files on disk under the project files directory. Each path key gets one record and the
        /// first one wins, so a disk file already described by an entity is not added again.
        /// Entities whose IsRegistered is false still get a record, but with a null reference, so
        /// their rows are tagged by path. pathByReference may be null when the caller needs no
        /// reverse map.
        /// </summary>
        public static Dictionary<string, FileRecord> GatherAllFiles(IQueryContext context, Dictionary<DataReference, string> pathByReference)
        {
            // Stored statically for FillLocationCell and HandleCreatedSystemFile.
            _projectFilesDirectory = UIManager.SafeQueryContext.Project.FileManager.ProjectFilesDirectoryPath;

            // Gather all registerd files struct that for info not directly read from System.IO.File
            Dictionary<DataReference, Dictionary<string, object>> registeredFiles = GetAllFileEntityPropertiesQuery.InvokeAndWait(context);

            var allFiles = new Dictionary<string, FileRecord>();

            string path = String.Empty;
            string pathKey = String.Empty;

            // Read in registered files first
            foreach (var registeredFile in registeredFiles)
            {
                DataReference reference = null;
                if ((bool)registeredFile.Value["IsRegistered"] == true)
                {
                    reference = registeredFile.Key;
                }

                path = (string)registeredFile.Value["LocalLocation"];

                pathKey = FileSystem.PathKey(path);
                
                // Duplicate path keys among entities are skipped, so only the first entity for a
                // path gets a record and a reverse mapping.
                if (allFiles.ContainsKey(pathKey) == false)
                {
                    FileRecord info = new FileRecord();
                    info.LocalLocation = path;
                    info.FileReference = reference;
                    info.Properties = registeredFile.Value;
                    
                    FillFileTypeInfo(context, pathKey, info);

                    allFiles.Add(pathKey, info);
                    if (reference != null && pathByReference != null)
                    {
                        pathByReference[reference] = pathKey;
                    }
                }
            }

            // Retrieve local files in project files subdirectory
            string projectFilesDirectory = FileManager.GetProjectFilesDirectory(
                context.Project.FileManager.GetProjectFilePath());


            Dictionary<string, Exception> accessDeniedPaths;
            Dictionary<string, Exception> failedPaths;

            var fileInfos = FileSystem.GetFilesRecursive(
                new DirectoryInfo(projectFilesDirectory), 
                out accessDeniedPaths,
                out failedPaths)
                .Capture();

            foreach (FileInfo fileInfo in fileInfos)
            {
                path = fileInfo.FullName;

                pathKey = FileSystem.PathKey(path);

                // Disk files are added only when no entity already covers them, they are not
                // dot-prefixed or under a dot-prefixed entry, and they are not project session
                // files.
                if (allFiles.ContainsKey(pathKey) == false
                    // filter out file system hidden file, e.g. ._*
                    && !FileSystem.IsOrUnderDotPrefixedFile(path, projectFilesDirectory)
                    && context.Project.FileManager.IsProjectSessionFile(path) == false)
                {
                    FileRecord info = new FileRecord();
                    info.LocalLocation = path;

                    FillFileTypeInfo(context, pathKey, info);

                    allFiles.Add(pathKey, info);
                }
            }
            return allFiles;
        }

        // Refresh file properties from command
        private void RefreshFileProperties(FileRecord record)
        {
            if (record.FileReference != null)
            {
                var context = UIManager.SafeQueryContext;

                try
                {
                    record.Properties = GetFileEntityPropertiesQuery.InvokeAndWait(context, record.FileReference);
                }
                catch (CommandFailedException commandFailedException)
                {
                    var realException = ProjectOperationUtility.GetRealException<DataEntityNotFoundException>(commandFailedException);
                    if (realException != null)
                    {
                        // don't raise the exception,
                        UIManager.Instance.PublishExceptionAsWarning(realException, realException.Message);
                        
                        // do nothing just move on, with file's record properties unchanged
                        // such as Size, LastModifiedTime and so on.
                        return;
                    }
                    throw;
                }
            }
            record.IsDirty = false;
        }
        #endregion

        /// <summary>
        /// Runs after GatherAllFiles while _refreshSync is held. It drops all cached cells and both
        /// static caches once per pending regeneration, so cells are rebuilt lazily from the
        /// freshly gathered records.
        /// </summary>
        void RegenCellsIfNeeded()
        {
            if (_needRegen == true)
            {
                _allCells.Clear();
                _cachedFileTypeByPath.Clear();
                _cachedSystemByDir.Clear();

                _needRegen = false;
            }
        }

        /// <summary>
        /// filePath is the path key; it is used both as the type cache key and for the name and
        /// description rules.
        /// </summary>
        private static void FillFileTypeInfo(IQueryContext context, string filePath, FileRecord fileInfo)
        {
            var fileType = GetFileType(context, filePath, fileInfo);

            // compute type name by default internal rule
            var fileTypeName = GetFileTypeNameQuery.GetFileTypeName(fileType, filePath);

            // compute type description by default internal rule
            var fileTypeLabel = GetFileTypeDescriptionQuery.GetFileTypeDescription(context, fileType, filePath);

            fileInfo.TypeName = fileTypeName;
            fileInfo.TypeLabel = fileTypeLabel;
        }

        /// <summary>
        /// Looks in three places in order: the "FileType" property when the bag has one, then the
        /// cache keyed by path key, then the backend guess. A guess that throws is stored as null,
        /// and a cached null counts as a hit, so that file is not queried again until the caches
        /// are cleared.
        /// </summary>
        private static DataReference GetFileType(IQueryContext context, string filePath, FileRecord fileInfo)
        {
            // first consult properties, if present;
            object fileTypeValue;
            DataReference fileType;
            if (fileInfo.Properties != null && fileInfo.Properties.TryGetValue("FileType", out fileTypeValue))
            {
                fileType = (DataReference)fileTypeValue;
            }
                // otherwise take it from the cache;
            else if (!_cachedFileTypeByPath.TryGetValue(filePath, out fileType))
            {
                // finally query the backend
                try
                {
                    fileType = GetFileTypeOfFileQuery.GuessFileTypeForProjectFiles(context, filePath);
                }
                catch
                {
                    fileType = null;
                }
                _cachedFileTypeByPath[filePath] = fileType;
            }
            return fileType;
        }

        /// <summary>
        /// Visibility is whatever FileTypeFilter.AddFileType returns for the record's type name and
        /// label; filePath plays no part in the decision.
        /// </summary>
        private bool VisibleByType(string filePath, FileRecord fileInfo)
        {
            return FileTypeFilter.AddFileType(fileInfo.TypeName, fileInfo.TypeLabel);
        }

        #region Cells
        /// <summary>
        /// Row 0 yields header cells. For other rows the tag is resolved to a path key: string tags
        /// are used directly, and other tags are cast to DataReference and looked up in
        /// _pathByReference. A dirty record has its properties re-queried before the cell is built,
        /// so the cell reflects them. Every returned cell, header cells included, is marked
        /// editable while busy.
        /// </summary>
        public override TableCellInfo GetCellData(UT.Row row, UT.Column column)
        {
            if (row == null || column == null)
            {
                return null;
            }

            int colIndex = (int)column.Tag;
            
            TableCellInfo result = null;

            if (row.Index == 0)
            {
                // 1st row is column header row
                result = GetColumnHeaderCell(colIndex);
            }
            else
            {
                // extract reference/path tag stored in row
                object reference = row.Tag;
                if (reference == null)
                {
                    return null;
                }

                string filePath = reference as string;
                if (String.IsNullOrEmpty(filePath))
                {
                    var dref = (DataReference)reference;
                    filePath = _pathByReference.ContainsKey(dref) 
                        ? _pathByReference[dref] : null;
                }

                if (String.IsNullOrEmpty(filePath))
                {
                    return null;
                }

                FileRecord fileInfo = _allFiles.ContainsKey(filePath) 
                    ? _allFiles[filePath] : null;

                if (fileInfo == null)
                {
                    return null;
                }

                // The property refresh runs outside _refreshSync; only the cell cache access is
                // locked.
                if (fileInfo.IsDirty == true)
                {
                    RefreshFileProperties(fileInfo);
                }

                lock (_refreshSync)
                {
                    result = GetOrCreateCellForFile(filePath, fileInfo, colIndex);
                }
            }

            if (result != null)
	        {
                result.CanEditDuringBusy = true;
	        }
            return result;
        }

        /// <summary>
        /// Cells are cached per path key and column, so repeated GetCellData calls reuse one cell
        /// until an event or regeneration removes it.
        /// </summary>
        private TableCellInfo GetOrCreateCellForFile(string filePath, FileRecord fileInfo, int columnIndex)
        {
            if (String.IsNullOrEmpty(filePath))
            {
                return null;
            }

            // The file name string will be used as tag of each cells in one row
            // and cells will be stored in a dictionary reference by the same name string.
            Dictionary<int, TableCellInfo> cells;
            if (!_allCells.TryGetValue(filePath, out cells))
            {
                _allCells[filePath] = cells = new Dictionary<int, TableCellInfo>();
            }

            TableCellInfo result = null;

            if (!cells.TryGetValue(columnIndex, out result))
            {
                cells[columnIndex] = result = this.CreateCell(filePath, fileInfo, columnIndex);
            }

            return result;
        }

        private TableCellInfo CreateCell(string filePath, FileRecord fileInfo, int columnIndex)
        {
            return CreateCell(UIManager.SafeQueryContext, filePath, fileInfo, columnIndex, false);
        }

        /// <summary>
        /// Also used for reporting, where icon names are stored in the tag instead of images. A
        /// file counts as missing when it is a repository file that is missing in the repository,
        /// or when Exists is false, and its text is then red. The tag is the reference or the path,
        /// matching the row tag. An index outside the known columns yields a cell with empty text.
        /// </summary>
        public static TableCellInfo CreateCell(IQueryContext context, string filePath, FileRecord fileInfo, int columnIndex, bool forReporting)
        {
            bool fileNotExist = false;

            // When a property bag exists it must hold the IsRepositoryFile, IsMissingInRepository
            // and Exists booleans; IsMissingInRepository is read only for repository files.
            if (fileInfo.Properties != null && (((bool)fileInfo.Properties["IsRepositoryFile"] && (bool)fileInfo.Properties["IsMissingInRepository"])
                || ((bool)fileInfo.Properties["Exists"] == false)))
            {
                fileNotExist = true;
            }

            Color color = fileNotExist ? Palette.Red : Palette.Black;
            
            var cell = new TableCellInfo(String.Empty, true)
            {
                ForeColor = color,
                Tag = fileInfo.FileReference ?? ((object)filePath),
            };

            switch (columnIndex)
            {
                case COLUMN_INDEX_NAME:
                    FillNameCell(context, cell, filePath, fileInfo, fileNotExist, forReporting);
                    break;

                case COLUMN_INDEX_COORD:
                    FillCoordCell(context, cell, filePath, fileInfo);
                    break;

                case COLUMN_INDEX_SIZE:
                    FillSizeCell(cell, filePath, fileInfo);
                    break;

                case COLUMN_INDEX_TYPE:
                    FillTypeCell(cell, filePath, fileInfo);
                    break;

                case COLUMN_INDEX_TIME:
                    FillTimeCell(cell, filePath, fileInfo);
                    break;

                case COLUMN_INDEX_LOCATION:
                    FillLocationCell(cell, filePath, fileInfo, forReporting);
                    break;
            }
            return cell;
        }

        /// <summary>
        /// The name comes from the "FileName" property, or from the local path when there is no
        /// bag. The icon is "delete" for a missing file. Otherwise it is the file type's Icon
        /// property with its last extension removed: "a.b.png" becomes "a.b". It falls back to
        /// "DefaultFile" when there is no type or no icon.
        /// </summary>
        private static void FillNameCell(IQueryContext context, TableCellInfo cell, string filePath, FileRecord fileInfo, bool fileNotExist, bool forReporting)
        {
            // filename

            string displayText = fileInfo.Properties == null ? Path.GetFileName(fileInfo.LocalLocation) : (string)fileInfo.Properties["FileName"];
            cell.DisplayText = displayText;

            // prefix icon image

            string iconName = null;

            if (fileNotExist)
            {
                iconName = "delete";
            }
            else
            {
                // retrieve icon name from file type
                DataReference dataRef = GetFileType(context, filePath, fileInfo);
                if(dataRef != null)
                {
                    string name = DataModelUtils.GetProperty<string>(dataRef, "Icon");
                    if (!String.IsNullOrEmpty(name))
                    {
                        int lastIndex = name.LastIndexOf('.');
                        iconName = lastIndex < 0 ? name : name.Remove(lastIndex);
                    }
                }
                if (String.IsNullOrEmpty(iconName))
                {
                    iconName = "DefaultFile";
                }
            }

            SetImageIcon(cell, forReporting, iconName);
        }

        /// <summary>
        /// First collects the coordinate label of every associated container found in the
        /// schematic's coordinate map, joined with commas. A container listed with several
        /// coordinates contributes each of them. Only when nothing was found does it fall back to
        /// GetSystemCoordinate for the file's local location.
        /// </summary>
        private static void FillCoordCell(IQueryContext context, TableCellInfo cell, string filePath, FileRecord fileInfo)
        {
            string coords = null;

            // 1. try to get coordinates generically by container association
            if (fileInfo.Properties != null && fileInfo.Properties.ContainsKey("ContainerAssociations"))
            {
                List<DataContainerReference> containerRefList = 
                    (List<DataContainerReference>)fileInfo.Properties["ContainerAssociations"];

                if (containerRefList != null && containerRefList.Count != 0)
                {
                    // The "ProjectSchematic" view may be absent, in which case the
                    // null-conditional yields no map and the fallback is used.
                    var coordMap = UIManager.Instance.GetActiveWorkspace().GetView("ProjectSchematic")?.CoordinateMap;

                    if (coordMap != null && coordMap.Count > 0)
                    {
                        var coordList = new List<string>();

                        foreach (var containerRef in containerRefList)
                        {
                            if (coordMap.ContainsKey(containerRef))
                            {
                                foreach (Melmedex.UI.Coordinate crd in coordMap[containerRef])
                                {
                                    coordList.Add(IDManager.GetAlphabeticLabelFromCoordinate(crd));
                                }
                            }
                        }

                        if (coordList.Count > 0)
                        {
                            coords = String.Join(",", coordList.ToArray());
                        }
                    }
                }
            }


            // 2. fall back to old way to get coordinates by corresponding system name
            if (coords == null)
            {
                coords = GetSystemCoordinate(context, fileInfo.LocalLocation);
            }

            cell.DisplayText = coords;
        }

        /// <summary>
        /// Without a property bag the length is read from disk; with one, a missing file leaves the
        /// text empty but still stores size 0 for sorting. Any exception returns before the TagBag
        /// is set, and QueryCellData then reports 0 for that cell.
        /// </summary>
        private static void FillSizeCell(TableCellInfo cell, string filePath, FileRecord fileInfo)
        {
            long size = 0;
            bool fileMissing = false;

            try
            {
                if (fileInfo.Properties == null)
                {
                    size = new FileInfo(filePath).Length;
                }
                else if ((bool)fileInfo.Properties["Exists"] == false)
                {
                    fileMissing = true;
                }
                else
                {
                    size = (long)fileInfo.Properties["Size"];
                }
            }
            catch
            {
                return;
            }

            if (!fileMissing)
            {
                cell.DisplayText = FileSystem.ConvertFileSizeToProperUnit(size);
                cell.TextAlignment = Alignment.CenterRight;
            }

            // also keep file size data raw value, for sorting purpose later
            object existingTag = cell.Tag;
            // clone!
            cell.Tag = new TagBag(existingTag, size);
        }

        private static void FillTypeCell(TableCellInfo cell, string filePath, FileRecord fileInfo)
        {
            cell.DisplayText = fileInfo.TypeLabel;
        }

        /// <summary>
        /// Uses the same missing-file rule as CreateCell. For a missing file the modification time
        /// is still read and stored for sorting while the text stays empty. An exception returns
        /// before tagging, so QueryCellData yields DateTime.MinValue. The display uses
        /// DateTime.ToString with the current culture.
        /// </summary>
        private static void FillTimeCell(TableCellInfo cell, string filePath, FileRecord fileInfo)
        {
            DateTime time;
            bool fileMissing = false;

            try
            {
                if (fileInfo.Properties == null)
                {
                    time = new FileInfo(filePath).LastWriteTime;
                }
                else
                {
                    if ((bool)fileInfo.Properties["Exists"] == false
                        || ((bool)fileInfo.Properties["IsRepositoryFile"] == true && (bool)fileInfo.Properties["IsMissingInRepository"] == true))
                    {
                        fileMissing = true;
                    }

                    time = (DateTime)fileInfo.Properties["LastModifiedTime"];
                }
            }
            catch
            {
                return;
            }

            if (!fileMissing)
            {
                cell.DisplayText = time.ToString();
            }

            // also keep file time data raw value, for sorting purpose later
            object existingTag = cell.Tag;
            // clone!
            cell.Tag = new TagBag(existingTag, time);
        }

        /// <summary>
        /// Untracked files show the directory of DisplayLocation, which is the local path;
        /// registered files show the "DisplayDirectory" property. Repository files also get the
        /// "BrowseEKM" icon. Any exception leaves the cell with empty text.
        /// </summary>
        private static void FillLocationCell(TableCellInfo cell, string filePath, FileRecord fileInfo, bool forReporting)
        {
            try
            {
                string location;
                string iconName = null;

                if (fileInfo.Properties == null)
                {
                    location = Path.GetDirectoryName(fileInfo.DisplayLocation);
                }
                else
                {
                    location = (string)fileInfo.Properties["DisplayDirectory"];
                    if ((bool)fileInfo.Properties["IsRepositoryFile"])
                        iconName = "BrowseEKM";
                }

                // cutoff project directory from the string
                if (location.StartsWith(_projectFilesDirectory))
                {
                    // The + 1 also removes the separator, so with a directory "C:\P\files", the
                    // location "C:\P\files\sub" becomes "sub". A location equal to the directory
                    // itself makes Remove throw, and the catch below leaves the cell empty.
                    location = location.Remove(0, _projectFilesDirectory.Length + 1);
                }

                cell.DisplayText = location;

                SetImageIcon(cell, forReporting, iconName);
            }
            catch
            {
                ;   // let it on -- no exception thrown!
            }
        }

        /// <summary>
        /// For reporting, the icon name (possibly null) is stored at index 1 of a TagBag and no
        /// image is loaded. Otherwise the image is looked up by name when one is given. A lookup
        /// failure publishes an error message event instead of propagating.
        /// </summary>
        private static void SetImageIcon(TableCellInfo cell, bool forReporting, string imageName)
        {
            if (forReporting)
            {
                // reporting -- instead of Image object, store PNG icon name in tag.
                // preserve existing tag
                object existingTag = cell.Tag;
                // clone!
                cell.Tag = new TagBag(existingTag, imageName);
                                
                return;
            }

            try
            {
                if (!String.IsNullOrEmpty(imageName))
                {
                    cell.Image = UIManager.Instance.ImageLibrary[imageName];
                }
            }
            catch (Exception e)
            {
                var message = new StandardMessageEvent(MessageType.Error, "ImageLoadFailure",
                    "FilesView", e.Message, null);
                UIManager.Instance.EventManager.Publish(message);
            }
        }


        #endregion

        /// <summary>
        /// The table is read-only, so every edit is rejected.
        /// </summary>
        public override bool SetCellValue(UT.Row row, UT.Column column, string value)
        {
            return false;          
        }

        /// <summary>
        /// Defaults are applied only when the saved lists are empty: one width and one auto-size
        /// mode per column, with the last (Location) column filling the remaining width.
        /// </summary>
        protected override internal void AdjustSavedUIState(View view, bool forModelHook)
        {
            List<float> widths = ((TableViewUIState)UIState).ColumnWidth;
            if (widths.Count == 0)
            {
                widths.Add(224f);
                widths.Add(64f);
                widths.Add(64f);
                widths.Add(120);
                widths.Add(150f);
                widths.Add(300f);

            }
            List<GridViewAutoSizeMode> modes = ((TableViewUIState)UIState).ColumnAutoSizeMode;
            if (modes.Count == 0)
            {
                modes.Add(GridViewAutoSizeMode.Off);
                modes.Add(GridViewAutoSizeMode.Off);
                modes.Add(GridViewAutoSizeMode.Off);
                modes.Add(GridViewAutoSizeMode.Off);
                modes.Add(GridViewAutoSizeMode.Off);
                modes.Add(GridViewAutoSizeMode.Fill);

            }
        }

        #region Events


        /// <summary>
        /// Only sets the flag and notifies; the rebuild itself happens in the next active GetRows
        /// that the UPDATE notification prompts. The type filter is cleared only when asked.
        /// SORTINVALID is raised only when some column is sorted.
        /// </summary>
        internal void MarkNeedRegen(bool regenTypeFiltering)
        {
            _needRegen = true;

            if (regenTypeFiltering==true)
            {
                FileTypeFilter.Clear();
            }

            NotifyObservers(TableModelEvent.UPDATE);

            if (!String.IsNullOrEmpty(SortedColumns))
            {
                NotifyObservers(TableModelEvent.SORTINVALID);
            }
        }

        /// <summary>
        /// Needs _columns to be built by GetColumns; the event names the column without a row
        /// index.
        /// </summary>
        internal void MarkColumnDirty(int columnIndex)
        {
            NotifyObservers(new UpdateColumnEventWithoutIndex(this, _columns[columnIndex], null));
        }

        /// <summary>
        /// Ignores paths with no record. A known file gets only its size and time columns
        /// refreshed, keeping its reference. For untracked files the null reference also clears the
        /// property bag, so these cells are read from disk.
        /// </summary>
        internal void HandleModifiedSystemFile(string filePath)
        {
            if(_needRegen)
            {
                return;
            }

            if (String.IsNullOrEmpty(filePath))
            {
                return;
            }

            FileRecord record = null;
            bool found = _allFiles.TryGetValue(FileSystem.PathKey(filePath), out record);

            if (found == false)
            {
                return;
            }

            DataReference reference = null;
            if (record != null)
                reference = record.FileReference;

            UpdateFile(filePath, null, new List<int>() { COLUMN_INDEX_SIZE, COLUMN_INDEX_TIME }, reference);
        }

        /// <summary>
        /// A known path gets every column refreshed. An unknown path under the project files
        /// directory is appended as an untracked file, and any other unknown path is ignored.
        /// </summary>
        internal void HandleCreatedSystemFile(string filePath)
        {
            if(_needRegen)
            {
                return;
            }

            if (String.IsNullOrEmpty(filePath))
            {
                return;
            }

            lock (_refreshSync)
            {
                FileRecord record;
                if (_allFiles.TryGetValue(FileSystem.PathKey(filePath), out record))
                {
                    UpdateFile(filePath, null, null, record.FileReference);
                }
                else if (filePath.StartsWith(_projectFilesDirectory))
                {
                    this.AppendFile(filePath, null);
                }
            }
        }

        /// <summary>
        /// A registered file keeps its row, because its entity remains, and is fully refreshed so
        /// it shows as missing. An untracked file's row is removed.
        /// </summary>
        internal void HandleDeletedSystemFile(string filePath)
        {
            if(_needRegen)
            {
                return;
            }

            if (String.IsNullOrEmpty(filePath))
            {
                return;
            }

            FileRecord record;
            bool found = _allFiles.TryGetValue(FileSystem.PathKey(filePath), out record);

            if (found == false)
            {
                return;
            }

            if (record.FileReference != null)
            {
                UpdateFile(filePath, null, null, record.FileReference);
            }
            else
            {
                DeleteFile(filePath, null);
            }
        }

        /// <summary>
        /// There are three cases. A registered record at the old path stays and is refreshed, while
        /// the new path is handled as a creation. Otherwise, if the new path is already known, it
        /// is refreshed and the old path is handled as a deletion. Otherwise the untracked record
        /// is moved from the old key to the new one, refreshing name and location.
        /// </summary>
        internal void HandleRenamedSystemFile(string oldPath, string newPath)
        {
            if(_needRegen)
            {
                return;
            }

            FileRecord record;
            bool found = _allFiles.TryGetValue(FileSystem.PathKey(oldPath), out record);

            if (found == true && record.FileReference != null)
            {
                UpdateFile(oldPath, null, null, record.FileReference);
                HandleCreatedSystemFile(newPath);
            }
            else if (_allFiles.TryGetValue(FileSystem.PathKey(newPath), out record))
            {
                UpdateFile(newPath, null, null, record.FileReference);
                HandleDeletedSystemFile(oldPath);
            }
            else
            {
                UpdateFile(oldPath, newPath, new List<int>() { COLUMN_INDEX_NAME, COLUMN_INDEX_LOCATION }, null);
            }
        }

        /// <summary>
        /// A path already in the table gains the reference and has its Coord column refreshed; an
        /// unknown path is appended as a registered file.
        /// </summary>
        internal void HandleRegisteredFile(string filePath, DataReference dataRef)
        {
            if(_needRegen)
            {
                return;
            }

            if (dataRef == null || String.IsNullOrEmpty(filePath))
            {
                return;
            }

            if (_allFiles.ContainsKey(FileSystem.PathKey(filePath)))
            {
                UpdateFile(filePath, null, new List<int>() { COLUMN_INDEX_COORD }, dataRef);
            }
            else
            {
                this.AppendFile(filePath, dataRef);
            }
        }

        /// <summary>
        /// For an unknown path only stale cached cells are dropped. A file that still exists inside
        /// the project files directory stays as an untracked row: its reverse mapping is removed
        /// and the null reference clears its properties. Otherwise the row is deleted.
        /// </summary>
        internal void HandleUnregisteredFile(string filePath, DataReference dataRef)
        {
            if (_needRegen)
            {
                return;
            }

            if (dataRef == null || String.IsNullOrEmpty(filePath))
            {
                return;
            }

            string filePathKey = FileSystem.PathKey(filePath);
            FileRecord record;
            bool found = _allFiles.TryGetValue(filePathKey, out record);

            if (found == false)
            {
                if (_allCells.ContainsKey(filePathKey))
                {
                    _allCells.Remove(filePathKey);
                }

                return;
            }

            if (UIManager.SafeQueryContext.Project.FileManager.IsProjectFilesFile(filePath)
                && File.Exists(filePath))
            {
                if (_pathByReference.ContainsKey(dataRef))
                {
                    _pathByReference.Remove(dataRef);
                }

                UpdateFile(filePath, null, new List<int>() { COLUMN_INDEX_COORD }, null);
            }
            else
            {
                DeleteFile(filePath, dataRef);
            }
        }

        /// <summary>
        /// A rename is handled exactly as a move of the registered file.
        /// </summary>
        internal void HandleRenamedFile(string oldPath, string newPath, DataReference dataRef)
        {
            HandleMovedFile(oldPath, newPath, dataRef);
        }

        /// <summary>
        /// When no new path is given, it is read from the reference's "Location" property; with
        /// none, the event is ignored. For a known old path, any record already at the new path is
        /// deleted first so the moved record can take that key; then name, Coord and Location are
        /// refreshed. For an unknown old path, stale cells are dropped and the new path is updated
        /// or appended.
        /// </summary>
        internal void HandleMovedFile(string oldPath, string newPath, DataReference dataRef)
        {
            if (_needRegen)
            {
                return;
            }

            if (dataRef == null || String.IsNullOrEmpty(oldPath))
            {
                return;
            }

            if (String.IsNullOrEmpty(newPath))
            {
                newPath = DataModelUtils.GetProperty<string>(dataRef, "Location");
            }

            if (String.IsNullOrEmpty(newPath))
            {
                return;
            }

            string oldPathKey = FileSystem.PathKey(oldPath);

            FileRecord record;
            bool found = _allFiles.TryGetValue(oldPathKey, out record);

            if (found == true)
            {
                if (_allFiles.ContainsKey(FileSystem.PathKey(newPath)))
                {
                    DeleteFile(newPath, null);
                }

                UpdateFile(oldPath, newPath, new List<int> { COLUMN_INDEX_NAME, COLUMN_INDEX_COORD, COLUMN_INDEX_LOCATION }, dataRef);
            }
            else
            {
                if (_allCells.ContainsKey(oldPathKey))
                {
                    _allCells.Remove(oldPathKey);
                }

                if (_allFiles.ContainsKey(FileSystem.PathKey(newPath)))
                {
                    UpdateFile(newPath, null, new List<int>() { COLUMN_INDEX_COORD }, dataRef);
                }
                else
                {
                    this.AppendFile(newPath, dataRef);
                }
            }
        }

        /// <summary>
        /// If the old file still exists inside the project files directory, it becomes an untracked
        /// row and the reference is attached to the record at the new path, which is updated or
        /// appended. Otherwise the record itself moves to the new path, replacing any record there,
        /// and all its columns are refreshed. When the old path is unknown, it is re-added as
        /// untracked if still present, and the reference then goes to the new path.
        /// </summary>
        internal void HandleRelinkedFile(string oldPath, string newPath, DataReference dataRef)
        {
            if (_needRegen)
            {
                return;
            }

            if (dataRef == null || String.IsNullOrEmpty(oldPath))
            {
                return;
            }

            if (String.IsNullOrEmpty(newPath))
            {
                newPath = DataModelUtils.GetProperty<string>(dataRef, "Location");
            }

            string oldPathKey = FileSystem.PathKey(oldPath);

            FileRecord record;
            bool found = _allFiles.TryGetValue(oldPathKey, out record);

            if (found == true)
            {
                if (UIManager.SafeQueryContext.Project.FileManager.IsProjectFilesFile(oldPath)
                    && File.Exists(oldPath))
                {
                    if (_pathByReference.ContainsKey(dataRef))
                    {
                        _pathByReference.Remove(dataRef);
                    }

                    UpdateFile(oldPath, null, new List<int>() { COLUMN_INDEX_COORD }, null);

                    if (_allFiles.ContainsKey(FileSystem.PathKey(newPath)))
                    {
                        UpdateFile(newPath, null, new List<int>() { COLUMN_INDEX_COORD }, dataRef);
                    }
                    else
                    {
                        this.AppendFile(newPath, dataRef);
                    }
                }
                else
                {
                    if (_allFiles.ContainsKey(FileSystem.PathKey(newPath)))
                    {
                        DeleteFile(newPath, null);
                    }

                    UpdateFile(oldPath, newPath, null, dataRef);
                }
            }
            else
            {
                if (UIManager.SafeQueryContext.Project.FileManager.IsProjectFilesFile(oldPath)
                    && File.Exists(oldPath))
                {
                    this.AppendFile(oldPath, null);
                }

                if (_allFiles.ContainsKey(FileSystem.PathKey(newPath)))
                {
                    UpdateFile(newPath, null, new List<int>() { COLUMN_INDEX_COORD }, dataRef);
                }
                else
                {
                    this.AppendFile(newPath, dataRef);
                }
            }
        }

        /// <summary>
        /// The null reference clears the record's reference and property bag, and every column is
        /// rebuilt, reading size and time from disk.
        /// </summary>
        internal void HandleRepositoryToLocalConvertedFile(string oldPath)
        {
            if (_needRegen)
            {
                return;
            }

            if (String.IsNullOrEmpty(oldPath))
            {
                return;
            }

            UpdateFile(oldPath, null, null /* update all columns */, null /* by path file record */);
        }

        /// <summary>
        /// The record is marked dirty so the next GetCellData re-queries its properties, and its
        /// cached Coord cell is dropped. A row event is raised only when cells were cached and the
        /// row is visible. Files without cached cells need no event, because their cells are built
        /// fresh when requested.
        /// </summary>
        internal void HandleFileAssociationChanged(string path)
        {
            if (_needRegen)
            {
                return;
            }

            if (String.IsNullOrEmpty(path) == false)
            {
                string pathKey = FileSystem.PathKey(path);

                FileRecord fileInfo;

                if (_allFiles.TryGetValue(pathKey, out fileInfo))
                {
                    fileInfo.IsDirty = true;
                }


                Dictionary<int, TableCellInfo> cells;
                if (_allCells.TryGetValue(pathKey, out cells))
                {
                    if (cells.ContainsKey(COLUMN_INDEX_COORD))
                    {
                        cells.Remove(COLUMN_INDEX_COORD);
                    }

                    if (_allFiles.ContainsKey(pathKey) && VisibleByType(pathKey, fileInfo))
                    {
                        NotifyObservers(new UpdateRowEventWithoutIndex(this, 
                            _allFiles[pathKey].Row, 
                            new List<UT.Column>() { _columns[COLUMN_INDEX_COORD] }));
                    }
                }
            }
        }

        /// <summary>
        /// Every cached Coord cell is dropped and one column-wide notification is raised if any
        /// cells exist. The system cache is cleared so GetSystemCoordinate resolves labels against
        /// the new map.
        /// </summary>
        internal void HandleCoordinateMapChanged()
        {
            if (_needRegen)
            {
                return;
            }

            foreach (Dictionary<int, TableCellInfo> cells in _allCells.Values)
            {
                if (cells.ContainsKey(COLUMN_INDEX_COORD))
                {
                    cells.Remove(COLUMN_INDEX_COORD);
                }
            }

            if (_allCells.Count > 0)
            {
                MarkColumnDirty(COLUMN_INDEX_COORD);
            }

            _cachedSystemByDir.Clear();
        }

        /// <summary>
        /// Index -1 is passed as the row index for an appended row.
        /// </summary>
        internal void AppendFile(string filePath, DataReference dataRef)
        {
            AddFile(filePath, -1, dataRef);
        }

        /// <summary>
        /// Ignores empty paths and project session files. The record starts dirty; for a registered
        /// file, fetching properties clears the flag on success. Type info is computed before the
        /// duplicate check, so a path already present is left unchanged and raises no event. The
        /// new record is stored with its reverse mapping, and an add event is raised only if the
        /// row is visible.
        /// </summary>
        internal void AddFile(string filePath, int index, DataReference dataRef)
        {
            if (String.IsNullOrEmpty(filePath))
            {
                return;
            }

            if (UIManager.SafeQueryContext.Project.FileManager.IsProjectSessionFile(filePath))
            {
                return;
            }

            string pathKey = FileSystem.PathKey(filePath);


            UT.Row row = new UT.Row(index);
            row.Tag = dataRef ?? ((object)pathKey);

            FileRecord fileInfo = new FileRecord();
            fileInfo.FileReference = dataRef;
            fileInfo.LocalLocation = filePath;
            fileInfo.Row = row;
            fileInfo.IsDirty = true;

            if (dataRef != null)
            {
                RefreshFileProperties(fileInfo);
            }

            FillFileTypeInfo(UIManager.SafeQueryContext, pathKey, fileInfo);

            if (_allFiles.ContainsKey (pathKey))
            {
                return;
            }

            _allFiles.Add(pathKey, fileInfo);
            if (dataRef != null)
            {
                _pathByReference[dataRef] = pathKey;  
            }

            bool isVisible = VisibleByType(pathKey, fileInfo);

            if (isVisible == false)
            {
                return;
            }
    
            NotifyObservers(new AddTableRowEvent(this, fileInfo.Row));
        }

        /// <summary>
        /// Removes the record and its cells. The reverse mapping is removed only when it still
        /// points at this path key, so a reference already mapped elsewhere keeps its mapping. A
        /// delete event is raised only when the row was visible; an unknown path just has stale
        /// cells dropped.
        /// </summary>
        internal void DeleteFile(string filePath, DataReference dataRef)
        {
            if (String.IsNullOrEmpty(filePath))
            {
                return;
            }

            string pathKey = FileSystem.PathKey(filePath);
            FileRecord fileInfo;

            bool found = _allFiles.TryGetValue(pathKey, out fileInfo);

            if (found == false)
            {
                if (_allCells.ContainsKey(pathKey))
                {
                    _allCells.Remove(pathKey);
                }

                return;
            }
            
            _allFiles.Remove(pathKey);
            _allCells.Remove(pathKey);
            if (dataRef != null && _pathByReference.ContainsKey(dataRef) && pathKey == _pathByReference[dataRef])
            {
                _pathByReference.Remove(dataRef);
            }

            bool isVisible = VisibleByType(pathKey, fileInfo);

            if (isVisible == false)
            {
                return;
            }

            NotifyObservers(new DeleteTableRowEvent(this, fileInfo.Row));
        }

        /// <summary>
        /// This is the shared update path for the Handle methods. It ignores session files and
        /// drops stale cells for unknown paths. It assigns the given reference, where null also
        /// clears the property bag, and marks the record dirty. With a new path, the record and its
        /// cells are rekeyed and the type info is recomputed. With changedColumns null, every
        /// column and cached cell is refreshed; otherwise only the listed ones are. For example, {
        /// 2, 4 } drops only the Size and Time cells and names those two columns in the event.
        /// </summary>
        internal void UpdateFile(string oldFilePath, string newFilePath, List<int> changedColumns, DataReference dataRef)
        {
            IQueryContext queryContext = UIManager.SafeQueryContext;

            if (String.IsNullOrEmpty(oldFilePath) || queryContext.Project.FileManager.IsProjectSessionFile(oldFilePath))
            {
                return;
            }

            if (!String.IsNullOrEmpty(newFilePath) && queryContext.Project.FileManager.IsProjectSessionFile(newFilePath))
            {
                return;
            }

            string oldPathKey = FileSystem.PathKey(oldFilePath);
            FileRecord fileInfo;

            bool found = _allFiles.TryGetValue(oldPathKey, out fileInfo);

            if (found == false || fileInfo == null)
            {
                if (_allCells.ContainsKey(oldPathKey))
                {
                    _allCells.Remove(oldPathKey);
                }

                return;
            }

            Dictionary<int, TableCellInfo> cells;
            if (!_allCells.TryGetValue(oldPathKey, out cells))
            {
                cells = new Dictionary<int, TableCellInfo>();
            }

            // The reference is overwritten even with null, which turns the record into an
            // untracked file from here on.
            fileInfo.FileReference = dataRef;
            fileInfo.IsDirty = true;
            var row = fileInfo.Row;

            var pathKey = oldPathKey;

            if (!String.IsNullOrEmpty (newFilePath))
            {
                pathKey = FileSystem.PathKey(newFilePath);
                fileInfo.LocalLocation = newFilePath;

                if (dataRef != null)
                {
                    RefreshFileProperties(fileInfo);
                }

                FillFileTypeInfo(UIManager.SafeQueryContext, pathKey, fileInfo);

                // The record is added under the new key only if that key is free. If another
                // record already sits there, it is kept and this record leaves with the old key;
                // callers delete the target first when the moved record should win.
                if (_allFiles.ContainsKey(pathKey) == false)
                {
                    _allFiles.Add(pathKey, fileInfo);
                }            
                
                if (!_allCells.ContainsKey(pathKey))
                {
                    _allCells.Add(pathKey, cells);
                }

                _allFiles.Remove(oldPathKey);
                _allCells.Remove(oldPathKey);
            }

            if (row != null)
            {
                // The row tag is updated so GetCellData resolves the row to the new key or
                // reference.
                row.Tag = dataRef ?? ((object)pathKey);
            }
            
            if (dataRef != null)
            {
                _pathByReference[dataRef] = pathKey;
            }
            else
            {
                fileInfo.Properties = null;
            }

            List<UT.Column> columnsToUpdate = new List<UT.Column>();

            if (changedColumns == null)
            {
                columnsToUpdate = _columns;
                _allCells.Remove(pathKey);
            }
            else
            {
                foreach (int item in changedColumns)
                {
                    columnsToUpdate.Add(_columns[item]);

                    if (cells.ContainsKey(item))
                    {
                        cells.Remove(item);
                    }
                }
            }

            bool isVisible = VisibleByType(pathKey, fileInfo);

            if (isVisible == false)
            {
                return;
            }

            NotifyObservers(new UpdateRowEventWithoutIndex(this, row, columnsToUpdate));
        }

        
        /// <summary>
        /// Supplies raw values for the custom-sorted columns from index 1 of the TagBag. A cell
        /// without a TagBag sorts as 0 or DateTime.MinValue, and other columns return null.
        /// </summary>
        public override object QueryCellData(int columnIndex, TableCellInfo cell)
        {
            if (cell == null)
            {
                return null;
            }

            if (columnIndex == COLUMN_INDEX_SIZE)
            {
                var tagBag = cell.Tag as TagBag;
                return tagBag != null ? (long)tagBag[1] : 0L;
            }
            else if (columnIndex == COLUMN_INDEX_TIME)
            {
                var tagBag = cell.Tag as TagBag;
                return tagBag != null ? (DateTime)tagBag[1] : DateTime.MinValue;
            }
            return null;
        }


        /// <summary>
        /// The casts expect the values QueryCellData returns for the same column; any other column
        /// compares as equal.
        /// </summary>
        protected override internal int Compare(int rowIndex1, int rowIndex2, int columnIndex, object data1, object data2)
        {
            if (columnIndex == COLUMN_INDEX_SIZE)
            {
                // Sorting by size
                long size1 = (long)data1;
                long size2 = (long)data2;
                return size1.CompareTo(size2);


            }
            else if (columnIndex == COLUMN_INDEX_TIME)
            {
                // Sorting by time
                DateTime time1 = (DateTime)data1;
                DateTime time2 = (DateTime)data2;
                return time1.CompareTo(time2);
            }

            return 0;
        }

        /// <summary>
        /// Returns default(T) when the reference is null or no longer alive, has no path mapping,
        /// has no property bag, or lacks the named property.
        /// </summary>
        internal T GetProperty<T>(DataReference dref, string name)
        {
            if (dref != null && dref.IsAlive && _pathByReference.ContainsKey(dref))
            {
                string path = _pathByReference[dref];
                if (_allFiles.ContainsKey(path) && _allFiles[path].Properties != null
                    && _allFiles[path].Properties.ContainsKey(name))
                {
                    return (T)_allFiles[path].Properties[name];
                }
            }

            return default(T);
        }

        /// <summary>
        /// False unless a live, mapped reference has a bag whose "IsRepositoryFile" entry is true.
        /// </summary>
        internal bool IsRepositoryFile(DataReference dref)
        {
            if (dref != null && dref.IsAlive && _pathByReference.ContainsKey(dref))
            {
                string path = _pathByReference[dref];
                if (_allFiles.ContainsKey(path))
                {
                    FileRecord file = _allFiles[path];
                    if (file != null && file.Properties != null &&
                        file.Properties.ContainsKey("IsRepositoryFile"))
                    {
                        return (bool)file.Properties["IsRepositoryFile"];
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Maps the file's system directory name to a schematic coordinate label. An empty path, an
        /// empty coordinate map or a missing directory name gives an empty result that is not
        /// cached. "GLOBAL", in any case, gives "Global". Other names are cached per directory
        /// name, including empty results from a failed or unmatched lookup, until the caches are
        /// cleared.
        /// </summary>
        private static string GetSystemCoordinate(IQueryContext context, string filepath)
        {

            string result = String.Empty;

            if (String.IsNullOrEmpty(filepath))
            {
                return result;
            }

            var coordMap = UIManager.Instance.GetActiveWorkspace().GetView("ProjectSchematic")?.CoordinateMap;

            if (coordMap == null || coordMap.Count == 0)
            {
                return result;
            }

            string uniqueSysName = context.Project.FileManager.GetSystemDirectoryNameFromFile(filepath);

            if (String.IsNullOrEmpty(uniqueSysName))
            {
                return result;
            }

            if (uniqueSysName.ToUpperInvariant().Equals("GLOBAL"))
            {
                return "Global";
            }

            // search for uniqueSysName in cache
            if (_cachedSystemByDir.TryGetValue(uniqueSysName, out result))
            {
                return result;
            }

            // by default. if not found later
            result = String.Empty;

            Output<DataReference> systemReference = new Output<DataReference>();

            CommandManager.ArgDictionary args = new CommandManager.ArgDictionary()
            {
                {"UniqueSystemDir", uniqueSysName},
                {"System", systemReference}
            };

            try
            {
                // Blocks until the backend command finishes; its result is read afterwards from
                // the Output passed in the argument dictionary.
                context.InvokeAsync("GetSystemForUniqueSystemDir", args).Wait();
            }
            catch
            {
                _cachedSystemByDir[uniqueSysName] = result;
                return result;
            }
            

            DataReference sysRef = systemReference.Get();

            if (sysRef != null && coordMap.ContainsKey(sysRef) && coordMap[sysRef] != null)
            {
                result = IDManager.GetAlphabeticLabelFromCoordinate(coordMap[sysRef]);
            }
                
            // also save it in cache
            _cachedSystemByDir[uniqueSysName] = result;
            return result;

        }

        #endregion
    }
}
