/*
 * Passes only StandardDataEvent instances, then checks name, source and entity type; a null field
 * skips its check, so a filter built with three nulls matches every data event.
 */
using System.Linq;
using Melmedex.Core.Events;

namespace Melmedex.Core.DataModel
{
    /// <summary>Matches data events about entities of a type; a null name or source matches any.</summary>
    public class StandardDataEventFilter : IEventFilter
    {
        private readonly string _entityType;
        private readonly string _name;
        private readonly string _source;

        public StandardDataEventFilter(string entityType, string name, string source)
        {
            _entityType = entityType;
            _name = name;
            _source = source;
        }

        public bool IsMatch(IEvent eventInfo)
        {
            var e = eventInfo as StandardDataEvent;
            // The entity type matches if any one entity has exactly that Type string, so an event
            // with no entities fails whenever a type is set.
            return e != null && (_name == null || e.Name == _name) && (_source == null || e.Source == _source)
                && (_entityType == null || e.GetDataEntities().Any(r => r.Type == _entityType));
        }
    }
}
