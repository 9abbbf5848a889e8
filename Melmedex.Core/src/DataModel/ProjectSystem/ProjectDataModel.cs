/*
 * Stores each container's entities in nested dictionaries keyed by reference, along with
 * registered type specs, a base type per type, transient markers and bound objects, all guarded by
 * one lock. A type must be registered before AddEntity, which seeds every member with its default.
 * SetProperty and SetPropertyExpression validate through the member spec before storing. Adding or
 * removing containers and entities and setting properties raise Modified, in most paths after the
 * lock is released. Lookups of missing containers, entities, types or properties throw
 * DataEntityNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Expressions;

namespace Melmedex.Core.DataModel.ProjectSystem
{
    /// <summary>
    /// The data of a project held in memory: containers of entities, the type spec of each entity
    /// type and each entity's property values. A property is set through its member spec, which
    /// converts and checks the value.
    /// </summary>
    public class ProjectDataModel
    {
        /// <summary>
        /// Per-entity storage: Values holds each property's current value, SetByUser names
        /// properties set explicitly, and Expressions holds properties driven by an expression.
        /// </summary>
        private class Entity
        {
            public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
            public readonly HashSet<string> SetByUser = new HashSet<string>();
            public readonly Dictionary<string, ExpressionCore> Expressions = new Dictionary<string, ExpressionCore>();
        }

        /// <summary>
        /// One lock guards every dictionary below. Monitor locks are re-entrant, which lets
        /// GetStaticContainer call AddContainer while holding it.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Container reference to its entities; keys compare by model identity, type and name.
        /// </summary>
        private readonly Dictionary<DataContainerReference, Dictionary<DataReference, Entity>> _containers = new Dictionary<DataContainerReference, Dictionary<DataReference, Entity>>();
        private readonly Dictionary<string, DataEntitySpec> _types = new Dictionary<string, DataEntitySpec>();
        /// <summary>
        /// Type name to the type it derives from; Implements walks these links and GetBaseType
        /// reads one. Only types registered with a baseType get an entry.
        /// </summary>
        private readonly Dictionary<string, string> _baseTypes = new Dictionary<string, string>();
        private readonly HashSet<DataContainerReference> _transient = new HashSet<DataContainerReference>();
        /// <summary>
        /// Entity to the object it stands for, e.g. its DataObject; cleared when the entity or its
        /// container is removed.
        /// </summary>
        private readonly Dictionary<DataReference, object> _bound = new Dictionary<DataReference, object>();

        /// <summary>Raised after any change to the data.</summary>
        public event Action Modified;

        /// <summary>
        /// One scope per model, shared by every expression this model creates.
        /// </summary>
        public IExpressionScopeProvider ExpressionScopeProvider { get; } = new ExpressionScope();

        /// <summary>
        /// Re-registering a name replaces its spec without raising Modified; a null baseType leaves
        /// any earlier base entry in place.
        /// </summary>
        public void RegisterType(DataEntitySpec spec, string baseType = null)
        {
            lock (_lock)
            {
                _types[spec.TypeString] = spec;
                if (baseType != null)
                    _baseTypes[spec.TypeString] = baseType;
            }
        }

        /// <summary>Adds a container; a transient one (kept by a service of the project, such as its files or messages) is not saved with the project's entities.</summary>
        public DataContainerReference AddContainer(string type, string name, bool transient = false)
        {
            var container = new DataContainerReference(this, type, name);
            lock (_lock)
            {
                // Adding an existing container keeps its entities; the new reference equals the
                // stored key, and Modified is still raised.
                if (!_containers.ContainsKey(container))
                    _containers[container] = new Dictionary<DataReference, Entity>();
                if (transient)
                    _transient.Add(container);
            }
            OnModified();
            return container;
        }

        public void RemoveContainer(DataContainerReference container)
        {
            lock (_lock)
            {
                _containers.Remove(container);
                // ToList snapshots the matching keys first, since removing from a dictionary while
                // enumerating its keys would throw.
                foreach (DataReference entity in _bound.Keys.Where(e => e.Container.Equals(container)).ToList())
                    _bound.Remove(entity);
            }
            OnModified();
        }

        /// <summary>Adds an entity of a registered type, its properties set to the specs' defaults.</summary>
        public DataReference AddEntity(DataContainerReference container, string type, string name)
        {
            var entity = new DataReference(container, type, name);
            lock (_lock)
            {
                // Throws for an unregistered type, and Entities throws for a missing container,
                // both before anything is stored, so a failed add leaves the model unchanged.
                DataEntitySpec spec = GetTypeSpecByName(type);
                var data = new Entity();
                // No member is marked as set by the user, so HasPropertyBeenSetByUser stays false
                // until SetProperty or SetPropertyExpression runs.
                foreach (string member in spec.GetMemberNames())
                    data.Values[member] = spec.GetMember(member).Default;
                // Indexer assignment: an entity with the same container, type and name as an
                // existing one replaces its values, expressions and marks.
                Entities(container)[entity] = data;
            }
            OnModified();
            return entity;
        }

        public void RemoveEntity(DataReference entity)
        {
            lock (_lock)
            {
                // Throws if the container is gone. Removing an absent entity changes nothing but
                // still raises Modified.
                Entities(entity.Container).Remove(entity);
                _bound.Remove(entity);
            }
            OnModified();
        }

        public bool HasContainer(DataContainerReference container)
        {
            lock (_lock)
                return _containers.ContainsKey(container);
        }

        public bool HasEntity(DataReference entity)
        {
            lock (_lock)
            {
                Dictionary<DataReference, Entity> entities;
                // TryGetValue keeps this from throwing: the result is false when either the
                // container or the entity is missing.
                return _containers.TryGetValue(entity.Container, out entities) && entities.ContainsKey(entity);
            }
        }

        /// <summary>Validates the value through the property's spec and stores it; throws ValidationException when the spec refuses it.</summary>
        public void SetProperty(DataReference entity, string propertyName, object value, bool setByUser = true)
        {
            // Spec lookup and validation run outside the lock, so a refused value throws before
            // anything changes.
            DataSpec spec = GetMemberSpec(entity, propertyName);
            object validated = spec.Validate(value, (IExecutionContext)null);
            lock (_lock)
            {
                Entity data = Find(entity);
                data.Values[propertyName] = validated;
                // A plain value replaces any expression, so the property no longer follows one.
                data.Expressions.Remove(propertyName);
                // With setByUser false the mark is cleared, even if an earlier call had set it.
                if (setByUser)
                    data.SetByUser.Add(propertyName);
                else
                    data.SetByUser.Remove(propertyName);
            }
            OnModified();
        }

        /// <summary>Gives a property an expression; its value is the expression's value.</summary>
        public void SetPropertyExpression(DataReference entity, string propertyName, string expression)
        {
            // Parsed against the member spec and the shared scope before locking; an error throws
            // ValidationException and leaves the property unchanged.
            var e = new ExpressionCore(GetMemberSpec(entity, propertyName), ExpressionScopeProvider) { ExpressionOrAssignment = expression };
            if (e.HasError)
                throw new Units.ValidationException(e.Error.Message);
            lock (_lock)
            {
                Entity data = Find(entity);
                data.Expressions[propertyName] = e;
                // Values gets the expression's current value, so GetProperty and GetProperties
                // return it without evaluating anything.
                data.Values[propertyName] = e.Value;
                data.SetByUser.Add(propertyName);
            }
            OnModified();
        }

        /// <summary>The property's expression: the stored one, or one holding its plain value.</summary>
        public ExpressionCore GetPropertyExpression(DataReference entity, string propertyName)
        {
            lock (_lock)
            {
                ExpressionCore e;
                if (Find(entity).Expressions.TryGetValue(propertyName, out e))
                    return e.Clone();
            }
            // With no stored expression, a new one is built for the member spec and given the
            // plain value. It is not stored, and GetProperty takes the lock again after it was
            // released above.
            var plain = new ExpressionCore(GetMemberSpec(entity, propertyName), ExpressionScopeProvider);
            plain.Value = GetProperty(entity, propertyName);
            return plain;
        }

        public DataContainerReference GetStaticContainer(string name)
        {
            // Matches on BaseName alone, whatever the type. When nothing matches, a container
            // whose type and name are both name is added, and Modified is raised while this lock
            // is still held.
            lock (_lock)
                return _containers.Keys.FirstOrDefault(c => c.BaseName == name) ?? AddContainer(name, name);
        }

        public string GetContainerType(DataContainerReference container) => container.Type;

        public IEnumerable<DataContainerReference> GetContainers()
        {
            lock (_lock)
                return _containers.Keys.ToList();
        }

        public bool IsTransient(DataContainerReference container)
        {
            lock (_lock)
                return _transient.Contains(container);
        }

        /// <summary>The type the given registered type derives from; null when none.</summary>
        public string GetBaseType(string type)
        {
            // The out argument reuses type: with B registered on base A, GetBaseType("B") gives
            // "A", and GetBaseType("A") gives null.
            lock (_lock)
                return _baseTypes.TryGetValue(type, out type) ? type : null;
        }

        /// <summary>Makes an object (e.g. the data object an entity was made from) the one the entity stands for.</summary>
        public void Bind(DataReference entity, object bound)
        {
            // Overwrites any earlier binding for the entity; RemoveEntity and RemoveContainer
            // clear it.
            lock (_lock)
                _bound[entity] = bound;
        }

        /// <summary>The object bound to the entity; null when there is none.</summary>
        public object GetBoundObject(DataReference entity)
        {
            object bound;
            lock (_lock)
                return _bound.TryGetValue(entity, out bound) ? bound : null;
        }

        public IEnumerable<DataContainerReference> GetContainersByType(string containerType)
        {
            lock (_lock)
                return _containers.Keys.Where(c => c.Type == containerType).ToList();
        }

        public IEnumerable<DataReference> GetAllDataReferences(DataContainerReference container)
        {
            // Returns a snapshot list, so callers enumerate without the lock; throws when the
            // container does not exist.
            lock (_lock)
                return Entities(container).Keys.ToList();
        }

        /// <summary>
        /// Exact type match only, so derived types are left out, unlike Implements.
        /// </summary>
        public IEnumerable<DataReference> GetDataReferencesByType(DataContainerReference container, string entityType) =>
            GetAllDataReferences(container).Where(e => e.Type == entityType).ToList();

        /// <summary>True when the entity's type is the given type or derives from it.</summary>
        public bool Implements(DataReference entity, string typeName)
        {
            // Walks the base chain from the entity's own type. With C based on B and B on A,
            // Implements(c, "A") checks C, then B, then A and returns true. The walk ends at a
            // type with no base entry, and the entity itself need not exist.
            lock (_lock)
                for (string t = entity.Type; t != null; t = _baseTypes.TryGetValue(t, out t) ? t : null)
                    if (t == typeName)
                        return true;
            return false;
        }

        /// <summary>
        /// Uses only the type named in the reference; it does not check that the entity exists.
        /// </summary>
        public DataEntitySpec GetTypeSpec(DataReference entity) => GetTypeSpecByName(entity.Type);

        public bool HasProperty(DataReference entity, string propertyName)
        {
            // Throws when the entity is missing; otherwise true for every member seeded by
            // AddEntity, and for any member set since.
            lock (_lock)
                return Find(entity).Values.ContainsKey(propertyName);
        }

        public bool HasPropertyBeenSetByUser(DataReference entity, string propertyName)
        {
            lock (_lock)
                return Find(entity).SetByUser.Contains(propertyName);
        }

        public object GetProperty(DataReference entity, string propertyName)
        {
            lock (_lock)
            {
                object value;
                // Unlike HasProperty, a missing property throws here rather than returning false.
                if (!Find(entity).Values.TryGetValue(propertyName, out value))
                    throw new DataEntityNotFoundException(entity + " has no property '" + propertyName + "'.");
                return value;
            }
        }

        public IDictionary<string, object> GetProperties(DataReference entity)
        {
            lock (_lock)
                return new Dictionary<string, object>(Find(entity).Values);
        }

        private DataSpec GetMemberSpec(DataReference entity, string propertyName)
        {
            // Persistent-only members are found too; an unknown member throws before any value is
            // touched.
            DataSpec spec = GetTypeSpec(entity).GetMemberIncludingPersistentOnly(propertyName);
            if (spec == null)
                throw new DataEntityNotFoundException(entity.Type + " has no property '" + propertyName + "'.");
            return spec;
        }

        public bool HasType(string type)
        {
            lock (_lock)
                return _types.ContainsKey(type);
        }

        /// <summary>
        /// Throws rather than returning null, so when a type may be unknown callers check HasType
        /// first, as DataObjectContainer.AddDataObject does.
        /// </summary>
        public DataEntitySpec GetTypeSpecByName(string type)
        {
            lock (_lock)
            {
                DataEntitySpec spec;
                if (!_types.TryGetValue(type, out spec))
                    throw new DataEntityNotFoundException("Unknown entity type '" + type + "'.");
                return spec;
            }
        }

        /// <summary>
        /// Callers hold _lock. Throws when the container is missing, including for an old reference
        /// after RemoveContainer.
        /// </summary>
        private Dictionary<DataReference, Entity> Entities(DataContainerReference container)
        {
            Dictionary<DataReference, Entity> entities;
            if (!_containers.TryGetValue(container, out entities))
                throw new DataEntityNotFoundException("The container " + container + " does not exist.");
            return entities;
        }

        /// <summary>
        /// Called under _lock. The container is checked before the entity, so for a removed
        /// container the error names the container.
        /// </summary>
        private Entity Find(DataReference entity)
        {
            Entity data;
            if (!Entities(entity.Container).TryGetValue(entity, out data))
                throw new DataEntityNotFoundException("The entity " + entity + " does not exist.");
            return data;
        }

        /// <summary>
        /// The null-conditional call raises nothing when there are no subscribers; handlers run on
        /// the caller's thread.
        /// </summary>
        private void OnModified() => Modified?.Invoke();
    }
}
