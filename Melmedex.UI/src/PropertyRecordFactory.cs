using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataSpecs;
using Melmedex.UI.Views;
using Melmedex.UI.Views.Property;
using Melmedex.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melmedex.UI
{
    /// <summary>
    /// Offers services to create <see cref="PropertyRecord"/> list based on particular <see cref="DataReference"/>
    /// and <see cref="ITemplate"/> instances.
    /// </summary>
    public class PropertyRecordFactory : IPropertyRecordFactory
    {
        /// <summary>
        /// The constructor refuses to build an instance unless this feature flag is enabled, so
        /// renaming it disables the factory.
        /// </summary>
        private const string FeatureFlagName = "UI.CASL.PropertyRecordFactory";

        private readonly PropertyEditor _editor;
        private readonly List<DataReference> _entities;
        private readonly TransformationContext _transformationContext;
        private readonly TransformationRegistry _transformationRegistry;
        /// <summary>
        /// The same list instance is handed back to callers of GetRecords and is cleared and
        /// refilled on every call, so a caller holding an earlier result sees it change.
        /// </summary>
        private List<PropertyRecord> _recordsCache;

        public PropertyRecordFactory()
        {
            // Checked once at construction; turning the flag off later does not affect an existing
            // instance.
            if (!Utilities.Features.Current.GetFeatureState(FeatureFlagName).IsEnabled)
            {
                throw new InvalidOperationException($"This factory is only for use with the {FeatureFlagName} feature flag.");
            }

            _editor = new PropertyEditor();
            _entities = new List<DataReference>();
            _transformationContext = new TransformationContext();
            _transformationRegistry = new TransformationRegistry();
            _recordsCache = new List<PropertyRecord>();
        }

        /// <summary>
        /// Creates a collection of <see cref="PropertyRecord"/> for given <see cref="DataReference"/>.
        /// </summary>
        /// <param name="entity"><see cref="DataReference"/> to get property records for.</param>
        /// <returns>List of <see cref="PropertyRecord"/>.</returns>
        public IEnumerable<PropertyRecord> GetRecords(DataReference entity)
        {
            return GetRecords(new[] { entity });
        }

        /// <summary>
        /// Creates a collection of <see cref="PropertyRecord"/> for given <see cref="DataReference"/>s.
        /// </summary>
        /// <param name="entities"><see cref="DataReference"/>s to get property records for.</param>
        /// <returns>List of <see cref="PropertyRecord"/>.</returns>
        public IEnumerable<PropertyRecord> GetRecords(IEnumerable<DataReference> entities)
        {
            try
            {
                // Clearing first removes the previous entities from the editor so records from an
                // earlier selection never mix with the new one.
                Clear();
                _entities.AddRange(entities);

                AddEntitiesToEditor(_entities);
                // Passed by ref, so the editor may replace the list instance that is later
                // returned.
                _editor.GetAllProperties(_entities, ref _recordsCache);

                // Group names are regulated before transformations run, so transformations see the
                // regulated names.
                PropertyRecord.RegulateGroupNames(_entities, _recordsCache, _editor);
                _transformationContext.Transform(_editor.Sandbox, ref _recordsCache, _transformationRegistry);

                return _recordsCache;
            }
            catch (Exception)
            {
                // On any failure the factory is reset, leaving no half-built records or stale
                // editor entities, and the exception is rethrown unchanged.
                Clear();
                throw;
            }
        }

        /// <summary>
        /// Sets the value for a given <see cref="PropertyRecord"/>.
        /// </summary>
        /// <param name="record"><see cref="PropertyRecord"/> whose value to set.</param>
        /// <param name="newValue">Value to set.</param>
        public void SetPropertyValue(PropertyRecord record, object newValue)
        {
            // Unlike the unit and parameterization setters, a null value is rejected here rather
            // than ignored.
            if (record == null || newValue == null)
            {
                throw new ArgumentException("record and newValue must not be null");
            }

            record.SetPropertyValue(newValue, _editor);
        }

        /// <summary>
        /// Sets the value for a given property of a given entity.
        /// </summary>
        /// <param name="entity"><see cref="DataReference"/> to set property value for.</param>
        /// <param name="propertyName">Full name of the property, e.g. "Geometry.PropertyName".</param>
        /// <param name="newValue">Value to set.</param>
        public void SetPropertyValue(DataReference entity, string propertyName, object newValue)
        {
            PropertyRecord record = FindPropertyInCache(entity, propertyName);
            SetPropertyValue(record, newValue);
        }

        /// <summary>
        /// Sets the unit for a given <see cref="PropertyRecord"/>.
        /// </summary>
        /// <param name="record"><see cref="PropertyRecord"/> whose unit to set.</param>
        /// <param name="newValue">New unit value.</param>
        public void SetPropertyUnit(PropertyRecord record, object newValue)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // Only quantity properties have units; a value that parses as a number is taken as not
            // being a unit name and is ignored. A null newValue throws here before any change.
            if (!(record.PropertySpec is QuantitySpec) || double.TryParse(newValue.ToString(), out double _))
            {
                return;
            }

            record.SetPropertyUnit(newValue.ToString(), _editor);
        }

        /// <summary>
        /// Sets the unit for a given property of a given entity.
        /// </summary>
        /// <param name="entity"><see cref="DataReference"/> to set property unit for.</param>
        /// <param name="propertyName">Full name of the property, e.g. "Geometry.PropertyName".</param>
        /// <param name="newValue">New unit value.</param>
        public void SetPropertyUnit(DataReference entity, string propertyName, object newValue)
        {
            PropertyRecord record = FindPropertyInCache(entity, propertyName);
            SetPropertyUnit(record, newValue);
        }

        /// <summary>
        /// Parameterizes a given <see cref="PropertyRecord"/>.
        /// </summary>
        /// <param name="record"><see cref="PropertyRecord"/> to parameterize.</param>
        /// <param name="newValue">New parameter name.</param>
        public void SetPropertyParameterization(PropertyRecord record, object newValue)
        {
            // An empty parameter name or null record is silently ignored; a null newValue throws
            // on ToString.
            if (record == null || string.IsNullOrEmpty(newValue.ToString()))
            {
                return;
            }

            record.SetPropertyParameterization(newValue.ToString(), _editor);
        }

        /// <summary>
        /// Parameterizes a given property of a given entity.
        /// </summary>
        /// <param name="entity"><see cref="DataReference"/> to parameterize property for.</param>
        /// <param name="propertyName">Full name of the property, e.g. "Geometry.PropertyName".</param>
        /// <param name="newValue">New parameter name.</param>
        public void SetPropertyParameterization(DataReference entity, string propertyName, object newValue)
        {
            PropertyRecord record = FindPropertyInCache(entity, propertyName);
            SetPropertyParameterization(record, newValue);
        }

        /// <summary>
        /// Loads new transformation files to the <see cref="TransformationRegistry"/>.
        /// It is the responsibility of the caller to ensure that the file exists and is valid.
        /// </summary>
        /// <param name="xmlFilePath">Path to the .xml file containing new transformations.</param>
        public void RegisterTransformationsFromFile(string xmlFilePath)
        {
            _transformationRegistry.RegisterTransformationsFromFile(xmlFilePath);
        }

        private void AddEntitiesToEditor(IEnumerable<DataReference> entities)
        {
            foreach (DataReference item in entities)
            {
                _editor.AddEntity(item);
            }
        }

        private void RemoveEntitiesFromEditor(IEnumerable<DataReference> entities)
        {
            foreach (DataReference item in entities)
            {
                _editor.RemoveEntity(item);
            }
        }

        /// <summary>
        /// Finds a <see cref="PropertyRecord"/> matching the given <see cref="DataReference"/> and <paramref name="propertyName"/>.
        /// </summary>
        private PropertyRecord FindPropertyInCache(DataReference entity, string propertyName)
        {
            // Lookups only see records from the last GetRecords call; entity is compared with ==,
            // and property names must match exactly, e.g. "Geometry.PropertyName".
            PropertyRecord record = _recordsCache.FirstOrDefault(r => r.Entity == entity && r.FullPropertyName == propertyName);
            if (record == null)
            {
                throw new InvalidOperationException($"The property \"{propertyName}\" does not exist in the cache. GetRecords should be called again.");
            }

            return record;
        }

        /// <summary>
        /// Resets the state of this <see cref="PropertyRecordFactory"/>.
        /// <see cref="_recordsCache"/> retains its previous state since it is the return value for <see cref="GetRecords(IEnumerable{DataReference})"/>.
        /// </summary>
        private void Clear()
        {
            // Entities are removed from the editor before the editor itself is cleared.
            if (_entities.Any())
            {
                RemoveEntitiesFromEditor(_entities);
            }

            _transformationContext.Clear();
            _entities.Clear();
            _editor.Clear();
            _recordsCache.Clear();
        }
    }
}
