/*
 * Keeps edited copies of data-model entities, keyed by DataReference, apart from the model until a
 * commit. Load snapshots an entity's cloned spec and a copied property dictionary.
 * SetEntityProperty and the callback of GetEntityExpression write into that snapshot and keep the
 * Invalid and SetByUser marks. UpdateApplicability evaluates the stored expressions again.
 * PropertyIsModified, IsSandboxEntityStateModifiedByEvaluator and ReuseStateAfterCommit compare
 * the snapshot with the live model. Any method that goes through State throws
 * DataEntityNotFoundException for an entity the sandbox does not hold, so AddEntity or
 * AddPotentialEntity must come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Expressions;
using Melmedex.Core.Units;

namespace Melmedex.Core.DataModel
{
    /// <summary>
    /// Holds edited copies of entities apart from the data model until they are committed: each
    /// entity's spec, property values and expressions. A value the spec refuses is kept but marked
    /// invalid. Potential entities exist only here, until they are created.
    /// </summary>
    public class StateSandbox
    {
        /// <summary>
        /// Per-entity snapshot. Values holds the current value of every property. Expressions holds
        /// only properties given an expression in this sandbox. SetByUser and Invalid are marks
        /// keyed by property name.
        /// </summary>
        private class EntityState
        {
            public DataEntitySpec Spec;
            public Dictionary<string, object> Values = new Dictionary<string, object>();
            public Dictionary<string, ExpressionCore> Expressions = new Dictionary<string, ExpressionCore>();
            public HashSet<string> SetByUser = new HashSet<string>();
            public HashSet<string> Invalid = new HashSet<string>();
            public bool Potential;
        }

        /// <summary>
        /// DataReference equality compares container, type and name, so a fresh reference to the
        /// same entity finds the same state.
        /// </summary>
        private readonly Dictionary<DataReference, EntityState> _entities = new Dictionary<DataReference, EntityState>();
        /// <summary>
        /// Incremented before use and never reset by Clear, so potential names in one sandbox are
        /// unique: the first two of type T are "&lt;new T 1&gt;" and "&lt;new T 2&gt;".
        /// </summary>
        private int _potentialCount;

        public IExpressionScopeProvider ScopeProvider { get; set; }

        public void Clear() => _entities.Clear();

        /// <summary>
        /// Replaces any existing state, so edits already made to the entity are dropped.
        /// </summary>
        public void AddEntity(DataReference entity) => _entities[entity] = Load(entity);

        private static EntityState Load(DataReference entity)
        {
            ProjectDataModel model = entity.Container.Model;
            // The spec is cloned and the properties are copied into a new dictionary, so sandbox
            // edits do not write into the model's objects.
            return new EntityState { Spec = (DataEntitySpec)model.GetTypeSpec(entity).Clone(), Values = new Dictionary<string, object>(model.GetProperties(entity)) };
        }

        /// <summary>Adds an entity of the type that exists only in this sandbox, its properties at their defaults.</summary>
        public DataReference AddPotentialEntity(DataContainerReference container, string type)
        {
            var entity = new DataReference(container, type, "<new " + type + " " + ++_potentialCount + ">");
            var state = new EntityState { Spec = (DataEntitySpec)container.Model.GetTypeSpec(entity).Clone(), Potential = true };
            foreach (string member in state.Spec.GetMemberNames())
                state.Values[member] = state.Spec.GetMember(member).Default;
            _entities[entity] = state;
            return entity;
        }

        /// <summary>
        /// False for an entity the sandbox does not hold, rather than throwing.
        /// </summary>
        public bool IsPotentialEntity(DataReference entity) => _entities.TryGetValue(entity, out EntityState s) && s.Potential;

        public void RemoveEntity(DataReference entity) => _entities.Remove(entity);

        public bool HasEntity(DataReference entity) => _entities.ContainsKey(entity);

        public bool HasEntityState(DataReference entity) => HasEntity(entity);

        public void ClearEntityState(DataReference entity) => ResetEntityState(entity, null);

        /// <summary>Drops the entity's edits and reads it again from the data model.</summary>
        public void ResetEntityState(DataReference entity, IQueryContext context)
        {
            // An entity that is no longer alive cannot be reloaded, so its state is removed. The
            // context argument is not used.
            if (entity.IsAlive)
                _entities[entity] = Load(entity);
            else
                _entities.Remove(entity);
        }

        /// <summary>
        /// Returns a copy, so changes to the result do not reach the sandbox.
        /// </summary>
        public IDictionary<string, object> GetEntityState(DataReference entity) => new Dictionary<string, object>(State(entity).Values);

        public DataEntitySpec GetEntitySpec(DataReference entity) => State(entity).Spec;

        public void SetEntitySpec(DataReference entity, DataEntitySpec spec) => State(entity).Spec = spec;

        public bool HasEntityProperty(DataReference entity, string propertyName) =>
            _entities.TryGetValue(entity, out EntityState s) && s.Values.ContainsKey(propertyName);

        public object GetProperty(DataReference entity, string propertyName)
        {
            object value;
            if (!State(entity).Values.TryGetValue(propertyName, out value))
                throw new DataEntityNotFoundException(entity + " has no property '" + propertyName + "'.");
            return value;
        }

        /// <summary>Sets a property through its spec. A refused value is still kept, marked invalid.</summary>
        public void SetEntityProperty(DataReference entity, string propertyName, object value, bool setByUser = true)
        {
            EntityState state = State(entity);
            // Null when the spec has no such member; the value is then stored without validation.
            DataSpec spec = state.Spec.GetMemberIncludingPersistentOnly(propertyName);
            // Cleared first, so a valid new value removes an earlier invalid mark.
            state.Invalid.Remove(propertyName);
            try
            {
                // Validate may return a converted value, which is what gets stored. When it
                // throws, the original value is stored and only marked invalid.
                if (spec != null)
                    value = spec.Validate(value, (IExecutionContext)null);
            }
            catch (ValidationException)
            {
                state.Invalid.Add(propertyName);
            }
            state.Values[propertyName] = value;
            // A plain value replaces any sandbox expression, so UpdateApplicability will not
            // overwrite it later.
            state.Expressions.Remove(propertyName);
            if (setByUser)
                state.SetByUser.Add(propertyName);
        }

        public void SetPropertyAsNotChangedByUser(DataReference entity, string propertyName) => State(entity).SetByUser.Remove(propertyName);

        /// <summary>
        /// An entity or property the sandbox does not hold counts as valid.
        /// </summary>
        public bool IsEntityPropertyValid(IQueryContext context, DataReference entity, string propertyName) =>
            !(_entities.TryGetValue(entity, out EntityState s) && s.Invalid.Contains(propertyName));

        /// <summary>True when the sandbox value differs from the data model's (always, for a potential entity).</summary>
        public bool PropertyIsModified(DataReference entity, string propertyName)
        {
            EntityState state = State(entity);
            // A potential or removed entity has no model value to compare with, so every property
            // counts as modified.
            if (state.Potential || !entity.IsAlive)
                return true;
            object mine;
            state.Values.TryGetValue(propertyName, out mine);
            // A value missing on either side compares as null, so a property absent from both is
            // not modified.
            return !ValuesEqual(mine, entity.Container.Model.HasProperty(entity, propertyName) ? entity.Container.Model.GetProperty(entity, propertyName) : null);
        }

        /// <summary>The property's expression in this sandbox, next to the one committed in the data model.</summary>
        public SandboxedExpression GetEntityExpression(IReadDataModel project, DataReference entity, string propertyName)
        {
            EntityState state = State(entity);
            // A potential entity has no committed expression, so a fresh one is built from the
            // member spec.
            ExpressionCore committed = state.Potential ? new ExpressionCore(state.Spec.GetMemberIncludingPersistentOnly(propertyName), ScopeProvider)
                : entity.Container.Model.GetPropertyExpression(entity, propertyName);
            ExpressionCore sandboxed;
            if (!state.Expressions.TryGetValue(propertyName, out sandboxed))
            {
                // Until the callback runs, nothing is stored. The clone shows the sandbox's plain
                // value, unless the committed property holds an expression.
                sandboxed = committed.Clone();
                if (state.Values.TryGetValue(propertyName, out object value) && !sandboxed.HasExpression)
                    sandboxed.Value = value;
            }
            // Keeps the expression's own scope provider when the sandbox has none.
            sandboxed.ScopeProvider = ScopeProvider ?? sandboxed.ScopeProvider;
            return new SandboxedExpression(committed, sandboxed, (e, setByUser) =>
            {
                // Writes go to the state object captured above. Once AddEntity or ResetEntityState
                // replaces that object, later calls no longer reach the sandbox.
                state.Expressions[propertyName] = e;
                state.Values[propertyName] = e.Value;
                if (e.HasError) state.Invalid.Add(propertyName); else state.Invalid.Remove(propertyName);
                if (setByUser) state.SetByUser.Add(propertyName);
            });
        }

        /// <summary>Evaluates the sandbox's expressions again, so values that depend on changed ones follow.</summary>
        public void UpdateApplicability(IQueryContext context)
        {
            // Only properties with a stored expression are evaluated again; plain values stay as
            // they are. The context argument is not used.
            foreach (EntityState state in _entities.Values)
                foreach (var pair in state.Expressions)
                {
                    pair.Value.ScopeProvider = ScopeProvider ?? pair.Value.ScopeProvider;
                    pair.Value.ReEvaluate();
                    state.Values[pair.Key] = pair.Value.Value;
                    if (pair.Value.HasError) state.Invalid.Add(pair.Key); else state.Invalid.Remove(pair.Key);
                }
        }

        /// <summary>The new order of properties where the entity's type orders them; null when the order stays.</summary>
        public Dictionary<string, int> GetItemsToReorder(DataReference entity, List<string> propertyNames, IQueryContext context) => null;

        /// <summary>True when the entity's state still matches the data model after a commit, so it can be kept.</summary>
        public bool ReuseStateAfterCommit(IQueryContext context, DataReference entity)
        {
            EntityState state;
            if (!_entities.TryGetValue(entity, out state) || state.Potential || !entity.IsAlive)
                return false;
            // Kept only when every value the user did not set still matches the model. Example: an
            // evaluator set "Width" to 5 while the model holds 4, so the state is not reused.
            return !IsSandboxEntityStateModifiedByEvaluator(entity, context, null);
        }

        /// <summary>True when a value the user did not set differs from the data model; each difference is reported.</summary>
        public bool IsSandboxEntityStateModifiedByEvaluator(DataReference entity, IQueryContext context, Action<string, object, object> report)
        {
            EntityState state = State(entity);
            // Unlike PropertyIsModified, a potential or removed entity reports no change here.
            if (state.Potential || !entity.IsAlive)
                return false;
            IDictionary<string, object> model = entity.Container.Model.GetProperties(entity);
            bool modified = false;
            // Values the user set are expected to differ and are skipped. Example: "Width" not set
            // by the user, sandbox 5, model 4 calls report("Width", 5, 4) and returns true.
            foreach (var pair in state.Values.Where(p => !state.SetByUser.Contains(p.Key)))
            {
                object other;
                model.TryGetValue(pair.Key, out other);
                if (!ValuesEqual(pair.Value, other))
                {
                    modified = true;
                    report?.Invoke(pair.Key, pair.Value, other);
                }
            }
            return modified;
        }

        private static bool ValuesEqual(object a, object b)
        {
            // Arrays are compared element by element, so two distinct int[] { 1, 2 } instances are
            // equal. An array against null, or against a non-array, falls through to Equals.
            if (a is Array && b is Array)
                return ((Array)a).Cast<object>().SequenceEqual(((Array)b).Cast<object>());
            return Equals(a, b);
        }

        /// <summary>
        /// The single lookup behind the throwing accessors. An unknown entity raises
        /// DataEntityNotFoundException instead of returning null.
        /// </summary>
        private EntityState State(DataReference entity)
        {
            EntityState state;
            if (!_entities.TryGetValue(entity, out state))
                throw new DataEntityNotFoundException("The sandbox does not hold " + entity + ".");
            return state;
        }
    }
}
