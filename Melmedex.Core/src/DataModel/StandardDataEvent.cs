using System.Collections.Generic;
using Melmedex.Core.Events;

namespace Melmedex.Core.DataModel
{
    /// <summary>An event about entities of the data model (created, changed, deleted), on the topic "Data".</summary>
    public class StandardDataEvent : StandardEvent
    {
        public const string DataTopic = "Data";
        private readonly DataReferenceSet _entities = new DataReferenceSet();

        public StandardDataEvent(string name, string source) : base(name, DataTopic, source) { }

        public void AddDataEntity(DataReference entity) => _entities.Add(entity);

        public DataReferenceSet GetDataEntities() => _entities;
    }
}
