#region Using Directives

using Melmedex.Core.DataModel;
using System.Collections.Generic;

#endregion

namespace Melmedex.UI
{
    /// <summary>
    /// Interface which contains the methods that will make creating property records easier from the UI's perspective
    /// </summary>
    public interface IPropertyRecordFactory
    {
        /// <summary>
        /// Registers transformations from the specified file
        /// </summary>
        /// <param name="xmlFilePath">The path to the file</param>
        void RegisterTransformationsFromFile(string xmlFilePath);

        /// <summary>
        /// Gets an enumeration of property records that can be used to fill up a table view
        /// Data IDs in property records should be in the same order as the data references in the entity parameter 
        /// </summary>
        /// <param name="entities">An enumeration of data references to create a table of property records for</param>
        /// <returns>An IEnumerable of generic record sets</returns>
        IEnumerable<PropertyRecord> GetRecords(IEnumerable<DataReference> entities);

        /// <summary>
        /// Gets a list of property records for a single entity, this is used for the properties panel
        /// </summary>
        /// <param name="entity">The data reference to the entity </param>
        /// <returns>A list of property records</returns>
        IEnumerable<PropertyRecord> GetRecords(DataReference entity);

        /// <summary>
        /// Method to programmatically set the value of a record
        /// </summary>
        /// <param name="record">The property record to set</param>
        /// <param name="newValue">The value to set the record's value to</param>
        void SetPropertyValue(PropertyRecord record, object newValue);

        /// <summary>
        /// Method to programmatically set the value of a record
        /// </summary>
        /// <param name="entity">The entity whose property will be set</param>
        /// <param name="propertyName">The name of the property which will be set</param>
        /// <param name="newValue">The new raw value of the property</param>
        void SetPropertyValue(DataReference entity, string propertyName, object newValue);

        /// <summary>
        /// Method to programmatically set the unit of a record
        /// </summary>
        /// <param name="record">The property record to set</param>
        /// <param name="newValue">The value to set the record's value to</param>
        void SetPropertyUnit(PropertyRecord record, object newValue);

        /// <summary>
        /// Method to programmatically set the unit a record
        /// </summary>
        /// <param name="entity">The entity whose property's unit will be set</param>
        /// <param name="propertyName">The name of the property whose unit will be set</param>
        /// <param name="newValue">The new unit of the property</param>
        void SetPropertyUnit(DataReference entity, string propertyName, object newValue);

        /// <summary>
        /// Method to programmatically set the parameterization of a record
        /// </summary>
        /// <param name="record">The property record to set the parameterization of</param>
        /// <param name="newValue">The value to set the record's parameterization to</param>
        void SetPropertyParameterization(PropertyRecord record, object newValue);

        /// <summary>
        /// Method to programmatically set the parameterization of a record
        /// </summary>
        /// <param name="entity">The entity whose property's parameterization will be set</param>
        /// <param name="propertyName">The name of the property whose parameterization will be set</param>
        /// <param name="newValue">The new parameterization of the property</param>
        void SetPropertyParameterization(DataReference entity, string propertyName, object newValue);
    }
}
