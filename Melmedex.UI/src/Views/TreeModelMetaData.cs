using System;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// Metadata that identifies a specific tree model implementation to use for a specific tree table or hierarchy view.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class TreeModelAttribute : Attribute
    {
        private string _mappingName;

        #region Constructor

        public TreeModelAttribute()
        {
            // Models with the "Default" mapping name are added to every mapping.
            _mappingName = "Default";
        }
        #endregion

        #region Public Properties

        public string MappingName
        {
            get { return _mappingName; }
            set { _mappingName = value; }
        }

        #endregion
    }

    /// <summary>
    /// Metadata that identifies the kind of entities that will be visualized
    /// in a hierarchyView or a tablular data view.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class TreeModelEntityAttribute : Attribute
    {
        private string _entityType;
        private bool _isRoot;

        #region Constructors

        private TreeModelEntityAttribute()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeModelEntityAttribute"/> class based on the specified parameters.
        /// </summary>
        /// <param name="entityType">The type of visualizable entity. An entry such as "Sphere" refers to
        /// an entity class called SphereEntity.</param>
        /// <param name="isRoot">set to true if this entity type is a root for this view, false if it is child for some other entity type.</param>
        public TreeModelEntityAttribute(string entityType, bool isRoot)
        {
            _entityType = entityType;
            _isRoot = isRoot;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeModelEntityAttribute"/> class based on the specified parameters.
        /// </summary>
        /// <param name="entityType">A reference to the CRE type of visualizable entity.</param>
        /// <param name="isRoot">set to true if this entity type is a root for this view, false if it is child for some other entity type.</param>
        public TreeModelEntityAttribute(Type entityType, bool isRoot)
        {
            _entityType = entityType.Name;
            // A type name ending in "Entity" is trimmed by its six letters, so SphereEntity
            // becomes "Sphere", matching the string constructor's form.
            if (_entityType.EndsWith("Entity"))
            {
                _entityType = _entityType.Substring(0, _entityType.Length - 6);
            }
            _isRoot = isRoot;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets whether this entity type is a root for this view.
        /// </summary>
        public bool IsRoot
        {
            get { return _isRoot; }
        }

        public string EntityType
        {
            get { return _entityType; }
        }

        #endregion
    }
}
