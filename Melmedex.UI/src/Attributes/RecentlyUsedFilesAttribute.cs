using Melmedex.Core.FileManagement;

namespace Melmedex.UI.Attributes
{

    /// <summary>
    /// This attribute is used to define the file classification (for example, project, exe, script etc...) 
    /// while dealing with the recently used files list. 
    /// </summary>
    [Melmedex.Utilities.Sdk.PublishedAttribute()]
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class RecentlyUsedFilesAttribute : System.Attribute
    {
        private const int DEFAULT_PRIORITY_VALUE = 50;
        float _priorityValue = DEFAULT_PRIORITY_VALUE;
        string _imageName;
        /// <summary>
        /// This project default is always replaced by the constructor argument, so it only applies
        /// if another constructor is added.
        /// </summary>
        string _fileType = FileTypesContainer.Project_FileType_Name;
        string _fileFilter = "All Files(*)|*";
        /// <summary>
        /// Browse is offered unless a declaration turns it off; repository access and folder mode
        /// stay off unless a declaration turns them on.
        /// </summary>
        bool _hasBrowse = true;
        bool _hasRepository = false;
        bool _isFolder = false;

        /// <summary>
        /// Constructor for RecentlyUsedFilesAttribute
        /// </summary>
        /// <param name="fileType"></param>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public RecentlyUsedFilesAttribute(string fileType)
        {
           _fileType = fileType;
        }

        /// <summary>
        /// Image Name that will appear in all UI components
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public string ImageName
        {
            get { return _imageName; }
            set { _imageName = value; }
        }

        /// <summary>
        /// Gets the file type
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public string FileType
        {
            get { return _fileType; }
        }

        /// <summary>
        /// Gets/sets the file filter
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public string FileFilter
        {
            get { return _fileFilter; }
            set 
            { 
                _fileFilter = value;
                //It should never be null or empty
                if (string.IsNullOrEmpty(_fileFilter))
                {
                    // Null or empty input falls back to the all-files filter, so FileFilter never
                    // returns null or empty.
                    _fileFilter = "All Files(*)|*";
                }
            }
        }

        /// <summary>
        /// Gets/sets whether the file supports Browse or not
        /// By default, it will be true
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public bool HasBrowse
        {
            get { return _hasBrowse; }
            set { _hasBrowse = value; }
        }

        /// <summary>
        /// Gets/sets whether the file is available from repository or not
        /// By default it will be false
        /// </summary>
        public bool HasRepository
        {
            get { return _hasRepository; }
            set { _hasRepository = value; }
        }

        /// <summary>
        /// Gets/sets whether the classification is a folder or not
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public bool IsFolder
        {
            get { return _isFolder; }
            set { _isFolder = value; }
        }

        /// <summary>
        /// Get/set the priority for this Attribute.
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public float Priority
        {
            get { return _priorityValue; }
            set { _priorityValue = value; }
        }
    }

}
