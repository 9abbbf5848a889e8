using System;
using System.Collections.Generic;
using System.Threading;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.FileManagement;
using Melmedex.Core.Messaging;

namespace Melmedex.Core.Project
{
    /// <summary>
    /// The open project: its data (named values), the files it holds (through its FileManager) and
    /// its stored messages. It knows whether it changed since it was last saved or opened.
    /// </summary>
    public class ProjectModel : IReadDataModel
    {
        private readonly object _lock = new object();
        private readonly SortedDictionary<string, string> _data = new SortedDictionary<string, string>(StringComparer.Ordinal);
        private readonly Kernel _kernel;
        private int _changes;
        private int _unmarked;
        private int _savedChanges;

        public ProjectModel(Kernel kernel)
        {
            _kernel = kernel;
            Status = new ProjectStatus();
            DataModel = new ProjectDataModel();
            DataModel.Modified += OnDataModified;
            FileManager = new FileManager(this);
            MessageStorage = new MessageStorage(this, kernel);
        }

        /// <summary>The project's entities, in their containers.</summary>
        public ProjectDataModel DataModel { get; private set; }

        public FileManager FileManager { get; private set; }
        public MessageStorage MessageStorage { get; private set; }
        public ProjectStatus Status { get; private set; }

        /// <summary>True when the project was read from an older format and not saved since.</summary>
        public bool HasUnsavedMigrationChanges
        {
            get { return false; }
        }

        public IDictionary<string, string> Data
        {
            get { lock (_lock) return new SortedDictionary<string, string>(_data, StringComparer.Ordinal); }
        }

        public string GetValue(string name)
        {
            string value;
            lock (_lock)
                return _data.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>Sets a value (null removes it).</summary>
        public void SetValue(string name, string value)
        {
            lock (_lock)
            {
                if (value == null)
                    _data.Remove(name);
                else
                    _data[name] = value;
                MarkModified();
            }
        }

        public bool IsModified()
        {
            string reason = null;
            return IsModified(ref reason);
        }

        public bool IsModified(ref string reason)
        {
            lock (_lock)
            {
                if (_changes == _savedChanges)
                    return false;
                reason = Locale.Message.Format("The project has {0} unsaved changes.", _changes - _savedChanges);
                return true;
            }
        }

        public void MarkModified()
        {
            lock (_lock)
                _changes++;
        }

        private void OnDataModified()
        {
            lock (_lock)
                if (_unmarked == 0)
                    _changes++;
        }

        /// <summary>Changes of the data model made until the result is disposed do not make the project modified.</summary>
        internal IDisposable Unmarked()
        {
            lock (_lock)
                _unmarked++;
            return new Melmedex.Utilities.ScopedOperation(() => { lock (_lock) _unmarked--; });
        }

        /// <summary>The object an entity stands for (a stored message, a preference or preference category, or the object bound to it in the data model).</summary>
        public T Bind<T>(DataReference entity)
        {
            object bound = Find(entity);
            if (bound == null)
                throw new DataEntityNotFoundException(Locale.Message.Format("No object is bound to {0}.", entity));
            return (T)bound;
        }

        /// <summary>As Bind, but default(T) when no object of type T is bound to the entity.</summary>
        public T TryBind<T>(DataReference entity)
        {
            object bound = Find(entity);
            return bound is T ? (T)bound : default(T);
        }

        private object Find(DataReference entity)
        {
            return (object)MessageStorage.GetStoredMessage(entity) ?? DataModel.GetBoundObject(entity) ?? (_kernel == null ? null : _kernel.Preferences.Find(entity));
        }

        /// <summary>True when the object the entity stands for is a T.</summary>
        public bool Implements<T>(DataReference entity) => Implements(entity, typeof(T));

        public bool Implements(DataReference entity, Type type) => type.IsInstanceOfType(Find(entity));

        public bool HasExpression(DataReference entity, string propertyName) => DataModel.GetPropertyExpression(entity, propertyName).HasExpression;
        public Expressions.ExpressionCore GetExpressionObject(DataReference entity, string propertyName) => DataModel.GetPropertyExpression(entity, propertyName);

        internal void MarkSaved()
        {
            lock (_lock)
                _savedChanges = _changes;
        }

        /// <summary>Holds the project for reading until disposed.</summary>
        public IDisposable ReadLock()
        {
            Monitor.Enter(_lock);
            return new Melmedex.Utilities.ScopedOperation(() => Monitor.Exit(_lock));
        }
    
        public IExpressionScopeProvider ExpressionScopeProvider => DataModel.ExpressionScopeProvider;
        public DataContainerReference GetStaticContainer(string name) => DataModel.GetStaticContainer(name);
        public string GetContainerType(DataContainerReference container) => DataModel.GetContainerType(container);
        public IEnumerable<DataContainerReference> GetContainersByType(string containerType) => DataModel.GetContainersByType(containerType);
        public IEnumerable<DataReference> GetAllDataReferences(DataContainerReference container) => DataModel.GetAllDataReferences(container);
        public IEnumerable<DataReference> GetDataReferencesByType(DataContainerReference container, string entityType) => DataModel.GetDataReferencesByType(container, entityType);
        public bool Implements(DataReference entity, string typeName) => DataModel.Implements(entity, typeName);
        public DataEntitySpec GetTypeSpec(DataReference entity) => DataModel.GetTypeSpec(entity);
        public bool HasProperty(DataReference entity, string propertyName) => DataModel.HasProperty(entity, propertyName);
        public bool HasPropertyBeenSetByUser(DataReference entity, string propertyName) => DataModel.HasPropertyBeenSetByUser(entity, propertyName);
        public object GetProperty(DataReference entity, string propertyName) => DataModel.GetProperty(entity, propertyName);
        public IDictionary<string, object> GetProperties(DataReference entity) => DataModel.GetProperties(entity);
    }
}
